/*
 * Collects query criteria on a small dialog, turns them into a SQL where clause, and hands it to
 * the DataManager before closing. Each criterion (sequence number, date range, name, ID number,
 * user code) is used only when its left-column box ckb_01 to ckb_05 is ticked, and is joined to
 * the clauses before it with "or" if its right-column box is ticked, else "and". mydatamanager
 * must be assigned before OK or Cancel is pressed, since both write to it. The read button can
 * fill the user code from a card by matching it against the usermanager table.
 */
using IxteLix.CommonUtils;

using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Threading;
using System.IO;


namespace selrilio
{
    public partial class QueryParamInput : Form
    {
        public DataManager mydatamanager;

        public QueryParamInput()
        {
            InitializeComponent();
        }

        private void button_Close_Click(object sender, EventArgs e)
        {

        }

        private void button_Save_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Built by btn_ok_Click and passed to mydatamanager.mywherestr; when no criterion is
        /// ticked it remains empty and gets no " where " prefix.
        /// </summary>
        public string where_str = "";

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as is.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private void QueryParamInput_Load(object sender, EventArgs e)
        {

            // Replaces the fixed designer value, so both pickers open on the current date and
            // time.
            dtp_BeginChkDate.Value = System.DateTime.Now;
            dtp_EndChkDate.Value = System.DateTime.Now;

        }

        private void label2_ParentChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clauses are appended in a fixed order, and "or" joins are not bracketed, so SQL's higher
        /// AND precedence decides grouping. Example: ckb_03 and ckb_05 ticked, name "ab", user code
        /// "7", ckb_usercode ticked gives " where  name like '%ab%'  or usercode='7' ".
        /// </summary>
        private void btn_ok_Click(object sender, EventArgs e)
        {

            if (ckb_01.Checked)
            {
                if (ckb_sequenceno.Checked)
                {
                    where_str = " sequenceno='" + EscapeSql(tb_sequenceno.Text) + "' ";
                }
                else
                {
                    where_str = " sequenceno='" + EscapeSql(tb_sequenceno.Text) + "' ";
                }
            }

            if (ckb_02.Checked)
            {
                if (where_str.Length > 0)
                {
                    // Dates are written as yyyyMMdd text, whose fixed width makes string
                    // comparison follow date order; the range is inclusive at both ends.
                    if (ckb_querytime.Checked)
                        where_str = where_str + " or (querydate>='" + string.Format("{0:yyyyMMdd}", dtp_BeginChkDate.Value) + "'" + " and querydate<='" + string.Format("{0:yyyyMMdd}", dtp_EndChkDate.Value) + "') ";
                    else
                        where_str = where_str + " and (querydate>='" + string.Format("{0:yyyyMMdd}", dtp_BeginChkDate.Value) + "'" + " and querydate<='" + string.Format("{0:yyyyMMdd}", dtp_EndChkDate.Value) + "') ";
                }
                else
                {
                    where_str = " (querydate>='" + string.Format("{0:yyyyMMdd}", dtp_BeginChkDate.Value) + "'" + " and querydate<='" + string.Format("{0:yyyyMMdd}", dtp_EndChkDate.Value) + "') ";
                }
            }
            if (ckb_03.Checked)
            {
                if (where_str.Length > 0)
                {
                    if (ckb_name.Checked)
                        where_str = where_str + " or name like '%" + EscapeSql(tb_name.Text) + "%' ";
                    else
                        where_str = where_str + " and name like '%" + EscapeSql(tb_name.Text) + "%' ";
                }
                else
                {
                    where_str = " name like '%" + EscapeSql(tb_name.Text) + "%' ";
                }
            }

            if (ckb_04.Checked)
            {
                if (where_str.Length > 0)
                {
                    if (ckb_idno.Checked)
                        where_str = where_str + " or idno like '%" + EscapeSql(tb_idno.Text) + "%' ";
                    else
                        where_str = where_str + " and idno like '%" + EscapeSql(tb_idno.Text) + "%' ";
                }
                else
                {
                    where_str = " idno like '%" + EscapeSql(tb_idno.Text) + "%' ";
                }
            }

            if (ckb_05.Checked)
            {
                if (where_str.Length > 0)
                {
                    if (ckb_usercode.Checked)
                        where_str = where_str + " or usercode='" + EscapeSql(tb_usercode.Text) + "' ";
                    else
                        where_str = where_str + " and usercode='" + EscapeSql(tb_usercode.Text) + "' ";
                }
                else
                {
                    where_str = " usercode='" + EscapeSql(tb_usercode.Text) + "' ";
                }
            }

            if (where_str.Length > 0)
            {
                where_str = " where " + where_str;
            }
            // execquery = 1 tells the DataManager the where string is to be run; Cancel sets it to
            // 0 instead.
            mydatamanager.mywherestr = where_str;

            mydatamanager.execquery = 1;
            
            this.Close();
            
            
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            mydatamanager.execquery = 0;
            this.Close();

        }
        private void ckb_01_CheckStateChanged(object sender, EventArgs e)
        {
            
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // ShowSip is called with mode 0 here, mode 1 by button4, and button5 calls HideSip.
            CommonUtils.ShowSip(0);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            CommonUtils.ShowSip(1);
        }

        private void button5_Click(object sender, EventArgs e)
        {
            CommonUtils.HideSip();
        }

        private void label6_ParentChanged(object sender, EventArgs e)
        {

        }

        private void btn_readcard_Click(object sender, EventArgs e)
        {
            IDCardProc.IDCardReader.IDCardInfo m_IdInfo = new IDCardProc.IDCardReader.IDCardInfo();
            IDCardProc.IDCardReader.IDCardInfoBuffer m_Buffer = new IDCardProc.IDCardReader.IDCardInfoBuffer();
            // The card is read into m_IdInfo, with its image written as tmpimg.jpg beside the
            // executable; on failure nothing on the form changes.
            if (IDCardProc.IDCardReader.ReadCardInfoToBuffer(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + "tmpimg.jpg", ref m_IdInfo, ref m_Buffer) == true)
            {

                // The beep is a pulse on GPIO 88: when gl_readerport is 1 the line is cleared to
                // start and set to end, otherwise set then cleared.
                if (Globals.gl_ReadCardBeep == 1)
                {
                    if (Globals.gl_readerport == 1)
                    { CommonUtils.ClearGpio(88); }
                    else
                    { CommonUtils.SetGpio(88); }
                }

                // Pulse length; the UI thread blocks for these 250 ms.
                Thread.Sleep(250);
                if (Globals.gl_ReadCardBeep == 1)
                {
                    if (Globals.gl_readerport == 1)
                    { CommonUtils.SetGpio(88); }
                    else
                    { CommonUtils.ClearGpio(88); }
                }

                SqlCeCommand gl_scmd = Globals.gl_conn.CreateCommand();
                gl_scmd.CommandText = " SELECT * FROM usermanager ";
                // Scrollable lets ReadFirst position on the first row before the forward scan.
                ResultSetOptions options = ResultSetOptions.Scrollable | ResultSetOptions.Sensitive |
                                               ResultSetOptions.Updatable;
                SqlCeResultSet rs = gl_scmd.ExecuteResultSet(options);
                // An empty table skips the scan; with no matching usercode the loop ends after the
                // last row and the form is left as it was.
                if (rs.ReadFirst())
                {
                    do
                    {
                        if (rs["usercode"].ToString() == m_IdInfo.CardNo)
                        {
                            // The matched row's usercode becomes the usercode filter: ckb_05 is
                            // ticked.
                            tb_usercode.Text = rs["usercode"].ToString();
                            ckb_05.Checked = true;
                            break;
                        }
                    }
                    while (rs.Read());
                }
                // Result set and command are disposed here only on the success path after reading.
                rs.Dispose();
                gl_scmd.Dispose();
            }

        }

        private void dateTimePicker2_ValueChanged(object sender, EventArgs e)
        {

        }

    }

}
