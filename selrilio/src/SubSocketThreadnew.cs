/*
 * Receives a stream of bytes from one accepted socket and saves it to a new timestamped .bin file
 * in a print folder beside the running assembly. GetSocketData polls the socket without blocking
 * and ends on 15 seconds without data, a zero-byte receive, or a receive or write error. It then
 * closes the socket and the file and sets the event given to the constructor. StateObjectnew only
 * bundles a socket, a 1024-byte buffer and a string builder.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Reflection;

namespace selrilio
{
    public class SubSocketThreadnew
    {
        private Socket subsocket;
        /// <summary>
        /// Set at the end of GetSocketData, after the socket and the file are closed.
        /// </summary>
        private ManualResetEvent prtsvrDone;

        public SubSocketThreadnew(Socket insocket, ManualResetEvent inprtsvrDone)
        {
            subsocket = insocket;
            prtsvrDone = inprtsvrDone;
        }

        public void GetSocketData()
        {
            // Each receive asks for at most 20000 bytes, so every read fits in this 20480-byte
            // buffer.
            Byte[] buff = new Byte[20480];
            int i = 0;
            int ib = 0;
            int ibs = 0;
            Int64 ticks1;
            Int64 ticks2;
            FileStream msFile;
            // ticks1 marks the last activity, and the idle limit is measured from it.
            ticks1 = DateTime.Now.Ticks;
            msFile = null;
            while (true)
            {
                //15秒钟内无数据返回则认为数据发送完
                ticks2 = DateTime.Now.Ticks;
                // A tick is 100 ns, so 15000 ms × 10000 ticks per ms = 150,000,000 ticks, which is
                // 15 seconds. The loop never blocks, so it keeps spinning until this limit or a
                // break ends it.
                if (ticks2 - ticks1 > 15000 * 10000)
                {
                    break;
                }
                // 判断是否有数据过来
                if (subsocket.Available > 0)
                {
                    // ibs counts all bytes received, so the file is opened only when the first
                    // data arrives. A connection that never sends data creates no file.
                    if (ibs == 0)
                    {
                        //先判断目录是否存在
                        if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\print"))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\print");
                        }
                        //生成全文件名，避免重名
                        while (true)
                        {
                            try
                            {
                                // The name is built from the current time down to ten-thousandths
                                // of a second, so the loop retries until the clock gives a name
                                // not yet used. A file that cannot be created ends the retries:
                                // the job is received and dropped.
                                if (!File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\print\\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".bin"))
                                {
                                    msFile = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\print\\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".bin", FileMode.Create);
                                    break;
                                }
                            }
                            catch { break; }
                        }
                    }
                    try
                    {
                        //读入一帧数据
                        i = subsocket.Available;
                        //一次接收不会超过20K
                        if (i > 0)
                        {
                            // For example, with 30000 bytes available, 20000 are read now and the
                            // other 10000 on the next pass.
                            if (i > 20000)
                            {
                                ib = subsocket.Receive(buff, 0, 20000, SocketFlags.None);
                            }
                            else
                            {
                                ib = subsocket.Receive(buff, 0, i, SocketFlags.None);
                            }
                            // A zero-byte receive means the peer has closed the connection, so the
                            // file is closed and the loop ends.
                            if (ib > 0)
                            {
                                // If no file could be opened, the bytes are still counted in ibs
                                // but are not stored.
                                if (msFile != null)
                                {
                                    ticks1 = DateTime.Now.Ticks;
                                    msFile.Write(buff, 0, ib);
                                }
                                ibs += ib;
                            }
                            else
                            {
                                if (msFile != null)
                                {
                                    msFile.Close();
                                }
                                msFile = null;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception from receiving or writing closes the file and ends the
                        // transfer.
                        if (msFile != null)
                        {
                            msFile.Close();
                        }
                        msFile = null;
                        break;
                    }
                    // Resets the idle timer after each pass that found data, so the 15 seconds
                    // count from the most recent data.
                    ticks1 = DateTime.Now.Ticks;
                }
            }
            // Errors from closing are swallowed so the event below is still set.
            try
            {
                subsocket.Close();
            }
            catch
            {

            }
            try
            {
                if (msFile != null)
                {
                    msFile.Close();
                }
                msFile = null;
            }
            catch { }
            prtsvrDone.Set();
        }
    }
    // State object for reading client data asynchronously
    public class StateObjectnew
    {
        // Client  socket.
        public Socket workSocket = null;
        // Size of receive buffer.
        public const int BufferSize = 1024;
        // Receive buffer.
        public byte[] buffer = new byte[BufferSize];
        // Received data string.
        public StringBuilder sb = new StringBuilder();
    } 
}
