/*
 * Signs in to an identity-check web service, submits a name and ID number, maps the reply to a
 * result code and text, reads the issuing office and saves the person's photo under the data
 * folder. There are three sets of routines, marked by the suffixes jsyh, jtyh and 11jsyh,
 * and each talks to its own paths on the server. All of them share static state in this partial
 * class: the session Cookie string, the stored login_* parameters, and the webimage buffer with
 * its webimagelen length. A sign-in must run first, because it fills Cookie, and every later
 * request sends that value by hand in a Cookie header. Each check reads the reply as GB2312 text
 * and pulls values out of it by searching for marker strings.
 */
using System;
using System.Text;
using System.Web;
using System.Net;
using System.IO;

namespace CommonInterface
{
    public partial class CommInterface
    {
        #region 核查公共信息

        /// <summary>
        /// 核查公共信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orgcode">客户单位代码</param>
        /// <param name="chkcardno">待核查人身份证号</param>
        /// <param name="chkname">待核查人姓名</param>
        /// <param name="mybusinesscode">业务编码</param>
        /// <param name="mymsgno">发送的报文编号</param>
        /// <param name="useproxy">是否使用MBOX代理,1,0</param>
        /// <param name="proxyparam">代理参数</param>
        /// <param name="resultno">返回的身份证号</param>
        /// <param name="resultname">返回的姓名</param>
        /// <param name="resultpolice">发证机关</param>
        /// <param name="resultchkcode">返回的结果编码</param>
        /// <param name="resultchkstr">返回的结果描述</param>
        /// <param name="htmlresult">返回的HTM字符串</param>
        /// <returns></returns>
        private static bool Common_CheckCustomInfo_jsyh(
            string url,
            string orgcode,
            string chkcardno,
            string chkname,
            string mybusinesscode,
            string mymsgno,
            int useproxy,
            string proxyparam,
            out string resultname,
            out string resultno,
            out string resultpolice,
            out string resultchkcode,
            out string resultchkstr,
            out string htmlresult
        )
        {
            // The check first signs in again with the login_* values that a ValidUser routine last
            // stored. It then posts the form, reads the reply, maps its text to a code from "00"
            // to "07" and fills the out values. It returns false with a diagnostic text in
            // resultname on any failure, and true once a reply has been parsed, even when the
            // photo was not saved.
            string result = "";
            //建立连接
            if (!Common_ValidUser_jsyh(login_url, login_postuser, login_postuser_cn, login_postpwd, login_useproxy, login_proxyparam, out result))
            {
                // On a failed sign-in the reason goes into resultname and every other out value is
                // empty, so callers have to read resultname to see why it failed.
                resultname = "Common_ValidUser_jsyh 失败,tmpoutresult="+result;
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
            string param = "";
            //验证
            try
            {
                // The length is reset before anything else, so a length left over from an earlier
                // check cannot be written out as this person's photo.
                webimagelen = 0;
                htmlresult = "";
                
                string picValue = "";
                string namecode = chkname;
                string xymcode = chkcardno;
                string baccode = "";
                string tnamecode = "";
                // The name is sent as GB2312 bytes, each written as %XX. A name with no characters
                // sends an empty name field.
                if (namecode.Length > 0)
                {
                    //对WEB的参数要做GB2312编码
                    Encoding unicode = Encoding.Unicode;
                    // Code page 936 is the Chinese code page that the server expects. The reply is
                    // read with the GB2312 encoding so that the same characters come back.
                    Encoding gb2312 = Encoding.GetEncoding(936);

                    byte[] unicodeBytes = unicode.GetBytes(namecode);
                    byte[] gb2312Bytes = Encoding.Convert(unicode, gb2312, unicodeBytes);

                    for (int i = 0; i < gb2312Bytes.Length; i++)
                    {
                        // Byte 32 is the space, so spaces are dropped from the encoded name. For
                        // example, "Li Ming" becomes "%4C%69%4D%69%6E%67" with no %20 in it.
                        if (gb2312Bytes[i] != 32)  
                            tnamecode = tnamecode + string.Format("%{0:X}",gb2312Bytes[i]);
                    }
                }
                // Spaces are removed from the ID number one character at a time. For example, "12
                // 34" is sent as "1234".
                if (xymcode.Length > 0)
                {
                    baccode = xymcode;
                    xymcode = "";
                    for (int i = 0; i < baccode.Length; i++)
                    {
                        if (baccode[i] != ' ')
                            xymcode = xymcode + baccode.Substring(i, 1);
                    }
                }
                //构造post参数
                try
                {
                    // The field names and the flow key follow a JSF form. The business code is the
                    // fixed prefix 110000000 with mybusinesscode added at the end, so "01" becomes
                    // "11000000001". The ID number and the view state are put in as they are, with
                    // no URL escaping.
                    param = "singleCheckBusinessForm%3Aname=" +
                        tnamecode +
                        "&singleCheckBusinessForm%3Aid=" +
                        xymcode +
                        "&singleCheckBusinessForm%3AbusinessCode=110000000" +
                        mybusinesscode  +
                        "&_flowExecutionKey=" +
                        _flowExecutionKey +
                        "&singleCheckBusinessForm_SUBMIT=1&singleCheckBusinessForm%3A_link_hidden_=&singleCheckBusinessForm%3A_idcl=singleCheckBusinessForm%3Asearch&javax.faces.ViewState=" +
                        javax_faces_ViewState;
                    Encoding encoding = Encoding.GetEncoding("GB2312");
                    // ASCII is enough for the body because the name, the only non-ASCII input, has
                    // already been turned into %XX escapes.
                    byte[] mybyte = Encoding.ASCII.GetBytes(param);
                    
                    // The form goes to the host in jh_url and not to the url argument, so jh_url
                    // must hold the right host before this call.
                    HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + jh_url + "/cicsweb/jsp/cics/checkbusiness/SingleCheckBusiness.jsf");
                    if (useproxy > 0)
                    {
                        // The second argument true makes local addresses skip the proxy. With
                        // useproxy at zero or below, the request uses the default proxy settings.
                        WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                        myhttpWebRequest.Proxy = proxy1;
                    }
                    myhttpWebRequest.Timeout = 68000;
                    // With redirects turned off, a 3xx reply is read as it comes back. Its body is
                    // parsed instead of the page it points to.
                    myhttpWebRequest.AllowAutoRedirect = false;
                    myhttpWebRequest.Method = "POST";
                    myhttpWebRequest.Accept = "*/*";
                    // Replacing the header collection clears any headers set earlier. That is why
                    // ContentType and ContentLength are set after this line and not before it.
                    myhttpWebRequest.Headers = new WebHeaderCollection();
                    

                    
                    // There is no CookieContainer, so the session exists only through this raw
                    // header, copied from the Set-Cookie value that the sign-in captured.
                    myhttpWebRequest.Headers.Add("Cookie", Cookie);
                    myhttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength must equal the number of body bytes written below, or the
                    // write fails.
                    myhttpWebRequest.ContentLength = mybyte.Length;
                    
                    

                    try
                    {
                        // If sending the body fails, the method returns at once, with the posted
                        // parameters in resultname.
                        Stream mystream1 = myhttpWebRequest.GetRequestStream();
                        mystream1.Write(mybyte, 0, mybyte.Length);
                        mystream1.Close();
                    }
                    catch (Exception ex1)
                    {
                        resultname = "post 失败,param=" + param;
                        resultno = "";
                        resultchkcode = "";
                        resultchkstr = "";
                        resultpolice = "";
                        htmlresult = "";
                        return false;
                    }

                    // GetResponse throws on 4xx and 5xx replies. That exception is caught by the
                    // "http 失败" handler below, so the method returns false instead of parsing an
                    // error page.
                    HttpWebResponse myhttpWebResponse = (HttpWebResponse)myhttpWebRequest.GetResponse();
                    Stream mystream = myhttpWebResponse.GetResponseStream();
                    StreamReader sr = new StreamReader(mystream, encoding);
                    try
                    {
                        result = sr.ReadToEnd();
                    }
                    catch (Exception ex1)
                    {
                        myhttpWebResponse.Close();
                        resultname = "http 失败,param=" + param;
                        resultno = "";
                        resultchkcode = "";
                        resultchkstr = "";
                        resultpolice = "";
                        htmlresult = "";
                        return false;
                    }
                    sr.Close();
                    mystream.Close();
                    myhttpWebResponse.Close();
                    
                }
                catch (Exception ex1)
                {
                    resultname = "http 失败,param=" + param;
                    resultno = "";
                    resultchkcode = "";
                    resultchkstr = "";
                    resultpolice = "";
                    htmlresult = "";
                    return false;
                }

                // The returned ID number and name repeat the inputs without their spaces removed.
                // Only resultchkstr and the codes come from the server's reply.
                resultno = chkcardno;
                resultname = chkname;
                resultchkstr = ParseChkStr_jsyh(result);
                // The tests run in order and the first match wins, so a text with number, name,
                // "且存" and photo gives "00" before the "01" test is tried. The texts of 04 to 06
                // start with their keyword, so those are found from index zero. Any text
                // that matches no test, including an empty one, gives "07".
                if ((resultchkstr.IndexOf("号码") > 0 && resultchkstr.IndexOf("姓名") > 0 && resultchkstr.IndexOf("且存") > 0) && resultchkstr.IndexOf("照片") > 0) resultchkcode = "00";
                else if ((resultchkstr.IndexOf("号码") > 0 && resultchkstr.IndexOf("姓名") > 0 && resultchkstr.IndexOf("但不存在") > 0) && resultchkstr.IndexOf("照片") > 0) resultchkcode = "01";
                else if ((resultchkstr.IndexOf("号码存在") > 0 && resultchkstr.IndexOf("但与") > 0 && resultchkstr.IndexOf("姓名") > 0) && resultchkstr.IndexOf("不匹配") > 0) resultchkcode = "02";
                else if (resultchkstr.IndexOf("号码不存在") > 0) resultchkcode = "03";
                else if (resultchkstr.IndexOf("其他错误") >= 0) resultchkcode = "04";
                else if (resultchkstr.IndexOf("输入的参数错误") >= 0) resultchkcode = "05";
                else if (resultchkstr.IndexOf("认证码错误") >= 0) resultchkcode = "06";
                else resultchkcode = "07";
                //处理发证机关
                resultpolice = "";
                // The issuing office is only looked up when the number and the name matched, which
                // are codes "00" and "01". Every other code leaves it empty.
                if (resultchkcode.Equals("00") || resultchkcode.Equals("01")) resultpolice= ParsePolice_jsyh(chkcardno, result);
                //处理照片
                if (resultchkcode.Equals("00"))
                {
                    // The photo is only handled for "00". YA_JpegToBmp gets the shared buffer and
                    // its current length, and the result becomes the new length. Nothing is saved
                    // unless that result is above zero.
                    picValue = "picValue=" + ParsePicPath_jsyh(result);
                    webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                    // IsPathInFolder stops a card number that contains path parts from leaving the
                    // data folder. For example, "..\x" resolves to a path outside
                    // gl_datasavepath\data, so nothing is written.
                    if (webimagelen > 0 && IsPathInFolder(gl_datasavepath + @"\data", gl_datasavepath + @"\data\" + chkcardno + ".jpg"))
                    {
                        if (!Directory.Exists(gl_datasavepath + @"\data"))
                            Directory.CreateDirectory(gl_datasavepath + @"\data");
                        // An earlier photo saved under the same card number is deleted and
                        // replaced.
                        if (File.Exists(gl_datasavepath + @"\data\" + chkcardno + ".jpg"))
                            File.Delete(gl_datasavepath + @"\data\" + chkcardno + ".jpg");
                        // Errors while writing the photo are swallowed, so the method still
                        // returns true and the caller cannot tell whether the file was written.
                        try
                        {
                            FileStream fs = new FileStream(gl_datasavepath + @"\data\" + chkcardno + ".jpg", FileMode.Create);
                            fs.Write(webimage, 0, webimagelen);
                            fs.Close();
                        }
                        catch
                        {
                        }
                    }
                }
                
                return true;
            }
            catch (Exception e1)
            {
                // The catch-all puts the cookie, the posted parameters and the full exception text
                // into resultname, joined by fixed markers. The other out values are emptied.
                resultname = Cookie + "<==Cookie==>" + param + "<==POST==>" + e1.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        #endregion
        /************************************************************************************/
        #region  登录系统
        /// <summary>
        /// 预登录: stores the login_* values that the jsyh check signs in again with, then signs in
        /// once to check the user and keeps that session in Cookie_jh_prelogin.
        /// </summary>
        private static bool Common_PreValidUser_jsyh(string url, string postuser, string postuser_cn, string postpwd,
            int useproxy, string proxyparam,
            out string result)
        {
            //记录登陆参数
            login_url = url;
            login_postuser = postuser;
            login_postuser_cn = postuser_cn;
            login_postpwd = postpwd;
            login_useproxy = useproxy;
            login_proxyparam = proxyparam;
            if (!Common_ValidUser_jsyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result))
                return false;
            Cookie_jh_prelogin = Cookie;
            return true;
        }

        /// <summary>
        /// Signs in under /cicsweb/ with one GET. The reply must carry a Set-Cookie header and the
        /// check form's _flowExecutionKey and javax.faces.ViewState fields, which the check posts
        /// back to the host kept in jh_url.
        /// </summary>
        private static bool Common_ValidUser_jsyh(string url, string postuser, string postuser_cn, string postpwd,
            int useproxy, string proxyparam,
            out string result)
        {
            try
            {
                result = "";
                Cookie = "";
                jh_url = url;
                Encoding encoding = Encoding.GetEncoding("GB2312");
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create("http://" + url + "/cicsweb/login.jsf?username=" + postuser + "&password=" + HttpUtility.UrlEncode(postpwd, encoding));
                wr1.Timeout = 68000;
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.AllowAutoRedirect = false;   // 不自动转向
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    using (Stream mystream = WebResponse1.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(mystream, encoding);
                        result = sr.ReadToEnd();
                        sr.Close();
                    }
                    for (int i = 0; i < WebResponse1.Headers.Count; ++i)
                    {
                        if (WebResponse1.Headers.AllKeys[i].Equals("Set-Cookie"))
                        {
                            Cookie = WebResponse1.Headers.Get(i);
                            break;
                        }
                    }
                }
                _flowExecutionKey = ParseInputValue_jsyh(result, "_flowExecutionKey");
                javax_faces_ViewState = ParseInputValue_jsyh(result, "javax.faces.ViewState");
                return Cookie.Length > 0 && _flowExecutionKey.Length > 0 && javax_faces_ViewState.Length > 0;
            }
            catch (Exception)
            {
                result = "";
                return false;
            }
        }

        /// <summary>
        /// The value of the hidden input named name, e.g. name="_flowExecutionKey" value="e1s1"
        /// gives "e1s1"; "" when it is missing.
        /// </summary>
        private static string ParseInputValue_jsyh(string htmlstr, string name)
        {
            int idx0 = htmlstr.IndexOf("name=\"" + name + "\"");
            if (idx0 < 0) return "";
            int idx1 = htmlstr.IndexOf("value=\"", idx0);
            int idx2 = idx1 < 0 ? -1 : htmlstr.IndexOf("\"", idx1 + 7);
            if (idx2 < 0) return "";
            return htmlstr.Substring(idx1 + 7, idx2 - idx1 - 7);
        }
        #endregion

        #region 登出系统
        private static bool Common_Logout_jsyh(string url, string myusername, string mypassword,
            int useproxy, string proxyparam,
            out string result)
        {
            try
            {
                result = "";
                Encoding encoding = System.Text.Encoding.GetEncoding("GB2312");
                HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/cicsweb/logout.jsf");
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    myhttpWebRequest.Proxy = proxy1;
                }
                myhttpWebRequest.Timeout = 68000;
                myhttpWebRequest.Headers = new WebHeaderCollection();
                myhttpWebRequest.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse())
                {
                    using (Stream mystream = WebResponse1.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(mystream, encoding);
                        result = sr.ReadToEnd();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                result = "";
                return false;
            }
        }
        #endregion

        #region 取得照片预请求
        private static bool GetPicPre_jtyh(string url, string picfilename, int useproxy, string proxyparam)
        {
            // Sends a GET with the session cookie and reads the whole reply as GB2312 text. It
            // returns true only if the body was read. The text is not kept, and webimagelen is
            // zeroed as a side effect.
            try
            {
                webimagelen = 0;
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create(url);
                //如果使用代理成功，就采用代理；否则就采用本机上网
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.Timeout = 68000;
                wr1.Headers = new WebHeaderCollection();
                wr1.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    Encoding encoding = System.Text.Encoding.GetEncoding("GB2312");
                    string result;
                    try
                    {
                        Stream mystream = WebResponse1.GetResponseStream();
                        StreamReader sr = new StreamReader(mystream, encoding);
                        result= sr.ReadToEnd();
                        mystream.Close();
                        sr.Close();
                        WebResponse1.Close();
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region 取得照片
        private static bool GetPic_jtyh(string url, string picparam, string picfilename, int useproxy, string proxyparam)
        {
            try
            {
                // Downloads the photo into the shared webimage buffer from url followed by
                // picparam. webimagelen counts the bytes received, and a false return leaves a
                // partial length behind.
                webimagelen = 0;
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create(url + picparam);
                //如果使用代理成功，就采用代理；否则就采用本机上网
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.Timeout = 68000;
                wr1.Headers = new WebHeaderCollection();
                wr1.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    int n = 0;
                    try
                    {
                        Stream mystream = WebResponse1.GetResponseStream();
                        while (true)
                        {
                            // Each read asks for up to 20480 bytes at the current end. A read can
                            // start at up to 655350, so webimage must hold at least 675830 bytes.
                            n = mystream.Read(webimage, webimagelen, 20480);
                            if (n > 0)
                            {
                                webimagelen = webimagelen + n;
                                // Reading stops once more than 655350 bytes have arrived, so a
                                // larger photo is cut short and still reported as a success.
                                if (webimagelen > 655350) break; 
                                // The 200 ms pause between chunks means that a 100 KB photo read
                                // in 20 KB chunks takes at least about one second.
                                System.Threading.Thread.Sleep(200);
                            }
                            else break;
                        }
                        mystream.Close();
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /************************************************************************************/
        #region  登录系统

        private static bool Common_ValidUser_jtyh(string url, string postuser, string postuser_cn, string postpwd,
int useproxy, string proxyparam,
out string result)
        {
            //记录登陆参数
            login_url = url;
            // The login parameters are stored in shared fields so that the jsyh check can sign
            // in again with them, no matter which ValidUser routine was called last.
            login_postuser = postuser;
            login_postuser_cn = postuser_cn;
            login_postpwd = postpwd;
            login_useproxy = useproxy;
            login_proxyparam = proxyparam;
            
            try
            {
                int m = 0;
                string param = "";
                string param1 = "";
                
                // Cookie is cleared first, so a failed sign-in leaves no old session behind for
                // later requests.
                Cookie = "";
                result = "";
                Encoding encoding = Encoding.GetEncoding("GB2312");
                
                // The first GET only gets a session from the server. Its body is read and dropped,
                // and only the Set-Cookie header is used.
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create("http://" + url + "/PBCHK/");
                wr1.Timeout = 68000;
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.AllowAutoRedirect = false;   // 不自动转向
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    using (Stream mystream = WebResponse1.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(mystream, encoding);
                        result = sr.ReadToEnd();
                        sr.Close();
                        mystream.Close();
                        WebResponse1.Close();

                        // Only the first Set-Cookie header is kept, exactly as the server sent it,
                        // attributes included. m set to 1 means a session was obtained.
                        for (int i = 0; i < WebResponse1.Headers.Count; ++i)
                        {
                        if (WebResponse1.Headers.AllKeys[i].Equals("Set-Cookie"))
                        {
                                Cookie = WebResponse1.Headers.Get(i);
                                m = 1;
                                break;
                            }
                        }
                    }
                }

                if (m == 1)
                {
                    // The username is put into the body as it is given, the password %XX-escaped
                    // as GB2312. The fixed login value is already a %XX-escaped GB2312 text.
                    param = "username=" +
                        postuser +
                        "&password=" +
                        HttpUtility.UrlEncode(postpwd, encoding) +
                        "&login=%B5%C7%C2%BC";

                    byte[] mybyte = Encoding.ASCII.GetBytes(param);

                    HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/PBCHK/UserLoginServlet");
                    myhttpWebRequest.Timeout = 68000;
                    if (useproxy > 0)
                    {
                        WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                        myhttpWebRequest.Proxy = proxy1;
                    }
                    myhttpWebRequest.AllowAutoRedirect = false;
                    myhttpWebRequest.Method = "POST";
                    myhttpWebRequest.Headers = new WebHeaderCollection();
                    myhttpWebRequest.Headers.Add("Cookie", Cookie);
                    myhttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    myhttpWebRequest.ContentLength = mybyte.Length;
                    using (Stream stream = myhttpWebRequest.GetRequestStream())
                    {
                        stream.Write(mybyte, 0, mybyte.Length);
                    }

                    using (HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse()) //用HttpWebResponse通过request.GetResponse来接收服务器返回值
                    {
                        using (Stream mystream = WebResponse1.GetResponseStream())
                        {
                            StreamReader sr = new StreamReader(mystream, encoding);  //用StreamReader传接返回值
                            result = sr.ReadToEnd();
                            mystream.Close();
                            sr.Close();
                            WebResponse1.Close();

                            for (int i = 0; i < WebResponse1.Headers.Count; ++i)
                            {
                                // With redirects off, a Location header in the reply means the
                                // server accepted the login, so the method returns true.
                                if (WebResponse1.Headers.AllKeys[i].Equals("Location"))
                                {
                                    return true;
                                }
                            }
                            // When the reply points to forcelogin.jsp, the user most likely
                            // already has a session open. m is set to 2 so that the forced login
                            // below is tried.
                            int idx1 = result.IndexOf("forcelogin.jsp");
                            if (idx1 > 0)
                            {
                                m = 2;
                            }
                        }
                    }
                }
                // The forced login posts the same credentials to a second servlet. It also
                // succeeds only on a Location header, and any other reply returns false.
                if (m == 2)
                {
                    param = "username=" +
                        postuser +
                        "&password=" +
                        HttpUtility.UrlEncode(postpwd, encoding);
                    byte[] mybyte = Encoding.ASCII.GetBytes(param);
                    HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/PBCHK/UserForceLoginServlet");
                    myhttpWebRequest.Timeout = 68000;
                    if (useproxy > 0)
                    {
                        WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                        myhttpWebRequest.Proxy = proxy1;
                    }
                    myhttpWebRequest.AllowAutoRedirect = false;
                    myhttpWebRequest.Method = "POST";
                    myhttpWebRequest.Headers = new WebHeaderCollection();
                    myhttpWebRequest.Headers.Add("Cookie", Cookie);
                    myhttpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    myhttpWebRequest.ContentLength = mybyte.Length;
                    using (Stream stream = myhttpWebRequest.GetRequestStream())
                    {
                        stream.Write(mybyte, 0, mybyte.Length);
                    }
                    
                    using (HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse()) //用HttpWebResponse通过request.GetResponse来接收服务器返回值
                    {
                        using (Stream mystream = WebResponse1.GetResponseStream())
                        {
                            StreamReader sr = new StreamReader(mystream, encoding);  //用StreamReader传接返回值
                            result = sr.ReadToEnd();
                            mystream.Close();
                            sr.Close();
                            WebResponse1.Close();

                            for (int i = 0; i < WebResponse1.Headers.Count; ++i)
                            {
                                if (WebResponse1.Headers.AllKeys[i].Equals("Location"))
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    }
                }
                // Reached when no Set-Cookie came back, or when the first POST had neither a
                // Location header nor a forcelogin.jsp reference.
                return false;
            }
            catch (Exception)
            {
                // Any network or parsing error ends the sign-in with false and an empty result.
                // Cookie may already hold a new session value at that point.
                result = "";
                return false;
            }
        }
        #endregion

        #region 登出系统
        private static bool Common_Logout_jtyh(string url, string myusername, string mypassword,
            int useproxy, string proxyparam,
            out string result)
        {
           // This logout sends no request at all. It always returns true with an empty result, so
           // the session stays open on the server.
           result = "";
           return true;
}

#endregion

#region  语法解析
        /// <summary>
        /// Takes the text between the quotes after "value" that follows the checkResultCode0
        /// marker. For example, id="checkResultCode0" value=" 00 "&gt; gives "00" after trimming.
        /// </summary>
        private static string ParseChkCode_jtyh(string htmlchkstr)
        {
            int idx0, idx1, idx2;
            string tmpstr1 = "";
            idx0 = htmlchkstr.IndexOf("checkResultCode0", 0);
            if (idx0 > 0)
            {
                idx1 = htmlchkstr.IndexOf("value", idx0);
                if (idx1 > 0) idx1 = htmlchkstr.IndexOf("\"", idx1);
                idx2 = htmlchkstr.IndexOf("\">", idx1);
                // An empty value such as value=""> puts the end only one character after the
                // opening quote, so "" is returned. The same happens when there is no closing
                // quote and bracket.
                if ((idx2 - idx1) > 1)
                {
                    try
                    {
                        tmpstr1 = htmlchkstr.Substring(idx1 + 1, idx2 - idx1 - 1);
                        tmpstr1 = tmpstr1.Trim();
                    }
                    catch
                    {
                    }
                }
            }
            return tmpstr1;
        }
        /// <summary>
        /// Works like ParseChkCode_jtyh, but reads the value after the checkResult0 marker. The
        /// trimmed text is what the codes are judged on.
        /// </summary>
        private static string ParseChkStr_jtyh(string htmlchkstr)
        {
            int idx0, idx1, idx2;
            string tmpstr1 = "";
            idx0 = htmlchkstr.IndexOf("checkResult0", 0);
            if (idx0 > 0)
            {
                idx1 = htmlchkstr.IndexOf("value", idx0);
                if (idx1 > 0) idx1 = htmlchkstr.IndexOf("\"", idx1);
                idx2 = htmlchkstr.IndexOf("\">", idx1);
                if ((idx2 - idx1) > 1)
                {
                    try
                    {
                        tmpstr1 = htmlchkstr.Substring(idx1 + 1, idx2 - idx1 - 1);
                        tmpstr1 = tmpstr1.Trim();
                    }
                    catch
                    {
                    }
                }
            }
            return tmpstr1;
        }
        private static string ParsePolice_jtyh(string myparamstr, string htmlchkstr)
        {
            int idx1, idx2, idx0;
            string htmlstr = htmlchkstr;
            string tmpstr="";

            // Reads the value after the issueOffice0 marker in the same quote-and-bracket way as
            // the other parsers, but without trimming it. myparamstr plays no part in the result.
            idx1 = htmlstr.IndexOf("issueOffice0", 0);
            if (idx1 > 0)
            {
                idx1 = htmlstr.IndexOf("value", idx1);
                if (idx1 > 0)
                {
                    idx0 = htmlstr.IndexOf("\"", idx1);
                    idx2 = htmlstr.IndexOf("\">", idx0);
                    if ((idx2 - idx0) > 1)
                        tmpstr = htmlstr.Substring(idx0 + 1, idx2 - idx0 - 1);
                }

            }
            return tmpstr;
        }


        private static string ParsePicPath_jtyh(string htmlchkstr)
        {
            int idx0, idx1, idx2;
            string tmpstr = "";
            string htmlstr1 = htmlchkstr;
            // Returns the photo address, starting at /PBCHK/PicServlet and ending before the next
            // ">. For example, src="/PBCHK/PicServlet?id=7"> gives "/PBCHK/PicServlet?id=7", which
            // GetPic_jtyh then adds to the host.
            idx0 = htmlstr1.IndexOf("/PBCHK/PicServlet", 0);                //查找url开始
            if (idx0 > 0)
            {
                idx1 = htmlstr1.IndexOf("/PBCHK/PicServlet", idx0);          //查找url开始
                // The search starts one character after the address, so the closing quote found is
                // the one at its end. The quote itself is left out of the result.
                idx2 = htmlstr1.IndexOf("\">", idx1 + 1); //查找url结束
                if ((idx2 - idx1) > 0)
                {
                    tmpstr = htmlstr1.Substring(idx1, idx2 - idx1);
                }
            }
            return tmpstr;
        }

        /// <summary>
        /// Turns both paths into full paths and checks that the file path starts with the folder
        /// path plus one separator. Any error, such as invalid path characters, gives false.
        /// </summary>
        private static bool IsPathInFolder(string folder, string filepath)
        {
            try
            {
                // The separator that is added stops C:\d\data from matching a file in C:\d\data2.
                // A path such as C:\d\data\..\x.jpg resolves to C:\d\x.jpg and is rejected.
                string basedir = Path.GetFullPath(folder.Replace('\\', '/')).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                string fullpath = Path.GetFullPath(filepath.Replace('\\', '/'));
                return fullpath.StartsWith(basedir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        #endregion

#region 核查公共信息

        /// <summary>
        /// 核查公共信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orgcode">客户单位代码</param>
        /// <param name="chkcardno">待核查人身份证号</param>
        /// <param name="chkname">待核查人姓名</param>
        /// <param name="mybusinesscode">业务编码</param>
        /// <param name="mymsgno">发送的报文编号</param>
        /// <param name="useproxy">是否使用MBOX代理,1,0</param>
        /// <param name="proxyparam">代理参数</param>
        /// <param name="resultno">返回的身份证号</param>
        /// <param name="resultname">返回的姓名</param>
        /// <param name="resultpolice">发证机关</param>
        /// <param name="resultchkcode">返回的结果编码</param>
        /// <param name="resultchkstr">返回的结果描述</param>
        /// <param name="htmlresult">返回的HTML字符串</param>
        /// <returns></returns>
        private static bool Common_CheckCustomInfo_jtyh(
            string url,
            string orgcode,
            string chkcardno,
            string chkname,
            string mybusinesscode,
            string mymsgno,
            int useproxy,
            string proxyparam,
            out string resultname,
            out string resultno,
            out string resultpolice,
            out string resultchkcode,
            out string resultchkstr,
            out string htmlresult
          )
        {
            // This check sends everything as one GET with a query string, using the session Cookie
            // from the most recent sign-in, and does not sign in again. It reads the result code
            // and text straight from the reply's fields and then downloads the photo before saving
            // it. On success it returns true and fills the out values, and on any exception it
            // returns false with diagnostics in resultname.
            string result = "";
            string param = "";
            try
            {
                webimagelen = 0;
                htmlresult = "";

                string picValue = "";
                string namecode = chkname;
                string xymcode = chkcardno;
                string baccode = "";
                string tnamecode = "";
                if (namecode.Length > 0)
                {
                    //对WEB的参数要做GB2312编码
                    Encoding unicode = Encoding.Unicode;
                    Encoding gb2312 = Encoding.GetEncoding(936);

                    byte[] unicodeBytes = unicode.GetBytes(namecode);
                    byte[] gb2312Bytes = Encoding.Convert(unicode, gb2312, unicodeBytes);

                    for (int i = 0; i < gb2312Bytes.Length; i++)
                    {
                        if (gb2312Bytes[i] != 32)
                            tnamecode = tnamecode + string.Format("%{0:X}",gb2312Bytes[i]);
                    }
                }
                if (xymcode.Length > 0)
                {
                    baccode = xymcode;
                    xymcode = "";
                    for (int i = 0; i < baccode.Length; i++)
                    {
                        if (baccode[i] != ' ')
                            xymcode = xymcode + baccode.Substring(i, 1);
                    }
                }
                //构造请求参数
                param = "businesscode=" +
                    mybusinesscode  +
                    "&name0=" +
                    tnamecode +
                    "&id0=" +
                    xymcode +
                    "&count=1&submit=%CC%E1%BD%BB";
                Encoding encoding = System.Text.Encoding.GetEncoding("GB2312");
                // The parameters, including the ID number, go in the URL instead of a POST body.
                // The name has already been %XX-encoded, so the URL stays ASCII.
                HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/PBCHK/SglChk?" + param);
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    myhttpWebRequest.Proxy = proxy1;
                }
                myhttpWebRequest.AllowAutoRedirect = false;
                myhttpWebRequest.Timeout = 68000;
                myhttpWebRequest.Headers = new WebHeaderCollection();
                myhttpWebRequest.Headers.Add("Cookie", Cookie);



                HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse();
                Stream mystream = WebResponse1.GetResponseStream();
                StreamReader sr = new StreamReader(mystream, encoding);
                result = sr.ReadToEnd();
                sr.Close();
                mystream.Close();
                WebResponse1.Close();

                resultno = chkcardno;
                resultname = chkname;
                // The code here is taken from the page as it is, not worked out from the text, so
                // it can be any string, including "" when the marker is missing.
                resultchkcode = ParseChkCode_jtyh(result);
                resultchkstr = ParseChkStr_jtyh(result);

                //处理发证机关
                resultpolice = "";
                if (resultchkcode.Equals("00") || resultchkcode.Equals("01")) resultpolice= ParsePolice_jtyh(chkcardno, result);
                //处理照片
                if (resultchkcode.Equals("00"))
                {
                    picValue = ParsePicPath_jtyh(result);
                    // The photo address comes from the reply and is added to the host. Only a
                    // download that finished without error goes on to the conversion and the save.
                    if (GetPic_jtyh("http://" + url, picValue, "\\Flash Disk\\pic1.jpg", useproxy, proxyparam))
                    {
                        // The converted data overwrites the buffer in place, and the new length is
                        // what gets written to the .jpg file. A zero or negative result skips the
                        // save.
                        webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                        if (webimagelen > 0 && IsPathInFolder(gl_datasavepath + @"\data", gl_datasavepath + @"\data\" + chkcardno + ".jpg"))
                        {
                            if (!Directory.Exists(gl_datasavepath + @"\data"))
                                Directory.CreateDirectory(gl_datasavepath + @"\data");
                            if (File.Exists(gl_datasavepath + @"\data\" + chkcardno + ".jpg"))
                                File.Delete(gl_datasavepath + @"\data\" + chkcardno + ".jpg");
                            try
                            {
                                FileStream fs = new FileStream(gl_datasavepath + @"\data\" + chkcardno + ".jpg", FileMode.Create);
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
            catch (Exception e1)
            {
                // Diagnostic text is built the same way as in the jsyh check, and all other
                // out values are emptied.
                resultname = Cookie + "<==Cookie==>" + param + "<==POST==>" + e1.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        #endregion
        /************************************************************************************/
        #region 取得照片
        private static bool GetPic_11jsyh(string url, string picparam, string picfilename, int useproxy, string proxyparam)
        {
            // Does the same work as GetPic_jtyh with the same shared buffer, the same
            // 655350-byte cap and the same 200 ms pause between chunks. The same buffer size rule
            // applies.
            try
            {
                webimagelen = 0;
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create(url + picparam);
                //如果使用代理成功，就采用代理；否则就采用本机上网
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.Timeout = 68000;
                wr1.Headers = new WebHeaderCollection();
                wr1.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    int n = 0;
                    try
                    {
                        Stream mystream = WebResponse1.GetResponseStream();
                        while (true)
                        {
                            n = mystream.Read(webimage, webimagelen, 20480);
                            if (n > 0)
                            {
                                webimagelen = webimagelen + n;
                                if (webimagelen > 655350) break;
                                System.Threading.Thread.Sleep(200);
                            }
                            else break;
                        }
                        mystream.Close();
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
#endregion

        #region  登录系统
        /// <summary>
        /// Signs in under /PIVS/, first getting a session cookie and then sending the credentials.
        /// Success depends on a greeting in the page text, not on a redirect. It stores the same
        /// login_* values as the jtyh sign-in.
        /// </summary>
        private static bool Common_ValidUser_11jsyh(string url, string postuser, string postuser_cn, string postpwd,
            int useproxy, string proxyparam,
            out string result)
        {
            //记录登陆参数
            login_url = url;
            login_postuser = postuser;
            login_postuser_cn = postuser_cn;
            login_postpwd = postpwd;
            login_useproxy = useproxy;
            login_proxyparam = proxyparam;

            try
            {
                int m = 0;
                string param = "";
                Cookie = "";
                result = "";
                Encoding encoding = Encoding.GetEncoding("GB2312");

                // As with the other sign-in, this GET is only used to get the first Set-Cookie
                // value. Without it the method returns false.
                HttpWebRequest wr1 = (HttpWebRequest)WebRequest.Create("http://" + url + "/PIVS/");
                wr1.Timeout = 68000;
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    wr1.Proxy = proxy1;
                }
                wr1.AllowAutoRedirect = false;   // 不自动转向
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)wr1.GetResponse())
                {
                    using (Stream mystream = WebResponse1.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(mystream, encoding);
                        result = sr.ReadToEnd();
                        mystream.Close();
                        sr.Close();
                        WebResponse1.Close();

                        for (int i = 0; i < WebResponse1.Headers.Count; ++i)
                        {
                            if (WebResponse1.Headers.AllKeys[i].Equals("Set-Cookie"))
                            {
                                Cookie = WebResponse1.Headers.Get(i);
                                m = 1;
                                break;
                            }
                        }
                    }
                }


                if (m == 1)
                {
                    // The user ID and password are sent in the query string of a GET, not in a
                    // form body.
                    HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/PIVS/Login.do?userId=" + postuser + "&password=" + HttpUtility.UrlEncode(postpwd, encoding) );
                    myhttpWebRequest.Timeout = 68000;
                    if (useproxy > 0)
                    {
                        WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                        myhttpWebRequest.Proxy = proxy1;
                    }
                    myhttpWebRequest.AllowAutoRedirect = false;
                    myhttpWebRequest.Headers = new WebHeaderCollection();
                    myhttpWebRequest.Headers.Add("Cookie", Cookie);
                    using (HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse()) //用HttpWebResponse通过request.GetResponse来接收服务器返回值
                    {
                        using (Stream mystream = WebResponse1.GetResponseStream())
                        {
                            StreamReader sr = new StreamReader(mystream, encoding);  //用StreamReader传接返回值
                            string result1 = sr.ReadToEnd();
                            mystream.Close();
                            sr.Close();
                            WebResponse1.Close();

                            // The login counts as successful only when the greeting text appears
                            // after the first character of the page. In that case the page is
                            // returned in result, and otherwise result is empty.
                            if (result1.IndexOf("欢迎你") > 0)
                            {
                                result = result1;
                                return true;
                            }
                            result = "";
                            return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                result = "";
                return false;
            }
        }
        #endregion

        #region 登出系统
        private static bool Common_Logout_11jsyh(string url, string myusername, string mypassword,
            int useproxy, string proxyparam,
            out string result)
        {
            // Sends a GET to the logout page carrying only the session cookie. The XML text and
            // its bytes built here are not written to the request.
            result = "";
string soapstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cmain~2exml\"><Command id=\"cmd_logout\" action=\"logout\"><Datasets></Datasets><Records></Records></Command></Request>";
            byte[] mybyte = Encoding.ASCII.GetBytes(soapstr);
            try
            {
                result = "";
                Encoding encoding = System.Text.Encoding.GetEncoding("GB2312");
                //提交到此网址
                HttpWebRequest myhttpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/PIVS/LogOut.do");
                if (useproxy > 0)
                {
                    WebProxy proxy1 = new WebProxy("http://" + proxyparam + "/", true);
                    myhttpWebRequest.Proxy = proxy1;
                }
                myhttpWebRequest.Timeout = 68000;
                myhttpWebRequest.Headers = new WebHeaderCollection();
                myhttpWebRequest.Headers.Add("Cookie", Cookie);
                // Any reply that does not throw counts as a successful logout. The body is
                // returned in result, and Cookie is left as it was.
                using (HttpWebResponse WebResponse1 = (HttpWebResponse)myhttpWebRequest.GetResponse()) //用HttpWebResponse通过request.GetResponse来接收服务器返回值
                {
                    using (Stream mystream = WebResponse1.GetResponseStream())
                    {
                        StreamReader sr = new StreamReader(mystream, encoding);  //用StreamReader传接返回值
                        result = sr.ReadToEnd();
                        mystream.Close();
                        // The method returns true before the reader is closed. The using blocks
                        // still dispose the stream and the response when it leaves.
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // A failed logout returns false with an empty result and leaves Cookie unchanged,
                // so later requests still send the old session value.
                result = "";
                return false;
            }
        }
#endregion
    }
}
