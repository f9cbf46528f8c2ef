using System;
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
