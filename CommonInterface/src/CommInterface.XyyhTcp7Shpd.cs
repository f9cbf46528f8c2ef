/*
 * Checks an ID card number and name against a remote service in three ways, and each way fills the
 * same out values: the echoed name and number, a police station, a two-digit result code, a
 * Chinese description and the raw reply. The xyyh variant runs a pre-step and then an HTTP GET
 * whose reply carries comma-separated fields after "<New>". The tcp7 variant sends one
 * pipe-delimited GBK message over a raw socket and parses a fixed-width header. The shpd variant
 * needs Common_ValidUser_shpd to store a session Cookie first, then POSTs the check, parses HTML
 * table cells, and can end the session with Common_Logout_shpd. All three use the static webimage
 * buffer and webimagelen for photo bytes, and on code 00 they try to save a photo as <cardno>.jpg
 * under gl_datasavepath\data.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CommonInterface
{
    public partial class CommInterface
    {

        /// <summary>
        /// Runs the pre-step Common_CheckCustomInfoPre_xyyh, then fetches the result page with an
        /// HTTP GET. It pulls the result code, police station and photo id out of the
        /// comma-separated record that follows the first "&lt;New&gt;" marker. It returns false
        /// when the pre-step fails or the request throws, and resultname then holds the exception
        /// text. Otherwise it returns true whatever the code is, including when no code is found
        /// and resultchkstr gets the unknown-error text.
        /// </summary>
        private static bool Common_CheckCustomInfo_xyyh(string url,string orgcode,
                                              string chkcardno,
                                              string chkname,
                                              string mybusinesscode,
                                              string mymsgno,
                                              int useproxy,string proxyparam,
                                              out string resultname, 
                                              out string resultno,
                                              out string resultpolice,
                                              out string resultchkcode, 
                                              out string resultchkstr,
                                              out string htmlresult)
        {
            resultname = "";
            resultno = "";
            resultchkcode = "";
            resultchkstr = "";
            resultpolice = "";
            htmlresult = "";
            // webimagelen is shared static state, so zeroing it before any early return means a
            // call that stops before the photo step reports no photo length from an earlier check.
            webimagelen = 0;

            // If the pre-step fails, all six outputs are blanked below, so none of its partial
            // values reach the caller.
            if (!CommInterface.Common_CheckCustomInfoPre_xyyh(url, orgcode, chkcardno, chkname,
                                         mybusinesscode, mymsgno,
                                         useproxy, proxyparam,
                                         out resultname,
                                         out resultno,
                                         out resultpolice,
                                         out resultchkcode,
                                         out resultchkstr,
                                         out htmlresult))
            {
                resultname = "";
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }


            try
            {
                Encoding DefaultEncoding = Encoding.Unicode;
                Encoding ConvertEncoding = Encoding.GetEncoding(936);
                // The name is converted from UTF-16 to code page 936 (GBK) bytes, and each byte is
                // written as %XX. For example, "A" becomes "%41", so the server receives
                // GBK-escaped text in the query string.
                byte[] sourceBytes = DefaultEncoding.GetBytes(chkname);
                byte[] destinationBytes = Encoding.Convert(DefaultEncoding,
                                                         ConvertEncoding,
                                                         sourceBytes);
                string hexchkname = "";
                int i;
                for (i = 0; i < destinationBytes.Length; ++i)
                {
                    hexchkname += String.Format("%{0:X}", destinationBytes[i]);
                }

                Encoding encode = Encoding.GetEncoding("GB2312"); // utf-8 , gb2312


                // The card number goes into the query string as given; only the name is escaped.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + url + "/webApp/jsp/business/singlecheckresult.jsp?biztype=1&orid=" + chkcardno + "&oriname=" + hexchkname + "&bizno=01");
                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req.Proxy = proxy;
                }

                // Timeout is in milliseconds, so the request may wait up to 68 seconds before
                // throwing into the catch below.
                req.Timeout = 68000;
                // A fresh header collection replaces the defaults, so the shared Cookie is the
                // only header added here.
                req.Headers = new WebHeaderCollection();
                req.Headers.Add("Cookie", CommInterface.Cookie);
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                try
                {
                    using (Stream stream = resp.GetResponseStream())
                    {
                        // The reply body is decoded as GB2312, which matches the GBK-escaped name
                        // sent in the request.
                        StreamReader reader = new StreamReader(stream, encode);
                        htmlresult = reader.ReadToEnd();
                        stream.Close();
                    }
                }
                finally
                {
                    // Disposing in finally releases the connection even if reading the body
                    // throws.
                    if (resp != null) resp.Dispose();
                }
            }
            catch(Exception ex)
            {

                // The exception text goes into resultname so the caller can show it; every other
                // output is emptied.
                resultname = ex.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }

            // From here the call counts as answered: name and number echo the inputs, and the
            // method returns true whatever code is parsed.
            resultname = chkname;
            resultno = chkcardno;
            
            // The starti variables hold comma positions. Each block below restarts from "<New>"
            // and walks the commas again.
            int starti2,starti3,starti4,starti5,starti6,starti7,starti8,starti9,starti10;

          

            // Each nested IndexOf moves to the next comma after "<New>", and the code is the field
            // between the fourth and fifth commas. For "<New>a,b,c,d,00,PS,x,y,123,z" the code is
            // "00". A missing comma or an empty field leaves resultchkcode empty.
            starti2 = htmlresult.IndexOf("<New>", 0);
            if (starti2 > 0)
            {
                starti2 = htmlresult.IndexOf(",", starti2 + 1);
                if (starti2 > 0)
                {
                    starti3 = htmlresult.IndexOf(",", starti2 + 1);
                    if (starti3 > 0)
                    {
                        starti4 = htmlresult.IndexOf(",", starti3 + 1);
                        if (starti4 > 0)
                        {
                            starti5 = htmlresult.IndexOf(",", starti4 + 1);
                            if (starti5 > 0)
                            {
                                starti6 = htmlresult.IndexOf(",", starti5 + 1);
                                if ((starti6 - starti5 - 1) > 0)
                                {
                                    resultchkcode = htmlresult.Substring(starti5 + 1, starti6 - starti5 - 1);

                                }
                            }
                        }
                    }
                }
            }

            // Codes 00 to 06 map to fixed descriptions: match with photo, match without photo,
            // number exists but name differs, number not found, other error, bad parameters, and
            // authentication code error. Any other value, including an empty code, gets the
            // unknown-error text.
            if (resultchkcode == "00") resultchkstr = "公民身份号码与姓名一致，且存在照片";
            else if (resultchkcode == "01") resultchkstr = "公民身份号码与姓名一致，但不存在照片";
            else if (resultchkcode == "02") resultchkstr = "公民身份号码存在，但与姓名不匹配";
            else if (resultchkcode == "03") resultchkstr = "公民身份号码不存在";
            else if (resultchkcode == "04") resultchkstr = "其他错误";
            else if (resultchkcode == "05") resultchkstr = "输入的参数错误";
            else if (resultchkcode == "06") resultchkstr = "认证码错误";
            else resultchkstr = "未知错误";



            // 身份证的所属派出所
            starti2 = htmlresult.IndexOf("<New>", 0);
            // This is the same walk one field further. The police station is the field between the
            // fifth and sixth commas, "PS" in the example above.
            if (starti2 > 0)
            {
               starti2 = htmlresult.IndexOf(",", starti2 + 1);
               if (starti2 > 0)
               {
                    starti3 = htmlresult.IndexOf(",", starti2 + 1);
                    if (starti3 > 0)
                    {
                        starti4 = htmlresult.IndexOf(",", starti3 + 1);
                        if (starti4 > 0)
                        {
                            starti5 = htmlresult.IndexOf(",", starti4 + 1);
                            if (starti5 > 0)
                            {
                                starti6 = htmlresult.IndexOf(",", starti5 + 1);
                                if (starti6 > 0)
                                {
                                    starti7 = htmlresult.IndexOf(",", starti6 + 1);
                                    if ((starti7 - starti6 - 1) > 0)
                                    {
                                        resultpolice = htmlresult.Substring(starti6 + 1, starti7 - starti6 - 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // 如果存在照片，下载自动保存
            if (resultchkcode.Equals("00"))
            {
                //find photo id number
                string photoidstr="";
                // The photo id is the field between the eighth and ninth commas, "123" in the
                // example. If it is missing, photoidstr stays empty and the request below is still
                // made with an empty photoid.
                starti2 = htmlresult.IndexOf("<New>", 0);
                if (starti2 > 0)
                {

                    starti2 = htmlresult.IndexOf(",", starti2 + 1);
                    if (starti2 > 0)
                    {
                        starti3 = htmlresult.IndexOf(",", starti2 + 1);
                        if (starti3 > 0)
                        {
                            starti4 = htmlresult.IndexOf(",", starti3 + 1);
                            if (starti4 > 0)
                            {
                                starti5 = htmlresult.IndexOf(",", starti4 + 1);
                                if (starti5 > 0)
                                {
                                    starti6 = htmlresult.IndexOf(",", starti5 + 1);
                                    if (starti6 > 0)
                                    {
                                        starti7 = htmlresult.IndexOf(",", starti6 + 1);
                                        if (starti7 > 0)
                                        {
                                            starti8 = htmlresult.IndexOf(",", starti7 + 1);
                                            if (starti8 > 0)
                                            {
                                                starti9 = htmlresult.IndexOf(",", starti8 + 1);
                                                if (starti9 > 0)
                                                {
                                                    starti10 = htmlresult.IndexOf(",", starti9 + 1);
                                                    if ((starti10 - starti9 - 1) > 0)
                                                    {
                                                        photoidstr = htmlresult.Substring(starti9 + 1, starti10 - starti9 - 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                 // GetPic_xyyh receives the servlet URL and the proxy settings. Only when it
                 // returns true is webimage passed to YA_JpegToBmp, whose return value becomes the
                 // new length.
                 if (GetPic_xyyh("http://" + url + "/webApp/servlet/showimage?photoid=" + photoidstr, "", "\\Flash Disk\\pic1.jpg", useproxy, proxyparam))
                {
                    webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                    // The file is written only for a positive length and only when IsPlainFileName
                    // accepts the card number, because the card number becomes the file name under
                    // gl_datasavepath\data.
                    if (webimagelen > 0 && IsPlainFileName(chkcardno))
                    {
                        if (!Directory.Exists(gl_datasavepath + "\\data")) Directory.CreateDirectory(gl_datasavepath + "\\data");
                        // An existing file for the same card number is deleted first. Write errors
                        // are swallowed, so a failed save never changes the true result.
                        if (File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg")) File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");

                        try
                        {
                            FileStream fs = new FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
                            fs.Write(CommInterface.webimage, 0, webimagelen);
                            fs.Close();
                        }
                        catch
                        {
                        }
                    }
                }
                return true;
            }

            return true;
        }

        /// <summary>
        /// Performs the check over a raw TCP connection. It sends one pipe-delimited GBK request,
        /// collects the reply into the shared webimage buffer, and parses a fixed-width header
        /// followed by pipe-separated fields. It returns false when connecting fails, nothing
        /// arrives, the header check fails or an exception escapes. It returns true for every
        /// parsed result code from 01 to 07, and also when a code-00 photo fails Base64 decoding.
        /// </summary>
        public static bool Common_CheckCustomInfo_tcp7(string url, string orgcode,
							      string chkcardno,
							      string chkname,
							      string mybusinesscode,
							      string mymsgno,
							      int useproxy,string proxyparam,
							      out string resultname, 
							      out string resultno,
							      out string resultpolice,
							      out string resultchkcode, 
							      out string resultchkstr,
							      out string htmlresult)
	    {

		    int i2, i6;
		    try
            {
		      string htmlfullstr="";
              webimagelen = 0;
              TcpClient tcpClient = null;
              string destip="";
              int destport=0;
              int i=0;

		      // url is either "host" or "host:port" and is split at the first colon. A missing or
		      // unparsable port falls back to 10054: "host:9000" targets port 9000, while
		      // "host:abc" gives 10054. A colon at position 0 leaves the whole string as the host.
		      i=url.IndexOf(":");
		      if(i>0)
		      {
			      destip=url.Substring(0,i);
			      try
			      {
				      destport=Int32.Parse(url.Substring(i+1,url.Length-i-1));
			      }
			      catch
			      {
				      destport=10054;
			      }

		      }
		      else
		      {
			      destip=url;
			      destport=10054;
		      }
		      try
		      {
			      tcpClient=new TcpClient();
			      tcpClient.Connect(destip,destport);
		      }
              catch(Exception err)
              {
                  // A connection failure is reported through resultname like any other exception,
                  // before anything is sent.
                  resultname = err.ToString();
                  resultno = "";
                  resultchkcode = "";
                  resultchkstr = "";
                  resultpolice = "";
                  htmlresult = "";
                  return false;
              }

              byte[] buffer = new byte[1024];

             // The request holds the fixed prefix 00016|1|, the org code, the shared
             // login_postuser, the business code behind a 0, the card number and the name, each
             // followed by a pipe. A business code of "1" is sent as "01".
             string sendparam = "00016|1|" + orgcode + "|" + CommInterface.login_postuser + "|0" + mybusinesscode + "|" + chkcardno + "|" + chkname + "|";

             // The whole request is converted from UTF-16 to GBK bytes before sending, so Chinese
             // names go out as two-byte GBK sequences.
             Encoding DefaultEncoding = Encoding.Unicode;
             Encoding ConvertEncoding = Encoding.GetEncoding(936);
             byte[] sourceBytes = DefaultEncoding.GetBytes(sendparam);
             byte[] destinationBytes = Encoding.Convert(DefaultEncoding,ConvertEncoding,sourceBytes);
             tcpClient.Client.Send(destinationBytes,destinationBytes.Length,System.Net.Sockets.SocketFlags.None);

                NetworkStream ns = tcpClient.GetStream();

                StreamReader reader = new StreamReader(ns);
                i2 = 0;
                i6 = 0;

                long olddatetime;
                long nowdatetime;

                // The receive loop writes straight into the shared webimage buffer at offset i6,
                // which is the running byte count.
                olddatetime = DateTime.Now.Ticks;
                int lasttimes=0;
                while (true)
                {
                    nowdatetime = DateTime.Now.Ticks;
                    // 10,000,000 ticks is one second. The loop ends once a second passes with no
                    // bytes available, counted from the start or from the last time data was seen.
                    // Until the first bytes arrive, it polls without sleeping.
                    if ((nowdatetime - olddatetime) > 10000000) break;
                    if (tcpClient.Client.Available > 0)
                    {
                        olddatetime = DateTime.Now.Ticks;
                        try
                        {
                            // This receives whatever is currently buffered. A throw here ends the
                            // loop and keeps what has been gathered so far, including a throw
                            // where i6 plus Available would run past the end of webimage.
                            i2 = tcpClient.Client.Receive(CommInterface.webimage, i6, tcpClient.Client.Available, SocketFlags.None);
                            if (i2 > 0)
                            {
                                i6 += i2;
                                // Collection stops once more than 655350 bytes have arrived. The
                                // 150 ms pause gives the peer time to send more before the next
                                // poll.
                                if (i6 > 655350) break;
                                Thread.Sleep(150);
                            }
                            else 
                            {
                                // lasttimes is shared by both idle paths and never reset, so
                                // zero-byte receives and empty polls after data add to the same
                                // count.
                                lasttimes++;
                                if (lasttimes > 15) break;
                                Thread.Sleep(500);
                            }
                        }
                        catch
                        {
                            break;
                        }
                    }
                    else if (i6 > 0)
                    {
                        // Once some data has arrived, each empty poll waits 100 ms. After more
                        // than ten such polls, roughly one second of silence, the reply is taken
                        // as complete.
                        lasttimes++;
                        if (lasttimes > 10) break;
                        Thread.Sleep(100);
                    }
                }

       

                 tcpClient.Close();

                 // Receiving no bytes at all is reported as code 07, with a receive-error message
                 // in resultname.
                 if (i6 <= 0)
                 {
                     resultchkcode = "07";
                     resultname = "接收单笔核查返回错误。";
                     resultno = "";
                     resultchkstr = "";
                     resultpolice = "";
                     htmlresult = "";
                     return false;
                 }

                 // The i6 received bytes are converted from GBK back to UTF-16, so the header and
                 // field offsets below count characters, not bytes.
                 byte[] bytebuffer = Encoding.Convert(ConvertEncoding, DefaultEncoding, CommInterface.webimage, 0, i6);
                 string datastr = Encoding.Unicode.GetString(bytebuffer, 0, bytebuffer.Length);

                 // The reply must be at least ten characters long, start with "00000", and not
                 // have "00000" in characters 5 to 9. Any other shape is reported as code 07 with
                 // a data-error message.
                 if (datastr.Length < 10 || datastr.Substring(5, 5) == "00000")
                 {
                     resultchkcode = "07";
                     resultname = "数据接收错误。";
                     resultno = "";
                     resultchkstr = "";
                     resultpolice = "";
                     htmlresult = "";
                     return false;
                 }
                 if (datastr.Substring(0, 5) != "00000")
                 {
                     resultchkcode = "07";
                     resultname = "数据接收错误。";
                     resultno = "";
                     resultchkstr = "";
                     resultpolice = "";
                     htmlresult = "";
                     return false;
                 }


                 resultno = chkcardno;
                 resultname = chkname;

                 string retcode = "";


                 // The result code is the text from character 10 up to the first pipe. For
                 // "00000abcde00|PS|f3|f4|QUJD" it is "00". If the first pipe is at or before
                 // index 10, the code stays empty and ends in the 07 branch.
                 i2 = datastr.IndexOf("|", 0);
                 if (i2 > 10)
                 {
                     retcode = datastr.Substring(10, i2 - 10);
                 }

                     // The outputs are cleared before branching, so only the matching branch fills
                     // them. htmlresult stays empty because this transport has no HTML reply.
                     resultchkcode = "";
                     resultchkstr = "";
                     resultpolice = "";
                     htmlresult = "";

                     if (retcode.Equals("00"))
                     {
                         resultchkcode = "00";
                         resultchkstr = "公民身份号码与姓名一致，且存在照片。";

                         // The police station is the field between the first and second pipes,
                         // "PS" in the example.
                         i2 = datastr.IndexOf("|", 0);
					     if (i2 > 0)
					     {
						     i6 = datastr.IndexOf("|", i2 + 1);
                             resultpolice = "";
                          
						     if (i6 > i2)
						     {
							     resultpolice = datastr.Substring(i2 + 1, i6 - i2 - 1);
						     }
					     }
					
					     // This walks to the fourth pipe. Everything after it is the Base64 photo,
					     // "QUJD" in the example.
					     i2 = datastr.IndexOf("|", 0);
					     i6 = datastr.IndexOf("|", i2 + 1);
					     i6 = datastr.IndexOf("|", i6 + 1);
					     if (i6 > 0)
					     {
						     i6 = datastr.IndexOf("|", i6 + 1);
						     if ((datastr.Length - i6 - 1) > 0)
						     {
							     string phtotstr = datastr.Substring(i6 + 1, datastr.Length - i6 - 1);
		                         // The photo text is turned back into GBK bytes, and each byte is
		                         // widened to a char, giving the char array that
		                         // Convert.FromBase64CharArray takes. Base64 text is ASCII, so
		                         // each character maps to one byte.
		                         byte[] inbytebuffer = DefaultEncoding.GetBytes(phtotstr);
		                         byte[] outbytebuffer = Encoding.Convert(DefaultEncoding,ConvertEncoding,inbytebuffer);
		                         char[] myphtotstr = new char[outbytebuffer.Length];
		                         for (i2 = 0;i2 < outbytebuffer.Length; i2++)
		                         {
			                        myphtotstr[i2]=(char)outbytebuffer[i2];
		                         }
		                         // The reported length is the count of Base64 bytes, not the
		                         // decoded image size.
		                         resultchkstr = "公民身份号码与姓名一致，且存在照片;长度是" + outbytebuffer.Length.ToString() + "。";

		                         try
		                         { 
		                            byte[] outbytebuffer2 = Convert.FromBase64CharArray(myphtotstr,0,myphtotstr.Length);
                       
		                            // The decoded bytes are copied into the shared webimage
		                            // buffer, and webimagelen is set to their count before
		                            // YA_JpegToBmp runs on that buffer.
		                            CommInterface.webimagelen = outbytebuffer2.Length;
		                            for (i2 = 0; i2 < outbytebuffer2.Length; i2++)
		                            {
                                       CommInterface.webimage[i2] = outbytebuffer2[i2];
		                            }

		                            try
		                            {
		                                // webimagelen takes YA_JpegToBmp's return value, but the
		                                // file below is written from outbytebuffer2, the decoded
		                                // bytes as received.
		                                CommInterface.webimagelen = YA_JpegToBmp(CommInterface.webimage, CommInterface.webimagelen, CommInterface.webimage);
                                        // The card number must pass IsPlainFileName because it
                                        // forms the file name. Any exception from YA_JpegToBmp,
                                        // the directory or the file write is swallowed, and the
                                        // call still returns true.
                                        if (IsPlainFileName(chkcardno))
                                        {
                                            if (!Directory.Exists(CommInterface.gl_datasavepath + "\\data")) Directory.CreateDirectory(CommInterface.gl_datasavepath + "\\data");
                                            if (File.Exists(CommInterface.gl_datasavepath + "\\data\\" + chkcardno + ".jpg")) File.Delete(CommInterface.gl_datasavepath + "\\data\\" + chkcardno + ".jpg");

                                            try
                                            {
                                                FileStream fs = new FileStream(CommInterface.gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
                                                fs.Write(outbytebuffer2, 0, outbytebuffer2.Length);
                                                fs.Close();
                                            }
                                            catch
                                            {
                                            }
                                        }

                           
		                            }
 		                            catch
		                            {
		                            }
		                          }
		                         catch
		                         {
                            
                        
		                            // A Base64 decode failure still returns true, but
		                            // resultchkcode is empty and resultname carries a message with
		                            // the Base64 length. Callers therefore need the code as well
		                            // as the return value to tell the cases apart.
		                            resultname = "公民身份号码与姓名一致,且存在照片;长度是" + outbytebuffer.Length.ToString() + ",base64 解码错误。";
		                            resultno = "";
                            	    resultchkcode = "";
                            	    resultchkstr = "";
                       	            resultpolice = "";
                       	            htmlresult = "";
                        	        return true;
		                        }

		                       }

					        }


					    // Code 00 returns here, and neither the police station nor the photo steps
					    // above change the true result.
					    return true;

				    }


				    // Code 01 takes the police station the same way. Codes 02 to 06 set only the
				    // code and text, and any other code, including an empty one, becomes 07. All
				    // of these fall through to return true.
				    if (retcode.Equals("01"))
				    {
					    resultchkcode = "01";
					    resultchkstr = "公民身份号码与姓名一致，但不存在照片。";

                         i2 = datastr.IndexOf("|", 0);
					     if (i2 > 0)
					     {
						     i6 = datastr.IndexOf("|", i2 + 1);
                             resultpolice = "";
                          
						     if (i6 > i2)
						     {
							     resultpolice = datastr.Substring(i2 + 1, i6 - i2 - 1);
						     }
					     }
				    }
				    else if (retcode.Equals("02"))
				    {
					    resultchkcode = "02";
					    resultchkstr = "公民身份号码存在，但与姓名不匹配。";
				    }
                    else if (retcode.Equals("03"))
				    {
					    resultchkcode = "03";
					    resultchkstr = "公民身份号码不存在。";
				    }
				    else if (retcode.Equals("04"))
				    {
					    resultchkcode = "04";
					    resultchkstr = "其他错误。";
				    }
				    else if (retcode.Equals("05"))
				    {
					    resultchkcode = "05";
					    resultchkstr = "输入的参数错误。";
				    }
				    else if (retcode.Equals("06"))
				    {
					    resultchkcode = "06";
					    resultchkstr = "认证码错误。";
				    }
				    else
				    {
					    resultchkcode = "07";
					    resultchkstr = "接收文字数据错误。";
                    }
			
			
                 

		    }
		    catch(Exception ex)
		    {
                resultname = ex.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
		    }

            // On success this transport always hands back an empty htmlresult.
            htmlresult = "";
            return true;
	 }

        /// <summary>
        /// Downloads url into the shared webimage buffer, sending the session Cookie, and leaves
        /// the byte count in webimagelen. It returns true once the body has been read. It returns
        /// false on any exception, and webimagelen may then hold a partial count.
        /// </summary>
        private static bool GetPic_shpd(string url, string picfilename, int useproxy, string proxyparam)
        {
            try
            {
                // The reset is needed because reads below append at offset webimagelen.
                webimagelen = 0;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req.Proxy = proxy;
                }

                req.Timeout = 68000;
                // Unlike the other requests, this one adds the Cookie to the default header
                // collection instead of replacing the collection.
                req.Headers.Add("Cookie", CommInterface.Cookie);

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {

                    try
                    {
                        Stream webnewstream = resp.GetResponseStream();
                        int i2;
                        while (true)
                        {
                            // Each Read asks for up to 20480 bytes and appends them at
                            // webimagelen. Reading ends at end of stream (a zero-byte read) or
                            // once more than 655350 bytes are held, with a 200 ms pause between
                            // chunks.
                            i2 = webnewstream.Read(webimage, webimagelen, 20480);
                            if (i2 > 0)
                            {
                                webimagelen += i2;
                                if (webimagelen > 655350) break;
                                Thread.Sleep(200);
                            }
                            else break;
                        }
                        webnewstream.Close();
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }

             }
             catch (Exception ex)
             {
                   return false;
             }
        }

        /// <summary>
        /// Logs in with two requests. A GET of login_do.event captures the server's Set-Cookie
        /// value into the shared Cookie, which the other shpd calls send later. A POST of the user
        /// id and password to the same page then carries that cookie. It returns true only when the
        /// POST reply contains maintop.event, maintree.event and mainview.event. result holds the
        /// last page read, or is empty after an exception.
        /// </summary>
        private static bool Common_ValidUser_shpd(string url,
                                                 string postuser,
                                                 string postuser_cn,
                                                 string postpwd,
                                                 int useproxy, string proxyparam,
                                                 out string result)
        {
            string httpparam = "";

            try
            {

                // The cookie is seeded before the first request. If the GET reply sends no
                // Set-Cookie header, this seeded value is what later requests carry.
                CommInterface.Cookie = "JSESSIONID=SESSION_ID_PLACEHOLDER";


                result = "";
                Encoding encode = Encoding.GetEncoding("GB2312"); // utf-8 , gb2312

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + url + "/icp/login_do.event");
                req.Timeout = 68000;

               
                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req.Proxy = proxy;
                }

                // The first response matters for its Set-Cookie header. Its body in result is
                // overwritten by the POST reply.
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                try
                {
                    using (Stream stream = resp.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream, encode);
                       result = reader.ReadToEnd();
                        stream.Close();
                    }

                    // The full Set-Cookie header value is stored as is and later sent inside a
                    // Cookie header.
                    for (int i = 0; i < resp.Headers.Count; i++)
                    {
                        if (resp.Headers.AllKeys[i].Equals("Set-Cookie"))
                        {
                            CommInterface.Cookie = resp.Headers.Get(i);
                        }

                    }
                }
                finally
                {
                    if (resp != null) resp.Dispose();
                }

                // GUIYDH carries the user id, JIOYMM the password URL-encoded as GB2312, and login
                // a fixed, already-escaped value. ASCII encoding of the body works because the
                // escaped fields contain only ASCII.
                httpparam = "GUIYDH=" + postuser + "&JIOYMM=" + System.Web.HttpUtility.UrlEncode(postpwd, encode) + "&login=%C7%A9%B5%BD";

                byte[] postdatas = System.Text.Encoding.ASCII.GetBytes(httpparam);


                HttpWebRequest req2 = (HttpWebRequest)WebRequest.Create("http://" + url + "/icp/login_do.event");
                req2.Timeout = 68000;

                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req2.Proxy = proxy;
                }

                req2.Method = "POST";
                req2.Headers = new WebHeaderCollection();
                // The empty openlist, openIdx and openUrl entries are sent ahead of the session
                // cookie on every POST and logout request in the shpd variant.
                req2.Headers.Add("Cookie", "openlist=; openIdx=0; openUrl=; " + Cookie);

                req2.ContentType = "application/x-www-form-urlencoded";
                req2.ContentLength = postdatas.Length;

               
                // The body must be written and the request stream disposed before GetResponse,
                // which completes the request whose length ContentLength declared.
                Stream myRequestStream = req2.GetRequestStream();
                try
                {
                    myRequestStream.Write(postdatas, 0, postdatas.Length);
                }
                finally
                {
                    if (myRequestStream != null) myRequestStream.Dispose();
                }

                
                
                 HttpWebResponse resp2 = (HttpWebResponse)req2.GetResponse();
                 try
                 {
                     using (Stream stream = resp2.GetResponseStream())
                     {
                         StreamReader reader = new StreamReader(stream, encode);
                         result = reader.ReadToEnd();
                         stream.Close();

                         int starti2, starti3, starti4;

                         starti2 = result.IndexOf("maintop.event");
                        starti3 = result.IndexOf("maintree.event");
                        starti4 = result.IndexOf("mainview.event");

                        // Each marker must be found past index 0. A page missing any of them falls
                        // through to return false, with result still holding that page.
                        if (starti2 > 0 && starti3 > 0&& starti4 > 0)
                        {
                            return true;
                        }
                     }
                 }
                 finally
                 {
                     if (resp2 != null) resp2.Dispose();
                 }

            }
            catch (Exception ex)
            {
                result = "";
                return false;
            }

            return false;
        }

        /// <summary>
        /// Sends a GET to logout.event carrying the session cookie. It returns true once the reply
        /// body has been read into result. Any exception yields false and an empty result.
        /// </summary>
        private static bool Common_Logout_shpd(string url,
                                                string myusername,
                                                string mypassword,
                                                int useproxy, string proxyparam,
                                                out string result)
        { 
            string params_xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                    "<Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cmain~2exml\">" +
                                    "<Command id=\"cmd_logout\" action=\"logout\">" +
                                    "<Datasets></Datasets><Records></Records>" +
                                    "</Command></Request>";
            byte[] postdatas = System.Text.Encoding.ASCII.GetBytes(params_xml);

            try
            {
                result = "";
                Encoding encode = Encoding.GetEncoding("GB2312"); // utf-8 , gb2312

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + url + "/icp/logout.event");

                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req.Proxy = proxy;
                }

                req.Timeout = 68000;
                req.Headers = new WebHeaderCollection();
                req.Headers.Add("Cookie", "openlist=; openIdx=0; openUrl=; " + Cookie);


                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                try
                {
                    using (Stream stream = resp.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream, encode);
                        result = reader.ReadToEnd();
                        stream.Close();
                        
                        return true;
                    }
                }
                finally
                {
                    if (resp != null) resp.Dispose();
                }


            }
            catch (Exception ex)
            {
                result = "";
                return false;
            }
        }

        /// <summary>
        /// Sends the check as a form POST to singlecheck_do.event, using the session cookie stored
        /// by Common_ValidUser_shpd. It then reads the code, text, police station and photo path
        /// out of the HTML reply through the Parse*_shpd helpers. It returns false when no code
        /// cell is found, or on an exception, when resultname holds the exception text. Otherwise
        /// it returns true, even if the photo step fails.
        /// </summary>
        private static bool Common_CheckCustomInfo_shpd(string url, string orgcode,
                                              string chkcardno,
                                              string chkname,
                                              string mybusinesscode,
                                              string mymsgno,
                                              int useproxy, string proxyparam,
                                              out string resultname,
                                              out string resultno,
                                              out string resultpolice,
                                              out string resultchkcode,
                                              out string resultchkstr,
                                              out string htmlresult)
        {
            resultname = "";
            resultno = "";
            resultchkcode = "";
            resultchkstr = "";
            resultpolice = "";
            htmlresult = "";
            try
            {
                webimagelen = 0;
                // The name becomes GBK bytes with space bytes (32) dropped, and each byte is
                // escaped as %XX. For example, "A B" is sent as "%41%42".
                byte[] destinationBytes = Encoding.GetEncoding(936).GetBytes(chkname);
                string hexchkname = "";
                for (int i = 0; i < destinationBytes.Length; ++i)
                {
                    if (destinationBytes[i] != 32)
                        hexchkname += String.Format("%{0:X}", destinationBytes[i]);
                }
                // Spaces are stripped from the card number for the form and for ParsePolice_shpd,
                // but the saved photo file is still named after the original chkcardno.
                string mycardno = chkcardno.Replace(" ", "");

                // YEWULX gets the business code behind a 0, KEHUXM the escaped name, ZHJHAO the
                // card number, and query a fixed, already-escaped value.
                string httpparam = "YEWULX=0" + mybusinesscode + "&KEHUXM=" + hexchkname + "&ZHJHAO=" + mycardno + "&query=%B2%E9%D1%AF";
                byte[] postdatas = System.Text.Encoding.ASCII.GetBytes(httpparam);
                Encoding encode = Encoding.GetEncoding("GB2312"); // utf-8 , gb2312

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://" + url + "/icp/singlecheck_do.event");
                if (useproxy > 0)
                {
                    WebProxy proxy = new WebProxy("http://" + proxyparam + "/", true);
                    req.Proxy = proxy;
                }
                req.Timeout = 68000;
                req.Method = "POST";
                req.Headers = new WebHeaderCollection();
                req.Headers.Add("Cookie", "openlist=; openIdx=0; openUrl=; " + Cookie);
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postdatas.Length;
                using (Stream myRequestStream = req.GetRequestStream())
                {
                    myRequestStream.Write(postdatas, 0, postdatas.Length);
                }

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    using (Stream stream = resp.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream, encode);
                        htmlresult = reader.ReadToEnd();
                        stream.Close();
                    }
                }

                // From this point the name and number echo the inputs, even if the code lookup
                // then fails.
                resultname = chkname;
                resultno = chkcardno;
                resultchkcode = ParseChkCode_shpd(htmlresult);
                resultchkstr = ParseChkStr_shpd(htmlresult);
                // An empty code means the reply lacked a non-empty HEDUJG cell. This is the only
                // parse failure that returns false, and the name, number, text and htmlresult
                // outputs stay filled.
                if (resultchkcode.Length == 0) return false;
                // The police station is parsed only for codes 00 and 01, the two codes where
                // number and name matched.
                if (resultchkcode.Equals("00") || resultchkcode.Equals("01")) resultpolice = ParsePolice_shpd(mycardno, htmlresult);

                // 如果存在照片，下载自动保存
                if (resultchkcode.Equals("00"))
                {
                    // Without a userid cell there is no path and no download, and the check still
                    // returns true.
                    string picpath = ParsePicPath_shpd(htmlresult);
                    if (picpath.Length > 0 && GetPic_shpd("http://" + url + picpath, "\\Flash Disk\\pic1.jpg", useproxy, proxyparam))
                    {
                        // As in the xyyh variant, the saved bytes are what YA_JpegToBmp leaves in
                        // webimage, up to the length it returns.
                        webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                        if (webimagelen > 0 && IsPlainFileName(chkcardno))
                        {
                            if (!Directory.Exists(gl_datasavepath + "\\data")) Directory.CreateDirectory(gl_datasavepath + "\\data");
                            if (File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg")) File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
                            try
                            {
                                FileStream fs = new FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
                                fs.Write(webimage, 0, webimagelen);
                                fs.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                resultname = ex.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }

        /// <summary>
        /// Returns the text that follows the marker "HEDUJG"&gt; up to the next "&lt;/TD&gt;". The
        /// first '&gt;' found is the marker's own, so for &lt;TD id="HEDUJG"&gt;00&lt;/TD&gt; the
        /// result is "00". The result is empty when the marker is missing or the cell is empty.
        /// </summary>
        static string ParseChkCode_shpd(string htmlchkstr)
        {
           string retchkcode="";

           int starti0,starti1,starti2;


            starti0 = htmlchkstr.IndexOf("\"HEDUJG\">", 0);
            if (starti0 > 0)
            {
                starti1 = htmlchkstr.IndexOf(">", starti0);
                starti2 = htmlchkstr.IndexOf("</TD>", starti1);
                if ((starti2 - starti1 - 1) > 0)
                {
                    retchkcode = htmlchkstr.Substring(starti1 + 1, starti2 - starti1 - 1);
                }
            }

            return retchkcode;
        }

        /// <summary>
        /// Reads the HEDUZW cell the same way, then decodes its numeric character references. Each
        /// run between '#' and the next ';' is parsed as a decimal number, and its low 16 bits
        /// become one UTF-16 char, so "&amp;#72;&amp;#105;" yields "Hi". Text outside references is
        /// dropped, and a value that is not decimal, such as "x41", stops decoding and keeps what
        /// was built so far.
        /// </summary>
        static string ParseChkStr_shpd(string htmlchkstr)
        {
            int starti0, starti1, starti2;
           
            string retchkstr = "";
            starti0 = htmlchkstr.IndexOf("\"HEDUZW\">", 0);
            if (starti0 > 0)
            {
                string zwtemstr = "";
                string decstr = "";
                byte[] mycode = new byte[3];


                starti1 = htmlchkstr.IndexOf(">", starti0);
                starti2 = htmlchkstr.IndexOf("</TD>", starti1);
                if ((starti2 - starti1 - 1) > 0)
                {
                    zwtemstr = htmlchkstr.Substring(starti1 + 1, starti2 - starti1 - 1);
                    starti0 = zwtemstr.IndexOf("#", 0);
                    if (starti0 >= 0)
                    {
                        while (true)
                        {
                            starti1 = zwtemstr.IndexOf("#", starti0);
                            if (starti1 < 0) break;
                            starti2 = zwtemstr.IndexOf(";", starti1);
                            if (starti2 < 0) break;
                            if ((starti2 - starti1 - 1) > 0)
                            {
                                // starti0 moves to the ';' so the next search starts after the
                                // reference just read.
                                starti0 = starti2;
                                try
                                {
                                    decstr = zwtemstr.Substring(starti1 + 1, starti2 - starti1 - 1);
                                    int code = Int32.Parse(decstr);
                                    // Putting the low byte first makes a little-endian pair, which
                                    // Encoding.Unicode decodes as one char. Code 72 gives the
                                    // bytes 0x48 and 0x00, which decode to "H".
                                    mycode[0] = (byte)(code & 0xff);
                                    mycode[1] = (byte)((code >> 8) & 0xff);
                                    retchkstr += Encoding.Unicode.GetString(mycode, 0, 2);
                                }
                                catch
                                {
                                    break;
                                }
                            }
                            else break;
                        }
                    }
                }
            }
            return retchkstr;
        }

        /// <summary>
        /// Finds the first occurrence of the card number, moves to the seventh cell after it, and
        /// decodes that cell's numeric character references as ParseChkStr_shpd does. The result
        /// depends on the reply table keeping the police station exactly seven cells after the card
        /// number. An empty card number matches at index 0, which the &gt; 0 test treats as not
        /// found, so the result is empty.
        /// </summary>
        static string ParsePolice_shpd(string myparamstr, string htmlchkstr)
        {
            int starti1,starti2,starti3,starti4,starti5,starti6;

            string htmlallresult=htmlchkstr;

            string respolice = "";
                //派出所判断,很难判断,必须使用固定模式,后面可能会出问题

                starti1 = htmlallresult.IndexOf(myparamstr);
                if (starti1 > 0)
                {
                    // The first "<TD" search starts at the card number itself, and each later one
                    // starts one past the previous tag, so every step lands on the next cell.
                    starti1 = htmlallresult.IndexOf("<TD", starti1);
                    if (starti1 > 0)
                    {
                        starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                        if (starti1 > 0)
                        {
                            starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                            if (starti1 > 0)
                            {
                                starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                                if (starti1 > 0)
                                {
                                    starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                                    if (starti1 > 0)
                                    {
                                        starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                                        if (starti1 > 0)
                                        {
                                            starti1 = htmlallresult.IndexOf("<TD", starti1 + 1);
                                            if (starti1 > 0)
                                            {
                                                string zwtemstr = "";
                                                string decstr = "";
                                                byte[] mycode = new byte[3];


                                                // The cell text runs from the '>' closing the
                                                // seventh "<TD" tag to the following "</TD>"; an
                                                // empty cell leaves respolice empty.
                                                starti2 = htmlallresult.IndexOf(">", starti1);
                                                starti3 = htmlallresult.IndexOf("</TD>", starti2);
                                                if ((starti3 - starti2 - 1) > 0)
                                                {
                                                    zwtemstr = htmlallresult.Substring(starti2 + 1, starti3 - starti2 - 1);
                                                    starti1 = zwtemstr.IndexOf("#", 0);
                                                    if (starti1 >= 0)
                                                    {
                                                        while (true)
                                                        {
                                                            starti4 = zwtemstr.IndexOf("#", starti1);
                                                            if (starti4 < 0) break;
                                                            starti5 = zwtemstr.IndexOf(";", starti4);
                                                            if (starti5 < 0) break;
                                                            if ((starti5 - starti4 - 1) > 0)
                                                            {
                                                                starti1 = starti5;
                                                                try
                                                                {
                                                                    decstr = zwtemstr.Substring(starti4 + 1, starti5 - starti4 - 1);
                                                                    int code = Int32.Parse(decstr);
                                                                    mycode[0] = (byte)(code & 0xff);
                                                                    mycode[1] = (byte)((code >> 8) & 0xff);
                                                                    respolice += Encoding.Unicode.GetString(mycode, 0, 2);
                                                                }
                                                                catch
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                            else break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return respolice;

        }

        /// <summary>
        /// Takes the text between the first '&gt;' after "userid" and the next "&lt;/TD&gt;" as a
        /// photo id, and builds a server-relative path from it. It returns empty when "userid" is
        /// missing or the cell is empty.
        /// </summary>
        static string ParsePicPath_shpd(string htmlchkstr)
        {
            int starti0, starti1, starti2;

            string htmlallresult=htmlchkstr;

            string picfilename = "";
             //照片ID查找

                starti0 = htmlallresult.IndexOf("userid", 0);
                if (starti0 > 0)
                {
                    starti1 = htmlallresult.IndexOf(">", starti0);
                    starti2 = htmlallresult.IndexOf("</TD>", starti1);
                    if ((starti2 - starti1 - 1) > 0)
                    {
                        // For an id of "123" the path is /xlib/res/123.jpg?datetime=<ticks>. The
                        // current tick count gives each request a different query string.
                        picfilename = "/xlib/res/" + htmlallresult.Substring(starti1 + 1, starti2 - starti1 - 1) + ".jpg?datetime=" + DateTime.Now.Ticks;
                    }
                }

            return picfilename;
        }
    }
}
