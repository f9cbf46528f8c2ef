namespace selrilio
{
    partial class QueryParamInput
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox tb_name;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tb_querytime;
        private System.Windows.Forms.TextBox tb_sequenceno;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tb_idno;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tb_usercode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox ckb_sequenceno;
        private System.Windows.Forms.CheckBox ckb_querytime;
        private System.Windows.Forms.CheckBox ckb_name;
        private System.Windows.Forms.CheckBox ckb_idno;
        private System.Windows.Forms.CheckBox ckb_usercode;
        private System.Windows.Forms.CheckBox ckb_05;
        private System.Windows.Forms.CheckBox ckb_04;
        private System.Windows.Forms.CheckBox ckb_03;
        private System.Windows.Forms.CheckBox ckb_02;
        private System.Windows.Forms.CheckBox ckb_01;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tb_querytime_end;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btn_readcard;
        private System.Windows.Forms.DateTimePicker dtp_BeginChkDate;
        private System.Windows.Forms.DateTimePicker dtp_EndChkDate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tb_name = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tb_querytime = new System.Windows.Forms.TextBox();
            this.tb_sequenceno = new System.Windows.Forms.TextBox();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.btn_ok = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_idno = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tb_usercode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ckb_sequenceno = new System.Windows.Forms.CheckBox();
            this.ckb_querytime = new System.Windows.Forms.CheckBox();
            this.ckb_name = new System.Windows.Forms.CheckBox();
            this.ckb_idno = new System.Windows.Forms.CheckBox();
            this.ckb_usercode = new System.Windows.Forms.CheckBox();
            this.ckb_05 = new System.Windows.Forms.CheckBox();
            this.ckb_04 = new System.Windows.Forms.CheckBox();
            this.ckb_03 = new System.Windows.Forms.CheckBox();
            this.ckb_02 = new System.Windows.Forms.CheckBox();
            this.ckb_01 = new System.Windows.Forms.CheckBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tb_querytime_end = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btn_readcard = new System.Windows.Forms.Button();
            this.dtp_BeginChkDate = new System.Windows.Forms.DateTimePicker();
            this.dtp_EndChkDate = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // tb_name
            // 
            this.tb_name.Location = new System.Drawing.Point(98, 126);
            this.tb_name.Name = "tb_name";
            this.tb_name.Size = new System.Drawing.Size(168, 23);
            this.tb_name.TabIndex = 15;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(34, 129);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 16);
            this.label3.Text = "姓名";
            // 
            // tb_querytime
            // 
            this.tb_querytime.Location = new System.Drawing.Point(98, 68);
            this.tb_querytime.Name = "tb_querytime";
            this.tb_querytime.Size = new System.Drawing.Size(168, 23);
            this.tb_querytime.TabIndex = 14;
            this.tb_querytime.Visible = false;
            // 
            // tb_sequenceno
            // 
            this.tb_sequenceno.Location = new System.Drawing.Point(98, 39);
            this.tb_sequenceno.Name = "tb_sequenceno";
            this.tb_sequenceno.Size = new System.Drawing.Size(168, 23);
            this.tb_sequenceno.TabIndex = 13;
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new System.Drawing.Point(122, 7);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(55, 22);
            this.btn_cancel.TabIndex = 11;
            this.btn_cancel.Text = "取消";
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_ok.Location = new System.Drawing.Point(44, 7);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(55, 22);
            this.btn_ok.TabIndex = 12;
            this.btn_ok.Text = "确定";
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(34, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 20);
            this.label2.Text = "读卡";
            this.label2.ParentChanged += new System.EventHandler(this.label2_ParentChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(34, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 16);
            this.label1.Text = "顺序号";
            // 
            // tb_idno
            // 
            this.tb_idno.Location = new System.Drawing.Point(98, 155);
            this.tb_idno.Name = "tb_idno";
            this.tb_idno.Size = new System.Drawing.Size(168, 23);
            this.tb_idno.TabIndex = 20;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(34, 158);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 16);
            this.label4.Text = "身份证号";
            // 
            // tb_usercode
            // 
            this.tb_usercode.Location = new System.Drawing.Point(98, 184);
            this.tb_usercode.Name = "tb_usercode";
            this.tb_usercode.Size = new System.Drawing.Size(168, 23);
            this.tb_usercode.TabIndex = 23;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(34, 179);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 32);
            this.label5.Text = "用户编号";
            // 
            // ckb_sequenceno
            // 
            this.ckb_sequenceno.Location = new System.Drawing.Point(267, 33);
            this.ckb_sequenceno.Name = "ckb_sequenceno";
            this.ckb_sequenceno.Size = new System.Drawing.Size(44, 20);
            this.ckb_sequenceno.TabIndex = 25;
            this.ckb_sequenceno.Text = "或";
            this.ckb_sequenceno.Visible = false;
            // 
            // ckb_querytime
            // 
            this.ckb_querytime.Location = new System.Drawing.Point(267, 55);
            this.ckb_querytime.Name = "ckb_querytime";
            this.ckb_querytime.Size = new System.Drawing.Size(44, 20);
            this.ckb_querytime.TabIndex = 26;
            this.ckb_querytime.Text = "或";
            // 
            // ckb_name
            // 
            this.ckb_name.Location = new System.Drawing.Point(267, 114);
            this.ckb_name.Name = "ckb_name";
            this.ckb_name.Size = new System.Drawing.Size(44, 20);
            this.ckb_name.TabIndex = 27;
            this.ckb_name.Text = "或";
            // 
            // ckb_idno
            // 
            this.ckb_idno.Location = new System.Drawing.Point(267, 142);
            this.ckb_idno.Name = "ckb_idno";
            this.ckb_idno.Size = new System.Drawing.Size(44, 20);
            this.ckb_idno.TabIndex = 28;
            this.ckb_idno.Text = "或";
            // 
            // ckb_usercode
            // 
            this.ckb_usercode.Location = new System.Drawing.Point(267, 172);
            this.ckb_usercode.Name = "ckb_usercode";
            this.ckb_usercode.Size = new System.Drawing.Size(44, 20);
            this.ckb_usercode.TabIndex = 29;
            this.ckb_usercode.Text = "或";
            // 
            // ckb_05
            // 
            this.ckb_05.Location = new System.Drawing.Point(8, 184);
            this.ckb_05.Name = "ckb_05";
            this.ckb_05.Size = new System.Drawing.Size(24, 20);
            this.ckb_05.TabIndex = 34;
            // 
            // ckb_04
            // 
            this.ckb_04.Location = new System.Drawing.Point(8, 158);
            this.ckb_04.Name = "ckb_04";
            this.ckb_04.Size = new System.Drawing.Size(24, 20);
            this.ckb_04.TabIndex = 33;
            // 
            // ckb_03
            // 
            this.ckb_03.Location = new System.Drawing.Point(8, 129);
            this.ckb_03.Name = "ckb_03";
            this.ckb_03.Size = new System.Drawing.Size(24, 20);
            this.ckb_03.TabIndex = 32;
            // 
            // ckb_02
            // 
            this.ckb_02.Location = new System.Drawing.Point(8, 71);
            this.ckb_02.Name = "ckb_02";
            this.ckb_02.Size = new System.Drawing.Size(24, 20);
            this.ckb_02.TabIndex = 31;
            // 
            // ckb_01
            // 
            this.ckb_01.Location = new System.Drawing.Point(8, 42);
            this.ckb_01.Name = "ckb_01";
            this.ckb_01.Size = new System.Drawing.Size(24, 20);
            this.ckb_01.TabIndex = 30;
            this.ckb_01.CheckStateChanged += new System.EventHandler(this.ckb_01_CheckStateChanged);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(280, 7);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(20, 21);
            this.button5.TabIndex = 187;
            this.button5.Text = "关";
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(254, 7);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(20, 21);
            this.button4.TabIndex = 186;
            this.button4.Text = "键";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(227, 7);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(20, 21);
            this.button3.TabIndex = 185;
            this.button3.Text = "手";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(72, 71);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 17);
            this.label6.Text = "起";
            this.label6.ParentChanged += new System.EventHandler(this.label6_ParentChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(72, 100);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 17);
            this.label7.Text = "止";
            // 
            // tb_querytime_end
            // 
            this.tb_querytime_end.Location = new System.Drawing.Point(98, 97);
            this.tb_querytime_end.Name = "tb_querytime_end";
            this.tb_querytime_end.Size = new System.Drawing.Size(168, 23);
            this.tb_querytime_end.TabIndex = 196;
            this.tb_querytime_end.Visible = false;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(34, 99);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(38, 21);
            this.label8.Text = "日期";
            // 
            // btn_readcard
            // 
            this.btn_readcard.Location = new System.Drawing.Point(69, 185);
            this.btn_readcard.Name = "btn_readcard";
            this.btn_readcard.Size = new System.Drawing.Size(27, 20);
            this.btn_readcard.TabIndex = 203;
            this.btn_readcard.Text = "读";
            this.btn_readcard.Click += new System.EventHandler(this.btn_readcard_Click);
            // 
            // dtp_BeginChkDate
            // 
            this.dtp_BeginChkDate.Location = new System.Drawing.Point(98, 68);
            this.dtp_BeginChkDate.Name = "dtp_BeginChkDate";
            this.dtp_BeginChkDate.Size = new System.Drawing.Size(168, 24);
            this.dtp_BeginChkDate.TabIndex = 212;
            this.dtp_BeginChkDate.Value = new System.DateTime(2007, 5, 17, 12, 18, 0, 0);
            // 
            // dtp_EndChkDate
            // 
            this.dtp_EndChkDate.Location = new System.Drawing.Point(98, 97);
            this.dtp_EndChkDate.Name = "dtp_EndChkDate";
            this.dtp_EndChkDate.Size = new System.Drawing.Size(168, 24);
            this.dtp_EndChkDate.TabIndex = 213;
            this.dtp_EndChkDate.Value = new System.DateTime(2007, 5, 17, 12, 18, 0, 0);
            this.dtp_EndChkDate.ValueChanged += new System.EventHandler(this.dateTimePicker2_ValueChanged);
            // 
            // QueryParamInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.ControlBox = false;
            this.Controls.Add(this.dtp_EndChkDate);
            this.Controls.Add(this.dtp_BeginChkDate);
            this.Controls.Add(this.btn_readcard);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tb_querytime_end);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.ckb_05);
            this.Controls.Add(this.ckb_04);
            this.Controls.Add(this.ckb_03);
            this.Controls.Add(this.ckb_02);
            this.Controls.Add(this.ckb_01);
            this.Controls.Add(this.ckb_usercode);
            this.Controls.Add(this.ckb_idno);
            this.Controls.Add(this.ckb_name);
            this.Controls.Add(this.ckb_querytime);
            this.Controls.Add(this.ckb_sequenceno);
            this.Controls.Add(this.tb_usercode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tb_idno);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tb_name);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tb_querytime);
            this.Controls.Add(this.tb_sequenceno);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QueryParamInput";
            this.Text = "QueryParamInput";
            this.Load += new System.EventHandler(this.QueryParamInput_Load);
            this.ResumeLayout(false);

        }
    }
}
