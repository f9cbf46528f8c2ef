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
    }
}
