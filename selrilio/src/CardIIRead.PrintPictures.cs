/*
 * Builds printable images by loading a template picture from the application folder, drawing this
 * window's card fields, check results and photos onto it at fixed pixel positions, and then
 * sending the finished bitmap to one output. prttype picks the output: 0 hands the drawing's
 * device context to the card reader library, 1 uploads a JPEG to a print server over TCP and waits
 * for an acknowledgement, and 2 drives a serial printer through SysUtils using either the ESC/P or
 * the OKI command set. The same output block appears in each print method, and every network
 * upload goes through the form's shared client field. Each print method creates its own Bitmap and
 * Graphics and disposes both at the end. The remaining handlers reset the card read state, run a
 * numeric keypad for the ID number, and forward three buttons to CommonUtils.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Reflection;
using IxteLix.CommonUtils;
using CommonInterface;

namespace selrilio {
    public partial class CardIIRead : System.Windows.Forms.Form {
        /// <summary>
        /// 打印身份证复印件: the check result dialog draws and prints it from this window's fields.
        /// </summary>
        public void printidchkpic(int prttype, string tmpsvrip, int tmpsvrport)
        {
            // The dialog reads its data from whatever form myform4 points to, so the reference has
            // to be set before the call for the dialog to read this window's fields.
            chkresultdlg.myform4 = this;
            chkresultdlg.printidchkpic(prttype, tmpsvrip, tmpsvrport);
        }

		/// <summary>
        /// 打印身份证和检查结果
        /// </summary>
        /// <param name="prttype"></param>
        /// <param name="tmpsvrip"></param>
        /// <param name="tmpsvrport"></param>
        public void printidcardpic(int prttype, string tmpsvrip, int tmpsvrport)
        {
            // The photo stays null when tmpimg.jpg is missing, empty or cannot be decoded, because
            // the empty catch swallows any failure; the card is then printed without a photo.
            Bitmap tmppicture = null;
            if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\tmpimg.jpg"))
            {
                try
                {
                    // The whole file is read into a byte array and copied into a MemoryStream, so
                    // the Bitmap is decoded from memory rather than from the file path; the
                    // FileStream is closed right after.
                    FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\tmpimg.jpg", FileMode.Open);
                    if (fs.Length > 0)
                    {
                        byte[] bytepic = new byte[fs.Length];
                        fs.Read(bytepic, 0, (int)fs.Length);
                        int piclength = (int)fs.Length;
                        Stream pstream = new MemoryStream();
                        pstream.Write(bytepic, 0, piclength);
                        pstream.Position = 0;
                        tmppicture = new Bitmap(pstream);
                        pstream.Close();
                    }
                    fs.Close();
                }
                catch
                {
                }
            }

            // The template is loaded with no guard, unlike the photo, so a missing cardnull.jpg
            // throws out of the method before anything is drawn or printed.
            Bitmap newimagepic = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "cardnull.jpg"));
            Graphics bmpphoto = Graphics.FromImage(newimagepic);
            if (tmppicture != null)
            {
                // The color key maps pure white to transparent, so white pixels in the photo let
                // the template underneath show through.
                System.Drawing.Imaging.ImageAttributes atr = new System.Drawing.Imaging.ImageAttributes();
                atr.SetColorKey(Color.White, Color.White);
                // The photo is scaled to 102 pixels wide at (474, 82), and its height keeps the
                // aspect ratio through integer division; for example, a 204×252 photo is drawn at
                // 102×126.
                bmpphoto.DrawImage(tmppicture, new Rectangle(474, 82, 102, 102 * tmppicture.Height / tmppicture.Width),
                0, 0, tmppicture.Width, tmppicture.Height, GraphicsUnit.Pixel, atr);
            }
            // All text coordinates are pixel positions inside the template bitmap, so swapping in
            // a template with a different layout means moving every DrawString position in this
            // method.
            bmpphoto.DrawString(tb_2name.Text, new System.Drawing.Font("宋体", 12, FontStyle.Regular),
            new SolidBrush(Color.Black), 327, 84);
            bmpphoto.DrawString(tb_2sex.Text, new System.Drawing.Font("宋体", 12, FontStyle.Regular),
            new SolidBrush(Color.Black), 328, 110);
            // Only the text before the first 族 is drawn. If that character is missing, or is the
            // very first character (IndexOf returns 0), the whole field is drawn unchanged.
            if (tb_2nation.Text.IndexOf("族") > 0)
            {
                string tmpstr0 = "";
                int n1 = tb_2nation.Text.IndexOf("族");
                tmpstr0 = tb_2nation.Text.Substring(0, n1);
                bmpphoto.DrawString(tmpstr0, new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                new SolidBrush(Color.Black), 398, 110);
            }
            else
            {
                bmpphoto.DrawString(tb_2nation.Text, new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                new SolidBrush(Color.Black), 398, 110);
            }
            // The birthday is read as yyyyMMdd and needs at least eight characters; shorter text
            // draws nothing. Year, month and day go in three separate boxes at x 327, 379 and 411.
            if (tb_2birthday.Text.Length >= 8)
            {
                bmpphoto.DrawString(tb_2birthday.Text.Substring(0, 4), new System.Drawing.Font("黑体", 12, FontStyle.Regular),
                new SolidBrush(Color.Black), 327, 134);
                string tmpdate0 = tb_2birthday.Text.Substring(4, 2);
                // A leading zero in the month becomes a space so the single digit stays in the
                // box's right column; for example, "03" is drawn as " 3", while "11" is drawn as
                // is.
                if (tmpdate0.Substring(0, 1) != "0")
                {
                    bmpphoto.DrawString(tb_2birthday.Text.Substring(4, 2), new System.Drawing.Font("黑体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 379, 134);
                }
                else
                {
                    tmpdate0 = " " + tmpdate0.Substring(1, 1);
                    bmpphoto.DrawString(tmpdate0, new System.Drawing.Font("黑体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 379, 134);
                }
                // The day gets the same zero-to-space rule as the month, taken from characters 6
                // and 7.
                string tmpdate1 = tb_2birthday.Text.Substring(6, 2);
                if (tmpdate1.Substring(0, 1) != "0")
                {
                    bmpphoto.DrawString(tb_2birthday.Text.Substring(6, 2), new System.Drawing.Font("黑体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 411, 134);
                }
                else
                {
                    tmpdate1 = " " + tmpdate1.Substring(1, 1);
                    bmpphoto.DrawString(tmpdate1, new System.Drawing.Font("黑体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 411, 134);
                }
            }
            string tmpstr = tb_2address.Text;
            string tmpstr1 = "";
            // This reference string is only used for its measured width in 10 pt 宋体, which becomes
            // the target width of each address line. Changing its text or length changes where the
            // lines wrap.
            string tmpstr2 = "示例市示例区示例街道示";
            int tmplen0 = tmpstr.Length;
            int tmppos0 = 0;
            int tmpprinty = 114;


            int tmplen1 = 11;
            int tmpcstrwidth = 0;
            SizeF customsize;
            customsize = new SizeF();
            customsize = bmpphoto.MeasureString(tmpstr2, new System.Drawing.Font("宋体", 10, FontStyle.Regular));
            tmpcstrwidth = (int)(customsize.Width);
            // The loop wraps the address into lines that fill the reference width. While more than
            // 11 characters remain, a line is measured and adjusted. Once 11 or fewer remain, they
            // are drawn as the last line. An empty address draws nothing.
            while (tmplen0 > 0)
            {
                if (tmplen0 > 11)
                {
                    tmplen1 = 11;
                    // Starting from 11 characters, the line grows by one character while its
                    // measured width stays below W − 2 (W is the reference width). It stops once
                    // the width falls within W ± 2, once it exceeds W + 2, or once the next
                    // character would go past the end of the text.
                    while (true)
                    {
                        tmpstr1 = tmpstr.Substring(tmppos0, tmplen1);
                        customsize = bmpphoto.MeasureString(tmpstr1, new System.Drawing.Font("宋体", 10, FontStyle.Regular));
                        if (customsize.Width >= tmpcstrwidth - 2 && customsize.Width <= tmpcstrwidth + 2)
                        {
                            break;
                        }
                        if (customsize.Width < tmpcstrwidth)
                        {
                            // This test always holds here, because the outer branch already
                            // required more than 11 remaining characters; growth therefore only
                            // stops at the end of the text.
                            if (tmplen0 > 11)
                            {
                                if (tmplen1 + 1 <= tmplen0)
                                    tmplen1++;
                                else
                                    break;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // When the last measurement overshot W by more than 2 pixels, the last
                    // character is dropped. This also applies when the first 11 characters are
                    // already too wide, which leaves a 10-character line.
                    if (customsize.Width > tmpcstrwidth + 2)
                    {
                        tmplen1--;
                    }
                    bmpphoto.DrawString(tmpstr.Substring(tmppos0, tmplen1), new System.Drawing.Font("宋体", 10, FontStyle.Regular),
                    new SolidBrush(Color.Black), 327, tmpprinty + 50);
                    // Both the start position and the remaining count move by the drawn length, so
                    // no characters are skipped or repeated between lines.
                    tmppos0 += tmplen1;
                    tmplen0 -= tmplen1;
                }
                else
                {
                    // The last 11 or fewer characters are drawn without measuring, so this final
                    // line is not checked against the reference width.
                    bmpphoto.DrawString(tmpstr.Substring(tmppos0, tmplen0), new System.Drawing.Font("宋体", 10, FontStyle.Regular),
                    new SolidBrush(Color.Black), 327, tmpprinty + 50);
                    tmppos0 += tmplen0;
                    tmplen0 = 0;
                }
                tmpprinty += 14;
            }
            bmpphoto.DrawString(tb_2idno.Text, new System.Drawing.Font("Arial Unicode MS", 13, FontStyle.Regular),
            new SolidBrush(Color.Black), 376, 226);
            bmpphoto.DrawString(tb_2police.Text, new System.Drawing.Font("宋体", 10, FontStyle.Regular),
            new SolidBrush(Color.Black), 394, 427);

            // A validity period of at least 17 characters, read as yyyyMMdd-yyyyMMdd, gets dots
            // inserted from right to left so that each earlier insert position is still valid: it
            // becomes yyyy.MM.dd-yyyy.MM.dd. Any characters past the seventeenth stay in place,
            // and shorter text is drawn unchanged.
            if (tb_2validate.Text.Length >= 17)
            {
                string tmpvalidate = tb_2validate.Text;
                tmpvalidate = tmpvalidate.Insert(15, ".");
                tmpvalidate = tmpvalidate.Insert(13, ".");
                tmpvalidate = tmpvalidate.Insert(6, ".");
                tmpvalidate = tmpvalidate.Insert(4, ".");
                bmpphoto.DrawString(tmpvalidate, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 394, 453);
            }
            else
            {
                bmpphoto.DrawString(tb_2validate.Text, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 394, 453);
            }
            // Only the part of the state label before the first ";" is printed. A label with no
            // ";", or one that starts with ";", is printed whole.
            string tmpstrchk = lbl_state.Text;
            int tmpposchk = 0;
            if (tmpstrchk.IndexOf(";") > 0)
            {
                tmpposchk = tmpstrchk.IndexOf(";");
                tmpstrchk = tmpstrchk.Substring(0, tmpposchk);
                bmpphoto.DrawString(tmpstrchk, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 261, 522);
            }
            else
            {
                bmpphoto.DrawString(lbl_state.Text, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 261, 522);
            }
            // The device context is taken only after all drawing is done, since the Graphics
            // object cannot be drawn on while the handle is held, and only for the local printer:
            // the other outputs save or read newimagepic, which the held context would keep locked.
            // prttype selects the output: 0 for the local printer through the reader library, 1
            // for a network print server, 2 for a serial dot-matrix printer; any other value
            // prints nothing.
            if (prttype == 0)
            {
                IntPtr hdc = bmpphoto.GetHdc();
                IDCardProc.IDCardReader.YAPrintIDCard(hdc, 0, 0, newimagepic.Width, newimagepic.Height);
                bmpphoto.ReleaseHdc(hdc);
                // Counter category 0 is shared by the ID-card, card-photo and check-result prints,
                // while prtchkzmpic uses 1. The success message follows the library call directly.
                SysUtils.UpdatePrtCount(0);
                MessageBox.Show("打印数据传输成功。");
            }
            else if (prttype == 1)
            {
                try
                {
                    // The drawn bitmap is encoded as JPEG into memory and sent as is. An empty
                    // encoding skips the upload and the acknowledgement.
                    MemoryStream tmpstream1 = new MemoryStream();
                    newimagepic.Save(tmpstream1, System.Drawing.Imaging.ImageFormat.Jpeg);
                    tmpstream1.Position = 0;
                    if (tmpstream1.Length > 0)
                    {
                        byte[] buffer = new byte[tmpstream1.Length];
                        tmpstream1.Read(buffer, 0, (int)tmpstream1.Length);
                        tmpstream1.Close();
                        // The first seven characters of the address setting are dropped and the
                        // rest must parse as an IP address. Otherwise IPAddress.Parse throws and
                        // the catch shows the connection error.
                        tmpsvrip = tmpsvrip.Substring(7, tmpsvrip.Length - 7);
                        // The connection is stored in the form's client field, which every print
                        // method in this class overwrites on each upload.
                        client = new TcpClient();
                        client.Connect(IPAddress.Parse(tmpsvrip), tmpsvrport);
                        int buflen = buffer.Length;
                        int bufpos = 0;
                        byte[] bytearr = new byte[4];
                        // A 4-byte big-endian length header comes before the image data; for
                        // example, 25000 bytes is sent as 00 00 61 A8.
                        bytearr[0] = (byte)((buflen >> 24) & 0xFF);
                        bytearr[1] = (byte)((buflen >> 16) & 0xFF);
                        bytearr[2] = (byte)((buflen >> 8) & 0xFF);
                        bytearr[3] = (byte)(buflen & 0xFF);
                        client.Client.Send(bytearr, 0, 4, 0);
                        // The body is sent in chunks of 10240 bytes with a 100 ms pause after each
                        // one; 25000 bytes go out as 10240, 10240 and 4520. bufpos always advances
                        // by 10240, which matters only while full chunks remain.
                        do
                        {
                            if (buflen > 10240)
                            {
                                client.Client.Send(buffer, bufpos, 10240, 0);
                                buflen -= 10240;
                            }
                            else
                            {
                                client.Client.Send(buffer, bufpos, buflen, 0);
                                buflen = 0;
                            }
                            Thread.Sleep(100);
                            bufpos += 10240;
                        }
                        while (buflen > 0);
                        // The print counter is updated only when SysUtils.RecvSocketPrtACK reports
                        // an acknowledgement from the server. Otherwise the failure message is
                        // shown, and the socket is closed in both cases.
                        if (SysUtils.RecvSocketPrtACK(client.Client))
                        {
                            SysUtils.UpdatePrtCount(0);
                            MessageBox.Show("打印数据传输成功。");
                        }
                        else
                        {
                            MessageBox.Show("打印数据传输失败。");
                        }
                    }
                    else
                    {
                        tmpstream1.Close();
                    }
                    client.Close();
                }
                catch
                {
                    // Any exception from encoding, parsing, connecting, sending or waiting for the
                    // acknowledgement ends up here and is reported as a connection error.
                    MessageBox.Show("打印服务器连接错误,请检查。");
                }
            }
            else if (prttype == 2)
            {
                string tmpcomname = null;
                int tmpbaudrate = 0;
                // The serial port name is "COM" plus the characters from index 7 up to the first
                // comma, and the baud rate is the number between the first and second commas. If
                // the first comma is at index 8, the port is "COM" plus the single character at
                // index 7. Without both commas nothing is printed, and a non-numeric baud rate
                // makes int.Parse throw out of the method.
                if (tmpsvrip.IndexOf(",", 0) > 7)
                {
                    int n1 = tmpsvrip.IndexOf(",", 0);
                    tmpcomname = "COM" + tmpsvrip.Substring(7, n1 - 7);
                    if (tmpsvrip.IndexOf(",", n1 + 1) > 7)
                    {
                        int n2 = tmpsvrip.IndexOf(",", n1 + 1);
                        tmpbaudrate = int.Parse(tmpsvrip.Substring(n1 + 1, n2 - n1 - 1));
                        // "esc/p" is checked before "oki", and each must appear after index 0. If
                        // neither matches, nothing is sent. Each command set is called in begin,
                        // body, end order.
                        if (tmpsvrip.IndexOf("esc/p", 0) > 0)
                        {
                            SysUtils.esc_p_begin(tmpcomname, tmpbaudrate);
                            SysUtils.esc_p_body(newimagepic);
                            SysUtils.esc_p_end();
                        }
                        else if (tmpsvrip.IndexOf("oki", 0) > 0)
                        {
                            SysUtils.oki_begin(tmpcomname, tmpbaudrate);
                            SysUtils.oki_body(newimagepic);
                            SysUtils.oki_end();
                        }
                    }
                }
            }
            // The Graphics is disposed before the bitmap it draws on, after every output branch
            // has finished with both.
            bmpphoto.Dispose();
            newimagepic.Dispose();
        }

        /// <summary>
        /// 打印一卡通照片
        /// </summary>
        /// <param name="prttype"></param>
        /// <param name="tmpsvrip"></param>
        /// <param name="tmpsvrport"></param>
        public void print1cardpic(int prttype, string tmpsvrip, int tmpsvrport)
        {
            // The photo is loaded the same way as in printidcardpic, but from card1.jpg; a
            // missing, empty or unreadable file leaves it null and the print goes ahead without
            // it.
            Bitmap tmppicture = null;
            if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\card1.jpg"))
            {
                try
                {
                    FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\card1.jpg", FileMode.Open);
                    if (fs.Length > 0)
                    {
                        byte[] bytepic = new byte[fs.Length];
                        fs.Read(bytepic, 0, (int)fs.Length);
                        int piclength = (int)fs.Length;
                        Stream pstream = new MemoryStream();
                        pstream.Write(bytepic, 0, piclength);
                        pstream.Position = 0;
                        tmppicture = new Bitmap(pstream);
                        pstream.Close();
                    }
                    fs.Close();
                }
                catch
                {
                }
            }
            // On the card1back.jpg template the photo is drawn 343 pixels wide at (258, 49), with
            // white keyed out and proportional height; a 686×800 photo is drawn at 343×400.
            Bitmap newimagepic = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "card1back.jpg"));
            Graphics bmpphoto = Graphics.FromImage(newimagepic);
            if (tmppicture != null)
            {
                System.Drawing.Imaging.ImageAttributes atr = new System.Drawing.Imaging.ImageAttributes();
                atr.SetColorKey(Color.White, Color.White);
                bmpphoto.DrawImage(tmppicture, new Rectangle(258, 49, 343, 343 * tmppicture.Height / tmppicture.Width),
                0, 0, tmppicture.Width, tmppicture.Height, GraphicsUnit.Pixel, atr);

            }

            // The state text uses the same cut at the first ";" and the same position (261, 522)
            // as on the ID-card print.
            string tmpstrchk = lbl_state.Text;
            int tmpposchk = 0;
            if (tmpstrchk.IndexOf(";") > 0)
            {
                tmpposchk = tmpstrchk.IndexOf(";");
                tmpstrchk = tmpstrchk.Substring(0, tmpposchk);
                bmpphoto.DrawString(tmpstrchk, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 261, 522);
            }
            else
            {
                bmpphoto.DrawString(tmpstrchk, new System.Drawing.Font("黑体", 11, FontStyle.Regular),
                new SolidBrush(Color.Black), 261, 522);
            }
            // The three outputs below match printidcardpic, including the length-prefixed chunked
            // upload and counter category 0.
            if (prttype == 0)
            {
                IntPtr hdc = bmpphoto.GetHdc();
                IDCardProc.IDCardReader.YAPrintIDCard(hdc, 0, 0, newimagepic.Width, newimagepic.Height);
                bmpphoto.ReleaseHdc(hdc);
                SysUtils.UpdatePrtCount(0);
                MessageBox.Show("打印数据传输成功。");
            }
            else if (prttype == 1)
            {
                try
                {
                    MemoryStream tmpstream1 = new MemoryStream();
                    newimagepic.Save(tmpstream1, System.Drawing.Imaging.ImageFormat.Jpeg);
                    tmpstream1.Position = 0;
                    if (tmpstream1.Length > 0)
                    {
                        byte[] buffer = new byte[tmpstream1.Length];
                        tmpstream1.Read(buffer, 0, (int)tmpstream1.Length);
                        tmpstream1.Close();
                        // Drops the first seven characters of the server address, as in the other
                        // print methods.
                        tmpsvrip = tmpsvrip.Substring(7, tmpsvrip.Length - 7);
                        client = new TcpClient();
                        client.Connect(IPAddress.Parse(tmpsvrip), tmpsvrport);
                        int buflen = buffer.Length;
                        int bufpos = 0;
                        byte[] bytearr = new byte[4];
                        bytearr[0] = (byte)((buflen >> 24) & 0xFF);
                        bytearr[1] = (byte)((buflen >> 16) & 0xFF);
                        bytearr[2] = (byte)((buflen >> 8) & 0xFF);
                        bytearr[3] = (byte)(buflen & 0xFF);
                        client.Client.Send(bytearr, 0, 4, 0);
                        do
                        {
                            if (buflen > 10240)
                            {
                                client.Client.Send(buffer, bufpos, 10240, 0);
                                buflen -= 10240;
                            }
                            else
                            {
                                client.Client.Send(buffer, bufpos, buflen, 0);
                                buflen = 0;
                            }
                            Thread.Sleep(100);
                            bufpos += 10240;
                        }
                        while (buflen > 0);
                        if (SysUtils.RecvSocketPrtACK(client.Client))
                        {
                            SysUtils.UpdatePrtCount(0);
                            MessageBox.Show("打印数据传输成功。");
                        }
                        else
                        {
                            MessageBox.Show("打印数据传输失败。");
                        }
                    }
                    else
                    {
                        tmpstream1.Close();
                    }
                    client.Close();
                }
                catch
                {
                    MessageBox.Show("打印服务器连接错误,请检查。");
                }
            }
            else if (prttype == 2)
            {
                string tmpcomname = null;
                int tmpbaudrate = 0;
                // The serial settings are parsed the same way as in printidcardpic: port from
                // index 7 to the first comma, then the baud rate up to the second comma.
                if (tmpsvrip.IndexOf(",", 0) > 7)
                {
                    int n1 = tmpsvrip.IndexOf(",", 0);
                    tmpcomname = "COM" + tmpsvrip.Substring(7, n1 - 7);
                    if (tmpsvrip.IndexOf(",", n1 + 1) > 7)
                    {
                        int n2 = tmpsvrip.IndexOf(",", n1 + 1);
                        tmpbaudrate = int.Parse(tmpsvrip.Substring(n1 + 1, n2 - n1 - 1));
                        if (tmpsvrip.IndexOf("esc/p", 0) > 0)
                        {
                            SysUtils.esc_p_begin(tmpcomname, tmpbaudrate);
                            SysUtils.esc_p_body(newimagepic);
                            SysUtils.esc_p_end();
                        }
                        else if (tmpsvrip.IndexOf("oki", 0) > 0)
                        {
                            SysUtils.oki_begin(tmpcomname, tmpbaudrate);
                            SysUtils.oki_body(newimagepic);
                            SysUtils.oki_end();
                        }
                    }
                }
            }
            bmpphoto.Dispose();
            newimagepic.Dispose();
        }

        /// <summary>
        /// Resets the read state for the next card. It empties the global check result, sets the
        /// first idcardlen entry and readtimeout to zero, clears both the displayed fields and the
        /// prt_ copies, and hides this button.
        /// </summary>
        private void btn_prtcard_Click(object sender, EventArgs e) {
			Globals.gl_chkresult = "";
			idcardlen[0]=0;
			readtimeout=0;
			tb_2idno.Text="";
			tb_2name.Text="";
			tb_2nation.Text="";
			tb_2address.Text="";
			tb_2sex.Text="";
			tb_2birthday.Text="";
			prt_2idno="";
			prt_2name="";
			prt_2nation="";
			prt_2address="";
			prt_2sex="";
			prt_2birthday="";
			prt_2police="";
			prt_2validate="";
			prt_2newaddr="";
			btn_prtcard.Visible=false;
			// The old image is disposed before the reference is cleared, so its bitmap resources
			// are released right away rather than left to the garbage collector.
			if(pictureBox1.Image!=null) {
				pictureBox1.Image.Dispose();
				pictureBox1.Image=null;
			}
        }

		/// <summary>
		/// These three handlers only forward to CommonUtils, passing 1 or 0 to ShowSip; the form
		/// keeps no state for them.
		/// </summary>
		private void button13_Click_1(object sender, EventArgs e)
        {
            CommonUtils.HideSip();
        }

        private void button14_Click_1(object sender, EventArgs e)
        {
            CommonUtils.ShowSip(1);
        }

        private void button15_Click_1(object sender, EventArgs e)
        {
            CommonUtils.ShowSip(0);
        }

        /// <summary>
        /// 数字键盘: the digit buttons and X type their text into the ID number on tab 0; "<-"
        /// removes its last character; 清除 clears the tab's entry and photo.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            // The appended text is the clicked button's own label, so one handler serves every
            // keypad button; no length limit is applied here.
            tb_idno.Text = tb_idno.Text + ((Button)sender).Text;
        }

        private void button12_Click_2(object sender, EventArgs e)
        {
            // The length check keeps Substring from getting a length of −1 when the field is
            // already empty.
            if (tb_idno.Text.Length > 0)
                tb_idno.Text = tb_idno.Text.Substring(0, tb_idno.Text.Length - 1);
        }

        private void tb_clear_Click(object sender, EventArgs e)
        {
            tb_name.Text = "";
            tb_idno.Text = "";
            tb_police.Text = "";
            // The photo is disposed before the reference is cleared, the same as in
            // btn_prtcard_Click.
            if (pictureBox2.Image != null)
            {
                pictureBox2.Image.Dispose();
                pictureBox2.Image = null;
            }
        }

        /// <summary>
        /// 1-5.打印检查结果图片
        /// </summary>
        /// <param name="prttype"></param>
        /// <param name="tmpsvrip"></param>
        /// <param name="tmpsvrport"></param>
        public void prtchkjgpic(int prttype, string tmpsvrip, int tmpsvrport)
        {
            // The photo comes from the first webimagelen bytes of CommInterface.webimage instead
            // of a file. A zero length or a decode failure leaves it null, and the result is
            // printed without a photo.
            Bitmap tmppicture = null;
            try
            {
                if (CommInterface.webimagelen > 0)
                {
                    Stream pstream = new MemoryStream(); pstream.Write(CommInterface.webimage, 0, CommInterface.webimagelen);
                    pstream.Position = 0;
                    tmppicture = new Bitmap(pstream);
                    pstream.Close();
                }
            }
            catch
            {
            }
            Bitmap newimagepic = null;
            // The onechkresultmin.JPG template is loaded with no guard, so a missing file throws
            // before any output.
            newimagepic = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "onechkresultmin.JPG"));
            Graphics bmpphoto = Graphics.FromImage(newimagepic);
            if (tmppicture != null)
            {
                // No color key is used here, so white pixels in the photo are drawn opaque, unlike
                // the ID-card print. The photo is 102 pixels wide at (521, 209) with proportional
                // height.
                bmpphoto.DrawImage(tmppicture, new Rectangle(521, 209, 102, 102 * tmppicture.Height / tmppicture.Width), new Rectangle(0, 0, tmppicture.Width, tmppicture.Height), GraphicsUnit.Pixel);
            }
            // Name, number and issuing field come from getcardname, getcardno and getpolice, not
            // straight from the text boxes.
            bmpphoto.DrawString(getcardname(), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 207, 206);
            bmpphoto.DrawString(getcardno(), new System.Drawing.Font("Arial Unicode MS", 13, FontStyle.Regular),
                new SolidBrush(Color.Black), 207, 241);
            // The result is cut at the first ";" like the state label elsewhere. After
            // btn_prtcard_Click it is empty, and an empty line is drawn.
            string tmpresultchk = Globals.gl_chkresult;

            int tmpresulti = 0;
            if (tmpresultchk.IndexOf(";") > 0)
            {
                tmpresulti = tmpresultchk.IndexOf(";");
                tmpresultchk = tmpresultchk.Substring(0, tmpresulti);
                bmpphoto.DrawString(tmpresultchk, new System.Drawing.Font("宋体", 10, FontStyle.Regular),
                        new SolidBrush(Color.Black), 207, 277);
            }
            else
            {
                bmpphoto.DrawString(Globals.gl_chkresult, new System.Drawing.Font("宋体", 10, FontStyle.Regular),
                        new SolidBrush(Color.Black), 207, 277);
            }
            bmpphoto.DrawString(getpolice(), new System.Drawing.Font("宋体", 10, FontStyle.Regular),
                   new SolidBrush(Color.Black), 207, 313);
            // The outputs below repeat the same three branches, all counted under category 0.
            if (prttype == 0)
            {
                IntPtr hdc = bmpphoto.GetHdc();
                IDCardProc.IDCardReader.YAPrintIDCard(hdc, 0, 0, newimagepic.Width, newimagepic.Height);
                bmpphoto.ReleaseHdc(hdc);
                SysUtils.UpdatePrtCount(0);
                MessageBox.Show("打印数据传输成功。");
            }
            else if (prttype == 1)
            {
                try
                {
                    MemoryStream tmpstream1 = new MemoryStream();
                    newimagepic.Save(tmpstream1, System.Drawing.Imaging.ImageFormat.Jpeg);
                    tmpstream1.Position = 0;
                    if (tmpstream1.Length > 0)
                    {
                        byte[] buffer = new byte[tmpstream1.Length];
                        tmpstream1.Read(buffer, 0, (int)tmpstream1.Length);
                        tmpstream1.Close();
                        // Drops the first seven characters of the server address before parsing
                        // the IP.
                        tmpsvrip = tmpsvrip.Substring(7, tmpsvrip.Length - 7);
                        client = new TcpClient();
                        client.Connect(IPAddress.Parse(tmpsvrip), tmpsvrport);
                        int buflen = buffer.Length;
                        int bufpos = 0;

                        byte[] bytearr = new byte[4];
                        bytearr[0] = (byte)((buflen >> 24) & 0xFF);
                        bytearr[1] = (byte)((buflen >> 16) & 0xFF);
                        bytearr[2] = (byte)((buflen >> 8) & 0xFF);
                        bytearr[3] = (byte)(buflen & 0xFF);

                        client.Client.Send(bytearr, 0, 4, 0);
                        do
                        {
                            if (buflen > 10240)
                            {
                                client.Client.Send(buffer, bufpos, 10240, 0);
                                buflen -= 10240;
                            }
                            else
                            {
                                client.Client.Send(buffer, bufpos, buflen, 0);
                                buflen = 0;
                            }
                            Thread.Sleep(100);
                            bufpos += 10240;
                        }
                        while (buflen > 0);
                        if (SysUtils.RecvSocketPrtACK(client.Client))
                        {
                            SysUtils.UpdatePrtCount(0);
                            MessageBox.Show("打印数据传输成功。");
                        }
                        else
                        {
                            MessageBox.Show("打印数据传输失败。");
                        }
                    }
                    else
                    {
                        tmpstream1.Close();
                    }
                    client.Close();
                }
                catch
                {
                    MessageBox.Show("打印服务器连接错误,请检查。");
                }
            }
            else if (prttype == 2)
            {
                string tmpcomname = null;
                int tmpbaudrate = 0;
                // The serial settings are parsed the same way as in printidcardpic.
                if (tmpsvrip.IndexOf(",", 0) > 7)
                {
                    int n1 = tmpsvrip.IndexOf(",", 0);
                    tmpcomname = "COM" + tmpsvrip.Substring(7, n1 - 7);
                    if (tmpsvrip.IndexOf(",", n1 + 1) > 7)
                    {
                        int n2 = tmpsvrip.IndexOf(",", n1 + 1);
                        tmpbaudrate = int.Parse(tmpsvrip.Substring(n1 + 1, n2 - n1 - 1));
                        if (tmpsvrip.IndexOf("esc/p", 0) > 0)
                        {
                            SysUtils.esc_p_begin(tmpcomname, tmpbaudrate);
                            SysUtils.esc_p_body(newimagepic);
                            SysUtils.esc_p_end();
                        }
                        else if (tmpsvrip.IndexOf("oki", 0) > 0)
                        {
                            SysUtils.oki_begin(tmpcomname, tmpbaudrate);
                            SysUtils.oki_body(newimagepic);
                            SysUtils.oki_end();
                        }
                    }
                }
            }

            bmpphoto.Dispose();
            newimagepic.Dispose();
        }

		/// <summary>
        /// 1-6.打印检查结果图片
        /// </summary>
        /// <param name="prttype"></param>
        /// <param name="tmpsvrip"></param>
        /// <param name="tmpsvrport"></param>
        public void prtchkzmpic(int prttype, string tmpsvrip, int tmpsvrport) {
            // This print has no photo. It writes the name and number onto chkresult.bmp and then
            // today's date in three separate boxes.
            Bitmap tmpimage = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "chkresult.bmp"));
            Graphics bmpphoto = Graphics.FromImage(tmpimage);
            bmpphoto.DrawString(getcardname(), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                new SolidBrush(Color.Black), 176, 130);
            bmpphoto.DrawString(getcardno(), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                    new SolidBrush(Color.Black), 410, 130);
            // Year, month and day are each formatted from a separate DateTime.Now read. Month and
            // day keep their leading zero here, unlike the birthday on the ID card.
            bmpphoto.DrawString(String.Format("{0:yyyy}", DateTime.Now), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                   new SolidBrush(Color.Black), 502, 413);
            bmpphoto.DrawString(String.Format("{0:MM}", DateTime.Now), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                   new SolidBrush(Color.Black), 563, 413);
            bmpphoto.DrawString(String.Format("{0:dd}", DateTime.Now), new System.Drawing.Font("宋体", 12, FontStyle.Regular),
                   new SolidBrush(Color.Black), 609, 413);
            if (prttype == 0) {
                IntPtr hdc = bmpphoto.GetHdc();
                IDCardProc.IDCardReader.YAPrintIDCard(hdc, 0, 0, tmpimage.Width, tmpimage.Height);
                bmpphoto.ReleaseHdc(hdc);
                // Counter category 1 is used only by this print, both locally and after a server
                // acknowledgement.
                SysUtils.UpdatePrtCount(1);
                MessageBox.Show("打印数据传输成功。");
            }
            else if (prttype == 1)
            {
                try
                {
                    MemoryStream tmpstream1 = new MemoryStream();
                    tmpimage.Save(tmpstream1, System.Drawing.Imaging.ImageFormat.Jpeg);
                    tmpstream1.Position = 0;
                    if (tmpstream1.Length > 0)
                    {
                        byte[] buffer = new byte[tmpstream1.Length];
                        tmpstream1.Read(buffer, 0, (int)tmpstream1.Length);
                        tmpstream1.Close();
                        // Drops the first seven characters of the server address, as above.
                        tmpsvrip = tmpsvrip.Substring(7, tmpsvrip.Length - 7);
                        client = new TcpClient();
                        client.Connect(IPAddress.Parse(tmpsvrip), tmpsvrport);
                        int buflen = buffer.Length;
                        int bufpos = 0;
                        byte[] bytearr = new byte[4];
                        bytearr[0] = (byte)((buflen >> 24) & 0xFF);
                        bytearr[1] = (byte)((buflen >> 16) & 0xFF);
                        bytearr[2] = (byte)((buflen >> 8) & 0xFF);
                        bytearr[3] = (byte)(buflen & 0xFF);

                        client.Client.Send(bytearr, 0, 4, 0);
                        do
                        {
                            if (buflen > 10240)
                            {
                                client.Client.Send(buffer, bufpos, 10240, 0);
                                buflen -= 10240;
                            }
                            else
                            {
                                client.Client.Send(buffer, bufpos, buflen, 0);
                                buflen = 0;
                            }
                            Thread.Sleep(100);
                            bufpos += 10240;
                        }
                        while (buflen > 0);
                        if (SysUtils.RecvSocketPrtACK(client.Client))
                        {
                            SysUtils.UpdatePrtCount(1);
                            MessageBox.Show("打印数据传输成功。");
                        }
                        else
                        {
                            MessageBox.Show("打印数据传输失败。");
                        }
                    }
                    else
                    {
                        tmpstream1.Close();
                    }
                    client.Close();
                }
                catch
                {
                    MessageBox.Show("打印服务器连接错误，请检查。");
                }
            }
            else if (prttype == 2)
            {
                string tmpcomname = null;
                int tmpbaudrate = 0;
                // The serial settings are parsed as in the other print methods, and this template
                // bitmap is passed to the command set's body call.
                if (tmpsvrip.IndexOf(",", 0) > 7)
                {
                    int n1 = tmpsvrip.IndexOf(",", 0);
                    tmpcomname = "COM" + tmpsvrip.Substring(7, n1 - 7);
                    if (tmpsvrip.IndexOf(",", n1 + 1) > 7)
                    {
                        int n2 = tmpsvrip.IndexOf(",", n1 + 1);
                        tmpbaudrate = int.Parse(tmpsvrip.Substring(n1 + 1, n2 - n1 - 1));
                        if (tmpsvrip.IndexOf("esc/p", 0) > 0)
                        {
                            SysUtils.esc_p_begin(tmpcomname, tmpbaudrate);
                            SysUtils.esc_p_body(tmpimage);
                            SysUtils.esc_p_end();
                        }
                        else if (tmpsvrip.IndexOf("oki", 0) > 0)
                        {
                            SysUtils.oki_begin(tmpcomname, tmpbaudrate);
                            SysUtils.oki_body(tmpimage);
                            SysUtils.oki_end();
                        }
                    }
                }
            }
            // The Graphics is disposed before the template bitmap it draws on.
            bmpphoto.Dispose();
            tmpimage.Dispose();
        }
    }
}
