using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IxteLix.CommonUtils;
using IxteLix.Interopt;
using IxteLix.Ports.Net;
using IxteLix.Reader;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The IxteLix device wrappers on the native stand-ins, each test with its own STANDIN_DIR.
    /// </summary>
    public class IxteLixDeviceTests : IDisposable
    {
        readonly string dir = TestEnv.StandInDir();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_DIR", null);
            Directory.Delete(dir, true);
        }

        string Path(string name)
        {
            return System.IO.Path.Combine(dir, name);
        }

        [Fact]
        public void L2_CommonUtils_GpioAndImageConversion()
        {
            Assert.True(CommonUtils.SetGpio(13));
            Assert.Equal("1", File.ReadAllText(Path("gpio/13")).Trim());
            Assert.True(CommonUtils.ClearGpio(13));
            Assert.Equal("0", File.ReadAllText(Path("gpio/13")).Trim());

            using (Bitmap b = TestEnv.Picture(60, 40))
                b.Save(Path("in.bmp"), ImageFormat.Bmp);
            Assert.True(CommonUtils.ConvertBmpToJpeg(Path("in.bmp"), Path("out.jpg")));
            using (Bitmap j = new Bitmap(Path("out.jpg")))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, j.RawFormat.Guid);
                Assert.Equal(new Size(60, 40), j.Size);
                Assert.True(j.GetPixel(5, 5).R > 200 && j.GetPixel(55, 35).B > 200);
            }
            Assert.True(CommonUtils.ConvertJpegToBmp(Path("out.jpg"), Path("back.bmp")));
            using (Bitmap b = new Bitmap(Path("back.bmp")))
            {
                Assert.Equal(new Size(60, 40), b.Size);
                Assert.True(b.GetPixel(5, 5).R > 200 && b.GetPixel(55, 35).B > 200);
            }
            // A file that is not an image converts to nothing.
            File.WriteAllText(Path("bad.jpg"), "not a picture");
            Assert.False(CommonUtils.ConvertJpegToBmp(Path("bad.jpg"), Path("bad.bmp")));
            Assert.False(CommonUtils.ConvertBmpToJpeg(Path("none.bmp"), Path("none.jpg")));
        }

        [Fact]
        public void L3_IDCardReader_ReadsThePlacedCard()
        {
            TestEnv.PlaceCard(dir, "张三", "1", "01", "19800101", "北京市东城区某某街道某某胡同12号院3号楼4单元501室", "110101198001010010", "北京市公安局东城分局", "20100101", "长期");
            Assert.True(IDCardReader.OpenReader(1));

            IDCardReader.IDCardInfo info = new IDCardReader.IDCardInfo();
            Assert.True(IDCardReader.ReadCardInfo(Path("photo.bmp"), ref info));
            Assert.Equal("张三", info.Name);
            Assert.Equal("男", info.Sex);
            Assert.Equal("汉", info.Nation);
            Assert.Equal("19800101", info.Birthday);
            Assert.Equal("北京市东城区某某街道某某胡同12号院3号楼4单元501室", info.Address);
            Assert.Equal("110101198001010010", info.CardNo);
            Assert.Equal("北京市公安局东城分局", info.Police);
            Assert.Equal("20100101", info.ValidStartDate);
            Assert.Equal("长期", info.ValidEndDate);
            using (Bitmap photo = new Bitmap(Path("photo.bmp")))
            {
                Assert.Equal(new Size(102, 126), photo.Size);
                Assert.True(photo.GetPixel(10, 10).R > 200 && photo.GetPixel(90, 115).B > 200);
            }

            // The raw buffer is the reader's frame with its checksum.
            IDCardReader.IDCardInfo info2 = new IDCardReader.IDCardInfo();
            IDCardReader.IDCardInfoBuffer buff = new IDCardReader.IDCardInfoBuffer();
            Assert.True(IDCardReader.ReadCardInfoToBuffer(Path("photo2.jpg"), ref info2, ref buff));
            Assert.Equal(1295, buff.datalen);
            Assert.Equal(new byte[] { 0xAA, 0xAA, 0xAA, 0x96, 0x69, 0x05, 0x08 }, new ArraySegment<byte>(buff.databuff, 0, 7));
            Assert.Equal("张三", Encoding.Unicode.GetString(buff.databuff, 14, 30).TrimEnd());
            Assert.Equal("北京市公安局东城分局", Encoding.Unicode.GetString(buff.databuff, 172, 30).TrimEnd());
            byte x = 0;
            for (int i = 5; i < 1295; i++) x ^= buff.databuff[i];
            Assert.Equal(0, x);
            Assert.Equal("110101198001010010", info2.CardNo);
            using (Bitmap photo = new Bitmap(Path("photo2.jpg")))
                Assert.Equal(new Size(102, 126), photo.Size);

            IDCardReader.IDCardData data = new IDCardReader.IDCardData { BufferSize = 2048, Buffer = new byte[2048] };
            Assert.True(IDCardReader.ReadCardInfoToBuffer(null, ref data));
            Assert.Equal(buff.databuff, data.Buffer);

            IDCardReader.IDCardInfo info3 = new IDCardReader.IDCardInfo();
            Assert.True(IDCardReader.ReadCard2(Path("photo3.bmp"), ref info3));
            Assert.Equal("张三", info3.Name);
            string msg;
            IDCardReader.IDCardInfo info4 = new IDCardReader.IDCardInfo();
            Assert.True(IDCardReader.ReadCardInfoNoPic(Path("nopic.bmp"), ref info4, out msg));
            Assert.Equal("北京市东城区某某街道某某胡同12号院3号楼4单元501室", info4.Address);
            Assert.False(File.Exists(Path("nopic.bmp")));

            string sam;
            File.WriteAllText(Path("samid.txt"), "05.01-20200101-0012345678-1234567890\n");
            Assert.True(IDCardReader.ReadSAMId(out sam));
            Assert.Equal("05.01-20200101-0012345678-1234567890", sam);
            Assert.True(IDCardReader.ReSetSAM());
            byte[] stat = new byte[3];
            Assert.True(IDCardReader.GetSAMStat(ref stat));
            Assert.Equal(0x90, stat[2]);
            uint rfid = 0;
            File.AppendAllText(Path("idcard/fields.txt"), "rfid=1A2B3C4D\n");
            Assert.True(IDCardReader.GetRFIDToNum(ref rfid));
            Assert.Equal(0x1A2B3C4Du, rfid);

            // The card number gives birthday and sex; a wrong check digit is refused.
            IDCardReader.IDCardInfo parsed = new IDCardReader.IDCardInfo { CardNo = "11010119900307002X" };
            Assert.True(IDCardReader.ParseCardNo(ref parsed));
            Assert.Equal("19900307", parsed.Birthday);
            Assert.Equal("女", parsed.Sex);
            parsed.CardNo = "110101199003070029";
            Assert.False(IDCardReader.ParseCardNo(ref parsed));
            IDCardReader.CloseReader();

            // No card on the reader: every read fails.
            File.Delete(Path("idcard/fields.txt"));
            Assert.False(IDCardReader.ReadCardInfo(Path("none.bmp"), ref info));
            Assert.False(IDCardReader.ReadCardInfoToBuffer(Path("none.bmp"), ref info, ref buff));
            Assert.False(IDCardReader.ReadCardInfoToBuffer(null, ref data));
            Assert.False(IDCardReader.ReadCardInfoNoPic(Path("none.bmp"), ref info, out msg));
            Assert.False(IDCardReader.GetRFIDToNum(ref rfid));
            Assert.False(File.Exists(Path("none.bmp")));
            // An unplugged reader does not open.
            File.WriteAllText(Path("idcard/unplugged"), "");
            Assert.False(IDCardReader.OpenReader(1));
        }

        string State(string name)
        {
            return File.ReadAllText(Path(name)).Trim();
        }

        [Fact]
        public void L2_CommonUtils_ScreenSystemAndDialUp()
        {
            CommonUtils.ShowSip(1);
            Assert.Equal("1 1", State("system/sip"));
            CommonUtils.HideSip();
            Assert.Equal("0", State("system/sip"));
            CommonUtils.ShowCursor(false);
            Assert.Equal("0", State("system/cursor"));
            Assert.True(CommonUtils.InstallHotKey());
            Assert.Equal("1", State("system/kbhook"));
            CommonUtils.UnInstallHotKey();
            Assert.Equal("0", State("system/kbhook"));
            CommonUtils.FullScreens(true);
            Assert.Equal("1", State("system/fullscreen"));
            Assert.True(CommonUtils.ScreenRotation(90));
            Assert.Equal("90", State("system/rotation"));
            Assert.True(CommonUtils.DoPatch());
            CommonUtils.Reboot();
            Assert.Equal("0", State("system/reboot"));
            Registry.LocalMachine.CreateSubKey(@"HARDWARE\DEVICEMAP\TOUCH").Close();
            Assert.True(CommonUtils.TouchCalibrate());
            Assert.Equal("1", State("system/calibrate"));

            Assert.True(CommonUtils.SetLocalTime(2024, 2, 29, 23, 59, 58));
            Assert.Equal("2024-02-29 23:59:58", State("system/clock"));
            Assert.False(CommonUtils.SetLocalTime(2023, 2, 29, 12, 0, 0));

            string mac = CommonUtils.GetMichineEthMAC();
            Assert.Contains(mac.ToLower(), Directory.GetDirectories("/sys/class/net").Select(d => File.ReadAllText(d + "/address").Trim()));

            // No modem: the dial-up calls fail.
            Assert.False(CommonUtils.NewRasDial("*99#", "user", "pw"));
            Assert.False(CommonUtils.NewRasDial2("*99#", "user", "pw"));
            Assert.False(CommonUtils.RasDial(IntPtr.Zero, "*99#", "user", "pw"));
            Assert.Equal(0, CommonUtils.GetConnectCount());
            CommonUtils.ColseRas();

            // The beeper (GPIO 32, active low) sounds, then stops by itself.
            Beep.BeepOne();
            Assert.Equal("0", State("gpio/32"));
            for (int i = 0; i < 40 && State("gpio/32") != "1"; i++) Thread.Sleep(50);
            Assert.Equal("1", State("gpio/32"));
        }

        static byte[] Hex(string s)
        {
            return ConvertHelper.StrToHexByte(s);
        }

        [Fact]
        public void L6_UHFReaders_ReadAndWriteTags()
        {
            Directory.CreateDirectory(Path("uhf4421"));
            File.WriteAllText(Path("uhf4421/tag.txt"), "epc=112233445566778899AABBCC\ntid=E2003412013CF8000123ABCD\nuser=00000000000000000000000000000000\n");
            Assert.True(UHFReader4421.PowerOn());
            Assert.Equal("1", State("gpio/13"));
            byte[] id = new byte[12];
            int len = 0;
            Assert.False(UHFReader4421.ReadTagID(ref id, ref len));
            Assert.True(UHFReader4421.InitReader());
            Assert.True(UHFReader4421.ReadTagID(ref id, ref len));
            Assert.Equal(12, len);
            Assert.Equal(Hex("112233445566778899AABBCC"), id);
            byte[] tid = new byte[8];
            Assert.True(UHFReader4421.ReadTagGen2(UHFReader4421.Class1Gen2Bank.TID, 2, 4, ref tid));
            Assert.Equal(Hex("013CF8000123ABCD"), tid);
            byte[] pc = new byte[2];
            Assert.True(UHFReader4421.ReadTagGen2(UHFReader4421.Class1Gen2Bank.EPC, 1, 1, ref pc));
            Assert.Equal(new byte[] { 0x30, 0x00 }, pc);
            byte[] data = Hex("ABCD1234");
            Assert.True(UHFReader4421.WriteTagGen2(UHFReader4421.Class1Gen2Bank.USER, 6, 2, ref data));
            byte[] back = new byte[4];
            Assert.True(UHFReader4421.ReadTagGen2(UHFReader4421.Class1Gen2Bank.USER, 6, 2, ref back));
            Assert.Equal(data, back);
            // The TID is read-only; the user memory ends at word 8.
            Assert.False(UHFReader4421.WriteTagGen2(UHFReader4421.Class1Gen2Bank.TID, 0, 2, ref data));
            Assert.False(UHFReader4421.ReadTagGen2(UHFReader4421.Class1Gen2Bank.USER, 7, 2, ref back));
            UHFReader4421.CloseReader();
            Assert.False(UHFReader4421.ReadTagID(ref id, ref len));

            Directory.CreateDirectory(Path("uhfm9"));
            File.WriteAllText(Path("uhfm9/tag.txt"), "epc=000000000000000000000001\ntid=E2801105\n");
            Assert.True(UHFReaderM9.InitReader());
            byte[] epc = Hex("300833B2DDD9014000000000");
            Assert.True(UHFReaderM9.WriteTagGen2(UHFReaderM9.Class1Gen2Bank.EPC, 2, 6, ref epc));
            Assert.True(UHFReaderM9.ReadTagID(ref id, ref len));
            Assert.Equal(epc, id);
            Assert.True(UHFReaderM9.ReadTagGen2(UHFReaderM9.Class1Gen2Bank.TID, 0, 2, ref back));
            Assert.Equal(Hex("E2801105"), back);
            // No tag in the field.
            File.Delete(Path("uhfm9/tag.txt"));
            Assert.False(UHFReaderM9.ReadTagID(ref id, ref len));
            Assert.False(UHFReaderM9.ReadTagGen2(UHFReaderM9.Class1Gen2Bank.TID, 0, 2, ref back));
            UHFReaderM9.CloseReader();
        }

        [Fact]
        public void L8_Camera_CapturesThePlacedScene()
        {
            Directory.CreateDirectory(Path("camera"));
            using (Bitmap scene = TestEnv.Picture(80, 60))
                scene.Save(Path("camera/scene.jpg"), ImageFormat.Jpeg);
            // Not started: nothing works.
            Assert.False(Camera.Capture(Path("shot.bmp")));
            Camera.ImageParam info = new Camera.ImageParam();
            Assert.False(Camera.GetImageInfo(ref info));

            Assert.True(Camera.Start());
            Assert.True(Camera.GetImageInfo(ref info));
            Assert.Equal(new uint[] { 80, 60, 24 }, new[] { info.dwWidth, info.dwHeight, info.dwBpp });
            Assert.True(Camera.SetFlashlight(true));
            Assert.Equal("1", State("camera/flashlight"));

            // The right half of the scene (blue), at half its size.
            Assert.False(Camera.SetImageRect(new Camera.ImageRect { left = 40, top = 0, right = 120, bottom = 60 }));
            Assert.True(Camera.SetImageRect(new Camera.ImageRect { left = 40, top = 0, right = 80, bottom = 60 }));
            Camera.ImageRect rect = new Camera.ImageRect();
            Assert.True(Camera.GetImageRect(ref rect));
            Assert.Equal(40u, rect.left);
            Assert.True(Camera.SetImageInfo(new Camera.ImageParam { dwWidth = 20, dwHeight = 30, dwBpp = 24 }));
            IntPtr buf = Marshal.AllocHGlobal(20 * 30 * 3);
            try
            {
                Assert.False(Camera.GetImage(buf, 100));
                Assert.True(Camera.GetImage(buf, 20 * 30 * 3));
                byte[] px = new byte[3];
                Marshal.Copy(buf + (15 * 20 + 10) * 3, px, 0, 3);
                Assert.True(px[0] > 200 && px[2] < 60);
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
            Assert.True(Camera.Capture(Path("shot.bmp")));
            using (Bitmap shot = new Bitmap(Path("shot.bmp")))
            {
                Assert.Equal(new Size(20, 30), shot.Size);
                Assert.True(shot.GetPixel(10, 15).B > 200);
            }
            Assert.True(Camera.Stop());
            Assert.False(Camera.Capture(Path("shot2.bmp")));
        }

        [Fact]
        public void L9_Wininet_SettingsAndConnectedState()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Comm\JZ47MAC", false);
            // No settings key: reads give nothing and writes are dropped.
            Wininet.IPAddress = "192.168.1.20";
            Assert.Equal("", Wininet.IPAddress);
            Assert.Equal(-1, Wininet.EnableDHCP);

            Registry.LocalMachine.CreateSubKey(@"Comm\JZ47MAC\Parms\TcpIp").Close();
            // DNS2 is a value of its own, not DNS1's.
            Wininet.NetworkDNS1 = "192.168.1.2";
            Wininet.NetworkDNS2 = "192.168.1.3";
            Assert.Equal("192.168.1.2", Wininet.NetworkDNS1);
            Assert.Equal("192.168.1.3", Wininet.NetworkDNS2);

            bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                && n.OperationalStatus == OperationalStatus.Up
                && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));
            Assert.Equal(up, Wininet.IsConnected());
        }

        [Fact]
        public void L10_RASManager_CreateDialAndHangUp()
        {
            API.RASDEVINFO[] devices;
            Assert.Equal(0u, RASManager.GetRASDevices(out devices));
            Assert.Equal("Cellular Line", devices.Single().name);

            Assert.True(RASManager.CreateRasEntry("GPRS", "cmnet"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\Connections\GPRS"))
                Assert.Matches("^\\{[0-9A-F]{8}-([0-9A-F]{4}-){3}[0-9A-F]{12}\\}$", (string)key.GetValue("ConnectionGUID"));
            API.RASENTRYNAME[] entries;
            Assert.Equal(0u, RASManager.GetRASEntries(out entries));
            Assert.Contains("GPRS", entries.Select(e => e.szEntryName));

            // The tester's dial parameters (user, password, domain) for the entry.
            File.WriteAllText(Path("ras/GPRS/dial.txt"), "card\npw\n\n");
            API.RASDIALPARAMS got = new API.RASDIALPARAMS();
            Assert.Equal(0u, RASManager.GetEntryDialParams("GPRS", ref got));
            Assert.Equal("card", got.userName);

            Assert.Equal(0u, RASManager.DialUp("GPRS"));
            Assert.Equal("GPRS card", File.ReadAllLines(Path("ras/dials.txt")).Last());
            API.RASCONNSTATE state = API.RASCONNSTATE.RASCS_OpenPort;
            Assert.Equal(0u, RASManager.GetStatus(ref state));
            Assert.Equal(API.RASCONNSTATE.RASCS_Connected, state);
            Assert.Equal(1u, RASManager.DialUp("GPRS"));
            API.RASCONN[] conns;
            Assert.Equal(0u, RASManager.GetRASConnections(out conns));
            Assert.Equal("GPRS", conns.Single().entryName);
            // The line drops: the next dial hangs the old connection up before it makes its own.
            File.WriteAllText(Path("ras/GPRS/dropped"), "");
            Assert.Equal(0u, RASManager.DialUp("GPRS"));
            File.Delete(Path("ras/GPRS/dropped"));
            Assert.Equal(0u, RASManager.GetRASConnections(out conns));
            Assert.Equal("GPRS", conns.Single().entryName);
            Assert.Equal(0u, RASManager.HangUp());
            Assert.Equal(0u, RASManager.GetRASConnections(out conns));
            Assert.Null(conns);
            Assert.Equal(1u, RASManager.GetStatus(ref state));

            // An entry that is not in the phone book is not dialled.
            Assert.Equal(623u, RASManager.DialUp("NoSuchEntry"));
        }
    }
}
