using System;
using System.Diagnostics;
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
            Process p = Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/004_selrilio/db/makedb.sh\" \"" + file + "\"") { UseShellExecute = false });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new IOException("makedb.sh failed: " + p.ExitCode);
            return file;
        }
    }

    /// <summary>
    /// The identity check centre stand-in (stubs/center) in this process, on free 127.0.0.1 ports,
    /// with its shipped data (out/center-data/center.txt). Use: using (Center c = Center.Start()) ...
    /// and give the CommonInterface calls c.Url (HTTP and SOAP), c.Url1 (interface 1), c.Url2
    /// (interface 2) or c.Url7 (the '|' protocol); 001's T_SETTING host is c.Url too.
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
