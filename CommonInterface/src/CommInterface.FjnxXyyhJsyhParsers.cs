/*
 * Talks to remote HTTP services for user login, customer identity checks, photo retrieval and
 * logout, and parses the returned HTML or XML text into result fields. The login methods store the
 * Set-Cookie response value in the shared static Cookie, and each later request built here that
 * sends a Cookie header reuses it, so a successful login has to come first. Photo bytes move
 * through the shared webimage buffer and its webimagelen count: the download and Base64 parsers
 * fill them, and the identity check converts and saves them. Each request built here uses a
 * 68-second timeout and an optional proxy.
 */
namespace CommonInterface {
	using System;
	using System.Text;
	using System.IO;
	using System.Net;
	using System.Threading;

	public partial class CommInterface
	{
		//------------------------------------验证用户是否合法----------------------------------
		public static bool Common_ValidUser_fjnx(string url, string postuser, string postuser_cn, string postpwd, int useproxy, string proxyparam, out string result)
		{
			// Any exception ends in the catch with an empty result and false. This includes a
			// failed connection, a timeout, or an error HTTP status that GetResponse raises as
			// WebException.
			try
			{
				result = "";
				Encoding cn = Encoding.GetEncoding("GB2312");
				// The password is URL-encoded as GB2312 bytes, so each Chinese character becomes
				// two %XX escapes. The user code is placed into the query as given.
				HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/id/aas/auth.action?userCode=" + postuser + "&password=" + System.Web.HttpUtility.UrlEncode(postpwd, cn));
				// Timeout is in milliseconds: 68000 gives the server 68 seconds before the call
				// throws.
				httpRequest.Timeout = 68000;
				if (useproxy > 0)
				{
					WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
					httpRequest.Proxy = myProxy;
				}
				using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
				{
					using (Stream respStr = httpResp.GetResponseStream())
					{
						using (StreamReader respSR = new StreamReader(respStr, cn))
						{
							// The whole body is read as GB2312 text and handed back through
							// result, whether or not the login is accepted.
							result = respSR.ReadToEnd();
							respStr.Close();

							//check respons result
							int findpos = result.IndexOf("信息提示");
							// A page containing this marker phrase after its first character is
							// treated as a rejected login. The shared Cookie is then cleared so
							// later requests carry no earlier session.
							if (findpos > 0)
							{
								Cookie = "";
								return false;
							}
						}
					}
					// Login counts as successful only when a Set-Cookie header is present; its
					// value becomes the shared Cookie sent by the check, photo and logout
					// requests. With no Set-Cookie header the loop ends, the method returns false,
					// and Cookie keeps its previous value.
					int i = 0;
					for (i = 0; i < httpResp.Headers.Count; i++)
					{
						if (httpResp.Headers.AllKeys[i].Equals("Set-Cookie"))
						{
							Cookie = httpResp.Headers.Get(i);
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				result = "";
				return false;
			}
			return false;
		}

		//---------------------------------------------客户信息比对-------------------------
		public static bool Common_CheckCustomInfo_fjnx(string url, string orgcode, string chkcardno, string chkname,
			string mybusinesscode, string mymsgno, int useproxy, string proxyparam,
			out string resultname, out string resultno, out string resultpolice, out string resultchkcode,
			out string resultchkstr, out string htmlresult)
		{
			// A null chkname makes GetBytes throw ArgumentNullException inside this try. Like any
			// other exception, it ends in the catch, which returns false and puts the exception
			// text into resultname.
			try
			{
				Encoding unicode_byte = Encoding.Unicode;
				Encoding cn = Encoding.GetEncoding(936);//获得GB2312.

                // The name is converted from UTF-16 to code page 936 bytes, which the loop below
                // percent-encodes one byte at a time.
                byte[] uni_bytes = unicode_byte.GetBytes(chkname);  //先获得要转换的数据所对应的byte[].
                byte[] data = Encoding.Convert(unicode_byte, cn, uni_bytes);									//转化为ANSI的码值.
				string myname1 = "";
				string myid = "";

				// Both a name and a card number are required. Otherwise the else branch returns
				// true with code 07 and a prompt text, and no request is sent.
				if (chkname.Length > 0 && chkcardno.Length > 0)
				{
					if (chkname.Length > 0)
					{
						// Each non-space byte becomes % plus its hex value. For example, byte 0xC0
						// gives %C0 and the letter A (0x41) gives %41.
						for (int i = 0; i < data.Length; i++) if (data[i] != 0x20) myname1 += string.Format("%{0:X}", data[i]);
					}
					if (chkcardno.Length > 0)
					{
						myid = "";
						// Spaces are removed from the card number for the request, so '1234 5678'
						// is sent as '12345678'. The original value is still used for resultno and
						// for the saved photo file name.
						for (int i = 0; i < chkcardno.Length; i++) if (chkcardno[i] != (char)0x20) myid += chkcardno.Substring(i, 1);
					}

					string mystr = "";
					// Clears the shared photo length before any photo is fetched for this request.
					webimagelen = 0;
					// A 0 is prepended to the business code, so '1' is sent as BusinessCode=01.
					// The body stays pure ASCII because the name is already percent-encoded.
					string cb = "BusinessCode=0" + mybusinesscode + "&MsgNo=" + mymsgno +
						"&ID1=" + myid + "&Name1=" + myname1;
					Encoding gb2312 = Encoding.GetEncoding("GB2312");
					byte[] buf = Encoding.ASCII.GetBytes(cb);

					HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/id/servlet/SingleRequestQuery");
					if (useproxy > 0)
					{
						WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
						httpRequest.Proxy = myProxy;
					}
					httpRequest.Timeout = 68000;
					httpRequest.Method = "POST";
					// The fresh header collection carries only the shared Cookie, which holds the
					// session stored by Common_ValidUser_fjnx.
					httpRequest.Headers = new System.Net.WebHeaderCollection();
					httpRequest.Headers.Add("Cookie", Cookie);
					httpRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
					httpRequest.ContentLength = buf.Length;

					// The form body is fully written and its stream closed before GetResponse is
					// called.
					using (Stream respost = httpRequest.GetRequestStream()) respost.Write(buf, 0, buf.Length);
					using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
					{
						using (Stream respStr = httpResp.GetResponseStream())
						{
							using (StreamReader respSR = new StreamReader(respStr, gb2312))
							{
								mystr = respSR.ReadToEnd();
								respStr.Close();

								// resultno and resultname echo the inputs unchanged; they are not
								// read back from the response.
								resultno = chkcardno;
								resultname = chkname;
								resultchkcode = "";
								resultchkstr = "";
								// Tag content is cut between the '>' that ends the opening tag and
								// the closing tag. For example, '<CheckResult1>ok</CheckResult1>'
								// at index 10 gives startendpos 23 and endstartpos 26, so the
								// length is 26-23-1=2 and the result is 'ok'. An empty or missing
								// element leaves resultchkstr empty.
								int startpos = mystr.IndexOf("<CheckResult1>", 0);
								if (startpos > 0)
								{
									int startendpos = mystr.IndexOf(">", startpos);
									int endstartpos = mystr.IndexOf("</CheckResult1>", startendpos);
									if (endstartpos - startendpos - 1 > 0)
									{
										resultchkstr = mystr.Substring(startendpos + 1, endstartpos - startendpos - 1);
									}
								}
								// The result text is mapped to a two-digit code by testing marker
								// phrases in order, and the first rule that matches wins. Text
								// that matches none of them, including an empty result, gets 07.
								if ((resultchkstr.IndexOf("号码") > 0) && (resultchkstr.IndexOf("姓名") > 0) &&
									(resultchkstr.IndexOf("且存") > 0) && (resultchkstr.IndexOf("照片") > 0))
									resultchkcode = "00";
								else
									if ((resultchkstr.IndexOf("号码") > 0) && (resultchkstr.IndexOf("姓名") > 0) &&
										(resultchkstr.IndexOf("但不存在") > 0) && (resultchkstr.IndexOf("照片") > 0))
										resultchkcode = "01";
									else
										if ((resultchkstr.IndexOf("号码存在") > 0) && (resultchkstr.IndexOf("但与") > 0) &&
											(resultchkstr.IndexOf("姓名") > 0) && (resultchkstr.IndexOf("不匹配") > 0))
											resultchkcode = "02";
										else
											if (resultchkstr.IndexOf("号码不存在") > 0)
												resultchkcode = "03";
											else
												if (resultchkstr.IndexOf("其他错误") >= 0)
													resultchkcode = "04";
												else
													if (resultchkstr.IndexOf("输入的参数错误") >= 0)
														resultchkcode = "05";
													else
														if (resultchkstr.IndexOf("认证码错误") >= 0)
															resultchkcode = "06";
														else
															resultchkcode = "07";
								resultpolice = "";
								// The issuing-office element is extracted the same way;
								// resultpolice stays empty if the element is absent.
								startpos = mystr.IndexOf("<IssueOffice1>", 0);
								if (startpos > 0)
								{
									int startendpos = mystr.IndexOf(">", startpos);
									int endstartpos = mystr.IndexOf("</IssueOffice1>", startendpos);
									if (endstartpos - startendpos - 1 > 0)
									{
										resultpolice = mystr.Substring(startendpos + 1, endstartpos - startendpos - 1);
									}
								}

								//if resultcode=00 then operate db
								if (resultchkcode.Equals("00"))
								{
									string picstring1 = "";
									startpos = mystr.IndexOf("<Photo1>", 0);
									if (startpos > 0)
									{
										int startendpos = mystr.IndexOf(">", startpos);
										int endstartpos = mystr.IndexOf("</Photo1>", startendpos);
										if (endstartpos - startendpos - 1 > 0)
										{
											picstring1 = mystr.Substring(startendpos + 1, endstartpos - startendpos - 1);
											// The Photo1 text is appended to the server's
											// /id/photos/ path. When GetPic_rzh returns true,
											// YA_JpegToBmp receives webimage as both source and
											// target. Its return value becomes the webimagelen
											// used for the file write.
											if (GetPic_rzh("http://" + url + "/id/photos/" + picstring1,
												@"\Flash Disk\pic1.jpg", useproxy, proxyparam))
											{
												webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
												//save
												if (!Directory.Exists(gl_datasavepath + @"\data")) Directory.CreateDirectory(gl_datasavepath + @"\data");
												// Any earlier file for the same card number is
												// deleted first. FileMode.Create then writes a new
												// file named by the card number under
												// gl_datasavepath\data.
												if (File.Exists(gl_datasavepath + @"\data\" + chkcardno + ".jpg")) File.Delete(gl_datasavepath + @"\data\" + chkcardno + ".jpg");
												// Errors while writing the photo are ignored, so the
												// method still returns true with the parsed results.
												try
												{
													FileStream fs = new FileStream(gl_datasavepath + @"\data\" + chkcardno + ".jpg", FileMode.Create);
													fs.Write(webimage, 0, webimagelen);
													fs.Close();
												}
												catch
												{
												};
											}
										}
									}
								}

								// The full GB2312-decoded response text is returned in htmlresult.
								htmlresult = mystr;
								return true;
							}
						}
					}
				}
				else
				{
					// Missing input is reported as code 07 with a prompt text and a true return.
					// This is the same code used for an unrecognised check result.
					resultchkcode = "07";
					resultchkstr = "请输入姓名或身份证号码。";
					resultname = "";
					resultno = "";
					resultpolice = "";
					htmlresult = "";
					return true;
				}
			}
			catch (Exception ex)
			{
				// On failure resultname carries the exception text instead of a name, and the
				// other outputs are empty.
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
		/// Sends a GET to url with the shared Cookie and reads the whole response as GB2312 text.
		/// It returns true once a response has been received and read, and false on any exception,
		/// including an error status from GetResponse. It also resets webimagelen to zero.
		/// </summary>
		private static bool GetPicPre_xyyh(string url, string picfilename, int useproxy, string proxyparam)
		{
		    try
		    {
		      webimagelen = 0;
		      HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
		      if (useproxy > 0)
		      {
		        WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
		        httpRequest.Proxy = myProxy;
		      }
		      httpRequest.Timeout = 68000;
		      httpRequest.Headers = new System.Net.WebHeaderCollection();
		      httpRequest.Headers.Add("Cookie", Cookie);
		      using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
		      {
		        Encoding encoding = Encoding.GetEncoding("GB2312");
		        Stream respStream;
		        StreamReader respSR;
		        string myretstring;
		        try
		        {
		          // The body is read to the end before the stream, reader and response are closed;
		          // a failure while reading returns false.
		          respStream = httpResp.GetResponseStream();
		          respSR = new StreamReader(respStream, encoding);
		          myretstring = respSR.ReadToEnd();
		          respStream.Close();
		          respSR.Close();
		          httpResp.Close();
		        }
		        catch
		        {
		          return false;
		        }
		        return true;
		    	}
			}
		    catch
		    {
		      return false;
		    }
		}
		
		/// <summary>
		/// Downloads the body at url into the shared webimage buffer using the shared Cookie, and
		/// leaves the byte count in webimagelen. It returns true when the stream ends or the size
		/// limit is reached, and false on any exception.
		/// </summary>
		private static bool GetPic_xyyh(string url, string picparam, string picfilename, int useproxy, string proxyparam)
		{
		    try
		    {
		      webimagelen = 0;
		      HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
		      if (useproxy > 0)
		      {
		        WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
		        httpRequest.Proxy = myProxy;
		      }
		      byte[] buf = Encoding.ASCII.GetBytes(picparam);
		      httpRequest.Timeout = 68000;
		      httpRequest.Headers = new System.Net.WebHeaderCollection();
		      httpRequest.Headers.Add("Cookie", Cookie);
		      using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
		      {
				Stream respStream;
		        int temp;
		        try
		        {
		          respStream = httpResp.GetResponseStream();
		            while (true)
		            {
		              // Each read appends up to 20480 bytes at offset webimagelen. A return of 0
		              // means the stream has ended.
		              temp = respStream.Read(webimage, webimagelen, 20480);
		              if (temp > 0)
		              {
		                webimagelen = webimagelen + temp;
		                // Reading stops once more than 655350 bytes (640*1024-10) have arrived,
		                // for example after 32 full reads of 20480 bytes, which is 655360 bytes.
		                // The thread also sleeps 200 ms after each non-empty read.
		                if (webimagelen > 640 * 1024 - 10) break;
		                System.Threading.Thread.Sleep(200);
		              }
		              else break;
		            }
		          respStream.Close();
		        }
		        catch
		        {
		          return false;
		        }
		        return true;
			}
		}
		    catch
		    {
		      return false;
		    }
		}

		private static bool Common_ValidUser_xyyh(string url, string postuser, string postuser_cn, string postpwd, int useproxy, string proxyparam, out string result)
		{
		  // SecurityElement.Escape replaces <, >, &, the double quote and the apostrophe with XML
		  // entities, so these characters are written as entities inside the value attributes
		  // below.
		  postuser = System.Security.SecurityElement.Escape(postuser);
		  postpwd = System.Security.SecurityElement.Escape(postpwd);
		  // The login command carries the user code and password twice, once at Command level and
		  // once inside SubmitForm; both copies get the same escaped values.
		  string myparamstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cindex~2exml\"><Command id=\"Command_submit\" action=\"logonCheck\"><Datasets><Dataset id=\"Dataset_Permission\" pageSize=\"10\" pageNo=\"1\" filter=\"\"><Fields><Field name=\"authCode\" dataType=\"string\"/></Fields></Dataset></Datasets><Records><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record><Record dataset=\"Dataset_Permission\" state=\"0\"><Old>bz,</Old><New>bz,</New></Record></Records><Table id=\"logon-table\"><Row>~20,</Row><Row>,</Row><Row>,</Row><Row>,</Row><Row>,</Row></Table><Input id=\"Editor_usercode\" value=\"" + postuser + "\" /><Input id=\"Editor_pwd\" value=\"" + postpwd + "\" /><SubmitForm><Table id=\"logon-table\"><Row>~20,</Row><Row>,</Row><Row>,</Row><Row>,</Row><Row>,</Row></Table><Input id=\"Editor_usercode\" value=\"" + postuser + "\" /><Input id=\"Editor_pwd\" value=\"" + postpwd + "\" /></SubmitForm></Command></Request>";

		  // The body is encoded as ASCII, so any non-ASCII character in the user code or password
		  // is sent as '?'.
		  byte[] byteparam = Encoding.ASCII.GetBytes(myparamstr);
		  
		  try
		  {
		    result = "";
		    Encoding cn = Encoding.GetEncoding("GB2312");
		    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/webApp/servlet/dataengine");
		    if (useproxy > 0)
		    {
		      WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
		      httpRequest.Proxy = myProxy;
		    }
		    httpRequest.Timeout = 68000;
		    httpRequest.Method = "POST";
		    httpRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
		    httpRequest.ContentLength = byteparam.Length;
		    using (Stream stream = httpRequest.GetRequestStream())
		    {
		      stream.Write(byteparam, 0, byteparam.Length);
		    }
		    using (HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse())
		    {
		      using (Stream respStr = response.GetResponseStream())
		      {
		        using (StreamReader respSR = new StreamReader(respStr, cn))
		        {
		          result = respSR.ReadToEnd();
		          respStr.Close();
		          //check respons result
		          int findpos = result.IndexOf("<Message type=\"0\">Operation successfully");
		          if (findpos <= 0)
		          {
		            Cookie = "";
		            return false;
		          }
		        }
		      }
		      // As in Common_ValidUser_fjnx, the Set-Cookie value becomes the shared session
		      // Cookie. A success message without a Set-Cookie header still yields false.
		      int i = 0;
		      for (i = 0; i < response.Headers.Count; i++)
		      {
		        if (response.Headers.AllKeys[i].Equals("Set-Cookie"))
		        {
		          Cookie = response.Headers.Get(i);
		          return true;
		        }
		      }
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
		/// Posts the logout command with the current shared Cookie and returns the GB2312 response
		/// text in result. It returns true whenever the request and read complete, whatever the
		/// response says, and false with an empty result on any exception. Cookie itself is not
		/// changed here.
		/// </summary>
		private static bool Common_Logout_xyyh(string url, string myusername, string mypassword, int useproxy, string proxyparam, out string result)
		{
		  string myparamstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cmain~2exml\"><Command id=\"cmd_logout\" action=\"logout\"><Datasets></Datasets><Records></Records></Command></Request>";
		  byte[] byteparam = Encoding.ASCII.GetBytes(myparamstr);

		  try
		  {
		    result = "";
		    Encoding cn = Encoding.GetEncoding("GB2312");
		    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/webApp/servlet/dataengine");
		    if (useproxy > 0)
		    {
		      WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
		      httpRequest.Proxy = myProxy;
		    }
		    httpRequest.Timeout = 68000;
		    httpRequest.Method = "POST";
			httpRequest.Headers = new System.Net.WebHeaderCollection();
			httpRequest.Headers.Add("Cookie", Cookie);
		    httpRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
		    httpRequest.ContentLength = byteparam.Length;
		    using (Stream stream = httpRequest.GetRequestStream())
		    {
		      stream.Write(byteparam, 0, byteparam.Length);
		    }
		    using (HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse())
		    {
		      using (Stream respStr = response.GetResponseStream())
		      {
		        using (StreamReader respSR = new StreamReader(respStr, cn))
		        {
		          result = respSR.ReadToEnd();
		          respStr.Close();

		        }
		      }
		    }
		  }
		  catch (Exception ex)
		  {
		    result = "";
		    return false;
		  }
		  return true;
		}

		//函数名称：	ParseChkCode_jsyh
		//功能说明：	分析返回核查结果的html，得到核查结果码
		//参数：		htmlchkstr 核查结果的html
		//返回值：		核查结果码
		//注释 	：	返回值参见通讯接口说明

		private static string ParseChkCode_jsyh(string htmlchkstr)
		{
			int startpos;
			int startendpos;
			int endstartpos;
			string resultchkstr = "";
			
			//get status
			startpos = htmlchkstr.IndexOf("\"HEDUJG\">", 0);
			if (startpos > 0)
			{
				startendpos = htmlchkstr.IndexOf(">", startpos);
				endstartpos = htmlchkstr.IndexOf("</TD>", startendpos);
				if (endstartpos - startendpos - 1 > 0)
				{
					resultchkstr = htmlchkstr.Substring(startendpos + 1, endstartpos - startendpos - 1);
				}
			}
			return resultchkstr;
		}

		//函数名称：	ParseChkStr_jsyh
		//功能说明：	分析返回核查结果的html，得到核查结果描述信息语句
		//参数：		htmlchkstr 核查结果的html
		//返回值：		核查结果描述信息语句

		private static string ParseChkStr_jsyh(string htmlchkstr)
		{
			int startpos;
			int startendpos;
			int endstartpos;
			string resultchkstr = "";

			// The anchor is a label written as HTML numeric character references. The value cell
			// is the next "middle"> found at least 10 characters after the anchor, and its text
			// runs to the next lowercase </td>.
			startpos = htmlchkstr.IndexOf("\"middle\">&#26680;&#23545;&#32467;&#26524;", 0);
			if (startpos > 0)
			{
				string tempchar = "";
				string chartwo = "";
				byte[] bzSrc = new byte[3];

				startendpos = htmlchkstr.IndexOf("\"middle\">", startpos + 10);
				if (startendpos > 0) startendpos = htmlchkstr.IndexOf(">", startendpos);
				endstartpos = htmlchkstr.IndexOf("</td>", startendpos);
				if (endstartpos - startendpos - 1 > 0)
				{
					tempchar = htmlchkstr.Substring(startendpos + 1, endstartpos - startendpos - 1);

					// The cell is decoded as a run of &#NNNN; references. Each decimal number is
					// split into its low and high byte and decoded as one UTF-16 little-endian
					// character, so &#65; gives bytes 0x41,0x00 and the character A. Text between
					// references is skipped, so '&#65;x&#66;' yields 'AB'.
					startpos = tempchar.IndexOf("#", 0);
					if (startpos >= 0)
					{
						while (true)
						{
							startendpos = tempchar.IndexOf("#", startpos);
							if (startendpos < 0) break;
							endstartpos = tempchar.IndexOf(";", startendpos);
							if (endstartpos < 0) break;
							if (endstartpos - startendpos - 1 > 0)
							{
								// Moving startpos to the ';' makes the next search begin after the
								// reference just decoded.
								startpos = endstartpos;
								try
								{
									chartwo = tempchar.Substring(startendpos + 1, endstartpos - startendpos - 1);
									int mydata = int.Parse(chartwo);
									bzSrc[0] = (byte)((mydata) & 0x00ff);
									bzSrc[1] = (byte)((mydata >> 8) & 0x00ff);
									resultchkstr = resultchkstr + Encoding.Unicode.GetString(bzSrc, 0, 2);
								}
								catch
								{
									// A number that int.Parse rejects or that overflows an int
									// stops the decoding; the characters collected so far are
									// kept.
									break;
								}
							}
							else break;
						}
					}
				}
			}
			return resultchkstr;
		}

		//函数名称：	ParsePolice_jsyh
		//功能说明：	分析返回核查结果的html，得到签发机关
		//参数：		htmlchkstr 核查结果的html
		//返回值：		签发机关

		//"&#31614;&#21457;&#26426;" "关"
		private static string ParsePolice_jsyh(string myparamstr, string htmlchkstr)
		{
			string htmlstr3 = htmlchkstr;
			int startpos;
			int startendpos;
			int endstartpos;
			string resultpolice = "";

			// Finds the label marker, then the first "middle"> cell after it, and decodes that
			// cell's &#NNNN; references with the same byte-splitting loop as ParseChkStr_jsyh. A
			// missing label or cell gives an empty string.
			startpos = htmlstr3.IndexOf("&#31614;&#21457;&#26426;&#20851;", 0);
			if (startpos > 0)
			{
				startpos = htmlstr3.IndexOf("\"middle\">", startpos);
				if (startpos > 0)
				{
					string tempchar = "";
					string chartwo = "";
					byte[] bzSrc = new byte[3];

					startendpos = htmlstr3.IndexOf(">", startpos);
					endstartpos = htmlstr3.IndexOf("</td>", startendpos);
					if (endstartpos - startendpos - 1 > 0)
					{
						tempchar = htmlstr3.Substring(startendpos + 1, endstartpos - startendpos - 1);

						startpos = tempchar.IndexOf("#", 0);
						if (startpos >= 0)
						{
							while (true)
							{
								startendpos = tempchar.IndexOf("#", startpos);
								if (startendpos < 0) break;
								endstartpos = tempchar.IndexOf(";", startendpos);
								if (endstartpos < 0) break;
								if (endstartpos - startendpos - 1 > 0)
								{
									startpos = endstartpos;
									try
									{
										chartwo = tempchar.Substring(startendpos + 1, endstartpos - startendpos - 1);
										int mydata = int.Parse(chartwo);
										bzSrc[0] = (byte)((mydata) & 0x00ff);
										bzSrc[1] = (byte)((mydata >> 8) & 0x00ff);
										resultpolice = resultpolice + Encoding.Unicode.GetString(bzSrc, 0, 2);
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
			return resultpolice;
		}

		//函数名称：	ParsePicPath_jsyh
		//功能说明：	分析返回核查结果的html，得到图片所在目录名
		//参数：		htmlchkstr 核查结果的html
		//返回值：		图片所在目录名

		private static string ParsePicPath_jsyh(string htmlchkstr)
		{
			int startpos;
			int startendpos;
			int endstartpos;
			string picstring = "";

			string htmlstr3 = htmlchkstr;
			// The picture data is the quoted text after the value= that follows the picValue
			// marker; the quotes themselves are excluded.
			startpos = htmlstr3.IndexOf("picValue", 0);
			if (startpos > 0)
			{
				startendpos = htmlstr3.IndexOf("value=", startpos);
				if (startendpos > 0) startendpos = htmlstr3.IndexOf("\"", startendpos);
				endstartpos = htmlstr3.IndexOf("\"", startendpos + 1);
				if (endstartpos - startendpos - 1 > 0)
				{
					picstring = htmlstr3.Substring(startendpos + 1, endstartpos - startendpos - 1);

					string picstring1 = "";
					int startpos1;
					int startendpos1;
					startpos1 = 0;
					// Joins the segments that come before each \r\n. After each break, the scan
					// resumes 7 characters past the break's start, which skips the two line-break
					// characters and the five characters after them. For example, a break at index
					// 2 collects characters 0-1 and resumes at index 9.
					while (true)
					{
						startendpos1 = picstring.IndexOf("\r\n", startpos1);
						if (startpos1 == 0 && startendpos1 > 0 && startendpos1 > startpos1)
						{
							picstring1 = picstring1 + picstring.Substring(startpos1, startendpos1 - startpos1);
						}
						else
							if (startpos1 > 0 && startendpos1 > 0 && startendpos1 > startpos1)
						{
							picstring1 = picstring1 + picstring.Substring(startpos1, startendpos1 - startpos1);
						}
						else break;
						startpos1 = startendpos1 + 7;
					}
					// If no \r\n was found, picstring1 stays empty and the quoted value is used as
					// it is.
					if (picstring1.Length > 0) picstring = picstring1;

					Encoding unicode = Encoding.Unicode;
					Encoding cn = Encoding.GetEncoding(936);//获得GB2312.

	                byte[] unibytes = null;
	                byte[] data = null;
	                char[] cc = null;
					byte[] output = null;

					// The Base64 text is narrowed to code page 936 bytes, and each byte is turned
					// back into a char for Convert.FromBase64CharArray. Base64 characters are
					// ASCII, so they pass through unchanged.
					unibytes = unicode.GetBytes(picstring);  //先获得要转换的数据所对应的byte[].
	                data = Encoding.Convert(unicode, cn, unibytes);									//转化为ANSI的码值.
	                cc = new char[data.Length];

	                for (int i = 0; i < data.Length; i++)
	                {
	                    cc[i] = (char)data[i];
	                }

	                // A malformed Base64 value throws FormatException. Nothing in this method
	                // catches it, so it reaches the caller.
	                output = Convert.FromBase64CharArray(cc, 0, cc.Length);
	                // The decoded bytes are copied to the start of the shared webimage buffer, and
	                // webimagelen is set to their count. The method returns the joined Base64
	                // text, not the decoded bytes.
	                webimagelen = output.Length;
	                for (int i = 0; i < output.Length; i++) webimage[i] = output[i];
				}
          }
			return picstring;
		}

		private static bool Common_CheckCustomInfoPre_xyyh(string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
		{
		    // All out values start empty because C# requires them to be assigned on every return
		    // path. On success they stay empty and only the bool result carries information.
		    resultname = "";
		    resultno = "";
		    resultchkcode = "";
		    resultchkstr = "";
		    resultpolice = "";
		    htmlresult = "";
			try
			{
				string mystr = "";
				string myparamstr = "";
				string myname1 = "";

				Encoding unicode = Encoding.Unicode;
				Encoding cn = Encoding.GetEncoding(936);//获得GB2312.

                byte[] unibytes = unicode.GetBytes(chkname);  //先获得要转换的数据所对应的byte[].

		        // Encodes the name as '^' plus four hex digits per UTF-16 code unit, high byte
		        // first. For example, 'A' is stored as bytes 0x41,0x00 and becomes ^0041.
		        for (int i = 0; i < unibytes.Length / 2; i++)
		        {
		          myname1 = myname1 + "^" + string.Format("{0:X2}", unibytes[i * 2 + 1]) + string.Format("{0:X2}", unibytes[i * 2]);
		        }

				// The card number and the encoded name each appear twice, at Command level and
				// inside SubmitForm; the other inputs are fixed values.
				myparamstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cbusiness~5csinglecheck~2exml\"><Command id=\"Command1\" action=\"ToSingleCheck\"><Datasets></Datasets><Records></Records><Input id=\"biztype\" value=\"^94f6^884c^8d26^6237^4e1a^52a1\" /><Input id=\"orid\" value=\"" + chkcardno + "\" /><Input id=\"oriname\" value=\"" + myname1 + "\" /><Input id=\"phraseno\" value=\"01\" /><Input id=\"phraseid\" value=\"1\" /><SubmitForm><Input id=\"biztype\" value=\"^94f6^884c^8d26^6237^4e1a^52a1\" /><Input id=\"orid\" value=\"" + chkcardno + "\" /><Input id=\"oriname\" value=\"" + myname1 + "\" /><Input id=\"phraseno\" value=\"01\" /><Input id=\"phraseid\" value=\"1\" /></SubmitForm></Command></Request>";

				Encoding gb2312 = Encoding.GetEncoding("GB2312");
				byte[] buf = Encoding.ASCII.GetBytes(myparamstr);

				HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/webApp/servlet/dataengine");
				if (useproxy > 0)
				{
					WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
					httpRequest.Proxy = myProxy;
				}
				httpRequest.Timeout = 68000;
				httpRequest.Method = "POST";
				httpRequest.Headers = new System.Net.WebHeaderCollection();
				// The Cookie sent here is the one stored by a successful Common_ValidUser_xyyh
				// call.
				httpRequest.Headers.Add("Cookie", Cookie);
				httpRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
				httpRequest.ContentLength = buf.Length;

				using (Stream respost = httpRequest.GetRequestStream()) respost.Write(buf, 0, buf.Length);
				using (HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse())
				{
					using (Stream respStr = httpResp.GetResponseStream())
					{
						using (StreamReader respSR = new StreamReader(respStr, gb2312))
						{
							mystr = respSR.ReadToEnd();
							respStr.Close();

							// True means only that the success message appears after the first
							// character of the response. The response text itself is not returned.
							int findpos = mystr.IndexOf("<Message type=\"0\">Operation successfully");
							if (findpos > 0) return true;
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// As in the other check method, resultname carries the exception text and the
				// remaining outputs are empty.
				resultname = ex.ToString();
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
