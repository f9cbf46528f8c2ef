// Stand-in for the contactless card reader on a serial port and the CPU card (ISO 14443 type B)
// lying on it, as IxteLix.Reader.ReadICcard and CardOperate speak to them. It sits at the far end
// of a pseudo-terminal pair (socat) and answers each frame as the reader and the card would:
//   mono iccard.exe <pty>
// The card starts new (no files; the issuer key 00 and the transport key 01 this system's cards
// are issued with); the files and keys it is then given live for the run. Frames: 02, a two-byte count of the bytes after it, the command, an XOR of all bytes before.
// Replies alike, the status word at the index the count gives, sent a byte at a time at the pace
// of the line (115200 baud). A card that does not answer (no match, halted, not activated) gets
// no reply.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace StandIn.ICCard
{
    class Card
    {
        static readonly byte[] KeyIssuer = { 0x3A, 0x5C, 0x71, 0x0E, 0x92, 0x4B, 0xD6, 0x28, 0x67, 0xF1, 0x0A, 0xB3, 0x5E, 0xC4, 0x19, 0x8D };
        static readonly byte[] KeyInit = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x88, 0x77, 0x66, 0x55, 0x44, 0x33, 0x22, 0x11 };
        const int Tries = 15;

        readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();
        readonly byte[] pupi = new byte[4];
        readonly Dictionary<int, byte[]> keys = new Dictionary<int, byte[]>();
        readonly Dictionary<int, int> tries = new Dictionary<int, int>();
        bool mf;
        readonly Dictionary<int, byte[]> efs = new Dictionary<int, byte[]>();
        bool halted, active, authed;
        byte[] challenge;
        int selected = -1;

        public Card()
        {
            rng.GetBytes(pupi);
            SetKey(0, KeyIssuer);
            SetKey(1, KeyInit);
        }

        void SetKey(int id, byte[] key)
        {
            keys[id] = key;
            tries[id] = Tries;
        }

        static byte[] Cut(byte[] b, int start, int len)
        {
            byte[] r = new byte[len];
            Array.Copy(b, start, r, 0, len);
            return r;
        }

        static byte[] Join(byte[] a, int sw)
        {
            byte[] r = new byte[a.Length + 2];
            a.CopyTo(r, 0);
            r[a.Length] = (byte)(sw >> 8);
            r[a.Length + 1] = (byte)sw;
            return r;
        }

        bool IsPupi(byte[] cmd)
        {
            return cmd.Length >= 5 && cmd[1] == pupi[0] && cmd[2] == pupi[1] && cmd[3] == pupi[2] && cmd[4] == pupi[3];
        }

        /// <summary>The reader's answer to one command (card answer and status), or null for none.</summary>
        public byte[] Answer(byte[] cmd)
        {
            if (cmd.Length == 0 || halted)
                return null;
            switch (cmd[0])
            {
                case 0x05: // REQB: ATQB 50, PUPI, application data, protocol info
                    active = authed = false;
                    challenge = null;
                    selected = -1;
                    return Join(new byte[] { 0x50, pupi[0], pupi[1], pupi[2], pupi[3], 0, 0, 0, 0, 0x00, 0x81, 0x71 }, 0x9000);
                case 0x1D: // ATTRIB
                    if (!IsPupi(cmd))
                        return null;
                    active = true;
                    return Join(new byte[] { 0x00 }, 0x9000);
                case 0x50: // HALT: silent until taken off the reader (the end of this run)
                    if (!IsPupi(cmd))
                        return null;
                    halted = true;
                    return Join(new byte[] { 0x00 }, 0x9000);
            }
            if (!active || (cmd[0] & 0xE2) != 0x02)
                return null;
            int hdr = (cmd[0] & 0x08) != 0 ? 2 : 1;
            byte[] r = Apdu(Cut(cmd, hdr, cmd.Length - hdr));
            byte[] reply = new byte[hdr + r.Length];
            Array.Copy(cmd, reply, hdr);
            r.CopyTo(reply, hdr);
            return reply;
        }

        static byte[] Sw(int sw)
        {
            return Join(new byte[0], sw);
        }

        byte[] Apdu(byte[] a)
        {
            if (a.Length < 4)
                return Sw(0x6700);
            byte cla = a[0], ins = a[1];
            int p = (a[2] << 8) | a[3];
            byte[] data = null;
            int le = -1;
            if (a.Length == 5)
                le = a[4];
            else if (a.Length > 5)
            {
                if (a.Length < 5 + a[4])
                    return Sw(0x6700);
                data = Cut(a, 5, a[4]);
                if (a.Length > 5 + a[4])
                    le = a[5 + a[4]];
            }
            if (cla != 0x00 && cla != 0x80)
                return Sw(0x6E00);
            switch (ins)
            {
                case 0x84: // GET CHALLENGE
                    challenge = new byte[le <= 0 ? 8 : le];
                    rng.GetBytes(challenge);
                    return Join(challenge, 0x9000);
                case 0x82: // EXTERNAL AUTHENTICATE: 3DES of the challenge with key P2
                    {
                        int id = p & 0xFF;
                        byte[] expect;
                        if (!keys.ContainsKey(id))
                            return Sw(0x6A88);
                        if (tries[id] == 0)
                            return Sw(0x6983);
                        if (challenge == null || challenge.Length < 8)
                            return Sw(0x6984);
                        if (data == null || data.Length != 8)
                            return Sw(0x6700);
                        using (TripleDES des = TripleDES.Create())
                        {
                            des.Mode = CipherMode.ECB;
                            des.Padding = PaddingMode.None;
                            des.Key = keys[id];
                            expect = des.CreateEncryptor().TransformFinalBlock(challenge, 0, 8);
                        }
                        challenge = null;
                        if (Convert.ToBase64String(expect) != Convert.ToBase64String(data))
                        {
                            tries[id]--;
                            return Sw(0x63C0 | tries[id]);
                        }
                        tries[id] = Tries;
                        authed = true;
                        return Sw(0x9000);
                    }
                case 0xCA: // GET DATA: serial number
                    return Join(new byte[] { 0x86, 0x00, 0x00, 0x01, pupi[0], pupi[1], pupi[2], pupi[3] }, 0x9000);
                case 0xA4: // SELECT by file id
                    {
                        if (data == null || data.Length != 2)
                            return Sw(0x6A86);
                        int fid = (data[0] << 8) | data[1];
                        if (!mf || (fid != 0x3F00 && !efs.ContainsKey(fid)))
                            return Sw(0x6A82);
                        selected = fid;
                        return Sw(0x9000);
                    }
                case 0xE0: // CREATE FILE: MF (38 + key 01) or transparent EF (28 + size)
                    if (!authed)
                        return Sw(0x6982);
                    if (p == 0x3F00 && data != null && data.Length == 17 && data[0] == 0x38)
                    {
                        mf = true;
                        efs.Clear();
                        SetKey(1, Cut(data, 1, 16));
                        selected = 0x3F00;
                        return Sw(0x9000);
                    }
                    if (data == null || data.Length != 3 || data[0] != 0x28)
                        return Sw(0x6A80);
                    if (!mf)
                        return Sw(0x6A82);
                    if (efs.ContainsKey(p))
                        return Sw(0x9850);
                    efs[p] = new byte[(data[1] << 8) | data[2]];
                    return Sw(0x9000);
                case 0xD4: // WRITE KEY
                    if (!authed)
                        return Sw(0x6982);
                    if (data == null || data.Length != 16)
                        return Sw(0x6700);
                    SetKey(p & 0xFF, data);
                    return Sw(0x9000);
                case 0x0E: // ERASE DF: the files under the MF
                    if (!authed)
                        return Sw(0x6982);
                    if (!mf)
                        return Sw(0x6A82);
                    efs.Clear();
                    selected = 0x3F00;
                    return Sw(0x9000);
                case 0xB0: // READ BINARY
                case 0xD6: // UPDATE BINARY
                    {
                        if (!efs.ContainsKey(selected))
                            return Sw(0x6986);
                        byte[] ef = efs[selected];
                        int off = p & 0x7FFF;
                        if (ins == 0xD6)
                        {
                            if (data == null || off + data.Length > ef.Length)
                                return Sw(0x6B00);
                            data.CopyTo(ef, off);
                            return Sw(0x9000);
                        }
                        if (off >= ef.Length)
                            return Sw(0x6B00);
                        int n = Math.Min(le < 0 ? 0 : le, ef.Length - off);
                        return Join(Cut(ef, off, n), n < le ? 0x6282 : 0x9000);
                    }
            }
            return Sw(0x6D00);
        }
    }

    static class Program
    {
        static void ReadFull(Stream s, byte[] b, int n)
        {
            for (int got = 0; got < n; )
            {
                int k = s.Read(b, got, n - got);
                if (k <= 0)
                    throw new EndOfStreamException();
                got += k;
            }
        }

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: iccard.exe <pty>");
                return 2;
            }
            Card card = new Card();
            // Reading and writing on one FileStream would mix its buffer into the replies.
            using (FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (FileStream output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                byte[] b = new byte[300];
                Console.WriteLine("ready");
                while (true)
                {
                    ReadFull(port, b, 1);
                    if (b[0] != 0x02)
                        continue;
                    ReadFull(port, b, 2);
                    int len = (b[0] << 8) | b[1];
                    if (len < 1 || len > 280)
                        continue;
                    byte[] frame = new byte[3 + len];
                    frame[0] = 0x02;
                    frame[1] = b[0];
                    frame[2] = b[1];
                    ReadFull(port, b, len);
                    Array.Copy(b, 0, frame, 3, len);
                    byte x = 0;
                    foreach (byte c in frame)
                        x ^= c;
                    if (x != 0)
                        continue; // a bad checksum: the reader drops the frame
                    byte[] cmd = new byte[len - 1];
                    Array.Copy(frame, 3, cmd, 0, cmd.Length);
                    byte[] answer = card.Answer(cmd);
                    if (answer == null)
                        continue;
                    byte[] reply = new byte[answer.Length + 4];
                    reply[0] = 0x02;
                    reply[1] = (byte)((answer.Length + 1) >> 8);
                    reply[2] = (byte)(answer.Length + 1);
                    answer.CopyTo(reply, 3);
                    for (int i = 0; i < reply.Length - 1; i++)
                        reply[reply.Length - 1] ^= reply[i];
                    // Ten bits a byte at 115200 baud, as the reader puts them on the line.
                    Stopwatch pace = Stopwatch.StartNew();
                    for (int i = 0; i < reply.Length; i++)
                    {
                        while (pace.Elapsed.TotalSeconds < i * 10 / 115200.0) { }
                        output.WriteByte(reply[i]);
                        output.Flush();
                    }
                }
            }
        }
    }
}
