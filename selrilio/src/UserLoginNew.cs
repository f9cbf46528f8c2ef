using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using WinFormHelper.OpenNETCF.GestureCF;

namespace selrilio
{
    /// <summary>
    /// 用户登录: the user code and password are checked against usermanager; a good login sets
    /// the user globals and shows the main window CardIIRead until it closes; admin, whom
    /// CardIIRead refuses checks, gets the records screen DataManager instead.
    /// </summary>
    public partial class UserLoginNew : Form
    {
        public UserLoginNew()
        {
            InitializeComponent();
        }

        private void btn_login_Click(object sender, EventArgs e)
        {
            string usercode = tb_usercode.Text.Trim();
            string usercname = null;
            string userpwd = null;
            try
            {
                SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
                cmd.CommandText = "select usercname, userpwd from usermanager where usercode = @usercode";
                cmd.Parameters.AddWithValue("@usercode", usercode);
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                if (rs.Read())
                {
                    usercname = rs["usercname"].ToString();
                    userpwd = rs["userpwd"].ToString();
                }
                rs.Dispose();
                cmd.Dispose();
            }
            catch
            {
                MessageBox.Show("读取用户信息错误，请检查数据库。");
                return;
            }
            if (usercode.Length <= 0 || userpwd == null || userpwd != tb_userpwd.Text)
            {
                MessageBox.Show("用户名或密码错误，请重新输入。", "登录", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                tb_userpwd.Text = "";
                return;
            }
            Globals.gl_usercode = usercode;
            Globals.gl_usercname = usercname;
            Globals.gl_userpwd = userpwd;
            tb_userpwd.Text = "";

            Form mainform = usercode == "admin" ? (Form)new DataManager() : new CardIIRead();
            this.Hide();
            GestureCFContext.ShowDialog(mainform, true);
            this.Show();
        }

        private void btn_exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
