using System;
using System.IO;
using System.Net.Sockets;

namespace IxteLix.Ports.Net
{
	/// <summary>
	/// Carries one accepted connection to listeners; all three references are fixed at construction
	/// and kept exactly as passed.
	/// </summary>
	public class InceptServerEventArgs :EventArgs
	{
		private readonly Stream datastream;
		private readonly Socket serverSocket;
		private readonly TCPIPServer tcpIpServer;

		public InceptServerEventArgs(Stream Astream, Socket ServerSocket, TCPIPServer TcpIpServer)
		{
			datastream = Astream;
			serverSocket = ServerSocket;
			tcpIpServer = TcpIpServer;
		}
		
		public Stream Astream
		{
			get
			{
				return datastream;
			}
		}

		public Socket ServerSocket
		{
			get
			{
				return serverSocket;
			}
		}

		public TCPIPServer TcpIpServer
		{
			get
			{
				return tcpIpServer;
			}
		}
	}

	/// <summary>
	/// The TCP server that hands accepted connections on; the event arguments only carry it.
	/// </summary>
	public class TCPIPServer
	{
	}
}
