using System;
using System.Net.Sockets;

namespace IxteLix.Ports.Net
{
    /// <summary>
    /// Server error event arguments.
    /// </summary>
    public class ErrorServerEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction and exposed read-only to event handlers.
        /// </summary>
        private readonly Exception error;
        private readonly Socket serverSocket;

        /// <summary>
        /// Create a new instance of the ErrorServerEventArgs class.
        /// </summary>
        /// <param name="Error">Server internal error.</param>
        /// <param name="ServerSocket">Server listener socket.</param>
        public ErrorServerEventArgs(Exception Error, Socket ServerSocket)
        {
            error = Error;
            serverSocket = ServerSocket;
        }

        /// <summary>
        /// Server internal error.
        /// </summary>
        public Exception Error
        {
            get { return error; }
        }

        /// <summary>
        /// Server listener socket.
        /// </summary>
        public Socket ServerSocket
        {
            get { return serverSocket; }
        }
    }
}
