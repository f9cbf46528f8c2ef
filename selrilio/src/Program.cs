/*
 * Starts a device login application that shows a splash screen, may update itself over HTTP, opens
 * an ID card reader and then runs a login form. Startup settings are read from the registry into
 * Globals, and missing ones are written back with defaults. The taskbar is hidden during startup
 * and shown again on each exit path that follows. A second start that finds the first copy's
 * splash title only brings that copy's login window forward. The card reader, the shared SQL CE
 * connection and the gesture filter all stay open while the login form runs, and are released in a
 * finally block.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;

using IxteLix.CommonUtils;
using WinFormHelper.OpenNETCF.GestureCF;
namespace selrilio
{
    static class Program
    {
        
        private static int currentSipIndex = 0;
        /// <summary>
        /// Passed to ShowWindowAsync when raising another instance's window.
        /// </summary>
        const int WS_SHOWNORMAL = 1;
        /// <summary>
        /// Kept in a static field so the filter started before the login form can be stopped in
        /// Main's finally block, and its handler stays attached for the whole session.
        /// </summary>
        private static MouseGestureFilter _mgf;
        /// <summary>
        /// Starts at None, so the first real gesture is only recorded and does not count as a
        /// repeat.
        /// </summary>
        private static MouseGestureTypes lastGestureType = MouseGestureTypes.None;

        /// <summary>
        /// The native window functions below come from coredll.dll and work on raw window handles;
        /// FindWindow returns IntPtr.Zero when nothing matches.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("coredll.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("coredll.dll")]
        private static extern IntPtr FindWindow(string strClass, string strWindow);

        [DllImport("coredll.dll")]
        private static extern bool ShowWindow(System.IntPtr hWnd, int cmdShow);

        [DllImport("coredll.dll")]
        public static extern bool SetActiveWindow(IntPtr hWnd);

        [DllImport("coredll.dll")]
        private static extern IntPtr GetActiveWindow();

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // One try wraps both registry blocks. Any exception here skips all remaining steps in
            // the block and is silently dropped, for example a value whose type fails the Int32
            // cast or a missing Launch81 value. Startup then goes on with whatever globals were
            // already set.
            try
            {
                // PowerInfo.exe is started but not waited on. Dispose releases only this Process
                // object, not the started program, and a failure to start it is ignored.
                if (System.IO.File.Exists("\\Flash Disk\\PowerInfo.exe"))
                {
                    try
                    {
                        System.Diagnostics.Process objProcess = new System.Diagnostics.Process();
                        objProcess.StartInfo.UseShellExecute = false;
                        objProcess.StartInfo.FileName = "\\Flash Disk\\PowerInfo.exe";
                        objProcess.Start();
                        objProcess.Dispose();
                    }
                    catch
                    {
                    }
                }

                // The key is opened writable because missing values are filled in and written back
                // below.
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\Touch", true);
                if (rk != null)
                {
                    // A default of -1 marks the keys that get a real default written below; the
                    // others fall back directly to 0 or a string. Each integer value must be
                    // stored as a DWORD, because the (Int32) unboxing cast fails on any other
                    // registry type.
                    Globals.gl_chksave = (System.Int32)rk.GetValue("CheckSave", -1);
                    Globals.gl_savecount = (System.Int32)rk.GetValue("SaveCount", -1);
                    Globals.gl_ReadCardBeep = (System.Int32)rk.GetValue("ReadCardBeep", 0);
                    Globals.gl_InputNewAddr = (System.Int32)rk.GetValue("InputNewAddr", 0);
                    Globals.gl_InputIDInfo = (System.Int32)rk.GetValue("InputIDInfo", 0);
                    Globals.gl_SelectBusiness = (System.Int32)rk.GetValue("SelectBusiness", -1);
                    Globals.gl_PoliceCut = (System.Int32)rk.GetValue("PoliceCut", -1);
                    Globals.gl_PoliceCount = (System.Int32)rk.GetValue("PoliceCount", -1);
                    Globals.gl_NodeSvrAddr = (System.String)rk.GetValue("NodeSvrAddr", "");
                    Globals.gl_AutoChkPrint = (System.Int32)rk.GetValue("AutoChkPrint", -1);
                    Globals.gl_autologouttotaltimeout = (System.Int32)rk.GetValue("AutoLogoutTimeout", 0);
                    Globals.gl_updatehttpaddr = (System.String)rk.GetValue("UpdateHttpAddr", "");
                    Globals.gl_autoupdatetime = (System.String)rk.GetValue("AutoUpdateTime", "18:00:01");
                    // The fallback is a long-date string of a fixed past day, so a fresh device
                    // never matches today and can update in its first window.
                    Globals.gl_UpdateDate = (System.String)rk.GetValue("UpdateDate", System.DateTime.Parse("2008-09-14").ToLongDateString());

                    Globals.gl_PrtCorpTitle = (System.String)rk.GetValue("PrtCorpTitle", "示例银行第二代居民身份证信息打印");
                    // Each -1 is replaced both in memory and in the registry, so the next start
                    // reads a real value: AutoChkPrint 0, CheckSave 1, SaveCount 100,
                    // SelectBusiness 1, PoliceCut 0, PoliceCount 0.
                    if (Globals.gl_AutoChkPrint == -1)
                    {
                        Globals.gl_AutoChkPrint = 0;
                        rk.SetValue("AutoChkPrint", 0);

                    }

                    if (Globals.gl_chksave == -1)
                    {
                        Globals.gl_chksave = 1;
                        rk.SetValue("CheckSave", 1);

                    }

                    if (Globals.gl_savecount == -1)
                    {
                        rk.SetValue("SaveCount", 100);
                        Globals.gl_savecount = 100;
                    }

                    if (Globals.gl_SelectBusiness == -1)
                    {
                        rk.SetValue("SelectBusiness", 1);
                        Globals.gl_SelectBusiness = 1;
                    }

                    if (Globals.gl_PoliceCut == -1)
                    {
                        rk.SetValue("PoliceCut", 0);
                        Globals.gl_PoliceCut = 0;
                    }

                    if (Globals.gl_PoliceCount == -1)
                    {
                        rk.SetValue("PoliceCount", 0);
                        Globals.gl_PoliceCount = 0;
                    }
                    rk.Close();
                }



                // If Launch81 under the init key mentions sysboot.exe, it is rewritten as a
                // one-item multi-string naming helloce.exe and flushed at once.
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("init", true);
                if (rk != null)
                {
                    string astr = (System.String)rk.GetValue("Launch81");
                    if (astr.IndexOf("sysboot.exe") >= 0)
                    {
                        string[] ar = { "\\flash disk\\helloce.exe" };
                        rk.SetValue("Launch81", ar);
                        rk.Flush();
                    }
                    rk.Close();
                }
                
            }
            catch
            {
                
            }

            // A window with this title is the splash form of a copy already running, since the
            // title is set below. This start then only brings that copy's UserLogin window
            // forward, if one is found, and returns before the taskbar is touched.
            IntPtr hwnd = FindWindow(null, "ZenviZoReg");
            FlashShow flashshow;
            if (hwnd != IntPtr.Zero)
            {

                hwnd = FindWindow(null, "UserLogin");
                if (hwnd != IntPtr.Zero)
                {
                    SetActiveWindow(hwnd); //激活
                    SetForegroundWindow(hwnd); //置顶
                }
                return;
            }

            // From here on, every path that leaves Main shows the taskbar again with command 5.
            IntPtr td = FindWindow("HHTaskBar", null);
            if (td != IntPtr.Zero)
            {
                ShowWindow(td, 0);  //  0  隐藏
            }

            flashshow = new FlashShow();
            flashshow.Show();
            flashshow.Text = "ZenviZoReg";

            // DateTime.Parse of a time-only string gives that time on today's date, so the update
            // window runs from AutoUpdateTime to 30 minutes later. da5 is today at midnight, made
            // by a long-date round trip, and da4 is the last update day stored the same way.
            // Example: with 18:00:01 and yesterday stored, a start at 18:10 updates. A start at
            // 18:40 does not, and neither does a second start at 18:10 once today's success has
            // written UpdateDate.
            DateTime da = System.DateTime.Parse(Globals.gl_autoupdatetime);
            DateTime da2 = da.AddMinutes(30);
            DateTime da3 = System.DateTime.Now;
            DateTime da4 = System.DateTime.Parse(Globals.gl_UpdateDate);
            DateTime da5 = System.DateTime.Parse(System.DateTime.Now.ToLongDateString());
            if ((da4.ToFileTime() != da5.ToFileTime()) && (da3.ToFileTime() >= da.ToFileTime()) 
                && (da3.ToFileTime() <= da2.ToFileTime()))
            {
                flashshow.SetText("系统正在自动升级，请等待．．．");
                flashshow.Refresh();
                // AutoUpdate returns after any error or when no newer version exists. After a
                // successful update it never returns.
                AutoUpdate(flashshow);
            }

            flashshow.SetText("系统初始化，请等待．．．");
            flashshow.Refresh();

            CommonUtils.SetGpio(13);
            Thread.Sleep(2000);//给总线上电并延时2s

            flashshow.Hide();
            try
            {
                
                // The reader port comes from the first line of SetReader.ini, read as a byte. An
                // empty first line, a missing file or an IOException falls back to port 2. Any
                // failed OpenReader closes the reader, shows the taskbar again and ends Main.
                if (System.IO.File.Exists("\\Flash Disk\\SetReader.ini"))
                {
                    System.IO.StreamReader sr = null;
                    try
                    {
                        sr = new System.IO.StreamReader("\\Flash Disk\\SetReader.ini");
                        string tmpstr = sr.ReadLine();
                        if (tmpstr != null && tmpstr.Length > 0)
                        {
                            // Byte.Parse accepts only 0 to 255 in digits. Other text throws an
                            // exception that the IOException handler below does not catch.
                            Globals.gl_readerport = Byte.Parse(tmpstr);
                            if (!IDCardProc.IDCardReader.OpenReader(Byte.Parse(tmpstr)))
                            {
                                IDCardProc.IDCardReader.CloseReader();
                                IntPtr td1 = FindWindow("HHTaskBar", null);
                                if (td1 != IntPtr.Zero)
                                {
                                    ShowWindow(td1, 5);  //  5 显示
                                }
                                return;
                            }
                        }
                        else
                        {
                            //绑定的默认的串口
                            Globals.gl_readerport = 2;  //备份机型读卡使用的USB口

                            if (!IDCardProc.IDCardReader.OpenReader(Globals.gl_readerport))
                            {   //针对TSC新机型，USB读卡指定的COM口
                                IDCardProc.IDCardReader.CloseReader();
                                IntPtr td1 = FindWindow("HHTaskBar", null);
                                if (td1 != IntPtr.Zero)
                                {
                                    ShowWindow(td1, 5);  //  5 显示
                                }
                                return;
                            }
                        }

                    }
                    catch (System.IO.IOException)
                    {   
                        // Unlike the other failure paths, this one shows a message box before
                        // closing the reader.
                        Globals.gl_readerport = 2;

                        if (!IDCardProc.IDCardReader.OpenReader(Globals.gl_readerport))
                        {
                            System.Windows.Forms.MessageBox.Show("error1");
                            IDCardProc.IDCardReader.CloseReader();
                            IntPtr td1 = FindWindow("HHTaskBar", null);
                            if (td1 != IntPtr.Zero)
                            {
                                ShowWindow(td1, 5);  //  5 显示
                            }
                            return;
                        }
                    }

                }
                else
                {
                    //绑定的默认的串口
                    Globals.gl_readerport = 2;  //备份机型读卡使用的USB口

                    if (!IDCardProc.IDCardReader.OpenReader(Globals.gl_readerport))
                    {   //针对TSC新机型，USB读卡指定的COM口
                        IDCardProc.IDCardReader.CloseReader();
                        IntPtr td1 = FindWindow("HHTaskBar", null);
                        if (td1 != IntPtr.Zero)
                        {
                            ShowWindow(td1, 5);  //  5 显示
                        }
                        return;
                    }
                    

                }


            }
            finally
            {
            }

            if (Globals.gl_readerport != 0xFF)
            {
                // devinfo is filled by the reader call and then passed unchanged to the printer
                // setup, so the two calls must stay in this order.
                byte[] devinfo = new byte[100];
                byte[] lendevinfo = new byte[1];

                string tmpd = "";
                //得到读卡器信息
                IDCardProc.IDCardReader.ReadSAMIdToBuffer(out tmpd, ref devinfo, ref lendevinfo);
                Globals.gl_samnumber = tmpd;

                //创建USB打印，如果不是USB打印就返回
                CommonInterface.CommInterface.Common_CreateUSBPrinter(ref devinfo, Globals.gl_readerport);

            }


            Process instance = RunningInstance();
            if (instance == null)
            {
                // The filter is started before the login form and stopped in the finally block, so
                // it sees gestures for the whole session.
                _mgf = new MouseGestureFilter();
                _mgf.MouseGesture += new MouseGestureEventHandler(MyMouseGestureEventHandler);
                GestureCFContext.StartMouseFun(_mgf);

                if (System.IO.File.Exists(Globals.DatabaseFileName))
                {
                    // The open connection is stored in Globals so other code can share it. It
                    // stays open until the login form's message loop ends.
                    Globals.gl_conn = new System.Data.SqlServerCe.SqlCeConnection(@"data source = " + Globals.DatabaseFileName);
                    Globals.gl_conn.Open();

                    Globals.gl_ConflictMode = 0;//解决记录冲突的策略是：不记录

                    try
                    {
                        // Run blocks until the form closes. The finally block then releases the
                        // reader, the database connection and the filter in that order, even if
                        // the form throws.
                        GestureCFContext.Run(new UserLoginNew());
                    }
                    finally
                    {
                        IDCardProc.IDCardReader.CloseReader();
                        Globals.gl_conn.Close();
                        GestureCFContext.StopMouseFun(_mgf);
                    }
                }
                else
                {
                    // Without the database file the login form never starts; the reader is
                    // released and error 12 is shown.
                    IDCardProc.IDCardReader.CloseReader();
                    SysUtils.ShowErrMsg(12);
                }

            }
            else
            {
                IDCardProc.IDCardReader.CloseReader();

                HandleRunningInstance(instance);

            }
            // Reached after a normal session or a missing database, so the taskbar hidden above is
            // shown again.
            IntPtr td2 = FindWindow("HHTaskBar", null);
            if (td2 != IntPtr.Zero)
            {
                ShowWindow(td2, 5);  //  5 显示
            }

        }

        private static Process RunningInstance()
        {

            Process current = Process.GetCurrentProcess();
            Process other = Process.GetProcessById(current.Id);
            if (other.Id != current.Id)
            {
                return other;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches an index page from gl_updatehttpaddr and compares the server version found in it
        /// with gl_ver. It then downloads each listed file into downloadfile beside the executable
        /// and copies it into updatefile, also making sure a bak folder exists. Each failure shows
        /// a message for 2.5 seconds and returns, so startup continues.
        /// </summary>
        private static void AutoUpdate(FlashShow flashshow)
        {
            string url = "http://" + Globals.gl_updatehttpaddr + "/update/jwzd-800/downloadindex.htm";
            string bodystr = "";
            try
            {
                System.Net.HttpWebRequest httpReq = (System.Net.HttpWebRequest)
                    System.Net.WebRequest.Create(url);

                using (System.Net.HttpWebResponse httpResp
                    = (System.Net.HttpWebResponse)httpReq.GetResponse())
                {
                    System.IO.Stream respStream = httpResp.GetResponseStream();

                    // The page body is decoded as GB2312; the markers searched for below are plain
                    // ASCII.
                    System.Text.Encoding gb = System.Text.Encoding.GetEncoding("GB2312");
                    System.IO.StreamReader respSReader = new System.IO.StreamReader(respStream, gb);
                    bodystr = respSReader.ReadToEnd();
                }
            }
            catch
            {
                flashshow.SetText("下载升级索引错误，请检查。");
                flashshow.Refresh();
                System.Threading.Thread.Sleep(2500);
                return;
            }

            try
            {
                int pos = bodystr.IndexOf("downloadcount", 0);
                int pos1, pos2, pos3;
                string tmpbodystr = "";
                int downloadcount = 0;

                float fcurversion = float.Parse(Globals.gl_ver);
                
                // Each field is found by its name, then by the first "align=left>" after it. pos2
                // lands on that tag's own closing ">", and the value is the text up to the next
                // "</DIV>". Example: "updatever ... align=left> 1.3 </DIV>" gives 1.3. A name
                // found at index 0 is treated as absent.
                pos = bodystr.IndexOf("updatever", 0);
                if (pos > 0)
                {
                    pos1 = bodystr.IndexOf("align=left>", pos);
                    pos2 = bodystr.IndexOf(">", pos1);
                    pos3 = bodystr.IndexOf("</DIV>", pos2);
                    string tmpversion = bodystr.Substring(pos2 + 1, pos3 - pos2 - 1);
                    // Versions are compared as floats, so 1.3 and 1.30 count as equal and the
                    // update stops. Only a strictly higher server version goes on, and a missing
                    // updatever field skips the check entirely.
                    float fupversion = float.Parse(tmpversion.Trim());
                    if (fupversion < fcurversion)
                    {
                        flashshow.SetText("当前版本比服务器上的版本更高。");
                        flashshow.Refresh();
                        System.Threading.Thread.Sleep(2500);
                        return;
                    }
                    else if (fupversion == fcurversion)
                    {
                        flashshow.SetText("当前版本与服务器上的版本相同。");
                        flashshow.Refresh();
                        System.Threading.Thread.Sleep(2500);
                        return;
                    }

                }


                pos = bodystr.IndexOf("downloadcount", 0);
                if (pos > 0)
                {
                    pos1 = bodystr.IndexOf("align=left>", pos);
                    pos2 = bodystr.IndexOf(">", pos1);
                    pos3 = bodystr.IndexOf("</DIV>", pos2);
                    tmpbodystr = bodystr.Substring(pos2 + 1, pos3 - pos2 - 1);
                    // A count of N means entries downloadfile1 to downloadfileN. Each entry is
                    // searched from the end of the count field, not from the previous entry. A
                    // missing entry makes pos -1, and the next IndexOf with that start index
                    // throws into the outer catch.
                    downloadcount = int.Parse(tmpbodystr.Trim());
                    int pos4 = pos3;
                    // With a count of 0 the loop does not run, no update date is stored, and
                    // AutoUpdate returns normally.
                    for (int ii = 1; ii <= downloadcount; ii++)
                    {
                        pos = bodystr.IndexOf("downloadfile" + ii.ToString(), pos4);
                        pos1 = bodystr.IndexOf("align=left>", pos);
                        pos2 = bodystr.IndexOf(">", pos1);
                        pos3 = bodystr.IndexOf("</DIV>", pos2);

                        string filename = bodystr.Substring(pos2 + 1, pos3 - pos2 - 1);
                        // An empty name is skipped but still counts toward N.
                        if (filename.Length > 0)
                        {
                            // The trimmed name is appended to local folder paths below, so it must
                            // not be "." or ".." or contain "\", "/" or ":". A rejected name
                            // aborts the whole update through the outer catch.
                            if (!IsPlainFileName(filename.Trim()))
                            {
                                throw new ArgumentException("filename");
                            }
                            //下载文件名为filename

                            string url2 = "http://" + Globals.gl_updatehttpaddr + "/update/jwzd-800/" + filename;
                            System.Net.HttpWebRequest httpReq2 = (System.Net.HttpWebRequest)
                                System.Net.WebRequest.Create(url2);

                            using (System.Net.HttpWebResponse httpResp2
                                = (System.Net.HttpWebResponse)httpReq2.GetResponse())
                            {
                                int bufsize,bufsize2;
                                
                                // ContentLength is -1 when the server sends no length.
                                bufsize = (int)httpResp2.ContentLength;
                                bufsize2 = bufsize;

                                // 服务器未给出长度(-1)时按块读到流结束，剩余长度为负，不会到0
                                byte[] filebuf = new byte[bufsize < 0 ? 4096 : bufsize];
                                try
                                {
                                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\downloadfile"))
                                    {
                                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\downloadfile");
                                    }
                                }
                                catch (Exception)
                                {
                                    flashshow.SetText("创建下载文件夹错误，请检查。");
                                    flashshow.Refresh();
                                    System.Threading.Thread.Sleep(2500);
                                    return;
                                }
                                // FileMode.Create replaces an earlier download of the same name.
                                System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\downloadfile\\" + filename.Trim(), System.IO.FileMode.Create);
                                int readsize = 0;
                                // bufsize2 counts the bytes still expected. Example with a length
                                // of 10000: reads of 4000 and then 6000 bring it to 0, and the
                                // loop breaks. A 0-byte read with 6000 still expected throws. With
                                // a length of -1 the counter only grows more negative and never
                                // reaches 0, so the loop ends at the first 0-byte read.
                                while (true)
                                {
                                    readsize = httpResp2.GetResponseStream().Read(filebuf, 0, filebuf.Length);
                                    if (readsize > 0)
                                    {
                                        bufsize2 = bufsize2 - readsize;
                                        fs.Write(filebuf, 0, readsize);
                                        if (bufsize2 != 0)
                                        {
                                            continue;
                                        }
                                    }
                                    else if (bufsize2 > 0)
                                    {
                                        // 连接在文件收完前断开：文件不完整，不安装
                                        fs.Close();
                                        throw new System.IO.EndOfStreamException(filename);
                                    }
                                    if (bufsize2 <= 0)
                                    {
                                        break;
                                    }
                                }
                                fs.Close();

                                try
                                {
                                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\updatefile"))
                                    {
                                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\updatefile");
                                    }
                                }
                                catch (Exception)
                                {
                                    flashshow.SetText("创建升级文件夹错误，请检查。");
                                    flashshow.Refresh();
                                    System.Threading.Thread.Sleep(2500);
                                    return;
                                }
                                try
                                {
                                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\bak"))
                                    {
                                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\bak");
                                    }
                                }
                                catch (Exception)
                                {
                                    flashshow.SetText("创建备份文件夹错误，请检查。");
                                    flashshow.Refresh();
                                    System.Threading.Thread.Sleep(2500);
                                    return;
                                }
                                // File.Copy without the overwrite flag throws when updatefile
                                // already holds this name, which ends the update through the outer
                                // catch.
                                System.IO.File.Copy(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\downloadfile\\" + filename.Trim(), System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\updatefile\\" + filename.Trim());

                            }

                        }
                        // UpdateDate is set to today only after the last entry, which blocks
                        // another update the same day. UpdateCount is set to N.
                        if (ii == downloadcount)
                        {
                            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\Touch", true);
                            if (rk != null)
                            {
                                rk.SetValue("UpdateDate", System.DateTime.Now.ToLongDateString());
                                rk.SetValue("UpdateCount", ii);
                                rk.Flush();
                                rk.Close();

                            }
                            flashshow.SetText("系统升级成功，请关机重新启动。");
                            flashshow.Refresh();
                            // The empty loop holds the thread on the success message, so Main
                            // never continues past the update.
                            while (true)
                            { }

                        }

                    }

                }

            }
            catch
            {
                flashshow.SetText("系统升级错误，请检查。");
                flashshow.Refresh();
                System.Threading.Thread.Sleep(2500);
                return;
            }
        }

        /// <summary>
        /// Example: "app.exe" passes, while "", "..", "sub\a.dll" and "c:x" fail.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return name.Length > 0 && name != "." && name != ".."
                && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0;
        }

        /// <summary>
        /// Shows the other process's main window in normal size, then brings it to the front, using
        /// the handle exactly as the Process object reports it.
        /// </summary>
        private static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);
            SetForegroundWindow(instance.MainWindowHandle);
        }


        /// <summary>
        /// Resets the auto-logout counter only when a gesture repeats the type of the previous one;
        /// a new type is only recorded. Example: type A then A resets on the second event, while A
        /// then B resets on neither.
        /// </summary>
        private static void MyMouseGestureEventHandler(object sender, MouseGestureEventArgs args)
        {
            if (lastGestureType != args.GestureType)
            {
                lastGestureType = args.GestureType;
                return;
            }

            Globals.gl_autologoutcounttimeout = 0;
        }


    }
}
