using System;
using System.IO;
using System.Linq;
using CommonInterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CommonInterface against the centre stand-in (stubs/center), started on free ports.
    /// </summary>
    public class CommInterfaceTests : IDisposable
    {
        const string Id = "110101198001010010", Name = "张三", Office = "北京市公安局东城分局";
        const string User = "test01", Pwd = "123456";
        const string Special = "k&y+1%=#z";   // test03's password: characters that a query or form gives a meaning to
        static readonly string Out = Path.GetDirectoryName(typeof(CommInterface).Assembly.Location);
        readonly Center center = Center.Start();
        readonly string dir = Path.Combine(Path.GetTempPath(), "comm" + Guid.NewGuid().ToString("N"));

        public CommInterfaceTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            center.Dispose();
            Directory.Delete(dir, true);
        }

        string Url(string iface)
        {
            return iface == "1" ? center.Url1 : iface == "2" ? center.Url2 : iface == "7" ? center.Url7 : center.Url;
        }

        static bool Login(string iface, string url, string user, string pwd)
        {
            string result;
            return CommInterface.Common_ValidUser(iface, url, user, user, pwd, 0, "", out result);
        }

        static bool Check(string iface, string url, string id, string name, out string police, out string code)
        {
            string rname, rno;
            return Check(iface, url, id, name, out rname, out rno, out police, out code);
        }

        static bool Check(string iface, string url, string id, string name, out string rname, out string rno, out string police, out string code)
        {
            string text, html;
            return CommInterface.Common_CheckCustomInfo(iface, url, "0001", id, name, "1", "0001", 0, "",
                out rname, out rno, out police, out code, out text, out html);
        }

        // C1-C4 and C7 for one interface: login with a wrong and a good password (and one with
        // & + % = #), a check of a matching person (00, office, photo in webimage and saved under
        // gl_datasavepath\data; interface 1's arrives in pieces), of one without a photo (01, with
        // name and number), and of an unknown number (03), logout, and the password change (to
        // one with & + % = #) where the interface has one.
        [Theory]
        [InlineData("0")] [InlineData("1")] [InlineData("2")] [InlineData("3")] [InlineData("4")]
        [InlineData("5")] [InlineData("7")] [InlineData("10")] [InlineData("11")] [InlineData("12")]
        [InlineData("13")] [InlineData("14")] [InlineData("16")]
        public void C1_C4_C7_Interface(string iface)
        {
            string url = Url(iface), police, code, result;
            if (iface == "13")
                Assert.False(Login(iface, url, "nobody", Pwd));   // the SOAP login sends no password
            else
                // 1, 2 and 7 only store the user for the check, so any password is accepted
                Assert.Equal(iface == "1" || iface == "2" || iface == "7", Login(iface, url, User, "wrong"));
            // the interfaces that send the password in a query or form take test03's as typed
            if (new[] { "0", "3", "4", "10", "11", "12", "14", "16" }.Contains(iface))
                Assert.True(Login(iface, url, "test03", Special));
            Assert.True(Login(iface, url, User, Pwd));
            CommInterface.gl_datasavepath = dir;

            Assert.True(Check(iface, url, Id, Name, out police, out code));
            Assert.Equal("00", code);
            Assert.Equal(Office, police.Trim());
            byte[] photo = File.ReadAllBytes(Path.Combine(Out, "center-data", "p" + Id + ".jpg"));
            Assert.Equal(photo.Length, CommInterface.Common_PicLen());
            Assert.Equal(photo, CommInterface.Common_PicData().Take(photo.Length).ToArray());
            Assert.Equal(photo, File.ReadAllBytes(Path.Combine(dir, "data", Id + ".jpg")));

            // a match without a photo: name, number and office, and no photo left over from the person before
            string rname, rno;
            Assert.True(Check(iface, url, "110101199002020020", "李四", out rname, out rno, out police, out code));
            Assert.Equal("01", code);
            Assert.Equal("李四|110101199002020020", rname + "|" + rno);
            Assert.Equal(Office, police.Trim());
            Assert.Equal(0, CommInterface.Common_PicLen());

            Assert.True(Check(iface, url, "110101190001010000", "无名", out police, out code));
            Assert.Equal("03", code);

            if (iface == "0" || iface == "3")
            {
                Assert.True(CommInterface.Common_ChangeUserPWD(iface, url, Pwd, Special, Special, 0, "", out result));
                Assert.True(Login(iface, url, User, Special));
            }
            bool open = center.Server.FindSession(CommInterface.Cookie) != null;
            Assert.True(CommInterface.Common_Logout(iface, url, User, Pwd, 0, "", out result));
            // the logout ends the session: 0 and 3 check in it again (06); 16's check signs in anew,
            // so there the centre is asked for the session
            if (iface == "0" || iface == "3")
            {
                Assert.True(Check(iface, url, Id, Name, out police, out code));
                Assert.Equal("06", code);
            }
            else if (iface == "16")
                Assert.True(open && center.Server.FindSession(CommInterface.Cookie) == null);
        }


        // Interface 4 maps the result text to a code: a text that starts with its keyword
        // (认证码错误, a check without a session) gives its code.
        [Fact]
        public void C2_ResultTextAtStart()
        {
            string police, code;
            CommInterface.Cookie = "";
            Assert.True(Check("4", center.Url, Id, Name, out police, out code));
            Assert.Equal("06", code);
        }
    }

    /// <summary>
    /// CommonInterface routines that need no centre.
    /// </summary>
    public class CommInterfaceLocalTests
    {
        // C5: a JPEG that System.Drawing decodes comes back unchanged; bytes that neither it nor
        // the native JpegToBmp decode give 0.
        [Fact]
        public void C5_YA_JpegToBmp()
        {
            string dir = Path.Combine(Path.GetTempPath(), "comm" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            CommInterface.gl_datasavepath = dir;
            MemoryStream ms = new MemoryStream();
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(16, 16))
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] jpeg = ms.ToArray();
            byte[] outbuff = new byte[655350];
            Assert.Equal(jpeg.Length, CommInterface.YA_JpegToBmp(jpeg, jpeg.Length, outbuff));
            byte[] junk = new byte[300];
            new Random(1).NextBytes(junk);
            Assert.Equal(0, CommInterface.YA_JpegToBmp(junk, junk.Length, outbuff));
            Directory.Delete(dir, true);
        }

        // C6: the printer files in \Flash Disk are copied into \Windows.
        [Fact]
        public void C6_CreateUSBPrinter()
        {
            string[] files = { "pcl.dll", "prnerr.dll", "prnport.dll", "usbprn.dll", "EPUSBCP1.dll",
                "EPSON Stylus C120 Series Printer Driver.unload", "EMC110.dll" };
            bool madeFlash = !Directory.Exists("/Flash Disk"), madeWin = !Directory.Exists("/Windows");
            Directory.CreateDirectory("/Flash Disk");
            Directory.CreateDirectory("/Windows");
            try
            {
                foreach (string f in files)
                {
                    File.Delete("/Windows/" + f);
                    File.WriteAllText("/Flash Disk/" + f, f);
                }
                byte[] buff = new byte[16];
                CommInterface.Common_CreateUSBPrinter(ref buff, 1);
                foreach (string f in files)
                    Assert.Equal(f, File.ReadAllText("/Windows/" + f));
            }
            finally
            {
                foreach (string f in files)
                {
                    File.Delete("/Windows/" + f);
                    File.Delete("/Flash Disk/" + f);
                }
                if (madeWin) Directory.Delete("/Windows");
                if (madeFlash) Directory.Delete("/Flash Disk");
            }
        }
    }
}
