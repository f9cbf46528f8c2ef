/*
 * Receives all data from one accepted socket and writes it to a new timestamped .bin file in a
 * print folder beside the running assembly. GetSocketData polls the socket until 15 seconds pass
 * with no data, the peer sends a zero-byte read, or an error occurs. It then closes the socket and
 * file and sets the shared event passed to the constructor, so whoever waits on that event can
 * continue.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Reflection;
namespace selrilio
{
    public class SubSocketThread
    {
        Socket subsocket;
        ManualResetEvent prtsvrDone;

        public SubSocketThread(Socket insocket,ManualResetEvent inprtsvrDone)
        {
            subsocket = insocket;
            prtsvrDone = inprtsvrDone;
        }
        public void GetSocketData()
        {
            // The buffer is 20480 bytes, but each read is capped at 20000 bytes, so every read
            // fits.
            byte[] buff = new byte[20*1024];
            int nCount = 0,avaCount = 0,totalCount = 0;
            long starttime, endtime;
            FileStream crtfile;
            // Ticks are 100 ns units, so 15 * 10 * 1000 * 1000 = 150,000,000 ticks is 15 seconds
            // of idle time.
            starttime = DateTime.Now.Ticks;
            crtfile = null;
            // Checks Available over and over without blocking; the loop exits only through the
            // timeout or one of the break paths below.
            while (true)
            {
                endtime = DateTime.Now.Ticks;
                if (endtime - starttime > 15 * 10 * 1000 * 1000)
                {
                    break;
                }
                if (subsocket.Available > 0)
                {
                    // The file is created only when the first data arrives, so a connection that
                    // sends nothing leaves no file.
                    if (totalCount == 0)
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\print"))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\print");
                        }
                        // The name uses the time down to 1/10000 s and is retried until no such
                        // file exists, so two sessions never share a file. A file that cannot be
                        // created ends the retries: the job is received and dropped.
                        while (true)
                        {
                            try
                            {
                                if (!System.IO.File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\print\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".bin"))
                                {

                                    crtfile = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\print\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".bin", FileMode.Create);
                                    break;
                                }
                            }
                            catch { break; }
                        }
                    }
                    try
                    {
                        avaCount = subsocket.Available;
                        if (avaCount > 0)
                        {
                            // Reads at most 20000 bytes at a time; any surplus stays queued for
                            // later passes.
                            if (avaCount > 20 * 1000)
                            {
                                nCount = subsocket.Receive(buff, 0, 20 * 1000, SocketFlags.None);
                            }
                            else
                            {
                                nCount = subsocket.Receive(buff, 0, avaCount, SocketFlags.None);
                            }
                            // A zero-byte receive is treated as end of stream: the file is closed
                            // and the session ends.
                            if (nCount > 0)
                            {
                                if ((crtfile != null))
                                {
                                    starttime = DateTime.Now.Ticks;
                                    crtfile.Write(buff, 0, nCount);
                                }
                                // Counts bytes even when no file is open, so the file is never
                                // created again later and data after a failed creation is dropped.
                                totalCount = totalCount + nCount;
                            }
                            else
                            {
                                if (crtfile != null)
                                {
                                    crtfile.Close();
                                }
                                crtfile = null;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        if (crtfile != null)
                        {
                            crtfile.Close();
                        }
                        crtfile = null;
                        break;
                    }
                    // Restarts the idle timer after every pass that saw data waiting, whether or
                    // not it was written.
                    starttime = DateTime.Now.Ticks;
                }
            }
            // Close errors are ignored so that file cleanup and the event signal still happen.
            try
            {
                subsocket.Close();
            }
            catch { }
            
            try
            {
                if (crtfile != null)
                {
                    crtfile.Close();
                }
                crtfile = null;
            }
            catch { }
            // Set last, so a waiter wakes only after both the socket and the file are closed.
            prtsvrDone.Set();
        }
    }
}
