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
}
