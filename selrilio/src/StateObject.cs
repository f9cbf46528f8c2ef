/*
 * Holds per-connection state for asynchronous socket reads: a 1024-byte receive buffer,
 * accumulated text and the client socket.
 */
using System.Text;
using System.Net.Sockets;

namespace selrilio
{
    public class StateObject
    {
        public const int BufferSize = 1024;
        // Receive buffer. 
        public byte[] buffer = new byte[BufferSize];
        // Received data string.
        public StringBuilder sb = new StringBuilder();
        // Client socket.
        public Socket workSocket = null;
    }
}
