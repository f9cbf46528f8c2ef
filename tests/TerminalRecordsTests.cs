using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using selrilio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's records screen (P11): DataManager lists idcarddata and filters it through
    /// QueryParamInput, on a fresh terminal database holding rows written the way the card job
    /// (CardIIRead.ReadCard, result 901204) and the check job (CardIIRead.Check, the centre's result) write them.
    /// </summary>
    public class TerminalRecordsTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        const string OperatorCard = "110101197505050050";

        readonly SqlCeConnection oldConn = Globals.gl_conn;
        readonly string oldUser = Globals.gl_usercode;
        readonly string oldStandin = Environment.GetEnvironmentVariable("STANDIN_DIR");

        public TerminalRecordsTests()
        {
            // An empty reader: a card that an earlier test's main window still polls for is not
            // read into this test's table.
            TestEnv.StandInDir();
            Globals.gl_conn = new SqlCeConnection(@"data source = " + TestEnv.MakeTerminalDb());
            Globals.gl_conn.Open();
            Insert(true, "0001", "1", "张三", "110101198001010010", "20260101");
            Insert(false, "0001", "2", "李四", "110101199002020020", "20260110");
            Insert(true, "0001", "3", "张小明", "110101200003030030", "20260120");
            Insert(false, OperatorCard, "4", "赵六", "110101196006060060", "20260201");
        }

        public void Dispose()
        {
            Globals.gl_conn.Close();
            Globals.gl_conn = oldConn;
            Globals.gl_usercode = oldUser;
            Environment.SetEnvironmentVariable("STANDIN_DIR", oldStandin);
        }

        static void Insert(bool card, string user, string seq, string name, string idno, string date)
        {
            SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
            cmd.CommandText = card
                ? "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype,newaddr,nodesequenceno,businesscode) " +
                  "values(@usercode,@name,@idno,@querydate,@querytime,@sequenceno," + "901204" + ",'2',@newaddr,@nodesequenceno,@businesscode)"
                : "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,nodesequenceno,businesscode) values(" +
                  "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,@resultcode,@police,'1',@nodesequenceno,@businesscode)";
            cmd.Parameters.AddWithValue("@usercode", user);
            cmd.Parameters.AddWithValue("@name", name);
            cmd.Parameters.AddWithValue("@idno", idno);
            cmd.Parameters.AddWithValue("@querydate", date);
            cmd.Parameters.AddWithValue("@querytime", "093000");
            cmd.Parameters.AddWithValue("@sequenceno", seq);
            cmd.Parameters.AddWithValue("@nodesequenceno", "");
            cmd.Parameters.AddWithValue("@businesscode", "1");
            if (card)
                cmd.Parameters.AddWithValue("@newaddr", "");
            else
            {
                cmd.Parameters.AddWithValue("@resultcode", "01");
                cmd.Parameters.AddWithValue("@police", "北京市公安局");
            }
            Assert.Equal(1, cmd.ExecuteNonQuery());
            cmd.Dispose();
        }

        static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, Any).GetValue(form);
        }

        static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs call; once a form of type T shows (a modal dialog call opens), runs act on it,
        /// which closes it. A message box on the way fails the test.
        /// </summary>
        static void OnOpen<T>(Action<T> act, Action call) where T : Form
        {
            List<string> boxes = new List<string>();
            bool done = false;
            Exception error = null;
            using (Timer t = new Timer { Interval = 50 })
            {
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        boxes.Add(f.Text);
                        f.Close();
                    }
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (done || form == null) return;
                    done = true;
                    try { act(form); }
                    catch (Exception e) { error = e; form.Close(); }
                };
                t.Start();
                call();
            }
            if (error != null) throw error;
            Assert.True(done);
            Assert.Empty(boxes);
        }

        /// <summary>The sequence numbers and names the list shows, in its order.</summary>
        static string Rows(DataManager dm)
        {
            return string.Join(",", Get<ListView>(dm, "lv_records").Items.Cast<ListViewItem>()
                .Select(i => i.Text + i.SubItems[3].Text));
        }

        /// <summary>查询 on the records screen: fill runs on the opened QueryParamInput, then button.</summary>
        static void Query(DataManager dm, Action<QueryParamInput> fill, string button = "btn_ok_Click")
        {
            OnOpen<QueryParamInput>(q => { fill(q); Click(q, button); }, () => Click(dm, "btn_query_Click"));
        }

        static void Tick(QueryParamInput q, string box, bool or = false)
        {
            Get<CheckBox>(q, box).Checked = true;
            if (or)
                Get<CheckBox>(q, new Dictionary<string, string> { { "ckb_01", "ckb_sequenceno" }, { "ckb_02", "ckb_querytime" },
                    { "ckb_03", "ckb_name" }, { "ckb_04", "ckb_idno" }, { "ckb_05", "ckb_usercode" } }[box]).Checked = true;
        }

        static void Dates(QueryParamInput q, string from, string to)
        {
            Tick(q, "ckb_02");
            Get<DateTimePicker>(q, "dtp_BeginChkDate").Value = DateTime.ParseExact(from, "yyyyMMdd", null);
            Get<DateTimePicker>(q, "dtp_EndChkDate").Value = DateTime.ParseExact(to, "yyyyMMdd", null);
        }

        static DataManager Shown()
        {
            DataManager dm = new DataManager();
            dm.Show();
            return dm;
        }

        // The admin's login opens the records screen, which lists the card and check jobs' rows.
        [Fact]
        public void P11_AdminLoginListsRecords()
        {
            UserLoginNew login = new UserLoginNew();
            Get<TextBox>(login, "tb_usercode").Text = "admin";
            Get<TextBox>(login, "tb_userpwd").Text = "admin";
            string rows = null;
            OnOpen<DataManager>(dm => { rows = Rows(dm); Click(dm, "btn_close_Click"); }, () => Click(login, "btn_login_Click"));
            login.Dispose();
            Assert.Equal("1张三,2李四,3张小明,4赵六", rows);
        }

        // Date range, name, ID number and sequence number narrow the list (each ticked field ANDed to those
        // before it); a field whose 或 box is ticked is ORed to them instead.
        [Fact]
        public void Records_FilterShowsMatchingRows()
        {
            using (DataManager dm = Shown())
            {
                Query(dm, q => Dates(q, "20260105", "20260120"));
                Assert.Equal("2李四,3张小明", Rows(dm));
                Query(dm, q =>
                {
                    Dates(q, "20260101", "20260131");
                    Tick(q, "ckb_03"); Get<TextBox>(q, "tb_name").Text = "张";
                    Tick(q, "ckb_04"); Get<TextBox>(q, "tb_idno").Text = "0010";
                });
                Assert.Equal("1张三", Rows(dm));
                Query(dm, q =>
                {
                    Tick(q, "ckb_01"); Get<TextBox>(q, "tb_sequenceno").Text = "3";
                    Dates(q, "20260101", "20260131");
                    Tick(q, "ckb_03"); Get<TextBox>(q, "tb_name").Text = "张";
                });
                Assert.Equal("3张小明", Rows(dm));
                Query(dm, q =>
                {
                    Tick(q, "ckb_01"); Get<TextBox>(q, "tb_sequenceno").Text = "4";
                    Tick(q, "ckb_03", true); Get<TextBox>(q, "tb_name").Text = "张";
                });
                Assert.Equal("1张三,3张小明,4赵六", Rows(dm));
                // OK with no field ticked lists everything again.
                Query(dm, q => { });
                Assert.Equal("1张三,2李四,3张小明,4赵六", Rows(dm));
            }
        }

        // Cancel leaves the list as it was, filter and all, even with a new record in the table.
        [Fact]
        public void Records_CancelLeavesList()
        {
            using (DataManager dm = Shown())
            {
                Query(dm, q => { Tick(q, "ckb_03"); Get<TextBox>(q, "tb_name").Text = "李"; });
                Assert.Equal("2李四", Rows(dm));
                Insert(true, "0001", "5", "李五", "110101199505050050", "20260301");
                Query(dm, q => { Tick(q, "ckb_03"); Get<TextBox>(q, "tb_name").Text = "五"; }, "btn_cancel_Click");
                Assert.Equal("2李四", Rows(dm));
            }
        }

        // 读 reads the placed card and puts the user code of the usermanager row whose usercode is
        // the card number into the user code filter (not the row's userename).
        [Fact]
        public void Records_ReadCardFillsUserCode()
        {
            TestEnv.PlaceCard(TestEnv.StandInDir(), "王五", "1", "01", "19750505", "北京市东城区", OperatorCard, "北京市公安局", "20100101", "20300101");
            SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
            cmd.CommandText = "insert into usermanager (usercode, usercname, userename, userpwd) values (@c, '王五', 'wangwu', '1')";
            cmd.Parameters.AddWithValue("@c", OperatorCard);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            using (DataManager dm = Shown())
            {
                string code = null;
                bool ticked = false;
                Query(dm, q =>
                {
                    Click(q, "btn_readcard_Click");
                    code = Get<TextBox>(q, "tb_usercode").Text;
                    ticked = Get<CheckBox>(q, "ckb_05").Checked;
                });
                Assert.Equal(OperatorCard, code);
                Assert.True(ticked);
                Assert.Equal("4赵六", Rows(dm));
            }
        }
    }
}
