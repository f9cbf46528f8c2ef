/*
 * Drives a contact IC card reader with three slots through native I2Clib.dll calls, exchanging
 * APDUs as hex strings. SmartCardSelect stores the zero-based slot in static state, which
 * SmartCardReset and SmartCardTransmit then use; slot 0 is the default. On failure both return the
 * native code as text, with -3 rewritten as -4.
 */
using System.Runtime.InteropServices;

using IxteLix.CommonUtils;

namespace IxteLix.Reader
{
    /// <summary>
    /// SmartCardReader类定义
    /// 实现接触式IC卡读卡器外设通信接口
    /// </summary>
    public sealed class SmartCardReader
    {
        [DllImport("I2Clib.dll", EntryPoint = "sccwarmrest", SetLastError = true)]
        private extern static bool sccwarmrest(uint CardIndex);

        [DllImport("I2Clib.dll", EntryPoint = "sccsenddata", SetLastError = true)]
        private extern static int sccsenddata(uint CardIndex, byte[] responstr, int responcount);

        [DllImport("I2Clib.dll", EntryPoint = "sccrecvrespon", SetLastError = true)]
        private extern static int sccrecvrespon(uint CardIndex, byte[] responstr, int[] responcount);

        /// <summary>
        /// Zero-based slot index shared by all methods, valid 0 to 2 and changed only by
        /// SmartCardSelect.
        /// </summary>
        private static uint nSmartCardSlot=0;
        #region Public method

        /// <summary>
        /// 选择卡座
        /// </summary>
        public static bool SmartCardSelect(int nSlot)
        {
            // Callers pass slots 1 to 3: nSlot 2 stores 1, while 0 or 4 keeps the current slot and
            // returns false.
            if (nSlot > 0 && nSlot < 4)
                nSmartCardSlot = (uint)(nSlot - 1);
            else
                return false;
            return true;
        }

        /// <summary>
        /// 读卡器复位
        /// </summary>
        public static bool SmartCardReset(out string sResetInfo)
        {
            byte[] responstr = new byte[1024];
            int[] responcount=new int[1];
            int iReturnValue = 0;

            sResetInfo = "-1";

            // The field is unsigned, so only the upper bound can fail here.
            if (nSmartCardSlot < 0 || nSmartCardSlot > 2)
                return false;

            sccwarmrest(nSmartCardSlot);

            responcount[0] = 0;
            // Fills responstr and writes the byte count into responcount[0]; only a positive
            // return counts as success.
            iReturnValue = sccrecvrespon(nSmartCardSlot, responstr, responcount);
            if (iReturnValue > 0)
            {
                sResetInfo = ConvertHelper.HexByteToStr(responstr, responcount[0]);
                return true;
            }
            if (iReturnValue == -3)
                iReturnValue = -4;
            sResetInfo = iReturnValue.ToString();

            return false;
        }

        /// <summary>
        /// IC卡操作
        /// </summary>
        public static bool SmartCardTransmit(string apducom, out string apduresp)
        {
            byte[] responstr = new byte[1024];
            int[] responcount = new int[1];
            int iReturnValue = 0;
            byte[] carddata = ConvertHelper.StrToHexByte(apducom);

            apduresp = "";
            if (nSmartCardSlot > 2)
                return false;

            // Commands under five bytes are rejected before anything is sent.
            if (carddata.Length <= 0 || carddata.Length < 5)
                return false;

            iReturnValue = sccsenddata(nSmartCardSlot, carddata, carddata.Length);
            // Only a return of 1 means the command was sent.
            if (iReturnValue != 1)
            {
                apduresp = iReturnValue.ToString();
                return false;
            }

            responcount[0] = 0;
            iReturnValue = sccrecvrespon(nSmartCardSlot, responstr, responcount);
            if (iReturnValue > 0)
            {
                apduresp = ConvertHelper.HexByteToStr(responstr, responcount[0]);
                return true;
            }

            if (iReturnValue == -3)
                iReturnValue = -4;
            apduresp = iReturnValue.ToString();

            return false;
        }
        #endregion
    }
}
