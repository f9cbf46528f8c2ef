/*
 * Wraps an identity-check service with an HTTP login that captures a session cookie, an HTTP
 * logout and password change that send that cookie back, and three ways to check a name against an
 * ID card number: one over an HTTP form and two over raw TCP sockets, using a fixed-width message
 * and an XML message. The static Cookie field links the calls, so Common_ValidUser_jd has to
 * succeed first, because logout, password change and the HTTP check add Cookie as a request
 * header. The three check methods fill the same out parameters with a two-digit code from "00" to
 * "07" and a Chinese message. On code "00", when a photo is obtained, each passes the shared
 * webimage buffer and webimagelen through YA_JpegToBmp and writes the result to <card number>.jpg
 * under gl_datasavepath\data. Errors come back as a bool plus out strings, because each method
 * catches its own exceptions.
 */
using System;
using System.Data;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Net.Sockets;
using System.Threading;
namespace CommonInterface
{
    public partial class CommInterface
    {
    //登录函数
        public static bool Common_ValidUser_jd(string url,string postuser,string postuser_cn,string postpwd, int useproxy, string proxyparam,out string result)
		{
		    // Logs in with a GET request and treats a Set-Cookie header in the reply as success.
		    // Any exception, including the WebException that GetResponse throws for an error
		    // status, a timeout or a failed connection, returns false with an empty result.
		    try		{
			    result = "";
			    Encoding GB2312Encoding = Encoding.GetEncoding("GB2312");
			    // The user code and password travel in the query string. Only the password is
			    // URL-encoded, using GB2312 so that Chinese characters become the byte escapes the
			    // server decodes. For example, a two-character Chinese password becomes four %XX
			    // escapes.
			    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://"+url+"/picpBase/SecurityAction.do?method=login&piUsersDto.usercode="+postuser+"&piUsersDto.password="+HttpUtility.UrlEncode(postpwd,GB2312Encoding));
			    // Every HTTP call in this class uses the same 68-second timeout (60000 + 8000 ms).
			    request.Timeout = 60000 + 8000;
			    if( useproxy > 0)				{
			    	// proxyparam is expected as host:port. The true argument makes the proxy
			    	// bypass local addresses.
			    	WebProxy proxyserver = new WebProxy("http://"+proxyparam+"/",true);
			    	request.Proxy = proxyserver;
			    }
			    using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
			    {
			    using (Stream stream = resp.GetResponseStream())			    {
			    	// The server's pages are GB2312, so they are decoded with that code page and
			    	// not the UTF-8 default.
			    	StreamReader sr = new StreamReader(stream,GB2312Encoding);
			    	result = sr.ReadToEnd();
			    	stream.Close();
				    // A page containing "请重新登录" (log in again) means the login was refused, so the
				    // stored cookie is cleared. The test is idx > 0, so the text at position 0
				    // would not count.
				    int idx = result.IndexOf("请重新登录");
				    if( idx > 0 )				    {
				    	Cookie = "";
				    	return false;
				    }
			    }
				// Takes the first Set-Cookie header and stores it in Cookie for the later calls.
				// This is the only path that returns true.
				for(int i = 0; i < resp.Headers.Count; ++i)				{
					if(resp.Headers.AllKeys[i].Equals("Set-Cookie"))					{
						Cookie = resp.Headers.Get(i);
						return true;
					}
     			}
			    }
		    }
		    catch(Exception)		    {
		    	// The result is blanked on failure, so a caller can't tell a network error from an
		    	// empty page by the result alone.
		    	result  = "";
		        return false;
		    }
		    // Reached when the reply has no Set-Cookie header. Cookie keeps its old value and
		    // result still holds the page text.
		    return false;
		}
		
		//登出函数
        public static bool Common_Logout_jd(string url, string myusername, string mypassword, int useproxy, string proxyparam, out string result)
        {
        	// Logs out with a GET request to the logout action, carrying the cookie captured at
        	// login. It returns true for any reply the server sends, whatever the page says, and
        	// leaves the page in result for the caller to inspect.
        	string postxml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cmain~2exml\"><Command id=\"cmd_logout\" action=\"logout\"><Datasets></Datasets><Records></Records></Command></Request>";
        	byte[] requestData = Encoding.ASCII.GetBytes(postxml);
            try
            {
                result = "";
	    		Encoding GB2312Encoding = Encoding.GetEncoding("GB2312");
		        HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://"+url+"/picpBase/SecurityAction.do?method=logout");
                if( useproxy > 0)		        {
                	WebProxy proxyserver = new WebProxy("http://"+proxyparam+"/",true);
                	request.Proxy = proxyserver;
                }
                request.Timeout = 60000 + 8000;
                // The session is identified only by this header, so logout affects whichever
                // session Cookie currently holds.
                request.Headers.Add("Cookie",Cookie);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(stream, GB2312Encoding);
                    result = sr.ReadToEnd();
                    stream.Close();

                    // Success means only that a response arrived. The body is not checked for a
                    // logout confirmation.
                    return true;
                }
            }
            catch (Exception)
            {
                // Network errors and error statuses both end here with an empty result and false.
                result = "";
                return false;
            }
        }
        
        /// <summary>
        /// Changes the password with a GET request whose query string carries the old password and
        /// the new one twice. All three are URL-encoded as GB2312, and the login cookie is sent.
        /// Unlike login and logout, a failure puts the exception message in result instead of an
        /// empty string.
        /// </summary>
        public static bool ChangeUserPWD_jd(string url,string oldpwd,string newpwd,string renewpwd, int useproxy,string proxyparam, out string result)
        {
            try
            {
                Encoding GB2312Encoding = Encoding.GetEncoding("GB2312");
                // The three fields are URL-encoded separately, so an '&' or '=' inside a password
                // can't split the query.
                string conpassword = "password=" + HttpUtility.UrlEncode(oldpwd,GB2312Encoding) + "&newpassword1="+HttpUtility.UrlEncode(newpwd,GB2312Encoding)+"&newpassword2="+HttpUtility.UrlEncode(renewpwd,GB2312Encoding);  
                byte[] requestData = Encoding.ASCII.GetBytes(conpassword);
              
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + url + "/picpBase/PIUserAction.do?method=updatepassword&"+conpassword);
                if( useproxy > 0)		        {
                	WebProxy proxyserver = new WebProxy("http://"+proxyparam+"/",true);
                	request.Proxy = proxyserver;
                }
                request.Timeout = 60000 + 8000;
                // A fresh header collection is set before the cookie is added, so Cookie is the
                // only custom header sent.
                request.Headers =  new WebHeaderCollection();
                request.Headers.Add("Cookie",Cookie);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(stream, GB2312Encoding);
                    result = sr.ReadToEnd();
                    stream.Close();
                    // True only means the server answered. Whether the change was accepted has to
                    // be read from result.
                    return true;
                }
            }
            catch (Exception err)
            {
                // The message text is the caller's only clue, because result would otherwise stay
                // empty.
                result = err.Message;
                return false;
            }
        }

//加载 查核界面,并查核
        public static bool Common_CheckCustomInfo_jd(string url, string orgcode, string chkcardno,
         string chkname, string mybusinesscode, string mymsgno,
         int useproxy, string proxyparam, out string resultname, out string resultno,
         out string resultpolice,
         out string resultchkcode,out string resultchkstr, out string htmlresult)
        {
            // Posts a single-row query form with the cookie from Common_ValidUser_jd and scrapes
            // the returned HTML by searching for fixed Chinese labels. The code is taken from a
            // value attribute and the issuing authority from a text_list cell. Code "00" then
            // fetches the photo from a second URL.
            try
            {
                Encoding uniencoding = Encoding.Unicode;
                // Code page 936 is the Simplified Chinese code page, and the server expects it for
                // both the form data and the reply.
                Encoding GB2312Encoding = Encoding.GetEncoding(936);
                // Resets the shared photo length, so that a caller sees 0 unless this call stores
                // a new photo.
                webimagelen = 0;
                string postname = "";

                // Converts the name to GB2312 bytes and percent-encodes each byte by hand. Each
                // byte of a Chinese character is 0xA1 or above, so it always gives two hex digits;
                // for example, byte 0xD5 becomes %D5. Spaces (byte 32) are dropped.
                byte[] temp1uni = uniencoding.GetBytes(chkname);
                byte[] temp1 = Encoding.Convert(uniencoding, GB2312Encoding, temp1uni);
                for (int i = 0; i < temp1.Length; i++)
                {
                    if (temp1[i] != 32)
                        postname += string.Format("%{0:X}", temp1[i]);
                }

                string postno = "";
                // Spaces are removed from the card number, so "1234 5678" is posted as "12345678".
                for (int i = 0; i < chkcardno.Length; i++)
                {
                    if (chkcardno[i] != 32)
                        postno += chkcardno.Substring(i,1);
                }

                // The test uses the original strings, so a name made only of spaces passes here
                // even though postname is empty.
                if (chkname.Length <= 0 || chkcardno.Length <= 0)
                {
                    // Empty input returns true with code "07" and the text "请输入姓名或身份证号码" (please
                    // enter a name or ID number), so the caller treats it as an answered query,
                    // not a failure.
                    resultchkcode = "07";
                    resultchkstr = "请输入姓名或身份证号码。";
                    resultname = "";
                    resultno = "";
                    resultpolice = "";
                    htmlresult = "";
                    return true;
                }

                string myresult = "";
                webimagelen = 0;
                string URL = "http://" + url + "/picpBase/SingleInquireAction.do?method=query";
                // The business code gets a leading "0". The form carries five name/number pairs
                // and only the first is filled, the rest being sent empty.
                string postData = "businesscode=0" + mybusinesscode + "&certname=" + postname 
                                +"&certno=" + postno
                                + "&certname=&certno=&certname=&certno=&certname=&certno=&certname=&certno=";
                byte[] requestData = Encoding.ASCII.GetBytes(postData);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
                if (useproxy > 0)
                {
                    WebProxy proxyserver = new WebProxy("http://"+proxyparam+"/", true);
                    request.Proxy = proxyserver;
                }
                request.Timeout = 60000 + 8000;
                // A form POST: the body has to be written and its stream closed before
                // GetResponse, and ContentLength must equal the ASCII byte count.
                request.Method = "POST";
                request.Headers =  new WebHeaderCollection();
                request.Headers.Add("Cookie",Cookie);
                // postData is pure ASCII because the name is already percent-encoded, so the ASCII
                // byte count matches what the server reads.
                request.ContentType = "application/x-www-form-urlencoded;charset=gb2312";
                request.ContentLength = requestData.Length;

                Stream pStream = request.GetRequestStream();
                pStream.Write(requestData, 0, requestData.Length);
                pStream.Close();

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                StreamReader sr = new StreamReader(stream, GB2312Encoding);
                myresult = sr.ReadToEnd();
                stream.Close();

                // These defaults are returned when the page can't be parsed: the inputs echoed
                // back and an empty code and message.
                resultno = chkcardno;
                resultname = chkname;
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = myresult; 

                string checkresult = "";
                // Finds "身份证号码" (ID number), then "核对结果" (check result) after it, then the next
                // value=" and the following </td>. Each search begins at the previous hit, so the
                // labels have to appear in that order.
                int mypos = myresult.IndexOf("身份证号码",0);
                if( mypos > 0 )
                {
                	int mypos1 = myresult.IndexOf("核对结果", mypos);
                	if( mypos1 > 0 )
                	{
                		mypos = myresult.IndexOf("value=\"",mypos1);
                		if( mypos > 0 )
                		{
                			int mypos2 = myresult.IndexOf("</td>",mypos);
                			if( mypos2 > 0 )
                			{
                				// The code is the two characters right after value=" (7 characters
                				// long), for example "00".
                				resultchkcode = myresult.Substring(mypos+7,2);
                				// The text starts 12 characters after value=": the 7 of the
                				// marker, the 2 code characters and 3 more markup characters. It
                				// runs to </td>.
                				checkresult = myresult.Substring(mypos+5+7,mypos2-(mypos+5+7));
                				// Each call trims a run of one character only, in the order \n,
                				// \t, \r. For example, "\n\tText" becomes "Text", but "\r\n" at
                				// the start loses only the \r.
                				checkresult = checkresult.TrimStart('\n');
                            	checkresult = checkresult.TrimStart('\t');
                            	checkresult = checkresult.TrimStart('\r');
                            	checkresult = checkresult.TrimEnd('\t');
                            	checkresult = checkresult.TrimEnd('\n');
                            	checkresult = checkresult.TrimEnd('\r');
                            	resultchkstr = checkresult;
                			}
                		}
                	}
                }
                
                // The timeout text is checked only when nothing was parsed. On "人行转接平台超时"
                // (transfer platform timeout) the whole page goes into resultpolice, the code is
                // "07" and the method returns false without an exception.
                if( resultchkcode.Equals("") && resultchkstr.Length==0 )
                {//连接超时
                	if( myresult.IndexOf("人行转接平台超时") > 0 )
                	{
						resultpolice = myresult;
                		resultchkcode = "07";
        	            resultchkstr = "人行转接平台连接超时。";
	                    return false;
	                }
                }          
                //签发机关
                resultpolice = "";
                // The issuing authority is the text between the ">" that ends the first
                // ="text_list"> marker after "签发机关" (issuing authority) and the next </td>.
                // resultpolice is cleared first, so a timeout page never leaks into it on the
                // normal path.
                mypos = myresult.IndexOf("签发机关",0);
                int mypos3 = 0;
                if( mypos > 0 )
                {
                	mypos3 = myresult.IndexOf("=\"text_list\">",mypos);
                	if( mypos3 > 0 )
                	{
                		// Searching for ">" from the start of the marker lands on the marker's own
                		// last character, so the text begins right after it.
                		mypos = myresult.IndexOf(">",mypos3);
                		if( mypos > 0 )
                		{
                			int mypos2 = 0;
                			mypos2 = myresult.IndexOf("</td>",mypos);
                			if( mypos2 > 0 )
                			{
                				resultpolice = myresult.Substring(mypos+1,mypos2-(mypos+1));
                			}
                		}
                	}
                }     	                     
                
                // Only a "00" code has a photo, and it is fetched from a fixed servlet URL with
                // the same proxy settings.
                if( resultchkcode.Equals("00") )
                {
                	string picurl = "http://" + url + "/picpBase/photoservlet1?Index=0";
                	if( GetPic_rzh(picurl,"\\Flash Disk\\pic1.jpg",useproxy,proxyparam) == true )
                	{
                		// After a successful fetch the shared buffer is passed through
                		// YA_JpegToBmp in place, and its return value becomes the byte count
                		// written.
                		webimagelen = YA_JpegToBmp(webimage,webimagelen,webimage);
                		if (!Directory.Exists(gl_datasavepath + "\\data"))
                            Directory.CreateDirectory(gl_datasavepath + "\\data");
                		// Any earlier file for the same card number is deleted first, so the
                		// newest photo replaces it. The file is named from the unstripped
                		// chkcardno.
                		if (File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg"))
                            File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
                        // Write errors are swallowed, so a failed save still returns true with the
                        // check result.
                        try
                        {
                            FileStream myhandle = new FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", FileMode.Create);
                            myhandle.Write(webimage, 0, webimagelen);
                            myhandle.Close();
                        }
                        catch
                        {
                        }
                	}
                }
                // The raw page is returned whatever was parsed, so a caller can fall back to the
                // HTML.
                htmlresult = myresult;
                
                return true;
                }
            }
            catch (Exception exp)
            {
                resultname = exp.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        
//加载 查核界面,并查核
        public static bool Common_CheckCustomInfo_jdif(string url, string orgcode, string chkcardno,
         string chkname, string mybusinesscode, string mymsgno,
         int useproxy, string proxyparam, out string resultname, out string resultno,
         out string resultpolice,
         out string resultchkcode,out string resultchkstr, out string htmlresult)
        {
            // Checks a name and ID number over a TCP socket using a 54-byte fixed-width request
            // and a 104-byte reply header. When the result is "00", a base64 photo follows the
            // header. The reply is read in two stages: exactly 104 header bytes first, then the
            // photo until the peer goes quiet for 2 seconds, closes, or 655350 bytes have arrived.
            try
            {
                resultchkcode = "";
                webimagelen = 0;
                byte[] pBuf = new byte[1024];
                TcpClient pClient = null;
                string Remoteip = "";
                int Remote_Port = 0;
                int read_byte = 0;
                int lastpos = 0;
                // The address is "host:port". For example, "srv:9000" gives host "srv" and port
                // 9000, and "srv:x" or "srv" falls back to port 8088. Because the test is lastpos
                // > 0, a string starting with ':' is used whole as the host.
                lastpos = url.IndexOf(":");
                if( lastpos > 0 )
                {
                	Remoteip = url.Substring(0,lastpos);
                	try
                	{
                		Remote_Port = System.Int32.Parse(url.Substring(lastpos+1,
                		url.Length-lastpos-1));
                	}
                	catch
                	{
                		Remote_Port = 8088;
                	}
                }
                else
                {
                	Remoteip = url;
                	Remote_Port = 8088;
                }
                
                try
                {
                    // A failed connection returns false with the exception text in resultname and
                    // the other outputs empty.
                    pClient = new TcpClient();
                    pClient.Connect(Remoteip,Remote_Port);
                }
                catch(Exception pException)
                {
                    resultname = pException.ToString();
		            resultno = "";
		            resultchkcode = "";
		            resultchkstr = "";
		            resultpolice = "";
		            htmlresult = "";
                    return false;
                }
                // The header field is "00010" followed by the business code, which fills bytes 0
                // to 5 when the code is one character.
                string postxml = "00010"+mybusinesscode;
                Encoding uniencoding = Encoding.Unicode;
                Encoding GB2312Encoding = Encoding.GetEncoding(936);
                byte[] temp = uniencoding.GetBytes(postxml);
                byte[] temp1 = Encoding.Convert(uniencoding,GB2312Encoding,temp);
                byte[] temp2 = uniencoding.GetBytes(chkname);
                byte[] temp3 = Encoding.Convert(uniencoding,GB2312Encoding,temp2);
                byte[] temp4 = uniencoding.GetBytes(chkcardno);
                byte[] temp5 = Encoding.Convert(uniencoding,GB2312Encoding,temp4);
                
                // Request layout, padded with spaces (byte 32): bytes 0 to 5 header, 6 to 35 name
                // (up to 30 GB2312 bytes), 36 to 53 card number (up to 18 bytes). For example, a
                // three-character Chinese name uses bytes 6 to 11, and 12 to 35 stay as spaces.
                byte[] qingqiucode = new byte[54];
                for (int i = 0; i < 54; i++)
                    qingqiucode[i] = (byte)(32);
                // The header is copied without a length check. A longer business code spills into
                // the name field, where the name bytes overwrite it, and more than 54 bytes
                // throws, which the outer catch turns into false.
                for (int i = 0; i < temp1.Length; i++)
                    qingqiucode[i] = temp1[i];
                for (int i = 0; i < temp3.Length; i++)
                   {
                   if( i < 30) 
                       qingqiucode[i+6] = temp3[i];
                   }
                for (int i = 0; i < temp5.Length; i++)
                   {
                   if( i < 18)
                       qingqiucode[i+6+30] = temp5[i];
                   }
                    
                // The whole 54-byte frame goes out in one Send call.
                pClient.Client.Send(qingqiucode,qingqiucode.Length,SocketFlags.None);

                NetworkStream ns = pClient.GetStream();
                StreamReader sr = new StreamReader(ns);
                /***成功返回***/
                byte[] msgbuff = new byte[110];
                // Receive can return fewer bytes than asked for, so the loop keeps reading until
                // 104 bytes have arrived or the peer closes (a 0 return).
                read_byte = pClient.Client.Receive(msgbuff,104,SocketFlags.None);
                int more_byte = read_byte;
                while( more_byte > 0 && read_byte < 104 )
                {
                    more_byte = pClient.Client.Receive(msgbuff,read_byte,104-read_byte,SocketFlags.None);
                    read_byte += more_byte;
                }
                resultno = chkcardno;
                resultname = chkname;
                resultpolice = "";
                // A valid header is exactly 104 bytes starting with ASCII "0002" (bytes 48 48 48
                // 50). Bytes 4 and 5 are the two-digit result code.
                if( read_byte == 104 && msgbuff[0]==(byte)(48) && msgbuff[1]==(byte)(48) && msgbuff[2]==(byte)(48) && msgbuff[3]==(byte)(50) )
                {
                    if( msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(48) )
                    {//核查一致且照片存在
                        // Bytes 6 to 55 (50 bytes) hold the issuing office in GB2312. Only those
                        // 50 bytes are converted, so the zero written at pBuf[50] is not part of
                        // the string, and trailing space padding is kept.
                        for (int j = 0; j < 50; j++)
                            pBuf[j] = msgbuff[6+j];
                        pBuf[50] = (byte)0;
                        byte[] temp6 = Encoding.Convert(GB2312Encoding,uniencoding,pBuf,0,50);
                        resultpolice = Encoding.Unicode.GetString(temp6,0,temp6.Length);
                        
                        // Gives the photo data time to start arriving before the first poll.
                        System.Threading.Thread.Sleep(200);
                        int recv_byte = 0;
                        read_byte = 0;
                        while( true )
                        {
                            // 照片可分多段到达：等下一段至多2秒，连接关闭或2秒无数据即收完
                            recv_byte = pClient.Client.Poll(2000000, SelectMode.SelectRead) ? pClient.Client.Receive(webimage,read_byte,webimage.Length-read_byte,SocketFlags.None) : 0;
                            if( recv_byte > 0 )
                            {
                                read_byte += recv_byte;
                                // Caps the photo at 655350 received bytes. The loop sleeps 100 ms
                                // after each read so that later segments can gather.
                                if(read_byte > (655350) )break;
                                System.Threading.Thread.Sleep(100);
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        	
                        pClient.Close();
                        resultchkcode = "00";
                        // The length reported here counts base64 characters, not decoded bytes.
                        resultchkstr = "公民身份号码与姓名一致，且存在照片;长度是"+read_byte.ToString()+"。";

                        // The photo arrives as base64 text. Each ASCII byte is widened to a char,
                        // decoded, and copied back over the start of webimage. For example, 4000
                        // base64 characters decode to at most 3000 bytes, with webimagelen set to
                        // the decoded length.
                        char[] pbuff = new char[read_byte];
                        for(int i = 0; i < read_byte;i++)
                            pbuff[i] = (char)webimage[i];
                        byte[] res_pic = null;
                    	try
			        	{
                            res_pic = Convert.FromBase64CharArray(pbuff, 0, read_byte);
                            webimagelen = res_pic.Length;
                            for (int i = 0; i < res_pic.Length; i++) webimage[i] = res_pic[i];
                        }
                        catch
                        {
                            // A decode failure still returns true with code "00", since the
                            // identity matched, and the message notes the base64 error. No file is
                            // written, and resultpolice keeps the office.
                            resultchkcode = "00";
                            resultchkstr = "公民身份号码与姓名一致,且存在照片;长度是" + read_byte.ToString() + ",base64 解码错误。";
                            htmlresult = "";
                            return true;
                        }
                        try
                        {
                            webimagelen = res_pic.Length;
                            // YA_JpegToBmp rewrites the shared buffer in place, and its return
                            // value becomes the byte count saved to the file.
                            webimagelen = YA_JpegToBmp(webimage,webimagelen,webimage);
                            if (!Directory.Exists(gl_datasavepath + "\\data"))
                                Directory.CreateDirectory(gl_datasavepath + "\\data");
                            if (File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg"))
                                File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
                            try
                            {
                                FileStream myhandle = new FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", FileMode.Create);
                                myhandle.Write(webimage, 0, webimagelen);
                                myhandle.Close();
                            }
                            catch
                            {
                            }
                            htmlresult = "";
                            return true;
                        }
                        catch
                        {
                            // Reached when conversion or directory handling throws. The check
                            // result stands, and only the message notes the photo error.
                            resultchkcode = "00";
                            resultchkstr = "公民身份号码与姓名一致,且存在照片,长度是"+read_byte.ToString()+",显示照片错误。";
                            htmlresult = "";
                            return true;
                        }
                        
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(49) )
                    {//核查一致，但无照片
                        // Code "01" carries the issuing office in the same 50-byte field as "00",
                        // but no photo follows.
                        for (int j = 0; j < 50; j++)
                            pBuf[j] = msgbuff[6+j];
                        pBuf[50] = (byte)0;
                        byte[] temp6 = Encoding.Convert(GB2312Encoding,uniencoding,pBuf,0,50);
                        resultpolice = Encoding.Unicode.GetString(temp6,0,temp6.Length);
                        resultchkcode = "01";
                        resultchkstr = "公民身份号码与姓名一致，但不存在照片。";
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(50) )
                    {
                        // Codes "02" to "06" have no further data, so only the code and its fixed
                        // message are set. Any other value becomes "07".
                        resultchkcode = "02";
                        resultchkstr = "公民身份号码存在，但与姓名不匹配。";
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(51) )
                    {
                        resultchkcode = "03";
                        resultchkstr = "公民身份号码不存在。";
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(52) )
                    {
                        resultchkcode = "04";
                        resultchkstr = "其他错误。";
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(53) )
                    {
                        resultchkcode = "05";
                        resultchkstr = "输入的参数错误。";
                    }
                    else if(msgbuff[4]==(byte)(48) && msgbuff[5]==(byte)(54) )
                    {
                        resultchkcode = "06";
                        resultchkstr = "认证码错误。";
                    }
                    else
                    {
                        resultchkcode = "07";
                        resultchkstr = "接收文字数据错误。";
                    }

                    // Every branch except "00" closes the socket here and returns true.
                    pClient.Close();
                    htmlresult = "";
                    return true;
                }

                // A short header, or one not starting with "0002", clears every output and returns
                // true with an empty code. The caller has to treat an empty code as "no answer".
                resultname = "";
                resultno = "";
                resultpolice = "";
                htmlresult = "";
                resultchkcode = "";
                resultchkstr = "";
                return true;
            }
            catch(Exception pExp)
            {
                resultname = pExp.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        
//加载 查核界面,并查核
        public static bool Common_CheckCustomInfo_fjnxif(string url, string orgcode, string chkcardno,
         string chkname, string mybusinesscode, string mymsgno,
         int useproxy, string proxyparam, out string resultname, out string resultno,
         out string resultpolice,
         out string resultchkcode,out string resultchkstr, out string htmlresult)
        {
            // Checks a name and ID number over a TCP socket using XML: it sends a CFX/MSG request
            // in GB2312, collects the reply for up to 10 seconds, and pulls CheckResult1,
            // IssueOffice1 and Photo1 out by searching for tags. The user code in the request
            // comes from the shared login_postuser field.
            try
            {
                resultchkcode = "";
                webimagelen = 0;
                byte[] pBuf = new byte[1024];
                TcpClient pClient = null;
                string Remoteip = "";
                int Remote_Port = 0;
                int read_byte = 0;
                int lastpos = 0;
                // Same "host:port" parsing as Common_CheckCustomInfo_jdif, but the default port
                // here is 9020.
                lastpos = url.IndexOf(":");
                if( lastpos > 0 )
                {
                	Remoteip = url.Substring(0,lastpos);
                	try
                	{
                		Remote_Port = System.Int32.Parse(url.Substring(lastpos+1,
                		url.Length-lastpos-1));
                	}
                	catch
                	{
                		Remote_Port = 9020;
                	}
                }
                else
                {
                	Remoteip = url;
                	Remote_Port = 9020;
                }
                
                try
                {
                    pClient = new TcpClient();
                    pClient.Connect(Remoteip,Remote_Port);
                }
                catch(Exception pException)
                {
                    resultname = pException.ToString();
		            resultno = "";
		            resultchkcode = "";
		            resultchkstr = "";
		            resultpolice = "";
		            htmlresult = "";
                    return false;
                }
                /***发送查核****/
                //<CFX><MSG><ID1>111111111111</ID1><Name1>测试2</Name1><BusinessCode>标识信息</BusinessCode><MsgNo>0005</MsgNo><交易码>0005</交易码><UserCode>用户名</UserCode></MSG></CFX>
                pBuf = new byte[1024];
                try
                {
                // The message number and transaction code are both fixed at 0001, and the values
                // are placed between the tags as given.
                string postxml = "<CFX><MSG><ID1>"+chkcardno+"</ID1><Name1>"+chkname+"</Name1><BusinessCode>"+mybusinesscode+"</BusinessCode><MsgNo>0001</MsgNo><交易码>0001</交易码><UserCode>"+login_postuser+"</UserCode></MSG></CFX>";
                Encoding uniencoding = Encoding.Unicode;
                Encoding GB2312Encoding = Encoding.GetEncoding(936);
                byte[] temp = uniencoding.GetBytes(postxml);
                byte[] temp1 = Encoding.Convert(uniencoding,GB2312Encoding,temp);
                // The whole GB2312 message is sent in one Send call with no length prefix or
                // terminator.
                pClient.Client.Send(temp1,temp1.Length,SocketFlags.None);

                NetworkStream ns = pClient.GetStream();
                StreamReader sr = new StreamReader(ns);

                
                int readok_byte = 0;
                read_byte = 0;
                // DateTime ticks are 100 ns, so 100000000 ticks is 10 seconds. The loop ends only
                // on that limit, a zero-byte or failing read, or passing 655350 bytes. It has no
                // end-of-message test.
                long curticket = System.DateTime.Now.Ticks;
                long curticket1;
                while( true )
                {
                	curticket1 = System.DateTime.Now.Ticks;
                	if( curticket1-curticket > 100000000 )break;
                	if( pClient.Client.Available > 0 )
                	{
                        try
                        {
                            // Reads whatever is buffered into webimage after the bytes already
                            // received, so a reply split over several segments is joined in order.
                            read_byte = pClient.Client.Receive(webimage, readok_byte, pClient.Client.Available, SocketFlags.None);
                            if (read_byte > 0)
                            {
                                readok_byte += read_byte;
                                if (readok_byte > (655350)) break;
                                System.Threading.Thread.Sleep(100);
                            }
                            else break;
                        }
                        catch
                        {
                            break;
                        }
                	}
                }
                pClient.Close();
                // An empty reply is the one non-exception case that returns false, with code "07".
                if( readok_byte <= 0 )
                {
                    resultchkcode = "07";
                    resultchkstr = "接收单笔核查返回错误";
                    resultname = "";
                    resultno = "";
                    resultpolice = "";
                    htmlresult = "";
                    return false;
                }
                /***成功返回***/
                
                byte[] xx1 = new byte[readok_byte];
                for(int i = 0; i < readok_byte;i++)
                	xx1[i] = webimage[i];
               
                byte[] temp2 = Encoding.Convert(GB2312Encoding,uniencoding,xx1);
                string getstrs = Encoding.Unicode.GetString(temp2,0,temp2.Length);
                // mypos0 is the ">" that ends the opening tag, and mypos1 is the closing tag. A
                // missing opening or closing tag gives code "07" with a parse-error message, but
                // returns true.
                int mypos = getstrs.IndexOf("<CheckResult1>",0);
                int mypos0;
                int mypos1;
                if( mypos > 0 )
                {
                	mypos0 = getstrs.IndexOf(">",mypos);
                	mypos1 = getstrs.IndexOf("</CheckResult1>",mypos0);
                	if( mypos1 == -1 )
                	{
                        resultchkcode = "07";
                        resultchkstr = "数据接收后，分析</CheckResult1>错误";
                        resultname = "";
                        resultno = "";
                        resultpolice = "";
                        htmlresult = "";
                        return true;
                	}
                }
                else
                {
                        resultchkcode = "07";
                        resultchkstr = "数据接收后，分析</CheckResult1>错误";
                        resultname = "";
                        resultno = "";
                        resultpolice = "";
                        htmlresult = "";
                        return true;
                }
                // For example, "<CheckResult1>00</CheckResult1>" gives "00".
                string checkres = getstrs.Substring(mypos0+1,mypos1-mypos0-1);
                
                resultno = chkcardno;
                resultname = chkname;
                resultpolice = "";
                // When the closing tag is missing, mypos1 is -1, the computed length is negative,
                // and resultpolice stays empty. An empty element is skipped the same way.
                mypos = getstrs.IndexOf("<IssueOffice1>",0);
                if( mypos > 0 )
                {
                	mypos0 = getstrs.IndexOf(">",mypos);
                	mypos1 = getstrs.IndexOf("</IssueOffice1>",mypos0);
                	if( (mypos1-mypos0-1) > 0 )
                	resultpolice = getstrs.Substring(mypos0+1, mypos1-mypos0-1);
                }
                if( checkres.Equals("00") )
                {
                	resultchkcode = "00";
                	resultchkstr = "公民身份号码与姓名一致，且存在照片";
                	mypos = getstrs.IndexOf("<Photo1>",0);
                	if( mypos > 0 )
                	{
                		mypos0 = getstrs.IndexOf(">",mypos);
                		mypos1 = getstrs.IndexOf("</Photo1>",mypos0);
                		if( (mypos1-mypos0-1) > 0 )
                		{
                			string picstrs = getstrs.Substring(mypos0+1, mypos1-mypos0-1);
                			// The base64 text is turned back into GB2312 bytes and each byte is
                			// widened to a char. Base64 is ASCII, so this gives one char per
                			// character.
                			byte[] xx2 = uniencoding.GetBytes(picstrs);
                			byte[] temp3 = Encoding.Convert(uniencoding, GB2312Encoding, xx2);
                			//内存中的xx3代表了照片
                			char[] xx3 = new char[temp3.Length];
                			for (int i = 0; i < temp3.Length; i++) xx3[i] = (char) temp3[i];
                			resultchkcode = "00";
                			resultchkstr = "公民身份号码与姓名一致，且存在照片;长度是"+temp3.Length.ToString()+"。";
                            byte[] res_pic = null;
                            try
                            {
                                // The decoded photo overwrites the start of webimage, and
                                // webimagelen becomes its length.
                                res_pic = Convert.FromBase64CharArray(xx3, 0, xx3.Length);
                                webimagelen = res_pic.Length;
                                for (int i = 0; i < res_pic.Length; i++) webimage[i] = res_pic[i];
                            }
                            catch
                            {
                                // On a decode failure the code stays "00", but the name, number
                                // and office outputs are cleared, unlike
                                // Common_CheckCustomInfo_jdif, which keeps them.
                                resultchkcode = "00";
                                resultchkstr = "公民身份号码与姓名一致,且存在照片;长度是" + temp3.Length.ToString() + ",base64 解码错误。";
                                resultname = "";
                                resultno = "";
                                resultpolice = "";
                                htmlresult = "";
                                return true;
                            }
                            try
                            {
                                // Conversion and saving errors are swallowed at both levels, so
                                // the method still returns true with the "00" message containing
                                // the base64 length.
                                webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                                if (!Directory.Exists(gl_datasavepath + "\\data"))
                                    Directory.CreateDirectory(gl_datasavepath + "\\data");
                                if (File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg"))
                                    File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
                                try
                                {
                                    FileStream myhandle = new FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", FileMode.Create);
                                    myhandle.Write(webimage, 0, webimagelen);
                                    myhandle.Close();
                                }
                                catch
                                {
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                        	// Reached when Photo1 is empty or has no closing tag. The code stays
                        	// "00", and the message adds the reply length to help diagnosis.
                        	resultchkstr = "公民身份号码与姓名一致，且存在照片，不存在</Photo1>,getstrs长度："+getstrs.Length.ToString();
                        }
                	}
                	else
                	{
                		// The reply has no Photo1 element at all. The code stays "00", as set
                		// above.
                		resultchkstr = "公民身份号码与姓名一致，且存在照片，不存在<Photo1>,getstrs长度："+getstrs.Length.ToString();
                	}
                }
                else
                {
                	// The other codes map to the same fixed messages as
                	// Common_CheckCustomInfo_jdif, and any unexpected value becomes "07".
                	if( checkres.Equals("01") )
                	{
                		resultchkcode = "01";
                		resultchkstr = "公民身份号码与姓名一致，但不存在照片。";
                	}
                	else if( checkres.Equals("02") )
                	{
                		resultchkcode = "02";
                		resultchkstr = "公民身份号码存在，但与姓名不匹配。";
                	}
                	else if( checkres.Equals("03") )
                	{
                		resultchkcode = "03";
                		resultchkstr = "公民身份号码不存在。";
                	}
                	else if( checkres.Equals("04") )
                	{
                		resultchkcode = "04";
                		resultchkstr = "其他错误。";
                	}
                	else if( checkres.Equals("05") )
                	{
                		resultchkcode = "05";
                		resultchkstr = "输入的参数错误。";
                	}
                	else if( checkres.Equals("06") )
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

                // Every parsed reply returns true, including code "07" cases. Only connection,
                // empty-reply and exception paths return false.
                htmlresult = "";
                return true;
                }
                catch(Exception pExp)
                {
                    // The inner catch covers sending, receiving and parsing. It reports the same
                    // way as the outer catch, with the exception text in resultname.
                    resultname = pExp.ToString();
                    resultno = "";
                    resultchkcode = "";
                    resultchkstr = "";
                    resultpolice = "";
                    htmlresult = "";
                    return false;
                }
            }
            catch(Exception pExp)
            {
                // The outer catch covers address parsing and setup before the connection is made.
                resultname = pExp.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
    }
}
