using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxteLix.RFID
{
    /// <summary>
    /// Tag ID codec behind TagID. An ID is 22 hex characters (11 bytes); the 12 EPC bytes are those
    /// 11 bytes and a zero, XORed with a keystream taken from the key file (the SHA-256 of its
    /// bytes). Decoding gives the 24 hex characters of the 12 bytes, which TagID cuts to 22.
    /// </summary>
    public static class RFIDUtil
    {
        static byte[] keystream;

        /// <summary>Reads the key file; false when it cannot be read or is empty.</summary>
        public static bool InitKeyLib(string keyFile)
        {
            try
            {
                byte[] key = File.ReadAllBytes(keyFile);
                if (key.Length == 0)
                    return false;
                using (SHA256 sha = SHA256.Create())
                    keystream = sha.ComputeHash(key);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string DecodeTagID(byte[] epc, int len)
        {
            if (keystream == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder(len * 2);
            for (int i = 0; i < len; i++)
                sb.Append(((byte)(epc[i] ^ keystream[i])).ToString("X2"));
            return sb.ToString();
        }

        /// <summary>False when no key file was read or the ID is not hex.</summary>
        public static bool EncodeTagID(string id, byte[] epc)
        {
            if (keystream == null)
                return false;
            for (int i = 0; i < epc.Length; i++)
            {
                byte b = 0;
                if (i * 2 < id.Length && !byte.TryParse(id.Substring(i * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out b))
                    return false;
                epc[i] = (byte)(b ^ keystream[i]);
            }
            return true;
        }
    }
}
