using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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

        /// <summary>
        /// A fresh state folder of the native device stand-ins, set as STANDIN_DIR.
        /// </summary>
        public static string StandInDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("STANDIN_DIR", dir);
            return dir;
        }

        /// <summary>
        /// A picture red on its left half and blue on its right half.
        /// </summary>
        public static Bitmap Picture(int w, int h)
        {
            Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Red);
                g.FillRectangle(Brushes.Blue, w / 2, 0, w - w / 2, h);
            }
            return b;
        }

        /// <summary>
        /// Places an ID card on the reader stand-in: its fields and a photo.
        /// </summary>
        public static void PlaceCard(string dir, string name, string sex, string nation, string birth, string address,
            string idno, string police, string start, string end)
        {
            Directory.CreateDirectory(Path.Combine(dir, "idcard"));
            File.WriteAllText(Path.Combine(dir, "idcard/fields.txt"), "name=" + name + "\nsex=" + sex + "\nnation=" + nation +
                "\nbirth=" + birth + "\naddress=" + address + "\nidno=" + idno + "\npolice=" + police +
                "\nstart=" + start + "\nend=" + end + "\n");
            using (Bitmap photo = Picture(102, 126))
                photo.Save(Path.Combine(dir, "idcard/photo.jpg"), ImageFormat.Jpeg);
        }
    }
}
