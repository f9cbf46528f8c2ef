using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using selrilio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's card reading (P4 reader on the terminal, P5 serial reader, P6 host PC link),
    /// through CardIIRead as the program opens it, with the reader stand-in holding the card the
    /// test places and socat pairs as the serial lines.
    /// </summary>
    public class TerminalCardTests
    {
        const string Name = "张三", IdNo = "110101199003070012", Police = "北京市公安局东城分局";

        /// <summary>
        /// A terminal window on a fresh database, its serial lines the terminal ends of socat
        /// pairs (tty/ttyFar for the host link, reader/readerFar for the serial reader).
        /// </summary>
        sealed class Terminal : IDisposable
        {
            public string Dir, Db;
            public CardIIRead Form;
            public List<string> Dialogs = new List<string>();
            public List<bool> TimerInDialog = new List<bool>();
            public string NewAddress;
            List<Process> socats = new List<Process>();
            System.Windows.Forms.Timer closer;

            public Terminal(byte readerport)
            {
                TestEnv.FlashDisk();
                Dir = TestEnv.StandInDir();
                Db = TestEnv.MakeTerminalDb();
                Pair("tty"); Pair("reader");
                Globals.gl_conn = new SqlCeConnection("data source = " + Db);
                Globals.gl_conn.Open();
                Sql("update systemconfig set serialport=@a, chkpassword=@b, readcardtimeout=2", "@a", Dir + "/tty", "@b", Dir + "/reader");
                Globals.gl_readerport = readerport;
                Globals.gl_usercode = "0001";
                string face = Path.Combine(Path.GetDirectoryName(typeof(CardIIRead).Assembly.Location), "CardShowNull-3.bmp");
                if (!File.Exists(face))
                    using (Bitmap b = new Bitmap(320, 240)) { using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.White); b.Save(face, ImageFormat.Bmp); }
                // Answers the address dialog; closes and notes any other modal window.
                closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += delegate
                {
                    foreach (System.Windows.Forms.Form f in new List<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms.Cast()))
                    {
                        if (f is InputNewAddress)
                        {
                            ((TextBox)Get(f, "tb_newaddr")).Text = NewAddress;
                            Call(f, "btn_ok_Click", null, EventArgs.Empty);
                        }
                        else if (f.Modal) { Dialogs.Add(f.Text); TimerInDialog.Add(((System.Windows.Forms.Timer)Get(Form, "timer1")).Enabled); f.Close(); }
                    }
                };
                closer.Start();
                Form = new CardIIRead();
                Form.Show();
                System.Windows.Forms.Application.DoEvents();
                // The test drives the reader ticks itself.
                ((System.Windows.Forms.Timer)Get(Form, "timer1")).Enabled = false;
            }

            void Pair(string name)
            {
                socats.Add(Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Dir + "/" + name + " pty,raw,echo=0,link=" + Dir + "/" + name + "Far") { UseShellExecute = false }));
                for (int i = 0; i < 50 && !(File.Exists(Dir + "/" + name) && File.Exists(Dir + "/" + name + "Far")); i++) Thread.Sleep(100);
            }

            public int Sql(string sql, params string[] args)
            {
                using (SqlCeCommand cmd = Globals.gl_conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < args.Length; i += 2) cmd.Parameters.AddWithValue(args[i], args[i + 1]);
                    if (!sql.StartsWith("select")) return cmd.ExecuteNonQuery();
                    SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                    int n = rs.Read() ? int.Parse(rs["n"].ToString()) : -1;
                    rs.Dispose();
                    return n;
                }
            }

            public void Tick() { Call(Form, "timer1_Tick", null, EventArgs.Empty); }
            public string Text(string box) { return ((Control)Get(Form, box)).Text; }

            public SerialPort Far(string name)
            {
                SerialPort p = new SerialPort(Dir + "/" + name + "Far", 115200) { ReadTimeout = 5000 };
                p.Open();
                return p;
            }

            public void Dispose()
            {
                closer.Dispose();
                // timer1 is no component of the form: it would go on reading after the close.
                ((System.Windows.Forms.Timer)Get(Form, "timer1")).Enabled = false;
                Form.Close();
                foreach (Process p in socats) { try { p.Kill(); } catch { } p.WaitForExit(); }
                Globals.gl_conn.Close();
                Globals.gl_readerport = 2;
                Globals.gl_InputNewAddr = Globals.gl_ReadCardBeep = Globals.gl_PoliceCut = Globals.gl_PoliceCount = 0;
                Globals.gl_savecount = 100;
                Environment.SetEnvironmentVariable("STANDIN_DIR", null);
            }
        }

        static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);
        }

        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        static void Place(string dir)
        {
            TestEnv.PlaceCard(dir, Name, "1", "01", "19900307", "北京市东城区某某街道某某胡同12号", IdNo, Police, "20100101", "20300101");
        }

        static byte[] Request(SerialPort far, byte cmd, byte para, int answerlen)
        {
            byte[] req = { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x00, 0x03, cmd, para, (byte)(0x03 ^ cmd ^ para) };
            far.Write(req, 0, req.Length);
            byte[] ans = new byte[answerlen];
            for (int n = 0; n < answerlen; ) n += far.Read(ans, n, answerlen - n);
            return ans;
        }

        static byte Xor(byte[] b, int from, int to)
        {
            byte x = 0;
            for (int i = from; i <= to; i++) x ^= b[i];
            return x;
        }

        [Fact]
        public void P4_PlacedCardShowsOnFormAndIsRecordedOnce()
        {
            using (Terminal t = new Terminal(2))
            {
                for (int d = 1; d <= 5; d++)
                    t.Sql("insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype) values ('0001','旧','1',@d,'120000','1','901204','2')", "@d", "2020010" + d);
                Globals.gl_chksave = 1; Globals.gl_savecount = 3;
                Globals.gl_InputNewAddr = 1; Globals.gl_ReadCardBeep = 1;
                t.NewAddress = "北京市西城区新街口1号";
                Place(t.Dir);
                t.Tick();

                Assert.Equal(IdNo, t.Text("tb_2idno"));
                Assert.Equal(Name, t.Text("tb_2name"));
                Assert.Equal("男", t.Text("tb_2sex"));
                Assert.Equal("汉", t.Text("tb_2nation"));
                Assert.Equal(Police, t.Text("tb_2police"));
                Assert.Equal("20100101-20300101", t.Text("tb_2validate"));
                Assert.Equal(t.NewAddress, t.Text("tb_2newaddr"));
                Assert.Equal("0", File.ReadAllText(t.Dir + "/gpio/88").Trim());
                PictureBox face = (PictureBox)Get(t.Form, "pictureBox3");
                Assert.NotNull(face.Image);
                string bin = Path.Combine(Path.GetDirectoryName(typeof(CardIIRead).Assembly.Location), "data", IdNo + ".bin");
                Assert.Equal(1295, new FileInfo(bin).Length);
                File.Delete(bin);

                // The card stays on the reader: no second row.
                t.Tick();
                Assert.Equal(1, t.Sql("select count(*) as n from idcarddata where idno=@i and name=@n and newaddr=@a and resultcode='901204' and idtype='2'",
                    "@i", IdNo, "@n", Name, "@a", t.NewAddress));
                // CheckDBRecord left room for the new row among the SaveCount 3: the 2 newest old rows.
                Assert.Equal(3, t.Sql("select count(*) as n from idcarddata"));
                Assert.Equal(0, t.Sql("select count(*) as n from idcarddata where querydate < '20200104'"));

                // Taken off: after readcardtimeout failed reads the display clears.
                File.Delete(t.Dir + "/idcard/fields.txt");
                t.Tick();
                Assert.Equal(IdNo, t.Text("tb_2idno"));
                t.Tick();
                Assert.Equal("", t.Text("tb_2idno"));
                Assert.Empty(t.Dialogs);
            }
        }

        [Fact]
        public void P5_ReaderFrameOnSerialLineFillsForm()
        {
            using (Terminal t = new Terminal(255))
            using (SerialPort reader = t.Far("reader"))
            {
                // The frame a reader sends for the placed card, then the card is taken away.
                Place(t.Dir);
                IDCardProc.IDCardReader.IDCardInfo info = new IDCardProc.IDCardReader.IDCardInfo();
                IDCardProc.IDCardReader.IDCardInfoBuffer buff = new IDCardProc.IDCardReader.IDCardInfoBuffer { databuff = new byte[2048] };
                Assert.True(IDCardProc.IDCardReader.ReadCardInfoToBuffer(t.Dir + "/photo.jpg", ref info, ref buff));
                File.Delete(t.Dir + "/idcard/fields.txt");
                reader.Write(buff.databuff, 0, buff.datalen);

                for (int i = 0; i < 100 && t.Text("tb_2idno") != IdNo; i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(100); }
                Assert.Equal(IdNo, t.Text("tb_2idno"));
                Assert.Equal(Name, t.Text("tb_2name"));
                Assert.Equal("北京市东城区某某街道某某胡同12号", t.Text("tb_2address"));
                Assert.NotNull(((PictureBox)Get(t.Form, "pictureBox1")).Image);
                Assert.Equal(1, t.Sql("select count(*) as n from idcarddata where idno=@i and resultcode='901204'", "@i", IdNo));
                Assert.Empty(t.Dialogs);
            }
        }

        [Fact]
        public void P6_HostPcGetsCardFrame()
        {
            using (Terminal t = new Terminal(2))
            using (SerialPort pc = t.Far("tty"))
            {
                byte[] none = { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x00, 0x04, 0x00, 0x00, 0x41, 0x45 };
                Assert.Equal(none, Request(pc, 0x30, 0x01, 11));

                Place(t.Dir);
                Globals.gl_PoliceCut = 1; Globals.gl_PoliceCount = 3;
                t.Tick();
                Assert.Equal(0x9F, Request(pc, 0x20, 0x01, 15)[9]);
                byte[] frame = Request(pc, 0x30, 0x01, 1295);
                Assert.Equal(new byte[] { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x05, 0x08, 0x00, 0x00, 0x90 }, frame.Take(10));
                Assert.Equal(0, Xor(frame, 5, 1294));
                Assert.Equal(Name, Encoding.Unicode.GetString(frame, 14, 4));
                // The police office cut to its first 3 characters.
                Assert.Equal(Police.Substring(0, 3), Encoding.Unicode.GetString(frame, 172, 6));
                Assert.Equal(0, Xor(frame, 178, 201));
                // Delivered once: the next read finds no new card.
                Assert.Equal(none, Request(pc, 0x30, 0x01, 11));
            }
        }

        // The text frame built with the card frame: header, length 0xF6, and the XOR of bytes
        // 5..251 at 252, as the card frame carries its own; a new address of 35 characters fills
        // its field to byte 251.
        [Fact]
        public void CardText_ChecksumCoversLengthAndText()
        {
            using (Terminal t = new Terminal(2))
            {
                Globals.gl_InputNewAddr = 1;
                t.NewAddress = "内蒙古自治区呼和浩特市新城区某某街道某某社区某某小区十二号楼三单元二层";
                Place(t.Dir);
                t.Tick();
                byte[] text = (byte[])Get(t.Form, "idcardtext");
                Assert.Equal(new byte[] { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x00, 0xF6 }, text.Take(7));
                Assert.Equal(0, Xor(text, 5, 252));
                Assert.Equal(IdNo, Encoding.ASCII.GetString(text, 118, 18));
                Assert.Equal(t.NewAddress, Encoding.GetEncoding(936).GetString(text, 182, 70));

                // An address past the end of the record fails the read: the error is shown with the
                // reader's timer stopped, so no tick opens another box, and the timer runs again after it.
                t.NewAddress += t.NewAddress;
                File.Delete(t.Dir + "/idcard/fields.txt");
                t.Tick();
                t.Tick();
                Place(t.Dir);
                t.Tick();
                Assert.Equal(new[] { false }, t.TimerInDialog);
                Assert.True(((System.Windows.Forms.Timer)Get(t.Form, "timer1")).Enabled);
            }
        }
    }

    static class Seq
    {
        public static IEnumerable<System.Windows.Forms.Form> Cast(this FormCollection c)
        {
            foreach (System.Windows.Forms.Form f in c) yield return f;
        }

        public static byte[] Take(this byte[] b, int n)
        {
            byte[] r = new byte[n];
            Array.Copy(b, r, n);
            return r;
        }
    }
}
