using System;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 提示窗口: a small borderless window with one line of text, shown during a check.
    /// </summary>
    public partial class MessageHint : Form
    {
        public MessageHint()
        {
            InitializeComponent();
        }

        public void sethint(string hint)
        {
            lbl_hint.Text = hint;
        }
    }
}
