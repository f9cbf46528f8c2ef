/*
 * Shows one identity check result in a borderless 320×240 form with two tab pages. The Load
 * handler picks its source from myform4.myinterface. For "1" it cuts fixed GBK byte ranges out of
 * myform4.head_byte, and for "2" it pulls tagged values out of mygetstrs. On both paths, coded
 * fields (sex, both places, schooling, marriage) pass through the hidden label_str and are looked
 * up in the dictionary table over Globals.gl_conn with one reused command, while plain text fields
 * go straight to their boxes. The photo is decoded from myform4.image_byte on either path, and the
 * × button closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using Microsoft.WindowsCE.Forms;

namespace selrilio
{
	/// <summary>
	/// This form shows one identity check result on two tab pages: basic fields and the photo on
	/// the first page, places, schooling, job and addresses on the second. Before Load runs,
	/// myform4 must be set, and for the tagged path mygetstrs must be set too.
	/// </summary>
	public class OneExactChkResult : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button button16;
		private System.Windows.Forms.TextBox tb_2birthday;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox tb_2oldname;
		private System.Windows.Forms.TextBox tb_2sex;
		private System.Windows.Forms.TextBox tb_2inputname;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tb_2idno;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tb_2police;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tb_2address;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tb_2Job;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox tb_2EduLevel;
		private System.Windows.Forms.TextBox tb_2NativePlace;
		private System.Windows.Forms.TextBox tb_2BirthPlace;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox tb_2EngageAddr;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tb_2Marriage;
		private System.Windows.Forms.Label label13;
		/// <summary>
		/// Because this is a CeLabel, any code written here keeps only the text before its first
		/// NUL, and each lookup reads its parameter value back from Text after that cut.
		/// </summary>
		private CeLabel label_str;
		// The codes pass through label_str as on the device, whose label keeps the text up to the
		// first NUL: the shared buffer's terminator and the stale bytes after it are cut off.
		class CeLabel : System.Windows.Forms.Label
		{
			public override string Text
			{
				get
				{
					return base.Text;
				}
				set
				{
					// Splitting on '\0' and taking the first part gives "12" for "12\0ab". A
					// string with no NUL passes through whole, and an empty string stays empty.
					base.Text = value == null ? null : value.Split('\0')[0];
				}
			}
		}
		
		/// <summary>
		/// This must be assigned before the form is shown, because Load reads myinterface,
		/// head_byte and image_byte from it without a null check.
		/// </summary>
		public CardIIRead myform4;
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// These three fields are shared scratch positions for the tag search in Load: the tag
		/// start, the end of the opening tag, and the start of the closing tag.
		/// </summary>
		private int temp1;
		private int temp2;
		private int temp3;
		
		/// <summary>
		/// This holds the tagged reply text read by the "2" branch. It stays empty for the binary
		/// path.
		/// </summary>
		public string mygetstrs = "";
		
		/// <summary>
		/// Only the controls are built here. Load runs later, when the form is shown, so the caller
		/// can still set myform4 and mygetstrs after construction.
		/// </summary>
		public OneExactChkResult()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// The container is disposed only when disposing is true and it is non-null; base.Dispose
		/// then releases the form and its child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds both tab pages at (4,25) inside a 320×241 tab control and wires Load. The ×
		/// button is added to the form's Controls before the tab control, so it sits above the tab
		/// strip in z-order and stays clickable over it. label_str is placed on page one but
		/// hidden, so the codes routed through it are never shown.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tb_2Marriage = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.tb_2police = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tb_2birthday = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tb_2oldname = new System.Windows.Forms.TextBox();
			this.tb_2sex = new System.Windows.Forms.TextBox();
			this.tb_2inputname = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tb_2idno = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tb_2Job = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tb_2EduLevel = new System.Windows.Forms.TextBox();
			this.tb_2NativePlace = new System.Windows.Forms.TextBox();
			this.tb_2BirthPlace = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.tb_2EngageAddr = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tb_2address = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.button16 = new System.Windows.Forms.Button();
			this.label_str = new CeLabel();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular);
			this.tabControl1.Location = new System.Drawing.Point(0, -1);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(320, 241);
			this.tabControl1.TabIndex = 34;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.label_str);
			this.tabPage1.Controls.Add(this.tb_2Marriage);
			this.tabPage1.Controls.Add(this.label13);
			this.tabPage1.Controls.Add(this.tb_2police);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.tb_2birthday);
			this.tabPage1.Controls.Add(this.label8);
			this.tabPage1.Controls.Add(this.pictureBox1);
			this.tabPage1.Controls.Add(this.tb_2oldname);
			this.tabPage1.Controls.Add(this.tb_2sex);
			this.tabPage1.Controls.Add(this.tb_2inputname);
			this.tabPage1.Controls.Add(this.label3);
			this.tabPage1.Controls.Add(this.tb_2idno);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.label6);
			this.tabPage1.Controls.Add(this.label5);
			this.tabPage1.Location = new System.Drawing.Point(4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(312, 212);
			this.tabPage1.Text = "第一页";
			this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
			// 
			// tb_2Marriage
			// 
			this.tb_2Marriage.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2Marriage.Location = new System.Drawing.Point(208, 155);
			this.tb_2Marriage.Multiline = true;
			this.tb_2Marriage.Name = "tb_2Marriage";
			this.tb_2Marriage.Size = new System.Drawing.Size(101, 27);
			this.tb_2Marriage.TabIndex = 101;
			// 
			// label13
			// 
			this.label13.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label13.Location = new System.Drawing.Point(208, 133);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(42, 19);
			this.label13.Text = "婚姻";
			this.label13.ParentChanged += new System.EventHandler(this.label13_ParentChanged);
			// 
			// tb_2police
			// 
			this.tb_2police.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2police.Location = new System.Drawing.Point(42, 112);
			this.tb_2police.Multiline = true;
			this.tb_2police.Name = "tb_2police";
			this.tb_2police.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb_2police.Size = new System.Drawing.Size(160, 71);
			this.tb_2police.TabIndex = 91;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(0, 123);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 37);
			this.label1.Text = "签发机关";
			// 
			// tb_2birthday
			// 
			this.tb_2birthday.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2birthday.Location = new System.Drawing.Point(42, 84);
			this.tb_2birthday.Multiline = true;
			this.tb_2birthday.Name = "tb_2birthday";
			this.tb_2birthday.Size = new System.Drawing.Size(160, 27);
			this.tb_2birthday.TabIndex = 82;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label8.Location = new System.Drawing.Point(0, 84);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(42, 36);
			this.label8.Text = "出生日期";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(204, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(105, 130);
			// 
			// tb_2oldname
			// 
			this.tb_2oldname.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2oldname.Location = new System.Drawing.Point(42, 56);
			this.tb_2oldname.Multiline = true;
			this.tb_2oldname.Name = "tb_2oldname";
			this.tb_2oldname.Size = new System.Drawing.Size(160, 27);
			this.tb_2oldname.TabIndex = 80;
			// 
			// tb_2sex
			// 
			this.tb_2sex.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2sex.Location = new System.Drawing.Point(42, 28);
			this.tb_2sex.Multiline = true;
			this.tb_2sex.Name = "tb_2sex";
			this.tb_2sex.Size = new System.Drawing.Size(160, 27);
			this.tb_2sex.TabIndex = 79;
			// 
			// tb_2inputname
			// 
			this.tb_2inputname.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2inputname.Location = new System.Drawing.Point(42, 0);
			this.tb_2inputname.Multiline = true;
			this.tb_2inputname.Name = "tb_2inputname";
			this.tb_2inputname.Size = new System.Drawing.Size(160, 27);
			this.tb_2inputname.TabIndex = 78;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(0, 5);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(42, 19);
			this.label3.Text = "姓名";
			// 
			// tb_2idno
			// 
			this.tb_2idno.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2idno.Location = new System.Drawing.Point(42, 184);
			this.tb_2idno.Multiline = true;
			this.tb_2idno.Name = "tb_2idno";
			this.tb_2idno.Size = new System.Drawing.Size(267, 27);
			this.tb_2idno.TabIndex = 77;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(0, 174);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(43, 36);
			this.label4.Text = "身份证号";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label6.Location = new System.Drawing.Point(0, 48);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(42, 37);
			this.label6.Text = "曾用名";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label5.Location = new System.Drawing.Point(0, 28);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(42, 19);
			this.label5.Text = "性别";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.tb_2Job);
			this.tabPage2.Controls.Add(this.label9);
			this.tabPage2.Controls.Add(this.tb_2EduLevel);
			this.tabPage2.Controls.Add(this.tb_2NativePlace);
			this.tabPage2.Controls.Add(this.tb_2BirthPlace);
			this.tabPage2.Controls.Add(this.label10);
			this.tabPage2.Controls.Add(this.label11);
			this.tabPage2.Controls.Add(this.label12);
			this.tabPage2.Controls.Add(this.tb_2EngageAddr);
			this.tabPage2.Controls.Add(this.label2);
			this.tabPage2.Controls.Add(this.tb_2address);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Location = new System.Drawing.Point(4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(312, 212);
			this.tabPage2.Text = "第二页";
			// 
			// tb_2Job
			// 
			this.tb_2Job.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2Job.Location = new System.Drawing.Point(39, 85);
			this.tb_2Job.Multiline = true;
			this.tb_2Job.Name = "tb_2Job";
			this.tb_2Job.Size = new System.Drawing.Size(270, 27);
			this.tb_2Job.TabIndex = 95;
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label9.Location = new System.Drawing.Point(0, 93);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(42, 17);
			this.label9.Text = "职业";
			// 
			// tb_2EduLevel
			// 
			this.tb_2EduLevel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2EduLevel.Location = new System.Drawing.Point(39, 57);
			this.tb_2EduLevel.Multiline = true;
			this.tb_2EduLevel.Name = "tb_2EduLevel";
			this.tb_2EduLevel.Size = new System.Drawing.Size(270, 27);
			this.tb_2EduLevel.TabIndex = 94;
			// 
			// tb_2NativePlace
			// 
			this.tb_2NativePlace.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2NativePlace.Location = new System.Drawing.Point(39, 29);
			this.tb_2NativePlace.Multiline = true;
			this.tb_2NativePlace.Name = "tb_2NativePlace";
			this.tb_2NativePlace.Size = new System.Drawing.Size(270, 27);
			this.tb_2NativePlace.TabIndex = 93;
			// 
			// tb_2BirthPlace
			// 
			this.tb_2BirthPlace.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2BirthPlace.Location = new System.Drawing.Point(39, 1);
			this.tb_2BirthPlace.Multiline = true;
			this.tb_2BirthPlace.Name = "tb_2BirthPlace";
			this.tb_2BirthPlace.Size = new System.Drawing.Size(270, 27);
			this.tb_2BirthPlace.TabIndex = 92;
			// 
			// label10
			// 
			this.label10.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label10.Location = new System.Drawing.Point(0, -1);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(42, 36);
			this.label10.Text = "出生地";
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label11.Location = new System.Drawing.Point(0, 54);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(42, 37);
			this.label11.Text = "文化程度";
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label12.Location = new System.Drawing.Point(0, 36);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(42, 19);
			this.label12.Text = "籍贯";
			// 
			// tb_2EngageAddr
			// 
			this.tb_2EngageAddr.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2EngageAddr.Location = new System.Drawing.Point(39, 113);
			this.tb_2EngageAddr.Multiline = true;
			this.tb_2EngageAddr.Name = "tb_2EngageAddr";
			this.tb_2EngageAddr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb_2EngageAddr.Size = new System.Drawing.Size(270, 48);
			this.tb_2EngageAddr.TabIndex = 86;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(0, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 38);
			this.label2.Text = "服务处所";
			// 
			// tb_2address
			// 
			this.tb_2address.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.tb_2address.Location = new System.Drawing.Point(39, 162);
			this.tb_2address.Multiline = true;
			this.tb_2address.Name = "tb_2address";
			this.tb_2address.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb_2address.Size = new System.Drawing.Size(270, 48);
			this.tb_2address.TabIndex = 83;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.label7.Location = new System.Drawing.Point(0, 174);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(42, 19);
			this.label7.Text = "住址";
			// 
			// button16
			// 
			this.button16.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.button16.Location = new System.Drawing.Point(294, 2);
			this.button16.Name = "button16";
			this.button16.Size = new System.Drawing.Size(24, 20);
			this.button16.TabIndex = 37;
			this.button16.Text = "×";
			this.button16.Click += new System.EventHandler(this.button16_Click_1);
			// 
			// label_str
			// 
			this.label_str.Location = new System.Drawing.Point(256, 132);
			this.label_str.Name = "label_str";
			this.label_str.Size = new System.Drawing.Size(35, 20);
			this.label_str.Text = "'";
			this.label_str.Visible = false;
			// 
			// OneExactChkResult
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.ControlBox = false;
			this.Controls.Add(this.button16);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "OneExactChkResult";
			this.Text = "OneExactChkResult";
			this.Load += new System.EventHandler(this.OneExactChkResult_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private void button12_Click_1(object sender, System.EventArgs e)
		{
			
		}
		
		private void button15_Click(object sender, System.EventArgs e)
		{
			
		}
		
		
		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			
		}
		
		private void label5_ParentChanged(object sender, System.EventArgs e)
		{
			
		}
		
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}
		
		private void button16_Click(object sender, System.EventArgs e)
		{
			
		}

        /// <summary>
        /// This closes the form only. No result is passed back to the form that opened it.
        /// </summary>
        private void button16_Click_1(object sender, EventArgs e)
        {
            // With ControlBox off and FormBorderStyle set to None, this button is the form's own
            // close control.
            this.Close();
        }

		/// <summary>
		/// This fills every field once, on load. The dictionary lookups run against
		/// Globals.gl_conn, so that connection must be open before the form is shown.
		/// </summary>
		private void OneExactChkResult_Load(object sender, System.EventArgs e)
		{
			
			// "1" means the fields come from the fixed-layout byte record in head_byte, and "2"
			// means they come from the tagged reply text in mygetstrs. Any other value leaves
			// every box empty.
			if(myform4.myinterface.Equals("1")) 
			{
				// This one command serves every dictionary lookup in this branch and is disposed
				// only after the photo step at the end.
				SqlCeCommand mycom2=Globals.gl_conn.CreateCommand();
				// Each result set opened with these options is read once, with a single Read call
				// for the first matching row.
				ResultSetOptions myrs= ResultSetOptions.Scrollable | ResultSetOptions.Updatable | ResultSetOptions.Sensitive;
				int i;
                // One buffer serves every field. Each copy writes only the first n bytes plus the
                // terminator at n, so a field's length plus one must stay within 500; the two
                // 200-byte fields need 201.
                byte[] mybyte1 = new byte[500];
                
                // UTF-16 is the target of every Convert call, which matches the Encoding.Unicode
                // used to turn the converted bytes into strings.
                UnicodeEncoding encoding1=new System.Text.UnicodeEncoding();
                // Code page 936 must exist on the device, or GetEncoding throws before any field
                // is filled.
                System.Text.Encoding encoding2 = System.Text.Encoding.GetEncoding(936);  
                
                string mystr_ch;
                string mystr_ch2;
                
				
					// The binary record has fixed byte fields in GBK (code page 936), and each one
					// is copied into the shared 500-byte buffer, given a zero terminator,
					// converted to UTF-16 and shown. Layout: ID number at 6–23 (18 bytes), name
					// 24–53 (30), issuing office 54–103 (50), former name 104–133 (30), sex code
					// 134 (1), birth date 135–142 (8), birth place code 143–148 (6), native place
					// code 149–154 (6), schooling code 155–156 (2), marriage code 157–158 (2), job
					// 159–178 (20), workplace 179–378 (200), address 379–578 (200). So head_byte
					// must hold at least 579 bytes, or the copy throws.
					for(i=0;i<18;i++) mybyte1[i] = myform4.head_byte[6 + i];
                    // Worked example: head_byte[6] lands in mybyte1[0] and head_byte[23] in
                    // mybyte1[17], so the terminator goes at index 18, just past the 18 copied
                    // bytes.
                    mybyte1[18] = 0; 
                    // The whole 500-byte buffer is converted, not just the field. The resulting
                    // string therefore holds the field, a NUL, and then one character for each
                    // byte left in the buffer by allocation or by earlier copies.
                    byte[] mylist1 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                    tb_2idno.Text = System.Text.Encoding.Unicode.GetString(mylist1, 0, mylist1.Length);
                    
					
					// This copy overwrites buffer bytes 0 to 29, which covers all 18 ID bytes and
					// their terminator. Bytes from 31 up are still zero from allocation at this
					// point.
					for(i=0;i<30;i++) mybyte1[i] = myform4.head_byte[24 + i];
                        mybyte1[30] = 0;
                        byte[] mylist2 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);

                        tb_2inputname.Text = System.Text.Encoding.Unicode.GetString(mylist2,0 ,mylist2.Length);

						// After this 50-byte copy, bytes 31 to 49 hold office text. The next
						// 30-byte copy leaves those bytes in place after its own terminator at 30.
						for(i=0;i<50;i++) mybyte1[i] = myform4.head_byte[54 + i];
                            mybyte1[50] = 0; 
                            byte[] mylist3 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2police.Text = System.Text.Encoding.Unicode.GetString(mylist3, 0, mylist3.Length);
                      
						
						for(i=0;i<30;i++) mybyte1[i] = myform4.head_byte[104 + i];
                            mybyte1[30] = 0;
                            byte[] mylist4 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2oldname.Text = System.Text.Encoding.Unicode.GetString(mylist4, 0, mylist4.Length);
                      
						
						// Eight bytes from 135 to 142 are copied, with the terminator at index 8.
						for(i=0;i<8;i++) mybyte1[i] = myform4.head_byte[135 + i];
                            mybyte1[8] = 0; 
                            byte[] mylist5 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2birthday.Text = System.Text.Encoding.Unicode.GetString(mylist5, 0, mylist5.Length);
                      
						
						// Birth place is stored as a 6-byte code and shown through the dictionary
						// table with dicttype '4', the same type used for native place.
						for(i=0;i<6;i++) mybyte1[i] = myform4.head_byte[143 + i];
                            mybyte1[6] = 0;
                            byte[] mylist6 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            // mystr_ch keeps the NUL and the bytes after it. Only the copy written
                            // to label_str is cut at the NUL, so the "error:" text below is built
                            // from the uncut string.
                            mystr_ch = System.Text.Encoding.Unicode.GetString(mylist6, 0, mylist6.Length);

                            // Each code lookup follows one pattern. The box first gets "error:"
                            // plus the raw code, and only a matching dictionary row replaces that
                            // with dictdescript. If the query throws, the box shows "error:" plus
                            // the SQL text instead, so a code is never shown as if it were a
                            // description.
                            try
                            {
                                // The code goes through label_str, a hidden label, and the
                                // parameter takes its value from that label's Text. The later
                                // lookups reuse the same label, so it only ever holds the latest
                                // code.
                                label_str.Text = mystr_ch;
                                // The SQL text is set on every lookup because the catch shows
                                // CommandText, and each lookup needs its own dicttype.
                                mycom2.CommandText =
                                " SELECT * FROM dictionary where dicttype='4' and dictcode=@dictcode ";
                                // One command object serves every lookup, so the parameters must
                                // be cleared each time, or @dictcode would be added twice.
                                mycom2.Parameters.Clear();
                                mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                                // A query that matches no row is not an error. Read simply returns
                                // false, and the "error:" text set next stays in the box.
                                SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                                tb_2BirthPlace.Text = "error:" + mystr_ch;
                                if (dbret.Read())
                                {
                                    // Only the first matching row's dictdescript is used. Further
                                    // rows with the same dicttype and dictcode are ignored.
                                    tb_2BirthPlace.Text = dbret["dictdescript"].ToString();
                                }
                                else
                                {
                                    tb_2BirthPlace.Text = "error:" + mystr_ch;
                                }
                                // The result set is disposed only on the success path. If Read or
                                // the column access throws, the catch runs without disposing it.
                                dbret.Dispose();
                            }
                            catch
                            {
                                tb_2BirthPlace.Text = "error:" + mycom2.CommandText;
                            }
                        
						
						// The native place code has its own variable, mystr_ch2. Its dictionary
						// query matches the birth place query exactly, with dicttype '4'.
						for(i=0;i<6;i++) mybyte1[i] = myform4.head_byte[149 + i];
                            mybyte1[6] = 0; 
                            byte[] mylist7 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            mystr_ch2 = System.Text.Encoding.Unicode.GetString(mylist7, 0, mylist7.Length);
                            try
                            {
                                label_str.Text = mystr_ch2;
                                mycom2.CommandText =
                                " SELECT * FROM dictionary where dicttype='4' and dictcode=@dictcode ";
                                mycom2.Parameters.Clear();
                                mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                                SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                                tb_2NativePlace.Text = "error:" + mystr_ch2;
                                if (dbret.Read())
                                {
                                    tb_2NativePlace.Text = dbret["dictdescript"].ToString();
                                }
                                else
                                {
                                    tb_2NativePlace.Text = "error:" + mystr_ch2;
                                }
                                dbret.Dispose();
                            }
                            catch
                            {
                                tb_2NativePlace.Text = "error:" + mycom2.CommandText;
                            }

						
						// Schooling uses dicttype '2', marriage '3', sex '1' and both places '4'.
						// Changing a type sends the code to the wrong part of the dictionary
						// table.
						for(i=0;i<2;i++) mybyte1[i] = myform4.head_byte[155 + i];
                            mybyte1[2] = 0; 
                            byte[] mylist8 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            // Worked example: two code bytes land in mybyte1[0] and mybyte1[1],
                            // and the terminator at index 2 is where label_str cuts the text, so a
                            // two-character code reaches the query.
                            mystr_ch = System.Text.Encoding.Unicode.GetString(mylist8, 0, mylist8.Length);
                            try
                            {
                                label_str.Text = mystr_ch;
                                mycom2.CommandText =
                                " SELECT * FROM dictionary where dicttype='2' and dictcode=@dictcode ";
                                mycom2.Parameters.Clear();
                                mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                                SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                                tb_2EduLevel.Text = "error:" + mystr_ch;
                                if (dbret.Read())
                                {
                                    tb_2EduLevel.Text = dbret["dictdescript"].ToString();
                                }
                                else
                                {
                                    tb_2EduLevel.Text = "error:" + mystr_ch;
                                }
                                dbret.Dispose();
                            }
                            catch
                            {
                                tb_2EduLevel.Text = "error:" + mycom2.CommandText;
                            }

						
						// Marriage is read from 157 to 158, right after schooling at 155 to 156.
						for(i=0;i<2;i++) mybyte1[i] = myform4.head_byte[157 + i];
                            mybyte1[2] = 0; 
                            byte[] mylist9 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            mystr_ch = System.Text.Encoding.Unicode.GetString(mylist9, 0, mylist9.Length);
                            try
                            {
                                label_str.Text = mystr_ch;
                                mycom2.CommandText =
                                " SELECT * FROM dictionary where dicttype='3' and dictcode=@dictcode ";
                                mycom2.Parameters.Clear();
                                mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                                SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                                tb_2Marriage.Text = "error:" + mystr_ch;
                                if (dbret.Read())
                                {
                                    tb_2Marriage.Text = dbret["dictdescript"].ToString();
                                }
                                else
                                {
                                    tb_2Marriage.Text = "error:" + mystr_ch;
                                }
                                dbret.Dispose();
                            }
                            catch
                            {
                                tb_2Marriage.Text = "error:" + mycom2.CommandText;
                            }

						
						// Job text takes 20 bytes, from 159 to 178.
						for(i=0;i<20;i++) mybyte1[i] = myform4.head_byte[159 + i];
                            mybyte1[20] = 0;
                            byte[] mylist10 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2Job.Text = System.Text.Encoding.Unicode.GetString(mylist10, 0, mylist10.Length);
                      
						
						// At index 200, this terminator is the highest buffer index the branch
						// writes, well inside the 500-byte buffer.
						for(i=0;i<200;i++) mybyte1[i] = myform4.head_byte[179 + i];
                            mybyte1[200] = 0;
                            byte[] mylist11 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2EngageAddr.Text = System.Text.Encoding.Unicode.GetString(mylist11, 0, mylist11.Length);
                        
						
						// 379 + 199 = 578 is the last byte read from head_byte, which gives the
						// 579-byte minimum.
						for(i=0;i<200;i++) mybyte1[i] = myform4.head_byte[379 + i];
                            mybyte1[200] = 0; 
                            byte[] mylist12 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            tb_2address.Text = System.Text.Encoding.Unicode.GetString(mylist12, 0, mylist12.Length);
						// The sex code is a single byte at offset 134, between the former name
						// (ending at 133) and the birth date (starting at 135).
						mybyte1[0] = myform4.head_byte[134];
                            // At this point buffer bytes 2 to 200 still hold address bytes and
                            // their terminator. The converted string is the sex code, a NUL, and
                            // then that address text, which label_str drops.
                            mybyte1[1] = 0; 
                            byte[] mylist13 = System.Text.Encoding.Convert(encoding2, encoding1, mybyte1);
                            mystr_ch = System.Text.Encoding.Unicode.GetString(mylist13, 0, mylist13.Length);
                            try
                            {
                                label_str.Text = mystr_ch;
                                mycom2.CommandText =
                                " SELECT * FROM dictionary where dicttype='1' and dictcode=@dictcode ";
                                mycom2.Parameters.Clear();
                                mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                                SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                                // Unlike the other lookups, the sex lookup builds its "error:"
                                // text from label_str.Text, so it shows the code already cut at
                                // the NUL.
                                tb_2sex.Text = "error:" + label_str.Text;
                                if (dbret.Read())
                                {
                                    tb_2sex.Text = dbret["dictdescript"].ToString();
                                }
                                else
                                {
                                    tb_2sex.Text = "error:" + label_str.Text;
                                }
                                dbret.Dispose();
                            }
                            catch
                            {
                                tb_2sex.Text = "error:" + mycom2.CommandText;
                            }
                            
                            // A missing or undecodable photo is ignored, and the picture box stays
                            // empty, so the text fields still show.
                            try
                            {
                                // A null image_byte makes the MemoryStream constructor throw, and
                                // bytes that are not a readable image make Bitmap throw. Both land
                                // in the empty catch.
                                MemoryStream ms = new MemoryStream(myform4.image_byte); 
                                pictureBox1.Image = new Bitmap(ms); 
                            }
                            catch
                            {
                            }
                            // The command is disposed here, after all five lookups have run on it.
                            mycom2.Dispose();

			}
			else if(myform4.myinterface.Equals("2"))
			{
				// These settings match the binary branch, and the two encodings are created but
				// not used on this path.
				SqlCeCommand mycom2=Globals.gl_conn.CreateCommand();
				// Every code lookup in this branch also shares one command and these result set
				// options, and the command is disposed after the photo.
				ResultSetOptions myrs= ResultSetOptions.Scrollable | ResultSetOptions.Updatable | ResultSetOptions.Sensitive; 
				
                UnicodeEncoding encoding1=new System.Text.UnicodeEncoding();
                System.Text.Encoding encoding2 = System.Text.Encoding.GetEncoding(936);  
                
		// Each tag is found by its first occurrence only. The value is the text between the next
		// '>' and the matching closing tag. If the tag is absent, IndexOf gives -1, and a tag at
		// index 0 also fails the > 0 test, so the box is left as it was.
		temp1=mygetstrs.IndexOf("<OriID1>",0);
		if (temp1>0)
		{
			// The search for '>' starts at the tag's own '<', so it finds the '>' that closes the
			// opening tag. Example: in "x<Job1>Clerk</Job1>", temp1 = 1, temp2 = 6, temp3 = 12,
			// the length is 12 - 6 - 1 = 5, and Substring(7, 5) gives "Clerk".
			temp2=mygetstrs.IndexOf(">",temp1);
			// If the closing tag is missing, temp3 is -1, so the length is negative and the box is
			// skipped.
			temp3=mygetstrs.IndexOf("</OriID1>",temp2);
			// If the content is empty, or the closing tag comes before the '>', the length is zero
			// or negative and nothing is written. For example, "<Job1></Job1>" gives temp3 - temp2
			// - 1 = 0.
			if ((temp3-temp2-1)>0)
			{
				// Text is taken exactly as it appears in the reply. No entity decoding or trimming
				// is applied here.
				tb_2idno.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}

		// Each search starts again at index 0, so the tags can come in any order in the reply.
		// Nothing ties one field's position to another's.
		temp1=mygetstrs.IndexOf("<OriName1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</OriName1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2inputname.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}


		// The search looks for the exact text "<IssueOffice1>", so an opening tag that carries
		// attributes or a different letter case is not found.
		temp1=mygetstrs.IndexOf("<IssueOffice1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</IssueOffice1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2police.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}	
		
		temp1=mygetstrs.IndexOf("<FormerName1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</FormerName1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2oldname.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}
		
		// Birthday text is copied as it stands, with no check of its format.
		temp1=mygetstrs.IndexOf("<Birthday1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</Birthday1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2birthday.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}
		
		
		
			// In the tagged reply, place, schooling, marriage and sex arrive as codes. They use
			// the same dictionary lookups and error display as the binary path.
			temp1=mygetstrs.IndexOf("<BirthPlace1>",0);
            // Codes taken from the reply contain no NUL, so label_str passes them unchanged. If a
            // tag is missing or empty, no lookup runs and the box stays empty rather than showing
            // "error:".
            if (temp1 > 0)
            {
                temp2 = mygetstrs.IndexOf(">", temp1);
                temp3 = mygetstrs.IndexOf("</BirthPlace1>", temp2);
                if ((temp3 - temp2 - 1) > 0)
                {
                    // Each code block declares its own local code string, so no code value carries
                    // over between blocks on this path.
                    string mystr_ch3 = mygetstrs.Substring(temp2 + 1, temp3 - temp2 - 1);
                    try
                    {
                        label_str.Text = mystr_ch3;
                        mycom2.CommandText =
                        " SELECT * FROM dictionary where dicttype='4' and dictcode=@dictcode ";
                        mycom2.Parameters.Clear();
                        mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                        SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                        // As on the binary path, the box shows "error:" plus the code until a
                        // matching row replaces it.
                        tb_2BirthPlace.Text = "error:" + mystr_ch3;
                        if (dbret.Read())
                        {
                            tb_2BirthPlace.Text = dbret["dictdescript"].ToString();
                        }
                        else
                        {
                            tb_2BirthPlace.Text = "error:" + mystr_ch3;
                        }
                        dbret.Dispose();
                    }
                    catch
                    {
                        tb_2BirthPlace.Text = "error:" + mycom2.CommandText;
                    }
                }
            }
		
		
			// Native place uses the same dicttype '4' query as birth place.
			temp1=mygetstrs.IndexOf("<NativePlace1>",0);
            if (temp1 > 0)
            {
                temp2 = mygetstrs.IndexOf(">", temp1);
                temp3 = mygetstrs.IndexOf("</NativePlace1>", temp2);
                if ((temp3 - temp2 - 1) > 0)
                {
                    string mystr_ch4 = mygetstrs.Substring(temp2 + 1, temp3 - temp2 - 1);
                    try
                    {
                        label_str.Text = mystr_ch4;
                        mycom2.CommandText =
                        " SELECT * FROM dictionary where dicttype='4' and dictcode=@dictcode ";
                        mycom2.Parameters.Clear();
                        mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                        SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                        tb_2NativePlace.Text = "error:" + mystr_ch4;
                        if (dbret.Read())
                        {
                            tb_2NativePlace.Text = dbret["dictdescript"].ToString();
                        }
                        else
                        {
                            tb_2NativePlace.Text = "error:" + mystr_ch4;
                        }
                        dbret.Dispose();
                    }
                    catch
                    {
                        tb_2NativePlace.Text = "error:" + mycom2.CommandText;
                    }
                }
            }
			
		
			// Schooling codes look up dicttype '2', just as in the binary branch.
			temp1=mygetstrs.IndexOf("<EduLevel1>",0);
            if (temp1 > 0)
            {
                temp2 = mygetstrs.IndexOf(">", temp1);
                temp3 = mygetstrs.IndexOf("</EduLevel1>", temp2);
                if ((temp3 - temp2 - 1) > 0)
                {
                    string mystr_ch5 = mygetstrs.Substring(temp2 + 1, temp3 - temp2 - 1);
                    try
                    {
                        label_str.Text = mystr_ch5;
                        mycom2.CommandText =
                        " SELECT * FROM dictionary where dicttype='2' and dictcode=@dictcode ";
                        mycom2.Parameters.Clear();
                        mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                        SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                        tb_2EduLevel.Text = "error:" + mystr_ch5;

                        if (dbret.Read())
                        {
                            tb_2EduLevel.Text = dbret["dictdescript"].ToString();
                        }
                        else
                        {
                            tb_2EduLevel.Text = "error:" + mystr_ch5;
                        }
                        dbret.Dispose();
                    }
                    catch
                    {
                        tb_2EduLevel.Text = "error:" + mycom2.CommandText;
                    }
                }
            }
		
		
			// Marriage codes look up dicttype '3'.
			temp1=mygetstrs.IndexOf("<Marriage1>",0);
            if (temp1 > 0)
            {
                temp2 = mygetstrs.IndexOf(">", temp1);
                temp3 = mygetstrs.IndexOf("</Marriage1>", temp2);
                if ((temp3 - temp2 - 1) > 0)
                {
                    string mystr_ch6 = mygetstrs.Substring(temp2 + 1, temp3 - temp2 - 1);
                    try
                    {
                        label_str.Text = mystr_ch6;
                        mycom2.CommandText =
                        " SELECT * FROM dictionary where dicttype='3' and dictcode=@dictcode ";
                        mycom2.Parameters.Clear();
                        mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                        SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                        tb_2Marriage.Text = "error:" + mystr_ch6;
                        if (dbret.Read())
                        {
                            tb_2Marriage.Text = dbret["dictdescript"].ToString();
                        }
                        else
                        {
                            tb_2Marriage.Text = "error:" + mystr_ch6;
                        }
                        dbret.Dispose();
                    }
                    catch
                    {
                        tb_2Marriage.Text = "error:" + mycom2.CommandText;
                    }
                }
            }
		
		
		// Job, workplace and address are plain text on this path and go straight to their boxes
		// without a lookup.
		temp1=mygetstrs.IndexOf("<Job1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</Job1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2Job.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}
		
		
		temp1=mygetstrs.IndexOf("<EngageAddr1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</EngageAddr1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2EngageAddr.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}

		// Address values in the reply are taken up to the first "</Address1>" after the opening
		// tag.
		temp1=mygetstrs.IndexOf("<Address1>",0);
		if (temp1>0)
		{
			temp2=mygetstrs.IndexOf(">",temp1);
			temp3=mygetstrs.IndexOf("</Address1>",temp2);
			if ((temp3-temp2-1)>0)
			{
				tb_2address.Text=mygetstrs.Substring(temp2+1,temp3-temp2-1);
			}
		}
		

			// Gender is the last tag read, so temp1, temp2 and temp3 are left holding this
			// search's positions when Load finishes.
			temp1=mygetstrs.IndexOf("<Gender1>",0);
            if (temp1 > 0)
            {
                temp2 = mygetstrs.IndexOf(">", temp1);
                temp3 = mygetstrs.IndexOf("</Gender1>", temp2);
                if ((temp3 - temp2 - 1) > 0)
                {
                    string mystr_ch7 = mygetstrs.Substring(temp2 + 1, temp3 - temp2 - 1);
                    try
                    {
                        label_str.Text = mystr_ch7;
                        mycom2.CommandText =
                        " SELECT * FROM dictionary where dicttype='1' and dictcode=@dictcode ";
                        mycom2.Parameters.Clear();
                        mycom2.Parameters.AddWithValue("@dictcode", label_str.Text);
                        SqlCeResultSet dbret = mycom2.ExecuteResultSet(myrs);
                        // This box, like the sex box on the binary path, builds its "error:" text
                        // from label_str.Text. Here that text equals the extracted code.
                        tb_2sex.Text = "error:" + label_str.Text;
                        if (dbret.Read())
                        {
                            tb_2sex.Text = dbret["dictdescript"].ToString();
                        }
                        else
                        {
                            tb_2sex.Text = "error:" + label_str.Text;
                        }
                        dbret.Dispose();
                    }
                    catch
                    {
                        tb_2sex.Text = "error:" + mycom2.CommandText;
                    }
                }
            }
		
		

			// The photo bytes come from image_byte in both branches, even when the text fields
			// come from the reply string.
			try
			{
				// Here too, a null or unreadable image_byte leaves the picture box empty, while
				// the text fields already filled stay as they are.
				MemoryStream ms = new MemoryStream(myform4.image_byte); 
				pictureBox1.Image = new Bitmap(ms); 
			}
			catch
			{
			}
			// Disposal happens after both the lookups and the photo, so nothing in this branch
			// uses the command afterwards.
			mycom2.Dispose();
	}
}
		
		/// <summary>
		/// InitializeComponent subscribes this handler to tabPage1's Click, so removing the method
		/// also means removing that subscription.
		/// </summary>
		private void tabPage1_Click(object sender, System.EventArgs e)
		{
			
		}
		
		/// <summary>
		/// label13's ParentChanged event is bound to this handler in InitializeComponent. The
		/// handler and that binding must be changed together.
		/// </summary>
		private void label13_ParentChanged(object sender, System.EventArgs e)
		{
			
		}		
	}
}
