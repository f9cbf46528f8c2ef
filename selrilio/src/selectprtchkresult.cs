using System;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 选择打印内容: prtchktype 1 check result, 2 certificate, 3 card copy, 0 cancelled.
    /// </summary>
    public partial class selectprtchkresult : Form
    {
        public int prtchktype = 0;

        public selectprtchkresult()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, EventArgs e)
        {
            prtchktype = (int)((Button)sender).Tag;
            this.Close();
        }
    }
}
