using System;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using IxteLix.Controls;
using IxteLix.Trace;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class IxteLixControlsTests
    {
        static Bitmap Solid(Color c, int w = 40, int h = 20)
        {
            Bitmap b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        static Bitmap Draw(Control c)
        {
            Bitmap b = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
            return b;
        }

        [Fact]
        public void L1_NumberPad_TypedTextIsTheValue()
        {
            using (NumberPad pad = new NumberPad())
            {
                pad.textNum.Text = "12.5";
                Assert.Equal(12.5, pad.GetDouble());
                Assert.Equal(12L, pad.GetLong());
                TextBox output = new TextBox();
                pad.SetOutputControl(output);
                pad.textNum.Text = "";
                foreach (string name in new[] { "btnNum7", "btnNum0", "btnBackspace", "btnNum3" })
                    Click(pad, name);
                Assert.Equal("73", pad.textNum.Text);
                Assert.Equal(73L, pad.GetLong());
                Click(pad, "btnAccept");
                Assert.Equal("73", output.Text);
                // Each key paints its caption (18 pt bold Tahoma on 56x34 and 80x34 keys): dark
                // pixels inside the key's border.
                using (Form f = new Form())
                {
                    f.Controls.Add(pad);
                    f.Show();
                    foreach (string name in new[] { "btnNum7", "btnAccept" })
                    {
                        Bitmap key = Draw((Button)typeof(NumberPad).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pad));
                        int dark = 0;
                        for (int x = 5; x < key.Width - 5; x++)
                            for (int y = 5; y < key.Height - 5; y++)
                                if (key.GetPixel(x, y).GetBrightness() < 0.3f) dark++;
                        Assert.True(dark > 20, name + " shows no caption");
                    }
                }
            }
        }

        static void Click(Control owner, string button)
        {
            Button b = (Button)owner.GetType().GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            b.PerformClick();
        }

        [Fact]
        public void L1_BButton_PaintsImagesAndRaisesClick()
        {
            using (Form f = new Form())
            {
                BButton button = new BButton();
                button.Size = new Size(40, 20);
                button.MouseUpImage = Solid(Color.Red);
                button.MouseDownImage = Solid(Color.Blue);
                f.Controls.Add(button);
                f.Show();
                Color up = Draw(button).GetPixel(20, 10);
                Assert.True(up.R > 128 && up.B < 64, up.ToString());
                int clicks = 0;
                button.Click += delegate { clicks++; };
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Color down = Draw(button).GetPixel(20, 10);
                Assert.True(down.B > 128 && down.R < 64, down.ToString());
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(button, new object[] { EventArgs.Empty });
                Assert.Equal(1, clicks);
                // Shrunk to nothing (a minimized form's docked button) and back, it paints again;
                // the resize raises no error (which the message loop would report).
                Exception error = null;
                System.Threading.ThreadExceptionEventHandler onError = (s, e) => error = e.Exception;
                Application.ThreadException += onError;
                try { button.Size = Size.Empty; }
                finally { Application.ThreadException -= onError; }
                Assert.Null(error);
                button.Size = new Size(40, 20);
                Assert.Equal(down, Draw(button).GetPixel(20, 10));
            }
        }

        [Fact]
        public void L1_ImagePanel_ShowsImageAndCaption()
        {
            using (Form f = new Form())
            {
                ImagePanel panel = new ImagePanel(f);
                Bitmap image = Solid(Color.Green);
                image.SetPixel(0, 0, Color.White);
                panel.SetImage(image);
                panel.Text = "卡片";
                f.Show();
                Assert.Same(image, panel.GetImage());
                Assert.Equal("卡片", panel.Text);
                Assert.Equal(panel.BackColor.ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Green.ToArgb(), image.GetPixel(10, 10).ToArgb());

                // Built by the designer's constructor (no caption label), it still takes a text
                // and font and a release.
                ImagePanel bare = new ImagePanel();
                f.Controls.Add(bare);
                bare.Text = "照片";
                bare.Font = new Font(FontFamily.GenericSansSerif, 12f);
                Assert.Equal("照片", bare.Text);
                Assert.Equal(12f, bare.Font.Size);
                typeof(ImagePanel).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(bare, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            }
        }

        [Fact]
        public void L11_TcpTraceListener_ClientReceivesWhatIsWritten()
        {
            int port = TestEnv.FreePort();
            TcpTraceListenerEx listener = new TcpTraceListenerEx(port);
            try
            {
                TcpClient client = null;
                for (int i = 0; client == null && i < 50; i++)
                {
                    try { client = new TcpClient("127.0.0.1", port); }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
                System.Threading.Thread.Sleep(300);
                listener.WriteLine("读卡 ok");
                byte[] buf = new byte[64];
                client.GetStream().ReadTimeout = 5000;
                int n = client.GetStream().Read(buf, 0, buf.Length);
                Assert.Equal("读卡 ok\r\n", Encoding.Unicode.GetString(buf, 0, n));
                client.Close();
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
