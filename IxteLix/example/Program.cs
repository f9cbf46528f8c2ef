using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IxteLix.CommonUtils;
using IxteLix.Controls;
using IxteLix.Reader;

namespace IxteLixExample
{
    /// <summary>
    /// Example of the IxteLix library: a BButton reads the ID card on the reader and shows its
    /// fields and photo, with a beep.
    /// </summary>
    public class ReadCardForm : Form
    {
        private BButton btnRead = new BButton();
        private Label lblInfo = new Label();
        private PictureBox picPhoto = new PictureBox();
        private string photoFile = Path.Combine(Path.GetTempPath(), "ixtelix-example.bmp");

        public ReadCardForm()
        {
            Text = "IxteLix 示例";
            ClientSize = new Size(320, 200);
            btnRead.Caption = "读卡";
            btnRead.SetBounds(10, 10, 100, 40);
            btnRead.Click += delegate { ReadCard(); };
            lblInfo.SetBounds(10, 60, 190, 130);
            picPhoto.SetBounds(210, 60, 102, 126);
            Controls.AddRange(new Control[] { btnRead, lblInfo, picPhoto });
            Load += delegate { ReadCard(); };
        }

        private void ReadCard()
        {
            IDCardReader.IDCardInfo info = new IDCardReader.IDCardInfo();
            if (!IDCardReader.ReadCardInfo(photoFile, ref info))
            {
                lblInfo.Text = "没有卡";
                Console.WriteLine(lblInfo.Text);
                return;
            }
            Beep.BeepOne();
            lblInfo.Text = info.Name + "  " + info.Sex + "  " + info.Nation + "\n" + info.Birthday + "\n" + info.CardNo
                + "\n" + info.Address + "\n" + info.Police + "\n" + info.ValidStartDate + "-" + info.ValidEndDate;
            Console.WriteLine(lblInfo.Text);
            if (picPhoto.Image != null)
                picPhoto.Image.Dispose();
            using (Bitmap photo = new Bitmap(photoFile))
                picPhoto.Image = new Bitmap(photo);
        }

        [STAThread]
        static void Main()
        {
            if (!IDCardReader.OpenReader(1))
            {
                Console.WriteLine("读卡器打不开");
                return;
            }
            Application.Run(new ReadCardForm());
            IDCardReader.CloseReader();
        }
    }
}
