/*
 * Handles the printing, OCR and touch-panel actions of the ID card form. To print, it checks the
 * card number and name and asks the user which document to print. It then either hands off to a
 * local or client/server print helper, or sends a GBK-encoded text job over TCP and reads a
 * <Result> tag from the reply. OCR runs an external scanner program, reads fixed-offset GBK fields
 * from its output file and shows the head image it saved. Taps on pictureBox3 map to print and
 * exit actions, and its paint handler draws the form's labels and a status message onto the box,
 * refreshed from other threads through the message properties.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using IxteLix.CommonUtils;
using System.Drawing.Imaging;
using System.IO.Ports;
using IDCardProc;
using System.Threading;
using WinFormHelper;

namespace selrilio
{
	public partial class CardIIRead : Form
	{
        /// <summary>
        /// Static, so every CardIIRead instance shares one copy of these card buffers and of the
        /// card records below.
        /// </summary>
        public static byte[] _idcardbuff = null;
        public static ushort[] _idcardlen = null;
        private static byte[] _tmpidcardbuff = null;
        private static ushort[] _tmpidcardlen = null;
        private static IDCardReader.IDCardInfo idcardinfo;
        private static IDCardReader.IDCardInfoBuffer idcardinfobuff;
        /// <summary>
        /// Fixed 300-byte buffer, allocated once when the class is first used.
        /// </summary>
        private static byte[] idcardtext = new byte[300];
        /// <summary>
        /// Parameterless delegate the message properties use to pass an anonymous method to
        /// Control.Invoke.
        /// </summary>
        private delegate void delegateFunction();
		/// <summary>
		/// Prints one of three documents for the card on the form. The type chosen in the dialog
		/// picks the template number passed to getprtstr and the helper used for local or
		/// client/server printing: 1 uses template 3 and prtchkjgpic, 2 uses template 4 and
		/// prtchkzmpic, 3 uses template 1 and printidchkpic on tab 1 or print1cardpic elsewhere.
		/// Any other type does nothing after the checks. sender and e are never read.
		/// </summary>
		private void chkresultprt_Click(object sender, EventArgs e)
		{
		   // Stays 0 unless the dialog sets it, and 0 matches no branch below.
		   int prtchktype = 0;
           // Rejects a blank number or name before the dialog opens, so the user is not asked to
           // pick a document for an unusable card.
           if(getcardno().Trim().Length <= 0 || getcardname().Trim().Length <= 0)
           {
               System.Windows.Forms.MessageBox.Show("身份证号码或姓名错误，请检查。");
               return;
           }
           // Only the 15- and 18-character number lengths pass.
           if(getcardno().Trim().Length != 15 && getcardno().Trim().Length != 18)
           {
               System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
               return;
           }
           // For 15 characters the last one (index 14) must be a digit. For 18 characters only
           // index 16, the one before the last, is tested, so a final character such as X still
           // passes.
           if(getcardno().Trim().Length == 15)
           {
              if (getcardno().Trim()[14] < '0' || getcardno().Trim()[14] > '9') {
                System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
                return;
              }
           }
           if(getcardno().Trim().Length == 18)
           {
              if (getcardno().Trim()[16] < '0' || getcardno().Trim()[16] > '9') {
                System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
                return;
              }
           }

           // timer1 is paused while the modal dialog is open and resumed afterwards, but only when
           // tab 1 is selected.
           if(tabControl1.SelectedIndex == 1)
           {
    	       this.timer1.Enabled = false;
           }
		   // The dialog is disposed right after its prtchktype is copied out, so the value must be
		   // read first.
		   selrilio.selectprtchkresult prtselectdlg = new selectprtchkresult(); 
		   prtselectdlg.ShowDialog();
		   prtchktype = prtselectdlg.prtchktype; 
		   prtselectdlg.Dispose(); 
           if(tabControl1.SelectedIndex == 1)
           {
    	       this.timer1.Enabled = true;
           }

           // The same checks run again after the dialog closes, because getcardno and getcardname
           // are called afresh. Printing only goes ahead if the values at that point still pass.
           if(getcardno().Trim().Length <= 0 || getcardname().Trim().Length <= 0)
           {
               System.Windows.Forms.MessageBox.Show("身份证号码或姓名错误，请检查。");
               return;
           }
           if(getcardno().Trim().Length != 15 && getcardno().Trim().Length != 18)
           {
               System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
               return;
           }
           if(getcardno().Trim().Length == 15)
           {
              if (getcardno().Trim()[14] < '0' || getcardno().Trim()[14] > '9') {
                System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
                return;
              }
           }
           if(getcardno().Trim().Length == 18)
           {
              if (getcardno().Trim()[16] < '0' || getcardno().Trim()[16] > '9') {
                System.Windows.Forms.MessageBox.Show("身份证号码错误，请检查。");
                return;
              }
           }
           
           // Type 1, type 2 and type 3 on tab 1 share the same network exchange. Only the template
           // number and the helper differ.
           if(prtchktype == 1)
           {
               string prtip = "";
               string prtcontent;
               int prtport;
               // buff collects the whole reply, up to 100 KB. tmprecvbuf is the 10 KB buffer for
               // each single read.
               byte[] buff=new byte[1024*100];
               byte[] tmprecvbuf=new byte[1024*10];
               System.Text.Encoding encodingu = System.Text.Encoding.Unicode;
               // Code page 936 (GBK) is the wire encoding for both the job and the reply.
               System.Text.Encoding encodingg = System.Text.Encoding.GetEncoding(936);
               prtip = getprt_serverip();
               // A server address containing "local" prints on this device. Mode 0 passes no
               // address or port.
               if(prtip.IndexOf("local",0) >= 0)
               {
                  prtchkjgpic(0, null, 0);
                  return;
               }
               // The client:/server: test reads Globals.prtserverip directly rather than prtip,
               // and passes that string and Globals.prtserverport to the helper in mode 1.
               if(Globals.prtserverip.IndexOf("client:",0) >=0 
                || Globals.prtserverip.IndexOf("server:",0) >= 0)
               {
                  prtchkjgpic(1, Globals.prtserverip, Globals.prtserverport);
                  return;
               }

               // Only plain addresses reach the TCP path. The job text from getprtstr(3) is
               // converted from UTF-16 to GBK bytes.
               prtport = getprt_serverport();
               prtcontent = getprtstr(3);
               lbl_state.Text = "";
               byte[] ubytes = encodingu.GetBytes(prtcontent);
               byte[] gbbyte = System.Text.Encoding.Convert(encodingu , encodingg , ubytes); 
               // The connection is kept in the class field client, so it is closed both on the
               // normal path and in the catch.
               client=new System.Net.Sockets.TcpClient(); 
               try
               {
                 client.Connect(prtip, prtport);
                 int len = gbbyte.Length;
                 int offset = 0;
                 // Sends in 10240-byte pieces. For example, a 25000-byte job goes out as 10240
                 // bytes at offset 0, 10240 at 10240 and the last 4520 at 20480. An empty job
                 // still makes one Send of length 0.
                 do
                 {
                    if(len > 1024*10)
                    {
                       client.Client.Send(gbbyte, offset, 1024*10, System.Net.Sockets.SocketFlags.None);
                       len -= 1024*10;
                    }
                    else
                    {
                       client.Client.Send(gbbyte, offset, len, System.Net.Sockets.SocketFlags.None);
                       len = 0;
                    }
                    offset = offset + (1024*10);
                 }while(len > 0);
                 int prtlen = 0;
                 int prtlenlen = 0;
                 // Waits for the reply for at most 50,000,000 ticks, which at 100 ns per tick is 5
                 // seconds.
                 long ticksstart = System.DateTime.Now.Ticks;
                 long ticksend ;
                 // The loop ends on the time limit, on a zero-length read, on a read error, or
                 // once some data has arrived and nothing more is pending. The 100 ms sleep after
                 // each read gives the printer time to send the rest before Available is checked
                 // again.
                 while(true)
                 {
                   ticksend = System.DateTime.Now.Ticks;
                   if(ticksend - ticksstart > 50000000)
                   {
                      break;
                   }
   			       if(client.Client.Available > 0)
                   {
                     try
                     {
 	                   // Each read asks for exactly what is pending and copies it onto the end of
 	                   // buff. buff holds 100 KB, and tmprecvbuf holds 10 KB per read.
 	                   prtlen = client.Client.Receive(tmprecvbuf, client.Client.Available, System.Net.Sockets.SocketFlags.None); 
                       if(prtlen > 0)
                       {
                           for(int i = 0; i < prtlen; i++)
                           {
                              buff[prtlenlen + i] = tmprecvbuf[i];
                           }
                           prtlenlen = prtlenlen + prtlen;
                           System.Threading.Thread.Sleep(100);
                      }
                      else
                      {
                         break;
                      } 
                     }catch{
                         break;
                     }
                   }
                   else
                   {
                     // Until the first bytes arrive, an empty socket keeps the loop spinning until
                     // the timeout.
                     if(prtlenlen > 0)
                     {
                       break;
                     }
                   }
                  }
               client.Close();
               // Getting no reply bytes within the window is reported in the status label, not in
               // a message box.
               if(prtlenlen <= 0)
               {
                   lbl_state.Text =  "网络打印返回错误。";
                   return;
               }
               // Copies only the received bytes, so the GBK decode leaves out the zeros in the
               // rest of buff.
               byte[] buf1 = new byte[prtlenlen];
               for(int i = 0; i < prtlenlen; i++)
               {
               	  buf1[i] = buff[i];
               }
               
               // The reply is decoded from GBK, the same encoding the job was sent in.
               byte[] buf2 = System.Text.Encoding.Convert(encodingg, encodingu, buf1);
               string strtxt = System.Text.Encoding.Unicode.GetString(buf2, 0, buf2.Length);
               // The reply must contain <Result>...</Result>. The 8 skipped characters are the
               // length of "<Result>". For "<R><Result>OK</Result>", prtlen is 3, the closing tag
               // is at 13, and Substring(11, 2) yields "OK".
               prtlen = strtxt.IndexOf("<Result>");
               if(prtlen > 0)
               {
                 prtlenlen = strtxt.IndexOf("</Result>"); 
                 if(prtlenlen > prtlen)
                 {
                    string resut = strtxt.Substring(prtlen + 8, prtlenlen - prtlen - 8);
                    // Only the exact text OK counts as success. Any other content, including
                    // surrounding spaces, shows the transfer-error message.
                    if(resut.Equals("OK"))
                    {
                       System.Windows.Forms.MessageBox.Show("网络打印数据传输正常。");
                    }
                    else
                    {
                       System.Windows.Forms.MessageBox.Show("网络打印数据传输错误。");
                    }
                 }
                 else
                 {
                    System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
                 }
               }
               else
               {
                 System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
               }
               }
               catch(System.Exception e2)
               {
                 // Connect and Send failures land here. The connection is closed before the
                 // network error message is shown.
                 client.Close();
                 System.Windows.Forms.MessageBox.Show("网络异常,请检查。");
               }
           }
           else if(prtchktype == 2)
           {
    	       // Same flow as type 1, but with template 4 and prtchkzmpic as the local and
    	       // client/server helper.
    	       string prtip = "";
               string prtcontent;
               int prtport;

               byte[] buff=new byte[1024*100];
               byte[] tmprecvbuf=new byte[1024*10];
               System.Text.Encoding encodingu = System.Text.Encoding.Unicode;
               System.Text.Encoding encodingg = System.Text.Encoding.GetEncoding(936);
               prtip = getprt_serverip();
               if(prtip.IndexOf("local",0) >= 0)
               {
                  prtchkzmpic(0, null, 0);
                  return;
               }

               if(Globals.prtserverip.IndexOf("client:",0) >=0 
                || Globals.prtserverip.IndexOf("server:",0) >= 0)
               {
                  prtchkzmpic(1, Globals.prtserverip, Globals.prtserverport);
                  return;
               }
               prtport = getprt_serverport();
               prtcontent = getprtstr(4);
               lbl_state.Text = "";
               byte[] ubytes = encodingu.GetBytes(prtcontent);
               byte[] gbbyte = System.Text.Encoding.Convert(encodingu , encodingg , ubytes); 
               client=new System.Net.Sockets.TcpClient(); 
               try
               {
                 client.Connect(prtip, prtport);
                 int len = gbbyte.Length;
                 int offset = 0;
                 do
                 {
                    if(len > 1024*10)
                    {
                       client.Client.Send(gbbyte, offset, 1024*10, System.Net.Sockets.SocketFlags.None);
                       len -= 1024*10;
                    }
                    else
                    {
                       client.Client.Send(gbbyte, offset, len, System.Net.Sockets.SocketFlags.None);
                       len = 0;
                    }
                    offset = offset + (1024*10);
                 }while(len > 0);
                 int prtlen = 0;
                 int prtlenlen = 0;
                 long ticksstart = System.DateTime.Now.Ticks;
                 long ticksend ;
                 while(true)
                 {
                   ticksend = System.DateTime.Now.Ticks;
                   if(ticksend - ticksstart > 50000000)
                   {
                      break;
                   }
   			       if(client.Client.Available > 0)
                   {
                     try
                     {
 	                   prtlen = client.Client.Receive(tmprecvbuf, client.Client.Available, System.Net.Sockets.SocketFlags.None); 
                       if(prtlen > 0)
                       {
                           for(int i = 0; i < prtlen; i++)
                           {
                              buff[prtlenlen + i] = tmprecvbuf[i];
                           }
                           prtlenlen = prtlenlen + prtlen;
                           System.Threading.Thread.Sleep(100);
                      }
                      else
                      {
                         break;
                      } 
                     }catch{
                         break;
                     }
                   }
                   else
                   {
                     if(prtlenlen > 0)
                     {
                       break;
                     }
                   }
                  }
               client.Close();
               if(prtlenlen <= 0)
               {
                   lbl_state.Text =  "网络打印返回错误。";
                   return;
               }
               byte[] buf1 = new byte[prtlenlen];
               for(int i = 0; i < prtlenlen; i++)
               {
               	  buf1[i] = buff[i];
               }
               
               byte[] buf2 = System.Text.Encoding.Convert(encodingg, encodingu, buf1);
               string strtxt = System.Text.Encoding.Unicode.GetString(buf2, 0, buf2.Length);
               prtlen = strtxt.IndexOf("<Result>");
               if(prtlen > 0)
               {
                 prtlenlen = strtxt.IndexOf("</Result>"); 
                 if(prtlenlen > prtlen)
                 {
                    string resut = strtxt.Substring(prtlen + 8, prtlenlen - prtlen - 8);
                    if(resut.Equals("OK"))
                    {
                       System.Windows.Forms.MessageBox.Show("网络打印数据传输正常。");
                    }
                    else
                    {
                       System.Windows.Forms.MessageBox.Show("网络打印数据传输错误。");
                    }
                 }
                 else
                 {
                    System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
                 }
               }
               else
               {
                 System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
               }
               }
               catch(System.Exception e2)
               {
                 client.Close();
                 System.Windows.Forms.MessageBox.Show("网络异常,请检查。");
               }
			   
           }
		   else if(prtchktype == 3)
           {
    	       // On tab 1, type 3 runs the same TCP exchange as type 1, with template 1 and
    	       // printidchkpic.
    	       if(tabControl1.SelectedIndex == 1)
    	       {	   
    	           string prtip = "";
                   string prtcontent;
                   int prtport;

                   byte[] buff=new byte[1024*100];
                   byte[] tmprecvbuf=new byte[1024*10];
                   System.Text.Encoding encodingu = System.Text.Encoding.Unicode;
                   System.Text.Encoding encodingg = System.Text.Encoding.GetEncoding(936);
                   prtip = getprt_serverip();
                   if(prtip.IndexOf("local",0) >= 0)
                   {
                      printidchkpic(0, null, 0);
                      return;
                   }
                   if(Globals.prtserverip.IndexOf("client:",0) >=0 
                    || Globals.prtserverip.IndexOf("server:",0) >= 0)
                   {
                      printidchkpic(1, Globals.prtserverip, Globals.prtserverport);
                      return;
                   }

                   prtport = getprt_serverport();
                   prtcontent = getprtstr(1);
                   lbl_state.Text = "";
                   byte[] ubytes = encodingu.GetBytes(prtcontent);
                   byte[] gbbyte = System.Text.Encoding.Convert(encodingu , encodingg , ubytes); 
                   client=new System.Net.Sockets.TcpClient(); 
                   try
                   {
                     client.Connect(prtip, prtport);
                     int len = gbbyte.Length;
                     int offset = 0;
                     do
                     {
                        if(len > 1024*10)
                        {
                           client.Client.Send(gbbyte, offset, 1024*10, System.Net.Sockets.SocketFlags.None);
                           len -= 1024*10;
                        }
                       else
                       {
                         client.Client.Send(gbbyte, offset, len, System.Net.Sockets.SocketFlags.None);
			             len = 0;
                       }
                       offset = offset + (1024*10);
                     }while(len > 0);
                     int prtlen = 0;
                     int prtlenlen = 0;
                     long ticksstart = System.DateTime.Now.Ticks;
                     long ticksend ;
                     while(true)
                     {
                        ticksend = System.DateTime.Now.Ticks;
                        if(ticksend - ticksstart > 50000000)
                        {
                          break;
                        }
   			            if(client.Client.Available > 0)
                        {
                          try
                          {
 	                        prtlen = client.Client.Receive(tmprecvbuf, client.Client.Available, System.Net.Sockets.SocketFlags.None); 
                            if(prtlen > 0)
                            {
                               for(int i = 0; i < prtlen; i++)
                               {
                                 buff[prtlenlen + i] = tmprecvbuf[i];
                               }
                               prtlenlen = prtlenlen + prtlen;
                               System.Threading.Thread.Sleep(100);
                             }
                             else
                             {
                                break;
                             } 
                          }catch{
                             break;
                            }
                       }
                       else
                       {
                        if(prtlenlen > 0)
                        {
                            break;
                        }
                      }
                    }
                    client.Close();
                    if(prtlenlen <= 0)
                    {
                        lbl_state.Text  =  "网络打印返回错误。";
                        return;
                    }
                    byte[] buf1 = new byte[prtlenlen];
                    for(int i = 0; i < prtlenlen; i++)
                    {
               	      buf1[i] = buff[i];
                    }
               
                    byte[] buf2 = System.Text.Encoding.Convert(encodingg, encodingu, buf1);
                    string strtxt = System.Text.Encoding.Unicode.GetString(buf2, 0, buf2.Length);
                    prtlen = strtxt.IndexOf("<Result>");
                    if(prtlen > 0)
                    {
                      prtlenlen = strtxt.IndexOf("</Result>"); 
                      if(prtlenlen > prtlen)
                      {
                         string resut = strtxt.Substring(prtlen + 8, prtlenlen - prtlen - 8);
                         if(resut.Equals("OK"))
                         {
                            System.Windows.Forms.MessageBox.Show("网络打印数据传输正常。");
                         }
                         else
                         {
                            System.Windows.Forms.MessageBox.Show("网络打印数据传输错误。");
                         }
                      }
                      else
                      {
                         System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
                      }
                    }
                    else
                    {
                      System.Windows.Forms.MessageBox.Show("网络打印反馈错误。");
                    }
                    }
                    catch(System.Exception e2)
                    {
                      client.Close();
                      System.Windows.Forms.MessageBox.Show("网络异常,请检查。");
                    }
                }
                else
                {
                  // On other tabs, type 3 only has the local and client/server print1cardpic
                  // paths. For a plain address nothing further happens.
                  string prtip = "";
                  prtip = getprt_serverip();
                  if(prtip.IndexOf("local",0) >= 0)
                  {
                      print1cardpic(0, null, 0);
                      return;
                  }
                  if(Globals.prtserverip.IndexOf("client:",0) >=0 
                   || Globals.prtserverip.IndexOf("server:",0) >= 0)
                  {
                      print1cardpic(1, Globals.prtserverip, Globals.prtserverport);
                      return;
                  }
               }
           }
		}
        /// <summary>
        /// Any edit to this field clears the stored check result in Globals.gl_chkresult.
        /// </summary>
        private void tb_police_TextChanged(object sender, EventArgs e)
        {
            Globals.gl_chkresult = "";
        }
		/// <summary>
		/// Clears the form, runs ScanOCR.exe from the program's directory and waits for it, then
		/// fills the name, number and tb_police boxes from its ocr.txt and shows headimg1.jpg. Exit
		/// code 0 means success, and any other code shows a recognition-failed message. The UI
		/// thread is blocked until the scanner exits.
		/// </summary>
		private void btn_ocr_Click(object sender, EventArgs e)
		{
		   tb_name.Text = "";
		   tb_idno.Text = "";
		   tb_police.Text = "";
		   try{
 		     // Earlier output files under \Flash Disk\ are deleted first. A missing file or any
 		     // other error is ignored.
 		     System.IO.File.Delete("\\Flash Disk\\card1.jpg");
 		     System.IO.File.Delete("\\Flash Disk\\headimg1.jpg");
 		     System.IO.File.Delete("\\Flash Disk\\ocr.txt");
           }catch{}
           // The previous head image is disposed before the scan, so the box is blank while the
           // scanner runs.
           if(pictureBox2.Image != null)
           {
              pictureBox2.Image.Dispose();
              pictureBox2.Image = null;
              pictureBox2.Refresh();
           }
		   System.Diagnostics.Process myProcess = null;
		   myProcess = new System.Diagnostics.Process();
		   myProcess.StartInfo.UseShellExecute = false;
		   myProcess.StartInfo.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "ScanOCR.exe");
		   // Argument "1" is passed when the calibrate box is ticked and "0" otherwise. The box is
		   // cleared after every run.
		   if(chkbox_Calibrate.Checked == true)
		   {
		   myProcess.StartInfo.Arguments = "1";
		   }
		   else
		   {
    	   myProcess.StartInfo.Arguments = "0";
		   }
		   myProcess.Start();
		   myProcess.WaitForExit();
		   int tt = myProcess.ExitCode;
		   myProcess.Dispose();
           chkbox_Calibrate.Checked = false;
		   if(tt == 0)
		   {
    		   try
		       {
                  // Reads at most the first 1072 bytes (1024+32+16) of ocr.txt. A shorter file
                  // leaves the rest of tx zero.
                  byte[] tx = new byte[1024+32+16];
                  System.IO.FileStream file = new System.IO.FileStream(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\ocr.txt",System.IO.FileMode.Open);
                  file.Read(tx, 0, 1024+32+16);
                  file.Close();
                  System.Text.Encoding utf16=System.Text.Encoding.Unicode;
                  System.Text.Encoding gb2312=System.Text.Encoding.GetEncoding(936);
                  // The fields are zero-filled; a device text box ends at the first NUL, here it is cut.
                  byte[] ty = System.Text.Encoding.Convert(gb2312 , utf16 , tx, 0, 40); 
                  tb_name.Text = System.Text.Encoding.Unicode.GetString(ty,0,ty.Length).Split('\0')[0];
                  // Field layout by byte offset, each field in GBK: name at 0 (40 bytes), number
                  // at 420 (40 bytes), tb_police at 120 (200 bytes).
                  ty =System.Text.Encoding.Convert(gb2312 , utf16 , tx, 420, 40);
                  tb_idno.Text = System.Text.Encoding.Unicode.GetString(ty,0,ty.Length).Split('\0')[0];
                  ty =System.Text.Encoding.Convert(gb2312 , utf16 , tx, 120,200);
                  tb_police.Text = System.Text.Encoding.Unicode.GetString(ty,0,ty.Length).Split('\0')[0];
                  if(pictureBox2.Image != null)
                  {
                     pictureBox2.Image.Dispose();
                     pictureBox2.Image = null;
                  }
			      // Errors while loading the head image are swallowed, as are errors anywhere in
			      // this result block, so fields already filled stay as they are.
			      if(System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\headimg1.jpg"))
			      {
				      byte[] temp = null;
				      int tempLen = 0;
				      try
				      {
				         System.IO.FileStream file1 = new System.IO.FileStream(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\headimg1.jpg", System.IO.FileMode.Open);
				         if (file1.Length > 0)
				         {
					         temp = new byte[file1.Length];
					         file1.Read(temp, 0, (int)file1.Length);
					         tempLen = (int)file1.Length;
					         // The file bytes are copied into a MemoryStream, so the Bitmap is
					         // built from memory and the file can be closed.
					         System.IO.Stream stream = new System.IO.MemoryStream();
					         stream.Write(temp, 0, tempLen);
					         stream.Position = 0;
					         Bitmap bmp= new Bitmap(stream);
                             // Keeps the box height and scales the width to the image's aspect
                             // ratio. For example, height 120 with a 300x400 image gives width
                             // 120*300/400 = 90.
                             pictureBox2.Width = pictureBox2.Height*bmp.Width/bmp.Height;
				             pictureBox2.Image = bmp;
				             stream.Close();
					         if(pictureBox2.Visible == false)
					         {
					            pictureBox2.Visible = true;
					         }
				         }
				         file1.Close();
				      }
				      catch
				      {
				      }
			      }
                }catch{}
		   }
		   else
		   {
		      System.Windows.Forms.MessageBox.Show("识别失败，请检查。");
		   }
		   // When localexecchk is 1, a check runs after every OCR attempt, whether it succeeded or
		   // not.
		   if(localexecchk == 1)
		   {
		      btn_OneChk_Click(null, null);
		   }
		}
		/// <summary>
		/// Clears openthread before closing the serial port and stopping both timers, then closes
		/// the form.
		/// </summary>
		private void button17_Click(object sender, EventArgs e)
		{
		   openthread = false;
    	   serialPort1.Close(); 
    	   this.timer1.Enabled = false;
    	   this.timer2.Enabled = false;
    	   
		   this.Close();
		}
		/// <summary>
		/// When business selection is on, a modal dialog picks the business code first, and a
		/// result of 0 re-enables timer1 and stops. Otherwise the check runs, and the resulting
		/// lbl_state text is drawn, wrapped, onto pictureBox3's image.
		/// </summary>
		private void button18_Click(object sender, EventArgs e)
		{
		   if(Globals.gl_SelectBusiness == 1)
		   {
		   this.timer1.Enabled = false; 
	       SelectBusinessType idcardsel = new SelectBusinessType(); 
		   idcardsel.ShowDialog(); 
           // The chosen code is used directly as the combo box index. A code of 0 leaves the
           // selection as it was.
           if(Globals.gl_WindowResult == 1 && Globals.gl_BusinessCode > 0)
           {
              this.cb_businesscode.SelectedIndex = Globals.gl_BusinessCode;
		   }
		   idcardsel.Dispose(); 
           // timer1 is re-enabled only on this path. For any other dialog result it stays off
           // while the check runs.
           if(Globals.gl_WindowResult == 0)
           {
              this.timer1.Enabled = true; 
              return;
           }
           }
		   // Refresh and DoEvents let the form repaint before btn_OneChk_Click runs on this
		   // thread.
		   this.Refresh();
		   System.Windows.Forms.Application.DoEvents();
		   btn_OneChk_Click(null, null);

		   System.Drawing.Graphics graphics = null;
		   // Text is drawn onto the existing image. With no image, nothing is drawn.
		   if(this.pictureBox3.Image != null)
		   {
		     graphics = System.Drawing.Graphics.FromImage(this.pictureBox3.Image);

             if(this.lbl_state.Text.Length > 0)
             {
                string tx1 = this.lbl_state.Text;
                string tx2 = "";
                // A 19-character reference string. Its measured width in 11pt bold 黑体 sets the
                // target line width.
                string tx3 = "中国人民解放军中国人民解放军中国人民解";
                int linelen = tx1.Length;
                int linelen1 = 0;
                int ydata = 211;
                int strdatalen = 11;
                int linewidth = 0;
                linewidth = (int)graphics.MeasureString(tx3, new Font("黑体",11,FontStyle.Bold)).Width ;
                // Wraps the text into lines close to linewidth. A line starts at 11 characters and
                // grows one at a time while it is narrower than the target. It stops when its
                // width is within 2 pixels of the target, when it gets too wide, or when no
                // characters remain. Lines are drawn at x 12, starting at y 211, in 15-pixel
                // steps. For example, 30 characters each as wide as the reference ones give a
                // 19-character line at y 211 and the last 11 at y 226.
                while(linelen > 0)
                {
                   if(linelen > 11)
                   {
                      strdatalen = 11;
                      while(true)
                      {
                        tx2 = tx1.Substring(linelen1, strdatalen);
                        if(graphics.MeasureString(tx2, new Font("黑体",11,FontStyle.Bold)).Width >= linewidth - 2
                          && graphics.MeasureString(tx2, new Font("黑体",11,FontStyle.Bold)).Width <= linewidth + 2)
                        {
                           break;
                        }
                        else
                        {
                          if(graphics.MeasureString(tx2, new Font("黑体",11,FontStyle.Bold)).Width < linewidth)
                          {
                             if(linelen <= 11 || strdatalen + 1 > linelen)
                             {
                                break;
                             }
                             else
                             {
                                strdatalen++;
                             }
                          }
                          else
                          {
                             break;
                          }
                        }
                      }
                      // tx2 holds the last measured substring. If it overshot by more than 2
                      // pixels, the drawn line takes one character less.
                      if(graphics.MeasureString(tx2, new Font("黑体",11,FontStyle.Bold)).Width > linewidth + 2)
                      {
                         strdatalen--;
                      }
                      graphics.DrawString(tx1.Substring(linelen1, strdatalen) ,new System.Drawing.Font("黑体", 11,FontStyle.Bold), new SolidBrush(Color.Black) ,12, ydata );

                      linelen1 = linelen1 + strdatalen;
                      linelen = linelen - strdatalen;
                   }
                   else
                   {
                      graphics.DrawString(tx1.Substring(linelen1, linelen) ,new System.Drawing.Font("黑体", 11,FontStyle.Bold), new SolidBrush(Color.Black) ,12, ydata );
                      linelen1 = linelen1 + linelen;
                      linelen = 0;
                   }
                   ydata = ydata + 15;
                }
             }
             if(graphics != null)
             {
               graphics.Dispose();
             }
		   }
		}
		/// <summary>
		/// Prints the card through btn_prtcard_Click, then replaces pictureBox3's image with
		/// CardShowNull-3.bmp from the program directory after disposing the old one. The file is
		/// copied into memory so it can be closed, and any load error leaves the box empty.
		/// </summary>
		private void button19_Click(object sender, EventArgs e)
		{
		   btn_prtcard_Click(null, null);
		   {
		       if(this.pictureBox3.Image != null)
		       {
		          this.pictureBox3.Image.Dispose();
		          this.pictureBox3.Image = null;
		       }
		       if(System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp"))
		       {
		           System.IO.FileStream stream;
		           byte[] temp = null;
		           int tempLen = 0;
		           try
		           {
                       stream = new System.IO.FileStream(
                             System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\CardShowNull-3.bmp"
                             , System.IO.FileMode.Open
                            );
                       if(stream.Length>0)
                       {
                          temp = new byte[stream.Length];
                          stream.Read(temp , 0 , (int)stream.Length);
                          tempLen = (int)stream.Length;
                          System.IO.Stream temStream = new System.IO.MemoryStream();
                          temStream.Write(temp , 0 ,  tempLen);
                          temStream.Position = 0;
                          this.pictureBox3.Image =  new Bitmap(temStream);
                          this.pictureBox3.Refresh();
                          temStream.Close();
                       } 
                       stream.Close();
                   }
                   catch
                   {}
                }
		   }
		}

		/// <summary>
		/// chkresultprt_Click reads neither argument, so passing nulls is enough.
		/// </summary>
		private void button20_Click(object sender, EventArgs e)
		{
		   chkresultprt_Click(null, null);
		}

        /// <summary>
        /// Treats pictureBox3 as a touch panel, with ranges inclusive and in box pixels. A tap at x
        /// 240-305, y 116-160 prints the card and resets the image like button19. A tap at x 1-56,
        /// y 90-138 shuts down like button17 and also calls CommonUtils.ClearGpio(88). Taps
        /// elsewhere do nothing.
        /// </summary>
        private void pictureBox3_MouseUp(object sender, MouseEventArgs e)
        {
		   if(e.X >= 240 && e.X <= 305
		   && e.Y >= 116 && e.Y <= 160)
		   {
		      btn_prtcard_Click(null, null);
		      {
		       if(this.pictureBox3.Image != null)
		       {
		          this.pictureBox3.Image.Dispose();
		          this.pictureBox3.Image = null;
		       }
		       if(System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp"))
		       {
		           System.IO.FileStream stream;
		           byte[] temp = null;
		           int tempLen = 0;
		           try
		           {
                       stream = new System.IO.FileStream(
                             System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\CardShowNull-3.bmp"
                             , System.IO.FileMode.Open
                            );
                       if(stream.Length>0)
                       {
                          temp = new byte[stream.Length];
                          stream.Read(temp , 0 , (int)stream.Length);
                          tempLen = (int)stream.Length;
                          System.IO.Stream temStream = new System.IO.MemoryStream();
                          temStream.Write(temp , 0 ,  tempLen);
                          temStream.Position = 0;
                          this.pictureBox3.Image=  new Bitmap(temStream);
                          this.pictureBox3.Refresh();
                          temStream.Close();
                       } 
                       stream.Close();
                   }
                   catch
                   {}
                }
		      }
		   }
		   else if(e.X >= 1 && e.X <= 56
			      && e.Y >= 90 && e.Y <= 138)
		   {
		          openthread = false;
    	          serialPort1.Close(); 
                  CommonUtils.ClearGpio(88);
    	          this.timer1.Enabled = false;
    	          this.timer2.Enabled = false;
    	   
		          this.Close();
		   }
        }
        /// <summary>
        /// The setter can be called from any thread. It stores the text, then uses Invoke to
        /// invalidate, on the UI thread, the 240x25 area at (125,80) where pictureBox3_Paint draws
        /// G_sMessage. Invoke errors, such as the box having no window handle, are ignored, and
        /// DoEvents runs afterwards.
        /// </summary>
        public string sStatusMessage
        {
            get { return G_sMessage; }
            set
            {
                try
                {
                    G_sMessage = value;
                    delegateFunction d = delegate()
                    {
                        this.pictureBox3.Invalidate(new Rectangle(125, 80, 240, 25));
                    };
                    this.pictureBox3.Invoke(d);// 在主线程调用
                }
                catch { }
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Works like sStatusMessage but stores G_sUpMseeage and invalidates the 350x25 area at
        /// (95,100).
        /// </summary>
        public string sUpdataMessage
        {
            get { return G_sUpMseeage; }
            set
            {
                try
                {
                    G_sUpMseeage = value;
                    delegateFunction d = delegate()
                    {
                        this.pictureBox3.Invalidate(new Rectangle(95, 100, 350, 25));
                    };
                    this.pictureBox3.Invoke(d);// 在主线程调用
                }
                catch { }
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Hides every Label that is a direct child of the form and draws its text on the picture
        /// box instead, shifted by the box's offset so the text lands in the same spot on screen.
        /// For example, a label at Left 50 over a box at Left 20 is drawn at x 30. Labels inside
        /// other containers are left alone. The status text is drawn last at (125,80), on top of
        /// the labels, and any exception while painting is swallowed.
        /// </summary>
        private void pictureBox3_Paint(object sender, PaintEventArgs e)
        {

            System.Drawing.Graphics graph0 = null;
            try
            {
                foreach (Control cc in this.Controls)
                {
                    if (cc is Label)
                    {
                        Label label = (Label)cc;
                        label.Visible = false;
                        e.Graphics.DrawString(label.Text, label.Font,
                            new SolidBrush(label.ForeColor),
                            label.Left - pictureBox3.Left,
                            label.Top - pictureBox3.Top);
                    }
                }
                graph0 = e.Graphics;
                graph0.DrawString(G_sMessage, drawFont1, brush1, 125, 80);

            }
            catch (System.Exception exx0)
            {
            }
            finally
            {
                if (graph0 != null)
                {
                    graph0.Dispose();
                    graph0 = null;
                }
            }

        }

        private void label10_ParentChanged(object sender, EventArgs e)
        {

        }
        public delegate void mydelegate();
        public delegate string mydelegate1(string tx);
	}
}
