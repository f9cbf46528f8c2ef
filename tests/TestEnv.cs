using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>
    /// Shared helpers of the tests.
    /// </summary>
    public static class TestEnv
    {
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>The worktree root (out/ holds the test assembly).</summary>
        public static string Root
        {
            get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(TestEnv).Assembly.Location), "..")); }
        }

        /// <summary>
        /// Makes a fresh terminal database (the .sdf, a SQLite file) from the shipped schema and
        /// seed in a new temporary folder, and returns its path.
        /// </summary>
        public static string MakeTerminalDb()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "terminal.sdf");
            Process p = Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/selrilio/db/makedb.sh\" \"" + file + "\"") { UseShellExecute = false });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new IOException("makedb.sh failed: " + p.ExitCode);
            return file;
        }

        /// <summary>
        /// The device's folder /Flash Disk, with /flash disk and /FLASH DISK linked to it, as the
        /// start script makes them (native stand-ins write the code's \flash disk\ paths there).
        /// </summary>
        public static void FlashDisk()
        {
            Directory.CreateDirectory("/Flash Disk");
            foreach (string link in new[] { "/flash disk", "/FLASH DISK" })
                Process.Start(new ProcessStartInfo("ln", "-sfn \"/Flash Disk\" \"" + link + "\"") { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>
        /// A fresh state folder of the native device stand-ins, set as STANDIN_DIR.
        /// </summary>
        public static string StandInDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("STANDIN_DIR", dir);
            return dir;
        }

        /// <summary>
        /// A picture red on its left half and blue on its right half.
        /// </summary>
        public static Bitmap Picture(int w, int h)
        {
            Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, w / 2, 0, w - w / 2, h);
            }
            return b;
        }

        /// <summary>
        /// Places an ID card on the reader stand-in: its fields and a photo.
        /// </summary>
        public static void PlaceCard(string dir, string name, string sex, string nation, string birth, string address,
            string idno, string police, string start, string end)
        {
            Directory.CreateDirectory(Path.Combine(dir, "idcard"));
            File.WriteAllText(Path.Combine(dir, "idcard/fields.txt"), "name=" + name + "\nsex=" + sex + "\nnation=" + nation +
                "\nbirth=" + birth + "\naddress=" + address + "\nidno=" + idno + "\npolice=" + police +
                "\nstart=" + start + "\nend=" + end + "\n");
            using (Bitmap photo = Picture(102, 126))
                photo.Save(Path.Combine(dir, "idcard/photo.jpg"), ImageFormat.Jpeg);
        }
    }

    /// <summary>
    /// The identity check centre stand-in (stubs/center) in this process, on free 127.0.0.1 ports,
    /// with its shipped data (out/center-data/center.txt). Use: using (Center c = Center.Start()) ...
    /// and give the CommonInterface calls c.Url (HTTP and SOAP), c.Url1 (interface 1), c.Url2
    /// (interface 2) or c.Url7 (the '|' protocol); CIDAuthWebService's T_SETTING host is c.Url too.
    /// </summary>
    public sealed class Center : IDisposable
    {
        public CenterStandIn.Server Server;
        public string Url { get { return "127.0.0.1:" + Server.HttpPort; } }
        public string Url1 { get { return "127.0.0.1:" + Server.Tcp1Port; } }
        public string Url2 { get { return "127.0.0.1:" + Server.Tcp2Port; } }
        public string Url7 { get { return "127.0.0.1:" + Server.Tcp7Port; } }

        public static Center Start()
        {
            CenterStandIn.Server s = new CenterStandIn.Server(CenterStandIn.Server.DefaultData());
            s.Start(0, 0, 0, 0);
            return new Center { Server = s };
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
