// Stand-in for the PC print server that the terminal (selrilio) prints to over TCP at
// systemconfig.prtserverip/prtserverport. One job per connection, in either of the terminal's
// protocols, told apart by the first byte:
//   picture ("client:IP"/"server:IP" routes): a 4-byte big-endian length, then that many bytes of
//     JPEG; saved as <time>.jpg and answered with ACK (0x06), or NAK (0x15) when the bytes are
//     short or not a JPEG (SysUtils.RecvSocketPrtACK reads the answer);
//   text (any other route): the GB2312 XML <TransData>...</TransData> of CardIIRead.getprtstr;
//     saved as <time>.xml (UTF-8) and answered, in GB2312, with <Result>OK</Result> when it is
//     well-formed XML, else <Result>ERROR</Result>.
// Usage: mono printserver.exe --port PORT [--dir FOLDER]   (default $STANDIN_DIR/printserver)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace PrintServerStandIn
{
    public static class PrintServer
    {
        static string dir;

        public static int Main(string[] args)
        {
            int port = 9080;
            string sd = Environment.GetEnvironmentVariable("STANDIN_DIR");
            dir = Path.Combine(string.IsNullOrEmpty(sd) ? "/tmp/standin" : sd, "printserver");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--dir") dir = args[i + 1];
            }
            Directory.CreateDirectory(dir);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("ready");
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient c)
        {
            try
            {
                using (c)
                {
                    NetworkStream ns = c.GetStream();
                    c.ReceiveTimeout = 10000;
                    int first = ns.ReadByte();
                    if (first < 0) return;
                    string name = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Thread.CurrentThread.ManagedThreadId);
                    if (first == '<')
                    {
                        string text = ReadXml(ns, (byte)first);
                        File.WriteAllText(name + ".xml", text, new UTF8Encoding(false));
                        string result = "OK";
                        try { new XmlDocument().LoadXml(text); }
                        catch (XmlException) { result = "ERROR"; }
                        byte[] answer = Encoding.GetEncoding(936).GetBytes("<TransData><Result>" + result + "</Result></TransData>");
                        ns.Write(answer, 0, answer.Length);
                        Console.WriteLine(name + ".xml " + result);
                    }
                    else
                    {
                        byte[] head = new byte[4];
                        head[0] = (byte)first;
                        int len = Fill(ns, head, 1, 3) == 3 ? (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3] : -1;
                        byte[] jpeg = new byte[len < 0 || len > 16 << 20 ? 0 : len];
                        bool ok = len > 2 && jpeg.Length == len && Fill(ns, jpeg, 0, len) == len && jpeg[0] == 0xFF && jpeg[1] == 0xD8;
                        if (ok) File.WriteAllBytes(name + ".jpg", jpeg);
                        ns.WriteByte(ok ? (byte)0x06 : (byte)0x15);
                        Console.WriteLine(ok ? name + ".jpg" : "bad picture job (" + len + " bytes announced)");
                    }
                    Thread.Sleep(200);  // the terminal reads the answer before it closes
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("job failed: " + e.Message);
            }
        }

        static int Fill(Stream s, byte[] b, int off, int count)
        {
            int got = 0, n;
            while (got < count && (n = s.Read(b, off + got, count - got)) > 0)
                got += n;
            return got;
        }

        // The terminal sends the text and waits for the answer without closing, so the job ends
        // at </TransData> (or when the sender closes or stops sending).
        static string ReadXml(NetworkStream ns, byte first)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(first);
            byte[] buf = new byte[10240];
            Encoding gb = Encoding.GetEncoding(936);
            while (true)
            {
                string text = gb.GetString(ms.ToArray());
                if (text.TrimEnd().EndsWith("</TransData>")) return text;
                int n;
                try { n = ns.Read(buf, 0, buf.Length); }
                catch (IOException) { return text; }
                if (n <= 0) return text;
                ms.Write(buf, 0, n);
            }
        }
    }
}
