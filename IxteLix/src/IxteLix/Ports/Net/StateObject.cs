/*
 * Carries per-connection receive state: the socket, a read buffer sized at construction, two size
 * counters starting at zero, and a MemoryStream into which received data can be gathered.
 */
using System.IO;
using System.Net.Sockets;

namespace IxteLix.Ports.Net
{
    public class StateObject
    {
        public Socket workSocket;
        public byte[] buffer;
        public long packSize = 0;
        public long residualSize = 0;
        public int Cortrol = 0;
        public System.IO.Stream Datastream = new System.IO.MemoryStream();
        public StateObject(int bufferSize,Socket WorkSocket)
        {
            buffer = new byte[bufferSize];
            workSocket = WorkSocket;
        }
    }
}
