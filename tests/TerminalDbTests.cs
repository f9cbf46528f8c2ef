using System;
using System.Data.SqlServerCe;
using System.Reflection;
using selrilio;
using Xunit;

namespace Tests
{
    public class TerminalDbTests
    {
        static void Set(object form, string field, string member, object value)
        {
            object c = form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            c.GetType().GetProperty(member).SetValue(c, value);
        }

        // A card read on the 二代证 tab (CardIIRead.timer1_Tick) writes its record with the
        // code's insert.
        static void ReadCard(string name, string sex, string idno)
        {
            TestEnv.FlashDisk();
            TestEnv.PlaceCard(TestEnv.StandInDir(), name, sex, "01", "19800101", "北京市东城区示例大街1号", idno,
                "北京市公安局东城分局", "20100101", "20300101");
            CardIIRead f = new CardIIRead();
            typeof(CardIIRead).GetField("chkresultdlg", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, new CardChkResult());
            typeof(CardIIRead).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(f, new object[] { null, EventArgs.Empty });
            f.Dispose();
        }

        // The shipped schema takes the card insert, and the filter that QueryParamInput's OK
        // builds from every field runs on it and picks the matching record.
        [Fact]
        public void Schema_FitsCardInsertAndQueryFilter()
        {
            SqlCeConnection conn = new SqlCeConnection(@"data source = " + TestEnv.MakeTerminalDb());
            conn.Open();
            Globals.gl_conn = conn;
            Globals.gl_usercode = "test01";
            try
            {
                ReadCard("张三", "1", "110101198001010010");
                ReadCard("李四", "2", "110101199002020020");
                ReadCard("张三", "1", "110101198001010010");

                QueryParamInput q = new QueryParamInput();
                q.mydatamanager = new DataManager();
                foreach (string ckb in new[] { "ckb_01", "ckb_02", "ckb_03", "ckb_04", "ckb_05" })
                    Set(q, ckb, "Checked", true);
                Set(q, "tb_sequenceno", "Text", "3");
                Set(q, "dtp_BeginChkDate", "Value", DateTime.Now);
                Set(q, "dtp_EndChkDate", "Value", DateTime.Now);
                Set(q, "tb_name", "Text", "张");
                Set(q, "tb_idno", "Text", "0010");
                Set(q, "tb_usercode", "Text", "test01");
                typeof(QueryParamInput).GetMethod("btn_ok_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(q, new object[] { null, EventArgs.Empty });
                Assert.Equal(1, q.mydatamanager.execquery);

                SqlCeCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT * FROM idcarddata" + q.mydatamanager.mywherestr;
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                Assert.True(rs.Read());
                Assert.Equal("3", rs["sequenceno"].ToString());
                Assert.Equal("901204", rs["resultcode"].ToString());
                Assert.Equal("2", rs["idtype"].ToString());
                Assert.False(rs.Read());
                rs.Dispose();
                cmd.Dispose();
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
