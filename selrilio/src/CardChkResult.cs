/*
 * Shows the result of an ID card check: the card's chip data (photo, address, sex, nation,
 * validity, issuing authority) next to the check feedback (a base64 photo, the result text, a
 * serial number and operator details). Callers fill the form through the Set* methods. Printing
 * draws a sheet onto a template JPEG that sits beside the executable, taking card fields from
 * myform4 and other values from Globals and CommonInterface.CommInterface. The sheet then goes to
 * a local printer, a TCP print server or a serial printer. btn_print_Click picks the route from
 * Globals.prtserverip; when no image route matches, it sends a text print string from myform4 and
 * reads back an XML-style Result reply. The hidden checkBox1 chooses between the check-result
 * layout and the card-only layout, both when drawing the sheet and when choosing the print string.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Reflection;
using IxteLix.CommonUtils;


namespace selrilio
{
    /// <summary>
    /// Borderless 320×240 form with no control box. In the UI, the only way to leave it is
    /// button16, which hides the form rather than closing it.
    /// </summary>
    public class CardChkResult : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this field, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;
        private Label label8;
        /// <summary>
        /// Displays the check feedback photo. It is filled only by SetChkPic, and the printing code
        /// does not read it.
        /// </summary>
        private PictureBox pictureBox1;
        private Label label3;
        private Label label4;
        /// <summary>
        /// The result text. SetChkResult replaces it, SetChkPic can append an error note,
        /// btn_print_Click clears it before a text print, and the card-only print layouts draw it.
        /// </summary>
        private Label lbl_state;
        /// <summary>
        /// The close button. btn_print_Click disables it while a print request runs and enables it
        /// again on the paths that return normally.
        /// </summary>
        private Button button16;
        /// <summary>
        /// Hidden at design time. It is disabled after a local print or after a TCP print the
        /// server acknowledges, and nothing in this class enables it again.
        /// </summary>
        private Button btn_print;
        /// <summary>
        /// Checked and hidden at design time, and no code in this class changes it. Checked selects
        /// the check-result print layout and print string 3; unchecked selects the card-only
        /// variants.
        /// </summary>
        private CheckBox checkBox1;
        /// <summary>
        /// Displays the chip photo. SetCardPic loads it from a file and ClearCardPic empties it.
        /// </summary>
        private PictureBox pictureBox2;
        private Label label1;
        /// <summary>
        /// Anchored on three sides and 1288 pixels tall, so it stretches with the form and needs
        /// AutoScroll to be fully reachable. The print code reads the address from
        /// myform4.getaddress(), not from this label.
        /// </summary>
        private Label lbl_2address;
        private Label lbl_2validate;
        private Label label2;
        /// <summary>
        /// Issuing authority read from the chip. It is printed on the card-only layouts and on the
        /// card type 2 layout.
        /// </summary>
        private Label lbl_2Police;
        /// <summary>
        /// Issuing authority returned by the check. It is printed on the check-result layouts at
        /// 200,643 or 207,313.
        /// </summary>
        private Label lbl_ChkPolice;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label lbl_2sex;
        private Label lbl_2nation;
        private Label label11;
        private Label label12;
        private Label label9;
        /// <summary>
        /// Check serial number. It is shown on screen only and is not drawn by printidchkpic.
        /// </summary>
        private Label lbno;
        private Label label10;
        private Label label13;
        private Label lbuserno;
        private Label lbusername;
        /// <summary>
        /// The card reader form. Every printed card field (name, number, sex source, nation,
        /// address, validity, card type) comes from its getters, and so do the text-print server
        /// address, the port and the print string.
        /// </summary>
        public CardIIRead myform4;
        /// <summary>
        /// Public alias of lbl_state, set in the constructor, so outside code can read or change
        /// the result text directly.
        /// </summary>
        public Label mystate;
        public string mygetstrs = "";
        private int temp1;
        private int temp2;
        private int temp3;
        /// <summary>
        /// Each TCP print route creates a new client in this field before connecting.
        /// </summary>
        public System.Net.Sockets.TcpClient client;

        /// <summary>
        /// Base Form.Dispose also disposes the child controls in Controls. The images held by the
        /// picture boxes are not released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Several captions start at a negative x and are clipped on the left edge. lbl_state
        /// (259×305 from 60,198) overlaps the sex, nation, validity, serial and operator labels.
        /// Those labels are added to Controls before it, and an earlier Add puts a control higher
        /// in the z-order, so they stay visible. Reordering the Add calls would hide them behind
        /// lbl_state. The tall labels reach past the 240-pixel client height, and AutoScroll lets
        /// the user scroll down to them.
        /// </summary>
        private void InitializeComponent()
        {
            this.label8 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lbl_state = new System.Windows.Forms.Label();
            this.button16 = new System.Windows.Forms.Button();
            this.btn_print = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_2address = new System.Windows.Forms.Label();
            this.lbl_2validate = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbl_2Police = new System.Windows.Forms.Label();
            this.lbl_ChkPolice = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lbl_2sex = new System.Windows.Forms.Label();
            this.lbl_2nation = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lbno = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lbuserno = new System.Windows.Forms.Label();
            this.lbusername = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label8.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label8.Location = new System.Drawing.Point(167, 1);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(150, 15);
            this.label8.Text = "核查信息";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(207, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 130);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label3.Location = new System.Drawing.Point(1, 162);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 15);
            this.label3.Text = "地址：";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label4.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label4.Location = new System.Drawing.Point(-5, 233);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 15);
            this.label4.Text = "有效期：";
            // 
            // lbl_state
            // 
            this.lbl_state.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_state.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_state.Location = new System.Drawing.Point(60, 198);
            this.lbl_state.Name = "lbl_state";
            this.lbl_state.Size = new System.Drawing.Size(259, 305);
            this.lbl_state.Text = "公民身份证号码和姓名一致且存在照片";
            // 
            // button16
            // 
            this.button16.Location = new System.Drawing.Point(132, 129);
            this.button16.Name = "button16";
            this.button16.Size = new System.Drawing.Size(54, 30);
            this.button16.TabIndex = 92;
            this.button16.Text = "关闭";
            this.button16.Click += new System.EventHandler(this.button16_Click);
            // 
            // btn_print
            // 
            this.btn_print.Location = new System.Drawing.Point(135, 32);
            this.btn_print.Name = "btn_print";
            this.btn_print.Size = new System.Drawing.Size(49, 32);
            this.btn_print.TabIndex = 98;
            this.btn_print.Text = "打印";
            this.btn_print.Visible = false;
            this.btn_print.Click += new System.EventHandler(this.btn_print_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(133, 74);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(19, 21);
            this.checkBox1.TabIndex = 104;
            this.checkBox1.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(4, 31);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(104, 128);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(151, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 50);
            this.label1.Text = "打印核查结果";
            this.label1.Visible = false;
            // 
            // lbl_2address
            // 
            this.lbl_2address.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbl_2address.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbl_2address.ForeColor = System.Drawing.Color.Black;
            this.lbl_2address.Location = new System.Drawing.Point(55, 162);
            this.lbl_2address.Name = "lbl_2address";
            this.lbl_2address.Size = new System.Drawing.Size(252, 1288);
            this.lbl_2address.Text = "公民身份证号码和姓名一致且存在照片";
            // 
            // lbl_2validate
            // 
            this.lbl_2validate.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_2validate.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lbl_2validate.Location = new System.Drawing.Point(59, 232);
            this.lbl_2validate.Name = "lbl_2validate";
            this.lbl_2validate.Size = new System.Drawing.Size(161, 16);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label2.Location = new System.Drawing.Point(-1, 215);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 15);
            this.label2.Text = "性别：";
            // 
            // lbl_2Police
            // 
            this.lbl_2Police.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_2Police.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lbl_2Police.Location = new System.Drawing.Point(4, 15);
            this.lbl_2Police.Name = "lbl_2Police";
            this.lbl_2Police.Size = new System.Drawing.Size(157, 16);

            this.lbl_2Police.Text = "芯片";
            // 
            // lbl_ChkPolice
            // 
            this.lbl_ChkPolice.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_ChkPolice.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lbl_ChkPolice.Location = new System.Drawing.Point(167, 15);
            this.lbl_ChkPolice.Name = "lbl_ChkPolice";
            this.lbl_ChkPolice.Size = new System.Drawing.Size(153, 16);

            this.lbl_ChkPolice.Text = "核查";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(114, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(19, 94);
            this.label5.Text = "机读照片";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(188, 31);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(19, 106);
            this.label6.Text = "核查反馈照片";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label7.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label7.Location = new System.Drawing.Point(-2, 197);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 15);
            this.label7.Text = "核查结果:";
            // 
            // lbl_2sex
            // 
            this.lbl_2sex.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_2sex.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lbl_2sex.Location = new System.Drawing.Point(59, 215);
            this.lbl_2sex.Name = "lbl_2sex";
            this.lbl_2sex.Size = new System.Drawing.Size(56, 16);
            // 
            // lbl_2nation
            // 
            this.lbl_2nation.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbl_2nation.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lbl_2nation.Location = new System.Drawing.Point(171, 214);
            this.lbl_2nation.Name = "lbl_2nation";
            this.lbl_2nation.Size = new System.Drawing.Size(94, 16);
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label11.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label11.Location = new System.Drawing.Point(121, 215);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(51, 15);
            this.label11.Text = "民族：";
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label12.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label12.Location = new System.Drawing.Point(0, 1);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(150, 15);
            this.label12.Text = "芯片信息";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label9.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label9.Location = new System.Drawing.Point(-1, 272);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(97, 20);
            this.label9.Text = "核查流水号：";
            // 
            // lbno
            // 
            this.lbno.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbno.Location = new System.Drawing.Point(101, 269);
            this.lbno.Name = "lbno";
            this.lbno.Size = new System.Drawing.Size(175, 20);
            this.lbno.Text = "1";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label10.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label10.Location = new System.Drawing.Point(0, 292);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(96, 20);
            this.label10.Text = "核查经办工号:";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label13.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.label13.Location = new System.Drawing.Point(0, 251);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(96, 20);
            this.label13.Text = "经办人姓名:";
            // 
            // lbuserno
            // 
            this.lbuserno.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbuserno.Location = new System.Drawing.Point(100, 291);
            this.lbuserno.Name = "lbuserno";
            this.lbuserno.Size = new System.Drawing.Size(188, 20);
            this.lbuserno.Text = "1";
            // 
            // lbusername
            // 
            this.lbusername.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbusername.Location = new System.Drawing.Point(102, 251);
            this.lbusername.Name = "lbusername";
            this.lbusername.Size = new System.Drawing.Size(188, 20);
            this.lbusername.Text = "1";
            // 
            // CardChkResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.ControlBox = false;
            this.Controls.Add(this.label11);
            this.Controls.Add(this.lbl_2validate);
            this.Controls.Add(this.lbl_2sex);
            this.Controls.Add(this.lbl_2nation);
            this.Controls.Add(this.lbusername);
            this.Controls.Add(this.lbuserno);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lbno);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lbl_state);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.button16);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lbl_ChkPolice);
            this.Controls.Add(this.lbl_2Police);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.btn_print);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lbl_2address);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CardChkResult";
            this.Text = "OneChkResult";
            this.Load += new System.EventHandler(this.OneChkResult_Load);
            this.Closed += new System.EventHandler(this.OneChkResult_Closed);
            this.ResumeLayout(false);

        }

        public CardChkResult()
        {
            // Must run before the alias below. Until InitializeComponent has run, lbl_state is
            // null, and mystate would keep that null.
            InitializeComponent();
            // Exposes the result label so that callers can update it directly.
            mystate = lbl_state;
        }

        /// <summary>
        /// The value is shown and also printed later by printidchkpic, which reads lbl_2Police.Text
        /// at print time rather than keeping its own copy.
        /// </summary>
        public void SetCardPolice(string policestr)
        {
            lbl_2Police.Text = policestr;
        }
        /// <summary>
        /// Printed by printidchkpic only on the checked layouts, which read lbl_ChkPolice.Text when
        /// the sheet is drawn.
        /// </summary>
        public void SetChkPolice(string policestr)
        {
            lbl_ChkPolice.Text = policestr;
        }
        /// <summary>
        /// Display only. The printed sheets never include this serial number.
        /// </summary>
        public void SetChkno(string no)
        {
            lbno.Text=no;
        }
        /// <summary>
        /// Display only. The operator number is not drawn by printidchkpic.
        /// </summary>
        public void SetChkuserno(string no)
        {
            lbuserno.Text = no;
        }
        /// <summary>
        /// Display only. The operator name is not drawn by printidchkpic.
        /// </summary>
        public void SetChkusername(string name)
        {
            lbusername.Text = name;
        }
        /// <summary>
        /// The unchecked print layouts print this text up to its first ';'. The checked layouts
        /// print Globals.gl_chkresult instead, so the on-screen result and the printed one can
        /// differ.
        /// </summary>
        public void SetChkResult(string valuestr)
        {
            lbl_state.Text = valuestr;
        }
        /// <summary>
        /// Display only. The printed sheets work out sex from the ID number instead of using this
        /// text.
        /// </summary>
        public void SetCardSex(string valuestr)
        {
            lbl_2sex.Text = valuestr;
        }
        /// <summary>
        /// A null argument throws a NullReferenceException from Trim. The other setters assign
        /// their argument unchanged.
        /// </summary>
        public void SetCardAddress(string valuestr)
        {
            // The address is trimmed here, and this trimmed text is what gets printed.
            lbl_2address.Text = valuestr.Trim();
        }
        /// <summary>
        /// Display only. Printing uses myform4.getnation() and cuts it at the nation suffix
        /// character.
        /// </summary>
        public void SetCardNation(string valuestr)
        {
            lbl_2nation.Text = valuestr;
        }
        /// <summary>
        /// Shown on screen. Printing formats myform4.getvalidate() separately; lbl_2validate is
        /// only read in the type 2 branch, and that value is then overwritten.
        /// </summary>
        public void SetCardValidate(string valuestr)
        {
            lbl_2validate.Text = valuestr;
        }
        /// <summary>
        /// Disposes the chip photo before clearing the reference, so its bitmap memory is freed at
        /// once.
        /// </summary>
        public void ClearCardPic()
        {
            if (pictureBox2.Image != null)
            {
                pictureBox2.Image.Dispose();
                pictureBox2.Image = null;
            }           
            // Refresh forces an immediate repaint instead of waiting for the next paint message.
            pictureBox2.Refresh();
        }
        /// <summary>
        /// Loads the chip photo from a file into pictureBox2 and releases the image it replaces. A
        /// missing, empty or undecodable file is ignored and the old photo is kept.
        /// </summary>
        public void SetCardPic(string picfile)
        {
            try
            {
                // For a missing file nothing changes, not even a Refresh.
                if (File.Exists(picfile))
                {
                    byte[] tmppicbuf = null;
                    int tmppiclen = 0;
                    try
                    {
                        FileStream fs = new FileStream(picfile, FileMode.Open);
                        // A zero-length file skips decoding and only closes the stream, so the old
                        // photo stays.
                        if (fs.Length > 0)
                        {
                            tmppicbuf = new byte[fs.Length];
                            // The file length is cast to int, so this path assumes the file is
                            // under 2 GB.
                            fs.Read(tmppicbuf, 0, (int)fs.Length);
                            tmppiclen = (int)fs.Length;

                            Stream image_stream = new MemoryStream();
                            image_stream.Write(tmppicbuf, 0, tmppiclen);
                            image_stream.Position = 0;
                            // The bitmap is decoded from an in-memory copy, so the file can be
                            // closed without affecting the image shown.
                            Bitmap img = new Bitmap(image_stream);
                            // The old image is released only after the new bitmap has decoded. A
                            // decode failure jumps to the catch with the previous photo still
                            // assigned.
                            if (pictureBox2.Image != null)
                            {
                                pictureBox2.Image.Dispose();
                                pictureBox2.Image = null;
                            }
                            pictureBox2.Image = img;
                            pictureBox2.Refresh();
                            image_stream.Close();
                        }
                        fs.Close();
                    }
                    catch { }
                   
                }
            }
            catch { }
        }
        /// <summary>
        /// Decodes the verification photo from base64 into pictureBox1. An empty string leaves the
        /// current photo. Bad base64 or image data appends an error note to the result text instead
        /// of throwing.
        /// </summary>
        public void  SetChkPic(string base64string)
        {
            try
            {
                // A null argument throws here. The catch then appends the same error note as for
                // bad data.
                if (base64string.Length > 0)
                {
                    // FromBase64String throws FormatException on invalid base64, and the Bitmap
                    // constructor throws ArgumentException on bytes that are not an image. Both
                    // land in the catch below.
                    byte[] b = Convert.FromBase64String(base64string);
                    Stream ss1 = new MemoryStream();
                    ss1.Write(b, 0, b.Length);
                    ss1.Position = 0;
                    Bitmap img = new Bitmap(ss1);
                    if (pictureBox1.Image != null)
                    {
                        pictureBox1.Image.Dispose();
                        pictureBox1.Image = null;
                    }
                    pictureBox1.Image = img;
                    pictureBox1.Refresh();
                    ss1.Close();
                }
            }
            catch
            {
                // Each failure appends another note. A result like "A;B" then becomes "A;B
                // 核查照片有错误", and the unchecked print layouts, which cut at the first ';', still
                // print only "A".
                lbl_state.Text = lbl_state.Text + " 核查照片有错误";
            }
        }
        private void OneChkResult_Load(object sender, EventArgs e)
        {
           
        }
        /// <summary>
        /// Hides the form instead of closing it, so the same instance and its controls can be
        /// reused for the next result. Shown as a dialog, it ends the dialog too.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
        private void OneChkResult_Closed(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Composes a result sheet on a template bitmap chosen by card type, the checkbox state and
        /// the template files present, then sends it. prttype 0 sends it to the local printer, 1 as
        /// a length-prefixed JPEG over TCP, and 2 to a serial ESC/P or OKI printer. myform4 must be
        /// set before calling.
        /// </summary>
        public void printidchkpic(int prttype, string tmpsvrip, int tmpsvrport)
        {
            // Each layout branch assigns img and g before the send step. The card type 2 branch
            // returns early, before any drawing, when its template file is missing.
            Bitmap img=null;
            Graphics g=null;

            // The card type 3 branches apply only when card1.jpg exists next to the executable.
            // Otherwise type 3 falls through to the generic final branch.
            if (!checkBox1.Checked && myform4.getcardtype() == 3 &&
                File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg"))
            {
                // Holds the decoded card1.jpg. It stays null when that file is empty or cannot be
                // read, and the sheet is then drawn without it.
                Bitmap ss = null;
                byte[] tmppicbuf = null;
                int tmppiclen = 0;

                // This repeats the File.Exists test from the branch condition, so it only fails if
                // the file is removed between the two checks.
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg"))
                {
                    try
                    {
                        FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg", FileMode.Open);
                        if (fs.Length > 0)
                        {
                            tmppicbuf = new byte[fs.Length];
                            fs.Read(tmppicbuf, 0, (int)fs.Length);
                            tmppiclen = (int)fs.Length;

                            Stream image_stream = new MemoryStream();
                            image_stream.Write(tmppicbuf, 0, tmppiclen);
                            image_stream.Position = 0;
                            ss = new Bitmap(image_stream);
                            image_stream.Close();
                        }
                        fs.Close();
                    }
                    catch { }


                    // card1back.jpg must exist; the Bitmap constructor throws if it is missing,
                    // and nothing here catches it.
                    img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "card1back.jpg"));
                    // All later drawing goes onto the template bitmap through this Graphics, in
                    // template pixel coordinates.
                    g = Graphics.FromImage(img);
                    if (ss != null)
                    {
                        ImageAttributes imAtt = new ImageAttributes();
                        imAtt.SetColorKey(Color.White, Color.White);
                        // The photo is scaled to 343 pixels wide with its aspect ratio kept, and
                        // white is keyed out as transparent, so a 100×130 image becomes 343×445.
                        g.DrawImage(ss, new Rectangle(258, 49, 343, 343 * ss.Height / ss.Width), 
                            0, 0, ss.Width, ss.Height, GraphicsUnit.Pixel, imAtt);
                    }
                    // The unchecked layouts print the on-screen result text, while the checked
                    // layouts print Globals.gl_chkresult.
                    string tmpstr = lbl_state.Text;
                    // Only the text before the first ';' of the result is printed. A ';' at
                    // position 0 is not treated as a separator, and the whole string is printed.
                    if (tmpstr.IndexOf(";") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf(";");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                        g.DrawString(tmpstr, new Font("黑体", 11, FontStyle.Regular),
                            new SolidBrush(Color.Black), 261, 522);
                    }
                    else
                    {
                        g.DrawString(tmpstr, new Font("黑体", 11, FontStyle.Regular),
                            new SolidBrush(Color.Black), 261, 522);
                    }
                    
                }
            }
            else if (checkBox1.Checked && myform4.getcardtype() == 3 &&
                File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg"))
            {
                // The same card1.jpg load as in the branch above, but drawn on CARD1CHKNULL.JPG
                // and followed by the check photo, name, number, result and check authority.
                Bitmap ss = null;
                byte[] tmppicbuf = null;
                int tmppiclen = 0;
             
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg"))
                {
                    try
                    {
                        FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg", FileMode.Open);
                        if (fs.Length > 0)
                        {
                            tmppicbuf = new byte[fs.Length];
                            fs.Read(tmppicbuf, 0, (int)fs.Length);
                            tmppiclen = (int)fs.Length;

                            Stream image_stream = new MemoryStream();
                            image_stream.Write(tmppicbuf, 0, tmppiclen);
                            image_stream.Position = 0;
                            ss = new Bitmap(image_stream);
                            image_stream.Close();
                        }
                        fs.Close();
                    }
                    catch { }


                    // CARD1CHKNULL.JPG is opened without an existence check, so the Bitmap
                    // constructor throws if it is absent, and nothing here catches that.
                    img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CARD1CHKNULL.JPG"));
                    g = Graphics.FromImage(img);
                    if (ss != null)
                    {
                        ImageAttributes imAtt = new ImageAttributes();
                        imAtt.SetColorKey(Color.White, Color.White);
                        g.DrawImage(ss, new Rectangle(258, 49, 343, 343 * ss.Height / ss.Width),
                             0, 0, ss.Width, ss.Height, GraphicsUnit.Pixel, imAtt);
                        // The card image is released and cleared so the same variable can take the
                        // check photo next.
                        ss.Dispose();
                        ss = null;
                    }
                    try
                    {
                        // Only the first webimagelen bytes of CommInterface.webimage are decoded.
                        // A length of zero skips the photo, and decode errors are swallowed by the
                        // empty catch.
                        if (CommonInterface.CommInterface.webimagelen > 0)
                        {
                            Stream tmpms = new MemoryStream();
                            tmpms.Write(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen);
                            tmpms.Position = 0;
                            ss = new Bitmap(tmpms);
                            tmpms.Close();
                            // Scaled to 102 pixels wide with integer height. A 100×130 source is
                            // drawn 102×132, because 13260 / 100 truncates to 132.
                            g.DrawImage(ss, new Rectangle(495, 533, 102, 102 * ss.Height / ss.Width), new Rectangle(0, 0, ss.Width, ss.Height), GraphicsUnit.Pixel);
                        }
                    }
                    catch { }

                    g.DrawString(myform4.getcardname(), new Font("宋体", 12, FontStyle.Regular), new SolidBrush(Color.Black), 
                        200, 538);

                    g.DrawString(myform4.getcardno(), new Font("Arial Unicode MS", 13, FontStyle.Regular), new SolidBrush(Color.Black), 
                        200, 573);


                    // Same first-';' rule as the unchecked branch: "A;B" prints "A", while ";A"
                    // prints whole because IndexOf returns 0.
                    string tmpstr = Globals.gl_chkresult;
                    if (tmpstr.IndexOf(";") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf(";");
                        tmpstr = tmpstr.Substring(0, tmpidx);


                        g.DrawString(tmpstr, new Font("宋体", 10, FontStyle.Regular), 
                        new SolidBrush(Color.Black), 200, 608);
                    }
                    else
                    {
                        g.DrawString(Globals.gl_chkresult, new Font("宋体", 10, FontStyle.Regular),
                        new SolidBrush(Color.Black), 200, 608);
                    }

                    g.DrawString(lbl_ChkPolice.Text, new Font("宋体", 10, FontStyle.Regular),
                       new SolidBrush(Color.Black), 200, 643);

                }

            }
            else if (checkBox1.Checked && myform4.getcardtype() == 2)
            {
                // ss here holds the photo read from tmpimg.jpg.
                Bitmap ss = null;
                string tmpaddr="";
                if (lbl_2validate.Text.Length > 2)
                {
                    tmpaddr = lbl_2validate.Text.Substring(0, 2);
                }

                // This overwrites the value taken from lbl_2validate just above, so tmpaddr always
                // holds the trimmed card address.
                tmpaddr = myform4.getaddress().Trim();
                // Addresses starting with either region prefix use the alternate template and
                // shifted coordinates. Every later layout branch repeats this same test on
                // tmpaddr.
                if (tmpaddr.IndexOf("内蒙") == 0 ||
                    tmpaddr.IndexOf("呼和浩特") == 0)
                {
                        if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card2chknull_nmgjh.jpg"))
                        {
                            img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "card2chknull_nmgjh.jpg"));                    
                        }
                        else
                        {
                            // Returning here leaves img and g null; no bitmap has been created yet
                            // on this path, so there is nothing to release.
                            MessageBox.Show("打印模板文件card2chknull_nmgjh不存在，请检查。");
                            return;
                        }
                }
                else
                {
                        if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card2chknull_gdjh.jpg"))
                        {
                            img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "card2chknull_gdjh.jpg"));                    
                       
                        }
                        else
                        {
                            MessageBox.Show("打印模板文件card2chknull_gdjh不存在，请检查。");
                            return;
                        }
                }

                // The region template and the general template share this drawing code, and
                // tmpaddr picks coordinates and fonts at each later step.
                g = Graphics.FromImage(img);
                // Blanks the template's title strip before the corporate title is drawn over it.
                g.FillRectangle(new SolidBrush(Color.White), 61, 2, 648, 25);
                g.FillRectangle(new SolidBrush(Color.White), 61, 2, 648, 25);
                // The title is drawn with its left edge at x=252, not centred on the blanked
                // strip.
                g.DrawString(Globals.gl_PrtCorpTitle, new Font("宋体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 252, 9);
                // The sequence-number caption is printed only when a node server address is
                // configured.
                if (Globals.gl_NodeSvrAddr.Trim().Length > 0)
                {
                    g.DrawString("网点当天顺序号：", new Font("宋体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 522, 9);
                }
                try
                {
                    // On this layout the photo comes from tmpimg.jpg beside the executable, not
                    // from pictureBox2 or the check photo buffer.
                    if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\tmpimg.jpg"))
                    {
                        byte[] tmppicbuf = null;
                        int tmppiclen = 0;
                        try
                        {
                            FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\tmpimg.jpg", FileMode.Open);
                            if (fs.Length > 0)
                            {
                                tmppicbuf = new byte[fs.Length];
                                fs.Read(tmppicbuf, 0, (int)fs.Length);
                                tmppiclen = (int)fs.Length;

                                Stream image_stream = new MemoryStream();
                                image_stream.Write(tmppicbuf, 0, tmppiclen);
                                image_stream.Position = 0;
                                ss = new Bitmap(image_stream);
                                image_stream.Close();
                            }
                            fs.Close();
                        }
                        catch { }
                    }
                }
                catch { }
                // White pixels of the photo become transparent, so the template shows through its
                // white background.
                ImageAttributes imAtt = new ImageAttributes();
                imAtt.SetColorKey(Color.White, Color.White);
                // ss is null if tmpimg.jpg is missing, empty or unreadable: the sheet is printed
                // without the photo.
                if (ss != null)
                    g.DrawImage(ss, new Rectangle(258, 61, 102, 102 * ss.Height / ss.Width), 0, 0, ss.Width, ss.Height, GraphicsUnit.Pixel, imAtt);
                string tmpsex = "";
                string tmpvalstr = "";
                // Derives sex and birth date from the ID number. For 15 characters,
                // the last digit gives sex (even is female) and characters 6 to 11 give a YYMMDD
                // date. For 18 characters, the digit at index 16 gives sex and characters 6 to 13
                // give YYYYMMDD. Any other length leaves both empty, and the Substring calls below
                // then throw.
                if (myform4.getcardno().Length == 15)
                {
                    // The digit's character code is tested; codes for '0' to '9' have the same
                    // even/odd pattern as the digits they stand for.
                    if (myform4.getcardno()[14] % 2 == 0)
                    { tmpsex = "女"; }
                    else
                    { tmpsex = "男"; }
                    // For a 15-character number whose characters 6 to 11 are 800101, tmpvalstr is
                    // "800101". Later the year prints as "80", the month "01" prints as " 1" and
                    // the day "01" prints as " 1".
                    tmpvalstr = myform4.getcardno().Substring(6, 6);

                }
                else if (myform4.getcardno().Length == 18)
                {
                    if (myform4.getcardno()[16] % 2 == 0)
                    { tmpsex = "女"; }
                    else
                    { tmpsex = "男"; }
                    // For an 18-character number whose characters 6 to 13 are 19800101 and whose
                    // index 16 is '3', tmpvalstr is "19800101" and sex is male, because the code
                    // of '3' is odd.
                    tmpvalstr = myform4.getcardno().Substring(6, 8);
                }

                // The name is drawn at the same position on both templates; only the later fields
                // move for the region template.
                g.DrawString(myform4.getcardname(), new Font("黑体", 10, FontStyle.Regular),
                            new SolidBrush(Color.Black), 125, 74);
                string tmpstr = myform4.getnation();
                if (tmpaddr.IndexOf("内蒙") == 0 ||
                    tmpaddr.IndexOf("呼和浩特") == 0)
                {
                    g.DrawString(tmpsex, new Font("宋体", 9, FontStyle.Regular),
                                new SolidBrush(Color.Black), 125, 96);

                    // IndexOf > 0 cuts the text at the suffix, so "汉族" prints as "汉". Text that
                    // lacks the suffix, or starts with it, prints whole.
                    if (tmpstr.IndexOf("族") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf("族");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                        g.DrawString(tmpstr, new Font("宋体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 210, 96);
                    }
                    else
                    {
                        g.DrawString(tmpstr, new Font("宋体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 210, 96);
                    }
                }
                else
                {
                    g.DrawString(tmpsex, new Font("宋体", 9, FontStyle.Regular),
                                     new SolidBrush(Color.Black), 125, 99);
                    if (tmpstr.IndexOf("族") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf("族");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                        g.DrawString(tmpstr, new Font("黑体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 195, 99);
                    }
                    else
                    {
                        g.DrawString(myform4.getnation(), new Font("黑体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 195, 99);
                    }
                }

                // The 15-character date layout is not split by region, so it uses the
                // general-template positions and font on both templates.
                if (myform4.getcardno().Length == 15)
                {

                    g.DrawString(tmpvalstr.Substring(0, 2), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 125, 124);
                    string tmpstr2 = tmpvalstr.Substring(2, 2);
                    // A leading zero in month or day is replaced by a space, so "05" prints as "
                    // 5" and keeps its column position.
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(2, 2), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 175, 124);
                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 175, 124);
                    }

                    tmpstr2 = tmpvalstr.Substring(4, 2);
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(4, 2), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 203, 124);
                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 203, 124);
                    }

                }
                else if (tmpaddr.IndexOf("内蒙") == 0 ||
                    tmpaddr.IndexOf("呼和浩特") == 0)
                {
                    
                    // On the region template the date sits at y=120 in 宋体, with month at x=181 and
                    // day at x=220. The general template uses y=124 and x=175 and 203.
                    g.DrawString(tmpvalstr.Substring(0, 4), new Font("宋体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 125, 120);
                    string tmpstr2 = tmpvalstr.Substring(4, 2);
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(4, 2), new Font("宋体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 181, 120);
                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("宋体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 181, 120);
                    }

                    tmpstr2 = tmpvalstr.Substring(6, 2);
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(6, 2), new Font("宋体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 220, 120);

                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("宋体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 220, 120);
                    }
                }
                else
                {
                    
                    g.DrawString(tmpvalstr.Substring(0, 4), new Font("黑体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 125, 124);
                    string tmpstr2 = tmpvalstr.Substring(4, 2);
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(4, 2), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 175, 124);
                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 175, 124);
                    }

                    tmpstr2 = tmpvalstr.Substring(6, 2);
                    if (tmpstr2.Substring(0, 1) != "0")
                    {
                        g.DrawString(tmpvalstr.Substring(6, 2), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 203, 124);

                    }
                    else
                    {
                        tmpstr2 = " " + tmpstr2.Substring(1, 1);
                        g.DrawString(tmpstr2, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 203, 124);
                    }
                }
                // The region template shifts the ID number 28 pixels right, to x=198.
                if (tmpaddr.IndexOf("内蒙") == 0 ||
                    tmpaddr.IndexOf("呼和浩特") == 0)
                {
                    g.DrawString(myform4.getcardno(), new Font("Arial Unicode MS",10, FontStyle.Regular),
                              new SolidBrush(Color.Black), 198, 209);
                }
                else
                {
                        g.DrawString(myform4.getcardno(), new Font("Arial Unicode MS", 10, FontStyle.Regular),
                              new SolidBrush(Color.Black), 170, 209);
                }
                string tmpaadress = myform4.getaddress();
                string drawaddress = "";
                // This sample string is only measured, never printed. Its width in the drawing
                // font sets the target line width.
                string tmpstdstr="某某市某某区某某街道某";
                int intlen = tmpaadress.Length;
                int tmphpos = 0;
                // The first address line starts at y=150, or y=146 on the region template.
                int tmpvpos = 150;
                int tmpJumpcount = 11;
                if (tmpaddr.IndexOf("内蒙") == 0 ||
                    tmpaddr.IndexOf("呼和浩特") == 0)
                {
                    tmpvpos=146;
                }
               
                int tmpstdwidth = 0;
                SizeF tmpszf = new SizeF();
                tmpszf = g.MeasureString(tmpstdstr, new Font("黑体", 9, FontStyle.Regular));
                tmpstdwidth = (int)tmpszf.Width;
                // Wraps the address into lines roughly as wide as the 11-character template
                // string. Each line starts at 11 characters and grows one character at a time
                // until its measured width is within 2 pixels of the template width or the text
                // runs out. Lines are 14 pixels apart.
                while (intlen > 0)
                {
                    // Text of 11 characters or fewer is drawn as the final line without measuring.
                    if (intlen > 11)
                    {
                        // When each character measures the same, the first 11-character slice
                        // already matches the sample width, so a 30-character address prints as
                        // 11, 11 and 8 characters.
                        tmpJumpcount = 11;

                        while (true)
                        {
                            drawaddress = tmpaadress.Substring(tmphpos, tmpJumpcount);
                            tmpszf = g.MeasureString(drawaddress, new Font("黑体", 9, FontStyle.Regular));

                            if (tmpszf.Width >= (tmpstdwidth-2) && tmpszf.Width <= (tmpstdwidth+2))
                            {
                                break;
                            }
                            else if (tmpszf.Width < tmpstdwidth)
                            {
                                // Growth also stops when the next character would take the whole
                                // remaining text, so the slice never runs past the end of the
                                // address.
                                if (intlen > 11 && (tmpJumpcount + 1) <= intlen)
                                {
                                    tmpJumpcount++;
                                }
                                else
                                {
                                    break;
                                }

                            }
                            else
                            {
                                break;
                            }
                           
                        }
                        // If the last character added pushed the line past the template width plus
                        // 2, that character is moved to the next line.
                        if (tmpszf.Width > (tmpstdwidth+2))
                        {
                            // When even the first 11-character slice is wider than the target plus
                            // 2, the line drops to 10 characters.
                            tmpJumpcount--;
                        }
                       
                        g.DrawString(tmpaadress.Substring(tmphpos, tmpJumpcount), new Font("黑体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 125, tmpvpos);
                        tmphpos += tmpJumpcount;
                        intlen -= tmpJumpcount;
                    }
                    else
                    {
                        g.DrawString(tmpaadress.Substring(tmphpos, intlen), new Font("黑体", 9, FontStyle.Regular),
                        new SolidBrush(Color.Black), 125, tmpvpos);
                        tmphpos += intlen;
                        intlen = 0;
                    }
                    
                    // Address lines advance by 14 pixels whichever branch drew them.
                    tmpvpos = tmpvpos + 14;
                }

                // The chip issuing authority goes at 515,189 on both templates.
                g.DrawString(lbl_2Police.Text, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 515, 189);

                tmpstr = myform4.getvalidate();
                // Validity strings of 17 or more characters get dots inserted from right to left,
                // so earlier inserts do not shift later positions. "2010010120200101" plus one
                // more character becomes "2010.01.01" then the rest, e.g. "2010.01.01-2020.01.01"
                // for a 17-character "20100101-20200101".
                if (tmpstr.Length >= 17)
                {
                    // Inserting at 15 before 13, and 6 before 4, keeps each index pointing into
                    // the original string.
                    tmpstr = tmpstr.Insert(15, ".");
                    tmpstr = tmpstr.Insert(13, ".");
                    tmpstr = tmpstr.Insert(6, ".");
                    tmpstr = tmpstr.Insert(4, ".");

                    g.DrawString(tmpstr, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 515, 215);
                }
                else
                {
                    // IndexOf > 0 requires "长期" after the start. "20100101-长期" gets a dot at 6 and
                    // then at 4, becoming "2010.01.01-长期". Other short strings print unchanged.
                    if (tmpstr.IndexOf("长期") > 0)
                    {
                        tmpstr = tmpstr.Insert(6, ".");
                        tmpstr = tmpstr.Insert(4, ".");
                        g.DrawString(tmpstr, new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 515, 215);
                    }
                    else
                    {
                        g.DrawString(myform4.getvalidate(), new Font("黑体", 9, FontStyle.Regular),
                            new SolidBrush(Color.Black), 515, 215);
                    }
                }

                // Read time and SAM number come from Globals, as last stored there, not from this
                // form.
                g.DrawString("读卡时间：" + Globals.gl_querydatetime, new Font("宋体", 9, FontStyle.Regular),
                    new SolidBrush(Color.Black), 478, 257);
                g.DrawString("SAM序列号：" + Globals.gl_samnumber, new Font("宋体", 9, FontStyle.Regular),
                    new SolidBrush(Color.Black), 65, 257);
            }
            else
            {
                // Reached for card type 1, for card type 3 without card1.jpg, for unchecked card
                // type 2 and for any other type value.
                Bitmap ss = null;
                if (!checkBox1.Checked)
                {
                    // cardnull.jpg and onechkresultmin.JPG are opened without an existence check,
                    // so a missing template throws from the Bitmap constructor.
                    img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "cardnull.jpg"));

                }
                else
                {
                    img = new Bitmap(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "onechkresultmin.JPG"));
                }
                g = Graphics.FromImage(img);

                if (!checkBox1.Checked)
                {
                    // Card type 1, and card type 3 without card1.jpg, use the check photo buffer.
                    // Other unchecked cards use tmpimg.jpg.
                    if (myform4.getcardtype() == 1 || 
                        (myform4.getcardtype() == 3 && !File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\card1.jpg")))
                    {
                        try
                        {
                            if (CommonInterface.CommInterface.webimagelen > 0)
                            {
                                Stream tmpms = new MemoryStream();
                                tmpms.Write(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen);
                                tmpms.Position = 0;
                                ss = new Bitmap(tmpms);
                                tmpms.Close();
                            }
                        }
                        catch { }
                        // Draws the photo from CommInterface.webimage. If that buffer is empty or
                        // fails to decode, ss stays null and the card is printed without it.
                        if (ss != null)
                            g.DrawImage(ss, new Rectangle(474, 82, 102, 102 * ss.Height / ss.Width), new Rectangle(0, 0, ss.Width, ss.Height), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        byte[] tmppicbuf = null;
                        int tmppiclen = 0;

                        try
                        {
                            if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\tmpimg.jpg"))
                            {
                                try
                                {
                                    FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\tmpimg.jpg", FileMode.Open);
                                    if (fs.Length > 0)
                                    {
                                        tmppicbuf = new byte[fs.Length];
                                        fs.Read(tmppicbuf, 0, (int)fs.Length);
                                        tmppiclen = (int)fs.Length;

                                        Stream image_stream = new MemoryStream();
                                        image_stream.Write(tmppicbuf, 0, tmppiclen);
                                        image_stream.Position = 0;
                                        ss = new Bitmap(image_stream);
                                        image_stream.Close();
                                    }
                                    fs.Close();
                                }
                                catch { }
                            }
                        }
                        catch { }
                        // Only the tmpimg.jpg photo has white keyed out; the check photo buffer
                        // image is drawn unchanged.
                        ImageAttributes imAtt = new ImageAttributes();
                        imAtt.SetColorKey(Color.White, Color.White);
                        if (ss != null)
                            g.DrawImage(ss, new Rectangle(474, 82, 102, 102 * ss.Height / ss.Width), 0, 0, ss.Width, ss.Height, GraphicsUnit.Pixel, imAtt);
                    }
                }
                else
                {
                    try
                    {
                        // The checked layout draws the check photo at 521,209. It has no chip
                        // photo.
                        if (CommonInterface.CommInterface.webimagelen > 0)
                        {
                            Stream tmpms = new MemoryStream();
                            tmpms.Write(CommonInterface.CommInterface.webimage, 0, CommonInterface.CommInterface.webimagelen);
                            tmpms.Position = 0;
                            ss = new Bitmap(tmpms);
                            tmpms.Close();
                        }
                    }
                    catch { }
                    if (ss != null)
                        g.DrawImage(ss, new Rectangle(521, 209, 102, 102 * ss.Height / ss.Width), new Rectangle(0, 0, ss.Width, ss.Height), GraphicsUnit.Pixel);
                }
                string tmpsex = "";
                string tmpvalstr = "";
                // The unchecked layout repeats the type 2 derivation of sex and birth date, in 12
                // pt at the cardnull.jpg positions.
                if (!checkBox1.Checked)
                {
                    if (myform4.getcardno().Length == 15)
                    {
                        if (myform4.getcardno()[14] % 2 == 0)
                        { tmpsex = "女"; }
                        else
                        { tmpsex = "男"; }
                        tmpvalstr = myform4.getcardno().Substring(6, 6);
                       
                    }
                    else if (myform4.getcardno().Length == 18)
                    {
                        if (myform4.getcardno()[16] % 2 == 0)
                        { tmpsex = "女"; }
                        else
                        { tmpsex = "男"; }
                        tmpvalstr = myform4.getcardno().Substring(6, 8);
                    }
                   
                    

                    g.DrawString(myform4.getcardname(), new Font("宋体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 327, 84);
                    g.DrawString(tmpsex, new Font("宋体", 12, FontStyle.Regular),
                        new SolidBrush(Color.Black), 328, 110);
                    string tmpstr = myform4.getnation();
                    if (tmpstr.IndexOf("族") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf("族");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                        g.DrawString(tmpstr, new Font("宋体", 12, FontStyle.Regular),
                        new SolidBrush(Color.Black), 398, 110);
                    }
                    else
                    {
                        g.DrawString(myform4.getnation(), new Font("宋体", 12, FontStyle.Regular),
                        new SolidBrush(Color.Black), 398, 110);
                    }

                    // Any length other than 15 takes the four-digit year path here. With an empty
                    // tmpvalstr, the Substring below throws.
                    if (myform4.getcardno().Length == 15)
                    {

                        g.DrawString(tmpvalstr.Substring(0, 2), new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 327, 134);
                        string tmpstr2 = tmpvalstr.Substring(2, 2);
                        if (tmpstr2.Substring(0, 1) != "0")
                        {
                            g.DrawString(tmpvalstr.Substring(2, 2), new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 379, 134);
                        }
                        else
                        {
                            tmpstr2 = " " + tmpstr2.Substring(1, 1);
                            g.DrawString(tmpstr2, new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 379, 134);
                        }

                        tmpstr2 = tmpvalstr.Substring(4, 2);
                        if (tmpstr2.Substring(0, 1) != "0")
                        {
                            g.DrawString(tmpvalstr.Substring(4, 2), new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 411, 134);
                        }
                        else
                        {
                            tmpstr2 = " " + tmpstr2.Substring(1, 1);
                            g.DrawString(tmpstr2, new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 411, 134);
                        }

                    }
                    else
                    {
                        g.DrawString(tmpvalstr.Substring(0, 4), new Font("黑体", 12, FontStyle.Regular),
                            new SolidBrush(Color.Black), 327, 134);
                        string tmpstr2 = tmpvalstr.Substring(4, 2);
                        if (tmpstr2.Substring(0, 1) != "0")
                        {
                            g.DrawString(tmpvalstr.Substring(4, 2), new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 379, 134);
                        }
                        else
                        {
                            tmpstr2 = " " + tmpstr2.Substring(1, 1);
                            g.DrawString(tmpstr2, new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 379, 134);
                        }

                        tmpstr2 = tmpvalstr.Substring(6, 2);
                        if (tmpstr2.Substring(0, 1) != "0")
                        {
                            g.DrawString(tmpvalstr.Substring(6, 2), new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 411, 134);

                        }
                        else
                        {
                            tmpstr2 = " " + tmpstr2.Substring(1, 1);
                            g.DrawString(tmpstr2, new Font("黑体", 12, FontStyle.Regular),
                                new SolidBrush(Color.Black), 411, 134);
                        }
                    }
                }
                else
                {
                    // The checked layout prints only name, number, result and check authority, not
                    // sex, nation, birth date or address.
                    g.DrawString(myform4.getcardname(), new Font("宋体",12, FontStyle.Regular),
                        new SolidBrush(Color.Black), 207, 206);
                }
                if (!checkBox1.Checked)
                {
                    g.DrawString(myform4.getcardno(), new Font("Arial Unicode MS", 13, FontStyle.Regular),
                            new SolidBrush(Color.Black), 376, 226);
                    string tmpaadress = myform4.getaddress();
                    string drawaddress = "";
                    string tmpstdstr="某某市某某区某某街道某";
                    int intlen = tmpaadress.Length;
                    int tmphpos = 0;
                    // tmpvpos starts at 114, but lines are drawn at tmpvpos + 50, so the first
                    // address line lands at y=164, then 178 and 192.
                    int tmpvpos = 114;
                    int tmpJumpcount = 11;
                    int tmpstdwidth = 0;
                    SizeF tmpszf = new SizeF();
                    // The sample width is measured in 宋体 10, the same font the address lines use,
                    // so the target width matches the drawn text.
                    tmpszf = g.MeasureString(tmpstdstr, new Font("宋体", 10, FontStyle.Regular));
                    tmpstdwidth = (int)tmpszf.Width;

                    while (intlen > 0)
                    {
                        if (intlen > 11)
                        {
                            tmpJumpcount = 11;

                            while (true)
                            {
                                drawaddress = tmpaadress.Substring(tmphpos, tmpJumpcount);
                                tmpszf = g.MeasureString(drawaddress, new Font("宋体", 10, FontStyle.Regular));

                                if (tmpszf.Width >= (tmpstdwidth - 2) && tmpszf.Width <= (tmpstdwidth + 2))
                                {
                                    break;
                                }
                                else if (tmpszf.Width < tmpstdwidth )
                                {
                                    if (intlen > 11 && (tmpJumpcount + 1) <=intlen)
                                    {
                                        tmpJumpcount++;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                else
                                {
                                    break;
                                }

                            }
                            if (tmpszf.Width > (tmpstdwidth + 2))
                            {
                                tmpJumpcount--;
                            }
                            g.DrawString(tmpaadress.Substring(tmphpos, tmpJumpcount), new Font("宋体", 10, FontStyle.Regular),
                            new SolidBrush(Color.Black), 327, tmpvpos + 50);
                            tmphpos += tmpJumpcount;
                            intlen -= tmpJumpcount;
                        }
                        else
                        {
                            g.DrawString(tmpaadress.Substring(tmphpos, intlen), new Font("宋体", 10, FontStyle.Regular),
                            new SolidBrush(Color.Black), 327, tmpvpos + 50);
                            tmphpos += intlen;
                            intlen = 0;
                        }

                        tmpvpos = tmpvpos + 14;
                    }
                }
                else
                {
                    g.DrawString(myform4.getcardno(), new Font("Arial Unicode MS", 13, FontStyle.Regular),
                            new SolidBrush(Color.Black), 207, 241);
                }
                if (checkBox1.Checked)
                {
                    // Globals.gl_chkresult is read at print time, so the printed result is
                    // whatever was stored there last.
                    string tmpstr = Globals.gl_chkresult;
                    if (tmpstr.IndexOf(";") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf(";");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                    }
                    g.DrawString(tmpstr, new Font("宋体", 10, FontStyle.Regular), 
                            new SolidBrush(Color.Black), 207, 277);

                }
                if (!checkBox1.Checked)
                {
                    g.DrawString(lbl_2Police.Text, new Font("宋体", 10, FontStyle.Regular),
                            new SolidBrush(Color.Black), 394, 427);


                    string tmpstr = myform4.getvalidate();
                    // There is no "长期" case on this layout. Strings shorter than 17 characters
                    // print exactly as returned.
                    if (tmpstr.Length >= 17)
                    {
                        tmpstr = tmpstr.Insert(15, ".");
                        tmpstr = tmpstr.Insert(13, ".");
                        tmpstr = tmpstr.Insert(6, ".");
                        tmpstr = tmpstr.Insert(4, ".");
                        g.DrawString(tmpstr, new Font("黑体", 11, FontStyle.Regular),
                                new SolidBrush(Color.Black), 394, 453);
                    }
                    else
                    {
                        g.DrawString(myform4.getvalidate(), new Font("黑体", 11, FontStyle.Regular),
                                new SolidBrush(Color.Black), 394, 453);
                    }

                    // lbl_state is read at print time. After btn_print_Click has cleared it, this
                    // line prints an empty result.
                    tmpstr = lbl_state.Text;
                    if (tmpstr.IndexOf(";") > 0)
                    {
                        int tmpidx = tmpstr.IndexOf(";");
                        tmpstr = tmpstr.Substring(0, tmpidx);
                        g.DrawString(tmpstr, new Font("黑体", 11, FontStyle.Regular),
                            new SolidBrush(Color.Black), 261, 522);
                    }
                    else
                    {
                        g.DrawString(lbl_state.Text, new Font("黑体", 11, FontStyle.Regular),
                            new SolidBrush(Color.Black), 261, 522);
                    }
                }
                else
                {
                    // The checked layout puts the check authority at 207,313 under the result.
                    g.DrawString(lbl_ChkPolice.Text, new Font("宋体", 10, FontStyle.Regular),
                        new SolidBrush(Color.Black), 207, 313);
                }

            }

            // Only the local-printer call takes the device context; the other paths save or read
            // img, which the held context would keep locked.
            if (prttype == 0)
            {
                // Prints the whole composed sheet at its native pixel size. The print count and
                // button state change without any result check from the reader call.
                IntPtr dc1 = g.GetHdc();
                IDCardProc.IDCardReader.YAPrintIDCard(dc1, 0, 0, img.Width, img.Height);
                g.ReleaseHdc(dc1);
                SysUtils.UpdatePrtCount(0);
                btn_print.Enabled = false;
                MessageBox.Show("打印数据传输成功。");
            }
            else if (prttype == 1)
            {
                try
                {
                    // The composed sheet is JPEG-encoded in memory at the encoder's default
                    // quality.
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                    img.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    memoryStream.Position = 0;
                    if (memoryStream.Length > 0)
                    {
                        byte[] datatmpbuf = new byte[memoryStream.Length];
                        memoryStream.Read(datatmpbuf, 0, (int)memoryStream.Length);
                        // The byte array is a full copy of the JPEG, so the stream can be closed
                        // before sending.
                        memoryStream.Close();
                        // Strips the first seven characters of the configured address before
                        // parsing the IP, so the value must carry a seven-character prefix such as
                        // "client:" or "server:". btn_print_Click only routes here when one of
                        // those prefixes is present.
                        tmpsvrip = tmpsvrip.Substring(7, tmpsvrip.Length-7);
                        client = new TcpClient();
                        // IPAddress.Parse needs a literal address. A host name throws
                        // FormatException, which the catch reports as a connection error.
                        client.Connect(System.Net.IPAddress.Parse(tmpsvrip), tmpsvrport);
                        int tmpsenddata = datatmpbuf.Length;
                        int tmpsendbegin = 0;
                        // Frame header is the payload length as four bytes, most significant
                        // first. A 70,000-byte JPEG sends 0x00 0x01 0x11 0x70 ahead of the data.
                        byte[] lenbyte = new byte[4];
                        lenbyte[0] = (byte)((tmpsenddata >> 24) & 0xff);
                        lenbyte[1] = (byte)((tmpsenddata >> 16) & 0xff);
                        lenbyte[2] = (byte)((tmpsenddata >> 8) & 0xff);
                        lenbyte[3] = (byte)(tmpsenddata & 0xff);
                        // Send is called once per piece without checking how many bytes it reports
                        // sent.
                        client.Client.Send(lenbyte, 0, 4, System.Net.Sockets.SocketFlags.None);
                        // Sends the image in 10 KB slices with a 100 ms pause after each. A
                        // 25,000-byte image goes out as 10240, 10240 and 4520 bytes, about 300 ms
                        // in all.
                        while (true)
                        {
                            if (tmpsenddata > 10 * 1024)
                            {
                                client.Client.Send(datatmpbuf, tmpsendbegin, 10 * 1024, System.Net.Sockets.SocketFlags.None);
                                tmpsenddata -= 10 * 1024;
                            }
                            else
                            {
                                client.Client.Send(datatmpbuf, tmpsendbegin, tmpsenddata, System.Net.Sockets.SocketFlags.None);
                                tmpsenddata = 0;
                            }
                            Thread.Sleep(100);
                            // The offset always advances by a full slice, even after the last one.
                            // That is harmless only because the loop exits right after the final
                            // short slice.
                            tmpsendbegin += 10 * 1024;
                            if (tmpsenddata <= 0)
                            {
                                break;
                            }
                        }
                        // Success is only reported, and the print count only updated, when the
                        // server sends back the acknowledgement that SysUtils.RecvSocketPrtACK
                        // reads.
                        if (SysUtils.RecvSocketPrtACK(client.Client))
                        {
                            SysUtils.UpdatePrtCount(0);
                            btn_print.Enabled = false;
                            MessageBox.Show("打印数据传输成功。");
                        }
                        else
                        {
                            MessageBox.Show("打印数据传输失败。");
                        }
                    }
                    else
                    {
                        memoryStream.Close();
                    }
                    // Close runs after either an acknowledged or a refused transfer.
                    client.Close();
                }
                catch
                {
                    MessageBox.Show("打印服务器连接错误,请检查。");
                }
            }
            else if (prttype == 2)
            {
                string tmpcomname = null;
                int tmpcombote=0;
                // The serial setting is read as a seven-character prefix, then "port,baud,..."
                // separated by commas, then a printer keyword. For example, a value with
                // "3,9600,esc/p" after the prefix opens COM3 at 9600 baud.
                if (tmpsvrip.IndexOf(",", 0) > 7)
                {
                    int tmpnextidx = tmpsvrip.IndexOf(",", 0);
                    tmpcomname = "COM" + tmpsvrip.Substring(7, tmpnextidx - 7);
                    if (tmpsvrip.IndexOf(",", tmpnextidx+1) > 7)
                    {
                        int tmpnextidx1 = tmpsvrip.IndexOf(",", tmpnextidx + 1);
                        // The baud rate must be plain digits between the first and second comma;
                        // int.Parse throws on anything else, and nothing here catches it.
                        tmpcombote = int.Parse(tmpsvrip.Substring(tmpnextidx + 1, tmpnextidx1 - tmpnextidx - 1));
                        // The keyword is found anywhere after index 0. If neither "esc/p" nor
                        // "oki" is present, nothing is printed and no message is shown.
                        if (tmpsvrip.IndexOf("esc/p", 0) > 0)
                        {
                            // "esc/p" is tested before "oki", so a value containing both prints
                            // through ESC/P.
                            selrilio.SysUtils.esc_p_begin(tmpcomname, tmpcombote);
                            selrilio.SysUtils.esc_p_body(img);
                            selrilio.SysUtils.esc_p_end();
                        }
                        else if (tmpsvrip.IndexOf("oki", 0) > 0)
                        {
                            selrilio.SysUtils.oki_begin(tmpcomname, tmpcombote);
                            selrilio.SysUtils.oki_body(img);
                            selrilio.SysUtils.oki_end();
                        }
                    }
                }

            }

            // Runs for every prttype. A value other than 0, 1 or 2 composes a sheet and sends
            // nothing.
            g.Dispose();
            img.Dispose();
        }
        /// <summary>
        /// Sends the current result to the configured print target. button16 is disabled for the
        /// duration so the form cannot be hidden mid-request.
        /// </summary>
        private void btn_print_Click(object sender, EventArgs e)
        {
            button16.Enabled = false;
            // Routing depends on substrings of Globals.prtserverip. "local" selects the local
            // printer. "client:" or "server:" sends the rendered image over TCP. Anything else
            // sends a text print string to the address and port from myform4.
            if (Globals.prtserverip.IndexOf("local", 0) >= 0)
            {
                // "local" is tested first, so it wins over "client:" or "server:" in the same
                // value.
                printidchkpic(0, null, 0);
                button16.Enabled = true;
                return;
            }
            else if (Globals.prtserverip.IndexOf("client:", 0) >= 0 ||
                Globals.prtserverip.IndexOf("server:", 0) >= 0)
            {
                // The full Globals.prtserverip is passed on; printidchkpic strips its first seven
                // characters before parsing the IP.
                printidchkpic(1, Globals.prtserverip, Globals.prtserverport);
                button16.Enabled = true;
                return;
            }
            string tmpdatatobysend = "";
            // The text route uses the server address and port from myform4, not
            // Globals.prtserverip and Globals.prtserverport.
            string tmpprtsvrip = myform4.getprt_serverip();
            int tmpprtserversvrport = myform4.getprt_serverport();
            // The reply buffer holds 100 KB. The received bytes are copied into it at offset j
            // with no bound check, so the reply must stay below that size.
            byte[] recvdatas = new byte[102400];
            byte[] tmprecvbuf = new byte[10240];
            //Unicode
            Encoding uni = Encoding.Unicode;
            //GB2312
            Encoding gb2312 = Encoding.GetEncoding(936);
            // Selects which print string myform4 builds: 3 when the check result is included, 1
            // for card type 2, and 0 otherwise.
            if (!checkBox1.Checked)
            {
                if (myform4.getcardtype() == 2)
                {
                    tmpdatatobysend = myform4.getprtstr(1);
                }
                else
                {
                    tmpdatatobysend = myform4.getprtstr(0);
                }
            }
            else
            {
                tmpdatatobysend = myform4.getprtstr(3);
            }
            // After this, lbl_state stays empty unless the reply is empty, so a later unchecked
            // image print shows no result text.
            lbl_state.Text = "";
            // Characters with no code page 936 mapping are replaced by the encoding's replacement
            // fallback, '?', during the conversion below.
            byte[] ubytes = uni.GetBytes(tmpdatatobysend);
            // The print server exchanges code page 936 (GB2312) bytes. The request is converted
            // from UTF-16 before sending, and the reply is converted back before it is parsed.
            byte[] gbbyte = Encoding.Convert(uni, gb2312, ubytes);
            client = new TcpClient();
            try
            {
                // Connect with a host string resolves names, unlike the image route, which parses
                // a literal IP.
                client.Connect(tmpprtsvrip, tmpprtserversvrport);
                int tmpsenddata = gbbyte.Length;
                int tmpsendbegin = 0;
                // The text is sent raw, in 10 KB pieces, with no length header and no pause
                // between pieces.
                while (true)
                {
                    if (tmpsenddata > 10 * 1024)
                    {
                        client.Client.Send(gbbyte, tmpsendbegin, 10 * 1024, System.Net.Sockets.SocketFlags.None);
                        tmpsenddata -= 10 * 1024;
                    }
                    else
                    {
                        client.Client.Send(gbbyte, tmpsendbegin, tmpsenddata, System.Net.Sockets.SocketFlags.None);
                        tmpsenddata = 0;
                    }
                    tmpsendbegin += 10 * 1024;
                    if (tmpsenddata <= 0)
                    {
                        break;
                    }
                }
                int recvlen = 0;
                int recvcount;
                int j = 0;
                DateTime dt1 = DateTime.Now;
                long t1 = dt1.Ticks;

                while (true)
                {
                    long tsp2 = DateTime.Now.Ticks;
                    // Ticks are 100 ns units, so 50,000,000 ticks is a five-second overall cap on
                    // waiting for the reply.
                    if ((tsp2 - t1) > (50000000))
                    {
                        break;
                    }

                    // Before any data arrives, the loop polls until data comes or the five-second
                    // cap is reached. Once data has arrived, the first empty poll ends the read,
                    // so the 100 ms sleep after each chunk is the only window for the rest of the
                    // reply.
                    if (client.Client.Available > 0)
                    {
                        try
                        {
                            // Reads whatever is already buffered into a 10 KB scratch array. If
                            // more than 10240 bytes are available at once, this call fails and the
                            // catch ends the loop.
                            recvlen = client.Client.Receive(tmprecvbuf, client.Client.Available, System.Net.Sockets.SocketFlags.None);
                            if (recvlen > 0)
                            {
                                for (int i = 0; i < recvlen; i++)
                                {
                                    recvdatas[j + i] = tmprecvbuf[i];
                                }
                                j += recvlen;
                                System.Threading.Thread.Sleep(100);
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch { break; }
                    }
                    else
                        if (j > 0)
                        {
                            break;
                        }
                }
                client.Close();

                // An empty or timed-out reply is reported in lbl_state rather than in a message
                // box.
                if (j <= 0)
                {
                    lbl_state.Text = "网络打印返回错误。";
                    button16.Enabled = true;
                    return;
                }
                // The reply is copied to an array of exactly j bytes so the conversion sees only
                // received data.
                byte[] recvdata2s = new byte[j];
                for (int i = 0; i < j; i++)
                {
                    recvdata2s[i] = recvdatas[i];
                }

                string tmprecvstr2;
                string tmprecvstr3;
                byte[] recvdata1 = Encoding.Convert(gb2312, uni, recvdata2s);
                tmprecvstr2 = Encoding.Unicode.GetString(recvdata1, 0, recvdata1.Length);
                // The reply must contain "<Result>" after position 0 and a later "</Result>". Only
                // the exact inner text "OK" counts as success. The 8 skips the length of
                // "<Result>".
                recvlen = tmprecvstr2.IndexOf("<Result>");
                // For "x<Result>OK</Result>", recvlen is 1 and endidx is 11, so Substring(9, 2)
                // yields "OK". A reply that starts with "<Result>" gets index 0 and is reported as
                // a feedback error.
                if (recvlen > 0)
                {
                    int endidx = tmprecvstr2.IndexOf("</Result>");
                    if (endidx > recvlen)
                    {
                        tmprecvstr3 = tmprecvstr2.Substring(recvlen + 8, endidx - recvlen - 8);
                        if (tmprecvstr3.Equals("OK"))
                        {
                            MessageBox.Show("网络打印数据传输正常。");
                        }
                        else
                        {
                            MessageBox.Show("网络打印数据传输错误。");
                        }

                    }
                    else
                    {
                        MessageBox.Show("网络打印反馈错误。");
                    }
                }
                else
                {
                    MessageBox.Show("网络打印反馈错误。");
                }
                button16.Enabled = true;
            }
            catch (System.Exception)
            {
                // Reached on connect or send errors, and on any other exception this method throws
                // outside the inner receive catch.
                MessageBox.Show("网络异常,请检查。");
                button16.Enabled = true;
            }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {

        }
    }
}
