using System;
using System.Windows.Forms;

namespace selrilio
{
    /// <summary>
    /// 选择业务类型: a choice sets Globals.gl_BusinessCode (1-5, the business code list's index)
    /// and gl_WindowResult 1; cancel sets gl_WindowResult 0.
    /// </summary>
    public partial class SelectBusinessType : Form
    {
        public SelectBusinessType()
        {
            InitializeComponent();
            Globals.gl_WindowResult = 0;
        }

        private void button_Click(object sender, EventArgs e)
        {
            int code = (int)((Button)sender).Tag;
            if (code > 0)
            {
                Globals.gl_BusinessCode = code;
                Globals.gl_WindowResult = 1;
            }
            else
            {
                Globals.gl_WindowResult = 0;
            }
            this.Close();
        }
    }
}
