/*
 * Exposes native ID-card reader, scanner/OCR and card-printing functions to .NET through static
 * P/Invoke wrappers. Calls to LibIDReader.dll and printmips.dll are private and reached through
 * public wrappers, while the CallDll.dll functions are public and called directly. The structs
 * copy native memory layouts, with fixed-size inline strings and byte arrays, so field order and
 * SizeConst values must match the native definitions. Error handling differs by wrapper: some turn
 * exceptions into false, some also show a message box, and the rest let exceptions reach the
 * caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace IDCardProc
{
    //======= 说明 =======
    //1、本类提供用于身份证阅读器的调用的静态方法
    //2、要发布此函数库须将LibIDReader.dll和printmips.dll一起发布
    //3、建议在主线程中实例化此工具类，在各工作线程中使用IDCardReader.*调用，此工具类主要作用为方便.NET环境调用身份证阅读器代码
    //===================
    public sealed class IDCardReader
    {
        /// <summary>
        /// The IDCardInfo string fields use these limits plus one as their SizeConst; for example
        /// MAX_CARDNOLEN 18 gives a 19-character field, which holds 18 characters and a terminator.
        /// </summary>
        private const int MAX_DATETIMELEN = 14; private const int MAX_CODELEN = 6;
        private const int MAX_NATIONS = 59; private const int MAX_NAMELEN = 15;
        private const int MAX_SEXLEN = 1; private const int MAX_NATIONLEN = 15;
        private const int MAX_DATELEN = 8; private const int MAX_ADDRESSLEN = 35;
        private const int MAX_CARDNOLEN = 18; private const int MAX_POLICELEN = 15;
        /// <summary>
        /// Takes a device-context handle and the picture rectangle as x, y, width and height;
        /// CharSet.Auto resolves to Unicode on Windows.
        /// </summary>
        [DllImport("printmips.dll", CharSet = CharSet.Auto)]
        private static extern void PrintIDCard(IntPtr prthdc, int picx, int picy, int picwidth, int picheight);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool ParseIDCard(ref IDCardInfo idcardInfo);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool ReadIDCard(string imageFileName, ref IDCardInfo idcardInfo);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool InitReader(byte commPort);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern void ReleaseReader();
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadSAMID(string idFileName, StringBuilder samId, byte idLen);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadSAMIDToBuffer(string idFileName, StringBuilder samId, byte idLen, byte[] bufferPtr, byte[] bufferLen);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadIDCardToBuffer(string imageFileName, ref IDCardInfo idcardInfo, ref IDCardInfoBuffer idcardbuff);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool DataToPic(string imageFileName, ref IDCardInfo idcardInfo, byte[] bufferPtr, int bufferLen);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern void OpenSip(IntPtr hwnd, int sipindex);
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern void CloseSip();

        /// <summary>
        /// The path is passed as raw bytes rather than a string, so the caller chooses the encoding
        /// and any terminator.
        /// </summary>
        [DllImport("CallDll.dll", CharSet = CharSet.Unicode)]
        public static extern int YA_LoadIdcardLibrary(byte[] szPath);

        [DllImport("CallDll.dll", CharSet = CharSet.Unicode)]
        public static extern void YA_FreeIdcardLibrary();

        [DllImport("CallDll.dll", CharSet = CharSet.Unicode)]
        public static extern void YA_CalibrateScanner();

        /// <summary>
        /// All fields are raw bytes with no CharSet, so callers decode the text themselves; the
        /// arrays total 1072 bytes inline. Allocate each array at its SizeConst length before
        /// passing the struct by ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IDCARD_ALL
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] name;      //姓名
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] sex;       //性别
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] people;    //民族
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] birthday;  //出生日期
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public byte[] address;   //地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] signdate;  //签发日期
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] validterm; //有效期限
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] number;    //身份证号码
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] other;     //存储其他对象的指针
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] szCodeOne; //二代证MRZ码第一行
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] szCodeTwo; //二代证MRZ码第二行

        }

        /// <summary>
        /// The 16-bit size comes before the 2048-byte buffer, the reverse of IDCardInfoBuffer, so
        /// the two structs are not interchangeable.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardData
        {
            [MarshalAs(UnmanagedType.U2)]
            public ushort BufferSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 1024)]
            public byte[] Buffer;
        }

        /// <summary>
        /// File names are byte arrays, as in YA_LoadIdcardLibrary, and the recognized fields are
        /// written into card.
        /// </summary>
        [DllImport("CallDll.dll", CharSet = CharSet.Unicode)]
        public static extern int YA_RecogIdcardExALL(byte[] imgfile_name, ref IDCARD_ALL card, byte bSaveResultFile, int nHandPrint, int nContent, byte[] HeadImgFName, short nButtonType);

        //加入三代证，仪器扫描OCR识别后的信息为原始数据，为unicode格式
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_NAMELEN + 1)]
            public string Name; //姓名
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_SEXLEN + 1)]
            public string Sex;  //性别
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_NATIONLEN + 1)]
            public string Nation;//民族
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DATELEN + 1)]
            public string Birthday;//出生日期
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADDRESSLEN + 1)]
            public string Address;//地址
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_CARDNOLEN + 1)]
            public string CardNo;//身份证号码
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_POLICELEN + 1)]
            public string Police;//签发机关
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DATELEN + 1)]
            public string ValidStartDate;//有效器限起始日期
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_DATELEN + 1)]
            public string ValidEndDate;//有效器限截止日期
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADDRESSLEN + 1)]
            public string AppendAddres;//换领证时，原证地址
        }

        /// <summary>
        /// databuff is 2048 bytes followed by a 16-bit length field; the caller allocates databuff
        /// at that size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardInfoBuffer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024 * 2)]
            public byte[] databuff;
            [MarshalAs(UnmanagedType.U2)]
            public ushort datalen;
        }
        /// <summary>
        /// Has no StructLayout attribute, but C# structs are sequential by default, so the eleven
        /// ints make a 44-byte block in declaration order.
        /// </summary>
        public struct Scan_Para
        {
            public int nLeft;//扫描区域左上角x坐标
            public int nTop;//扫描区域左上角y坐标
            public int nRight;//扫描区域右下角x坐标
            public int nBottom;//扫描区域右下角y坐标
            public int sMode;//扫描模式段落，（0：彩色；1：灰度；2：二值）
            public int nBrightness;//扫描亮度
            public int nContrast;//扫描对比度
            public int Resolution;//扫描分辨率
            public int nGamma;//扫描gamma值
            public int nHighlight;//扫描高光值
            public int nQualityscan;//是否质量扫描
        }

        [DllImport("CallDll.dll", CharSet = CharSet.Auto)]
        public static extern int YA_ScanOCR(int tmpCalibrate, ref IDCARD_ALL card);

        [DllImport("CallDll.dll", CharSet = CharSet.Auto)]
        public static extern int YA_ScanOCR_Ex();

        /// <summary>
        /// Private, so outside code cannot create instances and can use only the static members.
        /// </summary>
        private IDCardReader()
        {
            
        }

        /// <summary>
        /// Both a native false and any exception, such as a missing DLL or entry point, come back
        /// as false, so the caller cannot tell them apart.
        /// </summary>
        public static bool ParseCardNo(ref IDCardInfo cardInfo)
        {
           try
            {
                return ParseIDCard(ref cardInfo);
            }
            catch { return false; }
            
        }

        /// <summary>
        /// The struct is taken by ref, so all ten string fields of the caller's copy become empty
        /// rather than null.
        /// </summary>
        public static void ClearCardInfo(ref IDCardInfo cardInfo)
        {
            cardInfo.Address = string.Empty;
            cardInfo.AppendAddres = string.Empty;
            cardInfo.Birthday = string.Empty;
            cardInfo.CardNo = string.Empty;
            cardInfo.Name = string.Empty;
            cardInfo.Nation = string.Empty;
            cardInfo.Police = string.Empty;
            cardInfo.Sex = string.Empty;
            cardInfo.ValidEndDate = string.Empty;
            cardInfo.ValidStartDate = string.Empty;
        }

        /// <summary>
        /// Has no try/catch, so a missing DLL or entry point raises an exception here, unlike
        /// ParseCardNo.
        /// </summary>
        public static bool OpenReader(byte commPort)
        {
            return InitReader(commPort);
        }

        public static void CloseReader()
        {
            ReleaseReader();
        }

        /// <summary>
        /// Returns true only when the native call returns true without throwing; on failure
        /// cardInfo may still hold whatever was copied back.
        /// </summary>
        public static bool ReadCardInfo(string imageFileName, ref IDCardInfo cardInfo)
        {
            try
            {
                if (!ReadIDCard(imageFileName, ref cardInfo)) return false;
            }
            catch {  return false; }
            return true;
        }

        public static bool ReadSAMId(out string samId)
        {
            // The builder holds 200 characters, but only 100 is passed as idLen. No exception
            // handling, so a load failure reaches the caller.
            StringBuilder sb = new StringBuilder (200);
            if (ReadSAMID(null, sb, 100))
            {
                samId = sb.ToString ();
                return true;
            }
            else
            {
                samId = string.Empty;
                return false;
            }
        }

        //兼容新的身份证json格式标准数据
        public static bool ReadSAMIdToBuffer(out string samId , ref byte[] idcardbuff, ref byte[] idcardlen)
        {
            // Works like ReadSAMId, and the native code also writes into the caller's two
            // preallocated byte arrays; ref only lets this method replace them, which it does not.
            StringBuilder sb = new StringBuilder(200);
            if (ReadSAMIDToBuffer(null, sb, 100, idcardbuff, idcardlen))
            {
                samId = sb.ToString();
                return true;
            }
            else
            {
                samId = string.Empty;
                return false;
            }
        }

        //读取身份证信息（新格式支持）
        public static bool ReadCardInfoToBuffer(string imageFileName, ref IDCardInfo cardInfo,ref IDCardInfoBuffer idcardbuff)
        {
            try
            {
                // On an exception the message is shown in a modal box, which blocks the calling
                // thread until dismissed, and then false is returned.
                if (!ReadIDCardToBuffer(imageFileName, ref cardInfo, ref idcardbuff)) return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        public static bool ExtractToPic(string imageFileName, ref IDCardInfo cardInfo, byte[] bufferPtr, int bufferLen)
        {
            try
            {
                // bufferLen is passed as given and not checked against bufferPtr.Length.
                // Exceptions are reported the same way as in ReadCardInfoToBuffer.
                if (!DataToPic(imageFileName, ref cardInfo, bufferPtr, bufferLen)) return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        public static void YAOpenSip(IntPtr hwnd, int tmpsipindex)
        {
            // Pass-through with no exception handling; sipindex is forwarded unchanged.
            OpenSip(hwnd, tmpsipindex);
        }

        public static void YACloseSip()
        {
            CloseSip();
        }

        public static void YAPrintIDCard(IntPtr temphdc, int picx, int picy, int picwidth, int picheight)
        {
            // Pass-through with no exception handling; the rectangle values reach the native print
            // call unchanged.
            PrintIDCard(temphdc, picx, picy, picwidth, picheight);
        }
    }
}
