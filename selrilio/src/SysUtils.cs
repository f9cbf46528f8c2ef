using System;
using System.Drawing;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace selrilio
{
    /// <summary>
    /// Helpers of the terminal: messages, the local record table, the sequence numbers, the reader
    /// LED, print counts and acknowledgements, and the serial dot-matrix printers.
    /// </summary>
    public static class SysUtils
    {
        private static object sharelock = new object();

        public static void ShowErrMsg(int errcode)
        {
            string msg;
            switch (errcode)
            {
                case 12:
                    msg = "数据库文件不存在，请检查。";
                    break;
                default:
                    msg = "系统错误(" + errcode.ToString() + ")，请检查。";
                    break;
            }
            MessageBox.Show(msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 保存记录超出限度时删除最早的记录: with chksave 1, idcarddata keeps the savecount - 1 newest
        /// rows (by query date and time), so the record the caller inserts next stays within savecount.
        /// </summary>
        public static void CheckDBRecord(int chksave, int savecount)
        {
            if (chksave != 1 || savecount <= 0 || Globals.gl_conn == null)
                return;
            try
            {
                BeginShareLocked();
                SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
                cmd.CommandText = "select querydate, querytime from idcarddata order by querydate desc, querytime desc";
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                int n = 0;
                string lastdate = null, lasttime = null;
                while (rs.Read())
                {
                    n++;
                    if (n == savecount)
                    {
                        lastdate = rs["querydate"].ToString();
                        lasttime = rs["querytime"].ToString();
                    }
                }
                rs.Dispose();
                Globals.gl_currsavecount = n;
                if (n >= savecount)
                {
                    cmd.CommandText = "delete from idcarddata where querydate < @querydate or (querydate = @querydate and querytime <= @querytime)";
                    cmd.Parameters.AddWithValue("@querydate", lastdate);
                    cmd.Parameters.AddWithValue("@querytime", lasttime);
                    cmd.ExecuteNonQuery();
                    Globals.gl_currsavecount = savecount - 1;
                }
                cmd.Dispose();
            }
            catch
            {
            }
            finally
            {
                EndShareLocked();
            }
        }

        /// <summary>
        /// 取本机当天顺序号: the highest sequenceno recorded today (0 when none); callers take
        /// ++gl_LocalSequenceno for the next record.
        /// </summary>
        public static void GetLocalSequenceno()
        {
            try
            {
                SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
                cmd.CommandText = "select max(sequenceno) as maxno from idcarddata where querydate = @querydate";
                cmd.Parameters.AddWithValue("@querydate", string.Format("{0:yyyyMMdd}", DateTime.Now));
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                int no = 0;
                if (rs.Read() && !(rs["maxno"] is DBNull))
                    no = int.Parse(rs["maxno"].ToString());
                rs.Dispose();
                cmd.Dispose();
                Globals.gl_LocalSequenceno = no;
            }
            catch
            {
            }
        }

        public static void BeginShareLocked()
        {
            Monitor.Enter(sharelock);
        }

        public static void EndShareLocked()
        {
            Monitor.Exit(sharelock);
        }

        /// <summary>
        /// 取网点顺序号 into gl_nodesequenceno. With no node server set the number stays empty. Else
        /// gl_NodeSvrAddr is host:port: the server answers a connection with the number as text and
        /// closes it.
        /// </summary>
        public static bool RecvNodeSequenceno()
        {
            Globals.gl_nodesequenceno = "";
            if (Globals.gl_NodeSvrAddr == null || Globals.gl_NodeSvrAddr.Trim().Length <= 0)
                return true;
            try
            {
                string addr = Globals.gl_NodeSvrAddr.Trim();
                int pos = addr.LastIndexOf(':');
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(addr.Substring(0, pos), int.Parse(addr.Substring(pos + 1)));
                    client.ReceiveTimeout = 5000;
                    byte[] buff = new byte[64];
                    int len = 0, n;
                    while (len < buff.Length && (n = client.Client.Receive(buff, len, buff.Length - len, SocketFlags.None)) > 0)
                        len += n;
                    Globals.gl_nodesequenceno = Encoding.ASCII.GetString(buff, 0, len).Trim();
                }
            }
            catch
            {
                return false;
            }
            return Globals.gl_nodesequenceno.Length > 0;
        }

        /// <summary>
        /// 读卡指示灯闪烁: blinks the reader LED (GPIO gl_readerled) three times and leaves it on.
        /// </summary>
        public static void StartLedFlash()
        {
            uint led = Globals.gl_readerled;
            if (led <= 0)
                return;
            new Thread(delegate()
            {
                for (int i = 0; i < 3; i++)
                {
                    IxteLix.CommonUtils.CommonUtils.ClearGpio(led);
                    Thread.Sleep(200);
                    IxteLix.CommonUtils.CommonUtils.SetGpio(led);
                    Thread.Sleep(200);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 打印计数: prttype 0 counts a print, 1 a certificate (table prtcount).
        /// </summary>
        public static void UpdatePrtCount(int prttype)
        {
            try
            {
                SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
                cmd.CommandText = "update prtcount set printcount = printcount + 1 where prttype = @prttype";
                cmd.Parameters.AddWithValue("@prttype", prttype.ToString());
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Waits up to 5 seconds for the print server's answer to a picture sent over the socket:
        /// true when it answers ACK (0x06).
        /// </summary>
        public static bool RecvSocketPrtACK(Socket prtsocket)
        {
            byte[] buff = new byte[16];
            long ticksstart = DateTime.Now.Ticks;
            try
            {
                while (DateTime.Now.Ticks - ticksstart <= 50000000)
                {
                    if (prtsocket.Available > 0)
                    {
                        int len = prtsocket.Receive(buff, Math.Min(prtsocket.Available, buff.Length), SocketFlags.None);
                        return len > 0 && buff[0] == 0x06;
                    }
                    Thread.Sleep(100);
                }
            }
            catch
            {
            }
            return false;
        }

        // 串口针式打印机: the picture goes out as 24-dot bit-image lines.
        private static SerialPort prtport;

        public static void esc_p_begin(string comname, int baudrate)
        {
            prt_open(comname, baudrate);
            prt_send(new byte[] { 0x1B, 0x40 });            // ESC @ 初始化
        }

        public static void esc_p_body(Bitmap img)
        {
            prt_raster(img, 39);                            // ESC * 39: 180 dpi, 24 dots
        }

        public static void esc_p_end()
        {
            prt_send(new byte[] { 0x0C });                  // FF 退纸
            prt_close();
        }

        public static void oki_begin(string comname, int baudrate)
        {
            prt_open(comname, baudrate);
            prt_send(new byte[] { 0x1B, 0x40 });
        }

        public static void oki_body(Bitmap img)
        {
            prt_raster(img, 33);                            // ESC * 33: 24 dots, double density
        }

        public static void oki_end()
        {
            prt_send(new byte[] { 0x0C });
            prt_close();
        }

        private static void prt_open(string comname, int baudrate)
        {
            prtport = new SerialPort(comname, baudrate);
            prtport.Open();
        }

        private static void prt_send(byte[] data)
        {
            if (prtport != null && prtport.IsOpen)
                prtport.Write(data, 0, data.Length);
        }

        private static void prt_close()
        {
            if (prtport != null)
                prtport.Close();
            prtport = null;
        }

        /// <summary>
        /// Sends the picture in bands of 24 rows: ESC 3 24 (line spacing), then per band
        /// ESC * mode nL nH and 3 bytes per column (top dot in the high bit), then CR LF.
        /// </summary>
        private static void prt_raster(Bitmap img, byte mode)
        {
            prt_send(new byte[] { 0x1B, 0x33, 24 });
            int w = img.Width;
            for (int y = 0; y < img.Height; y += 24)
            {
                byte[] line = new byte[5 + w * 3 + 2];
                line[0] = 0x1B; line[1] = 0x2A; line[2] = mode;
                line[3] = (byte)(w & 0xFF); line[4] = (byte)(w >> 8);
                for (int x = 0; x < w; x++)
                    for (int k = 0; k < 24 && y + k < img.Height; k++)
                    {
                        Color c = img.GetPixel(x, y + k);
                        if (c.R + c.G + c.B < 384)
                            line[5 + x * 3 + k / 8] |= (byte)(0x80 >> (k % 8));
                    }
                line[line.Length - 2] = 0x0D; line[line.Length - 1] = 0x0A;
                prt_send(line);
            }
        }
    }
}
