/*
 * Broadcasts trace output to TCP clients connected on the given port. The constructor starts a
 * background thread that accepts clients forever and adds them to a shared list. Write locks that
 * list, drops clients that report disconnected, and sends the message plus CRLF as UTF-16 bytes to
 * each remaining client. Close aborts the accept thread, waits, then stops the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace IxteLix.Trace
{
   public class TcpTraceListenerEx : TraceListener,IDisposable
    {
        TcpListener m_objTcpListener;
        /// <summary>
        /// Shared by the accept thread and Write callers; both lock this list before touching it.
        /// </summary>
        List<TcpClient> m_objClients = new List<TcpClient>();
        Thread m_tListener;

        public TcpTraceListenerEx(int nPort)
        {
            m_objTcpListener = new TcpListener(IPAddress.Any, nPort);
            m_tListener = new Thread(new ThreadStart(ClientListener));

            m_tListener.Start();
        }

        void ClientListener()
        {
            // The listener is started on the worker thread, so connections are only accepted once
            // this thread runs.
            m_objTcpListener.Start();
            TcpClient objClient = null;

            while (true)
            {
                objClient = m_objTcpListener.AcceptTcpClient();
                if (objClient != null)
                {
                    lock (m_objClients)
                        m_objClients.Add(objClient);
                }
            }
        }

        public override void Write(string message)
        {
            lock (m_objClients)
            try
            {
                message += "\r\n";
                NetworkStream stream = null;
                byte[] bTemp = null;

                // Iterates a copy so that removing dead clients inside the loop does not break
                // enumeration.
                foreach (TcpClient client in m_objClients.ToArray())
                {
                    if (!client.Client.Connected)
                    {
                        m_objClients.Remove(client);
                        continue;
                    }

                    stream = client.GetStream();
                    if (stream != null)
                    {
                        // Encoding.Unicode is UTF-16 little-endian, so "ab\r\n" becomes 8 bytes.
                        bTemp = Encoding.Unicode.GetBytes(message);
                        if (bTemp != null)
                        {
                            stream.Write(bTemp, 0, bTemp.Length);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public override void WriteLine(string message)
        {
            // Write already appends the line break, so no extra one is added here.
            Write(message);
        }

        public override void Close()
        {
            m_tListener.Abort();
            Thread.Sleep(1000);
            m_objTcpListener.Stop();
        }

        #region IDisposable 成员

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
