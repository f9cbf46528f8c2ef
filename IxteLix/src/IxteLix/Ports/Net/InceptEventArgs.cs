/*
 * Event data pairing a stream with a socket: the constructor stores both as given, and the
 * read-only Astream and ClientSocket properties return them unchanged.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace IxteLix.Ports.Net
{
	public class InceptEventArgs : EventArgs
	{
        private readonly Socket clientSocket;
        private readonly Stream datastream;
        public InceptEventArgs(Stream Astream, Socket ClientSocket)
		{
			this.datastream = Astream;
			this.clientSocket = ClientSocket;
		}
		public Stream Astream
		{
			get
			{
				return this.datastream;
			}
		}
		public Socket ClientSocket
		{
			get
			{
				return this.clientSocket;
			}
		}
	}
}
