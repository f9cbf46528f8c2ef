/*
 * Connects a client to several identity-check back ends, chosen by a string code, for login,
 * password change, logout and a single name-and-card-number check, and turns the returned photo
 * into JPEG bytes. The Common_* entry points only dispatch on that code to per-back-end methods
 * such as the _rzh and _zgyh groups, and some codes succeed without sending any request. State
 * lives in shared static fields: the session cookie captured at login and sent by later requests,
 * the data folder chosen in Common_ValidUser, and the photo buffer webimage with its length
 * webimagelen, which Common_PicData and Common_PicLen expose. A check therefore expects an earlier
 * login that set the cookie and the folder. The photo must be read before the next check
 * overwrites the buffer.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Runtime.InteropServices;
namespace CommonInterface
{
    public partial class CommInterface
    {
        /// <summary>
        /// Native converter imported by entry name. It takes no arguments, so YA_JpegToBmp hands
        /// data to it through convin.jpg and reads its result from convout.bmp in the data folder.
        /// The int it returns is never examined.
        /// </summary>
        [DllImport("JpegToBmp.dll", SetLastError = true)]
        private static extern int JpegToBmp();
        //JpegToBmp
        public static int YA_JpegToBmp(byte[] inbuff, int inlen, byte[] outbuff)
        {
            // Returns the number of bytes now valid in outbuff, or 0 on any failure. Input that
            // already decodes as an image, or a non-positive inlen, is returned as is and outbuff
            // is left untouched. Only undecodable input goes through the native converter and is
            // re-encoded as JPEG. Both callers in this file pass the same array as inbuff and
            // outbuff, so in the untouched case the data simply stays in place.
            try
            {
                try
                {
                    // Probe step: a stream that decodes with validateImageData set is taken as
                    // usable, and the method returns early. For an inlen of 0 or less nothing is
                    // probed and that value is returned, so an empty photo gives 0.
                    if (inlen > 0)
                    {
                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        ms.Write(inbuff, 0, inlen);
                        System.Drawing.Image bitmap = System.Drawing.Image.FromStream(ms, false, true);
                        bitmap.Dispose();
                        ms.Close();
                    }
                    return inlen;
                }
                catch
                {
                }
                // Any exception from the probe lands here. Stale files from an earlier call are
                // removed first, so a convout.bmp left behind cannot be mistaken for the output of
                // this run.
                if (System.IO.File.Exists(gl_datasavepath + "\\convin.jpg") == true)
                    System.IO.File.Delete(gl_datasavepath + "\\convin.jpg");
                if (System.IO.File.Exists(gl_datasavepath + "\\convout.bmp") == true)
                    System.IO.File.Delete(gl_datasavepath + "\\convout.bmp");
                if (System.IO.File.Exists(gl_datasavepath + "\\convout.jpg") == true)
                    System.IO.File.Delete(gl_datasavepath + "\\convout.jpg");

                // The converter reads its input from this fixed file name. FileMode.Create
                // truncates anything left in the file.
                System.IO.FileStream conv_in = new System.IO.FileStream(gl_datasavepath + "\\convin.jpg", System.IO.FileMode.Create);
                conv_in.Write(inbuff, 0, inlen);
                conv_in.Close();
                // Runs synchronously. Its success is judged only by whether convout.bmp exists
                // afterwards and is non-empty.
                JpegToBmp();
                if (System.IO.File.Exists(gl_datasavepath + "\\convout.bmp") == true)
                {
                    System.IO.FileStream fs = new System.IO.FileStream(gl_datasavepath + "\\convout.bmp", System.IO.FileMode.Open);
                    if (fs.Length > 0)
                    {
                        // The whole BMP is copied into memory, decoded with GDI+ and saved as
                        // JPEG, so the caller receives JPEG bytes rather than the bitmap.
                        byte[] mark = new byte[fs.Length];
                        fs.Read(mark, 0, (int)fs.Length);

                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        ms.Write(mark, 0, (int)fs.Length);
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms);
                        bitmap.Save(gl_datasavepath + "\\convout.jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                        bitmap.Dispose();
                        ms.Close();
                        fs.Close();
                        if (System.IO.File.Exists(gl_datasavepath + "\\convout.jpg") == true)
                        {
                            // The written JPEG is reopened and decoded once more. If it fails to
                            // decode, the exception reaches the outer catch and 0 is returned.
                            fs = new System.IO.FileStream(gl_datasavepath + "\\convout.jpg", System.IO.FileMode.Open);
                            if (fs.Length > 0)
                            {

                                byte[] mark1 = new byte[fs.Length];
                                fs.Read(mark1, 0, (int)fs.Length);
                                System.IO.MemoryStream ms1 = new System.IO.MemoryStream();
                                ms1.Write(mark1, 0, (int)fs.Length);
                                System.Drawing.Bitmap bitmap1 = new System.Drawing.Bitmap(ms1);
                                bitmap1.Dispose();
                                ms1.Close();
                                // Size cap: a JPEG of 655350 bytes or more yields 0 and leaves
                                // outbuff unchanged. A smaller one is copied to outbuff starting
                                // at index 0. If outbuff is shorter than the file, Read throws and
                                // the outer catch returns 0.
                                if (fs.Length < 655350)
                                {
                                    // The decode check above read fs to its end. Without this
                                    // rewind, the copy into outbuff would read nothing.
                                    fs.Position = 0;
                                    fs.Read(outbuff, 0, (int)fs.Length);
                                    int retlen = (int)fs.Length;
                                    fs.Close();
                                    return retlen;
                                }
                                fs.Close();
                                return 0;
                            }
                            else
                            {
                                fs.Close();
                                return 0;
                            }
                        }
                        else
                            return 0;
                    }
                    else
                    {
                        fs.Close();
                        return 0;
                    }
                }
                else
                    return 0;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// True only for a non-empty name that contains no backslash, slash or colon and that
        /// Path.GetFileName leaves unchanged. For example, "12345" passes while "a\b" or "C:x"
        /// fails. The checks call it before a card number becomes part of a file path under the
        /// data folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return name != null && name.Length > 0
                && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0
                && System.IO.Path.GetFileName(name) == name;
        }
        /// <summary>
        /// Length of the photo in the shared buffer. It is 0 after a check that reset the buffer
        /// without obtaining a photo.
        /// </summary>
        public static long Common_PicLen()
        {
            return webimagelen;
        }
        /// <summary>
        /// Returns the shared buffer itself, not a copy. Only the first Common_PicLen() bytes
        /// belong to the last photo, and the next check overwrites them.
        /// </summary>
        public static byte[] Common_PicData()
        {
            return webimage;
        }
        /// <summary>
        /// Picks the data folder, then dispatches the login by interfaceparam. Codes 1, 2 and 7
        /// only record the user name and report success without contacting any server. Code 13 logs
        /// in through the yzcx web service, and any code not listed returns false with an empty
        /// result. A null interfaceparam throws NullReferenceException from Equals, which is not
        /// caught here.
        /// </summary>
        public static bool Common_ValidUser(string interfaceparam, string url, string postuser, string postuser_cn, string postpwd, int useproxy, string proxyparam, out string result)
        {
            // Within this file gl_datasavepath is assigned only here. YA_JpegToBmp and the photo
            // saving in the checks therefore use the folder picked at the last login: the storage
            // card when that directory exists, otherwise the flash disk.
            gl_datasavepath = "\\Flash Disk";
            if (System.IO.Directory.Exists("\\Storage Card\\") == true)
                gl_datasavepath = "\\Storage Card";
            // Codes are compared as exact strings, so values such as " 0" or "00" fall through to
            // the final false.
            if (interfaceparam.Equals("0"))
            {
                return Common_ValidUser_rzh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("3"))
            {
                return Common_ValidUser_jd(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("2"))
            {
                login_postuser = postuser;
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("1"))
            {
                login_postuser = postuser;
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("4"))
            {
                return Common_ValidUser_fjnx(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("5"))
            {
                return Common_ValidUser_xyyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("7"))
            {
                login_postuser = postuser;
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("10"))
            {
                return Common_ValidUser_shpd(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("11"))
            {
                return Common_ValidUser_11jsyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("16"))
            {
                // Code 16 goes to a pre-validation method here, while the same code maps to
                // Common_Logout_jsyh and Common_CheckCustomInfo_jsyh in the other dispatchers.
                // Code 11 uses the separate 11jsyh methods.
                return Common_PreValidUser_jsyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("12"))
            {
                return Common_ValidUser_jtyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("13"))
            {
                try
                {
                    login_postuser = postuser;
                    // The service address is built from the host part in url. RemoteLogin receives
                    // the user, the fixed value "01" and loopback addresses, and its bool decides
                    // the result. result stays empty in every outcome, and any exception, such as
                    // an unreachable host, gives false.
                    string webUrl = "http://" + url + "/CIDAuthWebService/Service.asmx";
                        yzcx.Service c_yzcx = new yzcx.Service();
                        c_yzcx.Url = webUrl;
                        
                        if (c_yzcx.RemoteLogin(postuser, "01", "127.0.0.1", "127.0.0.1") == true)
                        {
                            c_yzcx.Dispose();
                            result = "";
                            return true;
                        }
                        c_yzcx.Dispose();
                        result = "";
                        return false;
                }
                catch
                {
                    result = "";
                    return false;
                }
            }
            else if (interfaceparam.Equals("14"))
            {
                return Common_ValidUser_zgyh(url, postuser, postuser_cn, postpwd, useproxy, proxyparam, out result);
            }
            result = "";
            return false;

        }
        /////////////////////修改口令////////////////////////////////////////////////////////////////////////////////////
        public static bool Common_ChangeUserPWD(string interfaceparam, string url, string oldpwd, string newpwd, string renewpwd, int useproxy, string proxyparam, out string result)
        {
            // Only codes 0 and 3 send a request. Every other listed code reports success with an
            // empty result without contacting a server, and unlisted codes return false.
            if (interfaceparam.Equals("0"))
            {
                return ChangeUserPWD_rzh(url, oldpwd, newpwd, renewpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("1"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("2"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("3"))
            {
                return ChangeUserPWD_jd(url, oldpwd, newpwd, renewpwd, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("4"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("5"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("7"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("10"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("11"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("16"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("12"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("13"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("14"))
            {
                result = "";
                return true;
            }

            result = "";
            return false;
        }
        /// <summary>
        /// 退出连接(返回一个Bool型的值，如返回的是真则退出连接正确，连接处于断开状态)
        /// </summary>
        public static bool Common_Logout(string interfaceparam, string url, string myusername, string mypassword, int useproxy, string proxyparam, out string result)
        {
            // Codes 1, 2, 4 and 7 succeed without a request. Codes 0, 3, 5, 10, 11, 12, 14 and 16
            // go to their own logout methods, and code 13 calls RemoteExit on the yzcx service.
            // Anything else returns false.
            if (interfaceparam.Equals("0"))
            {
                return Common_Logout_rzh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("3"))
            {
                return Common_Logout_jd(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("2"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("1"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("4"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("5"))
            {
                return Common_Logout_xyyh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("7"))
            {
                result = "";
                return true;
            }
            else if (interfaceparam.Equals("10"))
            {
                return Common_Logout_shpd(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("11"))
            {
                return Common_Logout_11jsyh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("16"))
            {
                return Common_Logout_jsyh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("12"))
            {
                return Common_Logout_jtyh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            else if (interfaceparam.Equals("13"))
            {
                try
                {
                    string webUrl = "http://" + url + "/CIDAuthWebService/Service.asmx";
                    yzcx.Service c_yzcx = new yzcx.Service();
                    c_yzcx.Url = webUrl;
                    // The service's bool alone decides the outcome. result is always empty, and
                    // any exception gives false.
                    if (c_yzcx.RemoteExit(myusername) == true)
                    {
                        result = "";
                        return true;
                    }
                    else
                    {
                        result = "";
                        return false;
                    }
                }
                catch
                {
                    result = "";
                    return false;
                }
            }
            else if (interfaceparam.Equals("14"))
            {
                return Common_Logout_zgyh(url, myusername, mypassword, useproxy, proxyparam, out result);
            }
            result = "";
            return false;
        }

        public static bool Common_CheckCustomInfo(string interfaceparam, string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
        {
            // Every branch forwards all out values from the back-end method. Codes 1 and 2 call
            // the _jdif and _fjnxif methods, which are separate from the _jd and _fjnx methods
            // that codes 3 and 4 call. Code 13 is the only branch that also passes interfaceparam
            // on.
            if (interfaceparam.Equals("0"))
            {
                return Common_CheckCustomInfo_rzh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("1"))
            {
                return Common_CheckCustomInfo_jdif(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("2"))
            {
                return Common_CheckCustomInfo_fjnxif(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }

            else if (interfaceparam.Equals("3"))
            {
                return Common_CheckCustomInfo_jd(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("4"))
            {
                return Common_CheckCustomInfo_fjnx(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("5"))
            {
                return Common_CheckCustomInfo_xyyh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("7"))
            {
                return Common_CheckCustomInfo_tcp7(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("10"))
            {
                return Common_CheckCustomInfo_shpd(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("11"))
            {
                return Common_CheckCustomInfo_11jsyh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("16"))
            {
                return Common_CheckCustomInfo_jsyh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("12"))
            {
                return Common_CheckCustomInfo_jtyh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("13"))
            {
                return Common_CheckCustomInfo_yzcxif(interfaceparam, url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            else if (interfaceparam.Equals("14"))
            {
                return Common_CheckCustomInfo_zgyh(url, orgcode, chkcardno, chkname, mybusinesscode, mymsgno, useproxy, proxyparam, out resultname, out resultno, out resultpolice, out resultchkcode, out resultchkstr, out htmlresult);
            }
            // Unknown code: all outputs are set to empty strings, as C# requires for out
            // parameters, and false is returned.
            resultname = "";
            resultno = "";
            resultpolice = "";
            resultchkcode = "";
            resultchkstr = "";
            htmlresult = "";
            return false;
        }

        /// <summary>
        /// Logs in with a GET whose query carries the user code as given and the password
        /// URL-encoded in GB2312. Success needs both a page without the re-login text and a
        /// Set-Cookie header. That header's whole value is kept in Cookie and sent by every later
        /// _rzh call. Error statuses, timeouts and other exceptions return false with an empty
        /// result.
        /// </summary>
        public static bool Common_ValidUser_rzh(string url, string postuser, string postuser_cn, string postpwd, int useproxy, string proxyparam, out string result)
        {
            try
            {
                result = "";
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                HttpWebRequest Myrequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/picp/SecurityAction.do?method=login&piUsersDto.usercode=" + postuser + "&piUsersDto.password=" + HttpUtility.UrlEncode(postpwd, myEnc));
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    Myrequest.Proxy = myProxy;
                }

                Myrequest.Timeout = 68000;
                HttpWebResponse Response = (HttpWebResponse)Myrequest.GetResponse();
                try
                {
                    using (System.IO.Stream Stream = Response.GetResponseStream())
                    {
                        System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                        result = Reader.ReadToEnd();
                        Stream.Close();
                        // The page counts as a rejection when "请重新登录" appears after its first
                        // character, so a match at index 0 counts as not found here, unlike the >=
                        // 0 test in Common_ValidUser_zgyh. A rejection also clears the stored
                        // cookie.
                        int idx = result.IndexOf("请重新登录");
                        if (idx > 0)
                        {
                            Cookie = "";
                            return false;
                        }
                    }

                    // Header names are matched exactly and case-sensitively, and the first
                    // Set-Cookie wins. A response without one falls out of the loop, and the
                    // method returns false even though the page passed the text test.
                    for (int i = 0; i < Response.Headers.Count; i++)
                    {
                        if (Response.Headers.AllKeys[i].Equals("Set-Cookie") == true)
                        {
                            Cookie = Response.Headers.Get(i);
                            return true;
                        }
                    }
                }
                finally
                {
                    if (Response != null) Response.Dispose();
                }
            }
            catch (Exception)
            {
                result = "";
                return false;
            }
            return false;
        }
        public static bool Common_Logout_rzh(string url, string myusername, string mypassword, int useproxy, string proxyparam, out string result)
        {
            string postxml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Request sessionKey=\"D~3a~5cCICS~5cwebApp~5cjsp~5cmain~2exml\"><Command id=\"cmd_logout\" action=\"logout\"><Datasets></Datasets><Records></Records></Command></Request>";
            byte[] postBuffer = Encoding.ASCII.GetBytes(postxml);
            try
            {
                result = "";
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                // Logout is a GET to the logout action carrying the session cookie. Any readable
                // response counts as success and its text is returned. Cookie keeps its value
                // afterwards.
                HttpWebRequest Myrequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/picp/SecurityAction.do?method=logout");
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    Myrequest.Proxy = myProxy;
                }
                Myrequest.Timeout = 68000;
                Myrequest.Headers.Add("Cookie", Cookie);
                HttpWebResponse Response = (HttpWebResponse)Myrequest.GetResponse();
                try
                {
                    using (System.IO.Stream Stream = Response.GetResponseStream())
                    {
                        System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                        result = Reader.ReadToEnd();
                        Stream.Close();
                        return true;
                    }
                }
                finally
                {
                    if (Response != null) Response.Dispose();
                }
            }
            catch (Exception)
            {
                result = "";
            }
            return false;
        }

        /// <summary>
        /// Sends the old password, then the new one twice, as GB2312 URL-encoded query parameters
        /// on a GET with the session cookie. True means only that the server answered; the page in
        /// result must be read to know whether the change took effect. On an exception, result
        /// holds the exception message instead.
        /// </summary>
        public static bool ChangeUserPWD_rzh(string url, string oldpwd, string newpwd, string renewpwd, int useproxy, string proxyparam, out string result)
        {
            try
            {
                string postxml;
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                postxml = "password=" + HttpUtility.UrlEncode(oldpwd, myEnc) + "&newpassword1=" + HttpUtility.UrlEncode(newpwd, myEnc) + "&newpassword2=" + HttpUtility.UrlEncode(renewpwd, myEnc);
                byte[] postBuffer = Encoding.ASCII.GetBytes(postxml);
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/picp/PIUserAction.do?method=updatepassword&" + postxml);
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    webrequest.Proxy = myProxy;
                }
                webrequest.Timeout = 68000;

                // The whole header collection is replaced before Cookie is added, so the request
                // carries only that custom header.
                webrequest.Headers = new WebHeaderCollection(); //重置request的contentType的headers
                webrequest.Headers.Add("Cookie", Cookie);
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                try
                {
                    System.IO.Stream Stream = webresponse.GetResponseStream();
                    System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                    result = Reader.ReadToEnd();
                    Stream.Close();
                    return true;
                }
                finally
                {
                    if (webresponse != null) webresponse.Dispose();
                }
            }
            catch (Exception e)
            {
                result = e.Message;
                return false;
            }

        }
        /// <summary>
        /// Downloads from url with the session cookie into the shared webimage buffer, starting at
        /// index 0, and leaves the byte count in webimagelen. True is returned even for an empty
        /// body. A read error returns false, with webimagelen holding the bytes received so far.
        /// </summary>
        public static bool GetPic_rzh(string url, string picfilename, int useproxy, string proxyparam)
        {
            // Reset first, so a failed request leaves the buffer marked empty.
            webimagelen = 0;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    request.Proxy = myProxy;
                }
                request.Timeout = 68000;
                request.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    try
                    {
                        System.IO.Stream stream = response.GetResponseStream();
                        while (true)
                        {
                            // Each read asks for up to 20480 bytes at the current end of the data,
                            // with a 200 ms pause after every chunk received. For example, if the
                            // stream delivers full chunks, a 30000-byte photo arrives as 20480
                            // bytes and then 9520 bytes.
                            int retlen = stream.Read(webimage, webimagelen, 20480);
                            if (retlen > 0)
                            {
                                webimagelen += retlen;
                                // The cap is checked after adding, so the total may pass 655350 by
                                // up to one chunk before the loop stops.
                                if (webimagelen > 655350)
                                    break;
                                System.Threading.Thread.Sleep(200);
                            }
                            else
                                break;
                        }
                        stream.Close();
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
        /// <summary>
        /// Runs a single check against the rzh back end, using the session from
        /// Common_ValidUser_rzh. An empty name or card number returns true with code 07 and a
        /// prompt, and sends nothing. A page without a parsable result returns false with code 07.
        /// When the code is 00, the photo is downloaded into webimage, converted and saved in the
        /// data folder. Any exception returns false with the exception text in resultname.
        /// </summary>
        public static bool Common_CheckCustomInfo_rzh(string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
        {
            try
            {
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                /////////获得字节数组将其转换  
                webimagelen = 0;
                // A null chkname throws here and ends in the outer catch, which returns false.
                byte[] unicodeBytes = unicode.GetBytes(chkname);
                // The name is converted to code page 936 bytes so that the server receives the GB
                // encoding. Each byte other than 0x20 is then written as % followed by its
                // uppercase hex with no padding. For example, byte 0xD5 becomes %D5, and a space
                // is dropped rather than encoded.
                byte[] gbBytes = System.Text.Encoding.Convert(unicode, gb, unicodeBytes);
                String chkname_urlstr = "";
                String chkcardno_str = "";
                if (chkname.Length <= 0 || chkcardno.Length <= 0)
                {
                    resultchkcode = "07";
                    resultchkstr = "请输入姓名或身份证号码。";
                    resultname = "";
                    resultno = "";
                    resultpolice = "";
                    htmlresult = "";
                    return true;
                }
                if (chkname.Length > 0)
                {
                    for (int i = 0; i < gbBytes.Length; i++)
                    {
                        if (gbBytes[i] != ' ')
                            chkname_urlstr += string.Format("%{0:X}", gbBytes[i]);
                    }
                }
                // Spaces are removed from the card number only for the query. resultno and the
                // saved file name use chkcardno as passed.
                if (chkcardno.Length > 0)
                {
                    chkcardno_str = "";
                    for (int i = 0; i < chkcardno.Length; i++)
                    {
                        if (chkcardno[i] != ' ')
                            chkcardno_str += chkcardno.Substring(i, 1);
                    }
                }

                String htmlString = "";
                webimagelen = 0;
                // businesscode gets a leading 0, so "1" becomes "01". The trailing empty certname
                // and certno pairs are sent as they are.
                String url1 = "http://" + url + "/picp/SingleInquireAction.do?method=query&businesscode=0" + mybusinesscode + "&certname=" + chkname_urlstr + "&certno=" + chkcardno_str + "&certname=&certno=&certname=&certno=&certname=&certno=&certname=&certno=";
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                byte[] postBuffer = Encoding.ASCII.GetBytes(url1);
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url1);
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    webrequest.Proxy = myProxy;
                }
                webrequest.Timeout = 68000;
                webrequest.Headers = new WebHeaderCollection(); //重置request的contentType的headers
                webrequest.Headers.Add("Cookie", Cookie);
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                try
                {
                    System.IO.Stream Stream = webresponse.GetResponseStream();
                    System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                    htmlString = Reader.ReadToEnd();
                    Stream.Close();
                    resultno = chkcardno;
                    resultname = chkname;
                    resultchkcode = "";
                    resultchkstr = "";
                    resultpolice = "";
                    htmlresult = htmlString;
                    // Parsing walks forward through the page: a "身份证号码" label, then "核对结果" after
                    // it, then the next value=" and the following </div>. The code is the two
                    // characters after value=", which is 7 characters long, and the text starts
                    // four characters after the code. So value="00">match</div> gives code 00 and
                    // text match. Every search must return a positive index, and too few trailing
                    // characters make Substring throw into the outer catch.
                    int startpos = htmlString.IndexOf("身份证号码", 0);
                    if (startpos > 0)
                    {
                        int pos = htmlString.IndexOf("核对结果", startpos);
                        if (pos > 0)
                        {
                            startpos = htmlString.IndexOf("value=\"", pos);
                            if (startpos > 0)
                            {
                                int endpos = htmlString.IndexOf("</div>", startpos);
                                if (endpos > 0)
                                {
                                    resultchkcode = htmlString.Substring(startpos + 7, 2);
                                    resultchkstr = htmlString.Substring(startpos + 7 + 4, endpos - (startpos + 7 + 4));
                                }
                            }
                        }
                    }
                    // When nothing was parsed, the result is treated as a platform timeout: code
                    // 07 and false, while htmlresult still carries the page for inspection.
                    if (resultchkcode.Length == 0 && resultchkstr.Length == 0)
                    {
                        resultchkcode = "07";
                        resultchkstr = "人行转接平台连接超时。";
                        return false;
                    }
                    else
                    {
                        resultpolice = "";
                        // The issuing authority is the text of the first <div align="left"> after
                        // "签发机关". The > search from that div's start finds the tag's own closing
                        // bracket, so the substring begins at the div's content. resultpolice
                        // stays empty when any marker is missing.
                        startpos = htmlString.IndexOf("签发机关", 0);
                        int pos = 0;
                        if (startpos > 0)
                        {
                            pos = htmlString.IndexOf("<div align=\"left\">", startpos);
                            if (pos > 0)
                            {
                                startpos = htmlString.IndexOf(">", pos);
                                if (startpos > 0)
                                {
                                    int endpos = 0;
                                    endpos = htmlString.IndexOf("</div>", startpos);
                                    if (endpos > 0)
                                    {
                                        resultpolice = htmlString.Substring(startpos + 1, endpos - (startpos + 1));
                                    }
                                }
                            }
                        }
                        // Only code 00 fetches a photo. The download reuses the session cookie
                        // from login and fills webimage, and conversion then runs in place on the
                        // same buffer. If conversion returns 0, webimagelen becomes 0 and the file
                        // below is written with no bytes.
                        if (resultchkcode.Equals("00"))
                        {
                            if (GetPic_rzh("http://" + url + "/picp/photoservlet1?Index=0", "\\Flash Disk\\pic1.jpg", useproxy, proxyparam))
                            {
                                webimagelen = YA_JpegToBmp(webimage, webimagelen, webimage);
                                if (System.IO.Directory.Exists(gl_datasavepath + "\\data") == false)
                                    System.IO.Directory.CreateDirectory(gl_datasavepath + "\\data");

                                // The file name comes from chkcardno as passed, so a number that
                                // fails IsPlainFileName is not saved. An existing file is deleted
                                // first, and write errors are ignored without changing the result.
                                if (IsPlainFileName(chkcardno))
                                {
                                    if (System.IO.File.Exists(gl_datasavepath + "\\data\\" + chkcardno + ".jpg") == true)
                                        System.IO.File.Delete(gl_datasavepath + "\\data\\" + chkcardno + ".jpg");
                                    try
                                    {
                                        System.IO.FileStream fs1 = new System.IO.FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
                                        fs1.Write(webimage, 0, webimagelen);
                                        fs1.Close();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        // A parsed result returns true whatever the code, so callers must read
                        // resultchkcode to tell a match from a mismatch.
                        htmlresult = htmlString;
                        return true;
                    }
                }
                finally
                {
                    if (webresponse != null) webresponse.Dispose();
                }
            }
            catch (Exception e)
            {
                // The exception text goes into resultname, not htmlresult, and every other output
                // is emptied.
                resultname = e.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }

        /// <summary>
        /// Uses the same login scheme as the rzh version, against /IDCheck/Login.do. Here the
        /// re-login text anywhere in the page, including at index 0, rejects the login and clears
        /// Cookie. Success needs a Set-Cookie header, whose value becomes the session for the other
        /// zgyh calls. The using blocks dispose the response on every path.
        /// </summary>
        public static bool Common_ValidUser_zgyh(string url, string postuser, string postuser_cn, string postpwd, int useproxy, string proxyparam, out string result)
        {
            try
            {
                result = "";
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                HttpWebRequest Myrequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/IDCheck/Login.do?UserCode=" + postuser + "&Password=" + HttpUtility.UrlEncode(postpwd, myEnc));
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    Myrequest.Proxy = myProxy;
                }
                Myrequest.Timeout = 68000;
                using (HttpWebResponse Response = (HttpWebResponse)Myrequest.GetResponse())
                {
                    using (System.IO.Stream Stream = Response.GetResponseStream())
                    {
                        System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                        result = Reader.ReadToEnd();
                        Stream.Close();
                        if (result.IndexOf("请重新登录") >= 0)
                        {
                            Cookie = "";
                            return false;
                        }
                    }
                    for (int i = 0; i < Response.Headers.Count; i++)
                    {
                        if (Response.Headers.AllKeys[i].Equals("Set-Cookie") == true)
                        {
                            Cookie = Response.Headers.Get(i);
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions fall through to the final return false with result empty.
                result = "";
            }
            return false;
        }
        /// <summary>
        /// Sends a GET to Logout.do with the session cookie. Any readable reply counts as success
        /// and is returned in result.
        /// </summary>
        public static bool Common_Logout_zgyh(string url, string myusername, string mypassword, int useproxy, string proxyparam, out string result)
        {
            try
            {
                result = "";
                Encoding myEnc = Encoding.GetEncoding("GB2312");
                HttpWebRequest Myrequest = (HttpWebRequest)WebRequest.Create("http://" + url + "/IDCheck/Logout.do");
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    Myrequest.Proxy = myProxy;
                }
                Myrequest.Timeout = 68000;
                Myrequest.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse Response = (HttpWebResponse)Myrequest.GetResponse())
                {
                    using (System.IO.Stream Stream = Response.GetResponseStream())
                    {
                        System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, myEnc);
                        result = Reader.ReadToEnd();
                        Stream.Close();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                result = "";
            }
            return false;
        }
        /// <summary>
        /// Outputs are emptied up front, so every early return and the exception path leave them
        /// defined. The check is a single GET whose reply is read as tagged text. False with code
        /// 07 means no CheckResult1 value came back, and true is returned for any code that did.
        /// </summary>
        public static bool Common_CheckCustomInfo_zgyh(string url, string orgcode, string chkcardno, string chkname, string mybusinesscode, string mymsgno, int useproxy, string proxyparam, out string resultname, out string resultno, out string resultpolice, out string resultchkcode, out string resultchkstr, out string htmlresult)
        {
            resultname = "";
            resultno = "";
            resultpolice = "";
            resultchkcode = "";
            resultchkstr = "";
            htmlresult = "";
            try
            {
                webimagelen = 0;
                // An empty name or card number returns true with code 07 and a prompt, and no
                // request is sent. A null value throws, and the catch returns false.
                if (chkname.Length <= 0 || chkcardno.Length <= 0)
                {
                    resultchkcode = "07";
                    resultchkstr = "请输入姓名或身份证号码。";
                    return true;
                }
                // The GB bytes of the name are percent-encoded one byte at a time, as in the rzh
                // check. The card number only loses its spaces, so "12 34" is sent as 1234 in ID1.
                byte[] gbBytes = System.Text.Encoding.GetEncoding(936).GetBytes(chkname);
                String chkname_urlstr = "";
                for (int i = 0; i < gbBytes.Length; i++)
                {
                    if (gbBytes[i] != ' ')
                        chkname_urlstr += string.Format("%{0:X}", gbBytes[i]);
                }
                String url1 = "http://" + url + "/IDCheck/SingleCheck.do?BusinessCode=0" + mybusinesscode + "&MsgNo=" + mymsgno + "&ID1=" + chkcardno.Replace(" ", "") + "&Name1=" + chkname_urlstr;
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url1);
                if (useproxy > 0)
                {
                    WebProxy myProxy = new WebProxy("http://" + proxyparam + "/", true);
                    webrequest.Proxy = myProxy;
                }
                webrequest.Timeout = 68000;
                webrequest.Headers.Add("Cookie", Cookie);
                using (HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse())
                {
                    System.IO.Stream Stream = webresponse.GetResponseStream();
                    System.IO.StreamReader Reader = new System.IO.StreamReader(Stream, Encoding.GetEncoding("GB2312"));
                    htmlresult = Reader.ReadToEnd();
                    Stream.Close();
                }
                resultno = chkcardno;
                resultname = chkname;
                // Tag values are looked up by exact name, so CheckResult1 does not pick up
                // CheckResultDes1.
                resultchkcode = GetTagText_zgyh(htmlresult, "CheckResult1");
                resultchkstr = GetTagText_zgyh(htmlresult, "CheckResultDes1");
                if (resultchkcode.Length == 0)
                {
                    resultchkcode = "07";
                    resultchkstr = "人行转接平台连接超时。";
                    return false;
                }
                resultpolice = GetTagText_zgyh(htmlresult, "IssueOffice1");
                if (resultchkcode.Equals("00"))
                {
                    // Photo1 carries base64 image bytes. An empty tag decodes to zero bytes,
                    // YA_JpegToBmp then returns 0, and nothing is saved. Malformed base64, or a
                    // photo longer than webimage, throws, and the catch returns false and discards
                    // the parsed result.
                    byte[] res_pic = Convert.FromBase64String(GetTagText_zgyh(htmlresult, "Photo1"));
                    Array.Copy(res_pic, webimage, res_pic.Length);
                    webimagelen = YA_JpegToBmp(webimage, res_pic.Length, webimage);
                    // Unlike the rzh check, the file is written only when conversion produced
                    // bytes and the card number is a plain file name. The folder is created on
                    // demand, and write errors are ignored.
                    if (webimagelen > 0 && IsPlainFileName(chkcardno))
                    {
                        if (System.IO.Directory.Exists(gl_datasavepath + "\\data") == false)
                            System.IO.Directory.CreateDirectory(gl_datasavepath + "\\data");
                        try
                        {
                            System.IO.FileStream fs1 = new System.IO.FileStream(gl_datasavepath + "\\data\\" + chkcardno + ".jpg", System.IO.FileMode.Create);
                            fs1.Write(webimage, 0, webimagelen);
                            fs1.Close();
                        }
                        catch
                        {
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                resultname = e.ToString();
                resultno = "";
                resultchkcode = "";
                resultchkstr = "";
                resultpolice = "";
                htmlresult = "";
                return false;
            }
        }
        /// <summary>
        /// Returns the trimmed text between the first &lt;tag&gt; and the first &lt;/tag&gt;, or an
        /// empty string when the opening tag is missing or the closing tag is absent or comes
        /// earlier. The start skips tag.Length + 2 characters for the brackets. For example,
        /// "&lt;A&gt; x &lt;/A&gt;" with tag A gives startpos 0 and endpos 6, then Substring(3, 3)
        /// = " x ", which trims to "x".
        /// </summary>
        private static string GetTagText_zgyh(string xmlstr, string tag)
        {
            int startpos = xmlstr.IndexOf("<" + tag + ">");
            int endpos = xmlstr.IndexOf("</" + tag + ">");
            if (startpos < 0 || endpos < startpos) return "";
            return xmlstr.Substring(startpos + tag.Length + 2, endpos - startpos - tag.Length - 2).Trim();
        }

    }
}
