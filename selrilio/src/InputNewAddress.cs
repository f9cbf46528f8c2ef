using System;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 输入新地址: shows the card's address for editing; OK keeps the text in
    /// Globals.gl_NewAddress and sets execrtn.
    /// </summary>
    public partial class InputNewAddress : Form
    {
        public bool execrtn = false;

        public InputNewAddress()
        {
            InitializeComponent();
        }

        public void SetNewAddr(string addr)
        {
            tb_newaddr.Text = addr;
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            Globals.gl_NewAddress = tb_newaddr.Text;
            execrtn = true;
            this.Close();
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            execrtn = false;
            this.Close();
        }
    }
}
