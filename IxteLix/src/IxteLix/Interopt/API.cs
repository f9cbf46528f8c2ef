/*
 * Gathers platform-invoke declarations for coredll.dll, plus CoCreateGuid from Ole32.dll, together
 * with the constants, enums and structs those calls take, all nested in one class that holds no
 * state of its own. The calls cover window messages and focus, GDI pixels and blits, handles,
 * events and mutexes, files and serial lines, time, power, key input and RAS dial-up. Callers pass
 * the constants and enums as arguments or compare results against them. For example, they check
 * WaitForSingleObject's result against the WAIT_* values, and they set a RAS struct's size field
 * before passing the struct by ref. The only method with a body, RASDIALPARAMS.ToBytes, lays that
 * struct out by hand into a byte array of the kind RasDial's byte[] parameter takes.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace IxteLix.Interopt
{
    /// <summary>
    /// Performs some platform invokes.
    /// </summary>
    public class API
    {
        #region const field

        /// <summary>
        /// Sent through SendMessage with wParam and lParam of 0, EM_GETSEL returns the selection
        /// packed into one Int32, with the start in the low word and the end in the high word. A
        /// result of 0x00050002 therefore means a selection from character 2 to character 5.
        /// </summary>
        public const int EM_GETSEL = 176;

        /// <summary>
        /// EM_SETSEL takes the start position in wParam and the end position in lParam. A start of
        /// 0 with an end of -1 selects all the text.
        /// </summary>
        public const int EM_SETSEL = 177;
        /// <summary>
        /// 183 is what Marshal.GetLastWin32Error reports after CreateMutex when a mutex of that
        /// name already existed. CreateMutex is declared with SetLastError, so the code survives
        /// the return, and a handle is still returned in that case.
        /// </summary>
        public const uint ERROR_ALREADY_EXISTS = 183;
        /// <summary>
        /// These codes are read through Marshal.GetLastWin32Error, which only holds this call's
        /// error for imports declared with SetLastError = true: CreateMutex, RasEnumEntries,
        /// RasSetEntryProperties and RasValidateEntryName.
        /// </summary>
        public const uint ERROR_INVALID_HANDLE = 6;
        public const uint ERROR_INVALID_PARAMETER = 87;

        // 事件类型
        public const int EVENT_PULSE = 1;

        /// <summary>
        /// The EVENT_* values go into EventModify's func argument. Pulse releases waiters and then
        /// resets the event, reset clears it, and set signals it.
        /// </summary>
        public const int EVENT_RESET = 2;
        public const int EVENT_SET = 3;

        // SetWindowPos Flags
        public const int HWND_BOTTOM = 1;

        /// <summary>
        /// The HWND_* values go into SetWindowPos's hWndlnsertAfter, which is declared here as int,
        /// so the negative values pass without a cast.
        /// </summary>
        public const int HWND_NOTOPMOST = -2;
        public const int HWND_TOP = 0;
        public const int HWND_TOPMOST = -1;
        /// <summary>
        /// INFINITE is the timeout given to WaitForSingleObject. WAIT_FAILED has the same bit
        /// pattern, but it only has meaning as a return value, so the two never clash.
        /// </summary>
        public const uint INFINITE = 0xFFFFFFFF;
        /// <summary>
        /// These flags are int, but keybd_event takes its flags as byte, so callers cast them. A
        /// full key press is one call with KEYDOWN followed by one with KEYUP for the same virtual
        /// key.
        /// </summary>
        public const int KEYEVENTF_KEYDOWN = 0;
        public const int KEYEVENTF_KEYUP = 2;
        public const int KEYEVENTF_SILENT = 4;
        /// <summary>
        /// Passed as SetSystemPowerState's int Options after a cast; 0x1000 fits in an int.
        /// </summary>
        public const uint POWER_FORCE = 0x00001000;
        /// <summary>
        /// S_OK is the success HRESULT, for example the result of CoCreateGuid.
        /// </summary>
        public const int S_OK = 0;
        /// <summary>
        /// The SWP_* flags combine with | into SetWindowPos's uint uFlags, so these int constants
        /// need a cast. For example, SWP_NOMOVE | SWP_NOSIZE (3) keeps the position and size and
        /// changes only the Z order or the visibility.
        /// </summary>
        public const int SWP_HIDEWINDOW = 0x0080;
        public const int SWP_NOACTIVATE = 0x0010;
        public const int SWP_NOCOPYBITS = 0x0100;
        public const int SWP_NOMOVE = 0x0002;
        /// <summary>
        /// SWP_NOOWNERZORDER and SWP_NOREPOSITION share 0x200, so setting either one sets the same
        /// bit.
        /// </summary>
        public const int SWP_NOOWNERZORDER = 0x200;
        public const int SWP_NOREDRAW = 0x0008;
        public const int SWP_NOREPOSITION = 0x0200;
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOZORDER = 0x0004;
        public const int SWP_SHOWWINDOW = 0x0040;
        /// <summary>
        /// Virtual-key codes, passed as keybd_event's bVK after a cast to byte.
        /// </summary>
        public const int VK_LCONTROL = 0xA2;
        public const int VK_SPACE = 0x0020;
        /// <summary>
        /// WaitForSingleObject returns WAIT_OBJECT_0 (0) when the handle was signalled,
        /// WAIT_TIMEOUT (258) when the timeout ran out first, and WAIT_FAILED when the wait itself
        /// failed.
        /// </summary>
        public const uint WAIT_FAILED = 0xFFFFFFFF;
        public const uint WAIT_OBJECT_0 = 0;
        public const uint WAIT_TIMEOUT = 258;
        /// <summary>
        /// WM_CHAR, WM_IME_CHAR, WM_KEYDOWN and WM_KEYUP carry the character or key code in wParam
        /// of the Int32 SendMessage overload.
        /// </summary>
        public const int WM_CHAR = 0x0102;
        /// <summary>
        /// Reading a control's text takes two steps in order. First send WM_GETTEXTLENGTH, then
        /// size a StringBuilder to that length plus one for the terminator and send WM_GETTEXT with
        /// that capacity as wParam. A smaller capacity cuts the text short.
        /// </summary>
        public const int WM_GETTEXT = 0x000D;
        public const int WM_GETTEXTLENGTH = 0x000E;
        public const int WM_IME_CHAR = 0x0286;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        /// <summary>
        /// WM_SETTEXT goes with the string overload of SendMessage, which passes the text as
        /// lParam.
        /// </summary>
        public const int WM_SETTEXT = 0x000C;
        #endregion const field

        #region API

        /// <summary>
        /// Returns nonzero on success. The BlendFunction is passed by value as four packed bytes.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern Int32 AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);

        /// <summary>
        /// dwRop is a raster-operation code; this class defines none, so callers supply their own.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        /// <summary>
        /// Releases a handle from CreateFile, CreateEvent or CreateMutex. Each handle should be
        /// closed once, after its last use.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Fills the GUID passed by ref and returns S_OK on success.
        /// </summary>
        [DllImport("Ole32.dll")]
        public static extern int CoCreateGuid(ref GUID pguid);

        /// <summary>
        /// A non-null lpName opens the named event if it already exists and creates it otherwise.
        /// The handle is then signalled through EventModify and waited on with WaitForSingleObject.
        /// With bManualReset false, the event resets itself after releasing one waiter.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        /// <summary>
        /// On failure this returns INVALID_HANDLE_VALUE (-1), not zero. The four enums below supply
        /// the access, sharing, disposition and flag arguments, and the access, sharing and flag
        /// values can be combined with |.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateFile(string lpFileName, DesiredAccess dwDesiredAccess, ShareMode dwShareMode, IntPtr lpSecurityAttributes, CreationDisposition dwCreationDisposition, FlagsAndAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// ReleaseMutex gives up ownership and CloseHandle frees the handle. See
        /// ERROR_ALREADY_EXISTS for detecting that a mutex of the same name already existed.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);

        /// <summary>
        /// Sets or clears one control line on a serial handle opened through CreateFile, for
        /// example SETDTR and later CLRDTR.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int EscapeCommFunction(IntPtr hFile, CommFunction dwFunc);

        /// <summary>
        /// func takes one of the EVENT_* constants.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool EventModify(IntPtr hEvent, int func);

        /// <summary>
        /// Either argument may be null to match any window class or any title. A result of
        /// IntPtr.Zero means no window was found.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Callable only from an unsafe context with pinned buffers. pcbDeviceIDOutput carries the
        /// output buffer size in and the number of bytes written back out.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern unsafe int GetDeviceUniqueID(byte* pbApplicationData, int cbApplictionData, int dwDeviceIDVersion, byte* pbDeviceIDOutput, ref int pcbDeviceIDOutput);

        /// <summary>
        /// Reports three byte counts for the volume holding lpRootPathName. The bytes available to
        /// the caller can be fewer than the total free bytes.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool GetDiskFreeSpaceEx(string lpRootPathName, out long lpFreeBytesAvailable, out long lpTotalNumberOfBytes, out long lpTotalNumberOfFreeBytes);

        [DllImport("coredll.dll")]
        public static extern IntPtr GetFocus();

        /// <summary>
        /// Fills the struct with local time. SetLocalTime takes local time, while SetSystemTime
        /// takes UTC in the same struct.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool GetLocalTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Colours are COLORREF values laid out as 0x00BBGGRR, so pure red is 0x000000FF and pure
        /// blue is 0x00FF0000.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);

        /// <summary>
        /// dwLen takes the struct's size, such as Marshal.SizeOf of SYSTEM_POWER_STATUS_EX2. A
        /// nonzero fUpdate asks for fresh readings rather than cached ones.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetSystemPowerStatusEx2(ref SYSTEM_POWER_STATUS_EX2 pSystemPowerStatusEx2, int dwLen, int fUpdate);

        [DllImport("coredll.dll")]
        public static extern int ImmSimulateHotKey(IntPtr hWnd, int dwHotKeyID);

        /// <summary>
        /// The caller allocates the unmanaged in and out buffers and passes their sizes.
        /// lpBytesReturned receives how many bytes were written to lpOutBuf.
        /// </summary>
        [DllImport("coredll")]
        public static extern int KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, IntPtr lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// Every parameter is declared as byte, so the int constants above need casts.
        /// </summary>
        [DllImport("coredll")]
        public static extern void keybd_event(byte bVK, byte bScan, byte dwFlags, byte dwExtraInfo);

        /// <summary>
        /// Elapsed time is the difference of two counter readings divided by the frequency. For
        /// example, readings 1,000,000 counts apart at a frequency of 4,000,000 mean 0.25 seconds.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool QueryPerformanceCounter(out Int64 lpPerformanceCount);

        [DllImport("coredll.dll")]
        public static extern bool QueryPerformanceFrequency(out long lpm_Frequency);

        /// <summary>
        /// pRasDialParam is a raw byte array, as produced by RASDIALPARAMS.ToBytes. pRasConn must
        /// start as IntPtr.Zero and receives the connection handle that RasGetConnectStatus and
        /// RasHangUp later take.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasDial(IntPtr pDialExtensions, IntPtr pPhonebook, byte[] pRasDialParam, uint pNotifierType, IntPtr pHwnd, ref IntPtr pRasConn);

        /// <summary>
        /// The three RAS enumerators share one pattern. The caller allocates unmanaged memory,
        /// writes the struct size into the first element's size field, and passes the byte count in
        /// lpCb. If the buffer is too small, the call returns ERROR_BUFFER_TOO_SMALL (603) and lpCb
        /// holds the size needed; otherwise the last argument receives the element count.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern uint RasEnumConnections([In, Out] IntPtr lpRasConn, ref int lpCb, ref int lpcConnections);

        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasEnumDevices(IntPtr lpRasDevinfo, ref int lpcb, ref int lpcDevices);

        [DllImport("Coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RasEnumEntries(IntPtr reserved, IntPtr lpszPhonebook, [In, Out] IntPtr lprasentryname, ref int lpcb, ref int lpcEntries);

        /// <summary>
        /// Set dwSize to the struct's size before the call. The state comes back as a uint to
        /// compare with RASCONNSTATE after a cast.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasGetConnectStatus(IntPtr pSession, ref RASCONNSTATUS lpRasConnStatus);

        /// <summary>
        /// The entryName already set in the struct selects the entry to read. lpfPassword receives
        /// whether a stored password came back.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasGetEntryDialParams(string lpszPhoneBook, ref RASDIALPARAMS lpRasDialParams, ref bool lpfPassword);

        /// <summary>
        /// dwsize is the byte size of the RASENTRY, and lpdwSize is the byte size of the
        /// device-info array lpb.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern Int32 RasGetEntryProperties(string lpszPhoneBook, string szEntry, ref RASENTRY lpEntry, ref Int32 dwsize, byte[] lpb, ref Int32 lpdwSize);

        /// <summary>
        /// Takes the connection handle that RasDial returned through pRasConn.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasHangUp(IntPtr pSession);

        /// <summary>
        /// Passing true as the last argument removes the stored password instead of saving the one
        /// in the struct.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        public static extern uint RasSetEntryDialParams(string lpszPhoneBook, ref RASDIALPARAMS lpRasDialParams, bool lpfPassword);

        /// <summary>
        /// Returns zero on success. Because SetLastError is set, failure detail is also available
        /// through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("Coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int32 RasSetEntryProperties(string lpszPhonebook, string lpszEntry, ref RASENTRY lpRasEntry, Int32 dwEntryInfoSize, byte[] lpb, Int32 dwDeviceInfoSize);

        /// <summary>
        /// Returns 0 when the name is valid and unused, and ERROR_ALREADY_EXISTS (183) when an
        /// entry of that name already exists.
        /// </summary>
        [DllImport("Coredll.dll", SetLastError = true)]
        public static extern int RasValidateEntryName(string lpszPhonebook, string lpszEntry);

        /// <summary>
        /// Returns the same message id for the same string in every process, so separate programs
        /// can agree on one custom message.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern Int32 RegisterWindowMessage(string lpString);

        /// <summary>
        /// Only the thread that owns the mutex can release it.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        [DllImport("coredll.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, Int32 lParam);

        [DllImport("coredll.dll")]
        public static extern Int32 SendMessage(IntPtr hwnd, Int32 msg, Int32 wparam, string lparam);

        [DllImport("coredll.dll")]
        public static extern Int32 SendMessage(IntPtr hwnd, Int32 msg, Int32 wparam, StringBuilder lparam);

        [DllImport("coredll.dll")]
        public static extern Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        [DllImport("coredll.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("coredll.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("coredll.dll")]
        public static extern bool SetLocalTime(ref SYSTEMTIME sysTime);

        [DllImport("coredll.dll")]
        public static extern uint SetPixel(IntPtr hdc, int X, int Y, uint crColor);

        /// <summary>
        /// With psState null, StateFlags picks the target state, for example POWER_STATE_RESET with
        /// POWER_FORCE as Options.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int SetSystemPowerState(string psState, SystemPowerStateFlags StateFlags, int Options);

        [DllImport("coredll.dll")]
        public static extern bool SetSystemTime(ref SYSTEMTIME sysTime);

        [DllImport("coredll.dll")]
        public static extern int SetWindowPos(IntPtr hWnd, int hWndlnsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("coredll.dll")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        [DllImport("coredll.dll")]
        public static extern Int32 ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("coredll.dll")]
        public static extern int TouchCalibrate();

        /// <summary>
        /// Returns one of the WAIT_* constants above.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        #endregion API

        #region structurs, emnus

        /// <summary>
        /// The values of AlphaFormat, BlendFlags and BlendOperation are cast to byte to fill
        /// BlendFunction's plain byte fields.
        /// </summary>
        public enum AlphaFormat : byte
        {
            AC_SRC_ALPHA = 1
        }

        public enum BlendFlags : byte
        {
            Zero = 0
        }

        /// <summary>
        /// The field order BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat gives the native
        /// four-byte layout. SourceConstantAlpha runs from 0 (transparent) to 255 (opaque), and
        /// with AC_SRC_ALPHA it also scales the source's per-pixel alpha.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BlendFunction
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        /// <summary>
        /// Possible blend operation settings.
        /// </summary>
        /// <remarks>
        /// Currently, the only supported value for the BlendOp member is AC_SRC_OVER,
        /// the source bitmap is placed over the destination bitmap.
        /// </remarks>
        public enum BlendOperation : byte
        {
            AC_SRC_OVER = 0,
        };

        /// <summary>
        /// The SET and CLR codes come in pairs: 3/4 for RTS, 5/6 for DTR, 8/9 for break and 10/11
        /// for IR, while 1 and 2 act on XON/XOFF flow control.
        /// </summary>
        public enum CommFunction : int
        {
            CLRBREAK = 9,
            CLRDTR = 6,
            CLRIR = 11,
            CLRRTS = 4,
            SETBREAK = 8,
            SETDTR = 5,
            SETIR = 10,
            SETRTS = 3,
            SETXOFF = 1,
            SETXON = 2
        }

        /// <summary>
        /// CREATE_NEW fails if the file exists and CREATE_ALWAYS overwrites it. OPEN_EXISTING fails
        /// if the file is absent, OPEN_ALWAYS creates it if absent, and TRUNCATE_EXISTING empties
        /// an existing file.
        /// </summary>
        public enum CreationDisposition : uint
        {
            CREATE_ALWAYS = 2,
            CREATE_NEW = 1,
            OPEN_ALWAYS = 4,
            OPEN_EXISTING = 3,
            TRUNCATE_EXISTING = 5
        }

        /// <summary>
        /// GENERIC_READ | GENERIC_WRITE opens for both reading and writing. QUERY (0) opens with
        /// neither, for querying only.
        /// </summary>
        public enum DesiredAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            QUERY = 0
        }

        /// <summary>
        /// These values combine with | even though the enum carries no Flags attribute, for example
        /// FILE_ATTRIBUTE_NORMAL with FILE_FLAG_WRITE_THROUGH.
        /// </summary>
        public enum FlagsAndAttributes : uint
        {
            FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_ROMMODULE = 0x00002000,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
            FILE_FLAG_OVERLAPPED = 0x40000000,
            FILE_FLAG_RANDOM_ACCESS = 0x10000000,
            FILE_FLAG_WRITE_THROUGH = 0x80000000
        }

        /// <summary>
        /// Sixteen bytes in all: 4 + 2 + 2 + 8, with the last eight marshalled inline as Data4, so
        /// the array must hold eight bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GUID
        {
            public uint Data1;
            public ushort Data2;
            public ushort Data3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data4;
        }

        /// <summary>
        /// One element of the RasEnumConnections buffer. Its entry-name slot holds 21 characters,
        /// the 20-character limit plus a terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASCONN
        {
            public Int32 dwSize;

            /// <summary>
            /// The connection handle that RasGetConnectStatus and RasHangUp take.
            /// </summary>
            public IntPtr hRasConnHandle;

            /// <summary>
            /// 连接名字长度不能超过20
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxEntryName + 1)]
            public string entryName;
        }

        /// <summary>
        /// 指定远程连接状态的值
        /// </summary>
        public enum RASCONNSTATE
        {
            /// <summary>
            /// 拨号客户端已打开Com端口
            /// </summary>
            RASCS_OpenPort = 0,

            /// <summary>
            /// 已建立com端口连接
            /// </summary>
            RASCS_PortOpened = 1,
            RASCS_ConnectDevice = 2,
            RASCS_DeviceConnected = 3,
            RASCS_AllDevicesConnected = 4,
            RASCS_Authenticate = 5,
            RASCS_AuthNotify = 6,
            RASCS_AuthRetry = 7,
            RASCS_AuthCallback = 8,
            RASCS_AuthChangePassword = 9,
            RASCS_AuthProject = 10,
            RASCS_AuthLinkSpeed = 11,
            RASCS_AuthAck = 12,
            RASCS_ReAuthenticate = 13,
            RASCS_Authenticated = 14,
            RASCS_PrepareForCallback = 15,
            RASCS_WaitForModemReset = 16,
            RASCS_WaitForCallback = 17,
            RASCS_Projected = 18,
            /// <summary>
            /// Values from RASCS_PAUSED (0x1000) up are paused states that wait on the caller,
            /// values from RASCS_DONE (0x2000) up are final, and lower values are steps still in
            /// progress. RASCS_Interactive and RASCS_Connected are aliases, so ToString on those
            /// values may print either name.
            /// </summary>
            RASCS_PAUSED = 4096,
            RASCS_Interactive = RASCS_PAUSED,
            RASCS_RetryAuthentication = 4097,
            RASCS_CallbackSetByCaller = 4098,
            RASCS_PasswordExpired = 4099,
            RASCS_DONE = 8192,
            RASCS_Connected = RASCS_DONE,
            RASCS_Disconnected = 8193
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASCONNSTATUS
        {
            /// <summary>
            /// Must hold the struct's own size before RasGetConnectStatus is called.
            /// </summary>
            public uint dwSize;

            /// <summary>
            /// 当前连接状态
            /// </summary>
            public uint rasconnstate;

            /// <summary>
            /// 如果发生错误，用来返回错误码
            /// </summary>
            public uint dwError;

            /// <summary>
            /// 设备类型
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceType + 1)]
            public string szDeviceType;

            /// <summary>
            /// 设备名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceName + 1)]
            public string szDeviceName;
        }

        /// <summary>
        /// These are lengths in characters. Each string field's SizeConst adds 1 for the
        /// terminator, except the MAX_PATH fields in RASENTRY. The int casts are there because
        /// attribute arguments must be constant ints.
        /// </summary>
        public enum RASConst : int
        {
            DNLEN = 15,
            MAX_PATH = 260,
            /// <summary>
            /// 注册同时在TCP/IP通信中用于唯一身份认证的NetBIOS名字的最大允许长度
            /// </summary>
            NETBIOS_NAME_LEN = 16,

            /// <summary>
            /// 为不透明密码区缓冲的最大允许长度
            /// </summary>
            PWLEN = 256,

            /// <summary>
            /// Bytes per character in RAS strings; this is the factor of 2 in every step of
            /// ToBytes.
            /// </summary>
            RAS_CHAR_SIZE = 2,
            RAS_MaxAreaCode = 10,
            RAS_MaxCallbackNumber = 48,
            RAS_MaxDeviceName = 128,
            RAS_MaxDeviceType = 16,
            RAS_MaxDnsSuffix = 256,
            RAS_MaxEntryName = 20,
            RAS_MaxFacilities = 200,
            RAS_MaxIpAddress = 15,
            RAS_MaxIpxAddress = 21,
            RAS_MaxPadType = 32,

            /// <summary>
            /// 电话号码最大枚举值
            /// </summary>
            RAS_MaxPhoneNumber = 128,
            RAS_MaxReplyMessage = 1024,
            RAS_MaxUserData = 200,
            RAS_MaxX25Address = 200,

            /// <summary>
            /// 表明用户账号名最大允许长度
            /// </summary>
            UNLEN = 256
        }

        /// <summary>
        /// 检索系统支持的各类远程连接设备信息
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASDEVINFO
        {
            /// <summary>
            /// lpRasDevinfo参数指向的结构的大小（字节）
            /// </summary>
            public int size;

            /// <summary>
            /// 设备类型
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceType + 1)]
            public string type;

            /// <summary>
            /// 设备名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceName + 1)]
            public string name;
        }

        /// <summary>
        /// 远程连接信息结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RASDIALPARAMS
        {
            /// <summary>
            /// 结构尺寸
            /// </summary>
            public uint size;

            /// <summary>
            /// 连接名字，长度不能超过20
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxEntryName + 1)]
            public string entryName;

            /// <summary>
            /// 电话号码，长度不能超过129
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxPhoneNumber + 1)]
            public string phoneNumber;

            /// <summary>
            /// 远程连接回拨号码，长度不能超过49
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxCallbackNumber + 1)]
            public string callbackNumber;

            /// <summary>
            /// 用户名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.UNLEN + 1)]
            public string userName;

            /// <summary>
            /// 远程连接登陆密码长度不能超过257
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.PWLEN + 1)]
            public string password;

            /// <summary>
            /// 认证通过后登陆的Windows NT Domain，长度不能超过16，响应于调用RasDial
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.DNLEN + 1)]
            public string domain;

            /// <summary>
            /// 多重链接时指定使用的子连接，一般为 0 ，使用Primary连接
            /// </summary>
            public byte dwSubEntry;

            /// <summary>
            /// 远程回拨号码
            /// </summary>
            public byte dwCallbackId;

            /// <summary>
            /// Builds the dial parameters at fixed offsets with a BinaryWriter instead of through
            /// the marshaller. The new array starts zeroed, so a null string leaves its slot all
            /// zero and a shorter string ends followed by zeros. Strings are not truncated, so each
            /// must stay below its slot's character count to keep a terminator. A size of 0 makes
            /// the first Write throw.
            /// </summary>
            public static byte[] ToBytes(RASDIALPARAMS value)
            {
                // The offsets written below run 4, 46, 304, 402, 916, 1430 and 1462, and the two
                // trailing bytes end at 1464. A size below 1464 therefore makes a later write throw.
                byte[] retValue = new byte[value.size];
                // The stream wraps retValue itself, so writes land in the array that is returned,
                // and the stream cannot grow past value.size.
                using (MemoryStream memoryStream = new MemoryStream(retValue))
                {
                    // indx is the start of the next slot. Each Seek jumps there no matter how many
                    // bytes the previous string wrote.
                    int indx = 0;
                    BinaryWriter stmWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
                    // Writes size as four little-endian bytes at offset 0, so entryName starts at
                    // offset 4 without a Seek.
                    stmWriter.Write(value.size);
                    indx += sizeof(uint);
                    if (value.entryName != null)
                    {
                        // Write(byte[]) copies raw bytes with no length prefix, and
                        // Encoding.Unicode gives two bytes per character. A 5-character name fills
                        // 10 bytes and leaves the other 32 of its 42 zero.
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.entryName));
                    }
                    // Each step equals that field's SizeConst in bytes: 21 characters here
                    // (RAS_MaxEntryName + 1), then 129, 49, 257, 257 and 16, two bytes each.
                    // Changing a RASConst value means changing the matching step here as well.
                    indx += 21 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    if (value.phoneNumber != null)
                    {
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.phoneNumber));
                    }
                    indx += 129 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    if (value.callbackNumber != null)
                    {
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.callbackNumber));
                    }
                    indx += 49 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    if (value.userName != null)
                    {
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.userName));
                    }
                    indx += 257 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    if (value.password != null)
                    {
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.password));
                    }
                    indx += 257 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    if (value.domain != null)
                    {
                        stmWriter.Write(Encoding.Unicode.GetBytes(value.domain));
                    }
                    indx += 16 * 2;
                    stmWriter.Seek(indx, SeekOrigin.Begin);
                    // dwSubEntry and dwCallbackId are bytes here, so they take one byte each, at
                    // offsets 1462 and 1463.
                    stmWriter.Write(value.dwSubEntry);
                    stmWriter.Write(value.dwCallbackId);
                    // Close also closes the MemoryStream. retValue still holds the bytes and is
                    // returned after the using block.
                    stmWriter.Flush();
                    stmWriter.Close();

                }
                return retValue;
            }
        }

        /// <summary>
        /// Passed by ref to RasGetEntryProperties and RasSetEntryProperties with dwSize set to the
        /// struct's size first. Each of the five RASIPADDR fields holds four inline bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASENTRY
        {
            public Int32 dwSize;
            public uint dwfOptions;
            public Int32 dwCountryID;
            public Int32 dwCountryCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxAreaCode + 1)]
            public string szAreaCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxPhoneNumber + 1)]
            public string szLocalPhoneNumber;
            public Int32 dwAlternateOffset;
            public RASIPADDR ipaddr;
            public RASIPADDR ipaddrDns;
            public RASIPADDR ipaddrDnsAlt;
            public RASIPADDR ipaddrWins;
            public RASIPADDR ipaddrWinsAlt;
            public Int32 dwFrameSize;
            public Int32 dwfNetProtocols;
            public Int32 dwFramingProtocol;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.MAX_PATH)]
            public string szScript;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.MAX_PATH)]
            public string szAutodialDll;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.MAX_PATH)]
            public string szAutodialFunc;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceType + 1)]
            public string szDeviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxDeviceName + 1)]
            public string szDeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxPadType + 1)]
            public string szX25PadType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxX25Address + 1)]
            public string szX25Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxFacilities + 1)]
            public string szX25Facilities;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxUserData + 1)]
            public string szX25UserData;
            public Int32 dwChannels;
            public Int32 dwReserved1;
            public Int32 dwReserved2;
            public Int32 dwCustomAuthKey;
        }

        /// <summary>
        /// One element of the RasEnumEntries buffer; it has the same shape as RASCONN without the
        /// handle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RASENTRYNAME
        {
            public Int32 dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)RASConst.RAS_MaxEntryName + 1)]
            public string szEntryName;
        }

        /// <summary>
        /// RAS calls return uint, so their results are cast to this enum, where 0 is SUCCESS.
        /// PENDING and RASBASE share 600. Every member except SUCCESS, ERROR_ACCESS_DENIED and
        /// ERROR_UNABLE_TO_AUTHENTICATE_SERVER (778) lies from RASBASE to RASBASEEND inclusive.
        /// </summary>
        public enum RASError : uint
        {
            ERROR_ACCESS_DENIED = 5,
            ERROR_ACCESSING_TCPCFGDLL = 727,
            ERROR_ACCT_DISABLED = 647,
            ERROR_ACCT_EXPIRED = 708,
            ERROR_ALLOCATING_MEMORY = 664,
            ERROR_ALREADY_DISCONNECTING = 617,
            ERROR_ASYNC_REQUEST_PENDING = 616,
            ERROR_AUTH_INTERNAL = 645,
            ERROR_AUTHENTICATION_FAILURE = 691,
            ERROR_BAD_CALLBACK_NUMBER = 704,
            ERROR_BAD_PHONE_NUMBER = 749,
            ERROR_BAD_STRING = 637,
            ERROR_BAD_USAGE_IN_INI_FILE = 669,
            ERROR_BIPLEX_PORT_NOT_AVAILABLE = 712,
            ERROR_BUFFER_INVALID = 610,
            ERROR_BUFFER_TOO_SMALL = 603,
            ERROR_CANNOT_FIND_PHONEBOOK_ENTRY = 623,
            ERROR_CANNOT_GET_LANA = 639,
            ERROR_CANNOT_LOAD_PHONEBOOK = 622,
            ERROR_CANNOT_LOAD_STRING = 626,
            ERROR_CANNOT_OPEN_PHONEBOOK = 621,
            ERROR_CANNOT_PROJECT_CLIENT = 634,
            ERROR_CANNOT_SET_PORT_INFO = 605,
            ERROR_CANNOT_USE_LOGON_CREDENTIALS = 739,
            ERROR_CANNOT_WRITE_PHONEBOOK = 624,
            ERROR_CHANGING_PASSWORD = 709,
            ERROR_CMD_TOO_LONG = 700,
            ERROR_CORRUPT_PHONEBOOK = 625,
            ERROR_DCB_NOT_FOUND = 694,
            ERROR_DEFAULTOFF_MACRO_NOT_FOUND = 656,
            ERROR_DEVICE_DOES_NOT_EXIST = 608,
            ERROR_DEVICE_NOT_READY = 666,
            ERROR_DEVICENAME_NOT_FOUND = 659,
            ERROR_DEVICENAME_TOO_LONG = 658,
            ERROR_DEVICETYPE_DOES_NOT_EXIST = 609,
            ERROR_DIAL_ALREADY_IN_PROGRESS = 757,
            ERROR_DISCONNECTION = 628,
            ERROR_EMPTY_INI_FILE = 690,
            ERROR_EVENT_INVALID = 607,
            ERROR_FILE_COULD_NOT_BE_OPENED = 657,
            ERROR_FROM_DEVICE = 651,
            ERROR_HARDWARE_FAILURE = 630,
            ERROR_IN_COMMAND = 681,
            ERROR_INTERACTIVE_MODE = 703,
            ERROR_INVALID_AUTH_STATE = 705,
            ERROR_INVALID_COMPRESSION_SPECIFIED = 613,
            ERROR_INVALID_PORT_HANDLE = 601,
            ERROR_INVALID_SIZE = 632,
            ERROR_INVALID_SMM = 745,
            ERROR_IP_CONFIGURATION = 716,
            ERROR_IPXCP_DIALOUT_ALREADY_ACTIVE = 726,
            ERROR_IPXCP_NET_NUMBER_CONFLICT = 744,
            ERROR_IPXCP_NO_DIALIN_CONFIGURED = 725,
            ERROR_IPXCP_NO_DIALOUT_CONFIGURED = 724,
            ERROR_KEY_NOT_FOUND = 627,
            ERROR_LINE_BUSY = 676,
            ERROR_MACRO_NOT_DEFINED = 654,
            ERROR_MACRO_NOT_FOUND = 653,
            ERROR_MESSAGE_MACRO_NOT_FOUND = 655,
            ERROR_NAME_EXISTS_ON_NET = 642,
            ERROR_NETBIOS_ERROR = 640,
            ERROR_NO_ACTIVE_ISDN_LINES = 713,
            ERROR_NO_ANSWER = 678,
            ERROR_NO_CARRIER = 679,
            ERROR_NO_COMMAND_FOUND = 661,
            ERROR_NO_CONNECTION = 668,
            ERROR_NO_DIALIN_PERMISSION = 649,
            ERROR_NO_DIALTONE = 680,
            ERROR_NO_ENDPOINTS = 620,
            ERROR_NO_IP_ADDRESSES = 717,
            ERROR_NO_IP_RAS_ADAPTER = 728,
            ERROR_NO_ISDN_CHANNELS_AVAILABLE = 714,
            ERROR_NO_LOCAL_ENCRYPTION = 741,
            ERROR_NO_MAC_FOR_PORT = 747,
            ERROR_NO_REMOTE_ENCRYPTION = 742,
            ERROR_NO_RESPONSES = 660,
            ERROR_NOT_BINARY_MACRO = 693,
            ERROR_OUT_OF_BUFFERS = 614,
            ERROR_OVERRUN = 710,
            ERROR_PARTIAL_RESPONSE_LOOPING = 697,
            ERROR_PASSWD_EXPIRED = 648,
            ERROR_PHONE_NUMBER_TOO_LONG = 723,
            ERROR_PORT_ALREADY_OPEN = 602,
            ERROR_PORT_DISCONNECTED = 619,
            ERROR_PORT_NOT_AVAILABLE = 633,
            ERROR_PORT_NOT_CONFIGURED = 665,
            ERROR_PORT_NOT_CONNECTED = 606,
            ERROR_PORT_NOT_FOUND = 615,
            ERROR_PORT_NOT_OPEN = 618,
            ERROR_PORT_OR_DEVICE = 692,
            ERROR_POWER_OFF = 755,
            ERROR_POWER_OFF_CD = 756,
            ERROR_PPP_AUTH = 753,
            ERROR_PPP_CP_REJECTED = 733,
            ERROR_PPP_INVALID_PACKET = 722,
            ERROR_PPP_LCP = 752,
            ERROR_PPP_LCP_TERMINATED = 734,
            ERROR_PPP_LOOPBACK_DETECTED = 737,
            ERROR_PPP_MAC = 751,
            ERROR_PPP_NCP = 754,
            ERROR_PPP_NCP_TERMINATED = 736,
            ERROR_PPP_NO_ADDRESS_ASSIGNED = 738,
            ERROR_PPP_NO_PROTOCOLS_CONFIGURED = 720,
            ERROR_PPP_NO_RESPONSE = 721,
            ERROR_PPP_NOT_CONVERGING = 732,
            ERROR_PPP_REMOTE_TERMINATED = 719,
            ERROR_PPP_REQUIRED_ADDRESS_REJECTED = 735,
            ERROR_PPP_TIMEOUT = 718,
            ERROR_PROJECTION_NOT_COMPLETE = 730,
            ERROR_PROTOCOL_NOT_CONFIGURED = 731,
            ERROR_RASAUTO_CANNOT_INITIALIZE = 758,
            ERROR_RASMAN_CANNOT_INITIALIZE = 711,
            ERROR_READING_DEFAULTOFF = 689,
            ERROR_READING_DEVICENAME = 672,
            ERROR_READING_DEVICETYPE = 671,
            ERROR_READING_INI_FILE = 667,
            ERROR_READING_MAXCARRIERBPS = 675,
            ERROR_READING_MAXCONNECTBPS = 674,
            ERROR_READING_SECTIONNAME = 670,
            ERROR_READING_USAGE = 673,
            ERROR_RECV_BUF_FULL = 699,
            ERROR_REMOTE_DISCONNECTION = 629,
            ERROR_REMOTE_REQUIRES_ENCRYPTION = 743,
            ERROR_REQUEST_TIMEOUT = 638,
            ERROR_RESTRICTED_LOGON_HOURS = 646,
            ERROR_ROUTE_NOT_ALLOCATED = 612,
            ERROR_ROUTE_NOT_AVAILABLE = 611,
            ERROR_SERVER_GENERAL_NET_FAILURE = 643,
            ERROR_SERVER_NOT_RESPONDING = 650,
            ERROR_SERVER_OUT_OF_RESOURCES = 641,
            ERROR_SLIP_REQUIRES_IP = 729,
            ERROR_SMM_TIMEOUT = 748,
            ERROR_SMM_UNINITIALIZED = 746,
            ERROR_STATE_MACHINES_ALREADY_STARTED = 696,
            ERROR_STATE_MACHINES_NOT_STARTED = 695,
            ERROR_TAPI_CONFIGURATION = 740,
            ERROR_TOO_MANY_LINE_ERRORS = 715,
            ERROR_UNABLE_TO_AUTHENTICATE_SERVER = 778,
            ERROR_UNEXPECTED_RESPONSE = 702,
            ERROR_UNKNOWN = 635,
            ERROR_UNKNOWN_DEVICE_TYPE = 663,
            ERROR_UNKNOWN_RESPONSE_KEY = 698,
            ERROR_UNRECOGNIZED_RESPONSE = 652,
            ERROR_UNSUPPORTED_BPS = 701,
            ERROR_USER_DISCONNECTION = 631,
            ERROR_VOICE_ANSWER = 677,
            ERROR_WRITING_DEFAULTOFF = 688,
            ERROR_WRITING_DEVICENAME = 684,
            ERROR_WRITING_DEVICETYPE = 683,
            ERROR_WRITING_INITBPS = 706,
            ERROR_WRITING_MAXCARRIERBPS = 686,
            ERROR_WRITING_MAXCONNECTBPS = 685,
            ERROR_WRITING_SECTIONNAME = 682,
            ERROR_WRITING_USAGE = 687,
            ERROR_WRONG_DEVICE_ATTACHED = 636,
            ERROR_WRONG_INFO_SPECIFIED = 604,
            ERROR_WRONG_KEY_SPECIFIED = 662,
            ERROR_WRONG_MODULE = 750,
            ERROR_X25_DIAGNOSTIC = 707,
            PENDING = 600,
            RASBASE = 600,
            RASBASEEND = 758,
            SUCCESS = 0,
            WARNING_MSG_ALIAS_NOT_ADDED = 644
        }

        /// <summary>
        /// IP地址相关
        /// </summary>
        public struct RASIPADDR
        {
            /// <summary>
            /// The four address bytes are held inline, in network order. With no StructLayout
            /// attribute, the C# default sequential layout applies.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] addr;
        }

        /// <summary>
        /// 系统时间结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            /// <summary>
            /// Eight ushorts, 16 bytes in all. wMonth runs from 1 to 12 and wDayOfWeek counts from
            /// 0 for Sunday.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMillisecond;
        }

        /// <summary>
        /// 电池信息结构体
        /// </summary>
        public struct SYSTEM_POWER_STATUS_EX2
        {
            /// <summary>
            /// The byte fields sit in groups of four, padded out by Reserved1 and Reserved3, so
            /// each following uint starts on a four-byte boundary under the default sequential
            /// layout.
            /// </summary>
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
            public uint BatteryVoltage;
            public uint BatteryCurrent;
            public uint BatteryAverageCurrent;
            public uint BatteryAverageInterval;
            public uint BatterymAHourConsumed;
            public uint BatteryTemperature;
            public uint BackupBatteryVoltage;
            public byte BatteryChemistry;
        }

        /// <summary>
        /// CANNOT_SHARED (0) refuses other opens while the handle is held. FILE_SHARE_READ |
        /// FILE_SHARE_WRITE gives 3, allowing both.
        /// </summary>
        public enum ShareMode : uint
        {
            CANNOT_SHARED = 0x00000000,
            FILE_SHARE_READ = 0x00000001,
            FILE_SHARE_WRITE = 0x00000002
        }

        /// <summary>
        /// Each value is a single bit: ON 0x10000, OFF 0x20000, CRITICAL 0x40000, BOOT 0x80000,
        /// IDLE 0x100000, SUSPEND 0x200000, UNATTENDED 0x400000, RESET 0x800000, USERIDLE
        /// 0x1000000, BACKLIGHTON 0x2000000 and PASSWORD 0x10000000.
        /// </summary>
        public enum SystemPowerStateFlags : uint
        {
            POWER_STATE_BACKLIGHTON = 33554432,
            POWER_STATE_BOOT = 524288,
            POWER_STATE_CRITICAL = 262144,
            POWER_STATE_IDLE = 1048576,
            POWER_STATE_OFF = 131072,
            POWER_STATE_ON = 65536,
            POWER_STATE_PASSWORD = 268435456,
            POWER_STATE_RESET = 8388608,
            POWER_STATE_SUSPEND = 2097152,
            POWER_STATE_UNATTENDED = 4194304,
            POWER_STATE_USERIDLE = 16777216
        }

        #endregion structurs, emnus
    }
}
