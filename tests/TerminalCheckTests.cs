using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using selrilio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's online check (P7, P8, P9, P12): CardIIRead loaded on a fresh database whose
    /// systemconfig points at the centre stand-in, its handlers driven directly, the dialogs they
    /// open recorded and closed from a timer.
    /// </summary>
    public class TerminalCheckTests : IDisposable
    {
        const string Id = "110101198001010010", Name = "张三", Office = "北京市公安局东城分局";
        readonly Center center = Center.Start();
        readonly string standin = TestEnv.StandInDir();
        readonly string oldStandin = Environment.GetEnvironmentVariable("STANDIN_DIR");
        readonly List<string> seen = new List<string>();
        readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
        Action<Form> onDialog;
        CardIIRead form;
        readonly string[] loadMessages;

        public TerminalCheckTests()
        {
            TestEnv.FlashDisk();
            SqlCeConnection conn = new SqlCeConnection("data source = " + TestEnv.MakeTerminalDb());
            conn.Open();
            SqlCeCommand cmd = conn.CreateCommand();
            cmd.CommandText = "update systemconfig set serverip=@ip, interface='0', chkusername='0001', serialport='', execchk=@execchk";
            cmd.Parameters.AddWithValue("@ip", center.Url);
            cmd.Parameters.AddWithValue("@execchk", "0");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            Globals.gl_conn = conn;
            Globals.gl_usercode = "test01";
            Globals.gl_userpwd = "123456";
            Globals.gl_usercname = "测试";
            Globals.gl_NodeSvrAddr = "";
            Globals.gl_SelectBusiness = 0;
            Globals.gl_ReadCardBeep = 0;
            Globals.gl_AutoChkPrint = 0;
            Globals.gl_readerport = 2;
            Globals.gl_InputNewAddr = 0;
            Globals.gl_PoliceCut = 0;
            closer.Interval = 100;
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f == form || !f.Visible || !f.Modal) continue;
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(text != null ? (string)text.GetValue(f) : f.GetType().Name);
                    if (onDialog != null) onDialog(f);
                    if (f.Visible) f.Close();
                }
            };
            closer.Start();
            form = new CardIIRead();
            form.Show();
            loadMessages = seen.ToArray();
            seen.Clear();
        }

        public void Dispose()
        {
            closer.Stop();
            ((System.Windows.Forms.Timer)Get(form, "timer1")).Enabled = false;
            form.Dispose();
            Globals.gl_conn.Close();
            center.Dispose();
            Environment.SetEnvironmentVariable("STANDIN_DIR", oldStandin);
        }

        static object Get(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
        }

        static void Click(object o, string handler, object sender = null)
        {
            o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { sender, EventArgs.Empty });
        }

        string Box(string name)
        {
            return ((Control)Get(form, name)).Text;
        }

        /// <summary>The result code, office and card type of the last check record, and their count.</summary>
        static string[] LastRow()
        {
            SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
            cmd.CommandText = "SELECT resultcode, police, idtype, (SELECT count(*) FROM idcarddata WHERE resultcode <> '901204') AS n FROM idcarddata WHERE resultcode <> '901204' ORDER BY rowid DESC";
            SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
            string[] row = rs.Read() ? new[] { rs["resultcode"].ToString(), rs["police"].ToString(), rs["idtype"].ToString(), rs["n"].ToString() } : new[] { "", "", "", "0" };
            rs.Dispose();
            cmd.Dispose();
            return row;
        }

        // P7: a card on the reader, read by the polling timer, checked with 核查 (button18, the
        // business type chosen in SelectBusinessType): 00 with the office, the chip photo shown in
        // CardChkResult, whose 关闭 gives the main window back, and a record; an unknown number 03;
        // with the centre down three tries, then 07 and a '000207' record. The admin user and a
        // number of the wrong length are refused.
        [Fact]
        public void P7_CheckReadCard()
        {
            TestEnv.PlaceCard(standin, Name, "1", "01", "19800101", "北京市东城区示例大街1号", Id, Office, "20100101", "20300101");
            ((TabControl)Get(form, "tabControl1")).SelectedIndex = 1;
            Click(form, "timer1_Tick");
            Assert.Equal(Id, Box("tb_2idno"));
            Globals.gl_SelectBusiness = 1;
            string state = null, chkOffice = null;
            bool chkPhoto = false;
            onDialog = f =>
            {
                if (f is SelectBusinessType) ((Button)Get(f, "button3")).PerformClick();
                CardChkResult r = f as CardChkResult;
                if (r == null) return;
                state = r.mystate.Text;
                chkPhoto = ((PictureBox)Get(r, "pictureBox1")).Image != null && ((PictureBox)Get(r, "pictureBox2")).Image != null;
                chkOffice = ((Label)Get(r, "lbl_ChkPolice")).Text;
                ((Button)Get(r, "button16")).PerformClick();
            };
            Click(form, "button18_Click");
            Assert.Equal(3, ((ComboBox)Get(form, "cb_businesscode")).SelectedIndex);
            Assert.StartsWith("00:", state);
            Assert.Equal(Office, chkOffice);
            Assert.True(chkPhoto);
            Assert.Equal(Office, Box("tb_police"));
            Assert.Equal(new[] { "00", Office, "2", "1" }, LastRow());
            Assert.True(form.Enabled);

            Globals.gl_SelectBusiness = 0;
            ((TextBox)Get(form, "tb_2idno")).Text = "110101199909090099";
            Click(form, "btn_OneChk_Click");
            Assert.StartsWith("03:", state);
            Assert.Equal("03", LastRow()[0]);

            // The centre goes away: its port accepts and drops every connection.
            int port = center.Server.HttpPort, tries = 0;
            center.Server.Stop();
            TcpListener down = new TcpListener(IPAddress.Loopback, port);
            down.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            down.Start();
            new Thread(() => { try { while (true) { down.AcceptTcpClient().Close(); tries++; } } catch { } }) { IsBackground = true }.Start();
            try
            {
                Click(form, "btn_OneChk_Click");
            }
            finally
            {
                down.Stop();
            }
            Assert.Equal(3, tries);
            Assert.Equal("07", Globals.gl_resultcode);
            Assert.Equal("人行返回超时", Box("lbl_state"));
            Assert.Equal(new[] { "000207", "", "2", "3" }, LastRow());

            seen.Clear();
            ((TextBox)Get(form, "tb_2idno")).Text = "11010119800101001";
            Click(form, "btn_OneChk_Click");
            Globals.gl_usercode = "admin";
            Click(form, "btn_OneChk_Click");
            Assert.Equal(new[] { "身份证号码错误，请检查。", "管理员帐户不能使用核查功能。" }, seen);
            Assert.Equal("3", LastRow()[3]);

            // a refused login on the 二代证 tab gives the reader's timer back
            Globals.gl_usercode = "test01";
            ((TextBox)Get(form, "tb_2idno")).Text = Id;
            Set(form, "loggedin", 0);
            Set(form, "remote_chkpassword", "wrong");
            seen.Clear();
            Click(form, "btn_OneChk_Click");
            Assert.Equal(new[] { "登录错误" }, seen);
            Assert.True(((System.Windows.Forms.Timer)Get(form, "timer1")).Enabled);
        }

        // P8: on the 一代证 tab the name comes from the input panel (手 opens it) and the number
        // from the keypad, with <- and 清除; the check shows the centre's photo.
        [Fact]
        public void P8_KeypadEntryAndCheck()
        {
            Click(form, "button15_Click_1");
            Assert.Equal("1 0", File.ReadAllText(Path.Combine(standin, "system/sip")).Trim());
            Dictionary<string, Button> keys = ((Control)Get(form, "tabPage1")).Controls.OfType<Button>()
                .Where(b => b.Text.Length == 1 || b.Text == "<-").GroupBy(b => b.Text).ToDictionary(g => g.Key, g => g.First());
            foreach (char c in "123X") keys[c.ToString()].PerformClick();
            keys["<-"].PerformClick();
            Assert.Equal("123", Box("tb_idno"));
            Click(form, "tb_clear_Click");
            Assert.Equal("", Box("tb_idno"));
            ((TextBox)Get(form, "tb_name")).Text = Name;
            foreach (char c in Id) keys[c.ToString()].PerformClick();
            Click(form, "button13_Click_1");
            Click(form, "btn_OneChk_Click");
            Assert.StartsWith("00:", Box("lbl_state"));
            Assert.Equal(Office, Box("tb_police"));
            Assert.NotNull(((PictureBox)Get(form, "pictureBox2")).Image);
            Assert.Equal(new[] { "00", Office, "1", "1" }, LastRow());
            Assert.Equal(new[] { "CardChkResult" }, seen);
            // the set-up stops at the host port, left empty here, and says so
            Assert.Single(loadMessages);
        }

        // P9: the scanner stand-in's output fills the fields and the portrait; with execchk on the
        // check follows (it logs in first).
        [Fact]
        public void P9_OcrFillsFieldsAndChecks()
        {
            string scan = Path.Combine(standin, "scanocr");
            Directory.CreateDirectory(scan);
            File.WriteAllText(Path.Combine(scan, "fields.txt"), "name=" + Name + "\npolice=" + Office + "\nidno=" + Id + "\n");
            using (Bitmap b = TestEnv.Picture(80, 100)) b.Save(Path.Combine(scan, "photo.jpg"), ImageFormat.Jpeg);
            Set(form, "localexecchk", 1);
            Click(form, "btn_ocr_Click");
            Assert.Equal(new[] { Name, Id, Office }, new[] { Box("tb_name"), Box("tb_idno"), Box("tb_police") });
            Assert.NotNull(((PictureBox)Get(form, "pictureBox2")).Image);
            Assert.StartsWith("00:", Box("lbl_state"));
            Assert.Equal(new[] { "00", Office, "1", "1" }, LastRow());
        }

        // P12: the exact-check view decodes the reply record the main window holds (GBK fields at
        // fixed places) and shows the codes through the dictionary.
        [Fact]
        public void P12_ExactResultViewDecodesReply()
        {
            byte[] head = new byte[1000];
            Encoding gbk = Encoding.GetEncoding(936);
            Action<int, string> put = (pos, s) => gbk.GetBytes(s).CopyTo(head, pos);
            put(6, Id); put(24, Name); put(54, Office); put(104, "张小三"); put(134, "1"); put(135, "19800101");
            put(143, "110000"); put(149, "130000"); put(155, "20"); put(157, "20"); put(159, "工程师");
            put(179, "北京市示例公司"); put(379, "北京市东城区示例大街1号");
            form.myinterface = "1";
            form.head_byte = head;
            using (MemoryStream ms = new MemoryStream())
            {
                TestEnv.Picture(102, 126).Save(ms, ImageFormat.Jpeg);
                form.image_byte = ms.ToArray();
            }
            Dictionary<string, string> shown = new Dictionary<string, string>();
            onDialog = f =>
            {
                foreach (string n in new[] { "tb_2idno", "tb_2inputname", "tb_2police", "tb_2sex", "tb_2BirthPlace", "tb_2NativePlace", "tb_2EduLevel", "tb_2Marriage", "tb_2address" })
                    shown[n] = ((Control)Get(f, n)).Text.Split('\0')[0];
                shown["photo"] = ((PictureBox)Get(f, "pictureBox1")).Image == null ? "" : "yes";
            };
            Click(form, "btn_OneExactChk_Click");
            Assert.Equal(new[] { Id, Name, Office, "男", "北京市", "河北省", "大学本科", "已婚", "北京市东城区示例大街1号", "yes" },
                new[] { "tb_2idno", "tb_2inputname", "tb_2police", "tb_2sex", "tb_2BirthPlace", "tb_2NativePlace", "tb_2EduLevel", "tb_2Marriage", "tb_2address", "photo" }.Select(n => shown[n]));
        }
    }
}
