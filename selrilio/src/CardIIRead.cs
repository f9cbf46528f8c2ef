/*
 * Defines the layout and buffers of a borderless 320×240 form for reading identity cards, with one
 * tab for first-generation cards and one for second-generation cards. InitializeComponent builds
 * every control, wires its events to handlers elsewhere in the class, and sets up a 115200-baud
 * serial port whose DataReceived event feeds those handlers. The byte and char buffers below are
 * allocated lazily and shared by whatever code receives data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Net.Sockets;

namespace selrilio
{
public partial class CardIIRead : Form
{
    /// <summary>
    /// Both serial ports are created with this container, so disposing it closes them with the
    /// form.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private MainMenu mainMenu1;
    private TabControl tabControl1;
    private TabPage tabPage1;
    private TabPage tabPage2;
    private Button button1;
    private Button button2;
    private Button button3;
    private Button button4;
    private Button button5;
    private Button button6;
    private Button button7;
    private Button button8;
    private Button button9;
    private Button button10;
    private Button button11;
    private Button button12;
    private Button button13;
    private Button button14;
    private Button button15;
    private Button button16;
    private Button button17;
    private Button button18;
    private Button button19;
    private Button button20;
    private Button btn_ocr;
    private CheckBox chkbox_Calibrate;
    private Button tb_clear;
    private Label label1;
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label5;
    private Label label6;
    private Label label7;
    private Label label8;
    private Label label9;
    private Label label10;
    private PictureBox pictureBox1;
    private PictureBox pictureBox2;
    private PictureBox pictureBox3;
    private TextBox tb_name;
    private TextBox tb_idno;
    private TextBox tb_2name;
    private TextBox tb_2sex;
    private TextBox tb_2nation;
    private TextBox tb_2birthday;
    private TextBox tb_2address;
    private TextBox tb_2idno;
    private TextBox tb_2validate;
    private TextBox tb_2police;
    private TextBox tb_2newaddr;
    private Button btn_prtcard;
    private Button btn_OneChk;
    private Button btn_OneExactChk;
    private CheckBox checkBox1;
    private Label lbl_state;
    /// <summary>
    /// Ticks every 500 ms through timer1_Tick.
    /// </summary>
    private System.Windows.Forms.Timer timer1;
    /// <summary>
    /// Has a 1000 ms interval, but no Tick handler is attached here.
    /// </summary>
    private System.Windows.Forms.Timer timer2;
    private SerialPort serialPort1;
    private ComboBox cb_businesscode;
    private Button chkresultprt;
    private Panel panel1;

    /// <summary>
    /// Disposes the container's members first, then lets the base Form release its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Layout is suspended until every control is added. The ten digit buttons and the X button all
    /// share button11_Click. panel1 fills the whole client area and is added to Controls first, so
    /// it sits in front of the tabs.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        mainMenu1 = new MainMenu();
        button16 = new Button();
        tabControl1 = new TabControl();
        tabPage1 = new TabPage();
        btn_ocr = new Button();
        chkbox_Calibrate = new CheckBox();
        button13 = new Button();
        button14 = new Button();
        button15 = new Button();
        tb_clear = new Button();
        button12 = new Button();
        button11 = new Button();
        button10 = new Button();
        button9 = new Button();
        button8 = new Button();
        button7 = new Button();
        button6 = new Button();
        button5 = new Button();
        button4 = new Button();
        button3 = new Button();
        button2 = new Button();
        button1 = new Button();
        tb_police = new TextBox();
        label9 = new Label();
        pictureBox2 = new PictureBox();
        tb_name = new TextBox();
        tb_idno = new TextBox();
        label1 = new Label();
        label2 = new Label();
        tabPage2 = new TabPage();
        tb_2address = new TextBox();
        tb_2birthday = new TextBox();
        label8 = new Label();
        label7 = new Label();
        pictureBox1 = new PictureBox();
        tb_2nation = new TextBox();
        tb_2sex = new TextBox();
        tb_2name = new TextBox();
        label3 = new Label();
        tb_2idno = new TextBox();
        label4 = new Label();
        label6 = new Label();
        label5 = new Label();
        tb_2validate = new TextBox();
        tb_2police = new TextBox();
        tb_2newaddr = new TextBox();
        btn_prtcard = new Button();
        btn_OneChk = new Button();
        lbl_state = new Label();
        timer1 = new System.Windows.Forms.Timer();
        checkBox1 = new CheckBox();
        serialPort1 = new SerialPort(components);
        timer2 = new System.Windows.Forms.Timer();
        btn_OneExactChk = new Button();
        cb_businesscode = new ComboBox();
        serialPort2 = new SerialPort(components);
        chkresultprt = new Button();
        panel1 = new Panel();
        label10 = new Label();
        button20 = new Button();
        button19 = new Button();
        button18 = new Button();
        button17 = new Button();
        pictureBox3 = new PictureBox();
        tabControl1.SuspendLayout();
        tabPage1.SuspendLayout();
        tabPage2.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        // button16
        button16.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button16.Location = new Point(294, 2);
        button16.Name = "button16";
        button16.Size = new Size(24, 20);
        button16.TabIndex = 28;
        button16.Text = "×";
        button16.Click += new EventHandler(button16_Click);
        // tabControl1
        tabControl1.Controls.Add(tabPage1);
        tabControl1.Controls.Add(tabPage2);
        tabControl1.Font = new Font("宋体", 12f, FontStyle.Regular);
        tabControl1.Location = new Point(0, -2);
        tabControl1.Name = "tabControl1";
        tabControl1.SelectedIndex = 0;
        tabControl1.Size = new Size(320, 216);
        tabControl1.TabIndex = 33;
        tabControl1.SelectedIndexChanged += new EventHandler(tabControl1_SelectedIndexChanged);
        // tabPage1
        tabPage1.Controls.Add(btn_ocr);
        tabPage1.Controls.Add(chkbox_Calibrate);
        tabPage1.Controls.Add(button13);
        tabPage1.Controls.Add(button14);
        tabPage1.Controls.Add(button15);
        tabPage1.Controls.Add(tb_clear);
        tabPage1.Controls.Add(button12);
        tabPage1.Controls.Add(button11);
        tabPage1.Controls.Add(button10);
        tabPage1.Controls.Add(button9);
        tabPage1.Controls.Add(button8);
        tabPage1.Controls.Add(button7);
        tabPage1.Controls.Add(button6);
        tabPage1.Controls.Add(button5);
        tabPage1.Controls.Add(button4);
        tabPage1.Controls.Add(button3);
        tabPage1.Controls.Add(button2);
        tabPage1.Controls.Add(button1);
        tabPage1.Controls.Add(tb_police);
        tabPage1.Controls.Add(label9);
        tabPage1.Controls.Add(pictureBox2);
        tabPage1.Controls.Add(tb_name);
        tabPage1.Controls.Add(tb_idno);
        tabPage1.Controls.Add(label1);
        tabPage1.Controls.Add(label2);
        tabPage1.Location = new Point(4, 26);
        tabPage1.Name = "tabPage1";
        tabPage1.Size = new Size(312, 186);
        tabPage1.Text = "一代证";
        tabPage1.Click += new EventHandler(tabPage1_Click);
        // btn_ocr
        btn_ocr.Location = new Point(130, 74);
        btn_ocr.Name = "btn_ocr";
        btn_ocr.Size = new Size(64, 22);
        btn_ocr.TabIndex = 192;
        btn_ocr.Text = "OCR识别";
        btn_ocr.Click += new EventHandler(btn_ocr_Click);
        // chkbox_Calibrate
        chkbox_Calibrate.Location = new Point(58, 74);
        chkbox_Calibrate.Name = "chkbox_Calibrate";
        chkbox_Calibrate.Size = new Size(58, 22);
        chkbox_Calibrate.TabIndex = 197;
        chkbox_Calibrate.Text = "校正";
        // button13
        button13.Location = new Point(22, 75);
        button13.Name = "button13";
        button13.Size = new Size(18, 19);
        button13.TabIndex = 187;
        button13.Text = "关";
        button13.Click += new EventHandler(button13_Click_1);
        // button14
        button14.Location = new Point(22, 50);
        button14.Name = "button14";
        button14.Size = new Size(18, 19);
        button14.TabIndex = 186;
        button14.Text = "键";
        button14.Click += new EventHandler(button14_Click_1);
        // button15
        button15.Location = new Point(1, 50);
        button15.Name = "button15";
        button15.Size = new Size(18, 19);
        button15.TabIndex = 185;
        button15.Text = "手";
        button15.Click += new EventHandler(button15_Click_1);
        // tb_clear
        tb_clear.Location = new Point(262, 126);
        tb_clear.Name = "tb_clear";
        tb_clear.Size = new Size(46, 24);
        tb_clear.TabIndex = 95;
        tb_clear.Text = "清除";
        tb_clear.Click += new EventHandler(tb_clear_Click);
        // button12
        button12.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button12.Location = new Point(269, 153);
        button12.Name = "button12";
        button12.Size = new Size(39, 32);
        button12.TabIndex = 90;
        button12.Text = "<-";
        button12.Click += new EventHandler(button12_Click_2);
        // button11
        button11.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button11.Location = new Point(245, 153);
        button11.Name = "button11";
        button11.Size = new Size(24, 32);
        button11.TabIndex = 89;
        button11.Text = "X";
        button11.Click += new EventHandler(button11_Click);
        // button10
        button10.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button10.Location = new Point(221, 153);
        button10.Name = "button10";
        button10.Size = new Size(24, 32);
        button10.TabIndex = 88;
        button10.Text = "0";
        button10.Click += new EventHandler(button11_Click);
        // button9
        button9.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button9.Location = new Point(197, 153);
        button9.Name = "button9";
        button9.Size = new Size(24, 32);
        button9.TabIndex = 87;
        button9.Text = "9";
        button9.Click += new EventHandler(button11_Click);
        // button8
        button8.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button8.Location = new Point(173, 153);
        button8.Name = "button8";
        button8.Size = new Size(24, 32);
        button8.TabIndex = 86;
        button8.Text = "8";
        button8.Click += new EventHandler(button11_Click);
        // button7
        button7.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button7.Location = new Point(149, 153);
        button7.Name = "button7";
        button7.Size = new Size(24, 32);
        button7.TabIndex = 85;
        button7.Text = "7";
        button7.Click += new EventHandler(button11_Click);
        // button6
        button6.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button6.Location = new Point(125, 153);
        button6.Name = "button6";
        button6.Size = new Size(24, 32);
        button6.TabIndex = 84;
        button6.Text = "6";
        button6.Click += new EventHandler(button11_Click);
        // button5
        button5.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button5.Location = new Point(101, 153);
        button5.Name = "button5";
        button5.Size = new Size(24, 32);
        button5.TabIndex = 83;
        button5.Text = "5";
        button5.Click += new EventHandler(button11_Click);
        // button4
        button4.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button4.Location = new Point(77, 153);
        button4.Name = "button4";
        button4.Size = new Size(24, 32);
        button4.TabIndex = 82;
        button4.Text = "4";
        button4.Click += new EventHandler(button11_Click);
        // button3
        button3.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button3.Location = new Point(53, 153);
        button3.Name = "button3";
        button3.Size = new Size(24, 32);
        button3.TabIndex = 81;
        button3.Text = "3";
        button3.Click += new EventHandler(button11_Click);
        // button2
        button2.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button2.Location = new Point(29, 153);
        button2.Name = "button2";
        button2.Size = new Size(24, 32);
        button2.TabIndex = 80;
        button2.Text = "2";
        button2.Click += new EventHandler(button11_Click);
        // button1
        button1.Font = new Font("Tahoma", 16f, FontStyle.Regular);
        button1.Location = new Point(5, 153);
        button1.Name = "button1";
        button1.Size = new Size(24, 32);
        button1.TabIndex = 79;
        button1.Text = "1";
        button1.Click += new EventHandler(button11_Click);
        // tb_police
        tb_police.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_police.Location = new Point(41, 0);
        tb_police.Multiline = true;
        tb_police.Name = "tb_police";
        tb_police.ScrollBars = ScrollBars.Both;
        tb_police.Size = new Size(160, 73);
        tb_police.TabIndex = 68;
        // label9
        label9.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        label9.Location = new Point(0, 7);
        label9.Name = "label9";
        label9.Size = new Size(42, 40);
        label9.Text = "签发机关";
        // pictureBox2
        pictureBox2.Location = new Point(202, 0);
        pictureBox2.Name = "pictureBox2";
        pictureBox2.Size = new Size(102, 124);
        pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
        // tb_name
        tb_name.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_name.Location = new Point(41, 97);
        tb_name.Multiline = true;
        tb_name.Name = "tb_name";
        tb_name.Size = new Size(160, 27);
        tb_name.TabIndex = 49;
        tb_name.TextChanged += new EventHandler(tb_police_TextChanged);
        // tb_idno
        tb_idno.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_idno.Location = new Point(41, 125);
        tb_idno.Multiline = true;
        tb_idno.Name = "tb_idno";
        tb_idno.Size = new Size(215, 27);
        tb_idno.TabIndex = 35;
        tb_idno.TextChanged += new EventHandler(tb_police_TextChanged);
        // label1
        label1.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        label1.Location = new Point(-2, 114);
        label1.Name = "label1";
        label1.Size = new Size(42, 37);
        label1.Text = "身份证号";
        // label2
        label2.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        label2.Location = new Point(-1, 95);
        label2.Name = "label2";
        label2.Size = new Size(42, 20);
        label2.Text = "姓名";
        // tabPage2
        tabPage2.Controls.Add(tb_2address);
        tabPage2.Controls.Add(tb_2birthday);
        tabPage2.Controls.Add(label8);
        tabPage2.Controls.Add(label7);
        tabPage2.Controls.Add(pictureBox1);
        tabPage2.Controls.Add(tb_2nation);
        tabPage2.Controls.Add(tb_2sex);
        tabPage2.Controls.Add(tb_2name);
        tabPage2.Controls.Add(label3);
        tabPage2.Controls.Add(tb_2idno);
        tabPage2.Controls.Add(label4);
        tabPage2.Controls.Add(label6);
        tabPage2.Controls.Add(label5);
        tabPage2.Controls.Add(tb_2validate);
        tabPage2.Controls.Add(tb_2police);
        tabPage2.Controls.Add(tb_2newaddr);
        tabPage2.Controls.Add(btn_prtcard);
        tabPage2.Location = new Point(4, 26);
        tabPage2.Name = "tabPage2";
        tabPage2.Size = new Size(312, 186);
        tabPage2.Text = "二代证";
        // tb_2address
        tb_2address.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2address.Location = new Point(41, 112);
        tb_2address.Multiline = true;
        tb_2address.Name = "tb_2address";
        tb_2address.ScrollBars = ScrollBars.Both;
        tb_2address.Size = new Size(160, 48);
        tb_2address.TabIndex = 66;
        // tb_2birthday
        tb_2birthday.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2birthday.Location = new Point(41, 84);
        tb_2birthday.Multiline = true;
        tb_2birthday.Name = "tb_2birthday";
        tb_2birthday.Size = new Size(160, 27);
        tb_2birthday.TabIndex = 69;
        // label8
        label8.Font = new Font("宋体", 12f, FontStyle.Regular);
        label8.Location = new Point(-2, 81);
        label8.Name = "label8";
        label8.Size = new Size(42, 36);
        label8.Text = "出生日期";
        // label7
        label7.Font = new Font("宋体", 12f, FontStyle.Regular);
        label7.Location = new Point(-2, 123);
        label7.Name = "label7";
        label7.Size = new Size(42, 19);
        label7.Text = "详址";
        // pictureBox1
        pictureBox1.Location = new Point(203, 0);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new Size(102, 130);
        pictureBox1.Click += new EventHandler(pictureBox1_Click);
        // tb_2nation
        tb_2nation.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2nation.Location = new Point(41, 56);
        tb_2nation.Multiline = true;
        tb_2nation.Name = "tb_2nation";
        tb_2nation.Size = new Size(160, 27);
        tb_2nation.TabIndex = 60;
        // tb_2sex
        tb_2sex.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2sex.Location = new Point(41, 28);
        tb_2sex.Multiline = true;
        tb_2sex.Name = "tb_2sex";
        tb_2sex.Size = new Size(160, 27);
        tb_2sex.TabIndex = 57;
        // tb_2name
        tb_2name.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2name.Location = new Point(41, 0);
        tb_2name.Multiline = true;
        tb_2name.Name = "tb_2name";
        tb_2name.Size = new Size(160, 27);
        tb_2name.TabIndex = 53;
        tb_2name.TextChanged += new EventHandler(tb_name_TextChanged_1);
        // label3
        label3.Font = new Font("宋体", 12f, FontStyle.Regular);
        label3.Location = new Point(-1, 5);
        label3.Name = "label3";
        label3.Size = new Size(42, 19);
        label3.Text = "姓名";
        // tb_2idno
        tb_2idno.Font = new Font("Tahoma", 14f, FontStyle.Regular);
        tb_2idno.Location = new Point(41, 161);
        tb_2idno.Multiline = true;
        tb_2idno.Name = "tb_2idno";
        tb_2idno.Size = new Size(268, 26);
        tb_2idno.TabIndex = 52;
        tb_2idno.TextChanged += new EventHandler(tb_2idno_TextChanged);
        // label4
        label4.Font = new Font("宋体", 12f, FontStyle.Regular);
        label4.Location = new Point(-2, 148);
        label4.Name = "label4";
        label4.Size = new Size(43, 36);
        label4.Text = "身份证号";
        // label6
        label6.Font = new Font("宋体", 12f, FontStyle.Regular);
        label6.Location = new Point(-2, 60);
        label6.Name = "label6";
        label6.Size = new Size(42, 19);
        label6.Text = "民族";
        // label5
        label5.Font = new Font("宋体", 12f, FontStyle.Regular);
        label5.Location = new Point(0, 32);
        label5.Name = "label5";
        label5.Size = new Size(42, 19);
        label5.Text = "性别";
        label5.ParentChanged += new EventHandler(label5_ParentChanged);
        // tb_2validate
        tb_2validate.Location = new Point(12, 109);
        tb_2validate.Name = "tb_2validate";
        tb_2validate.Size = new Size(100, 23);
        tb_2validate.TabIndex = 88;
        tb_2validate.Text = "textBox1";
        tb_2validate.Visible = false;
        // tb_2police
        tb_2police.Location = new Point(12, 18);
        tb_2police.Name = "tb_2police";
        tb_2police.Size = new Size(100, 23);
        tb_2police.TabIndex = 87;
        tb_2police.Text = "tb_2police";
        tb_2police.Visible = false;
        // tb_2newaddr
        tb_2newaddr.Location = new Point(3, 70);
        tb_2newaddr.Name = "tb_2newaddr";
        tb_2newaddr.Size = new Size(100, 23);
        tb_2newaddr.TabIndex = 90;
        tb_2newaddr.Text = "textBox1";
        tb_2newaddr.Visible = false;
        // btn_prtcard
        btn_prtcard.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        btn_prtcard.Location = new Point(217, 133);
        btn_prtcard.Name = "btn_prtcard";
        btn_prtcard.Size = new Size(72, 23);
        btn_prtcard.TabIndex = 77;
        btn_prtcard.Text = "清除";
        btn_prtcard.Visible = false;
        btn_prtcard.Click += new EventHandler(btn_prtcard_Click);
        // btn_OneChk
        btn_OneChk.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        btn_OneChk.Location = new Point(125, 1);
        btn_OneChk.Name = "btn_OneChk";
        btn_OneChk.Size = new Size(48, 21);
        btn_OneChk.TabIndex = 49;
        btn_OneChk.Text = "核查";
        btn_OneChk.Click += new EventHandler(btn_OneChk_Click);
        // lbl_state
        lbl_state.Font = new Font("宋体", 10f, FontStyle.Bold);
        lbl_state.Location = new Point(0, 213);
        lbl_state.Name = "lbl_state";
        lbl_state.Size = new Size(273, 26);
        // timer1
        timer1.Interval = 500;
        timer1.Tick += new EventHandler(timer1_Tick);
        // checkBox1
        checkBox1.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        checkBox1.Location = new Point(174, 2);
        checkBox1.Name = "checkBox1";
        checkBox1.Size = new Size(75, 20);
        checkBox1.TabIndex = 52;
        checkBox1.Text = "精确";
        // serialPort1
        serialPort1.BaudRate = 115200;
        serialPort1.DataReceived += new SerialDataReceivedEventHandler(serialPort1_DataReceived);
        // timer2
        timer2.Interval = 1000;
        // btn_OneExactChk
        btn_OneExactChk.Font = new Font("Tahoma", 12f, FontStyle.Regular);
        btn_OneExactChk.Location = new Point(230, 1);
        btn_OneExactChk.Name = "btn_OneExactChk";
        btn_OneExactChk.Size = new Size(52, 21);
        btn_OneExactChk.TabIndex = 50;
        btn_OneExactChk.Text = "精确";
        btn_OneExactChk.Visible = false;
        btn_OneExactChk.Click += new EventHandler(btn_OneExactChk_Click);
        // cb_businesscode
        cb_businesscode.Items.Add("单笔反馈");
        cb_businesscode.Items.Add("银行帐户");
        cb_businesscode.Items.Add("信贷征信");
        cb_businesscode.Items.Add("支付结算");
        cb_businesscode.Items.Add("反洗钱");
        cb_businesscode.Items.Add("其他业务");
        cb_businesscode.Location = new Point(236, 1);
        cb_businesscode.Name = "cb_businesscode";
        cb_businesscode.Size = new Size(53, 23);
        cb_businesscode.TabIndex = 54;
        cb_businesscode.SelectedIndexChanged += new EventHandler(cb_businesscode_SelectedIndexChanged);
        // serialPort2
        serialPort2.BaudRate = 115200;
        serialPort2.PortName = "COM3";
        // chkresultprt
        chkresultprt.Font = new Font("Tahoma", 8f, FontStyle.Regular);
        chkresultprt.Location = new Point(272, 214);
        chkresultprt.Name = "chkresultprt";
        chkresultprt.Size = new Size(41, 16);
        chkresultprt.TabIndex = 78;
        chkresultprt.Text = "打印";
        chkresultprt.Click += new EventHandler(chkresultprt_Click);
        // panel1
        panel1.Controls.Add(label10);
        panel1.Controls.Add(button20);
        panel1.Controls.Add(button19);
        panel1.Controls.Add(button18);
        panel1.Controls.Add(button17);
        panel1.Controls.Add(pictureBox3);
        panel1.Location = new Point(0, 0);
        panel1.Name = "panel1";
        panel1.Size = new Size(320, 240);
        // label10
        label10.Location = new Point(40, 70);
        label10.Name = "label10";
        label10.Size = new Size(258, 144);
        label10.Text = "label10";
        label10.Visible = false;
        label10.ParentChanged += new EventHandler(label10_ParentChanged);
        // button20
        button20.Font = new Font("Tahoma", 8f, FontStyle.Bold);
        button20.Location = new Point(173, 28);
        button20.Name = "button20";
        button20.Size = new Size(32, 20);
        button20.TabIndex = 8;
        button20.Text = "打印";
        button20.Visible = false;
        button20.Click += new EventHandler(button20_Click);
        // button19
        button19.Font = new Font("Tahoma", 8f, FontStyle.Bold);
        button19.Location = new Point(4, 50);
        button19.Name = "button19";
        button19.Size = new Size(32, 20);
        button19.TabIndex = 7;
        button19.Text = "清除";
        button19.Visible = false;
        button19.Click += new EventHandler(button19_Click);
        // button18
        button18.Font = new Font("Tahoma", 8f, FontStyle.Bold);
        button18.Location = new Point(173, 3);
        button18.Name = "button18";
        button18.Size = new Size(32, 20);
        button18.TabIndex = 3;
        button18.Text = "核查";
        button18.Visible = false;
        button18.Click += new EventHandler(button18_Click);
        // button17
        button17.Font = new Font("Tahoma", 8f, FontStyle.Bold);
        button17.Location = new Point(3, 102);
        button17.Name = "button17";
        button17.Size = new Size(32, 25);
        button17.TabIndex = 1;
        button17.Text = "关闭";
        button17.Visible = false;
        button17.Click += new EventHandler(button17_Click);
        // pictureBox3
        pictureBox3.Location = new Point(0, 0);
        pictureBox3.Name = "pictureBox3";
        pictureBox3.Size = new Size(320, 240);
        pictureBox3.Paint += new PaintEventHandler(pictureBox3_Paint);
        pictureBox3.MouseUp += new MouseEventHandler(pictureBox3_MouseUp);
        // CardIIRead
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoScroll = true;
        ClientSize = new Size(320, 240);
        ControlBox = false;
        Controls.Add(panel1);
        Controls.Add(chkresultprt);
        Controls.Add(cb_businesscode);
        Controls.Add(btn_OneChk);
        Controls.Add(checkBox1);
        Controls.Add(btn_OneExactChk);
        Controls.Add(lbl_state);
        Controls.Add(button16);
        Controls.Add(tabControl1);
        FormBorderStyle = FormBorderStyle.None;
        Name = "CardIIRead";
        Text = "NetChk";
        Load += new EventHandler(Form4_Load);
        Closed += new EventHandler(Form4_Closed);
        tabControl1.ResumeLayout(false);
        tabPage1.ResumeLayout(false);
        tabPage2.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    private byte[] _socketgettmp_bytes;
    /// <summary>
    /// The getter allocates 10240 bytes on first read. Setting it to null makes the next read
    /// allocate a new buffer.
    /// </summary>
    public byte[] socketgettmp_bytes
    {
        get
        {
            if (_socketgettmp_bytes == null)
            {
                _socketgettmp_bytes = new byte[10240];
            }
            return _socketgettmp_bytes;
        }
        set
        {
            _socketgettmp_bytes = value;
        }
    }
    private byte[] _socketget_bytes;
    /// <summary>
    /// This 604800-byte receive buffer is created the same lazy way.
    /// </summary>
    public byte[] socketget_bytes
    {
        get
        {
            if (_socketget_bytes == null)
            {
                _socketget_bytes = new byte[604800];
            }
            return _socketget_bytes;
        }
        set
        {
            _socketget_bytes = value;
        }
    }
    private byte[] _head_byte;
    /// <summary>
    /// The 1000-byte buffer is allocated lazily on first read.
    /// </summary>
    public byte[] head_byte
    {
        get
        {
            if (_head_byte == null)
            {
                _head_byte = new byte[1000];
            }
            return _head_byte;
        }
        set
        {
            _head_byte = value;
        }
    }
    /// <summary>
    /// The photo bytes of the last check reply, read by OneExactChkResult.
    /// </summary>
    public byte[] image_byte;
    private char[] _imagetmp_byte;
    /// <summary>
    /// This buffer is private and holds chars, not bytes. It allocates 204800 chars on first read.
    /// </summary>
    private char[] imagetmp_byte
    {
        get
        {
            if (_imagetmp_byte == null)
            {
                _imagetmp_byte = new char[204800];
            }
            return _imagetmp_byte;
        }
        set
        {
            _imagetmp_byte = value;
        }
    }
}
}
