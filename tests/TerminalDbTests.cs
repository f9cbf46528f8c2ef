using System;
using System.Data.SqlServerCe;
using Xunit;

namespace Tests
{
    public class TerminalDbTests
    {
        // Until 004 builds, the SQL below is the text the terminal gives: CardIIRead.3.cs's
        // insert of a read card and the filter QueryParamInput.btn_ok_Click builds.
        [Fact]
        public void Schema_FitsCardInsertAndQueryFilter()
        {
            string file = TestEnv.MakeTerminalDb();
            SqlCeConnection conn = new SqlCeConnection(@"data source = " + file);
            conn.Open();
            try
            {
                SqlCeCommand cmd = conn.CreateCommand();
                cmd.CommandText = "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype,newaddr,nodesequenceno,businesscode) " +
                    "values(@usercode,@name,@idno,@querydate,@querytime,@sequenceno," + "901204" + ",'2',@newaddr,@nodesequenceno,@businesscode)";
                cmd.Parameters.AddWithValue("@usercode", "test01");
                cmd.Parameters.AddWithValue("@name", "张三");
                cmd.Parameters.AddWithValue("@idno", "110101199003070012");
                cmd.Parameters.AddWithValue("@querydate", string.Format("{0:yyyyMMdd}", DateTime.Now));
                cmd.Parameters.AddWithValue("@querytime", string.Format("{0:HHmmss}", DateTime.Now));
                cmd.Parameters.AddWithValue("@sequenceno", "7");
                cmd.Parameters.AddWithValue("@newaddr", "");
                cmd.Parameters.AddWithValue("@nodesequenceno", "");
                cmd.Parameters.AddWithValue("@businesscode", "1");
                Assert.Equal(1, cmd.ExecuteNonQuery());
                cmd.Dispose();

                string today = string.Format("{0:yyyyMMdd}", DateTime.Now);
                string where_str = " where  sequenceno='7'  and (querydate>='" + today + "' and querydate<='" + today + "')  and name like '%张%'  and idno like '%0012%'  and usercode='test01' ";
                SqlCeCommand q = conn.CreateCommand();
                q.CommandText = "SELECT * FROM idcarddata" + where_str;
                SqlCeResultSet rs = q.ExecuteResultSet(ResultSetOptions.Scrollable);
                Assert.True(rs.Read());
                Assert.Equal("901204", rs["resultcode"].ToString());
                Assert.Equal("2", rs["idtype"].ToString());
                Assert.False(rs.Read());
                rs.Dispose();
                q.Dispose();
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
