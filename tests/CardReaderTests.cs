using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxteLix.Reader;
using IxteLix.RFID;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The contactless reader and card stand-in (stubs/iccard) at the far end of a socat pair whose
    /// near end is the file COM2 in a fresh folder, which is the working directory meanwhile (so
    /// ReadICcard's port 2 opens it).
    /// </summary>
    sealed class CardRig : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "iccard-" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        readonly Process socat, card;

        public CardRig()
        {
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={dir}/COM2 pty,raw,echo=0,link={dir}/card") { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists(dir + "/card"); i++)
                Thread.Sleep(100);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(CardRig).Assembly.Location), "iccard.exe");
            card = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{dir}/card\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ready", card.StandardOutput.ReadLine());
            Environment.CurrentDirectory = dir;
            ReadICcard.bIsHalt = true;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            foreach (Process p in new[] { card, socat })
            {
                p.Kill();
                p.WaitForExit();
            }
            Directory.Delete(dir, true);
        }
    }

    public class CardReaderTests
    {
        // Mixed GB text: two-byte characters land across the 100/200-byte pieces of WriteData/ReadData.
        const string Text = "持卡人：张三 (No. 0012345), 住址：北京市海淀区中关村大街27号 院3-1201室；备注：Card issued 2010-09-25，有效。";

        /// <summary>Runs a call, closing (and recording the text of) each message box it shows.</summary>
        static List<string> Dialogs(Action call)
        {
            List<string> seen = new List<string>();
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 })
            {
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        seen.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.Close();
                    }
                };
                t.Start();
                call();
            }
            return seen;
        }

        [Fact]
        public void L4_ReadICcard_FormatWriteReadHalt()
        {
            using (new CardRig())
            {
                string text = Text + Text + Text;
                Assert.True(ReadICcard.FormatICcard(2));
                Assert.True(ReadICcard.WriteData(2, text));
                Assert.Equal(text, ReadICcard.ReadData(2).TrimEnd('\0'));
                // WriteDataAdd with 127 to 252 characters: the first 126 in slot 0, the rest in slot 1.
                string add = string.Concat(Enumerable.Repeat("Card 0012345, issued 2010-09-25; ", 6));
                Assert.True((bool)typeof(ReadICcard).GetMethod("WriteDataAdd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ReadICcard(), new object[] { 2, add }));
                string read = ReadICcard.ReadData(2);
                Assert.Equal(add.Substring(0, 126), read.Substring(0, 126));
                Assert.Equal(add.Substring(126), read.Substring(222, add.Length - 126));
                Assert.True(ReadICcard.HaltCard(2));
                Assert.False(ReadICcard.HaltCard(2));
                // A halted card keeps silent.
                Assert.Equal("", ReadICcard.ReadData(2));
            }
        }

        [Fact]
        public void L4_ReadICcard_GA_WriteRead()
        {
            using (new CardRig())
            {
                string text = Text + Text;
                Assert.True(ReadICcard.GA_FormatICcard(2));
                Assert.Equal(-1, ReadICcard.GA_WriteData(2, new string('x', 401)));
                Assert.Equal(1, ReadICcard.GA_WriteData(2, text));
                string read = ReadICcard.GA_ReadData(2);
                Assert.Equal(text.Substring(0, 111), read.Substring(0, 111));
                Assert.Equal(text + " ", read.Replace("\0", ""));
            }
        }

        [Fact]
        public void L4_ReadICcard_DeleteFile()
        {
            using (new CardRig())
            {
                Assert.True(ReadICcard.FormatICcard(2));
                Assert.True(ReadICcard.GA_FormatICcard(2));
                Assert.True(ReadICcard.WriteData(2, Text));
                Assert.True(ReadICcard.DeleteFile(2));
                Assert.Equal("", ReadICcard.ReadData(2));
                Assert.Equal("", ReadICcard.GA_ReadData(2));
            }
        }

        [Fact]
        public void L4_ReadICcard_ReadWriteData()
        {
            using (new CardRig())
            {
                Assert.True(ReadICcard.FormatICcard(2));
                // No place tag: the card number, and the data written back as it was.
                Assert.True(ReadICcard.WriteData(2, "<kahao>0013</kahao>"));
                Assert.Equal("0013", ReadICcard.ReadWriteData(2, "<x>3</x>"));
                Assert.StartsWith("<kahao>0013</kahao>\0", ReadICcard.ReadData(2));
                // No end tag yet: no card number, and no exception.
                Assert.True(ReadICcard.WriteData(2, "<changsuo>场所B"));
                Assert.Equal("", ReadICcard.ReadWriteData(2, "<x>2</x>"));
                Assert.True(ReadICcard.WriteData(2, "<changsuo>场所A</changsuo><kahao>0012</kahao>"));
                Assert.Equal("0012", ReadICcard.ReadWriteData(2, "<x>1</x>"));
                Assert.StartsWith("<changsuo>场所A</changsuo><kahao>0012</kahao><x>1</x>\0", ReadICcard.ReadData(2));
            }
        }

        [Fact]
        public void L4_ReadICcard_AuthenticationFails()
        {
            using (new CardRig())
            {
                // A new card has no application key yet; a formatted one no longer takes the
                // transport key; InitICcard puts it back.
                bool ok = true;
                Assert.Equal(new[] { "卡没有进行初始化或非法卡:63CE" }, Dialogs(() => ok = ReadICcard.WriteData(2, Text)));
                Assert.False(ok);
                Assert.True(ReadICcard.FormatICcard(2));
                Assert.Equal(new[] { "已经做过初始化或非法卡。" }, Dialogs(() => ok = ReadICcard.FormatICcard(2)));
                Assert.False(ok);
                Assert.True(ReadICcard.InitICcard(2));
                Assert.True(ReadICcard.FormatICcard(2));
                Assert.True(ReadICcard.WriteData(2, Text));
            }
        }

        [Fact]
        public void L5_SmartCardReader_ResetAndTransmitOnEachSlot()
        {
            string dir = TestEnv.StandInDir();
            try
            {
                for (int slot = 1; slot <= 3; slot++)
                {
                    Directory.CreateDirectory(dir + "/smartcard/" + slot);
                    File.WriteAllText(dir + "/smartcard/" + slot + "/atr", "3B 02 14 5" + slot);
                    File.WriteAllBytes(dir + "/smartcard/" + slot + "/0015", new byte[] { 0x10, 0x20, 0x30, (byte)slot });
                }
                string atr, resp;
                for (int slot = 1; slot <= 3; slot++)
                {
                    Assert.True(SmartCardReader.SmartCardSelect(slot));
                    Assert.True(SmartCardReader.SmartCardReset(out atr));
                    Assert.Equal("3B02145" + slot, atr);
                    Assert.True(SmartCardReader.SmartCardTransmit("00A40000020015", out resp));
                    Assert.Equal("9000", resp);
                    Assert.True(SmartCardReader.SmartCardTransmit("00B0000004", out resp));
                    Assert.Equal("1020300" + slot + "9000", resp);
                }
                Directory.Delete(dir + "/smartcard/2", true);
                Assert.True(SmartCardReader.SmartCardSelect(2));
                Assert.False(SmartCardReader.SmartCardReset(out atr));
                Assert.False(SmartCardReader.SmartCardSelect(4));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void L7_TagID_RoundTripAndWrongLength()
        {
            string key = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(key, new byte[] { 0x5A, 0x11, 0xC3, 0x07, 0x9E, 0x42, 0x18, 0xB6 });
                Assert.True(TagID.InitKeyLib(key));
                string id = "0123456789ABCDEF012345";
                byte[] epc = TagID.ConvertIDToData(id);
                Assert.Equal(12, epc.Length);
                Assert.NotEqual(id.Substring(0, 4), BitConverter.ToString(epc, 0, 2).Replace("-", ""));
                Assert.Equal(id, TagID.ConvertDataToID(epc));
                Assert.Null(TagID.ConvertIDToData("0123456789ABCDEF01234"));
                Assert.Equal("", TagID.ConvertDataToID(new byte[11]));
            }
            finally
            {
                File.Delete(key);
            }
        }
    }
}
