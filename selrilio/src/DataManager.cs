using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace selrilio
{
    /// <summary>
    /// 记录管理: lists the idcarddata records; 查询 opens QueryParamInput, and after its OK
    /// (execquery 1) the list shows the records that match mywherestr.
    /// </summary>
    public partial class DataManager : Form
    {
        public string mywherestr = "";
        public int execquery = 0;

        public DataManager()
        {
            InitializeComponent();
        }

        private void DataManager_Load(object sender, EventArgs e)
        {
            ShowRecords();
        }

        private void ShowRecords()
        {
            lv_records.Items.Clear();
            try
            {
                SqlCeCommand cmd = Globals.gl_conn.CreateCommand();
                cmd.CommandText = "select sequenceno, querydate, querytime, name, idno, resultcode, usercode from idcarddata" + mywherestr + " order by querydate, querytime";
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (rs.Read())
                {
                    ListViewItem item = new ListViewItem(rs["sequenceno"].ToString());
                    item.SubItems.Add(rs["querydate"].ToString());
                    item.SubItems.Add(rs["querytime"].ToString());
                    item.SubItems.Add(rs["name"].ToString());
                    item.SubItems.Add(rs["idno"].ToString());
                    item.SubItems.Add(rs["resultcode"].ToString());
                    item.SubItems.Add(rs["usercode"].ToString());
                    lv_records.Items.Add(item);
                }
                rs.Dispose();
                cmd.Dispose();
            }
            catch
            {
                MessageBox.Show("查询记录错误，请检查查询条件。");
            }
        }

        private void btn_query_Click(object sender, EventArgs e)
        {
            QueryParamInput queryform = new QueryParamInput();
            queryform.mydatamanager = this;
            execquery = 0;
            queryform.ShowDialog();
            queryform.Dispose();
            if (execquery == 1)
                ShowRecords();
        }

        private void btn_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
