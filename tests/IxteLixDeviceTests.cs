using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using IxteLix.CommonUtils;
using IxteLix.Reader;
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
    }
}
