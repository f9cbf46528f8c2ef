/*
 * Verifies a customer's ID card number and name against a remote check service and returns a
 * result code, result text, issuing authority and photo through out parameters. The 11jsyh path
 * sends an HTTP GET and scrapes the returned HTML. The yzcxif path calls a SOAP service, dumps its
 * XML reply to a text file and reads it back through a DataSet. Both paths put photo bytes into
 * the shared static buffer webimage, set webimagelen, and save the photo as "<card number>.jpg"
 * under gl_datasavepath\data. A separate routine copies printer driver files into \Windows and
 * deletes the HTTPD and SMBServer service registry keys.
 */
namespace CommonInterface
{
    public partial class CommInterface
    {
		
		#region About Member
		/// <summary>
		/// Sent as-is as the Cookie header of the single-check request, so it must hold a valid
		/// session before Common_CheckCustomInfo_11jsyh runs.
		/// </summary>
		public static string Cookie = string.Empty;//设置Cookie
		public static string Cookie_jh_prelogin = string.Empty;//设置Cookie
		public static string jh_getchkstr = string.Empty;
		public static string jh_url = string.Empty;

		public static string _flowExecutionKey = "";
		public static string javax_faces_ViewState = "";

		/// <summary>
		/// Shared photo buffer used by both check paths; webimagelen says how many leading bytes
		/// are valid. A decoded photo longer than 655350 bytes makes the copy into it throw.
		/// </summary>
		public static byte[] webimage = new byte[655350];		//照片数据缓存区	
		public static byte[] picbuffer = new byte[20480];
		public static int webimagelen = 0;				//照片数据长度

		/// <summary>
		/// Root folder for the data subfolder, the temporary decodepic.bmp and upload.jpg files and
		/// the XML dump; every path is built by appending a segment that starts with a backslash.
		/// </summary>
		public static string gl_datasavepath = "";		//数据路径
		public static string login_url = "";						//登陆页面Url
		public static string login_postuser = "";					//特殊数据
		public static string login_postuser_cn = "";				//特殊数据
		public static string login_postpwd = "";						//登陆密码
		public static int login_useproxy = 0;					//使用代理服务器,1是,0否
		public static string login_proxyparam = "";						//代理服务器参数
		#endregion
		#region About WebPostAndParse
		//核查结果参数的解析功能函数
		private static string ParseChkCode_11jsyh(string htmlchkstr)
		{
			// Extracts the value attribute of the checkResult field that follows the single-check
			// marker, or returns an empty string when a marker is missing.
			int myindex1, myindex2, myindex3;
			string mystr = "";

			// The marker must be found at an index above 0; a match at position 0 is treated the
			// same as no match.
			myindex1 = htmlchkstr.IndexOf("单笔核查", 0);
			if (myindex1 > 0)
			{
				myindex1 = htmlchkstr.IndexOf("checkResult", myindex1);
				if (myindex1 > 0)
				{
					// Example: for value="00"> with 'v' at p, the opening quote is at p+6 and the
					// closing quote-bracket is at p+9, so the substring of length 9-6-1=2 is "00".
					myindex2 = htmlchkstr.IndexOf("value", myindex1);
					if (myindex2 > 0) myindex2 = htmlchkstr.IndexOf("\"", myindex2);
					myindex3 = htmlchkstr.IndexOf("\">", myindex2);
					if ((myindex3 - myindex2 - 1) > 0)
					{
						try	{
                            mystr = htmlchkstr.Substring(myindex2 + 1, myindex3 - myindex2 - 1);
                            mystr = mystr.Trim();
                        }
						catch
                        {
                        }
					}
				}
			}
			return mystr;
		}
		//核查结果字符串的解析功能函数
		private static string ParseChkStr_11jsyh(string htmlchkstr)
		{
			int myindex1, myindex2, myindex3;
			string mystr = "";

			myindex1 = htmlchkstr.IndexOf("单笔核查", 0);
			if (myindex1 > 0)
			{
				// The checkResultDes search starts at the beginning of the HTML, not at the
				// marker; the value is extracted exactly as in ParseChkCode_11jsyh.
				myindex1 = htmlchkstr.IndexOf("checkResultDes", 0);
				if (myindex1 > 0)
				{
					myindex2 = htmlchkstr.IndexOf("value", myindex1);
					if (myindex2 > 0) myindex2 = htmlchkstr.IndexOf("\"", myindex2);
					myindex3 = htmlchkstr.IndexOf("\">", myindex2);
					if ((myindex3 - myindex2 - 1) > 0)
					{
						try
						{
                            mystr = htmlchkstr.Substring(myindex2 + 1, myindex3 - myindex2 - 1);
                            mystr = mystr.Trim();
                        }
						catch
                        {
                        }
					}
				}
			}
			return mystr;

		}
		//核查签发机关字符串解析功能函数
		private static string ParsePolice_11jsyh(string myparamstr, string htmlchkstr)
		{
			string mystr = htmlchkstr;
			string mypolice = "";
			int myindex1,myindex2, myindex3;

			// Everything up to and including the four-character marker is removed, so the
			// authority text starts the remaining string.
			myindex1 = mystr.IndexOf("签发机关", 0);
			if (myindex1 > 0)
			{
				mystr = mystr.Remove(0, myindex1+4);
				myindex1 = mystr.IndexOf("&nbsp;",0);
				if(myindex1>=0)
				{
                    myindex2 = mystr.IndexOf("</td>", myindex1);
                    if (myindex2 - 1 > 0)
                    {
                        // The text before the next </td> has every six-character &nbsp; removed,
                        // e.g. "&nbsp;AB&nbsp;" becomes "AB".
                        mypolice = mystr.Substring(0, myindex2);
                        while (true)
                        {
                            myindex3 = mypolice.IndexOf("&nbsp;", 0);
                            if (myindex3 >= 0)
                            {
                                mypolice = mypolice.Remove(myindex3, 6);
                            }
                            else
                                break;
                        }
                    }
                }
				else
                {
                    myindex2 = mystr.IndexOf("</td>", 0);
                    if (myindex2 - 1 > 0)
                    {
                        mypolice = mystr.Substring(0, myindex2);
                        while (true)
                        {
                            myindex3 = mypolice.IndexOf("&nbsp;", 0);
                            if (myindex3 >= 0)
                            {
                                mypolice = mypolice.Remove(myindex3, 6);
                            }
                            else
                                break;
                        }
                    }
                }			
            }
			return mypolice;
		}
        //核查客户信息
        private static bool Common_CheckCustomInfo_11jsyh(string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
        {
            // Builds the query string, sends it with the stored Cookie, and scrapes the code,
            // description and authority from the reply. For code "00" it also downloads the photo
            // and saves it. Any exception returns false.
            string htmlstr = "";
            string URIStr = "";
            try
			{
				//精华2.5.8加载不出照片，因此必须做签发查询与照片获取
				webimagelen = 0;
				// webimagelen is reset first so an earlier photo is never taken as this call's
				// result.
				htmlresult = "";
                string myorgcode, mycardno, myname, mycardid = "", mycardname = "";
                myorgcode = "";
                myname = chkname;
                mycardno = chkcardno;
                mycardid = "";
                mycardname = "";
				if(myname.Length>0)
				{
                    System.Text.Encoding orgencoding = System.Text.Encoding.Unicode;
                    System.Text.Encoding encode2 = System.Text.Encoding.GetEncoding(936);
                    byte[] orgbytes, tobytes;
		            orgbytes = orgencoding.GetBytes(myname);
		            tobytes = System.Text.Encoding.Convert(orgencoding,encode2,orgbytes);
					// Each GBK (code page 936) byte of the name is percent-encoded in uppercase
					// hex, e.g. byte 0xD5 becomes "%D5"; space bytes (0x20) are dropped.
					for(int i=0;i<tobytes.Length;i++)
					{
						if(tobytes[i]!=0x20)
						{
							mycardname += ("%" + string.Format("{0:X}", tobytes[i]));
						}
					}
				}
				// Spaces are stripped from the card number, e.g. "1101 0519" becomes "11010519".
				if(mycardno.Length>0)
				{
					mycardid = mycardno;
					mycardno = "";
					for(int i=0;i<mycardid.Length;i++)
					{
						if(mycardid[i]!=0x20)
						{
							mycardno += mycardid.Substring( i,1);
						}
					}
				}
                // The business code gets a leading "0". The name and number go into slot 1, and
                // slots 2 to 5 are sent empty.
                URIStr = "/PIVS/SingleCheck.do?businessCode=0" + mybusinesscode + "&subBusinessCode=012&name1=" + mycardname + "&id1=" + mycardno + "&remark1=&name2=&id2=&remark2=&name3=&id3=&remark3=&name4=&id4=&remark4=&name5=&id5=&remark5=";
                System.Text.Encoding encode = System.Text.Encoding.GetEncoding("GB2312");
                System.Net.HttpWebRequest myHttpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://" + url + URIStr);
                if (useproxy > 0)
                {
                    System.Net.WebProxy wp = new System.Net.WebProxy("http://" + proxyparam + "/", true);
                    myHttpWebRequest.Proxy = wp;
                }
                // Redirects are not followed, so a redirect reply is parsed as-is; without the
                // markers it yields an empty code and description.
                myHttpWebRequest.AllowAutoRedirect = false;
                // The timeout is in milliseconds, i.e. 68 seconds.
                myHttpWebRequest.Timeout = 68000;
                myHttpWebRequest.Headers = new System.Net.WebHeaderCollection();
                myHttpWebRequest.Headers.Add("Cookie", Cookie);
                // An error status from the server throws, and the catch below turns it into a
                // false return.
                System.Net.HttpWebResponse myHttpWebResponse = (System.Net.HttpWebResponse)myHttpWebRequest.GetResponse();
                System.IO.Stream receiveStream = myHttpWebResponse.GetResponseStream();
                System.IO.StreamReader readStream = new System.IO.StreamReader(receiveStream, encode);
                htmlstr = readStream.ReadToEnd();
                readStream.Close();
                receiveStream.Close();
                myHttpWebResponse.Close();

				// The number and name are echoed back as given (the unstripped number), and
				// htmlresult stays empty.
				resultno = chkcardno;
				resultname = chkname;
				resultchkcode = ParseChkCode_11jsyh(htmlstr);
				resultchkstr = ParseChkStr_11jsyh(htmlstr);
				resultpolice = "";
				// The authority is parsed only for codes "00" and "01"; the photo is fetched only
				// for "00".
				if(resultchkcode.Equals("00")||resultchkcode.Equals("01"))
					resultpolice = ParsePolice_11jsyh(chkcardno,htmlstr);
				if (resultchkcode.Equals("00"))
				{
					//下载照片
					if (GetPic_11jsyh("http://"+url,"/PIVS/PhotoTract.do?id=" + chkcardno, "\\Flash Disk\\pic1.jpg",useproxy,proxyparam))
					{
						// webimage is passed as both the source and the destination, and the
						// returned value becomes the new valid length; only a positive length is
						// written to disk.
						webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
						if (webimagelen > 0)
						{
							if (!System.IO.Directory.Exists(gl_datasavepath + "\\data"))
								System.IO.Directory.CreateDirectory(gl_datasavepath + "\\data");
							// Any earlier photo for this card number is deleted first, so a failed
							// write leaves no stale file.
							if (System.IO.File.Exists( gl_datasavepath + "\\data\\" + chkcardno + ".jpg"))
								System.IO.File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
							try
							{
                                System.IO.FileStream fs = new System.IO.FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
								fs.Write(webimage, 0, webimagelen);
								fs.Close();
							}
							catch
                            {
                            }
						}
                    }
                }
                // True only means the request and parsing did not throw; the actual outcome is in
                // resultchkcode.
                return true;
            }
            catch (System.Exception ex)
            {
                // On failure resultname carries diagnostics: the cookie, the query string and the
                // exception text, joined with marker strings.
                resultname = Cookie + "<==Cookie==>" + URIStr + "<==POST==>" + ex.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        //验证功能
        public static bool Common_CheckCustomInfo_yzcxif(string interfaceparam, string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
		{
			// Only interface "13" is handled; any other value returns false with every output
			// empty. It may read a saved card file, calls the SOAP service, and maps the returned
			// check text to codes "00" to "07".
			string mysavepath = "";
			IDCardProc.IDCardReader.IDCardInfo mycard = new IDCardProc.IDCardReader.IDCardInfo();
			int mybufflen = 0;
			byte[] mybuff = null;
			string mybase64str = "";
			try
			{
				webimagelen = 0;
				if (interfaceparam.Equals("13"))
				{
                    #region //升级
                    if (System.IO.File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".bin"))
					{
						try
						{
							System.IO.FileStream mycardfile = new System.IO.FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".bin", System.IO.FileMode.Open);
							// The card file is loaded only if it is 1294 to 2048 bytes long;
							// otherwise mybuff stays null with length 0, and that is what gets
							// passed to ExtractToPic.
							if(mycardfile.Length>=1294&&mycardfile.Length<=2048)
							{
								mybuff = new byte[mycardfile.Length];
								mycardfile.Read(mybuff, 0, (int)mycardfile.Length);
								mybufflen = (int)mycardfile.Length;
							}
							mycardfile.Close();
							// The old bitmap and JPEG are deleted first, so an existence check
							// further on only sees files made in this call.
							if (System.IO.File.Exists(gl_datasavepath + "\\decodepic.bmp"))
								System.IO.File.Delete(gl_datasavepath + "\\decodepic.bmp");
							if (System.IO.File.Exists(gl_datasavepath + "\\upload.jpg"))
								System.IO.File.Delete(gl_datasavepath + "\\upload.jpg");
							if (IDCardProc.IDCardReader.ExtractToPic(gl_datasavepath + "\\decodepic.bmp", ref mycard, mybuff, mybufflen))
							{
								if (System.IO.File.Exists(gl_datasavepath + "\\decodepic.bmp"))
								{
									try
									{
										System.Drawing.Bitmap mybitmap = new System.Drawing.Bitmap(gl_datasavepath + "\\decodepic.bmp");
										mybitmap.Save(gl_datasavepath + "\\upload.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                                        mybitmap.Dispose();
                                    }
									catch
                                    {
                                    }
									if (System.IO.File.Exists(gl_datasavepath + "\\upload.jpg"))
									{
										mycardfile = new System.IO.FileStream(gl_datasavepath + "\\upload.jpg", System.IO.FileMode.Open);
										if(mycardfile.Length>50)
										{
											// mybuff is replaced by the JPEG bytes here, and that
											// buffer is what the SOAP call receives. If extraction
											// failed, mybuff still holds the raw card-file bytes.
											mybuff = new byte[mycardfile.Length];
											mycardfile.Read(mybuff, 0, (int)mycardfile.Length);
											mybufflen = (int)mycardfile.Length;
											try
											{
												mybase64str = System.Convert.ToBase64String(mybuff, 0, mybufflen);
											}
											catch
                                            {
                                            }
										}
										mycardfile.Close();
										// upload.jpg is temporary and is deleted once its bytes
										// are in memory.
										if (System.IO.File.Exists(gl_datasavepath + "\\upload.jpg"))
											System.IO.File.Delete(gl_datasavepath + "\\upload.jpg");
									}
								}
							}
						}
						catch
                        {
                        }
					}
					//webservice代理类加载
				    mysavepath = gl_datasavepath;
					// The service address is built from the host in url with a fixed path,
					// overriding the proxy's default Url.
					string otherurl="http://" + url + "/CIDAuthWebService/Service.asmx";
					CommonInterface.yzcx.Service myweb=new CommonInterface.yzcx.Service();
					myweb.Url = otherurl;
					System.Xml.XmlNode xmlNode=null;
                    // Card fields and the buffer are sent with mode "1" only when orgcode is "1"
                    // and a card file exists; otherwise blanks, null and mode "2" are sent.
                    if (orgcode.Equals("1")&&System.IO.File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".bin"))
                    {
                        xmlNode = myweb.SignleCheck(chkcardno, chkname, login_postuser, mycard.Sex, mycard.Nation, mycard.Address, mycard.Birthday, mybuff, mycard.ValidStartDate + "-" + mycard.ValidEndDate, "1");
                    }
                    else 
                    {
                        xmlNode = myweb.SignleCheck(chkcardno, chkname, login_postuser, "", "", "", "", null, "", "2");
                    }
					if (xmlNode != null)
					{
                        #region //解析返回的XML数据为txt格式
                        string myxmlstr = xmlNode.InnerText;
                        // The reply node is written to "<card number>.txt" so that DataSet.ReadXml
                        // can load it into tables; the file is deleted on every exit path below.
                        System.Xml.XmlTextWriter xmlwriter = new System.Xml.XmlTextWriter(mysavepath + "\\" + chkcardno + ".txt", System.Text.Encoding.UTF8);
                        xmlNode.WriteTo(xmlwriter);
                        xmlwriter.Flush();
                        xmlwriter.Close();
                        resultname = chkname;
                        resultno = chkcardno;
                        resultpolice = "";
                        resultchkcode = "";
                        resultchkstr = "";
                        string myhcjg = "";
                        byte[] mybase64pic = null;
                        try
                        {
                            System.Data.DataSet myxmldata = new System.Data.DataSet();
                            myxmldata.ReadXml(mysavepath + "\\" + chkcardno + ".txt");
                            // Only the first row of the first table is read, from columns hcjg,
                            // qfjg and pic.
                            resultchkstr = myxmldata.Tables[0].Rows[0]["hcjg"].ToString().Trim();
                            resultpolice = myxmldata.Tables[0].Rows[0]["qfjg"].ToString().Trim();
                            int startp = resultpolice.Length;
                            // The last four characters of the authority are dropped; a value
                            // shorter than four throws, and the catch deletes the dump, leaving
                            // the outputs set so far.
                            resultpolice=resultpolice.Substring(0, startp-4);
                            mybase64pic = System.Convert.FromBase64String(myxmldata.Tables[0].Rows[0]["pic"].ToString());
                            // The decoded photo replaces the buffer contents and webimagelen is
                            // set to match; a copy failure leaves webimagelen at zero.
                            System.Array.Copy(mybase64pic, webimage, mybase64pic.Length);
                            webimagelen = mybase64pic.Length;
                        }
                        catch
                        {
                            if (System.IO.File.Exists(mysavepath + "\\" + chkcardno + ".txt"))
                            {
                                #region //删除XML文件
                                System.IO.File.Delete(mysavepath + "\\" + chkcardno + ".txt");
                                #endregion
                            }
                        }
                        #endregion
                        htmlresult = "";
                        // Phrases are tested in order and the first match wins, so text with both
                        // the match phrase and "不存在" gives "01" only if the photo phrase is
                        // absent.
                        if(resultchkstr!=null&&!resultchkstr.Trim().Equals(""))
						{
							// "00" needs both the number-name match phrase and the photo phrase;
							// the photo is saved only if webimagelen is positive.
							if(resultchkstr.IndexOf("号码与姓名一致")>=0&&resultchkstr.IndexOf("且存在照片")>=0 )
							{
								#region //有照片
								resultchkcode = "00";
								try
								{
									//获取照片
									if (webimagelen > 0)
									{
										if (!System.IO.Directory.Exists(gl_datasavepath + "\\data"))
											System.IO.Directory.CreateDirectory(gl_datasavepath + "\\data");
										if (System.IO.File.Exists( gl_datasavepath + "\\data\\" + chkcardno + ".jpg"))
											System.IO.File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
										try
										{
                                            System.IO.FileStream fs = new System.IO.FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
											fs.Write(webimage, 0, webimagelen);
											fs.Close();
										}
										catch
                                        {
                                        }
                                    }
									htmlresult = "";
								}
								catch
								{
									// A failure while saving the photo still reports success, with
									// code "00" already set.
									return true;
								}
								#endregion
							}
							else if(resultchkstr.IndexOf("号码与姓名一致")>=0 && resultchkstr.IndexOf("不存在")>=0 )
                            {
                                resultchkcode = "01";
                            }
                            else if(resultchkstr.IndexOf("号码存在")>=0 && resultchkstr.IndexOf("不匹配")>=0)
                            {
                                resultchkcode = "02";
                            }
                            else if(resultchkstr.IndexOf("号码不存在")>=0)
                            {
                                resultchkcode = "03";
                            }
                            else if(resultchkstr.IndexOf("其他错误")>=0)
                            {
                                resultchkcode = "04";
                            }
                            else if(resultchkstr.IndexOf("输入的参数错误")>=0)
                            {
                                resultchkcode = "05";
                            }
                            else if(resultchkstr.IndexOf("认证码错误")>=0)
                            {
                                resultchkcode = "06";
                            }
							else
                            {
                                // "07" is the fallback for text that matches no known phrase, and
                                // also for an empty description.
                                resultchkcode = "07";
                            }
                        }
                        else
                        {
                            resultchkcode = "07";
                        }
                        // The XML dump is removed before returning; resultname and resultno echo
                        // the name and number checked.
                        if (System.IO.File.Exists(mysavepath + "\\" + chkcardno + ".txt"))
                        {
                            #region //删除XML文件
                            System.IO.File.Delete(mysavepath + "\\" + chkcardno + ".txt");
                            #endregion
                        }
                        return true;
					}
					else
					{
						// A null reply from the service is reported as failure with all outputs
						// empty.
						resultname = "";
						resultno = "";
						resultpolice = "";
						resultchkcode = "";
						resultchkstr = "";
						htmlresult = "";
						return false;
					}
                    #endregion
                }
				else
				{
					resultname = "";
					resultno = "";
					resultpolice = "";
					resultchkcode = "";
					resultchkstr = "";
					htmlresult = "";
					return false;
				}
			}
			catch
			{
				// Any unexpected exception clears every output and removes the XML dump for this
				// card number, if one exists.
				resultname = "";
				resultno = "";
				resultpolice = "";
				resultchkcode = "";
				resultchkstr = "";
				htmlresult = "";
				mysavepath = gl_datasavepath;
				if (System.IO.File.Exists(mysavepath + "\\" + chkcardno + ".txt"))
				{
					#region //删除XML文件
					System.IO.File.Delete(mysavepath + "\\" + chkcardno + ".txt");
					#endregion
				}
				return false;
			}
		}
        #endregion
        //创建USB打印机
        public static void Common_CreateUSBPrinter(ref byte[] readerbuff, byte readerport)
		{
            #region
            //处理打印驱动拷贝至windows目录
            try
			{
				// File.Copy throws if a target already exists, so the first failing copy skips the
				// rest of this group without affecting the next group.
				System.IO.File.Copy("\\Flash Disk\\pcl.dll","\\Windows\\pcl.dll");
				System.IO.File.Copy("\\Flash Disk\\prnerr.dll","\\Windows\\prnerr.dll");
				System.IO.File.Copy("\\Flash Disk\\prnport.dll","\\Windows\\prnport.dll");
                System.IO.File.Copy("\\Flash Disk\\usbprn.dll", "\\Windows\\usbprn.dll");
            }
			catch
            {
            }
            //处理爱普生打印驱动拷贝至windows目录
            try
			{
				// The Epson files form their own try block, so a failure here does not block the
				// registry step.
				System.IO.File.Copy("\\Flash Disk\\EPUSBCP1.dll","\\Windows\\EPUSBCP1.dll");
				System.IO.File.Copy("\\Flash Disk\\EPSON Stylus C120 Series Printer Driver.unload","\\Windows\\EPSON Stylus C120 Series Printer Driver.unload");
                System.IO.File.Copy("\\Flash Disk\\EMC110.dll","\\Windows\\EMC110.dll");
            }
			catch
            {
            }
            //删除HTTP服务与共享服务
            try
			{
				// Both service keys are deleted under HKEY_LOCAL_MACHINE and then flushed; an
				// exception from the first deletion skips the second deletion and the flush.
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKey("Services\\HTTPD");
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKey("Services\\SMBServer");
				//保存注册表
				Microsoft.Win32.Registry.LocalMachine.Flush();
			}
			catch
            {
            }
            #endregion
        }
    }
}
