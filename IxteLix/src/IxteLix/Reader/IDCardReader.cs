/*
 * Wraps the native ID card reader library LibIDReader.dll in static methods. These cover opening
 * and releasing the reader by a one-byte port number, reading card fields into a fixed-size
 * Unicode struct with or without a photo file, and fetching raw card data into byte buffers. They
 * also cover querying and resetting the SAM module and reading an RF id. Card text comes back
 * through IDCardInfo, whose ten inline string fields the marshaller copies in and out on every ref
 * call. Most wrappers turn exceptions into false, and two of them also show the message in a
 * MessageBox. OpenReader, CloseReader, ReadSAMId and GetRFIDToNum catch nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace IxteLix.Reader
{
    public sealed class IDCardReader
    {
        /// <summary>
        /// Sequential layout puts the two-byte BufferSize before the 2048 inline bytes;
        /// IDCardInfoBuffer holds the same two members in the opposite order, so the two structs
        /// are not interchangeable.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardData
        {
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 BufferSize;				//个人信息数据长度

            /// <summary>
            /// ByValArray copies exactly 2048 bytes inline; a default-constructed struct has a null
            /// Buffer, which the caller replaces with its own array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
            public byte[] Buffer;					//保存读到的个人信息数据
        };

        /// <summary>
        /// Each ByValTStr field is an inline UTF-16 buffer of SizeConst characters with the last
        /// reserved for the terminating null, so usable lengths are one less, matching the MAX_*
        /// constants below: Name 16 gives 15, CardNo 19 gives 18, Birthday 9 gives 8. The ten
        /// fields total 155 characters, 310 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Name;		//姓名

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string Sex;		//性别

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string Nation;		//民族

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string Birthday;		//出生日期

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string Address;		//所在地址

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 19)]
            public string CardNo;		//身份证号

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Police;		//发证机构

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string ValidStartDate;//证件有效期开始日期

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string ValidEndDate;	//证件有效期结束日期

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string AppendAddres;	//证件更新
        };

        /// <summary>
        /// 2048 data bytes followed by a 16-bit length; the byte array ends on an even offset, so
        /// no padding is inserted and the struct is 2050 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IDCardInfoBuffer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
            public byte[] databuff;					//个人信息数据

            [MarshalAs(UnmanagedType.U2)]
            public ushort datalen;					//个人信息数据长度
        }

        #region Declare

        /// <summary>
        /// IDCardInfo goes by reference, so the whole 310-byte struct is marshaled out to native
        /// memory and copied back after the call, carrying any fields the native side filled.
        /// </summary>
        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool ParseIDCard(ref IDCardInfo idcardInfo);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool ReadIDCard(String imageFileName, ref IDCardInfo idcardInfo);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool InitReader(byte commPort);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern void ReleaseReader();

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadSAMID(String idFileName, StringBuilder samId, byte idLen);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ResetSAM();

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetSAMStatus(byte[] lpstat);

        /// <summary>
        /// Neither ReadIDCardToBuffer declaration sets an EntryPoint, so both bind to the same
        /// export name and differ only in the arguments C# passes.
        /// </summary>
        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadIDCardToBuffer(byte[] bufferPtr, UInt16 bufferLen);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern int GetRFID(ref uint id);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Auto)]
        private static extern bool ReadIDCardNoPic(String imageFileName, ref IDCardInfo idcardInfo, StringBuilder msg);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool ReadIDCardToBuffer(String imageFileName, ref IDCardInfo idcardInfo, ref IDCardInfoBuffer idcardbuff);

        [DllImport("LibIDReader.dll", CharSet = CharSet.Unicode)]
        private static extern bool DataToPic(String imageFileName, ref IDCardInfo idcardInfo, byte[] bufferPtr, Int32 bufferLen);

        #endregion

        
        /// <summary>
        /// The string lengths from MAX_NAMELEN down are one below the SizeConst of the matching
        /// IDCardInfo field, the room left after the terminating null; for example, MAX_ADDRESSLEN
        /// 35 fits the 36-character Address buffer.
        /// </summary>
        private const int MAX_DATETIMELEN = 14;     //现在时间ASCII码长度
        private const int MAX_CODELEN = 6;          //区编码长度
        private const int MAX_NATIONS = 59;		    //最大民族数

        private const int MAX_NAMELEN = 15;		    //姓名长度
        private const int MAX_SEXLEN = 1;			//性别长度
        private const int MAX_NATIONLEN = 2;		//民族长度
        private const int MAX_DATELEN = 8;		    //出生年月长度
        private const int MAX_ADDRESSLEN = 35;		//地址长度
        private const int MAX_CARDNOLEN = 18;		//身份证号长度
        private const int MAX_POLICELEN = 15;		//发证机构长度

        #region Public methods

        private IDCardReader()
        { 
        
        }

        /// <summary>
        /// 解析身份证号码并
        /// </summary>
        /// <param name="cardInfo"></param>
        public static bool ParseCardNo(ref IDCardInfo cardInfo)
        {
            try
            {
                // Exceptions become false; because the struct is copied back, whatever the native
                // parser writes into any field reaches the caller.
                return ParseIDCard(ref cardInfo);

            }
            catch
            {
                return false;

            }

        }
        /// <summary>
        /// 清空对象中的数据
        /// </summary>
        /// <param name="cardInfo"></param>
        public static void ClearCardInfo(ref IDCardInfo cardInfo)
        {
            // All ten string fields are set to empty rather than null, so a later ref call
            // marshals each as a zero-length string.
            cardInfo.Address = String.Empty;
            cardInfo.AppendAddres = String.Empty;
            cardInfo.Birthday = String.Empty;
            cardInfo.CardNo = String.Empty;
            cardInfo.Name = String.Empty;
            cardInfo.Nation = String.Empty;
            cardInfo.Police = String.Empty;
            cardInfo.Sex = String.Empty;
            cardInfo.ValidEndDate = String.Empty;
            cardInfo.ValidStartDate = String.Empty;

        }

        /// <summary>
        /// 读卡器初始化
        /// </summary>
        /// <param name="commPort"></param>
        public static bool OpenReader(byte commPort)
        {
            // The port travels as a single byte, so only values 0 to 255 can be expressed.
            return InitReader(commPort);

        }

        /// <summary>
        /// 释放卡资源
        /// </summary>
        public static void CloseReader()
        {
            // The native release returns nothing, so CloseReader cannot report failure.
            ReleaseReader();

        }

        /// <summary>
        /// 从模块读取身份证信息
        /// </summary>
        /// <param name="imageFileName"></param>
        /// <param name="cardInfo"></param>
        public static bool ReadCardInfo(string imageFileName, ref IDCardInfo cardInfo)
        {
            try
            {
                return ReadIDCard(imageFileName, ref cardInfo);

            }
            catch
            {
                return false;

            }

        }

        /// <summary>
        /// 读取SAMID
        /// </summary>
        /// <param name="samId"></param>
        public static bool ReadSAMId(out string samId)
        {
            StringBuilder sb = new StringBuilder(200);
            bool res = false;

            // The builder reserves 200 characters while the native call is given 100 and a null
            // file name. On a false result samId is set to empty, so the out parameter is assigned
            // on both paths.
            res = ReadSAMID(null, sb, 100);

            if (res)
            {
                samId = sb.ToString();
                return true;

            }
            else
            {
                samId = String.Empty;
                return false;

            }

        }

        public static bool ReadCardInfoToBuffer(string strFileName, ref IDCardData data)
        {
            try
            {
                // The caller's array and BufferSize go straight to the native call, so BufferSize
                // must not exceed Buffer.Length or the native side is told of room that is not
                // there.
                bool ret = ReadIDCardToBuffer(data.Buffer, data.BufferSize);
                if (ret == false)
                {
                    return false;

                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool ReadCardInfoToBuffer(string imageFileName, ref IDCardInfo cardInfo, ref IDCardInfoBuffer idcardbuff)
        {
            try
            {
                bool ret = ReadIDCardToBuffer(imageFileName, ref cardInfo, ref idcardbuff);
                if (ret == false)
                {
                    return false;

                }
            }
            catch (Exception ex)
            {
                // Unlike the other wrappers, this failure path shows the exception text to the
                // user before returning false.
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        public static bool ReadCard2(string PicFileName, ref IDCardInfo idcardinfo)
        {
            try
            {
                // A fresh IDCardInfoBuffer is filled and then dropped, so only idcardinfo returns
                // to the caller. ReadCardInfoToBuffer already catches exceptions, so failures
                // reach here as false after its MessageBox.
                IDCardInfoBuffer idcardbuff = new IDCardInfoBuffer();
                return ReadCardInfoToBuffer(PicFileName, ref idcardinfo, ref idcardbuff);

            }
            catch
            {
                return false;

            }

        }

        /// <summary>
        /// 不读取照片信息
        /// </summary>
        /// <param name="imageFileName"></param>
        /// <param name="cardInfo"></param>
        /// <param name="msg"></param>
        public static bool ReadCardInfoNoPic(string imageFileName, ref IDCardInfo cardInfo, out string msg)
        {
            // The driver is told no length, so the builder holds 200 characters, as for the SAM id.
            StringBuilder sb = new StringBuilder(200);
            try
            {
                return ReadIDCardNoPic(imageFileName, ref cardInfo, sb);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;

            }
            finally
            {
                // The finally runs after the return value is computed, whether the call succeeded,
                // failed or threw, so msg always receives the builder text and the out parameter
                // is always assigned.
                msg = sb.ToString();
            }
            
        }

        public static bool GetRFIDToNum(ref uint dwRFID)
        {
            // Only -1 counts as failure; any other result, including 0 or another negative such as
            // -2, yields true with dwRFID as the native call left it.
            if (GetRFID(ref dwRFID) == -1)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        public static bool ReSetSAM()
        {
            try
            {
                return ResetSAM();

            }
            catch
            {
            }
            return false;
        }

        public static bool GetSAMStat(ref byte[] stat)
        {
            try
            {
                // The array is passed as a pointer to its first element, so the caller must size
                // it for what the native side writes; exceptions fall through to false.
                return GetSAMStatus(stat);

            }
            catch
            {
            }
            return false;

        }

        #endregion
    }
}
