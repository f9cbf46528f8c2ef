/*
 * Sets up the card-reading form when it loads and builds the XML transaction text that describes
 * the card just read. Form4_Load reads settings from the systemconfig table into fields and
 * Globals, shows the OCR controls only when their helper files are present, and starts background
 * threads on one or two serial ports. getprtstr later turns the on-screen card fields, plus a
 * photo, into a TransData XML string, choosing its source by the card type number. getprt_serverip
 * and getprt_serverport return the print server address that Form4_Load loaded.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Threading;
using System.IO.Ports;
using System.IO;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Web;
using System.Reflection;
using IxteLix.CommonUtils;

namespace selrilio
{
    public partial class CardIIRead : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns a TransData XML string. Types 0, 3 and 4 take their text from the tab page that
        /// is selected and work out sex and birthday from the ID number; every other type uses the
        /// second tab's boxes and the photo stored in idcardbuff. Field text is joined into the XML
        /// exactly as typed.
        /// </summary>
        public string getprtstr(int myidtype)
        {
            string str = "";
            if (myidtype == 0 
                || myidtype == 3 
                || myidtype == 4)
            {
                string sex = "";
                string birthday = "";
                string name = "";
                string idno = "";
                string police = "";
                // Tab 0 uses the tb_ boxes and any other tab uses the tb_2 boxes. Form4_Load
                // selects tab 1, so the tb_2 boxes apply until the user changes tab.
                if (tabControl1.SelectedIndex == 0)
                {
                    name = tb_name.Text;
                    idno = tb_idno.Text;
                    police = tb_police.Text;
                    // For a 15-character number, the parity of the character at index 14 picks the
                    // sex, and six characters from index 6 form the birthday. Digit '3' has char
                    // code 51, which is odd, so sex becomes "男"; digit '4' (52) gives "女". Any
                    // other length leaves both sex and birthday empty.
                    if (tb_idno.Text.Length == 15)
                    {
                        if ((tb_idno.Text[14] % 2) == 0)
                            sex = "女";
                        else
                            sex = "男";
                        birthday = tb_idno.Text.Substring(6, 6);
                    }
                    else if (tb_idno.Text.Length == 18)
                    {
                        if ((tb_idno.Text[16] % 2) == 0)
                            sex = "女";
                        else
                            sex = "男";
                        birthday = tb_idno.Text.Substring(6, 8);
                    }
                }
                else
                {
                    name = tb_2name.Text;
                    idno = tb_2idno.Text;
                    police = tb_2police.Text;
                    if (tb_2idno.Text.Length == 15)
                    {
                        if ((tb_2idno.Text[14] % 2) == 0)
                            sex = "女";
                        else
                            sex = "男";
                        birthday = tb_2idno.Text.Substring(6, 6);
                    }
                    else if (tb_2idno.Text.Length == 18)
                    {
                        if ((tb_2idno.Text[16] % 2) == 0)
                            sex = "女";
                        else
                            sex = "男";
                        birthday = tb_2idno.Text.Substring(6, 8);
                    }
                }
                // Types 0 and 4 differ only in the IDType value. Type 3 also writes
                // Globals.gl_chkresult into ValidDate, and Form4_Load clears that value to "" on
                // load.
                if (myidtype == 0)
                {
                    // The photo is the first webimagelen bytes of CommInterface.webimage.
                    // Form4_Load sets webimagelen to 0, so Photo stays empty until another step
                    // fills the image and its length.
                    str = "<TransData><TransType>1</TransType><IDType>1</IDType><Name>" + name + "</Name><Sex>" + sex + "</Sex><Nation></Nation><Birthday>" + birthday + "</Birthday><Address></Address><IDno>" + idno + "</IDno><IssueOffice>" + police + "</IssueOffice><ValidDate></ValidDate><AppendAddres></AppendAddres><Photo>" + Convert.ToBase64String(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen) + "</Photo></TransData>";
                } else if(myidtype == 4)
                {
                    str = "<TransData><TransType>1</TransType><IDType>4</IDType><Name>" + name + "</Name><Sex>" + sex + "</Sex><Nation></Nation><Birthday>" + birthday + "</Birthday><Address></Address><IDno>" + idno + "</IDno><IssueOffice>" + police + "</IssueOffice><ValidDate></ValidDate><AppendAddres></AppendAddres><Photo>" + Convert.ToBase64String(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen) + "</Photo></TransData>";
                } else
                {
                    str = "<TransData><TransType>1</TransType><IDType>3</IDType><Name>" + name + "</Name><Sex>" + sex + "</Sex><Nation></Nation><Birthday>" + birthday + "</Birthday><Address></Address><IDno>" + idno + "</IDno><IssueOffice>" + police + "</IssueOffice><ValidDate>" + Globals.gl_chkresult + "</ValidDate><AppendAddres></AppendAddres><Photo>" + Convert.ToBase64String(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen) + "</Photo></TransData>";
                }
                return str;
            }
            // For other card types the photo is taken from idcardbuff: bytes 10-11 and 12-13 hold
            // two big-endian 16-bit values, so bytes 0x01,0x00 give 256. The photo is the photolen
            // bytes starting at offset 14 + textlen.
            int textlen;
            int photolen;
            textlen = idcardbuff[10];
            textlen = (textlen << 8) | idcardbuff[11];
            photolen = idcardbuff[12];
            photolen = (photolen << 8) | idcardbuff[13];
            // This branch ignores the selected tab and always reads the tb_2 boxes. If 14 +
            // textlen + photolen goes past the end of idcardbuff, Convert.ToBase64String throws
            // rather than returning a short photo.
            str = "<TransData><TransType>1</TransType><IDType>2</IDType><Name>" + tb_2name.Text +
                  "</Name><Sex>" + tb_2sex.Text +
                  "</Sex><Nation>" + tb_2nation.Text +
                  "</Nation><Birthday>" + tb_2birthday.Text +
                  "</Birthday><Address>" + tb_2address.Text +
                  "</Address><IDno>" + tb_2idno.Text +
                  "</IDno><IssueOffice>" + tb_2police.Text +
                  "</IssueOffice><ValidDate>" + tb_2validate.Text +
                  "</ValidDate><AppendAddres></AppendAddres><Photo>" + Convert.ToBase64String(idcardbuff, 14 + textlen, photolen) +
                  "</Photo></TransData>";
            return str;
        }

        /// <summary>
        /// Returns prtserverport as set by Form4_Load: the parsed prtserverport column, or 9080 if
        /// that text is not a number.
        /// </summary>
        public Int32 getprt_serverport()
        {
            return prtserverport;
        }
        /// <summary>
        /// Returns the prtserverip column value read by Form4_Load. The same value is copied to
        /// Globals.prtserverip.
        /// </summary>
        public String getprt_serverip()
        {
            return prtserverip;
        }
        /// <summary>
        /// Runs once when the form loads. The steps are: load placeholder images, delete old scan
        /// files, reset the read state, read the SAM id, apply systemconfig, open the serial ports
        /// and start their threads, then select the second tab.
        /// </summary>
        private void Form4_Load(object sender, EventArgs e)
        {
            string str = "";
            chkresultdlg = new CardChkResult();
            try
            {
                CommonUtils.HideSip();
                String AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Reads the whole bitmap file into memory and builds pictureBox3's image from a
                // MemoryStream copy. Any error is ignored, which leaves the picture box as it was.
                if (File.Exists(AppPath + "\\" + "CardShowNull" + "-3" + ".bmp"))
                {
                    try
                    {
                        byte[] ReadBuffPic = null;
                        int readnum = 0;
                        FileStream aFile = new FileStream(AppPath + "\\" + "CardShowNull" + "-3" + ".bmp", FileMode.Open);
                        if (aFile.Length > 0)
                        {
                            ReadBuffPic = new byte[aFile.Length];
                            aFile.Read(ReadBuffPic, 0, (int)aFile.Length);
                            readnum = (int)aFile.Length;
                            Stream stream;
                            stream = new MemoryStream();
                            stream.Write(ReadBuffPic, 0, readnum);
                            stream.Position = 0;
                            pictureBox3.Image = new Bitmap(stream);
                            pictureBox3.Refresh();
                            stream.Close();
                        }
                        aFile.Close();
                    }
                    catch
                    {
                    }
                }
                // Reads the same file again to make doublebuffpic, a separate Bitmap from the one
                // shown in pictureBox3.
                if (File.Exists(AppPath + "\\" + "CardShowNull" + "-3" + ".bmp"))
                {
                    try
                    {
                        byte[] ReadBuff = null;
                        int readnum = 0;
                        FileStream aFile = new FileStream(AppPath + "\\" + "CardShowNull" + "-3" + ".bmp", FileMode.Open);
                        if (aFile.Length > 0)
                        {
                            ReadBuff = new byte[aFile.Length];
                            aFile.Read(ReadBuff, 0, (int)aFile.Length);
                            readnum = (int)aFile.Length;
                            Stream stream;
                            stream = new MemoryStream();
                            stream.Write(ReadBuff, 0, readnum);
                            stream.Position = 0;
                            doublebuffpic = new Bitmap(stream);
                            stream.Close();
                        }
                        aFile.Close();
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // Removes files left by an earlier scan. Deletion errors are ignored so that a
                    // missing file cannot stop the load.
                    File.Delete("\\Flash Disk\\card1.jpg");
                    File.Delete("\\Flash Disk\\headimg1.jpg");
                    File.Delete("\\Flash Disk\\ocr.txt");
                }
                catch
                {
                }
                CommonInterface.CommInterface.webimagelen = 0;
                btn_ocr.Visible = false;
                chkbox_Calibrate.Visible = false;
                Globals.gl_chkresult = "";
                // The OCR button and calibrate checkbox are shown only when both cardall.dll and
                // scanocr.exe are in the application folder.
                if (File.Exists(AppPath + "\\cardall.dll")
                    && File.Exists(AppPath + "\\scanocr.exe"))
                {
                    btn_ocr.Visible = true;
                    chkbox_Calibrate.Visible = true;
                }

                remote_chkusername = Globals.gl_usercode;
                remote_chkpassword = Globals.gl_userpwd;

                // samidlen[0] is set to 100 before it is passed by ref to ReadSAMIdToBuffer.
                idcardlen[0] = 0;
                readtimeout = 0;
                samidlen[0] = 100;
                cb_businesscode.SelectedIndex = 1;
                // A reader port of 255 skips reading the SAM id here. It also means, further down,
                // that a second serial port is opened.
                if (Globals.gl_readerport != 255)
                {
                    IDCardProc.IDCardReader.ReadSAMIdToBuffer(out str, ref samidbuff, ref samidlen);
                    localsamid = str;
                    Globals.gl_samnumber = str;
                }
                // Runs whatever the reader port is, passing samidbuff whether or not it was just
                // filled.
                CommonInterface.CommInterface.Common_CreateUSBPrinter(ref samidbuff, Globals.gl_readerport);
                SqlCeCommand getsystemconfig = Globals.gl_conn.CreateCommand();
                getsystemconfig.CommandText = "SELECT * FROM systemconfig";
                ResultSetOptions rso = ResultSetOptions.Scrollable | ResultSetOptions.Sensitive | ResultSetOptions.Updatable;
                SqlCeResultSet rs = getsystemconfig.ExecuteResultSet(rso);
                // Only the first row of systemconfig is used. With no row, no setting is loaded,
                // no serial port is opened and no thread is started.
                if (rs.Read())
                {
                    remote_serverip = rs["serverip"].ToString();
                    // This parse is not guarded. A non-numeric serverport throws to the outer
                    // catch, and every later setting is skipped.
                    remote_serverport = Int32.Parse(rs["serverport"].ToString());
                    localserialport = rs["serialport"].ToString();
                    myinterface = rs["interface"].ToString();
                    interfaceconstr = rs["interfaceconstr"].ToString();
                    Globals.gl_orgcode = rs["chkusername"].ToString();
                    // The chkpassword column is stored in gl_readerport_net and later becomes
                    // serialPort2's port name.
                    Globals.gl_readerport_net = rs["chkpassword"].ToString();
                    httpproxyparam = rs["proxyparam"].ToString();
                    prtserverip = rs["prtserverip"].ToString();
                    try
                    {
                        readerled = (UInt32)Int32.Parse(rs["readerled"].ToString());
                        Globals.gl_readerled = readerled;
                    }
                    catch
                    {
                        readerled = 0;
                        Globals.gl_readerled = readerled;
                    }
                    // The GPIO is set only for a nonzero readerled; a missing or unparsable value
                    // becomes 0.
                    if (readerled > 0)
                    {
                        CommonUtils.SetGpio(readerled);
                    }
                    try
                    {
                        localreadcardtimeout = Int32.Parse(rs["readcardtimeout"].ToString());
                    }
                    catch
                    {
                        // A missing or non-numeric read timeout falls back to 20.
                        localreadcardtimeout = 20;
                    }
                    try
                    {
                        prtserverport = Int32.Parse(rs["prtserverport"].ToString());
                    }
                    catch
                    {
                        prtserverport = 9080;
                    }
                    Globals.prtserverip = prtserverip;
                    Globals.prtserverport = prtserverport;
                    // Only text whose first character is "1" turns the flag on: "1" or "10" give
                    // 1, while "0" or "" give 0. useproxy follows the same rule below.
                    if (rs["execchk"].ToString().Length <= 0)
                        localexecchk = 0;
                    else if (rs["execchk"].ToString().Substring(0, 1) == "1")
                        localexecchk = 1;
                    else
                        localexecchk = 0;
                    if (rs["useproxy"].ToString().Length <= 0)
                        httpuseproxy = 0;
                    else if (rs["useproxy"].ToString().Substring(0, 1) == "1")
                        httpuseproxy = 1;
                    else
                        httpuseproxy = 0;

                    // The port is closed first because its name and baud rate are set below, then
                    // the code waits 200 ms before going on.
                    if (serialPort1.IsOpen)
                    {
                        serialPort1.Close();
                        Thread.Sleep(200);
                    }
                    // The setting is either "NAME" or "NAME:BAUD". "COM1:9600" gives port COM1 at
                    // 9600 (Substring(5, 4) = "9600"). "COM1" and "COM1:" both fall back to
                    // 115200, the second one through the failed parse.
                    if (localserialport.IndexOf(":") < 0)
                    {
                        serialPort1.PortName = localserialport;
                        serialPort1.BaudRate = 115200;
                    }
                    else
                    {
                        serialPort1.PortName = localserialport.Substring(0, localserialport.IndexOf(":"));
                        try
                        {
                            serialPort1.BaudRate = Int32.Parse(localserialport.Substring(localserialport.IndexOf(":") + 1, localserialport.Length - 1 - localserialport.IndexOf(":")));
                        }
                        catch
                        {
                            serialPort1.BaudRate = 115200;
                        }
                    }
                    serialPort1.Open();
                    // The thread starts only after Open, so serialproc begins with the port
                    // already open.
                    _thread = new System.Threading.Thread(new System.Threading.ThreadStart(serialproc));   //创建线程，执行serialproc方法
                    _thread.Start();
                    if (Globals.gl_readerport == 255)
                    {
                        //设置为串口方式
                        if (serialPort2.IsOpen)
                        {
                            serialPort2.Close();
                            Thread.Sleep(200);
                        }
                        // Opened only in mode 255, with serialproc_net reading from it on its own
                        // thread next to serialproc.
                        serialPort2.PortName = Globals.gl_readerport_net;
                        serialPort2.Open();
                        _thread_net = new System.Threading.Thread(new System.Threading.ThreadStart(serialproc_net));   //创建线程，执行serialproc_net方法
                        _thread_net.Start();
                    }
                }
                
                rs.Dispose();
                getsystemconfig.Dispose();

                // Selects the second tab page, which decides which text boxes getprtstr reads for
                // card types 0, 3 and 4.
                tabControl1.SelectedIndex = 1;
                
				String DirPath = "\\Flash Disk";
				System.Text.Encoding UNICODE = System.Text.Encoding.Unicode;
				System.Text.Encoding DEFAULT = System.Text.Encoding.GetEncoding(936);//(936) == gb2312
				byte[] SourceBytes = UNICODE.GetBytes(DirPath);   //unicode字符串转换为unicode字节流
				System.Text.Encoding.Convert(UNICODE, DEFAULT, SourceBytes);  //将unicode 字节流转换为 GB2312字节流
                scanviable = 1;
                scanviable = 0;
            }
            catch (Exception ex)
            {
                // A setting that cannot be used (a busy serial port, a server port that is no
                // number) stops the set-up; the user is told why.
                MessageBox.Show(ex.Message);
            }

        }

        private void button15_Click(object sender, EventArgs e)
        {
        }
        private void button12_Click_1(object sender, EventArgs e)
        {
        }
    }
}
