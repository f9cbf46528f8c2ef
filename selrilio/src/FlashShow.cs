using System;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 启动画面: shown while the program starts (and updates), with one line of status text.
    /// </summary>
    public partial class FlashShow : Form
    {
        public FlashShow()
        {
            InitializeComponent();
        }

        public void SetText(string text)
        {
            lbl_text.Text = text;
        }
    }
}
