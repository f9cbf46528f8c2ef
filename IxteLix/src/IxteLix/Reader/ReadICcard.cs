/*
 * Talks to a contactless IC card reader over a serial port to set up, write, read and clear card
 * files. Most public methods build a SerialPort from a port number, activate the card with REQB
 * and ATTRIB, then run a fixed chain of steps. Each step is built by CardOperate into its send
 * buffer and sent by serialsend or serialReadWrite, which read the reply into a fresh receive
 * buffer and reduce its status bytes to a code. Because each send replaces both buffers, a step
 * handed the receive buffer must come right after the exchange whose reply it uses. bIsHalt and
 * pupi carry card state from WriteData to HaltCard.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;

namespace IxteLix.Reader
{
    /// <summary>
    /// The class keeps no instance state: every method, the private instance ones included, works
    /// through the static fields at the end of the class and the static buffers in CardOperate. Two
    /// operations running at once would overwrite each other's commands and replies, so calls have
    /// to be made one at a time.
    /// </summary>
    public class ReadICcard
    {
        /// <summary>
        /// 格式化或清除卡证。返回：true清除成功，false清除失败
        /// </summary>
        public static bool FormatICcard(int Port)
        {
            // Sends REQB, ATTRIB, a challenge, COMM_ExtrAuthInitdc, MakeFileData_MF and
            // MakeFileData_EF in that order. It returns true only when the challenge, the
            // authentication and both file steps each return 1. Both buffers start as new zeroed
            // 255-byte arrays, so nothing left by an earlier call is sent or mistaken for a reply.
            CardOperate.ApduSendDateBuff = new byte[255];
            CardOperate.ApduRecvDateBuff = new byte[255];
            // res is never set to true; each early failure returns it as false, and success
            // returns the literal true at the end of the try.
            bool res = false;
            // The port is only configured here, not opened. The first serialsend opens it and the
            // later ones reuse it, since serialsend leaves it open after a good read.
            SerialPort SerialPort1 = new SerialPort();

            // Port numbers 1 to 8 map to COM1 to COM8. Any other number leaves the name the new
            // SerialPort was created with, so the exchanges go to that port and the method does
            // not stop here.
            switch (Port)
            {

                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                case 5:
                    SerialPort1.PortName = "COM5"; break;
                case 6:
                    SerialPort1.PortName = "COM6"; break;
                case 7:
                    SerialPort1.PortName = "COM7"; break;
                case 8:
                    SerialPort1.PortName = "COM8"; break;
                default:

                    break;

            }
            // Only the name and the baud rate are set; data bits, parity, stop bits and handshake
            // keep the SerialPort defaults. BAUDRATE is a public static field, 115200 unless
            // changed elsewhere.
            SerialPort1.BaudRate = BAUDRATE;
            try
            {

                // The REQB result decides whether ATTRIB is sent. Any result other than 0 leads to
                // ATTRIB, including a status error or 10 when the port would not open. A result of
                // 0, meaning no reply could be read, skips ATTRIB and goes straight to the
                // challenge.
                CardOperate.COMM_REQB();
                if (serialsend(SerialPort1) != 0)
                {
                    // ATTRIB is handed the receive buffer, which at this point holds the REQB
                    // reply. Only 0, meaning no readable reply, stops the method; a status error
                    // from the card (2 or 3) lets it go on.
                    CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) == 0)
                    {
                        return res;
                    }
                }

                // The challenge must be answered with 90 00. Its reply stays in
                // CardOperate.ApduRecvDateBuff, where the next step picks it up.
                CardOperate.COMM_GetChallange();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                // Handed the receive buffer holding the challenge reply, so no other exchange may
                // be placed between the challenge and this step. When the card does not answer 90
                // 00, the dialog says the card was already initialised or is not a valid card, and
                // the method returns false.
                CardOperate.COMM_ExtrAuthInitdc(ref CardOperate.ApduRecvDateBuff);
                if (serialsend(SerialPort1) != 1)
                {
                    // The port is closed before the modal dialog appears, so it is not held open
                    // while the message is on screen; the finally block then finds it closed.
                    SerialPort1.Close();
                    MessageBox.Show("已经做过初始化或非法卡。", "提示");
                    return res;
                }
                // MF and then EF creation run back to back on the port still open from the earlier
                // serialsend calls, and each must return 1.
                CardOperate.MakeFileData_MF();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                CardOperate.MakeFileData_EF();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                // Reached only after the challenge, authentication, MF and EF steps each returned
                // 1; the finally block closes the port before the value reaches the caller.
                return true;

            }
            catch (System.Exception ex)
            {
                // Any exception ends here with false. This covers write timeouts or errors from
                // serialsend, which does not catch errors from Write, and any exception thrown by
                // a CardOperate builder.
                return false;
            }
            finally
            {
                // Runs on every exit, so the early returns, which leave the port open after
                // serialsend, still release it.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
        }
        /// <summary>
        /// 卡证初始化。返回：true初始化成功，false初始化失败
        /// </summary>
        public static bool InitICcard(int Port)
        {
            // Same activation and challenge as FormatICcard, but authenticates with
            // COMM_ExtrAuthdc and then sends MakeFileData_MF and COMM_WreteKeyInit. It returns
            // true only when the challenge, the authentication and these two steps each return 1.
            // The buffers are reset for the same reason as there.
            CardOperate.ApduSendDateBuff = new byte[255];
            CardOperate.ApduRecvDateBuff = new byte[255];
            bool res = false;
            // Not opened here; the first serialsend opens it and the finally block below closes
            // it.
            SerialPort SerialPort1 = new SerialPort();
            // COM1 to COM8 for port numbers 1 to 8; other numbers keep the default name of the new
            // SerialPort.
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                case 5:
                    SerialPort1.PortName = "COM5"; break;
                case 6:
                    SerialPort1.PortName = "COM6"; break;
                case 7:
                    SerialPort1.PortName = "COM7"; break;
                case 8:
                    SerialPort1.PortName = "COM8"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            try
            {
                // As in FormatICcard, a REQB result of 0 skips ATTRIB, and ATTRIB stops the method
                // only when it gets no readable reply.
                CardOperate.COMM_REQB();
                if (serialsend(SerialPort1) != 0)
                {
                    CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) == 0)
                    {
                        return res;
                    }
                }

                // The challenge reply is left in the receive buffer for the authentication step
                // that follows.
                CardOperate.COMM_GetChallange();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                // Uses the challenge reply in the receive buffer. When this step fails, the dialog
                // says the card has not been initialised or is not valid, the opposite case from
                // FormatICcard's message.
                CardOperate.COMM_ExtrAuthdc(ref CardOperate.ApduRecvDateBuff);
                if (serialsend(SerialPort1) != 1)
                {
                    SerialPort1.Close();
                    MessageBox.Show("没做过初始化或非法卡。", "提示");
                    return res;
                }
                // The MF step, then COMM_WreteKeyInit; both must return 1 for the method to report
                // success.
                CardOperate.MakeFileData_MF();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                CardOperate.COMM_WreteKeyInit();
                if (serialsend(SerialPort1) != 1)
                {
                    return res;
                }
                return true;

            }
            catch (System.Exception ex)
            {
                // Exceptions from the exchange helpers or the CardOperate builders end in false;
                // the finally block still closes the port.
                return false;
            }
            finally
            {
                // Closes the port left open by serialsend on every exit path.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
        }

        /// <summary>
        /// 格式化或清除卡证。返回：true清除成功，false清除失败
        /// </summary>
        public static bool GA_FormatICcard(int Port)
        {
            // Creates files only where the card reports a known error on selecting them. After
            // REQB, ATTRIB and COMM_GetInfo, it selects the MF and, on result 2, runs a challenge,
            // COMM_ExtrAuth and MakeFileData_MF. It then does the same for the GA EF with
            // MakeFileData_GAEF, and returns false when a required step fails.
            CardOperate.ApduSendDateBuff = new byte[255];
            CardOperate.ApduRecvDateBuff = new byte[255];
            bool res = false;
            // The port is opened by the first serialsend and stays open across the whole chain.
            SerialPort SerialPort1 = new SerialPort();

            // Only port numbers 1 to 4 are mapped and there is no default branch, so any other
            // number keeps the initial port name of the new SerialPort.
            switch (Port)
            {

                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
            }
            SerialPort1.BaudRate = BAUDRATE;
            try
            {

                // REQB and ATTRIB follow the same rule as in FormatICcard: no REQB reply skips
                // ATTRIB, and ATTRIB stops the method only on 0.
                CardOperate.COMM_REQB();
                if (serialsend(SerialPort1) != 0)
                {
                    CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) == 0)
                    {
                        return res;
                    }
                }

                // COMM_GetInfo only needs some reply. A result of 0 ends with false, while 90 00
                // or any status error lets the method go on.
                CardOperate.COMM_GetInfo();
                if (serialsend(SerialPort1) == 0)
                {
                    return res;
                }
                // Only result 2, one of the listed error statuses, leads to creating the MF.
                // Result 1 (the select succeeded), 3 (an unlisted status) or 0 (no reply) skips
                // creation and moves on to the GA EF.
                CardOperate.COMM_SelectMFFile();
                if (serialsend(SerialPort1) == 2)
                {
                    // The challenge and authentication are done inside the branch, right before
                    // the file they unlock, so the authentication is handed the reply of this
                    // challenge.
                    CardOperate.COMM_GetChallange();
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                    // Here COMM_ExtrAuth is handed the challenge reply, not the Initdc or dc
                    // variant used by FormatICcard and InitICcard.
                    CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                    CardOperate.MakeFileData_MF();
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                }
                // The GA EF is created under the same rule, result 2 from its select, with its own
                // challenge and authentication pair.
                CardOperate.COMM_SelectGAEFFile();
                if (serialsend(SerialPort1) == 2)
                {
                    CardOperate.COMM_GetChallange();
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                    // A second COMM_ExtrAuth, using the challenge fetched just above, not the one
                    // from the MF branch.
                    CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                    CardOperate.MakeFileData_GAEF();
                    if (serialsend(SerialPort1) != 1)
                    {
                        return res;
                    }
                }
                // Reached whenever no creation step failed, including the case where neither
                // select returned 2 and nothing was created at all.
                res = true;
                SerialPort1.Close();
                return res;

            }
            catch (System.Exception ex)
            {
                // The port is closed directly here and checked again in finally, where Close is
                // skipped because IsOpen is then false.
                SerialPort1.Close();
                return false;
            }
            finally
            {
                // The early returns above close the port here.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
        }

        /// <summary>
        /// Holds the text for the status of the most recent exchange. serialsend and
        /// serialReadWrite clear it at the start, then set a fixed message for each listed status
        /// or the two status bytes as hex for an unlisted one. serialsend also stores the exception
        /// text of a failed read. Callers read it right after a failed step to build their dialogs,
        /// so any later exchange overwrites it.
        /// </summary>
        static string sLastErrorMsg;
        /// <summary>
        /// 发送并获取响应数据 2010-09-25
        /// </summary>
        private static int serialsend(SerialPort serialPort1)
        {
            // Sends the command left in ApduSendDateBuff and classifies the reply: 10 when the
            // port cannot be opened, 0 when no full reply can be read, 1 for 90 00, 2 for each
            // listed status and 3 for any other. Unlike serialReadWrite, it keeps the port open
            // after a good read, waits up to 3000 ms per read, and keeps reading until the length
            // given in the reply has arrived.
            sLastErrorMsg = string.Empty;
            int len = 0;
            UnicodeEncoding unicode = new UnicodeEncoding();
            Encoding Encod = Encoding.GetEncoding(936);
            try
            {
                // Opening only a closed port lets a chain of serialsend calls share one open port.
                // On an open failure the method returns 10 before writing, so the send buffer and
                // XorLen stay as the builder left them.
                if (!serialPort1.IsOpen)
                    serialPort1.Open();
            }
            catch
            {
                return 10;
            }
            // Reads wait up to 3000 ms here, three times as long as in serialReadWrite; writes
            // wait up to 1000 ms.
            serialPort1.ReadTimeout = 3000;
            serialPort1.WriteTimeout = 1000;
            // Sends indexes 0 through XorLen of the send buffer, so a builder that sets XorLen to
            // 9 sends 10 bytes. Write sits outside any try, so a write timeout or error leaves
            // this method as an exception.
            serialPort1.Write(CardOperate.ApduSendDateBuff, 0, CardOperate.XorLen + 1);
            // Right after sending, the length and both buffers are reset. The reply is read into a
            // new zeroed array and the next builder starts from an empty send buffer. Any
            // reference still held to the previous receive array keeps the old reply.
            CardOperate.XorLen = 0;
            CardOperate.ApduSendDateBuff = new byte[255];
            CardOperate.ApduRecvDateBuff = new byte[255];
            try
            {
                // ReadByte blocks until the first reply byte arrives or the timeout passes. The
                // rest is read as it arrives, until the count in bytes 1 and 2 and the bytes it
                // counts are in (or the buffer is full), each read within the timeout.
                CardOperate.ApduRecvDateBuff[0] = (byte)serialPort1.ReadByte();
                // Worked example: when bytes 1 and 2 are 00 04, the loop stops at got = 3 + 4 = 7,
                // covering bytes 0 to 6, and the status word is then at indexes 4 and 5. Each Read
                // may return fewer bytes than asked, which is why the count is summed across
                // passes.
                for (int got = 1; got < CardOperate.ApduRecvDateBuff.Length && (got < 3 || got < 3 + ((CardOperate.ApduRecvDateBuff[1] << 8) | CardOperate.ApduRecvDateBuff[2])); )
                    got += serialPort1.Read(CardOperate.ApduRecvDateBuff, got, CardOperate.ApduRecvDateBuff.Length - got);
            }
            catch (Exception ex)
            {
                // A timeout or other read error closes the port, keeps the exception text in
                // sLastErrorMsg and returns 0, which callers read as no card or no reply.
                if (serialPort1.IsOpen)
                    serialPort1.Close();
                sLastErrorMsg = ex.Message;
                return 0;
            }
            // Bytes 1 and 2 form a big-endian count, high byte first, so 01 02 would give 258. The
            // two status bytes are looked up at that index and the one after it.
            len = CardOperate.ApduRecvDateBuff[1] << 8; ;
            len |= CardOperate.ApduRecvDateBuff[2];
            // 90 00 is the only status mapped to 1. Callers that test for != 1 treat all other
            // codes alike, while callers that test for == 2 let 0, 3 and 10 pass as if the step
            // had worked.
            if (CardOperate.ApduRecvDateBuff[len] == 0x90 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                return 1;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x60 && CardOperate.ApduRecvDateBuff[len + 1] == 0x06)
            {
                sLastErrorMsg = "依据传输模式，所要读取的字节长度错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "回送数据可能出错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "文件长度<le";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "选择文件无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "FCI格式与P2指定的不符";
                return 2;
            }

            else if (CardOperate.ApduRecvDateBuff[len] == 0x63 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                // Among statuses starting with 63, only 63 00, 63 C0 and 63 C1 to 63 FF are
                // listed. 63 01 to 63 BF fall through to the hex case and return 3.
                sLastErrorMsg = "认证失效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x63 && CardOperate.ApduRecvDateBuff[len + 1] == 0xC0)
            {
                sLastErrorMsg = "验证失效，不提供计数器";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x63 && CardOperate.ApduRecvDateBuff[len + 1] > 0xC0)
            {
                // For 63 C1 to 63 FF, the low four bits of the second byte give the count shown as
                // chances left: 63 C3 becomes 3, and the message says three chances remain. The
                // masked value is written back into the receive buffer. serialReadWrite has no
                // such branch, so there the same status returns 3.
                CardOperate.ApduRecvDateBuff[len + 1] = (byte)(CardOperate.ApduRecvDateBuff[len + 1] & 0x0f);
                sLastErrorMsg = "密码错误，请重新输入，您还有" + CardOperate.ApduRecvDateBuff[len + 1] + "次机会";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x65 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "EEPROM损坏，导致卡锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x67 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "Lc或Le长度错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "无信息提供";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x01)
            {
                sLastErrorMsg = "命令不接受";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "命令与文件结构不相容";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "不满足安全状态";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "认证方法锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "引用数据无效（未申请随机数）";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x85)
            {
                sLastErrorMsg = "使用条件不满足";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x86)
            {
                sLastErrorMsg = "没有选择当前文件";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x88)
            {
                sLastErrorMsg = "安全报文数据项不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x80)
            {
                sLastErrorMsg = "数据域参数不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "功能不支持";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "未找到文件";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "未找到记录";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "记录空间已满";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x85)
            {
                sLastErrorMsg = "Lc与TLV结构不匹配";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x86)
            {
                sLastErrorMsg = "参数P1、P2不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x88)
            {
                sLastErrorMsg = "未找到引用数据";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6b && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "参数错误（偏移地址超出了EF）";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6c)
            {
                // For 6C the second byte can be anything and is appended in decimal, so 6C 10
                // gives a message ending in 16.
                sLastErrorMsg = "长度错误, shiji " + CardOperate.ApduRecvDateBuff[len + 1].ToString();
                return 2;
            }
            else if ((CardOperate.ApduRecvDateBuff[len]) == 0x61)
            {
                // Only the first byte is tested, so 61 followed by any byte returns 2 with this
                // message.
                sLastErrorMsg = "射频模式下，CASE4的情况，LE错误";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6d && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "命令不存在";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6e && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "命令类型错，CLA错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6f && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "数据无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x93 && CardOperate.ApduRecvDateBuff[len + 1] == 0x02)
            {
                sLastErrorMsg = "MAC无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x93 && CardOperate.ApduRecvDateBuff[len + 1] == 0x03)
            {
                sLastErrorMsg = "应用被永久锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x01)
            {
                sLastErrorMsg = "金额不足";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x02)
            {
                sLastErrorMsg = "交易计数器达到最大值";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x03)
            {
                sLastErrorMsg = "密钥索引不支持";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x06)
            {
                sLastErrorMsg = "所需MAC不可用";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x98 && CardOperate.ApduRecvDateBuff[len + 1] == 0x40)
            {
                sLastErrorMsg = "空间不够";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x98 && CardOperate.ApduRecvDateBuff[len + 1] == 0x50)
            {
                sLastErrorMsg = "文件已存在，或文件信息错误";
                return 2;
            }
            else
            {
                // Any status not listed above returns 3, with its two bytes passed to
                // ConvertHelper.HexByteToStr for the message, so the caller can still show the raw
                // status.
                byte[] res1 = new byte[2];
                res1[0] = CardOperate.ApduRecvDateBuff[len];
                res1[1] = CardOperate.ApduRecvDateBuff[len + 1];
                sLastErrorMsg = IxteLix.CommonUtils.ConvertHelper.HexByteToStr(res1, res1.Length);
                return 3;
            }
        }
        /// <summary>
        /// 写 2010-09-25增加 返回值：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        private bool WriteDataAdd(int Port, string data1)
        {
            // Writes text into the EF in up to three 126-character pieces through
            // COMM_UpdateBinary0, 1 and 2, called slots 0 to 2 below. It runs REQB, ATTRIB, a
            // challenge and an EF select first, with no external authentication, and returns true
            // when each write it makes returns 1.
            bool res = false;
            // Opened by the first exchange. serialReadWrite closes it after each of its exchanges
            // and serialsend reopens it.
            SerialPort SerialPort1 = new SerialPort();
            // Port numbers 1 to 4 map to COM1 to COM4; any other number keeps the default name of
            // the new SerialPort.
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // A REQB result of 0 skips everything and returns false at the end. Any other result,
            // even a status error, goes on to ATTRIB, and only result 2 from ATTRIB stops the
            // method.
            CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        string aa;
                        string bb;
                        // The challenge and the select use serialReadWrite, which waits 1000 ms
                        // for a reply and closes the port each time; the writes use serialsend.
                        CardOperate.COMM_GetChallange();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            return res;
                        }

                        // Split into 126-character pieces. 100 characters go to slot 0 only; 200
                        // go as 126 to slot 0 and 74 to slot 1; 300 go as 126, 126 and 48.
                        // Everything past 252 characters goes whole into slot 2, whatever its
                        // length.
                        if (data1.Length > 126)
                        {
                            aa = data1.Substring(0, 126);
                            data1 = data1.Substring(126);
                            // The method waits 200 ms between the EF select and the first write.
                            System.Threading.Thread.Sleep(200);
                            CardOperate.COMM_UpdateBinary0(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                            // With more than 252 characters, the EF is selected again before slot
                            // 1 and again before slot 2. Each select must return 90 00, and a 200
                            // ms pause comes before each of those writes.
                            if (data1.Length > 126)
                            {
                                bb = data1.Substring(0, 126);
                                data1 = data1.Substring(126);
                                CardOperate.COMM_SelectEFFile();
                                if (serialReadWrite(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                System.Threading.Thread.Sleep(200);
                                CardOperate.COMM_UpdateBinary1(ref bb);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                CardOperate.COMM_SelectEFFile();
                                if (serialReadWrite(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                System.Threading.Thread.Sleep(200);
                                CardOperate.COMM_UpdateBinary2(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }

                                // Success after all three writes; the finally block finds the port
                                // already closed.
                                res = true;
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                            else
                            {
                                // With 127 to 252 characters, the rest after the first 126
                                // goes to slot 1.
                                CardOperate.COMM_UpdateBinary1(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                            }
                            // Reached after slot 1 took the remaining 1 to 126 characters.
                            res = true;
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            return res;
                        }
                        else
                        {
                            // Text of up to 126 characters goes to slot 0 only. Slots 1 and 2 are
                            // not written, so text left there by an earlier write stays on the
                            // card.
                            System.Threading.Thread.Sleep(200);
                            CardOperate.COMM_UpdateBinary0(ref data1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                        }
                        res = true;
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        // An exception from a builder or from a serialsend write ends with false;
                        // the finally block closes the port.
                        return res;
                    }
                    finally
                    {
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                    }
                }
                else
                {
                    // ATTRIB returned 2, a listed error status.
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    return res;
                }
            }
            // REQB returned 0, no readable reply.
            if (SerialPort1.IsOpen)
                SerialPort1.Close();
            return res;
        }

        /// <summary>
        /// 写入空数据。返回：true写入成功，false写入失败
        /// </summary>
        public static bool WriteEmptyData(SerialPort SerialPort1, string data1)
        {
            // A single space, written to the slots this method has no text for, so shorter text
            // replaces older content in slots 1 and 2 instead of leaving it. The method uses a
            // port the caller supplies, open or closed, and sends no REQB or ATTRIB of its own.
            string aa = " ";
            bool res = false;
            // Text over 3500 characters returns false before any exchange. Shorter text still goes
            // to at most three slots, so everything past 222 characters is sent as one piece to
            // slot 2.
            if (data1.Length > 3500)
            {
                return res;
            }
            try
            {
                // Each failed step closes the port and shows a dialog numbered 6 to 16 that names
                // the CardOperate call, so a reported number points to the step. Exceptions show
                // number 3 with their message.
                CardOperate.COMM_GetChallange();
                if (serialReadWrite(SerialPort1) != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("提示6：CardOperate.COMM_GetChallange");
                    return res;
                }
                // Handed the challenge reply in the receive buffer, so it has to follow the
                // challenge with no exchange between them.
                CardOperate.COMM_ExtrAuthdc(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("提示7：CardOperate.COMM_ExtrAuth");
                    return res;
                }
                // The EF select comes after the authentication here, in contrast to DeleteFile,
                // which selects before authenticating.
                CardOperate.COMM_SelectEFFile();
                if (serialReadWrite(SerialPort1) != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("提示8：CardOperate.COMM_SelectEFFile");
                    return res;
                }


                // Pieces are 111 characters, at most 222 GB bytes, the amount WriteDataMessage and
                // ReadWriteData copy back from a slot. 50 characters go to slot 0 with a space in
                // slots 1 and 2; 150 go as 111 and 39 with a space in slot 2; 300 go as 111, 111
                // and 78.
                if (data1.Length > 111)
                {
                    string aa1 = data1.Substring(0, 111);
                    data1 = data1.Substring(111);
                    System.Threading.Thread.Sleep(50);
                    CardOperate.COMM_UpdateBinary0(ref aa1);
                    if (serialsend(SerialPort1) != 1)
                    {
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();

                        MessageBox.Show("提示9：CardOperate.COMM_UpdateBinary0");
                        return res;
                    }
                    if (data1.Length > 111)
                    {
                        string bb = data1.Substring(0, 111);
                        data1 = data1.Substring(111);
                        CardOperate.COMM_UpdateBinary1(ref bb);
                        if (serialsend(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            MessageBox.Show("提示10：CardOperate.COMM_UpdateBinary1");
                            return res;
                        }
                        CardOperate.COMM_UpdateBinary2(ref data1);
                        if (serialsend(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            MessageBox.Show("提示11：CardOperate.COMM_UpdateBinary2");
                            return res;
                        }

                        // Returns true straight after the three writes, closing the port first.
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        return true;
                    }
                    else
                    {
                        CardOperate.COMM_UpdateBinary1(ref data1);
                        if (serialsend(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            MessageBox.Show("提示12：CardOperate.COMM_UpdateBinary1");
                            return res;
                        }
                        CardOperate.COMM_UpdateBinary2(ref aa);
                        if (serialsend(SerialPort1) != 1)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            MessageBox.Show("提示13：CardOperate.COMM_UpdateBinary2");
                            return res;
                        }
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        return true;
                    }
                }
                else
                {
                    // The pause before slot 0 is 200 ms on this path and 50 ms on the longer
                    // paths.
                    System.Threading.Thread.Sleep(200);
                    CardOperate.COMM_UpdateBinary0(ref data1);
                    if (serialsend(SerialPort1) != 1)
                    {
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        MessageBox.Show("提示14：CardOperate.COMM_UpdateBinary0");
                        return res;
                    }
                    CardOperate.COMM_UpdateBinary1(ref aa);
                    if (serialsend(SerialPort1) != 1)
                    {
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        MessageBox.Show("提示15：CardOperate.COMM_UpdateBinary1");
                        return res;
                    }
                    CardOperate.COMM_UpdateBinary2(ref aa);
                    if (serialsend(SerialPort1) != 1)
                    {
                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                        MessageBox.Show("提示16：CardOperate.COMM_UpdateBinary2");
                        return res;
                    }
                }
                // Reached only on the path for text of 111 characters or fewer; the longer paths
                // return true earlier.
                res = true;
                CardOperate.COMM_HALT(ref CardOperate.ApduRecvDateBuff);
            }
            catch (System.Exception ex)
            {
                // Any exception, including a write error from serialsend, shows a dialog with
                // number 3 and the exception text, then returns false.
                MessageBox.Show("提示3：" + ex.Message);
                return res;
            }
            finally
            {
                // Closes the caller's port on every path out of the try, so the caller gets it
                // back closed.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
            return res;
        }

        /// <summary>
        /// 终止卡片。返回：true终止成功，false终止失败
        /// </summary>
        public static bool HaltCard(int Port)
        {
            // Sends HALT only while bIsHalt is false, which WriteData sets after ATTRIB; otherwise
            // it returns false without touching the port. When a HALT is attempted, the result is
            // true whether or not the card answered 90 00.
            if (!bIsHalt)
            {
                SerialPort SerialPort1 = new SerialPort();
                // Port numbers 1 to 4 map to COM1 to COM4; other numbers keep the default name.
                switch (Port)
                {
                    case 1:
                        SerialPort1.PortName = "COM1"; break;
                    case 2:
                        SerialPort1.PortName = "COM2"; break;
                    case 3:
                        SerialPort1.PortName = "COM3"; break;
                    case 4:
                        SerialPort1.PortName = "COM4"; break;
                    default:

                        break;

                }
                SerialPort1.BaudRate = BAUDRATE;
                // Close on a port that was never opened does nothing; serialsend below opens it.
                SerialPort1.Close();
                int i = 0;
                // Copies the four bytes WriteData kept from its REQB reply into indexes 4 to 7 of
                // the current receive buffer, which COMM_HALT is then handed. The rest of that
                // buffer is whatever the last exchange left in it.
                for (i = 0; i < pupi.Length; i++)
                {
                    CardOperate.ApduRecvDateBuff[4 + i] = pupi[i];
                }
                CardOperate.COMM_HALT(ref CardOperate.ApduRecvDateBuff);

                // Only 90 00 marks the card as halted. On any other result bIsHalt stays false, so
                // the next call sends HALT again.
                if (serialsend(SerialPort1) == 1)
                {
                    bIsHalt = true;
                }
                // The port is held for 100 ms after the exchange before it is closed.
                System.Threading.Thread.Sleep(100);
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 写入数据。返回：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        public static bool WriteData(int Port, string data1)
        {
            // Writes up to 3500 characters to the EF in pieces of CardOperate.nSendPacketLen
            // characters, each placed at the byte offset right after the previous one rather than
            // in fixed slots. A failed step shows a dialog that includes sLastErrorMsg and returns
            // false.
            int result;
            bool res = false;
            int i;
            // Not opened here. serialReadWrite opens and closes it for each activation step, and
            // the serialsend writes keep it open until the finally block.
            SerialPort SerialPort1 = new SerialPort();
            // Port numbers 1 to 4 map to COM1 to COM4; other numbers keep the default name.
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // Close on a port never opened does nothing.
            SerialPort1.Close();
            // Checked before any exchange, so an over-long text returns false without a dialog.
            if (data1.Length > 3500)
            {
                return res;
            }
            CardOperate.COMM_REQB();
            // A REQB result of 0 (no reply within 1000 ms, or fewer bytes than the reply's count)
            // asks the user to place a card. A result of 10 means the port would not open, and the
            // dialog names the port. Any status from the card, even an error, goes on.
            result = serialReadWrite(SerialPort1);
            if (result == 0)
            {
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
                MessageBox.Show("放置IC卡。", "提示");
                return res;
            }
            else if (result == 10)
            {
                MessageBox.Show("串口" + SerialPort1.PortName + "打不开", "提示");
                return res;
            }
            // Bytes 4 to 7 of the REQB reply go into pupi for HaltCard. They are copied before
            // ATTRIB, whose exchange replaces the receive buffer.
            for (i = 0; i < pupi.Length; i++)
            {
                pupi[i] = CardOperate.ApduRecvDateBuff[4 + i];
            }
            CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
            // Only a listed error status (2) stops here; a missing reply (0) or an unlisted status
            // (3) goes on to the challenge.
            if (serialReadWrite(SerialPort1) == 2)
            {
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
                MessageBox.Show("提示5：CardOperate.COMM_ATTRIB:" + sLastErrorMsg);
                return res;
            }
            // From here on HaltCard treats the card as active. The flag is set before the
            // remaining steps, so it stays false even if one of them fails.
            bIsHalt = false;
            try
            {
                int j;
                ushort iPos;
                string tt;
                // The challenge reply stays in the receive buffer for COMM_ExtrAuthdc.
                CardOperate.COMM_GetChallange();
                if (serialReadWrite(SerialPort1) != 1)
                {
                    MessageBox.Show("提示6：CardOperate.COMM_GetChallange:" + sLastErrorMsg);
                    return res;
                }
                // Handed the challenge reply; a failure here is reported as a card that has not
                // been initialised or is not valid.
                CardOperate.COMM_ExtrAuthdc(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 1)
                {
                    MessageBox.Show("卡没有进行初始化或非法卡:" + sLastErrorMsg);
                    return res;
                }
                // Any result other than 1 on the select stops the method before the writes.
                CardOperate.COMM_SelectEFFile();
                if (serialReadWrite(SerialPort1) != 1)
                {
                    MessageBox.Show("提示8：CardOperate.COMM_SelectEFFile:" + sLastErrorMsg);
                    return res;
                }
                // iPos is the byte offset on the card for each piece, and it advances by the
                // piece's GB byte count. As a ushort it wraps above 65535.
                iPos = 0;
                // With a piece length of 100, 250 characters go as 100 and 100 in the loop and 50
                // after it. 200 characters go as 100 in the loop and 100 after it, so the last
                // write carries a full piece rather than an empty one. An empty text skips the
                // loop and sends one empty write at offset 0.
                while (data1.Length > CardOperate.nSendPacketLen)
                {
                    tt = data1.Substring(0, CardOperate.nSendPacketLen);
                    data1 = data1.Substring(CardOperate.nSendPacketLen);
                    CardOperate.COMM_UpdateBinary(ref tt, iPos);
                    // Offsets count GB bytes, not characters: a piece of 3 letters and 2 Chinese
                    // characters moves iPos on by 3 + 2 × 2 = 7.
                    iPos += (ushort)Encoding.GetEncoding(936).GetByteCount(tt);
                    j = serialsend(SerialPort1);
                    if (j != 1)
                    {
                        MessageBox.Show("提示9：CardOperate.COMM_UpdateBinary0[" + j.ToString() + "]-:" + sLastErrorMsg);
                        return res;
                    }
                    // A pause of CardOperate.nSendDelay milliseconds follows each piece written in
                    // the loop; none follows the last piece.
                    Thread.Sleep(CardOperate.nSendDelay);
                }

                // The last piece, of 1 to nSendPacketLen characters (0 only for empty text), goes
                // at the offset the loop reached.
                CardOperate.COMM_UpdateBinary(ref data1, iPos);
                j = serialsend(SerialPort1);
                if (j != 1)
                {
                    MessageBox.Show("提示14：CardOperate.COMM_UpdateBinary1" + j.ToString() + "-:" + sLastErrorMsg);
                    return res;
                }

                // res is set only after the last write returned 1.
                res = true;
            }
            catch (System.Exception ex)
            {
                // Exceptions, including write errors from serialsend, show dialog number 3 with
                // the exception text.
                MessageBox.Show("提示3：" + ex.Message);
                return res;
            }
            finally
            {
                // Closes the port on every path out of the try.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
            return res;
        }


        /// <summary>
        /// 写入数据以覆盖之前的数据，若之前数据为空则写入数据，若有数据返回提示语“卡中已经有数据，是否要覆盖”，用“是”、“否”提示，选“是”则覆盖之前数据，选“否”则取消。
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        public static bool WriteDataMessage(int Port, string data1)
        {
            // A single space fills the slots that get no text. The method reads the EF and asks
            // before overwriting when it already holds more than two characters. Otherwise, or on
            // consent, it writes the text in 111-character pieces to slots 0 to 2 with space
            // padding and then sends HALT. It authenticates with COMM_ExtrAuth rather than
            // COMM_ExtrAuthdc.
            string aa = " ";
            string bb = "";
            string cc = "";
            bool res = false;
            // 254 bytes, of which the read fills the first 222; the remaining 32 stay zero and
            // decode as NUL characters.
            byte[] databuff = new byte[254];
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;
            }
            SerialPort1.BaudRate = BAUDRATE;
            // Over 3500 characters returns false before any exchange, though the three-slot split
            // below stores everything past 222 characters in slot 2 as one piece.
            if (data1.Length > 3500)
            {
                return res;
            }
            CardOperate.COMM_REQB();
            // A REQB result of 0 returns false from the outer else; ATTRIB stops the method only
            // on result 2.
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        int iii;
                        byte[] aData;
                        // The activation steps, the select and the read use serialReadWrite; the
                        // writes use serialsend.
                        CardOperate.COMM_GetChallange();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // Handed the challenge reply; a failure closes the port and returns false
                        // without a dialog.
                        CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }

                        System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                        System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                        // Only a listed error status (2) stops the method. When no byte of the
                        // reply arrives, the receive buffer is a fresh zeroed array, so the text
                        // below comes out empty and no prompt is shown.
                        CardOperate.COMM_ReadBinary();
                        if (serialReadWrite(SerialPort1) == 2)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // The card data starts at index 5 of the reply. 222 bytes are copied, room
                        // for 111 double-byte GB characters, the piece size written below.
                        for (iii = 0; iii < 222; iii++)
                        {
                            databuff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                        } aData = System.Text.Encoding.Convert(gb, unicode, databuff);

                        // The card text is GB (code page 936). After conversion, 254 bytes of
                        // UTF-16 give 127 characters, and trailing zero bytes become NUL
                        // characters, which are dropped before the length checked below.
                        cc = System.Text.Encoding.Unicode.GetString(aData, 0, databuff.Length);

                        bb = cc.TrimEnd('\0');
                        // More than two characters counts as existing data, so one or two
                        // characters already on the card are overwritten without asking. Trailing
                        // spaces are not trimmed and do count.
                        if (bb.Length > 2)
                        {
                            // The default button is Yes. Any answer other than Yes closes the port
                            // and returns true, the same value as a finished write, with nothing
                            // written.
                            if (MessageBox.Show("卡中已经有数据，是否要覆盖？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                            {
                                SerialPort1.Close();
                                return true;
                            }
                        }
                        // Same split as WriteEmptyData. Up to 111 characters go to slot 0 with a
                        // space in slots 1 and 2; up to 222 go as two pieces with a space in slot
                        // 2; anything longer goes as 111, 111 and the rest.
                        if (data1.Length > 111)
                        {
                            string aa1 = data1.Substring(0, 111);
                            data1 = data1.Substring(111);
                            System.Threading.Thread.Sleep(50);
                            CardOperate.COMM_UpdateBinary0(ref aa1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return res;
                            }
                            if (data1.Length > 111)
                            {
                                string aa2 = data1.Substring(0, 111);
                                data1 = data1.Substring(111);
                                CardOperate.COMM_UpdateBinary1(ref aa2);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                CardOperate.COMM_UpdateBinary2(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                res = true;
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                            else
                            {
                                CardOperate.COMM_UpdateBinary1(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                CardOperate.COMM_UpdateBinary2(ref aa);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    if (SerialPort1.IsOpen)
                                        SerialPort1.Close();
                                    return res;
                                }
                                res = true;
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(200);
                            CardOperate.COMM_UpdateBinary0(ref data1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                            CardOperate.COMM_UpdateBinary1(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                            CardOperate.COMM_UpdateBinary2(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                if (SerialPort1.IsOpen)
                                    SerialPort1.Close();
                                return res;
                            }
                        }
                        res = true;
                        // HALT follows the writes. res is already true, so both outcomes return
                        // true: a result other than 2 returns at once, and 2 falls through to the
                        // final return.
                        CardOperate.COMM_HALT(ref CardOperate.ApduRecvDateBuff);
                        if (serialsend(SerialPort1) != 2)
                        {
                            if (SerialPort1.IsOpen)
                                SerialPort1.Close();
                            return res;
                        }

                        if (SerialPort1.IsOpen)
                            SerialPort1.Close();
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception closes the port and returns false.
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                // REQB got no readable reply.
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        /// <summary>
        /// 写入公安数据。返回：1写入成功，0写入失败，-1数据过长
        /// </summary>
        public static int GA_WriteData(int Port, string data1)
        {
            // Writes up to 400 characters to the GA EF after REQB, ATTRIB, a challenge,
            // COMM_ExtrAuth and COMM_SelectGAEFFile. It uses the same 111-character split with
            // single-space padding as WriteEmptyData. Returns 1 on success, 0 when a step fails
            // and -1 when the text is too long.
            string aa = " ";
            int res = 0;
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // Checked before any exchange. At 400 characters the split gives 111, 111 and 178, so
            // slot 2 takes the longest piece.
            if (data1.Length > 400)
            {
                return -1;
            }
            CardOperate.COMM_REQB();
            // A REQB result of 0 or an ATTRIB result of 2 returns 0 from the else branches.
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        string bb;
                        CardOperate.COMM_GetChallange();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // Handed the challenge reply from the exchange just before.
                        CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // The GA EF, not the EF used by the other write methods, is selected here
                        // and must return 90 00.
                        CardOperate.COMM_SelectGAEFFile();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }

                        // 50 characters go to slot 0 with spaces in slots 1 and 2; 150 go as 111
                        // and 39 with a space in slot 2.
                        if (data1.Length > 111)
                        {
                            string aa1 = data1.Substring(0, 111);
                            data1 = data1.Substring(111);
                            System.Threading.Thread.Sleep(50);
                            CardOperate.COMM_UpdateBinary0(ref aa1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return res;
                            }
                            if (data1.Length > 111)
                            {
                                bb = data1.Substring(0, 111);
                                data1 = data1.Substring(111);
                                CardOperate.COMM_UpdateBinary1(ref bb);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    SerialPort1.Close();
                                    return res;
                                }
                                CardOperate.COMM_UpdateBinary2(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    SerialPort1.Close();
                                    return res;
                                }
                                res = 1;
                                SerialPort1.Close();
                                return res;
                            }
                            else
                            {
                                CardOperate.COMM_UpdateBinary1(ref data1);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    SerialPort1.Close();
                                    return res;
                                }
                                CardOperate.COMM_UpdateBinary2(ref aa);
                                if (serialsend(SerialPort1) != 1)
                                {
                                    SerialPort1.Close();
                                    return res;
                                }
                                res = 1;
                                SerialPort1.Close();
                                return res;
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(200);
                            CardOperate.COMM_UpdateBinary0(ref data1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return res;
                            }
                            CardOperate.COMM_UpdateBinary1(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return res;
                            }
                            CardOperate.COMM_UpdateBinary2(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return res;
                            }
                        }
                        // Reached after the short path's three writes; the method falls through to
                        // the final return with 1.
                        res = 1;
                        SerialPort1.Close();
                    }
                    catch (Exception ex)
                    {
                        // An exception closes the port and returns 0.
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        /// <summary>
        /// 写入数据。返回：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        /// <param name="data2">数据内容</param>
        private bool WriteData(int Port, string data1, string data2)
        {
            // Writes two texts as one string in a single COMM_UpdateBinary0 call, after REQB,
            // ATTRIB, a challenge and an EF select, with no external authentication. Returns true
            // when the write returns 1.
            bool res = false;
            SerialPort SerialPort1 = new SerialPort();
            // Each text is wrapped in "<-" and "->", so "A" and "B" give "<-A-><-B->", 10
            // characters.
            string datatoal = "<-";
            datatoal += data1;
            datatoal += "-><-";
            datatoal += data2;
            datatoal += "->";
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // A REQB result of 0 or an ATTRIB result of 2 closes the port and returns false from
            // the else branches.
            CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        // The challenge and select go through serialReadWrite, which closes the
                        // port after each; the write goes through serialsend, which reopens it.
                        CardOperate.COMM_GetChallange();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }

                        // A 200 ms pause between the select and the write.
                        System.Threading.Thread.Sleep(200);
                        // The whole string goes to slot 0 in one command, with no length check or
                        // splitting.
                        CardOperate.COMM_UpdateBinary0(ref datatoal);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // True only after the write returned 1.
                        res = true;
                        SerialPort1.Close();
                    }
                    catch (System.Exception ex)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        /// <summary>
        /// 写入数据。返回：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        /// <param name="data2">数据内容</param>
        /// <param name="data3">数据内容</param>
        private bool WriteData(int Port, string data1, string data2, string data3)
        {
            // Like the two-text version with a third text ("A", "B", "C" give "<-A-><-B-><-C->").
            // This one authenticates with COMM_ExtrAuth, and the challenge, authentication and
            // select go through serialsend, which keeps the port open between them.
            bool res = false;
            SerialPort SerialPort1 = new SerialPort();
            string datatoal = "<-";
            datatoal += data1;
            datatoal += "-><-";
            datatoal += data2;
            datatoal += "-><-";
            datatoal += data3;
            datatoal += "->";
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // REQB and ATTRIB use serialReadWrite; a REQB result of 0 or an ATTRIB result of 2
            // returns false.
            CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        CardOperate.COMM_GetChallange();
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // Handed the challenge reply from the serialsend just before.
                        CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        System.Threading.Thread.Sleep(200);
                        // One write of the whole joined string, with no splitting.
                        CardOperate.COMM_UpdateBinary0(ref datatoal);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        res = true;
                        SerialPort1.Close();
                    }
                    catch (System.Exception ex)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        /// <summary>
        /// 写入数据。返回：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        /// <param name="data2">数据内容</param>
        /// <param name="data3">数据内容</param>
        /// <param name="data4">数据内容</param>
        private bool WriteData(int Port, string data1, string data2, string data3, string data4)
        {
            // Four texts joined as "<-a-><-b-><-c-><-d->" and written in one COMM_UpdateBinary0
            // call. The steps are the same as in the three-text version, including COMM_ExtrAuth.
            bool res = false;
            SerialPort SerialPort1 = new SerialPort();
            string datatoal = "<-";
            datatoal += data1;
            datatoal += "-><-";
            datatoal += data2;
            datatoal += "-><-";
            datatoal += data3;
            datatoal += "-><-";
            datatoal += data4;
            datatoal += "->";
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        CardOperate.COMM_GetChallange();
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        // Handed the challenge reply from the serialsend just before.
                        CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        System.Threading.Thread.Sleep(200);
                        // The joined string goes to slot 0 in a single write.
                        CardOperate.COMM_UpdateBinary0(ref datatoal);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        res = true;
                        SerialPort1.Close();
                    }
                    catch (System.Exception ex)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        /// <summary>
        /// 写入数据。返回：true写入成功，false写入失败
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="data1">数据内容</param>
        /// <param name="data2">数据内容</param>
        /// <param name="data3">数据内容</param>
        /// <param name="data4">数据内容</param>
        /// <param name="data5">数据内容</param>
        private bool WriteData(int Port, string data1, string data2, string data3, string data4, string data5)
        {
            // Five texts joined as "<-a-><-b-><-c-><-d-><-e->". The steps match the two-text
            // version: no external authentication, with the challenge and select sent through
            // serialReadWrite.
            bool res = false;
            SerialPort SerialPort1 = new SerialPort();
            string datatoal = "<-";
            datatoal += data1;
            datatoal += "-><-";
            datatoal += data2;
            datatoal += "-><-";
            datatoal += data3;
            datatoal += "-><-";
            datatoal += data4;
            datatoal += "-><-";
            datatoal += data5;
            datatoal += "->";
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            // The baud rate and the REQB build share this line; REQB is sent by the
            // serialReadWrite call below.
            SerialPort1.BaudRate = BAUDRATE; CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    try
                    {
                        CardOperate.COMM_GetChallange();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        CardOperate.COMM_SelectEFFile();
                        if (serialReadWrite(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        System.Threading.Thread.Sleep(200);
                        // The joined string goes to slot 0 in a single write.
                        CardOperate.COMM_UpdateBinary0(ref datatoal);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return res;
                        }
                        res = true;
                        SerialPort1.Close();
                    }
                    catch (System.Exception ex)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                }
                else
                {
                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
            return res;
        }

        private static int serialReadWrite(SerialPort serialPort1)
        {
            // Same command sending and status decoding as serialsend, with these differences: a
            // 1000 ms read timeout, a single read of whatever has arrived after a 100 ms pause,
            // and the port closed after every exchange. It also returns 6B 00 as 5, puts no byte
            // count in the 6C message, and has no 63 C1 to 63 FF branch.
            sLastErrorMsg = string.Empty;
            int len = 0;
            int res = 0;

            // Opens a closed port for each call, since the finally block below closes it every
            // time; an open failure returns 10 before the write.
            if (!serialPort1.IsOpen)
            {
                try
                {
                    serialPort1.Open();
                }
                catch
                {
                    return 10;
                }
            }
            // 1000 ms is the wait for the first reply byte; the rest of the reply is not waited
            // for.
            serialPort1.ReadTimeout = 1000;
            serialPort1.WriteTimeout = 1000;
            // Sends indexes 0 through XorLen. A write error or timeout is not caught here and
            // reaches the caller.
            serialPort1.Write(CardOperate.ApduSendDateBuff, 0, CardOperate.XorLen + 1);
            CardOperate.XorLen = 0;
            // Both buffers are replaced after the write, so the reply goes into a new zeroed
            // array.
            CardOperate.ApduSendDateBuff = new byte[255];
            CardOperate.ApduRecvDateBuff = new byte[255];

            try
            {
                CardOperate.ApduRecvDateBuff[0] = (byte)serialPort1.ReadByte();
                // After the first byte, the method sleeps 100 ms and then reads only what the
                // driver already holds, so the whole reply has to arrive within that pause. res is
                // the number of bytes read after the first.
                System.Threading.Thread.Sleep(100);
                res = serialPort1.Read(CardOperate.ApduRecvDateBuff, 1, serialPort1.BytesToRead);
            }
            catch
            {
                // A timeout on the first byte or any read error returns 0.
                return 0;
            }
            finally
            {
                // The port is closed after every exchange, before the status is decoded.
                if (serialPort1.IsOpen)
                    serialPort1.Close();
            }
            len = CardOperate.ApduRecvDateBuff[1] << 8; ;
            len |= CardOperate.ApduRecvDateBuff[2];

            // The reply counts as complete only if the bytes read after the first number at least
            // the count in bytes 1 and 2. With count 6, res must be 6 or more; otherwise the
            // result is 0, the same as no reply.
            if (len > res)
            {
                return 0;
            }
            // From here the status table matches serialsend's, except for the 6B 00, 6C and 63 Cx
            // cases.
            if (CardOperate.ApduRecvDateBuff[len] == 0x90 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                return 1;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x60 && CardOperate.ApduRecvDateBuff[len + 1] == 0x06)
            {
                sLastErrorMsg = "依据传输模式，所要读取的字节长度错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "回送数据可能出错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "文件长度<le";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "选择文件无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x62 && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "FCI格式与P2指定的不符";
                return 2;
            }

            else if (CardOperate.ApduRecvDateBuff[len] == 0x63 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "认证失效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x63 && CardOperate.ApduRecvDateBuff[len + 1] == 0xC0)
            {
                sLastErrorMsg = "验证失效，不提供计数器";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x65 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "EEPROM损坏，导致卡锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x67 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "Lc或Le长度错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "无信息提供";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x01)
            {
                sLastErrorMsg = "命令不接受";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "命令与文件结构不相容";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "不满足安全状态";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "认证方法锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "引用数据无效（未申请随机数）";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x85)
            {
                sLastErrorMsg = "使用条件不满足";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x86)
            {
                sLastErrorMsg = "没有选择当前文件";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x69 && CardOperate.ApduRecvDateBuff[len + 1] == 0x88)
            {
                sLastErrorMsg = "安全报文数据项不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x80)
            {
                sLastErrorMsg = "数据域参数不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x81)
            {
                sLastErrorMsg = "功能不支持";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x82)
            {
                sLastErrorMsg = "未找到文件";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x83)
            {
                sLastErrorMsg = "未找到记录";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x84)
            {
                sLastErrorMsg = "记录空间已满";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x85)
            {
                sLastErrorMsg = "Lc与TLV结构不匹配";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x86)
            {
                sLastErrorMsg = "参数P1、P2不正确";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6a && CardOperate.ApduRecvDateBuff[len + 1] == 0x88)
            {
                sLastErrorMsg = "未找到引用数据";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6b && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "参数错误（偏移地址超出了EF）";
                // 6B 00 returns 5 here instead of 2. ReadWriteData and GA_ReadData test for 5
                // after the second read and then return the first part alone.
                return 5;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6c)
            {
                // Any 6C status; unlike serialsend, the second byte is not added to the message.
                sLastErrorMsg = "长度错误";
                return 2;
            }
            else if ((CardOperate.ApduRecvDateBuff[len]) == 0x61)
            {
                sLastErrorMsg = "射频模式下，CASE4的情况，LE错误";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6d && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "命令不存在";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6e && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "命令类型错，CLA错";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x6f && CardOperate.ApduRecvDateBuff[len + 1] == 0x00)
            {
                sLastErrorMsg = "数据无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x93 && CardOperate.ApduRecvDateBuff[len + 1] == 0x02)
            {
                sLastErrorMsg = "MAC无效";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x93 && CardOperate.ApduRecvDateBuff[len + 1] == 0x03)
            {
                sLastErrorMsg = "应用被永久锁定";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x01)
            {
                sLastErrorMsg = "金额不足";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x02)
            {
                sLastErrorMsg = "交易计数器达到最大值";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x03)
            {
                sLastErrorMsg = "密钥索引不支持";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x94 && CardOperate.ApduRecvDateBuff[len + 1] == 0x06)
            {
                sLastErrorMsg = "所需MAC不可用";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x98 && CardOperate.ApduRecvDateBuff[len + 1] == 0x40)
            {
                sLastErrorMsg = "空间不够";
                return 2;
            }
            else if (CardOperate.ApduRecvDateBuff[len] == 0x98 && CardOperate.ApduRecvDateBuff[len + 1] == 0x50)
            {
                sLastErrorMsg = "文件已存在，或文件信息错误";
                return 2;
            }
            else
            {
                // An unlisted status, 63 C3 included, returns 3 with its two bytes in hex as the
                // message.
                byte[] resb = new byte[2];
                resb[0] = CardOperate.ApduRecvDateBuff[len];
                resb[1] = CardOperate.ApduRecvDateBuff[len + 1];
                sLastErrorMsg = IxteLix.CommonUtils.ConvertHelper.HexByteToStr(resb, resb.Length);
                return 3;
            }
        }
        #region old
        /// <summary>
        /// 读（部分区域上不用） 返回：所读到的数据内容
        /// </summary>
        /// <param name="Port">物理串口号</param>
        /// <param name="Pos">读取数据的起始位置</param>
        /// <param name="Count">从起始位置开始需读取数据的数量</param>
        public static string ReadData(int Port, ushort Pos, int Count)
        {
            // Reads Count bytes from card offset Pos in pieces of CardOperate.nSendPacketLen bytes
            // and decodes them as GB text. No REQB, ATTRIB or file select is sent, only reads,
            // each through serialReadWrite. A failed piece shows a dialog and returns an empty
            // string, dropping the pieces read so far.
            string reqData1 = "";
            // 254 bytes, so each piece copied into it must be at most 254 bytes long.
            byte[] buff = new byte[254];
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // Close on a port never opened does nothing.
            SerialPort1.Close();
            try
            {
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                System.Text.StringBuilder sb = new StringBuilder();
                // One GB decoder for all pieces, so a character split between two reads decodes.
                System.Text.Decoder dec = gb.GetDecoder();
                char[] chars = new char[254];
                // With a piece length of 100 and Count 250, the method reads 100 bytes at Pos and
                // at Pos + 100, then 50 at Pos + 200. With Count 200, both full pieces are read in
                // the loop and the final read asks for 0 bytes.
                int total_count = Count;
                int count = CardOperate.nSendPacketLen;
                ushort pos = Pos;
                while (true)
                {
                    if (total_count < count)
                        break;
                    // The offset and length are in bytes; the reply data starts at index 5 of the
                    // receive buffer.
                    CardOperate.COMM_ReadBinary(pos, count);
                    int res = serialReadWrite(SerialPort1);
                    if (res != 1)
                    {
                        // Any result other than 1 shows a dialog saying the card's use type has
                        // not been set, with sLastErrorMsg appended.
                        MessageBox.Show("卡还没有制定使用类型:" + sLastErrorMsg);
                        return reqData1;
                    }
                    for (int j = 0; j < count; j++)
                    {
                        buff[j] = CardOperate.ApduRecvDateBuff[j + 5];
                    }
                    sb.Append(chars, 0, dec.GetChars(buff, 0, count, chars, 0));
                    total_count -= count;
                    // pos is a ushort, so offsets past 65535 wrap around to 0.
                    pos += (ushort)count;
                }
                // The last read takes whatever is left, from 0 up to one byte less than a piece.
                CardOperate.COMM_ReadBinary(pos, total_count);
                int dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    MessageBox.Show("卡还没有制定使用类型:" + sLastErrorMsg);
                    return reqData1;
                }
                for (int j = 0; j < total_count; j++)
                {
                    buff[j] = CardOperate.ApduRecvDateBuff[j + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, total_count, chars, 0));
                reqData1 = sb.ToString();
            }
            catch (Exception ex)
            {
                // Any exception shows its message, and the method returns the empty string.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Closes the port if a step left it open; serialReadWrite normally closes it
                // already.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
            }
            return reqData1;
        }
        #endregion


        /// <summary>
        /// 读 返回：所读到的数据内容
        /// </summary>
        /// <param name="Port">物理串口号</param>
        public static string ReadData(int Port)
        {
            // Reads 1600 bytes of the EF from offset 0 in nine reads, two of 100 bytes and seven
            // of 200, and decodes them as one GB text. A failed read shows a dialog and returns an
            // empty string, even when earlier reads succeeded.
            string reqData1 = "";
            byte[] buff = new byte[254];
            // Not opened here; serialReadWrite opens and closes it for each exchange.
            SerialPort SerialPort1 = new SerialPort();
            // Only port numbers 1 to 4 are mapped, with no default branch.
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
            }
            SerialPort1.BaudRate = BAUDRATE;

            CardOperate.COMM_REQB();
            // Result 10 (the port would not open) returns at once, and 0 (no readable reply) falls
            // to the else branch at the end. Any other result, even a status error, goes on.
            int e = serialReadWrite(SerialPort1);
            if (e == 10)
            {
                return "";
            }
            if (e != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                // A listed error from ATTRIB closes the port but does not stop the method; the
                // select below reopens it.
                if (serialReadWrite(SerialPort1) == 2)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                }
                CardOperate.COMM_SelectEFFile();
                // Only a listed error on the select stops the method here.
                if (serialReadWrite(SerialPort1) == 2)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    return reqData1;
                }

                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                System.Text.StringBuilder sb = new StringBuilder();
                // The pieces go through one GB decoder, so a character split between two reads
                // still decodes.
                System.Text.Decoder dec = gb.GetDecoder();
                char[] chars = new char[254];
                // Each read starts where the last ended: 0 + 100 = 100, 100 + 100 = 200, 200 + 200
                // = 400, and so on up to 1400 + 200 = 1600.
                CardOperate.COMM_ReadBinary(0, 100);
                int dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                // Data starts at index 5 of the reply; exactly the 100 requested bytes are copied.
                for (int i = 0; i < 100; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 100, chars, 0));

                CardOperate.COMM_ReadBinary(100, 100);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 100; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 100, chars, 0));

                CardOperate.COMM_ReadBinary(200, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                // 200 bytes per read from here on, each fitting in buff's 254 bytes.
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));

                CardOperate.COMM_ReadBinary(400, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));

                CardOperate.COMM_ReadBinary(600, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));

                CardOperate.COMM_ReadBinary(800, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));


                CardOperate.COMM_ReadBinary(1000, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));

                CardOperate.COMM_ReadBinary(1200, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));

                CardOperate.COMM_ReadBinary(1400, 200);
                dres = serialReadWrite(SerialPort1);
                if (dres != 1)
                {
                    if (SerialPort1.IsOpen)
                        SerialPort1.Close();
                    MessageBox.Show("卡还没有制定使用类型。", "提升");
                    return reqData1;
                }
                for (int i = 0; i < 200; i++)
                {
                    buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                }
                sb.Append(chars, 0, dec.GetChars(buff, 0, 200, chars, 0));


                if (SerialPort1.IsOpen)
                    SerialPort1.Close();

                // The text of all nine reads in order; zero bytes from the card decode to NUL
                // characters and are kept.
                return sb.ToString();
            }
            else
            {
                // REQB got no readable reply.
                if (SerialPort1.IsOpen)
                    SerialPort1.Close();
                return reqData1;
            }
        }

        /// <summary>
        /// 写卡时读卡并组装 返回所读到的卡号
        /// </summary>
        /// <param name="Port">物理串口号</param>
        public static string ReadWriteData(int Port, string xinxi)
        {
            // Reads the EF's three slots, keeps the part from <changsuo> to </kahao> when both
            // tags are present, appends xinxi and writes the result back in 111-character pieces.
            // The write path returns the text between <kahao> and </kahao>, or an empty string
            // when those tags are missing. The early exits return an empty string or the text read
            // so far.
            string reqData1 = "";
            // A single space, written to the slots the new text does not reach.
            string aa = " ";
            string bb;
            string ss;
            string tt;
            string cc = "";
            int posanwei;
            // Reused for the three reads. Each read fills bytes 0 to 221, and bytes 222 to 253
            // stay zero throughout.
            byte[] databuff = new byte[254];
            int resxida = 100;


            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;
            }
            SerialPort1.BaudRate = BAUDRATE;
            CardOperate.COMM_REQB();
            // A REQB result of 0 or an ATTRIB result of 2 returns cc, which is still empty at that
            // point.
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    int iii;
                    // Only a listed error on the select returns early; 0 or 3 goes on to the read.
                    CardOperate.COMM_SelectEFFile();
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }

                    System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                    System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                    // Only a listed error stops here. When no byte of the reply arrives, the
                    // zeroed buffer decodes as NUL characters only.
                    CardOperate.COMM_ReadBinary();
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        databuff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    // bb has 127 characters. The 254 GB bytes convert to at least 254 UTF-16
                    // bytes, of which the first 254 are decoded, so Substring(0, 124) and
                    // Substring(0, 111) below stay in range.
                    byte[] aData = System.Text.Encoding.Convert(gb, unicode, databuff);

                    bb = System.Text.Encoding.Unicode.GetString(aData, 0, databuff.Length);
                    CardOperate.COMM_ReadBinary1();
                    // Result 5 (6B 00) after the second read returns slot 0's 127 characters
                    // alone, NULs included, with nothing written. Result 2 returns an empty
                    // string, while 0, 1 and 3 go on with whatever the buffer holds.
                    resxida = serialReadWrite(SerialPort1);
                    if (resxida == 5)
                    {
                        SerialPort1.Close();
                        reqData1 = bb;
                        return reqData1;
                    }
                    else if (resxida == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        databuff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    // The same decode for the second slot puts 127 characters in ss.
                    byte[] bData = System.Text.Encoding.Convert(gb, unicode, databuff);

                    ss = System.Text.Encoding.Unicode.GetString(bData, 0, databuff.Length);
                    CardOperate.COMM_ReadBinary2();
                    resxida = serialReadWrite(SerialPort1);
                    // A listed error on the third read returns the first 124 characters of slot 0
                    // and all 127 of slot 1, again with nothing written.
                    if (resxida == 2)
                    {
                        SerialPort1.Close();
                        bb = bb.Substring(0, 124);
                        reqData1 = bb + ss;
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        databuff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    byte[] cData = System.Text.Encoding.Convert(gb, unicode, databuff);

                    tt = System.Text.Encoding.Unicode.GetString(cData, 0, databuff.Length);
                    // Slots 0 and 1 are cut to 111 characters before joining. A slot holding 111
                    // characters decodes to those 111 plus 16 NUL characters, so the cut drops
                    // exactly the NULs. Slot 2 keeps all 127 characters.
                    bb = bb.Substring(0, 111);
                    ss = ss.Substring(0, 111);
                    reqData1 = bb + ss + tt;
                    // The two-character prefix moves a tag at the very start to index 2, so the
                    // IndexOf(...) > 0 tests below still find it.
                    reqData1 = "dd" + reqData1;
                    // Keeps only the span from <changsuo> to the first </kahao>, since 10 is the
                    // length of "<changsuo>". For example, "ddx<changsuo>A<kahao>7</kahao>y"
                    // becomes "<changsuo>A<kahao>7</kahao>".
                    if (reqData1.IndexOf("<changsuo>") > 0 && reqData1.IndexOf("</kahao>") > 0)
                    {
                        posanwei = reqData1.IndexOf("<changsuo>");
                        int k;
                        k = reqData1.IndexOf("</kahao>");
                        reqData1 = reqData1.Substring(posanwei + 10, k - (posanwei + 10));
                        reqData1 = "<changsuo>" + reqData1 + "</kahao>";
                    }
                    // cc takes the text between <kahao> and the first </kahao>. In
                    // "dd<kahao>12</kahao>" the tag is at 2, the text starts at 2 + 7 = 9 and
                    // </kahao> is at 11, so cc is "12". After the <changsuo> cut the search still
                    // works, because <kahao> then follows <changsuo> above index 0.
                    if (reqData1.IndexOf("<kahao>") > 0 && reqData1.IndexOf("</kahao>") > 0)
                    {
                        posanwei = reqData1.IndexOf("<kahao>");
                        int k;
                        k = reqData1.IndexOf("</kahao>");
                        cc = reqData1.Substring(posanwei + 7, k - (posanwei + 7));
                    }
                    // The "dd" prefix stays only when no section was cut out above; it is not
                    // written back.
                    if (reqData1.StartsWith("dd"))
                        reqData1 = reqData1.Substring(2);
                    // Whitespace is trimmed from both ends before xinxi is appended to the end.
                    reqData1 = reqData1.Trim() + xinxi;
                    // Written back with the same 111-character split and single-space padding as
                    // WriteEmptyData.
                    if (reqData1.Length > 111)
                    {
                        string aa1 = reqData1.Substring(0, 111);
                        reqData1 = reqData1.Substring(111);
                        // No challenge or authentication is sent before these writes; the method
                        // goes straight from the reads to COMM_UpdateBinary0.
                        System.Threading.Thread.Sleep(50);
                        CardOperate.COMM_UpdateBinary0(ref aa1);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            // Failed writes return cc too, so the return value does not report
                            // whether the write-back succeeded.
                            return cc;
                        }
                        if (reqData1.Length > 111)
                        {
                            bb = reqData1.Substring(0, 111);
                            reqData1 = reqData1.Substring(111);
                            CardOperate.COMM_UpdateBinary1(ref bb);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return cc;
                            }
                            CardOperate.COMM_UpdateBinary2(ref reqData1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return cc;
                            }
                            SerialPort1.Close();
                            return cc;
                        }
                        else
                        {
                            CardOperate.COMM_UpdateBinary1(ref reqData1);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return cc;
                            }
                            CardOperate.COMM_UpdateBinary2(ref aa);
                            if (serialsend(SerialPort1) != 1)
                            {
                                SerialPort1.Close();
                                return cc;
                            }
                            SerialPort1.Close();
                            return cc;
                        }
                    }
                    else
                    {
                        // A short result goes to slot 0, and slots 1 and 2 get a space each.
                        System.Threading.Thread.Sleep(200);
                        CardOperate.COMM_UpdateBinary0(ref reqData1);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return cc;
                        }
                        CardOperate.COMM_UpdateBinary1(ref aa);
                        if (serialsend(SerialPort1) != 1)
                        {
                            SerialPort1.Close();
                            return cc;
                        }
                        CardOperate.COMM_UpdateBinary2(ref aa);
                        if (serialsend(SerialPort1) != 1)
                        {

                            SerialPort1.Close();
                            return cc;
                        }
                    }
                    SerialPort1.Close();
                    // Reached after the three short-path writes returned 1; returns cc with the
                    // port closed.
                    return cc;
                }
                else
                {

                    SerialPort1.Close();
                    return cc;
                }
            }
            else
            {
                SerialPort1.Close();
                return cc;
            }
        }


        /// <summary>
        /// 读 返回：所读到的数据内容
        /// </summary>
        /// <param name="Port">物理串口号</param>
        public static string GA_ReadData(int Port)
        {
            // Reads the GA EF's three slots the same way ReadWriteData reads the EF and returns
            // them joined, without writing anything. Unlike there, no tags are handled and nothing
            // is trimmed, so slot 2 keeps all 127 characters with its NUL tail.
            string reqData1 = "";
            string bb;
            string ss;
            string tt;
            // 254 bytes reused for all three reads; bytes 222 to 253 stay zero.
            byte[] buff = new byte[254];
            int resxida = 100;
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            CardOperate.COMM_REQB();
            // A REQB result of 0 or an ATTRIB result of 2 returns an empty string.
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    int iii;
                    // Selects the GA EF; only a listed error returns early.
                    CardOperate.COMM_SelectGAEFFile();
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }

                    System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                    System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                    CardOperate.COMM_ReadBinary();
                    // Only a listed error stops the read; other failures go on with the buffer as
                    // it is.
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        buff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    byte[] aData = System.Text.Encoding.Convert(gb, unicode, buff);

                    // 127 characters, as in ReadWriteData.
                    bb = System.Text.Encoding.Unicode.GetString(aData, 0, buff.Length);
                    CardOperate.COMM_ReadBinary1();
                    resxida = serialReadWrite(SerialPort1);
                    // Result 5 (6B 00) on the second read returns slot 0's 127 characters alone;
                    // result 2 returns an empty string.
                    if (resxida == 5)
                    {
                        SerialPort1.Close();
                        reqData1 = bb;
                        return reqData1;
                    }
                    else if (resxida == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        buff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    byte[] bData = System.Text.Encoding.Convert(gb, unicode, buff);

                    ss = System.Text.Encoding.Unicode.GetString(bData, 0, buff.Length);
                    CardOperate.COMM_ReadBinary2();
                    resxida = serialReadWrite(SerialPort1);
                    if (resxida == 2)
                    {
                        SerialPort1.Close();
                        // A listed error on the third read returns 124 characters of slot 0 and
                        // the whole of slot 1.
                        bb = bb.Substring(0, 124);
                        reqData1 = bb + ss;
                        return reqData1;
                    }
                    for (iii = 0; iii < 222; iii++)
                    {
                        buff[iii] = CardOperate.ApduRecvDateBuff[iii + 5];
                    }
                    byte[] cData = System.Text.Encoding.Convert(gb, unicode, buff);

                    tt = System.Text.Encoding.Unicode.GetString(cData, 0, buff.Length);
                    // Slots 0 and 1 are cut to 111 characters and slot 2 is kept whole, giving 111
                    // + 111 + 127 = 349 characters in all.
                    bb = bb.Substring(0, 111);
                    ss = ss.Substring(0, 111);
                    reqData1 = bb + ss + tt;
                    SerialPort1.Close();
                    return reqData1;
                }
                else
                {

                    SerialPort1.Close();
                    return reqData1;
                }
            }
            else
            {
                SerialPort1.Close();
                return reqData1;
            }
        }

        /// <summary>
        /// 仅用于拍照 读 返回：所读到的数据内容
        /// </summary>
        /// <param name="Port">物理串口号</param>
        private string ReadData1(int Port)
        {
            // Reads the EF once and decodes 180 bytes of the reply as two halves of 90 bytes, each
            // in a 200-byte buffer whose other bytes are zero. Each half yields 100 characters, so
            // 90 ASCII bytes per half give 90 characters and 10 NUL characters, 200 characters in
            // all.
            string reqData1 = "";
            // 200 bytes, of which only the first 90 are ever filled.
            byte[] buff = new byte[200];
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            CardOperate.COMM_REQB();
            // A REQB result of 0 or an ATTRIB result of 2 returns an empty string; other failures
            // go on.
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    CardOperate.COMM_SelectEFFile();
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }

                    System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                    System.Text.Encoding gb = System.Text.Encoding.GetEncoding(936);
                    // Only a listed error stops the read.
                    CardOperate.COMM_ReadBinary();
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return reqData1;
                    }
                    // The first half is reply bytes 5 to 94.
                    for (int i = 0; i < 90; i++)
                    {
                        buff[i] = CardOperate.ApduRecvDateBuff[i + 5];
                    }
                    byte[] aData = System.Text.Encoding.Convert(gb, unicode, buff);

                    reqData1 = System.Text.Encoding.Unicode.GetString(aData, 0, buff.Length);

                    for (int i = 0; i < 90; i++)
                    {
                        // The second half is reply bytes 95 to 184, written over buff[0..89];
                        // buff[90..199] are still zero from the start.
                        buff[i] = CardOperate.ApduRecvDateBuff[90 + i + 5];
                    }
                    byte[] bData = System.Text.Encoding.Convert(gb, unicode, buff);
                    // The port is closed before the second half is decoded, since no further
                    // exchange follows.
                    SerialPort1.Close();
                    reqData1 += System.Text.Encoding.Unicode.GetString(bData, 0, buff.Length);
                    return reqData1;
                }
                else
                {

                    SerialPort1.Close();
                    return reqData1;
                }
            }
            else
            {
                SerialPort1.Close();
                return reqData1;
            }
        }

        /// <summary>
        /// 清除文件。返回：true清除成功，false清除失败
        /// </summary>
        public static bool DeleteFile(int Port)
        {
            // Selects the EF, runs a challenge and COMM_ExtrAuth, then sends COMM_ClearADFFile.
            // The select and the clear fail only on a listed error status (2), while the challenge
            // and the authentication must return 90 00; any other outcome returns true.
            bool res = false;
            SerialPort SerialPort1 = new SerialPort();
            switch (Port)
            {
                case 1:
                    SerialPort1.PortName = "COM1"; break;
                case 2:
                    SerialPort1.PortName = "COM2"; break;
                case 3:
                    SerialPort1.PortName = "COM3"; break;
                case 4:
                    SerialPort1.PortName = "COM4"; break;
                default:

                    break;

            }
            SerialPort1.BaudRate = BAUDRATE;
            // A REQB result of 0 or an ATTRIB result of 2 returns false.
            CardOperate.COMM_REQB();
            if (serialReadWrite(SerialPort1) != 0)
            {
                CardOperate.COMM_ATTRIB(ref CardOperate.ApduRecvDateBuff);
                if (serialReadWrite(SerialPort1) != 2)
                {
                    CardOperate.COMM_SelectEFFile();
                    // Selection comes before authentication here, the reverse of WriteEmptyData
                    // and WriteData.
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                    CardOperate.COMM_GetChallange();
                    // The challenge goes through serialsend, which keeps the port open for the
                    // authentication.
                    if (serialsend(SerialPort1) != 1)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                    // Handed the challenge reply from the serialsend just before.
                    CardOperate.COMM_ExtrAuth(ref CardOperate.ApduRecvDateBuff);
                    if (serialsend(SerialPort1) != 1)
                    {
                        SerialPort1.Close();
                        return res;
                    }

                    CardOperate.COMM_ClearADFFile();
                    // A missing reply (0) or an unlisted status (3) on the clear still counts as
                    // success.
                    if (serialReadWrite(SerialPort1) == 2)
                    {
                        SerialPort1.Close();
                        return res;
                    }
                    res = true;
                    SerialPort1.Close();
                    return res;
                }
                else
                {

                    SerialPort1.Close();
                    return res;
                }
            }
            else
            {
                SerialPort1.Close();
                return res;
            }
        }

        /// <summary>
        /// Baud rate for every port the class creates; as a public static field, a change applies
        /// to all later calls.
        /// </summary>
        public static int BAUDRATE = 115200;
        /// <summary>
        /// True when no activated card is waiting for HALT. It starts true, WriteData sets it false
        /// after ATTRIB, and HaltCard sets it true again once HALT gets 90 00. HaltCard does
        /// nothing while it is true.
        /// </summary>
        public static bool bIsHalt = true;
        /// <summary>
        /// Four card bytes that WriteData takes from indexes 4 to 7 of the REQB reply and HaltCard
        /// puts back at the same indexes before building HALT. The array is shared by all calls and
        /// overwritten by each WriteData.
        /// </summary>
        public static byte[] pupi = new byte[4];
    }
}
