using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace IxteLix.Reader
{
    /// <summary>
    /// Builds the frames ReadICcard sends to the contactless (ISO 14443 type B) card reader, and
    /// holds the send and receive buffers all of them share.
    /// A frame to the reader: 02, a big-endian two-byte count of the bytes after the count (the
    /// checksum included), the command for the card, and at XorLen the XOR of all bytes before it.
    /// The command is REQB (05), ATTRIB (1D + PUPI), HALT (50 + PUPI) or an I-block (PCB 0A,
    /// CID 00, then the APDU).
    /// The reply has the same layout, so the count is also the index of the status word: 02, the
    /// count, the card's answer (ATQB 50 with the PUPI at bytes 4 to 7; for an I-block PCB and CID,
    /// then the data from byte 5), the status word, the XOR. For REQB, ATTRIB and HALT the reader
    /// puts 90 00 as the status. A card that does not answer gets no reply.
    /// </summary>
    public static class CardOperate
    {
        public static byte[] ApduSendDateBuff = new byte[255];
        public static byte[] ApduRecvDateBuff = new byte[255];
        /// <summary>Index of the checksum, the last byte of the frame in ApduSendDateBuff.</summary>
        public static int XorLen = 0;
        /// <summary>Characters in one UPDATE BINARY of WriteData (at most 200 GB bytes).</summary>
        public static int nSendPacketLen = 100;
        /// <summary>Pause in ms after each packet of WriteData.</summary>
        public static int nSendDelay = 20;

        /// <summary>The EF of WriteData/ReadData (3500 two-byte characters) and the GA EF.</summary>
        const ushort EF_ID = 0x0005, GAEF_ID = 0x0006;
        const int EF_SIZE = 7000;
        /// <summary>COMM_UpdateBinary0/1/2 and COMM_ReadBinary/1/2 use three slots of 111 GB characters.</summary>
        const int SLOT_SIZE = 222;

        /// <summary>
        /// External authentication keys (two-key 3DES of the challenge). Key 00 is the issuer's
        /// and never changes. Key 01 holds the transport key on a new card; creating the MF puts
        /// the application key there, and COMM_WreteKeyInit puts the transport key back.
        /// </summary>
        static readonly byte[] KeyIssuer = { 0x3A, 0x5C, 0x71, 0x0E, 0x92, 0x4B, 0xD6, 0x28, 0x67, 0xF1, 0x0A, 0xB3, 0x5E, 0xC4, 0x19, 0x8D };
        static readonly byte[] KeyInit = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x88, 0x77, 0x66, 0x55, 0x44, 0x33, 0x22, 0x11 };
        static readonly byte[] KeyDc = { 0x4D, 0x2A, 0xE5, 0x96, 0x0B, 0x73, 0xC8, 0x31, 0xA7, 0x5F, 0x1C, 0xE2, 0x68, 0x94, 0x3D, 0xB0 };

        static readonly Encoding gb = Encoding.GetEncoding(936);

        static void Frame(params byte[] cmd)
        {
            byte[] b = ApduSendDateBuff;
            b[0] = 0x02;
            b[1] = (byte)((cmd.Length + 1) >> 8);
            b[2] = (byte)(cmd.Length + 1);
            Array.Copy(cmd, 0, b, 3, cmd.Length);
            XorLen = 3 + cmd.Length;
            b[XorLen] = 0;
            for (int i = 0; i < XorLen; i++)
                b[XorLen] ^= b[i];
        }

        /// <summary>An APDU in an I-block; data null for no Lc, le -1 for no Le.</summary>
        static void Apdu(byte cla, byte ins, ushort p1p2, byte[] data, int le)
        {
            List<byte> c = new List<byte> { 0x0A, 0x00, cla, ins, (byte)(p1p2 >> 8), (byte)p1p2 };
            if (data != null)
            {
                c.Add((byte)data.Length);
                c.AddRange(data);
            }
            if (le >= 0)
                c.Add((byte)le);
            Frame(c.ToArray());
        }

        public static void COMM_REQB()
        {
            Frame(0x05, 0x00, 0x00);
        }

        /// <summary>ATTRIB for the PUPI at bytes 4 to 7 of the REQB reply.</summary>
        public static void COMM_ATTRIB(ref byte[] reqb)
        {
            Frame(0x1D, reqb[4], reqb[5], reqb[6], reqb[7], 0x00, 0x08, 0x01, 0x00);
        }

        public static void COMM_HALT(ref byte[] reqb)
        {
            Frame(0x50, reqb[4], reqb[5], reqb[6], reqb[7]);
        }

        public static void COMM_GetChallange()
        {
            Apdu(0x00, 0x84, 0x0000, null, 8);
        }

        /// <summary>EXTERNAL AUTHENTICATE with the 3DES of the 8-byte challenge in the reply.</summary>
        static void ExtrAuth(byte keyId, byte[] key, byte[] reply)
        {
            byte[] challenge = new byte[8];
            Array.Copy(reply, 5, challenge, 0, 8);
            using (TripleDES des = TripleDES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                des.Key = key;
                Apdu(0x00, 0x82, keyId, des.CreateEncryptor().TransformFinalBlock(challenge, 0, 8), -1);
            }
        }

        public static void COMM_ExtrAuth(ref byte[] reply)
        {
            ExtrAuth(0x00, KeyIssuer, reply);
        }

        public static void COMM_ExtrAuthInitdc(ref byte[] reply)
        {
            ExtrAuth(0x01, KeyInit, reply);
        }

        public static void COMM_ExtrAuthdc(ref byte[] reply)
        {
            ExtrAuth(0x01, KeyDc, reply);
        }

        /// <summary>GET DATA: the card's 8-byte serial number.</summary>
        public static void COMM_GetInfo()
        {
            Apdu(0x00, 0xCA, 0x0000, null, 8);
        }

        public static void COMM_SelectMFFile()
        {
            Apdu(0x00, 0xA4, 0x0000, new byte[] { 0x3F, 0x00 }, -1);
        }

        public static void COMM_SelectEFFile()
        {
            Apdu(0x00, 0xA4, 0x0000, new byte[] { EF_ID >> 8, EF_ID & 0xFF }, -1);
        }

        public static void COMM_SelectGAEFFile()
        {
            Apdu(0x00, 0xA4, 0x0000, new byte[] { GAEF_ID >> 8, GAEF_ID & 0xFF }, -1);
        }

        /// <summary>CREATE FILE of the MF (type 38), which also puts the application key as key 01.</summary>
        public static void MakeFileData_MF()
        {
            byte[] data = new byte[17];
            data[0] = 0x38;
            Array.Copy(KeyDc, 0, data, 1, 16);
            Apdu(0x80, 0xE0, 0x3F00, data, -1);
        }

        /// <summary>CREATE FILE of a transparent EF (type 28) of the given size.</summary>
        static void MakeEF(ushort fid, int size)
        {
            Apdu(0x80, 0xE0, fid, new byte[] { 0x28, (byte)(size >> 8), (byte)size }, -1);
        }

        public static void MakeFileData_EF()
        {
            MakeEF(EF_ID, EF_SIZE);
        }

        public static void MakeFileData_GAEF()
        {
            MakeEF(GAEF_ID, 3 * SLOT_SIZE);
        }

        /// <summary>WRITE KEY: the transport key back as key 01.</summary>
        public static void COMM_WreteKeyInit()
        {
            Apdu(0x80, 0xD4, 0x0101, KeyInit, -1);
        }

        /// <summary>UPDATE BINARY of the text's GB bytes at a byte offset.</summary>
        public static void COMM_UpdateBinary(ref string data, ushort offset)
        {
            Apdu(0x00, 0xD6, offset, gb.GetBytes(data), -1);
        }

        /// <summary>The text's GB bytes into a slot, cut or padded with zeros to the slot size.</summary>
        static void UpdateSlot(string data, int slot)
        {
            byte[] b = new byte[SLOT_SIZE];
            byte[] t = gb.GetBytes(data);
            Array.Copy(t, b, Math.Min(t.Length, SLOT_SIZE));
            Apdu(0x00, 0xD6, (ushort)(slot * SLOT_SIZE), b, -1);
        }

        public static void COMM_UpdateBinary0(ref string data)
        {
            UpdateSlot(data, 0);
        }

        public static void COMM_UpdateBinary1(ref string data)
        {
            UpdateSlot(data, 1);
        }

        public static void COMM_UpdateBinary2(ref string data)
        {
            UpdateSlot(data, 2);
        }

        /// <summary>READ BINARY of count bytes at a byte offset.</summary>
        public static void COMM_ReadBinary(ushort pos, int count)
        {
            Apdu(0x00, 0xB0, pos, null, count);
        }

        public static void COMM_ReadBinary()
        {
            COMM_ReadBinary(0, SLOT_SIZE);
        }

        public static void COMM_ReadBinary1()
        {
            COMM_ReadBinary(SLOT_SIZE, SLOT_SIZE);
        }

        public static void COMM_ReadBinary2()
        {
            COMM_ReadBinary(2 * SLOT_SIZE, SLOT_SIZE);
        }

        /// <summary>ERASE DF: removes the files under the MF; the MF and its keys stay.</summary>
        public static void COMM_ClearADFFile()
        {
            Apdu(0x80, 0x0E, 0x0000, null, -1);
        }
    }
}
