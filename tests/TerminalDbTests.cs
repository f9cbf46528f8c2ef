using System;
using System.Data.SqlServerCe;
using System.Reflection;
using System.Windows.Forms;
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

        static void Insert(SqlCeConnection conn, string seq, string name, string idno, string date)
        {
            // CardIIRead.3.cs's insert of a read card, as the code gives it.
            SqlCeCommand cmd = conn.CreateCommand();
            cmd.CommandText = "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype,newaddr,nodesequenceno,businesscode) " +
                "values(@usercode,@name,@idno,@querydate,@querytime,@sequenceno," + "901204" + ",'2',@newaddr,@nodesequenceno,@businesscode)";
            cmd.Parameters.AddWithValue("@usercode", "test01");
            cmd.Parameters.AddWithValue("@name", name);
            cmd.Parameters.AddWithValue("@idno", idno);
            cmd.Parameters.AddWithValue("@querydate", date);
            cmd.Parameters.AddWithValue("@querytime", "120000");
            cmd.Parameters.AddWithValue("@sequenceno", seq);
            cmd.Parameters.AddWithValue("@newaddr", "");
            cmd.Parameters.AddWithValue("@nodesequenceno", "");
            cmd.Parameters.AddWithValue("@businesscode", "1");
            Assert.Equal(1, cmd.ExecuteNonQuery());
            cmd.Dispose();
        }

        // The shipped schema takes the card insert, and the filter that QueryParamInput's OK
        // builds from every field runs on it and picks the matching record.
        [Fact]
        public void Schema_FitsCardInsertAndQueryFilter()
        {
            SqlCeConnection conn = new SqlCeConnection(@"data source = " + TestEnv.MakeTerminalDb());
            conn.Open();
            try
            {
                string today = string.Format("{0:yyyyMMdd}", DateTime.Now);
                Insert(conn, "7", "张三", "110101198001010010", today);
                Insert(conn, "8", "李四", "110101199002020020", today);
                Insert(conn, "7", "张三", "110101198001010010", "20200101");

                QueryParamInput q = new QueryParamInput();
                q.mydatamanager = new DataManager();
                foreach (string ckb in new[] { "ckb_01", "ckb_02", "ckb_03", "ckb_04", "ckb_05" })
                    Set(q, ckb, "Checked", true);
                Set(q, "tb_sequenceno", "Text", "7");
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
                Assert.Equal(today, rs["querydate"].ToString());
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
