using System;
using System.Drawing;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 提示窗口: a small borderless window with one line of text, shown during a check.
    /// The caller's UI thread sleeps right after Show() and sethint, before Mono has painted the
    /// window, so the text is drawn at once when the window shows and when the text changes.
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
            painthint();
        }

        public override void Refresh()
        {
            base.Refresh();
            painthint();
        }

        private void painthint()
        {
            if (!Visible)
                return;
            Application.DoEvents();
            using (Graphics g = lbl_hint.CreateGraphics())
            {
                g.Clear(lbl_hint.BackColor);
                TextRenderer.DrawText(g, lbl_hint.Text, lbl_hint.Font, lbl_hint.ClientRectangle, lbl_hint.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }
    }
}
