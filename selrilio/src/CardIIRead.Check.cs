/*
 * Runs one identity check from the CardIIRead form: it validates the card number, name and
 * business code, fetches a node sequence number, logs in to the remote service while loggedin is
 * 0, then queries it through CommInterface.Common_CheckCustomInfo up to three times. Login
 * failures, exhausted retries and successful queries each try to write a row to the local
 * idcarddata table, built through AddIdCardParameters, which also advances the shared
 * Globals.gl_LocalSequenceno. Both failure paths store result code '000207', draw a timeout
 * message onto pictureBox3's image and may auto-print. Success stores the returned code and office
 * and shows them with the downloaded photo in a CardChkResult dialog. Tab 0 also packs name,
 * number and office into the idcardbuff frame, while tab 1 pauses timer1 during the check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using WinFormHelper;
using WinFormHelper.OpenNETCF.GestureCF;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.IO.Ports;
using System.Data.SqlServerCe;
using CommonInterface;
using IxteLix.CommonUtils;

namespace selrilio {
    public partial class CardIIRead : Form {

        /// <summary>
        /// Shows the office returned by the check; a tab-0 run clears it first and fills it only
        /// after a successful query.
        /// </summary>
        private TextBox tb_police;
        /// <summary>
        /// 0 means the next check must log in first; this code only ever sets it to 1.
        /// </summary>
        private int loggedin = 0;

        private void btn_OneChk_Click(object sender, EventArgs e) {
            /* 核查主function */
            if (Globals.gl_usercode == "admin") {
                MessageBox.Show("管理员帐户不能使用核查功能。", "注意", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            /* 检查原有保存记录是否已经超出限度 */
            SysUtils.CheckDBRecord(Globals.gl_chksave, Globals.gl_savecount);
            // These checks use the trimmed values from getcardno and getcardname; blank values
            // stop here before any network or database work.
            if (getcardno().Trim().Length <= 0 ||
               getcardname().Trim().Length <= 0) {
                MessageBox.Show("身份证号码或姓名错误，请检查。");

                return;
            }
            // Only 15- or 18-character numbers pass. For 15 characters the last one (index 14)
            // must be a digit; for 18 characters index 16 must be a digit and index 17 is not
            // tested, so a number ending in X is accepted.
            if (getcardno().Trim().Length != 15 &&
               getcardno().Trim().Length != 18) {
                MessageBox.Show("身份证号码错误，请检查。");

                return;
            }
            if (getcardno().Trim().Length == 15) {
                if (getcardno().Trim()[14] < '0' ||
                   getcardno().Trim()[14] > '9') {
                    MessageBox.Show("身份证号码错误，请检查。");

                    return;
                }
            }
            if (getcardno().Trim().Length == 18) {
                if (getcardno().Trim()[16] < '0' ||
                   getcardno().Trim()[16] > '9') {
                    MessageBox.Show("身份证号码错误，请检查。");

                    return;
                }
            }
            // SelectedIndex -1 means nothing is chosen; index 0 is refused further down, so only
            // indexes from 1 reach the server, sent and stored as their decimal string.
            if (cb_businesscode.SelectedIndex == -1) {
                MessageBox.Show("请选择业务代码。");

                return;
            }

            // Cleared so a result left from an earlier check is not carried into this one.
            Globals.gl_chkresult = "";
            // For tab 0 the frame in idcardbuff is rebuilt now from the name and number alone, so
            // it does not keep the previous person's data if this check fails; after a successful
            // query it is rebuilt again with the office added.
            if (tabControl1.SelectedIndex == 0) {
                Encoding unicode = Encoding.Unicode;
                Encoding gB2312 = Encoding.GetEncoding(936);
                tb_police.Text = "";
                idcardlen[0] = 0;
                serialreader = 0;
                // The ten header bytes are copied as they are, and bytes 10 to 2047 are zeroed
                // before any field is placed.
                byte[] pattern = {0xaa, 0xaa, 0xaa, 0x96, 0x69, 0x05, 0x08,
                                     0x00, 0x00,0x90 };
                byte checksum = 0;
                int i;
                idcardlen[0] = 0;
                for (i = 0; i < 10; i++) idcardbuff[i] = pattern[i];
                for (i = 10; i < 2048; i++) idcardbuff[i] = 0;
                byte[] namebytes = unicode.GetBytes(tb_name.Text.Trim());
                // Text is written as UTF-16 little-endian, two bytes per character, with the name
                // from offset 14 and the number from offset 136; an 18-character number fills
                // bytes 136 to 171, ending just before offset 172 where the office goes in the
                // later rebuild.
                for (i = 0; i < namebytes.Length; i++) idcardbuff[14 + i] = namebytes[i];
                byte[] idcardstr = unicode.GetBytes(tb_idno.Text.Trim());
                for (i = 0; i < idcardstr.Length; i++) idcardbuff[136 + i] = idcardstr[i];

                idcardbuff[10] = 0x01;
                idcardbuff[11] = 0x00;
                idcardbuff[12] = 0x04;
                idcardbuff[13] = 0x00;

                // The checksum XORs the 0x509 bytes from offset 5 through 0x50D and is stored at
                // 0x50E, so idcardlen becomes 0x50F (1295) bytes; every field must be placed
                // before this loop runs or the checksum will not cover it.
                for (i = 0; i < 0x509; i++) checksum ^= idcardbuff[5 + i];
                idcardbuff[0x50e] = checksum;
                idcardlen[0] = 0x50f;
                serialreader = 0;

            }
            String tmppolice = "";

            /* 获取用户输入的身份证名称号码姓名等信息 */
            if (cb_businesscode.SelectedIndex == 0) {
                MessageBox.Show("不支持当前业务");
                return;
            }

            String namestr;
            String idstr;
            // The name and number come from the tab that is showing: tab 0 uses tb_name and
            // tb_idno, tab 1 uses tb_2name and tb_2idno and pauses timer1, which most later exits
            // turn back on when tab 1 is showing.
            if (tabControl1.SelectedIndex == 0) {
                namestr = tb_name.Text;
                idstr = tb_idno.Text;
            }
            else {
                timer1.Enabled = false;
                namestr = tb_2name.Text;
                idstr = tb_2idno.Text;
            }

            Encoding unicodeEncoding = Encoding.Unicode;
            Encoding chineseEncoding = Encoding.GetEncoding(936);
            byte[] tst2 = unicodeEncoding.GetBytes(namestr);

            // This test is on the untrimmed text, unlike the earlier card-number checks.
            if (namestr.Length <= 0 || idstr.Length <= 0) {
                MessageBox.Show("请输入姓名或身份证号码。");
                if (tabControl1.SelectedIndex == 1) {
                    timer1.Enabled = true;
                }
                return;
            }

            /* 首先检查系统日期是否已经设定 */
            DateTime nowadate;
            // Reading the clock is wrapped so a failure shows the date hint; the one timestamp
            // taken here is reused for every stored date, time and Globals field of this run.
            try {
                nowadate = DateTime.Now;
            }
            catch {
                MessageBox.Show("可能是系统日期未设置，请检查后设置。");
                return;
            }
            int rcount;
            String result2 = "";
            String state2 = "";
            String msg2 = "";
            String police = "";
            String mmpolice = "";
            // A node sequence number must be obtained before any login or query; when it fails
            // nothing is stored.
            if (SysUtils.RecvNodeSequenceno() == false) {
                MessageBox.Show("取网点顺序号错误，请检查顺序号服务器。");
                if (tabControl1.SelectedIndex == 1) {
                    timer1.Enabled = true;
                }
                return;
            }

            /* 下面执行认证操作,如果本机登录与以前的登录相同，则避免重新
             * 登录，否则执行一次登录操作，不再进行详细的警告、提示，只作
             * 最简单的信息交互，以加快速度
             */
            if (Globals.gl_usercode != "admin" && loggedin == 0) {
                // Login runs only once per form instance. After a success, loggedin is set to 1
                // and later checks go straight to the query. (localexecchk is the auto-check
                // setting from systemconfig.execchk.)
                if (CommInterface.Common_ValidUser(myinterface,
                   remote_serverip, remote_chkusername, Globals.gl_usercname, remote_chkpassword,
                   httpuseproxy, httpproxyparam, out police) == false) {
                    // A failed login is still recorded: the row gets result code '000207', an
                    // empty office and idtype '1' for tab 0, or '2' plus the new address for tab
                    // 1. Any database error is swallowed, so the timeout display and printing
                    // below still run.
                    try {
                        // GetLocalSequenceno runs before AddIdCardParameters, which then
                        // pre-increments gl_LocalSequenceno; if it holds 41 at that point the row
                        // stores '42' and gl_sequenceno below also becomes '42'.
                        SysUtils.GetLocalSequenceno();

                        SqlCeCommand execcmd = Globals.gl_conn.CreateCommand();
                        AddIdCardParameters(execcmd, namestr, idstr, nowadate);
                        if (tabControl1.SelectedIndex == 0)
                            execcmd.CommandText =
                                "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,nodesequenceno,businesscode) values(" +
                                "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,'000207','','1',@nodesequenceno,@businesscode)";
                        else {
                            execcmd.CommandText =
                            "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,newaddr,nodesequenceno,businesscode) values(" +
                            "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,'000207','','2',@newaddr,@nodesequenceno,@businesscode)";
                            execcmd.Parameters.AddWithValue("@newaddr", tb_2newaddr.Text);
                        }

                        execcmd.ExecuteNonQuery();
                        execcmd.Dispose();
                        // After each insert the shared connection is closed and reopened between
                        // BeginShareLocked and EndShareLocked, and then the Globals fields
                        // describing the last stored query are updated.
                        SysUtils.BeginShareLocked();
                        Globals.gl_conn.Close();
                        Globals.gl_conn.Open();
                        SysUtils.EndShareLocked();
                        // gl_currsavecount is raised only after ExecuteNonQuery returns, so an
                        // insert that throws is not counted.
                        Globals.gl_currsavecount++;
                        Globals.gl_querydate = String.Format("{0:yyyyMMdd}", nowadate);
                        Globals.gl_sequenceno = Globals.gl_LocalSequenceno.ToString();
                        Globals.gl_querydatetime = String.Format("{0:yyyy-MM-dd HH:mm:ss}", nowadate);
                        Globals.gl_cardno = idstr;
                    }
                    catch {
                    }
                    // Code '07' with this timeout text is used both for a failed login and for
                    // exhausted retries, and it is this text that gets drawn and printed.
                    Globals.gl_resultcode = "07";
                    Globals.gl_chkresult = "人行返回超时";
                    lbl_state.Text = Globals.gl_chkresult;
                    // The status text is drawn straight into pictureBox3's image, so the bitmap
                    // itself carries the message; with no image nothing is drawn.
                    Graphics gs = null;
                    if (pictureBox3.Image != null) {
                        gs = Graphics.FromImage(pictureBox3.Image);
                        if (lbl_state.Text.Length > 0) {
                            String strmsg = lbl_state.Text;
                            String strline = "";
                            #region  回避WindowsMobile5.0 DrawString 问题
                            // This 19-character string serves only as a width ruler: its measured
                            // width in bold 11-point font becomes stdlen, the target width of one
                            // drawn line.
                            String messagestr = "中国人民解放军中国人民解放军中国人民解";
                            int strmsglen = strmsg.Length;
                            int idx = 0;
                            int y_p = 211;
                            int n_len = 11;
                            int stdlen = 0;
                            SizeF measuresize = new SizeF();
                            measuresize = gs.MeasureString(messagestr, new Font("黑体", 11, FontStyle.Bold));
                            stdlen = (int)measuresize.Width;
                            // Each pass draws one line at x 12, starting at y 211 and moving down
                            // 15 pixels. While more characters remain than n_len, a line starts at
                            // 11 characters and grows one at a time until its width is within 2
                            // pixels of stdlen, goes past it, or would run beyond the text. The
                            // six-character timeout message takes the else branch and is drawn as
                            // a single line at y 211.
                            while (strmsglen > 0) {
                                if (strmsglen > n_len) {
                                    n_len = 11;
                                    while ((true)) {
                                        strline = strmsg.Substring(idx, n_len);
                                        measuresize = gs.MeasureString(strline, new Font("黑体", 11, FontStyle.Bold));
                                        if ((measuresize.Width >= stdlen - 2) && (measuresize.Width <= stdlen + 2)) break;
                                        if (measuresize.Width < stdlen) {
                                            // Growth stops at the remaining length, so Substring
                                            // never reads past the end of the message.
                                            if ((strmsglen <= n_len) || (n_len + 1 > strmsglen)) break;
                                            n_len++;
                                        }
                                        else {
                                            break;
                                        }
                                    }
                                    // If adding the 15th character pushed the width past stdlen +
                                    // 2, n_len falls back to 14 and the line ends there.
                                    if (measuresize.Width > stdlen + 2) n_len--;
                                    gs.DrawString((strmsg.Substring(idx, n_len)),
                                                   new Font("黑体", 11, FontStyle.Bold),
                                                   new SolidBrush(Color.Black), 12, y_p);
                                    idx = idx + n_len;
                                    strmsglen = strmsglen - n_len;
                                }
                                else {
                                    // n_len still holds the previous line's length, so this last
                                    // line is whatever remainder is no longer than that.
                                    gs.DrawString((strmsg.Substring(idx, strmsglen)),
                                                   new Font("黑体", 11, FontStyle.Bold),
                                                   new SolidBrush(Color.Black), 12, y_p);
                                    idx = idx + strmsglen;
                                    strmsglen = 0;
                                }

                                y_p = y_p + 15;
                            }
                            #endregion
                        }
                        if (gs != null) gs.Dispose();
                    }
                    // Auto-print follows the text in prtserverip: 'local' prints on the device,
                    // while 'client:' or 'server:' passes the address and port; the tests are
                    // separate, so a value matching both runs both prints.
                    if (Globals.gl_AutoChkPrint == 1) {
                        if (Globals.prtserverip.IndexOf("local") >= 0) {
                            printidchkpic(0, null, 0);
                        }
                        if (Globals.prtserverip.IndexOf("client:") >= 0 ||
                           Globals.prtserverip.IndexOf("server:") >= 0) {
                            printidchkpic(1, Globals.prtserverip, Globals.prtserverport);
                        }
                    }
                    // This path returns without setting loggedin, so the next click repeats the
                    // login.
                    MessageBox.Show("登录错误");
                    if (tabControl1.SelectedIndex == 1) {
                        timer1.Enabled = true;
                    }
                    return;
                }
                loggedin = 1;
            }
            /* 实际执行核查部分代码 */
            police = "";
            // The hint is shown and refreshed at once because the query and the retry sleeps below
            // block the UI thread, which would otherwise not repaint it.
            MessageHint mymsg = new MessageHint();
            mymsg.sethint("请等待正在核查...");
            mymsg.Left = 60;
            mymsg.Top = 91;
            mymsg.Show();
            mymsg.Refresh();
            int iiiretry = 0;
            bool chkok = false;
            // Common_CheckCustomInfo is called at most three times: after the first and second
            // failures iiiretry is 0 and then 1, so the loop waits and retries; after the third
            // failure it is 2 and the loop ends with chkok false.
            while (true) {
                if (CommInterface.Common_CheckCustomInfo(myinterface,
                   remote_serverip, Globals.gl_orgcode,
                   idstr, namestr, cb_businesscode.SelectedIndex.ToString(), "0001", httpuseproxy, httpproxyparam,
                   out state2, out mmpolice, out police, out result2, out msg2, out tmppolice) == true) {
                    chkok = true;
                    break;
                }
                if (iiiretry >= 2) break;
                mymsg.sethint("核查错误，正在准备重新核查...");
                mymsg.Refresh();
                // Between attempts the LED flashes and, when gl_ReadCardBeep is 1, GPIO 88 is
                // switched four times around sleeps of 5, 1 and 2 seconds, about 8 seconds per
                // retry on the UI thread; the pattern starts with ClearGpio when gl_readerport is
                // 1 and with SetGpio otherwise.
                SysUtils.StartLedFlash();
                if (Globals.gl_ReadCardBeep == 1) {
                    if (Globals.gl_readerport == 1)
                        CommonUtils.ClearGpio((UInt32)88);
                    else
                        CommonUtils.SetGpio((UInt32)88);
                }
                System.Threading.Thread.Sleep(5000);
                if (Globals.gl_ReadCardBeep == 1) {
                    if (Globals.gl_readerport == 1)
                        CommonUtils.SetGpio((UInt32)88);
                    else
                        CommonUtils.ClearGpio((UInt32)88);
                }
                System.Threading.Thread.Sleep(1000);
                if (Globals.gl_ReadCardBeep == 1) {
                    if (Globals.gl_readerport == 1)
                        CommonUtils.ClearGpio((UInt32)88);
                    else
                        CommonUtils.SetGpio((UInt32)88);
                }
                System.Threading.Thread.Sleep(2000);
                if (Globals.gl_ReadCardBeep == 1) {
                    if (Globals.gl_readerport == 1)
                        CommonUtils.SetGpio((UInt32)88);
                    else
                        CommonUtils.ClearGpio((UInt32)88);
                }
                iiiretry++;
                mymsg.sethint("正在进行第" + iiiretry.ToString() + "次重新核查，请等待...");
                mymsg.Refresh();
            }
            // All attempts failed: the same '000207' row as for a failed login is stored, then the
            // hint is replaced, hidden and disposed so it does not cover the form while the
            // message is drawn.
            if (chkok == false) {
                try {
                    SysUtils.GetLocalSequenceno();

                    SqlCeCommand execcmd = Globals.gl_conn.CreateCommand();
                    AddIdCardParameters(execcmd, namestr, idstr, nowadate);

                    if (tabControl1.SelectedIndex == 0)
                        execcmd.CommandText =
                            "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,nodesequenceno,businesscode) values(" +
                            "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,'000207','','1',@nodesequenceno,@businesscode)";
                    else {
                        execcmd.CommandText =
                        "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,newaddr,nodesequenceno,businesscode) values(" +
                        "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,'000207','','2',@newaddr,@nodesequenceno,@businesscode)";
                        execcmd.Parameters.AddWithValue("@newaddr", tb_2newaddr.Text);
                    }
                    execcmd.ExecuteNonQuery();
                    execcmd.Dispose();
                    SysUtils.BeginShareLocked();
                    Globals.gl_conn.Close();
                    Globals.gl_conn.Open();
                    SysUtils.EndShareLocked();
                    Globals.gl_currsavecount++;
                    Globals.gl_querydate = String.Format("{0:yyyyMMdd}", nowadate);
                    Globals.gl_sequenceno = Globals.gl_LocalSequenceno.ToString();
                    Globals.gl_querydatetime = String.Format("{0:yyyy-MM-dd HH:mm:ss}", nowadate);
                    Globals.gl_cardno = idstr;
                }
                catch {
                }
                Globals.gl_resultcode = "07";
                Globals.gl_chkresult = "人行返回超时";
                lbl_state.Text = Globals.gl_chkresult;
                mymsg.sethint("人行返回超时，正在自动打印...");
                System.Threading.Thread.Sleep(100);
                mymsg.Hide();
                mymsg.Refresh();
                mymsg.Dispose();
                // Refresh and DoEvents repaint the form after the hint closes and before the
                // status is drawn and printed.
                this.Refresh();
                Application.DoEvents();
                Graphics g = null;
                if (pictureBox3.Image != null) {
                    g = Graphics.FromImage(pictureBox3.Image);
                    if (lbl_state.Text.Length > 0) {
                        String strmsg = lbl_state.Text;
                        String strline = "";
                        #region  回避WindowsMobile5.0 DrawString 问题
                        String messagestr = "中国人民解放军中国人民解放军中国人民解";
                        int strmsglen = strmsg.Length;
                        int idx = 0;
                        int y_p = 211;
                        int n_len = 11;
                        int stdlen = 0;
                        SizeF measuresize = new SizeF();
                        measuresize = g.MeasureString(messagestr, new Font("黑体", 11, FontStyle.Bold));
                        stdlen = (int)measuresize.Width;
                        while (strmsglen > 0) {
                            if (strmsglen > n_len) {
                                n_len = 11;
                                while ((true)) {
                                    strline = strmsg.Substring(idx, n_len);
                                    measuresize = g.MeasureString(strline, new Font("黑体", 11, FontStyle.Bold));
                                    if ((measuresize.Width >= stdlen - 2) && (measuresize.Width <= stdlen + 2)) break;
                                    if (measuresize.Width < stdlen) {
                                        if ((strmsglen <= n_len) || (n_len + 1 > strmsglen)) break;
                                        n_len++;
                                    }
                                    else {
                                        break;
                                    }
                                }
                                if (measuresize.Width > stdlen + 2) n_len--;
                                g.DrawString((strmsg.Substring(idx, n_len)),
                                               new Font("黑体", 11, FontStyle.Bold),
                                               new SolidBrush(Color.Black), 12, y_p);
                                idx = idx + n_len;
                                strmsglen = strmsglen - n_len;
                            }
                            else {
                                g.DrawString((strmsg.Substring(idx, strmsglen)),
                                               new Font("黑体", 11, FontStyle.Bold),
                                               new SolidBrush(Color.Black), 12, y_p);
                                idx = idx + strmsglen;
                                strmsglen = 0;
                            }

                            y_p = y_p + 15;
                        }
                        #endregion
                    }
                    if (g != null) g.Dispose();
                }
                if (Globals.gl_AutoChkPrint == 1) {
                    if (Globals.prtserverip.IndexOf("local") >= 0) {
                        printidchkpic(0, null, 0);
                    }
                    if (Globals.prtserverip.IndexOf("client:") >= 0 ||
                       Globals.prtserverip.IndexOf("server:") >= 0) {
                        printidchkpic(1, Globals.prtserverip, Globals.prtserverport);
                    }
                }
                if (tabControl1.SelectedIndex == 1) {
                    timer1.Enabled = true;
                }
                return;
            }
            // On success lbl_state joins the result code and message with a colon, while
            // gl_chkresult keeps only the message.
            mymsg.Dispose();
            this.Refresh();
            Application.DoEvents();
            tb_police.Text = police;
            Globals.gl_chkresult = msg2;
            lbl_state.Text = result2 + ":" + msg2;
            /* 插入本地记录 */
            try {
                SysUtils.GetLocalSequenceno();
                SqlCeCommand mycommand = Globals.gl_conn.CreateCommand();
                AddIdCardParameters(mycommand, namestr, idstr, nowadate);
                // Unlike the failure rows, this one stores the returned result code and office;
                // null values become empty strings.
                mycommand.Parameters.AddWithValue("@resultcode", result2 ?? "");
                mycommand.Parameters.AddWithValue("@police", police ?? "");
                if (tabControl1.SelectedIndex == 0)
                    mycommand.CommandText =
                        "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,nodesequenceno,businesscode) values(" +
                        "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,@resultcode,@police,'1',@nodesequenceno,@businesscode)";
                else {
                    mycommand.CommandText =
                    "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,police,idtype,newaddr,nodesequenceno,businesscode) values(" +
                    "@usercode,@name,@idno,@querydate,@querytime,@sequenceno,@resultcode,@police,'2',@newaddr,@nodesequenceno,@businesscode)";
                    mycommand.Parameters.AddWithValue("@newaddr", tb_2newaddr.Text);
                }
                mycommand.ExecuteNonQuery();
                mycommand.Dispose();
                SysUtils.BeginShareLocked();
                Globals.gl_conn.Close();
                Globals.gl_conn.Open();
                SysUtils.EndShareLocked();
                Globals.gl_currsavecount++;
                Globals.gl_querydate = String.Format("{0:yyyyMMdd}", nowadate);
                Globals.gl_sequenceno = Globals.gl_LocalSequenceno.ToString();
                Globals.gl_querydatetime = String.Format("{0:yyyy-MM-dd HH:mm:ss}", nowadate);
                Globals.gl_cardno = idstr;
            }
            catch {

            }
            // The office is also kept in myPolice; tab 0 then rebuilds the frame with the same
            // layout and checksum, now with the office at offset 172.
            myPolice = police;
            if (tabControl1.SelectedIndex == 0) {
                Encoding unicode = Encoding.Unicode;
                byte[] pattern = {0xaa, 0xaa, 0xaa, 0x96, 0x69, 0x05, 0x08,
                                     0x00, 0x00,0x90 };
                byte checksum = 0;
                idcardlen[0] = 0;
                int i;
                for (i = 0; i < 10; i++) idcardbuff[i] = pattern[i];
                for (i = 10; i < 2048; i++) idcardbuff[i] = 0;
                byte[] namestr2 = unicode.GetBytes(namestr);
                for (i = 0; i < namestr2.Length; i++) idcardbuff[14 + i] = namestr2[i];
                byte[] idcardstr2 = unicode.GetBytes(idstr);
                for (i = 0; i < idcardstr2.Length; i++) idcardbuff[136 + i] = idcardstr2[i];
                byte[] policestr = unicode.GetBytes(police);
                for (i = 0; i < policestr.Length; i++) idcardbuff[172 + i] = policestr[i];

                idcardbuff[10] = 0x01;
                idcardbuff[11] = 0x00;
                idcardbuff[12] = 0x04;
                idcardbuff[13] = 0x00;

                for (i = 0; i < 0x509; i++) checksum ^= idcardbuff[5 + i];
                idcardbuff[0x50e] = checksum;
                idcardlen[0] = 0x50f;
                serialreader = 0;
            }
            if (tabControl1.SelectedIndex == 0) {
                tb_police.Text = police;
                // A webimagelen of 0 skips the dialog and shows the photo download error instead.
                if (CommInterface.webimagelen > 0) {
                    try {
                        // The photo is loaded into pictureBox2 only when it is empty; the three
                        // files under Flash Disk are deleted first, and errors from deleting them
                        // are ignored.
                        if (CommInterface.webimagelen > 0 && pictureBox2.Image == null) {
                            try {
                                File.Delete("\\Flash Disk\\card1.jpg");
                                File.Delete("\\Flash Disk\\headimg1.jpg");
                                File.Delete("\\Flash Disk\\ocr.txt");
                            }
                            catch { }
                            System.IO.MemoryStream fs = new System.IO.MemoryStream();
                            fs.Write(CommInterface.webimage, 0, CommInterface.webimagelen);
                            fs.Position = 0;
                            Bitmap bmp = new Bitmap(fs);
                            fs.Close();
                            if (pictureBox2.Image != null) {
                                pictureBox2.Image.Dispose();
                                pictureBox2.Image = null;
                            }
                            // The image is fitted into 102 by 124 keeping its ratio with integer
                            // arithmetic: a 300 by 400 photo gives height 102*400/300 = 136, which
                            // is over 124, so width becomes 124*300/400 = 93 and height 124.
                            pictureBox2.Width = 102;
                            pictureBox2.Height = pictureBox2.Width * bmp.Height / bmp.Width;
                            if (pictureBox2.Height > 124) {
                                pictureBox2.Width = 124 * bmp.Width / bmp.Height;
                                pictureBox2.Height = 124;
                            }
                            pictureBox2.Image = bmp;
                            if (pictureBox2.Visible == false) {
                                pictureBox2.Visible = true;
                            }
                        }
                        // The dialog gets the state line, the returned office and the photo as
                        // Base64 and is shown through GestureCFContext; a collection is forced
                        // right after it is disposed. Any exception here, including an unreadable
                        // image, ends as the photo display error.
                        CardChkResult chkresultdlg1 = new CardChkResult();
                        chkresultdlg1.myform4 = this;
                        chkresultdlg1.mystate.Text = lbl_state.Text;
                        chkresultdlg1.SetChkPolice(police);
                        chkresultdlg1.SetChkPic(Convert.ToBase64String(CommInterface.webimage, 0, CommInterface.webimagelen));
                        GestureCFContext.ShowDialog(chkresultdlg1, false);
                        chkresultdlg1.Dispose();
                        System.GC.Collect();
                    }
                    catch {
                        MessageBox.Show("照片显示错误。");
                    }
                }
                else
                    MessageBox.Show("照片下载错误。");
            }
            else if (tabControl1.SelectedIndex == 1) {
                try {
                    CardChkResult chkresultdlg2 = new CardChkResult();
                    chkresultdlg2.myform4 = this;
                    chkresultdlg2.mystate.Text = lbl_state.Text;
                    // The chip's office and photo beside the centre's, as viewchkresult fills it.
                    chkresultdlg2.SetCardPolice(tb_2police.Text);
                    chkresultdlg2.SetCardPic(@"\flash disk\tmpimg.jpg");
                    chkresultdlg2.SetChkPolice(police);
                    chkresultdlg2.SetChkPic(Convert.ToBase64String(CommInterface.webimage, 0, CommInterface.webimagelen));
                    chkresultdlg2.ShowDialog();
                    chkresultdlg2.Dispose();
                }
                catch {
                    MessageBox.Show("照片显示错误。");
                }
            }
            // The timer paused at the start of a tab-1 check is resumed on this path too.
            if (tabControl1.SelectedIndex == 1) {
                timer1.Enabled = true;
            }
        }

        private void AddIdCardParameters(SqlCeCommand cmd, String namestr, String idstr, DateTime nowadate) {
            cmd.Parameters.AddWithValue("@usercode", Globals.gl_usercode ?? "");
            cmd.Parameters.AddWithValue("@name", namestr ?? "");
            cmd.Parameters.AddWithValue("@idno", idstr ?? "");
            cmd.Parameters.AddWithValue("@querydate", String.Format("{0:yyyyMMdd}", nowadate));
            cmd.Parameters.AddWithValue("@querytime", String.Format("{0:HHmmss}", nowadate));
            cmd.Parameters.AddWithValue("@sequenceno", (++Globals.gl_LocalSequenceno).ToString());
            cmd.Parameters.AddWithValue("@nodesequenceno", Globals.gl_nodesequenceno ?? "");
            cmd.Parameters.AddWithValue("@businesscode", cb_businesscode.SelectedIndex.ToString());
        }

        /// <summary>
        /// The worker threads are aborted and the frame buffers released when the form closes. Code
        /// running afterwards must not use idcardbuff or idcardlen. The serial reader's port is
        /// closed first: an abort alone does not end a read that waits on the port.
        /// </summary>
        private void Form4_Closed(object sender, EventArgs e) {
            chkresultdlg.Dispose();
            if (doublebuffpic != null) doublebuffpic.Dispose();
            if (_thread != null) _thread.Abort();
            _thread = null;
            serialPort2.Close();
            if (_thread_net != null) _thread_net.Abort();
            _thread_net = null;
            imagetmp_byte = null;
            remote_serverip = null;
            idcardbuff = null;
            idcardlen = null;
            tmpidcardbuff = null;
            tmpidcardlen = null;
        }

        /// <summary>
        /// Opens the exact-check dialog modally, hands it this form through myform4, and disposes
        /// it once it closes.
        /// </summary>
        private void btn_OneExactChk_Click(object sender, EventArgs e) {
            OneExactChkResult exactdlg = new OneExactChkResult();
            exactdlg.myform4 = this;
            exactdlg.ShowDialog();
            exactdlg.Dispose();
        }

        private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e) {
        }

        /// <summary>
        /// Sets label10 and repaints it at once, so the text shows even while the caller keeps the
        /// UI thread busy; the argument is returned unchanged so the call can be used inline.
        /// </summary>
        public String settable(String tabletext) {
            label10.Text = tabletext;
            label10.Refresh();
            return (tabletext);
        }
    }
}
