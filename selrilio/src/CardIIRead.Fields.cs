/*
 * Partial Windows CE form that keeps the state for reading ID cards: connection and print
 * settings, result strings, and buffers that allocate themselves on first use. Public getters and
 * setters read or write one of two sets of text boxes, depending on which tab of tabControl1 is
 * selected. Index 0 uses the first-tab fields, and any other index uses the tb_2 fields. Closing
 * through button16 clears openthread, closes serialPort1 and stops both timers before the form
 * closes. Switching tabs starts or stops timer1 when a reader port is set.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO.Ports;
using IxteLix.CommonUtils;
using System.Data.SqlServerCe;
using System.Net;
using System.Net.Sockets;
using Microsoft.WindowsCE.Forms;
using CommonInterface;

namespace selrilio
{
    public partial class CardIIRead : System.Windows.Forms.Form
    {
        System.Net.IPAddress myIP = System.Net.IPAddress.Parse("127.0.0.1");

        private int socketget_len = 604800;
        /// <summary>
        /// Eagerly allocated backing store for imagebase64_byte. If null is assigned, the property
        /// getter replaces it with a new buffer of the same size.
        /// </summary>
        private char[] _imagebase64_byte = new char[204800];

        /// <summary>
        /// Starts true and is set to false in button16_Click before the form closes.
        /// </summary>
        bool openthread = true;
        bool openthread_net = true;
        int localreadcardtimeout = 20;
        string httpproxyparam = "";
        string prtserverip = "";

        TcpClient client;
        CardChkResult chkresultdlg;
        Bitmap doublebuffpic;
        System.Threading.Thread _thread;
        System.Threading.Thread _thread_net;
        UInt32 readerled = 0;
        int readtimeout = 0;
        int serialreader = 0;
        int localexecchk = 0;
        int httpuseproxy = 0;
        int prtserverport = 9080;
        int remote_serverport = 0;
        int scanviable = 0;
        string remote_serverip = "";
        string remote_chkusername = "";
        string remote_chkpassword = "";
        string localserialport = "";
        string interfaceconstr = "";
        string localsamid = "";
        string myPolice = "";
        public string myinterface = "";
        Font drawFont1 = new Font("宋体", 12f, FontStyle.Bold);
        Brush brush1 = new SolidBrush(Color.Red);

        public byte[] samidbuff = new byte[100];
        public byte[] samidlen = new byte[1];

        /// <summary>
        /// On each get, a null backing field is swapped for a new zeroed 204800-char array, so
        /// callers never get null. Assigning null drops the old buffer and a fresh one is made on
        /// the next read.
        /// </summary>
        private char[] imagebase64_byte
        {
            get
            {
                if (_imagebase64_byte == null)
                {
                    _imagebase64_byte = new char[204800];
                }
                return _imagebase64_byte;
            }
            set
            {
                _imagebase64_byte = value;
            }
        }

        /// <summary>
        /// Lazy 2048-byte buffer that follows the same pattern: the first read, or a read after
        /// null was assigned, allocates it.
        /// </summary>
        private byte[] idcardbuff
        {
            get
            {
                if (_idcardbuff == null)
                {
                    _idcardbuff = new byte[2048];
                }
                return _idcardbuff;
            }
            set
            {
                _idcardbuff = value;
            }
        }
        /// <summary>
        /// The length is held in a one-element UInt16 array, so it can be updated in place through
        /// the array reference. The getter creates that array on demand.
        /// </summary>
        private UInt16[] idcardlen
        {
            get

            {
                if (_idcardlen == null)
                {
                    _idcardlen = new UInt16[1];
                }
                return _idcardlen;
            }
            set
            {
                _idcardlen = value;


            }
        }
        /// <summary>
        /// A second 2048-byte buffer with its own storage, separate from idcardbuff, built lazily
        /// in the same way.
        /// </summary>
        private byte[] tmpidcardbuff
        {
            get
            {
                if (_tmpidcardbuff == null)
                {
                    _tmpidcardbuff = new byte[2048];
                }
                return _tmpidcardbuff;
            }
            set
            {
                _tmpidcardbuff = value;
            }
        }

        /// <summary>
        /// Holds the length for tmpidcardbuff in a one-element array, allocated on first access
        /// like idcardlen.
        /// </summary>
        private UInt16[] tmpidcardlen
        {
            get

            {
                if (_tmpidcardlen == null)
                {
                    _tmpidcardlen = new UInt16[1];
                }
                return _tmpidcardlen;
            }
            set
            {
                _tmpidcardlen = value;


            }
        }

        string chkresult_chkstr = "";
        string chkresult_police = "";
        string chkresult_name = "";
        string chkresult_idno = "";
        string chkresult_chkpic = "";
        string chkresult_no = "";

        string chkresult_userno = "";
        string chkresult_username = "";

        string prt_2idno = "";
        string prt_2name = "";
        string prt_2nation = "";
        string prt_2address = "";
        string prt_2sex = "";
        string prt_2birthday = "";
        string prt_2police = "";
        string prt_2validate = "";
        string prt_2newaddr = "";

        string G_sMessage = "";
        string G_sUpMseeage = "";



        /// <summary>
        /// InitializeComponent has to run before anything reads the controls. The assignment that
        /// follows goes through the idcardlen getter, which allocates the array and leaves the
        /// recorded length at zero.
        /// </summary>
        public CardIIRead()
        {

            InitializeComponent();
            idcardlen[0] = 0;
        }
        /// <summary>
        /// On tab 0 this returns 3 only when chkbox_Calibrate and btn_ocr are both visible and
        /// pictureBox2 holds an image. If any of the three fails, it returns 1. Any other tab
        /// returns 2. For example, tab 0 with a hidden btn_ocr gives 1.
        /// </summary>
        public int getcardtype()
        {
            if (tabControl1.SelectedIndex == 0)
            {
                if (this.chkbox_Calibrate.Visible && this.btn_ocr.Visible && this.pictureBox2.Image != null)
                {
                    return 3;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 2;

            }

        }
        /// <summary>
        /// Tab index 0 reads tb_police. Every other index reads tb_2police.
        /// </summary>
        public string getpolice()

        {
            if (tabControl1.SelectedIndex == 0)
            {
                return this.tb_police.Text;
            }
            else
            {
                return this.tb_2police.Text;

            }

        }

        /// <summary>
        /// Tab 0 has no nation field, so a single space is returned instead of an empty string.
        /// getaddress and getvalidate behave the same way.
        /// </summary>
        public string getnation()

        {

            if (tabControl1.SelectedIndex == 0)
            {
                return " ";
            }
            else
            {
                return this.tb_2nation.Text;

            }

        }
        public string getaddress()
        {
            if (tabControl1.SelectedIndex == 0)
            {
                return " ";
            }
            else
            {
                return this.tb_2address.Text;

            }




        }
        public string getvalidate()
        {

            if (tabControl1.SelectedIndex == 0)
            {
                return " ";
            }
            else
            {
                return this.tb_2validate.Text;

            }

        }
        /// <summary>
        /// Reads tb_name on tab 0 and tb_2name on every other tab.
        /// </summary>
        public string getcardname()
        {
            if (tabControl1.SelectedIndex == 0)
            {
                return this.tb_name.Text;
            }
            else
            {
                return this.tb_2name.Text;

            }

        }
        public string getcardno()

        {

            if (tabControl1.SelectedIndex == 0)
            {
                return this.tb_idno.Text;
            }
            else
            {
                return this.tb_2idno.Text;

            }

        }

        /// <summary>
        /// Writes to the same text box that getcardname would read for the tab currently selected.
        /// </summary>
        public void setcardname(string myname)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                this.tb_name.Text = myname;
            }
            else
            {
                this.tb_2name.Text = myname;
            }
        }
        /// <summary>
        /// Mirrors getcardno: tab 0 writes tb_idno, and every other tab writes tb_2idno.
        /// </summary>
        public void setcardno(string myidno)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                this.tb_idno.Text = myidno;
            }
            else
            {
                this.tb_2idno.Text = myidno;

            }


        }
        private void button1_Click(object sender, EventArgs e)
        {


        }

        private void button2_Click(object sender, EventArgs e)
        {

        }
        private void button13_Click(object sender, EventArgs e)
        {

        }

        private void button12_Click(object sender, EventArgs e)
        {



        }
        private void button14_Click(object sender, EventArgs e)
        {

        }

        private void label1_ParentChanged(object sender, EventArgs e)
        {

        }

        private void label5_ParentChanged(object sender, EventArgs e)
        {

        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        private void tb_name_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void tb_2idno_TextChanged(object sender, EventArgs e)
        {

        }

        private void cb_businesscode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The order is: clear the flag, release the serial port, stop timer1 and timer2, then
        /// close the form. This way nothing in this handler is left running once the form is gone.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)
        {
            openthread = false;
            serialPort1.Close();
            timer1.Enabled = false;
            timer2.Enabled = false;
            this.Close();

        }
        /// <summary>
        /// A garbage collection is forced on every tab switch. timer1 is changed only when
        /// Globals.gl_readerport is not 255: it is stopped on tab 0 and started on any other tab.
        /// lbl_state is cleared in both cases.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.GC.Collect();
            if (tabControl1.SelectedIndex == 0)
            {
                if (Globals.gl_readerport != 255)
                {
                    timer1.Enabled = false;
                }
                this.lbl_state.Text = "";
            }
            else
            {
                // Called only when switching to a tab other than index 0, before timer1 may be
                // started.
                CommonUtils.HideSip();

                if (Globals.gl_readerport != 255)
                {
                    timer1.Enabled = true;
                }


                this.lbl_state.Text = "";



            }
        }
    }
}
