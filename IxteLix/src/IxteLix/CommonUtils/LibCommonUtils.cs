/*
 * Calls the native LibCommonUtils.dll to control the device: GPIO lines, the beeper, RAS dial-up,
 * system time, taskbar, input panel, cursor, keyboard hook, reboot, touch calibration, screen
 * rotation and BMP/JPEG conversion, plus managed hex/byte conversion. Beep drives the beeper
 * through CommonUtils.SetGpio and ClearGpio on GPIO 32, and a static one-shot timer switches it
 * off after BeepOneDelayTime milliseconds. Most public CommonUtils methods catch every exception
 * and report failure as false, 0 or an empty string. The GPIO, input panel, cursor, patch, reboot
 * and unhook wrappers do not catch, so their exceptions reach the caller. Beep's timer and delay
 * are the only shared mutable state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace IxteLix.CommonUtils
{
    /// <summary>
    /// Sounds the device beeper: BeepOnOff switches it directly, and BeepOne sounds it once and
    /// lets a timer switch it off.
    /// </summary>
    public sealed class Beep
    {
        /// <summary>
        /// Runs on a thread-pool thread once the delay elapses: it releases the timer held in the
        /// field and switches the beeper off.
        /// </summary>
        private static void timerCall(object obj)
        {
            timer.Dispose();
            Beep.BeepOnOff(false);
        }

        /// <summary>
        /// true clears GPIO 32 to sound the beeper and false sets it to silence it; the bool from
        /// the GPIO call is dropped.
        /// </summary>
        public static void BeepOnOff(bool flag)
        {
            if (!flag)
                CommonUtils.SetGpio(32u);  //关闭
            else
                CommonUtils.ClearGpio(32u); //打开
        }

        /// <summary>
        /// Tone length in milliseconds. It is read each time BeepOne starts a timer, so a change
        /// applies from the next beep on.
        /// </summary>
        public static int BeepOneDelayTime = 200;
        /// <summary>
        /// Holds only the most recently started timer; a new beep disposes the one before it.
        /// </summary>
        private static System.Threading.Timer timer = null;
        public static void BeepOne()
        {
            // Cancels the previous beep's countdown, so a second call within the delay keeps
            // sounding for a full new delay. After timerCall the field still holds the disposed
            // timer, and disposing it again is allowed.
            if (timer != null)
                timer.Dispose();
            Beep.BeepOnOff(true);
            // Due time BeepOneDelayTime and period -1 (Timeout.Infinite) make the timer fire once:
            // with the default 200, the beeper is switched off about 200 ms later.
            timer = new System.Threading.Timer(new TimerCallback(timerCall), null, Beep.BeepOneDelayTime, -1);
        }
    }

    /// <summary>
    /// Static methods that each forward to one extern, some adding fixed arguments or result
    /// checks.
    /// </summary>
    public sealed class CommonUtils
    {
        /// <summary>
        /// The externs bind by name; a missing library or entry point throws DllNotFoundException
        /// or EntryPointNotFoundException, which most wrappers' catch blocks turn into a failure
        /// value.
        /// </summary>
        [DllImport("LibCommonUtils.dll")]
        private static extern void MyShowCursor();

        [DllImport("LibCommonUtils.dll")]
        private static extern void MyHideCursor();

        [DllImport("LibCommonUtils.dll")]
        private static extern bool InstallKBHook(IntPtr hInst);
        
        [DllImport("LibCommonUtils.dll")]
        private static extern void UnInstallKBHook();

        [DllImport("LibCommonUtils.dll")]
        private static extern bool SetLocalTimeEx(ushort wYear, ushort wMonth, ushort wDay, ushort wHour, ushort wMinute, ushort wSecond);

        [DllImport("LibCommonUtils.dll")]
        /// <summary>
        /// 获取RAS连接数量(断开返回0)
        /// </summary>
        /// <param name="dwNumConnections">连接数量</param>
        /// <returns>状态值(成功为true)</returns>
        private static extern bool GetConnectCount(ref int dwNumConnections);

        [DllImport("LibCommonUtils.dll")]
        private static extern bool RunRasDial(IntPtr hDlgWnd, string lpPhoneNumber, string lpUserName, string lpPassword);
    
        /// <summary>
        /// 拨号
        /// hDlgWnd不能传this.Handle !
        /// </summary>
        /// <param name="hDlgWnd"></param>
        /// <param name="lpPhoneNumber"></param>
        /// <param name="lpUserName"></param>
        /// <param name="lpPassword"></param>
        /// <returns></returns>
        [DllImport("LibCommonUtils.dll")]
        private static extern bool MakeRasDial(IntPtr hDlgWnd, string lpPhoneNumber, string lpUserName, string lpPassword);
        
        /// <summary>
        /// 拨号函数增强版，可指定拨号设备Modem，设备名通过EnumRas.exe得到
        /// </summary>
        /// <param name="hDlgWnd"></param>
        /// <param name="lpPhoneNumber">拨号号码（例如联通：CMNET,#777；电信：CNMA)</param>
        /// <param name="lpUserName">用户名</param>
        /// <param name="lpPassword">密码</param>
        /// <param name="lpModemName">Modem设备名</param>
        /// <returns></returns>
        [DllImport("LibCommonUtils.dll")]
        private static extern bool MakeRasDial2(IntPtr hDlgWnd, string lpPhoneNumber, string lpUserName, string lpPassword, string lpModemName);

        [DllImport("LibCommonUtils.dll")]
        private static extern uint CloseRasConnections();

        [DllImport("LibCommonUtils.dll")]
        private static extern void FullScreen(bool bOnOff);

        [DllImport("LibCommonUtils.dll")]
        private static extern bool SetGpioPort(uint dwgpioIndex);

        [DllImport("LibCommonUtils.dll")]
        private static extern bool ClearGpioPort(uint dwGpioIndex);

        [DllImport("LibCommonUtils.dll")]
        private static extern void OpenSip(IntPtr hWnd,int nSIPIndex);

        [DllImport("LibCommonUtils.dll")]
        private static extern void CloseSip();

        [DllImport("LibCommonUtils.dll")]
        private static extern bool PatchSystem();

        [DllImport("LibCommonUtils.dll")]
        private static extern bool GetMichineNo(StringBuilder sMichineNo, int nLen);

        [DllImport("LibCommonUtils.dll")]
        private static extern bool GetMichineEthMAC(StringBuilder sEthMAC, int nLen);

        [DllImport("LibCommonUtils.dll")]
        private static extern void RebootSystem(int nRebootMode);

        [DllImport("LibCommonUtils.dll")]
        private static extern bool TouchCalibrateTools();

        [DllImport("LibCommonUtils.dll")]
        private static extern bool DisplayRotation(int nRotation);

        /// <summary>
        /// The output path comes first and the input second; ConvertBmpToJpeg counts a return of 0
        /// as success.
        /// </summary>
        [DllImport("LibCommonUtils.dll")]
        private static extern int BmpToJpeg(string lpOutFile, string lpInFile, int nQuality);

        [DllImport("LibCommonUtils.dll")]
        private static extern int JpegToBmp(string lpBmpFile, string lpJpegFile);

        /// <summary>
        /// 获取RAS连接数量(断开返回0)
        /// </summary>
        /// <returns></returns>
        public static int GetConnectCount()
        {
            int ret = 0;
            try
            {
                // The count is used only when the native call reports success. A failed call and
                // an exception both give 0, the same value as having no connection.
                return GetConnectCount(ref ret) ? ret : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 拨号
        /// </summary>
        /// <param name="phoneNo"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public static bool NewRasDial(string phoneNo, string userName, string password)
        {
            try
            {
                return MakeRasDial(IntPtr.Zero, phoneNo, userName, password);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 拨号（增强版2）
        /// </summary>
        /// <param name="phoneNo"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool NewRasDial2(string phoneNo, string userName, string password)
        {
            try
            {
                // This overload always dials through the modem named in the literal; the
                // four-argument overload selects another device.
                return MakeRasDial2(IntPtr.Zero, phoneNo, userName, password, "CP210x USB to UART Bridge on COM9:");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the modem name first, while the native call takes it last. The overloads differ
        /// only in argument count, so with four strings the first one is the modem.
        /// </summary>
        public static bool NewRasDial2(string modemName, string phoneNo, string userName, string password)
        {
            try
            {
                return MakeRasDial2(IntPtr.Zero, phoneNo, userName, password, modemName);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 拨号
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="phoneNo"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static bool RasDial(IntPtr hwnd, string phoneNo, string userName, string password)
        {
            try
            {
                return RunRasDial(hwnd, phoneNo, userName, password);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 断开RAS链接
        /// </summary>
        public static void ColseRas()
        {
            try
            {
                // The uint the native call returns is discarded and any exception is swallowed, so
                // callers get no sign of whether connections were closed.
                CloseRasConnections();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 显示/隐藏任务栏
        /// </summary>
        /// <param name="onOff"></param>
        public static void FullScreens(bool onOff)
        {
            try
            {
                FullScreen(onOff);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 安装热键
        /// </summary>
        /// <returns></returns>
        public static bool InstallHotKey()
        {
            try
            {
                return InstallKBHook(IntPtr.Zero);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 卸载热键
        /// </summary>
        public static void UnInstallHotKey()
        {
           // Unlike InstallHotKey, there is no try block here, so a failing native call throws to
           // the caller.
           UnInstallKBHook();
        }
        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="wYear"></param>
        /// <param name="wMonth"></param>
        /// <param name="wDay"></param>
        /// <param name="wHour"></param>
        /// <param name="wMinute"></param>
        /// <param name="wSecond"></param>
        /// <returns></returns>
        public static bool SetLocalTime(ushort wYear, ushort wMonth, ushort wDay, ushort wHour, ushort wMinute, ushort wSecond)
        {
            try
            {
                // The fields pass through unchecked; an out-of-range month or hour is left to the
                // native call, whose bool is returned.
                return SetLocalTimeEx(wYear, wMonth, wDay, wHour, wMinute, wSecond);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// IO高电平值
        /// </summary>
        /// <param name="dwGpioIndex"></param>
        /// <returns></returns>
        public static bool SetGpio(uint dwGpioIndex)
        {
            // There is no exception handling here or in ClearGpio. Shown callers use index 32 for
            // the beeper and 13 for the UHF reader's power.
            return SetGpioPort(dwGpioIndex);
        }

        /// <summary>
        /// IO 低电平值
        /// </summary>
        /// <param name="dwGpioIndex"></param>
        /// <returns></returns>
        public static bool ClearGpio(uint dwGpioIndex)
        {
            return ClearGpioPort(dwGpioIndex);
        }
        /// <summary>
        /// 显示输入板
        /// </summary>
        /// <param name="nSIPIndex">0-默认输入,1-支持全功能输入。</param>
        public static void ShowSip(int nSIPIndex)
        {
            OpenSip(IntPtr.Zero, nSIPIndex);
        }
        /// <summary>
        /// 隐藏输入板
        /// </summary>
        public static void HideSip()
        {
            CloseSip();
        }
        /// <summary>
        /// 显示鼠标指针
        /// </summary>
        /// <param name="bShow"></param>
        public static void ShowCursor(bool  bShow)
        {
            if (bShow)
                MyShowCursor();
            else
                MyHideCursor();
        }
        /// <summary>
        /// 打系统补丁
        /// </summary>
        /// <returns></returns>
        public static bool DoPatch()
        {
            return PatchSystem();
        }
        /// <summary>
        /// 获取机器编码
        /// </summary>
        /// <returns></returns>
        public static string GetMichineNo()
        {
            StringBuilder sb = new StringBuilder(20);
            try
            {
                bool result = GetMichineNo(sb, 20);
                // Only the characters at index 4 through 11 are returned. A result shorter than 12
                // characters makes Substring throw, and the catch turns that into an empty string.
                if (result)
                    return sb.ToString().Substring(4, 8);
            }
            catch
            { }
            return string.Empty;
        }

        /// <summary>
        /// 获取机器MAC地址
        /// </summary>
        /// <returns></returns>
        public static string GetMichineEthMAC()
        {
            // Capacity and nLen agree at 24, and the whole native string is returned untrimmed.
            StringBuilder sb = new StringBuilder(24);
            try
            {
                bool result = GetMichineEthMAC(sb, 24);
                if (result)
                    return sb.ToString();
            }
            catch
            { }
            return string.Empty;
        }

        public static void Reboot()
        {
            RebootSystem(0);
        }

        /// <summary>
        /// 触摸屏校准
        /// </summary>
        /// <returns></returns>
        public static bool TouchCalibrate()
        {
            RegistryKey reg = null;
            try
            {
                if (TouchCalibrateTools())
                {
                    // Opens HKLM\HARDWARE\DEVICEMAP\TOUCH writable and flushes it to commit the
                    // key to storage. If the key is absent, OpenSubKey gives null, Flush throws,
                    // and the catch returns false.
                    reg = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\TOUCH", true);
                    reg.Flush();
                    reg.Close();
                    return true;
                }
                return false;
            }
            catch { }
            return false;
        }

        public static bool ScreenRotation(int nRotation)
        {
            try
            {
                return DisplayRotation(nRotation);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Bmp 转jpg
        /// </summary>
        /// <param name="sBmpFileName"></param>
        /// <param name="sJpgFileName"></param>
        /// <returns></returns>
        public static bool ConvertBmpToJpeg(string sBmpFileName, string sJpgFileName)
        {
            try
            {
                // A missing source returns false before anything is deleted, so an existing target
                // survives in that case.
                if (!File.Exists(sBmpFileName))
                    return false;
                // The existing target is deleted before converting, so after a failed conversion
                // the old JPEG is gone as well.
                if (File.Exists(sJpgFileName))
                    File.Delete(sJpgFileName);

                // Quality is fixed at 80, and any non-zero native result is reported as false.
                if (BmpToJpeg(sJpgFileName, sBmpFileName, 80) != 0)
                    return false;

            }
            catch (Exception err)
            {
                // Exceptions, such as a failed delete, are shown to the user in a message box and
                // then reported as false.
                MessageBox.Show(err.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// jpg 转bmp
        /// </summary>
        /// <param name="sJpgFileName"></param>
        /// <param name="sBmpFileName"></param>
        /// <returns></returns>
        public static bool ConvertJpegToBmp(string sJpgFileName, string sBmpFileName)
        {
            try
            {
                if (!File.Exists(sJpgFileName))
                    return false;
                if (File.Exists(sBmpFileName))
                    File.Delete(sBmpFileName);

                // Any non-zero native result means failure; as in ConvertBmpToJpeg, the old target
                // has already been deleted by this point.
                if (JpegToBmp(sBmpFileName, sJpgFileName) != 0)
                    return false;

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return false;
            }
            return true;
        }

       
    }

    /// <summary>
    /// Hex text and byte conversions for the card readers' APDUs and replies.
    /// </summary>
    public sealed class ConvertHelper
    {
        /// <summary>
        /// The first len bytes as upper-case hex, two characters a byte.
        /// </summary>
        public static string HexByteToStr(byte[] data, int len)
        {
            // Sized for two characters per byte. len must not exceed data.Length, or indexing
            // throws; len 0 gives an empty string. Example: {0x0A, 0xFF} with len 2 gives "0AFF".
            StringBuilder sb = new StringBuilder(len * 2);
            for (int i = 0; i < len; i++)
                sb.Append(data[i].ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Hex text (spaces ignored) to bytes.
        /// </summary>
        public static byte[] StrToHexByte(string hex)
        {
            hex = hex.Replace(" ", "");
            // An odd digit count gets a trailing space, so the last pair becomes a single digit
            // after Trim: "ABC" becomes "ABC " and yields {0xAB, 0x0C}.
            if (hex.Length % 2 != 0)
                hex += " ";
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2).Trim(), 16);
            return data;
        }
    }
}
