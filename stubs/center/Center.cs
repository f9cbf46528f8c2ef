// Stand-in for the identity check centres that CommonInterface talks to and for the upstream
// /idquery/ site of the web service's Service. It answers every protocol those callers speak, computing each
// answer from the request and the people and users in center-data/center.txt:
//   number and name match with a photo 00, without a photo 01, number with another name 02,
//   unknown number 03, empty name or number 05, unknown user or bad session 06.
// This file: the data, the check rule, sessions, start-up and the raw TCP protocols
// (interface 1 jdif, interface 2 fjnxif, the '|' protocol of interface 7). Http.cs: everything on HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CenterStandIn
{
    public class Person
    {
        public string Id, Name, Sex, Nation, Birth, Address, Office, Start, End, Photo;
    }

    public class Session
    {
        public string Id, User, FlowKey, ViewState;
        public List<string> Slots = new List<string>();         // ids with a photo from the last check, by slot
        public HashSet<string> Photos = new HashSet<string>();  // ids whose photo this session may fetch
    }

    public partial class Server
    {
        public static readonly Encoding Gbk = Encoding.GetEncoding(936);
        public static readonly string[] Texts = {
            "公民身份号码与姓名一致，且存在照片", "公民身份号码与姓名一致，但不存在照片", "公民身份号码存在，但与姓名不匹配",
            "公民身份号码不存在", "其他错误", "输入的参数错误", "认证码错误" };

        public readonly Dictionary<string, Person> People = new Dictionary<string, Person>();
        public readonly Dictionary<string, string[]> Users = new Dictionary<string, string[]>(); // code -> password, org
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly HashSet<string> soapUsers = new HashSet<string>();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly Random rnd = new Random();
        public readonly string DataDir;
        public int HttpPort, Tcp1Port, Tcp2Port, Tcp7Port;

        public Server(string dataFile)
        {
            DataDir = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            foreach (string line in File.ReadAllLines(dataFile, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f[0] == "P" && f.Length >= 11)
                    People[f[1].ToUpperInvariant()] = new Person { Id = f[1].ToUpperInvariant(), Name = f[2], Sex = f[3], Nation = f[4], Birth = f[5],
                        Address = f[6], Office = f[7], Start = f[8], End = f[9], Photo = f[10] == "-" || f[10] == "" ? null : f[10] };
                else if (f[0] == "U" && f.Length >= 4)
                    Users[f[1]] = new[] { f[2], f[3] };
            }
        }

        public static string DefaultData()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "center-data", "center.txt");
        }

        public static void Main(string[] args)
        {
            int http = 8080, tcp1 = 8088, tcp2 = 9020, tcp7 = 10054;
            string data = DefaultData();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--tcp1": tcp1 = int.Parse(args[i + 1]); break;
                    case "--tcp2": tcp2 = int.Parse(args[i + 1]); break;
                    case "--tcp7": tcp7 = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: center.exe [--http PORT] [--tcp1 PORT] [--tcp2 PORT] [--tcp7 PORT] [--data FILE]"); return;
                }
            }
            Server s = new Server(data);
            s.Start(http, tcp1, tcp2, tcp7);
            Console.WriteLine("center: http=" + s.HttpPort + " tcp1=" + s.Tcp1Port + " tcp2=" + s.Tcp2Port + " tcp7=" + s.Tcp7Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1 (port 0 = any free port; the chosen ports are in the *Port fields).</summary>
        public void Start(int http, int tcp1, int tcp2, int tcp7)
        {
            HttpPort = Listen(http, ServeHttp);
            Tcp1Port = Listen(tcp1, ServeJdif);
            Tcp2Port = Listen(tcp2, ServeFjnxif);
            Tcp7Port = Listen(tcp7, ServePipe);
        }

        public void Stop()
        {
            lock (listeners)
            {
                foreach (TcpListener l in listeners) l.Stop();
                listeners.Clear();
            }
        }

        int Listen(int port, Action<Socket> serve)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            lock (listeners) listeners.Add(l);
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    Socket s;
                    try { s = l.AcceptSocket(); }
                    catch { return; }
                    new Thread(() =>
                    {
                        try { serve(s); }
                        catch (Exception e) { Console.Error.WriteLine("center: " + e.Message); }
                        finally { try { s.Close(); } catch { } }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true };
            t.Start();
            return ((IPEndPoint)l.LocalEndpoint).Port;
        }

        // ---------------- the check rule ----------------
        public string Check(string id, string name, bool authorised, out Person p)
        {
            p = null;
            if (!authorised) return "06";
            id = (id ?? "").Replace(" ", "").Trim().ToUpperInvariant();
            name = (name ?? "").Replace(" ", "").Trim();
            if (id.Length == 0 || name.Length == 0) return "05";
            if (!People.TryGetValue(id, out p)) return "03";
            if (p.Name != name) return "02";
            return p.Photo != null ? "00" : "01";
        }

        public static string Text(string code)
        {
            return Texts[int.Parse(code)];
        }

        /// <summary>The issuing office as the centres give it: only when number and name match.</summary>
        public static string Office(string code, Person p)
        {
            return code == "00" || code == "01" ? p.Office : "";
        }

        public byte[] Photo(Person p)
        {
            return File.ReadAllBytes(Path.Combine(DataDir, p.Photo));
        }

        public bool Login(string user, string pwd)
        {
            string[] u;
            lock (Users) return user != null && Users.TryGetValue(user, out u) && u[0] == pwd;
        }

        // ---------------- sessions (cookie JSESSIONID, 64 hex digits) ----------------
        public Session NewSession(string user)
        {
            lock (sessions)
            {
                byte[] b = new byte[32];
                rnd.NextBytes(b);
                Session s = new Session { Id = string.Concat(b.Select(x => x.ToString("x2"))), User = user };
                sessions[s.Id] = s;
                return s;
            }
        }

        public Session FindSession(string cookie)
        {
            Match m = Regex.Match(cookie ?? "", "JSESSIONID=([0-9a-f]+)");
            Session s;
            lock (sessions) return m.Success && sessions.TryGetValue(m.Groups[1].Value, out s) ? s : null;
        }

        public void EndSession(Session s)
        {
            if (s != null) lock (sessions) sessions.Remove(s.Id);
        }

        /// <summary>Ends every other session of the user; true if there was one.</summary>
        public bool EndOtherSessions(string user, Session keep, bool end)
        {
            lock (sessions)
            {
                List<string> others = sessions.Values.Where(x => x.User == user && x != keep).Select(x => x.Id).ToList();
                if (end) foreach (string k in others) sessions.Remove(k);
                return others.Count > 0;
            }
        }

        /// <summary>A check inside an HTTP session: needs a logged-in session, records the photo it may fetch.</summary>
        public string SessionCheck(Session s, string id, string name, out Person p)
        {
            string code = Check(id, name, s != null && s.User != null, out p);
            if (s != null)
                lock (s)
                {
                    s.Slots = new List<string> { code == "00" ? p.Id : null };
                    if (code == "00") s.Photos.Add(p.Id);
                }
            return code;
        }

        // ---------------- raw TCP ----------------
        static byte[] ReadSome(Socket s, Func<byte[], int, bool> done)
        {
            s.ReceiveTimeout = 15000;
            byte[] buf = new byte[8192];
            int n = 0;
            while (!done(buf, n))
            {
                if (n == buf.Length) Array.Resize(ref buf, n * 2);
                int r = s.Receive(buf, n, buf.Length - n, SocketFlags.None);
                if (r <= 0) break;
                n += r;
            }
            Array.Resize(ref buf, n);
            return buf;
        }

        static void Send(Socket s, byte[] data)
        {
            s.Send(data);
            s.Shutdown(SocketShutdown.Send);
        }

        // Interface 1 (jdif): 54 bytes in ("00010"+business code, GBK name in 6..35, id in 36..53, space
        // padded); 104 bytes out ("0002", code, GBK office in 6..55, spaces), then the base64 photo for 00,
        // as it comes over a slow line: in pieces of 512 bytes, 300 ms apart.
        void ServeJdif(Socket s)
        {
            byte[] req = ReadSome(s, (b, n) => n >= 54);
            if (req.Length < 54) return;
            Person p;
            string code = Check(Encoding.ASCII.GetString(req, 36, 18).Trim(), Gbk.GetString(req, 6, 30).Trim(), true, out p);
            byte[] head = Enumerable.Repeat((byte)' ', 104).ToArray();
            Encoding.ASCII.GetBytes("0002" + code).CopyTo(head, 0);
            byte[] office = Gbk.GetBytes(Office(code, p));
            Array.Copy(office, 0, head, 6, Math.Min(50, office.Length));
            byte[] photo = code == "00" ? Encoding.ASCII.GetBytes(Convert.ToBase64String(Photo(p))) : new byte[0];
            s.Send(head);
            for (int i = 0; i < photo.Length; i += 512)
            {
                Thread.Sleep(300);
                s.Send(photo, i, Math.Min(512, photo.Length - i), SocketFlags.None);
            }
            Send(s, new byte[0]);
        }

        static string Tag(string xml, string tag)
        {
            Match m = Regex.Match(xml, "<" + tag + ">(.*?)</" + tag + ">", RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value : "";
        }

        // Interface 2 (fjnxif): GBK <CFX><MSG><ID1>..<Name1>..<UserCode>..</MSG></CFX> in; GBK
        // <CFX><MSG><CheckResult1>code</CheckResult1><IssueOffice1>..<Photo1>base64</Photo1></MSG></CFX> out.
        void ServeFjnxif(Socket s)
        {
            string req = Gbk.GetString(ReadSome(s, (b, n) => Gbk.GetString(b, 0, n).Contains("</CFX>")));
            string user = Tag(req, "UserCode");
            bool known;
            lock (Users) known = Users.ContainsKey(user);
            Person p;
            string code = Check(Tag(req, "ID1"), Tag(req, "Name1"), known, out p);
            string reply = "<?xml version=\"1.0\" encoding=\"GBK\"?><CFX><MSG><CheckResult1>" + code + "</CheckResult1><IssueOffice1>" + Office(code, p) + "</IssueOffice1>"
                + (code == "00" ? "<Photo1>" + Convert.ToBase64String(Photo(p)) + "</Photo1>" : "") + "</MSG></CFX>";
            Send(s, Gbk.GetBytes(reply));
        }

        // The '|' protocol (interface 7, tcp7): GBK "00016|1|org|user|0biz|id|name|" in; out "00000" + the body's
        // byte length in 5 digits + "code|office|name|id|base64 photo". The user must be a centre user
        // of that org, else 06.
        void ServePipe(Socket s)
        {
            string[] f = Gbk.GetString(ReadSome(s, (b, n) => Gbk.GetString(b, 0, n).Count(c => c == '|') >= 7)).Split('|');
            if (f.Length < 8) return;
            string[] u;
            bool known;
            lock (Users) known = Users.TryGetValue(f[3], out u) && u[1] == f[2];
            Person p;
            string code = Check(f[5], f[6], known, out p);
            byte[] body = Gbk.GetBytes(code + "|" + Office(code, p) + "|" + f[6] + "|" + f[5] + "|" + (code == "00" ? Convert.ToBase64String(Photo(p)) : ""));
            Send(s, Encoding.ASCII.GetBytes("00000" + (body.Length % 100000).ToString("D5")).Concat(body).ToArray());
        }
    }
}
