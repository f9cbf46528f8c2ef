using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using selrilio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// P10 and P14: the terminal's main window prints what its reader read along the route
    /// systemconfig.prtserverip selects; the print-job receivers save a job from a socket.
    /// </summary>
    public class TerminalPrintTests
    {
        const string Name = "张三", IdNo = "110101199003070012";
        static string AppDir { get { return Path.GetDirectoryName(typeof(CardIIRead).Assembly.Location); } }

        /// <summary>
        /// A terminal on a fresh database whose print route is prtserverip:prtport, with the
        /// templates in its program folder and a card read on tab 1; runs print(form, messages)
        /// and closes it. Messages the terminal shows are collected and closed; the print dialog
        /// answers prtchktype with the next of choices.
        /// </summary>
        static void WithTerminal(string prtserverip, int prtport, Queue<int> choices, Action<CardIIRead, List<string>> print)
        {
            string dir = TestEnv.StandInDir();
            Process.Start("bash", "\"" + TestEnv.Root + "/selrilio/templates.sh\" \"" + AppDir + "\"").WaitForExit();
            using (Bitmap photo = TestEnv.Picture(102, 126))
                photo.Save(Path.Combine(AppDir, "tmpimg.jpg"), ImageFormat.Jpeg);
            TestEnv.PlaceCard(dir, Name, "1", "01", "19900307", "北京市东城区某某街道某某号", IdNo, "北京市公安局东城分局", "20100101", "20300101");
            Globals.gl_conn = new SqlCeConnection(@"data source = " + TestEnv.MakeTerminalDb());
            Globals.gl_conn.Open();
            Sql("update systemconfig set prtserverip = '" + prtserverip + "', prtserverport = " + prtport + ", serialport = ''");
            List<string> messages = new List<string>();
            System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer { Interval = 100 };
            driver.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f is selectprtchkresult && f.Visible)
                    {
                        int choice = choices.Dequeue();
                        f.Controls.OfType<Button>().First(b => (int)b.Tag == choice).PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                        f.Close();
                    }
                }
            };
            CardIIRead form = new CardIIRead();
            try
            {
                // the load reports the host port left empty here
                driver.Start();
                form.Show();
                Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                DateTime until = DateTime.Now.AddSeconds(10);
                while (form.getcardno() != IdNo && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal(Name, form.getcardname());
                // Each read of the card clears the check result: the card is taken off first.
                File.Delete(Path.Combine(dir, "idcard/fields.txt"));
                Globals.gl_chkresult = "公民身份号码与姓名一致，且存在照片;01";
                messages.Clear();
                print(form, messages);
            }
            finally
            {
                driver.Stop();
                form.Close();
                form.Dispose();
                Globals.gl_conn.Close();
                File.Delete(Path.Combine(AppDir, "tmpimg.jpg"));
            }
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        static void Click(CardIIRead form, string handler)
        {
            typeof(CardIIRead).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static object Sql(string sql, string column = null)
        {
            SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
            cmd.CommandText = sql;
            if (column == null)
                return cmd.ExecuteNonQuery();
            SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
            rs.Read();
            object v = rs[column];
            rs.Dispose();
            return v;
        }

        static int PrtCount(int prttype)
        {
            return Convert.ToInt32(Sql("select printcount from prtcount where prttype = '" + prttype + "'", "printcount"));
        }

        /// <summary>Runs the print server stand-in on a free port, saving into a new folder.</summary>
        static Process PrintServer(out int port, out string jobs)
        {
            port = TestEnv.FreePort();
            jobs = Path.Combine(Path.GetTempPath(), "prtjobs-" + Guid.NewGuid().ToString("N"));
            Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDir, "printserver.exe") + "\" --port " + port + " --dir " + jobs)
            { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ready", p.StandardOutput.ReadLine());
            return p;
        }

        [Fact]
        public void P10_PrintLocal_RecordsPrintIDCardAndCounts()
        {
            WithTerminal("local", 9080, new Queue<int>(new[] { 1, 2 }), (form, messages) =>
            {
                Click(form, "chkresultprt_Click");     // check result on onechkresultmin.JPG
                Click(form, "button20_Click");         // certificate on chkresult.bmp
                string[] jobs = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("STANDIN_DIR"), "printer/jobs.txt"));
                Assert.Equal(new[] { "0 0 640 360", "0 0 660 440" }, jobs);
                Assert.Equal(new[] { "打印数据传输成功。", "打印数据传输成功。" }, messages);
                Assert.Equal(1, PrtCount(0));
                Assert.Equal(1, PrtCount(1));
            });
        }

        [Fact]
        public void P10_PrintJpegRoute_ServerGetsPictureAndAcks()
        {
            int port;
            string jobs;
            Process server = PrintServer(out port, out jobs);
            try
            {
                // The check result, then the card copy of the read card (CardChkResult's
                // printidchkpic on card2chknull_gdjh.jpg, its name, number, sex and birth date from
                // the card), then the copy once more with the photo file gone: printed without it.
                WithTerminal("client:127.0.0.1", port, new Queue<int>(new[] { 1, 3, 3 }), (form, messages) =>
                {
                    Click(form, "chkresultprt_Click");
                    Click(form, "chkresultprt_Click");
                    File.Delete(Path.Combine(AppDir, "tmpimg.jpg"));
                    Click(form, "chkresultprt_Click");
                    Assert.Equal(new[] { "打印数据传输成功。", "打印数据传输成功。", "打印数据传输成功。" }, messages);
                    Assert.Equal(3, PrtCount(0));
                });
                string[] files = Directory.GetFiles(jobs, "*.jpg").OrderBy(f => f).ToArray();
                Assert.Equal(3, files.Length);
                using (Bitmap result = new Bitmap(files[0]))
                    Assert.Equal(new Size(640, 360), result.Size);
                using (Bitmap copy = new Bitmap(files[1]))
                {
                    Assert.Equal(new Size(720, 280), copy.Size);
                    // The photo sits at 258,61 (red on its left half).
                    Color c = copy.GetPixel(280, 100);
                    Assert.True(c.R > 200 && c.G < 80, c.ToString());
                }
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void P10_PrintXmlRoute_ServerGetsPersonsFields()
        {
            int port;
            string jobs;
            Process server = PrintServer(out port, out jobs);
            try
            {
                WithTerminal("127.0.0.1", port, new Queue<int>(new[] { 1 }), (form, messages) =>
                {
                    Click(form, "chkresultprt_Click");
                    Assert.Equal(new[] { "网络打印数据传输正常。" }, messages);
                });
                string xml = File.ReadAllText(Directory.GetFiles(jobs, "*.xml").Single());
                Assert.Contains("<IDType>3</IDType><Name>" + Name + "</Name><Sex>男</Sex>", xml);
                Assert.Contains("<Birthday>19900307</Birthday>", xml);
                Assert.Contains("<IDno>" + IdNo + "</IDno><IssueOffice>北京市公安局东城分局</IssueOffice><ValidDate>公民身份号码与姓名一致，且存在照片;01</ValidDate>", xml);
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void P14_SubSocketThreads_SaveJobToBin()
        {
            string printdir = Path.Combine(AppDir, "print");
            if (Directory.Exists(printdir))
                Directory.Delete(printdir, true);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Func<ManualResetEvent[]> sendJobs = () =>
            {
                List<ManualResetEvent> done = new List<ManualResetEvent>();
                for (int i = 0; i < 2; i++)
                {
                    TcpClient sender = new TcpClient("127.0.0.1", port);
                    Socket accepted = listener.AcceptSocket();
                    ManualResetEvent ev = new ManualResetEvent(false);
                    ThreadStart job = i == 0 ? (ThreadStart)new SubSocketThread(accepted, ev).GetSocketData : new SubSocketThreadnew(accepted, ev).GetSocketData;
                    new Thread(job) { IsBackground = true }.Start();
                    byte[] data = new byte[30000];
                    for (int k = 0; k < data.Length; k++)
                        data[k] = (byte)(k * 7 + i);
                    sender.Client.Send(data);
                    sender.Close();
                    done.Add(ev);
                }
                return done.ToArray();
            };
            // A print folder in which no file can be made (a link into /proc): each receiver drops
            // its job and still ends.
            Process.Start("ln", "-s /proc \"" + printdir + "\"").WaitForExit();
            try
            {
                Assert.True(WaitHandle.WaitAll(sendJobs(), 25000));
            }
            finally
            {
                Process.Start("rm", "\"" + printdir + "\"").WaitForExit();
            }
            // Each receiver ends after 15 s without data.
            Assert.True(WaitHandle.WaitAll(sendJobs(), 25000));
            listener.Stop();
            List<byte[]> saved = Directory.GetFiles(printdir, "*.bin").Select(File.ReadAllBytes).OrderBy(b => b[0]).ToList();
            Assert.Equal(2, saved.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(30000, saved[i].Length);
                Assert.Equal((byte)(29999 * 7 + i), saved[i][29999]);
            }
            Directory.Delete(printdir, true);
        }
    }
}
