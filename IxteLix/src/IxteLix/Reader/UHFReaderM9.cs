using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using IxteLix.CommonUtils;

namespace IxteLix.Reader
{
    public class UHFReaderM9
    {
        /// <summary>
        /// ISO18000 6C “单次盘存”时标签选择标志
        /// </summary>
        public enum SelectFlag
        {
            SingleTag = 0x20,//单卡
            /// <summary>
            /// Evaluates to 0x22.
            /// </summary>
            MultilTag = (SingleTag + 0x02)//多卡
        } 

        public enum TagType
        {
            Class1Gen2 = 0x82,
            Iso18000_B = 0x83
        }

        /// <summary>
        /// 6c "Read, Write, and Lock" operations by Gen2Bank
        /// </summary>
        public enum Class1Gen2Bank
        {
            /// <summary>
            /// These values are passed to the native read and write calls unchanged as the bank
            /// selector.
            /// </summary>
            Reserved = 0,
            EPC = 16,
            TID = 32,
            USER = 48,            
            
        } 

        //Module power
        public static bool PowerOff()
        {
            // Both power methods return true without checking whether the GPIO change took effect.
            CommonUtils.CommonUtils.ClearGpio(13);
            return true;
        }
        public static bool PowerOn()
        {
            CommonUtils.CommonUtils.SetGpio(13);
            return true;
        }

        //Open com
        public static bool InitReader()
        {
            return MyInitReader();
        }        


        //Close com
        public static void CloseReader()
        {
            MyCloseReader();
        }


        public static bool RstReader()
        {
            // Returns true without contacting the reader.
            return true;
        }


        //Read Tag ID
        public static bool ReadTagID(ref byte[] TagId, ref int IdLen)
        {
           // The native call writes into the array the caller passed, so it must already be
           // allocated; the ref on TagId has no effect, and IdLen is passed by reference to the
           // native call.
           return MyReadTagID(TagId, ref IdLen);            
        }        

        //Read Tag Gen2
        public static bool ReadTagGen2(Class1Gen2Bank Gen2BankSelect, Int32 StartBlockAddr, Int32 NumBlocks, ref byte[] BlockData)
        {
            // BlockData must already be allocated by the caller, because the native side fills
            // that array rather than returning a new one.
            return MyReadTagGen2(Gen2BankSelect, StartBlockAddr, NumBlocks, BlockData);
        }        

        //Write Tag Gen2
        public static bool WriteTagGen2(Class1Gen2Bank Gen2BankSelect, Int32 StartBlockAddr, Int32 NumBlocks, ref byte[] BlockDataToWrite)
        {
            // BlockDataToWrite is passed as it is; the ref on it has no effect on what is written.
            return MyWriteTagGen2(Gen2BankSelect, StartBlockAddr, NumBlocks, BlockDataToWrite);
        }
        
        //Beep
        public static void BeepSound()
        {
            Beep.BeepOne();
        }


        [DllImport("LibUHFReaderM9.dll")]
        private static extern bool test(StringBuilder str, int a, ref int b, string c);
        [DllImport("LibUHFReaderM9.dll")]
        private static extern bool MyInitReader();
        [DllImport("LibUHFReaderM9.dll")]
        private static extern void MyCloseReader();
        [DllImport("LibUHFReaderM9.dll")]
        private static extern bool MyReadTagID(byte[] TagId, ref int IdLen);
        [DllImport("LibUHFReaderM9.dll")]
        private static extern bool MyReadTagGen2(Class1Gen2Bank Gen2BankSelect, Int32 StartBlockAddr, Int32 NumBlocks, byte[] BlockData);
        [DllImport("LibUHFReaderM9.dll")]
        private static extern bool MyWriteTagGen2(Class1Gen2Bank Gen2BankSelect, Int32 StartBlockAddr, Int32 NumBlocks, byte[] BlockDataToWrite);
        public static bool test(ref int bb, ref StringBuilder str)
        {
            return test(str, 10, ref bb, "abcdef");
        }
    }
}
