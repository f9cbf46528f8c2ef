// Stand-in for the identity check centres (see Center.cs): the HTTP side. One listener serves, by
// path, every HTTP family of CommonInterface (/picp, /picpBase, /id, /webApp, /icp + /xlib, /PBCHK,
// /PIVS, /cicsweb, /IDCheck), the SOAP service /CIDAuthWebService/Service.asmx (http://tempuri.org/) and the
// upstream /idquery/ site of the web service's Service. Pages are GB2312 (GBK) as their callers read them; the
// session is the cookie JSESSIONID that a login sets with one Set-Cookie header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace CenterStandIn
{
    public class Request
    {
        public string Method, Path, Cookie;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Query, Form;
        public byte[] Body;

        /// <summary>A parameter from the query or the form body (GBK %XX decoded); "" when absent.</summary>
        public string this[string key]
        {
            get
            {
                string v;
                return Query.TryGetValue(key, out v) || Form.TryGetValue(key, out v) ? v : "";
            }
        }
    }

    public class Response
    {
        public int Status = 200;
        public string Type = "text/html; charset=GB2312", SetCookie, Location;
        public byte[] Body = new byte[0];
    }

    public partial class Server
    {
        void ServeHttp(Socket sock)
        {
            using (NetworkStream ns = new NetworkStream(sock, false))
            {
                ns.ReadTimeout = 30000;
                BufferedStream bs = new BufferedStream(ns);
                Request r = new Request();
                string line = ReadLine(bs);
                string[] first = line.Split(' ');
                if (first.Length < 2) return;
                r.Method = first[0];
                while ((line = ReadLine(bs)).Length > 0)
                {
                    int c = line.IndexOf(':');
                    if (c > 0) r.Headers[line.Substring(0, c).Trim()] = line.Substring(c + 1).Trim();
                }
                string v;
                if (r.Headers.TryGetValue("Expect", out v) && v.ToLowerInvariant().Contains("100-continue"))
                    ns.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
                MemoryStream body = new MemoryStream();
                if (r.Headers.TryGetValue("Transfer-Encoding", out v) && v.ToLowerInvariant().Contains("chunked"))
                {
                    int n;
                    while ((n = Convert.ToInt32(ReadLine(bs).Split(';')[0].Trim(), 16)) > 0)
                    {
                        Copy(bs, body, n);
                        ReadLine(bs);
                    }
                }
                else if (r.Headers.TryGetValue("Content-Length", out v))
                    Copy(bs, body, int.Parse(v));
                r.Body = body.ToArray();
                string target = first[1];
                int q = target.IndexOf('?');
                r.Path = q < 0 ? target : target.Substring(0, q);
                r.Query = Params(q < 0 ? "" : target.Substring(q + 1));
                r.Form = r.Headers.TryGetValue("Content-Type", out v) && v.Contains("xml") ? Params("") : Params(Encoding.ASCII.GetString(r.Body));
                r.Headers.TryGetValue("Cookie", out r.Cookie);

                Response resp = Handle(r);
                StringBuilder h = new StringBuilder();
                h.Append("HTTP/1.1 " + resp.Status + " " + (resp.Status == 200 ? "OK" : resp.Status == 302 ? "Found" : resp.Status == 404 ? "Not Found" : "Error") + "\r\n");
                h.Append("Content-Type: " + resp.Type + "\r\nContent-Length: " + resp.Body.Length + "\r\n");
                if (resp.SetCookie != null) h.Append("Set-Cookie: " + resp.SetCookie + "\r\n");
                if (resp.Location != null) h.Append("Location: " + resp.Location + "\r\n");
                h.Append("Connection: close\r\n\r\n");
                byte[] hb = Encoding.ASCII.GetBytes(h.ToString());
                ns.Write(hb, 0, hb.Length);
                ns.Write(resp.Body, 0, resp.Body.Length);
                ns.Flush();
                sock.Shutdown(SocketShutdown.Send);
            }
        }

        static string ReadLine(Stream s)
        {
            MemoryStream m = new MemoryStream();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') m.WriteByte((byte)b);
            return Encoding.ASCII.GetString(m.ToArray());
        }

        static void Copy(Stream from, Stream to, int n)
        {
            byte[] buf = new byte[8192];
            while (n > 0)
            {
                int r = from.Read(buf, 0, Math.Min(n, buf.Length));
                if (r <= 0) break;
                to.Write(buf, 0, r);
                n -= r;
            }
        }

        /// <summary>Name=value pairs; %XX bytes and '+' decoded, the bytes read as GBK; the first of a repeated name wins.</summary>
        public static Dictionary<string, string> Params(string s)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string part in s.Split('&'))
            {
                if (part.Length == 0) continue;
                int e = part.IndexOf('=');
                string k = Unescape(e < 0 ? part : part.Substring(0, e)), v = e < 0 ? "" : Unescape(part.Substring(e + 1));
                if (!d.ContainsKey(k)) d[k] = v;
            }
            return d;
        }

        static string Unescape(string s)
        {
            List<byte> b = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    b.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else if (s[i] == '%' && i + 1 < s.Length && Uri.IsHexDigit(s[i + 1]))
                {
                    b.Add(Convert.ToByte(s.Substring(i + 1, 1), 16));   // "%{0:X}" writes bytes below 0x10 with one digit
                    i += 1;
                }
                else if (s[i] == '+') b.Add((byte)' ');
                else b.AddRange(Gbk.GetBytes(s[i].ToString()));
            }
            return Gbk.GetString(b.ToArray());
        }

        static Response Page(string html, Session cookieOf = null, string cookiePath = "/")
        {
            return new Response { Body = Gbk.GetBytes(html), SetCookie = cookieOf == null ? null : "JSESSIONID=" + cookieOf.Id + "; Path=" + cookiePath };
        }

        static Response Jpeg(byte[] b)
        {
            return b == null ? new Response { Status = 404, Body = Gbk.GetBytes("<html><body>404</body></html>") } : new Response { Type = "image/jpeg", Body = b };
        }

        /// <summary>The photo of a person whose check in this session gave 00, else null.</summary>
        byte[] SessionPhoto(Session s, string id)
        {
            Person p;
            id = (id ?? "").ToUpperInvariant();
            if (s == null || s.User == null || !People.TryGetValue(id, out p) || p.Photo == null) return null;
            lock (s) if (!s.Photos.Contains(id)) return null;
            return Photo(p);
        }

        /// <summary>Each character as an HTML entity &amp;#N; (the form the /webApp, /cicsweb and /icp parsers decode).</summary>
        static string Ent(string s)
        {
            return string.Concat((s ?? "").Select(c => "&#" + (int)c + ";"));
        }

        Response Handle(Request r)
        {
            Session s = FindSession(r.Cookie);
            string p = r.Path;
            if (p.StartsWith("/picp/") || p.StartsWith("/picpBase/")) return Picp(r, s, p.StartsWith("/picpBase/"));
            if (p.StartsWith("/id/")) return Id(r, s);
            if (p.StartsWith("/webApp/")) return WebApp(r, s);
            if (p.StartsWith("/icp/") || p.StartsWith("/xlib/res/")) return Icp(r, s);
            if (p.StartsWith("/PBCHK/")) return Pbchk(r, s);
            if (p.StartsWith("/PIVS/")) return Pivs(r, s);
            if (p.StartsWith("/cicsweb/")) return Cicsweb(r, s);
            if (p.StartsWith("/IDCheck/")) return IdCheck(r, s);
            if (p.StartsWith("/CIDAuthWebService/Service.asmx")) return Soap(r);
            if (p.StartsWith("/idquery/")) return IdQuery(r, s);
            return Jpeg(null);
        }

        // ---- /picp (interface 0) and /picpBase (interface 3): login, logout, change password, check, photo ----
        Response Picp(Request r, Session s, bool jd)
        {
            string a = r.Path.Substring(r.Path.IndexOf('/', 1) + 1) + "?" + r["method"];
            switch (a)
            {
                case "SecurityAction.do?login":
                    if (!Login(r["piUsersDto.usercode"], r["piUsersDto.password"]))
                        return Page("<html><body>用户名或密码错误，请重新登录</body></html>");
                    return Page("<html><body>" + r["piUsersDto.usercode"] + " 登录成功</body></html>", NewSession(r["piUsersDto.usercode"]));
                case "SecurityAction.do?logout":
                    EndSession(s);
                    return Page("<html><body>已退出</body></html>");
                case "PIUserAction.do?updatepassword":
                    bool ok = s != null && s.User != null && Login(s.User, r["password"]) && r["newpassword1"].Length > 0 && r["newpassword1"] == r["newpassword2"];
                    if (ok) lock (Users) Users[s.User][0] = r["newpassword1"];
                    return Page("<html><body>" + (ok ? "密码修改成功" : "密码修改失败") + "</body></html>");
                case "SingleInquireAction.do?query":
                    Person person;
                    string code = SessionCheck(s, r["certno"], r["certname"], out person), office = Office(code, person);
                    if (jd)
                        return Page("<html><body><table><tr><td class=\"text_title\">姓名</td><td class=\"text_list\">" + r["certname"] + "</td></tr>"
                            + "<tr><td class=\"text_title\">身份证号码</td><td class=\"text_list\">" + r["certno"] + "</td></tr>"
                            + "<tr><td class=\"text_title\">核对结果</td><td class=\"text_list\"><input type=\"text\" value=\"" + code + "\"/>" + Text(code) + "</td></tr>"
                            + "<tr><td class=\"text_title\">签发机关</td><td class=\"text_list\">" + office + "</td></tr></table></body></html>");
                    return Page("<html><body><table><tr><td><div align=\"left\">姓名</div></td><td><div align=\"left\">" + r["certname"] + "</div></td></tr>"
                        + "<tr><td><div align=\"left\">身份证号码</div></td><td><div align=\"left\">" + r["certno"] + "</div></td></tr>"
                        + "<tr><td><div align=\"left\">核对结果</div></td><td><div align=\"left\"><input type=\"hidden\" value=\"" + code + "\">" + Text(code) + "</div></td></tr>"
                        + "<tr><td><div align=\"left\">签发机关</div></td><td><div align=\"left\">" + office + "</div></td></tr></table></body></html>");
            }
            if (r.Path.EndsWith("/photoservlet1") && s != null)
            {
                int i;
                lock (s) return Jpeg(int.TryParse(r["Index"], out i) && i >= 0 && i < s.Slots.Count ? SessionPhoto(s, s.Slots[i]) : null);
            }
            return Jpeg(null);
        }

        // ---- /id (interface 4): login, check (result text, office, photo file name), photo ----
        Response Id(Request r, Session s)
        {
            if (r.Path == "/id/aas/auth.action")
                return Login(r["userCode"], r["password"]) ? Page("<html><head><title>身份核查</title></head><body>登录成功</body></html>", NewSession(r["userCode"]))
                    : Page("<html><head><title>信息提示</title></head><body>用户名或密码错误</body></html>");
            if (r.Path == "/id/servlet/SingleRequestQuery")
            {
                Person p;
                string code = SessionCheck(s, r["ID1"], r["Name1"], out p);
                return Page("<?xml version=\"1.0\" encoding=\"GBK\"?><CFX><MSG><CheckResult1>" + Text(code) + "</CheckResult1><IssueOffice1>" + Office(code, p)
                    + "</IssueOffice1><Photo1>" + (code == "00" ? p.Id + ".jpg" : "") + "</Photo1></MSG></CFX>");
            }
            if (r.Path.StartsWith("/id/photos/"))
                return Jpeg(SessionPhoto(s, Path.GetFileNameWithoutExtension(r.Path)));
            return Jpeg(null);
        }

        // ---- /IDCheck (interface 14): login, logout, check answered in tags with the photo in base64 ----
        Response IdCheck(Request r, Session s)
        {
            if (r.Path == "/IDCheck/Login.do")
                return Login(r["UserCode"], r["Password"]) ? Page("<html><body>登录成功</body></html>", NewSession(r["UserCode"]))
                    : Page("<html><body>用户名或密码错误，请重新登录</body></html>");
            if (r.Path == "/IDCheck/Logout.do")
            {
                EndSession(s);
                return Page("<html><body>已退出</body></html>");
            }
            if (r.Path != "/IDCheck/SingleCheck.do") return Jpeg(null);
            Person p;
            string code = SessionCheck(s, r["ID1"], r["Name1"], out p);
            return Page("<?xml version=\"1.0\" encoding=\"GBK\"?><Result><CheckResult1>" + code + "</CheckResult1><CheckResultDes1>" + Text(code)
                + "</CheckResultDes1><IssueOffice1>" + Office(code, p) + "</IssueOffice1><Photo1>" + (code == "00" ? Convert.ToBase64String(Photo(p)) : "") + "</Photo1></Result>");
        }

        // ---- /webApp (interface 5): dataengine XML commands, result page with <New> fields, photo ----
        Response WebApp(Request r, Session s)
        {
            const string ok = "<?xml version=\"1.0\" encoding=\"GB2312\"?><Response><Message type=\"0\">Operation successfully</Message></Response>";
            if (r.Path == "/webApp/servlet/dataengine")
            {
                string xml = Encoding.UTF8.GetString(r.Body);
                Func<string, string> input = id => System.Net.WebUtility.HtmlDecode(Regex.Match(xml, "<Input id=\"" + id + "\" value=\"([^\"]*)\"").Groups[1].Value);
                string action = Regex.Match(xml, "action=\"(\\w+)\"").Groups[1].Value;
                if (action == "logonCheck" && Login(input("Editor_usercode"), input("Editor_pwd")))
                    return Page(ok, NewSession(input("Editor_usercode")));
                if (action == "logout")
                {
                    EndSession(s);
                    return Page(ok);
                }
                if (action == "ToSingleCheck" && s != null && s.User != null)
                    return Page(ok);
                return Page("<?xml version=\"1.0\" encoding=\"GB2312\"?><Response><Message type=\"1\">" + (action == "logonCheck" ? "用户名或密码错误" : "会话无效，请重新登录") + "</Message></Response>");
            }
            if (r.Path == "/webApp/jsp/business/singlecheckresult.jsp")
            {
                Person p;
                string code = SessionCheck(s, r["orid"], r["oriname"], out p);
                return Page("<html><body><Records><Record><New>" + r["orid"] + "," + r["oriname"] + "," + r["biztype"] + "," + r["bizno"] + "," + code + ","
                    + Office(code, p) + ",,," + (code == "00" ? p.Id : "") + ",</New></Record></Records></body></html>");
            }
            if (r.Path == "/webApp/servlet/showimage")
                return Jpeg(SessionPhoto(s, r["photoid"]));
            return Jpeg(null);
        }

        // ---- /icp (interface 10): login page, login form, logout; a check on any other .event with the
        // ID number in ZHJHAO and the name in KEHUXM.
        Response Icp(Request r, Session s)
        {
            if (r.Path.StartsWith("/xlib/res/"))
                return Jpeg(SessionPhoto(s, Path.GetFileNameWithoutExtension(r.Path)));
            const string login = "<html><body><form action=\"login_do.event\" method=\"post\">柜员代号<input name=\"GUIYDH\">交易密码<input name=\"JIOYMM\" type=\"password\"><input type=\"submit\" name=\"login\" value=\"签到\"></form>";
            if (r.Path == "/icp/login_do.event" && r.Method == "GET")
                return Page(login + "</body></html>", NewSession(null));
            if (r.Path == "/icp/login_do.event")
            {
                if (s == null || !Login(r["GUIYDH"], r["JIOYMM"]))
                    return Page(login + "柜员代号或交易密码错误</body></html>");
                s.User = r["GUIYDH"];
                return Page("<html><frameset rows=\"80,*\"><frame src=\"maintop.event\"><frameset cols=\"200,*\"><frame src=\"maintree.event\"><frame src=\"mainview.event\"></frameset></frameset></html>");
            }
            if (r.Path == "/icp/logout.event")
            {
                EndSession(s);
                return Page("<html><body>已签退</body></html>");
            }
            string id = r["ZHJHAO"], name = r["KEHUXM"];
            Person p;
            string code = SessionCheck(s, id, name, out p);
            bool match = code == "00" || code == "01";
            return Page("<html><body><TABLE><TR><TD>" + id + "</TD><TD>" + Ent(name) + "</TD><TD>" + (match ? Ent(p.Sex == "1" ? "男" : "女") + "</TD><TD>" + p.Nation + "</TD><TD>"
                + p.Birth + "</TD><TD>" + Ent(p.Address) + "</TD><TD>" + p.Start + "-" + Ent(p.End) + "</TD><TD>" + Ent(p.Office) : "</TD><TD></TD><TD></TD><TD></TD><TD></TD><TD>")
                + "</TD></TR><TR><TD id=\"HEDUJG\">" + code + "</TD><TD id=\"HEDUZW\">" + Ent(Text(code)) + "</TD>" + (code == "00" ? "<TD id=\"userid\">" + p.Id + "</TD>" : "")
                + "</TR></TABLE></body></html>");
        }

        // ---- /PBCHK (interface 12): session page, login (302 / forcelogin.jsp), forced login, check, photo ----
        Response Pbchk(Request r, Session s)
        {
            switch (r.Path)
            {
                case "/PBCHK/UserLoginServlet":
                case "/PBCHK/UserForceLoginServlet":
                    if (s == null || !Login(r["username"], r["password"]))
                        return Page("<html><body>用户名或密码错误</body></html>");
                    bool force = r.Path.EndsWith("ForceLoginServlet");
                    if (EndOtherSessions(r["username"], s, force) && !force)
                        return Page("<html><body>该用户已在别处登录<script>window.location='forcelogin.jsp';</script></body></html>");
                    s.User = r["username"];
                    return new Response { Status = 302, Location = "/PBCHK/main.jsp" };
                case "/PBCHK/SglChk":
                    Person p;
                    string code = SessionCheck(s, r["id0"], r["name0"], out p);
                    return Page("<html><body><form><input type=\"hidden\" id=\"checkResultCode0\" value=\"" + code + "\">"
                        + "<input type=\"text\" id=\"checkResult0\" value=\"" + Text(code) + "\"><input type=\"text\" id=\"issueOffice0\" value=\"" + Office(code, p) + "\">"
                        + (code == "00" ? "<img src=\"/PBCHK/PicServlet?id=" + p.Id + "\">" : "") + "</form></body></html>");
                case "/PBCHK/PicServlet":
                    return Jpeg(SessionPhoto(s, r["id"]));
            }
            return Page("<html><body><form action=\"UserLoginServlet\" method=\"post\">用户名<input name=\"username\">密码<input name=\"password\"></form></body></html>", NewSession(null));
        }

        // ---- /PIVS (interface 11): session page, login, logout, check (the office right after its label), photo ----
        Response Pivs(Request r, Session s)
        {
            switch (r.Path)
            {
                case "/PIVS/Login.do":
                    if (s == null || !Login(r["userId"], r["password"]))
                        return Page("<html><body>登录失败：用户名或密码错误</body></html>");
                    s.User = r["userId"];
                    return Page("<html><body>" + s.User + "，欢迎你！</body></html>");
                case "/PIVS/LogOut.do":
                    EndSession(s);
                    return Page("<html><body>已退出</body></html>");
                case "/PIVS/SingleCheck.do":
                    Person p;
                    string code = SessionCheck(s, r["id1"], r["name1"], out p);
                    return Page("<html><head><title>单笔核查</title></head><body><h3>单笔核查</h3><table><tr><td>姓名&nbsp;" + r["name1"] + "</td><td>身份证号&nbsp;" + r["id1"] + "</td></tr>"
                        + "<tr><td><input type=\"hidden\" name=\"checkResult\" value=\"" + code + "\"><input type=\"text\" name=\"checkResultDes\" value=\"" + Text(code) + "\"></td>"
                        + "<td>签发机关" + Office(code, p) + "</td></tr></table></body></html>");
                case "/PIVS/PhotoTract.do":
                    return Jpeg(SessionPhoto(s, r["id"]));
            }
            return Page("<html><body><form action=\"Login.do\">用户名<input name=\"userId\">密码<input name=\"password\"></form></body></html>", NewSession(null));
        }

        // ---- /cicsweb (interface 16): the check form posted with the session's _flowExecutionKey;
        // logout.jsf ends the session; any other request is the login with username/password: it logs
        // the cookie's session in (or a new one); its page carries the session's _flowExecutionKey and
        // javax.faces.ViewState as hidden inputs.
        Response Cicsweb(Request r, Session s)
        {
            if (r.Path == "/cicsweb/jsp/cics/checkbusiness/SingleCheckBusiness.jsf")
            {
                Person p;
                bool flow = s != null && s.User != null && r["_flowExecutionKey"] == s.FlowKey;
                string code = SessionCheck(flow ? s : null, r["singleCheckBusinessForm:id"], r["singleCheckBusinessForm:name"], out p);
                return Page("<html><body><table><tr><td valign=\"middle\">" + Ent("核对结果") + "</td><td valign=\"middle\">" + Ent(Text(code)) + "</td></tr>"
                    + "<tr><td valign=\"middle\">" + Ent("签发机关") + "</td><td valign=\"middle\">" + Ent(Office(code, p)) + "</td></tr></table>"
                    + (code == "00" ? "<input type=\"hidden\" id=\"picValue\" name=\"picValue\" value=\"" + Convert.ToBase64String(Photo(p)) + "\">" : "") + "</body></html>");
            }
            if (r.Path == "/cicsweb/logout.jsf")
            {
                EndSession(s);
                return Page("<html><body>已退出</body></html>");
            }
            if (!Login(r["username"], r["password"]))
                return Page("<html><body>登录失败：用户名或密码错误</body></html>");
            if (s == null) s = NewSession(null);
            s.User = r["username"];
            s.FlowKey = "e1s" + s.Id.Substring(0, 8);
            s.ViewState = "j_id" + s.Id.Substring(8, 8);
            return Page("<html><body><form id=\"singleCheckBusinessForm\" method=\"post\" action=\"/cicsweb/jsp/cics/checkbusiness/SingleCheckBusiness.jsf\">"
                + s.User + "，欢迎你<input type=\"hidden\" name=\"_flowExecutionKey\" value=\"" + s.FlowKey + "\">"
                + "<input type=\"hidden\" name=\"javax.faces.ViewState\" id=\"javax.faces.ViewState\" value=\"" + s.ViewState + "\"></form></body></html>", s, "/cicsweb");
        }

        // ---- SOAP 1.1 at /CIDAuthWebService/Service.asmx, namespace http://tempuri.org/:
        // RemoteLogin(user, ..) and RemoteExit(user) -> bool; SignleCheck(cardno, name, user, ...) ->
        // <Result><hcjg>text</hcjg><qfjg>office + 4 characters</qfjg><pic>base64</pic></Result>, <pic> only for 00.
        // Arguments are taken by position. SignleCheck needs a user logged in with RemoteLogin.
        Response Soap(Request r)
        {
            XmlDocument doc = new XmlDocument();
            const string env = "http://schemas.xmlsoap.org/soap/envelope/";
            string op = "", result;
            try
            {
                doc.LoadXml(Encoding.UTF8.GetString(r.Body).TrimStart('\uFEFF'));
                XmlElement call = doc.DocumentElement.ChildNodes.OfType<XmlElement>().First(e => e.LocalName == "Body").ChildNodes.OfType<XmlElement>().First();
                op = call.LocalName;
                string[] a = call.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText).Concat(new[] { "", "", "" }).ToArray();
                if (op == "RemoteLogin")
                {
                    bool known;
                    lock (Users) known = Users.ContainsKey(a[0]);
                    lock (soapUsers) if (known) soapUsers.Add(a[0]);
                    result = known ? "true" : "false";
                }
                else if (op == "RemoteExit")
                    lock (soapUsers) result = soapUsers.Remove(a[0]) ? "true" : "false";
                else if (op == "SignleCheck")
                {
                    bool on;
                    lock (soapUsers) on = soapUsers.Contains(a[2]);
                    Person p;
                    string code = Check(a[0], a[1], on, out p);
                    result = "<Result><hcjg>" + Text(code) + "</hcjg><qfjg>" + Office(code, p) + (a[0].Trim() + "0000").Substring(0, 4) + "</qfjg>"
                        + (code == "00" ? "<pic>" + Convert.ToBase64String(Photo(p)) + "</pic>" : "") + "</Result>";
                }
                else throw new Exception("unknown operation " + op);
            }
            catch (Exception e)
            {
                return new Response { Status = 500, Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\""
                    + env + "\"><soap:Body><soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + System.Security.SecurityElement.Escape(e.Message) + "</faultstring></soap:Fault></soap:Body></soap:Envelope>") };
            }
            return new Response { Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + env + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><"
                + op + "Response xmlns=\"http://tempuri.org/\"><" + op + "Result>" + result + "</" + op + "Result></" + op + "Response></soap:Body></soap:Envelope>") };
        }

        // ---- /idquery (CIDAuthWebService's upstream): session page, login by branch code (an org code of a centre
        // user), check page with the labels 核查结果 .. src= .. 姓名 .. 签发机关 .. 身份证号码, photo ----
        Response IdQuery(Request r, Session s)
        {
            switch (r.Path)
            {
                case "/idquery/LoginAction.do":
                    bool branch;
                    lock (Users) branch = Users.Values.Any(u => u[1] == r["BranchCode"]);
                    if (s == null || !branch)
                        return Page("<html><head><title>错误提示</title></head><body>错误提示：网点代码无效或会话已失效</body></html>");
                    lock (Users) s.User = Users.First(u => u.Value[1] == r["BranchCode"]).Key;
                    return Page("<html><body>网点 " + r["BranchCode"] + " 登录成功</body></html>");
                case "/idquery/TuxSingleCheckAction.do":
                    Person p;
                    string code = SessionCheck(s, r["ID1"], r["Name1"], out p);
                    return Page("<html><head><title>单笔核查</title></head><body><table><tr><td>核查结果</td><td>\n" + Text(code) + "</td></tr>"
                        + "<tr><td>照片</td><td><img src=" + (p != null ? p.Id : r["ID1"]) + ".jpg width=102 height=126></td></tr>"
                        + "<tr><td>姓名</td><td>" + r["Name1"] + "<input type=hidden name=Name1 value=" + r["Name1"] + "></td></tr>"
                        + "<tr><td>签发机关</td><td>" + Office(code, p) + "</td></tr>"
                        + "<tr><td>身份证号码</td><td>" + r["ID1"] + "<input type=hidden name=ID1 value=" + r["ID1"] + "></td></tr></table></body></html>");
            }
            if (r.Path.StartsWith("/idquery/idimage/"))
                return Jpeg(SessionPhoto(s, Path.GetFileNameWithoutExtension(r.Path)));
            return Page("<html><body>身份信息核查</body></html>", NewSession(null), "/idquery");
        }
    }
}
