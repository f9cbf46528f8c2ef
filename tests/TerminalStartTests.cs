using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using selrilio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's start, auto-update, login and main-window close/clear (P1, P2, P3, P13),
    /// through Program and the forms; each UI runs on its own thread and the test drives it.
    /// </summary>
    public class TerminalStartTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static Thread Ui(ThreadStart body)
        {
            Thread t = new Thread(body) { IsBackground = true };
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            return t;
        }

        // Forms left open by an earlier test, which WaitForm passes over.
        static System.Collections.Generic.List<Form> old = new System.Collections.Generic.List<Form>();

        static void Begin()
        {
            old.Clear();
            foreach (Form f in Application.OpenForms) old.Add(f);
        }

        // The first open form that matches, or null after the wait.
        static Form WaitForm(Func<Form, bool> match, int ms = 20000)
        {
            for (int waited = 0; waited < ms; waited += 100)
            {
                try
                {
                    foreach (Form f in Application.OpenForms)
                        if (match(f) && f.Visible && !old.Contains(f)) return f;
                }
                catch (InvalidOperationException) { }
                Thread.Sleep(100);
            }
            return null;
        }

        static bool IsMessageBox(Form f) { return f.GetType().Name == "MessageBoxForm"; }

        // Closes the message box that the UI shows and returns its text.
        static string CloseMessageBox()
        {
            Form box = WaitForm(IsMessageBox);
            Assert.NotNull(box);
            string text = (string)box.GetType().GetField("msgbox_text", Any).GetValue(box);
            Thread.Sleep(500);  // a close before the box's modal loop runs is lost
            box.Invoke((MethodInvoker)delegate { box.Close(); });
            for (int i = 0; i < 50 && box.Visible; i++) Thread.Sleep(100);
            return text;
        }

        static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }

        static void Call(object o, string method, params object[] args) { o.GetType().GetMethod(method, Any).Invoke(o, args); }

        // Program.Main; the hidden splash it leaves goes with it, as with the device's process, so
        // that the next start does not find its window and end as a second copy.
        static void Main_()
        {
            typeof(Globals).Assembly.GetType("selrilio.Program").GetMethod("Main", Any).Invoke(null, null);
            foreach (Form f in new System.Collections.Generic.List<Form>(Application.OpenForms.OfType<FlashShow>()))
                f.Dispose();
            Application.DoEvents();
        }

        [Fact]
        public void P1_StartReachesLoginWindow()
        {
            Begin();
            string standin = TestEnv.StandInDir();
            Globals.DatabaseFileName = TestEnv.MakeTerminalDb();
            RegistryKey rk = Registry.LocalMachine.CreateSubKey("Drivers\\BuiltIn\\Touch");
            rk.SetValue("SaveCount", -1);
            rk.SetValue("AutoUpdateTime", DateTime.Now.AddHours(2).ToString("HH:mm:ss"));
            rk.Close();
            // an empty reader setting: the default port
            TestEnv.FlashDisk();
            File.WriteAllText("/Flash Disk/SetReader.ini", "");

            Thread t = Ui(Main_);
            Form login = WaitForm(f => f is UserLoginNew);
            File.Delete("/Flash Disk/SetReader.ini");
            Assert.NotNull(login);
            Assert.Equal("UserLogin", login.Text);
            Assert.Equal("1", File.ReadAllText(Path.Combine(standin, "gpio/13")).Trim());
            rk = Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\Touch");
            Assert.Equal(100, rk.GetValue("SaveCount"));
            rk.Close();
            login.Invoke((MethodInvoker)delegate { login.Close(); });
            Assert.True(t.Join(10000));
        }

        // No database file: ShowErrMsg(12) and no login window. A reader that will not open ends
        // the program before the database is looked at.
        [Fact]
        public void P1_NoDatabaseOrNoReader()
        {
            Begin();
            string standin = TestEnv.StandInDir();
            Globals.DatabaseFileName = Path.Combine(standin, "none.sdf");
            Thread t = Ui(Main_);
            Assert.Contains("数据库", CloseMessageBox());
            Assert.True(t.Join(10000));

            Directory.CreateDirectory(Path.Combine(standin, "idcard"));
            File.WriteAllText(Path.Combine(standin, "idcard/unplugged"), "");
            t = Ui(Main_);
            Assert.True(t.Join(15000));
            Assert.Null(WaitForm(f => f is UserLoginNew || IsMessageBox(f), 500));
        }

        static Process UpdateServer(string index, out string addr)
        {
            string www = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string dir = Path.Combine(www, "update/jwzd-800");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "downloadindex.htm"), Encoding.GetEncoding("GB2312").GetBytes(index));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "new a");
            File.WriteAllText(Path.Combine(dir, "b.dll"), "new b");
            int port = TestEnv.FreePort();
            addr = "127.0.0.1:" + port;
            Process p = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + www) { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { Thread.Sleep(100); }
            }
            return p;
        }

        static string Row(string name, string value) { return "<DIV>" + name + "</DIV><DIV align=left>" + value + "</DIV>\n"; }

        // AutoUpdate fetches the index and the files it lists into updatefile and records the
        // date; a server version that is not newer is said so and nothing is fetched.
        [Fact]
        public void P2_AutoUpdate()
        {
            Begin();
            string app = Path.GetDirectoryName(typeof(Globals).Assembly.Location);
            foreach (string d in new[] { "downloadfile", "updatefile" })
                if (Directory.Exists(Path.Combine(app, d))) Directory.Delete(Path.Combine(app, d), true);
            MethodInfo update = typeof(Globals).Assembly.GetType("selrilio.Program").GetMethod("AutoUpdate", Any);
            Globals.gl_ver = "1.0";
            string addr;
            FlashShow flash = null;

            Process server = UpdateServer("<html>" + Row("updatever", "1.0") + "</html>", out addr);
            try
            {
                Globals.gl_updatehttpaddr = addr;
                Thread t = Ui(delegate { flash = new FlashShow(); update.Invoke(null, new object[] { flash }); });
                Assert.True(t.Join(15000));
                Assert.Equal("当前版本与服务器上的版本相同。", ((Label)Field(flash, "lbl_text")).Text);
                Assert.False(Directory.Exists(Path.Combine(app, "updatefile")));
            }
            finally { server.Kill(); }

            // A file cut short: the server announces 100 bytes, sends 3 and closes. Nothing is installed.
            TcpListener cut = new TcpListener(System.Net.IPAddress.Loopback, 0);
            cut.Start();
            byte[] index = Encoding.GetEncoding("GB2312").GetBytes("<html>" + Row("updatever", "1.1") + Row("downloadcount", "1") + Row("downloadfile1", "a.txt") + "</html>");
            new Thread(() =>
            {
                for (int n = 0; n < 2; n++)
                    using (Socket s = cut.AcceptSocket())
                    {
                        s.Receive(new byte[4096]);
                        s.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + (n == 0 ? index.Length : 100) + "\r\nConnection: close\r\n\r\n"));
                        s.Send(n == 0 ? index : Encoding.ASCII.GetBytes("new"));
                    }
            }) { IsBackground = true }.Start();
            try
            {
                Globals.gl_updatehttpaddr = "127.0.0.1:" + ((System.Net.IPEndPoint)cut.LocalEndpoint).Port;
                Thread t = Ui(delegate { flash = new FlashShow(); update.Invoke(null, new object[] { flash }); });
                Assert.True(t.Join(15000));
                Assert.Equal("系统升级错误，请检查。", ((Label)Field(flash, "lbl_text")).Text);
                Assert.False(File.Exists(Path.Combine(app, "updatefile/a.txt")));
            }
            finally { cut.Stop(); }

            server = UpdateServer("<html>" + Row("updatever", "1.1") + Row("downloadcount", "2") + Row("downloadfile1", "a.txt") + Row("downloadfile2", "b.dll") + "</html>", out addr);
            try
            {
                Globals.gl_updatehttpaddr = addr;
                Thread t = Ui(delegate { flash = new FlashShow(); update.Invoke(null, new object[] { flash }); });
                // Success ends by spinning with "restart" shown, as on the device.
                for (int i = 0; i < 150 && (flash == null || ((Label)Field(flash, "lbl_text")).Text != "系统升级成功，请关机重新启动。"); i++) Thread.Sleep(100);
                t.Abort();
                Assert.Equal("系统升级成功，请关机重新启动。", ((Label)Field(flash, "lbl_text")).Text);
                Assert.Equal("new a", File.ReadAllText(Path.Combine(app, "updatefile/a.txt")));
                Assert.Equal("new b", File.ReadAllText(Path.Combine(app, "updatefile/b.dll")));
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\Touch");
                Assert.Equal(DateTime.Now.ToLongDateString(), rk.GetValue("UpdateDate"));
                Assert.Equal(2, rk.GetValue("UpdateCount"));
                rk.Close();
            }
            finally { server.Kill(); }
        }

        // The login window on its own thread with the seeded database; the host serial line is
        // a socat pair so the main window's set-up runs to the end.
        static UserLoginNew StartLogin(out Process socat)
        {
            string standin = TestEnv.StandInDir();
            string tty = Path.Combine(standin, "ttyHost");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + tty + " pty,raw,echo=0,link=" + tty + "Far") { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists(tty); i++) Thread.Sleep(100);
            Thread.Sleep(500);
            SqlCeConnection conn = new SqlCeConnection(@"data source = " + TestEnv.MakeTerminalDb());
            conn.Open();
            SqlCeCommand cmd = conn.CreateCommand();
            cmd.CommandText = "update systemconfig set serialport = @tty";
            cmd.Parameters.AddWithValue("@tty", tty);
            cmd.ExecuteNonQuery();
            Globals.gl_conn = conn;
            Globals.gl_readerport = 2;
            Globals.gl_usercode = "";
            Ui(delegate { Application.Run(new UserLoginNew()); });
            UserLoginNew login = (UserLoginNew)WaitForm(f => f is UserLoginNew);
            Assert.NotNull(login);
            return login;
        }

        static void Login(UserLoginNew login, string user, string pwd)
        {
            login.Invoke((MethodInvoker)delegate
            {
                ((TextBox)Field(login, "tb_usercode")).Text = user;
                ((TextBox)Field(login, "tb_userpwd")).Text = pwd;
            });
            login.BeginInvoke((MethodInvoker)delegate { Call(login, "btn_login_Click", null, EventArgs.Empty); });
        }

        [Fact]
        public void P3_LoginOpensMainWindow()
        {
            Begin();
            Process socat;
            UserLoginNew login = StartLogin(out socat);
            try
            {
                Login(login, "test01", "123456");
                CardIIRead main = (CardIIRead)WaitForm(f => f is CardIIRead);
                Assert.NotNull(main);
                Assert.Equal("test01", Globals.gl_usercode);
                Assert.Equal("操作员", Globals.gl_usercname);
                Assert.Equal("123456", Globals.gl_userpwd);
                Assert.False(login.Visible);
                main.Invoke((MethodInvoker)delegate { Call(main, "button16_Click", null, EventArgs.Empty); });
                Assert.NotNull(WaitForm(f => f is UserLoginNew));

                Globals.gl_usercode = "";
                Login(login, "test01", "9999");
                Assert.Contains("密码错误", CloseMessageBox());
                // The refused login clears the password once the box is gone.
                string pwd = null;
                for (int i = 0; i < 50 && pwd != ""; i++)
                {
                    Thread.Sleep(100);
                    login.Invoke((MethodInvoker)delegate { pwd = ((TextBox)Field(login, "tb_userpwd")).Text; });
                }
                Assert.Equal("", pwd);
                Assert.Null(WaitForm(f => f is CardIIRead, 1000));
                Assert.Equal("", Globals.gl_usercode);

            }
            finally
            {
                login.BeginInvoke((MethodInvoker)delegate { login.Close(); });
                socat.Kill();
                Globals.gl_conn.Close();
            }
        }

        // Close: button17 and the tap zone at the left of the card face end the main window and
        // bring back the login. Clear: btn_prtcard, button19 and the tap zone at the right empty
        // the 二代证 fields.
        [Fact]
        public void P13_CloseAndClear()
        {
            Begin();
            Process socat;
            UserLoginNew login = StartLogin(out socat);
            try
            {
                foreach (string close in new[] { "button17", "tap" })
                {
                    Login(login, "test01", "123456");
                    CardIIRead main = (CardIIRead)WaitForm(f => f is CardIIRead);
                    Assert.NotNull(main);
                    foreach (string clear in new[] { "btn_prtcard", "button19", "tap" })
                    {
                        main.Invoke((MethodInvoker)delegate
                        {
                            ((TextBox)Field(main, "tb_2idno")).Text = "110101198001010010";
                            ((TextBox)Field(main, "tb_2name")).Text = "张三";
                            if (clear == "tap")
                                Call(main, "pictureBox3_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 270, 130, 0));
                            else
                                Call(main, clear + "_Click", null, EventArgs.Empty);
                            Assert.Equal("", ((TextBox)Field(main, "tb_2idno")).Text);
                            Assert.Equal("", ((TextBox)Field(main, "tb_2name")).Text);
                        });
                    }
                    main.Invoke((MethodInvoker)delegate
                    {
                        if (close == "tap")
                            Call(main, "pictureBox3_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 20, 100, 0));
                        else
                            Call(main, "button17_Click", null, EventArgs.Empty);
                    });
                    Assert.NotNull(WaitForm(f => f is UserLoginNew));
                    Assert.Null(WaitForm(f => f is CardIIRead, 500));
                }
            }
            finally
            {
                login.Invoke((MethodInvoker)delegate { login.Close(); });
                socat.Kill();
                Globals.gl_conn.Close();
            }
        }
    }
}
