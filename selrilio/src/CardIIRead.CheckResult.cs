/*
 * Shows the data of a second-generation ID card read into idcardinfo, logs each read to a local
 * SQL Server CE table, presents the check result in a dialog, and renders and prints a
 * verification slip. set2cardtext fills the card tab and either starts a check through
 * btn_OneChk_Click or stores the read, updating the global sequence number and card number.
 * createchkresultprt later draws those same globals, the prt_2* card fields and the chkresult_*
 * check fields onto a template JPEG. The slip is saved to flash storage and then sent to a local
 * print call or streamed over TCP, depending on Globals.prtserverip. Every method swallows
 * exceptions, so a failure shows up only as a missing effect or a false return.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO;
namespace selrilio
{
	public partial class CardIIRead : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs after a card read; the outer catch means any exception stops the rest of the method
		/// silently, so later steps such as the timer restart or the database insert are skipped.
		/// </summary>
		public void set2cardtext()
		{
			// length stays 0 when the photo file is empty, which is what keeps the image from
			// being built further down.
			byte[]       buffer = null;
			int          length=0;
			try
			{
				IDCardProc.IDCardReader.IDCardInfo ic_readcardinfo =idcardinfo;
				// Moves from the first tab to the card tab so the filled fields are visible; any
				// other selected tab is left as it is.
				if (this.tabControl1.SelectedIndex==0)
					this.tabControl1.SelectedIndex=1;
				
				
				this.tb_2idno.Text=ic_readcardinfo.CardNo;
				this.tb_2name.Text=ic_readcardinfo.Name;
				this.tb_2nation.Text=ic_readcardinfo.Nation;
				this.tb_2address.Text=ic_readcardinfo.Address;
				this.tb_2sex.Text=ic_readcardinfo.Sex;

				this.tb_2birthday.Text=ic_readcardinfo.Birthday;

				this.tb_2police.Text=ic_readcardinfo.Police;
			
			
				// The validity box holds start and end joined by a dash, for example
				// "20100101-20200101"; createchkresultprt relies on this 17-character shape to
				// insert dots.
				this.tb_2validate.Text=ic_readcardinfo.ValidStartDate+"-"+ic_readcardinfo.ValidEndDate;

				this.tb_2newaddr.Text=ic_readcardinfo.AppendAddres;

				btn_prtcard.Visible=true;

				// The previous photo is disposed before a new one is loaded so its GDI+ resources
				// are not left to the finalizer.
				if (pictureBox1.Image!=null)
				{
					pictureBox1.Image.Dispose();
					pictureBox1.Image=null;
				}
			
				// The decoded card photo is read from a fixed file beside the executable; if it is
				// missing, the picture box simply stays empty.
				if(File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\decodepic.bmp")==true)
				{
					// The file is read fully into a byte buffer and closed at once, so the Bitmap
					// built later does not hold the file itself open.
					FileStream	file=new FileStream(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\decodepic.bmp",FileMode.Open);

					if(file.Length>0)
					{
						length=(int)file.Length;
						buffer= new byte[file.Length];
						file.Read(buffer,0,(int)file.Length);

					}
					file.Close();

					if(length>0)
					{
						MemoryStream readwristream= new MemoryStream();  
						readwristream.Write (buffer,0,length);
						readwristream.Position =0;
						Bitmap    imageread  =new Bitmap(readwristream );
						// Height is scaled to keep the photo's aspect ratio at the box's current
						// width: a 100-pixel-wide box showing a 102x126 image gets 100*126/102 =
						// 123 with integer division.
						pictureBox1.Height =pictureBox1.Width *imageread.Height /imageread.Width ;

						pictureBox1.Image = imageread;	
						readwristream.Close();

						if(!pictureBox1.Visible)
							pictureBox1.Visible=true;
					}
				}
			
				// Resetting readtimeout and re-enabling timer1 restarts the timer cycle after each
				// successful read.
				this.readtimeout=0;
				timer1.Enabled=true;


				// With localexecchk set to 1 the check runs immediately through the button
				// handler; otherwise the read is only logged locally.
				if(localexecchk == 1)
				{
					this.btn_OneChk_Click (null,null);
				}
				else
				{
					DateTime	currtime=DateTime.Now ;
					string	ttolocaldb="";
					// This fixed value is spliced into the SQL text as the resultcode column, and
					// idtype is the literal '2'; every other column goes through a parameter.
					ttolocaldb="901204";
					
					
					try
					{
						SysUtils.GetLocalSequenceno();
						System.Data.SqlServerCe.SqlCeCommand	lcmd;
						lcmd=Globals.gl_conn.CreateCommand();
						lcmd.CommandText="insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype,newaddr,nodesequenceno,businesscode) values(" +
							"@usercode,@name,@idno,@querydate,@querytime,@sequenceno," +
							ttolocaldb + ",'2',@newaddr,@nodesequenceno,@businesscode)" ;
						lcmd.Parameters.AddWithValue("@usercode",Globals.gl_usercode ?? "");
						lcmd.Parameters.AddWithValue("@name",this.tb_2name.Text);
						lcmd.Parameters.AddWithValue("@idno",this.tb_2idno.Text);
						lcmd.Parameters.AddWithValue("@querydate",currtime.ToString ("yyyyMMdd"));
						lcmd.Parameters.AddWithValue("@querytime",currtime.ToString ("HHmmss"));
						// The global local sequence number is incremented in place and its new
						// value becomes this row's sequence number.
						lcmd.Parameters.AddWithValue("@sequenceno",(++Globals.gl_LocalSequenceno).ToString());
						lcmd.Parameters.AddWithValue("@newaddr",this.tb_2newaddr.Text);
						lcmd.Parameters.AddWithValue("@nodesequenceno",Globals.gl_nodesequenceno ?? "");
						// The business code is stored as the combo box's selected index, so -1 is
						// written when nothing is selected.
						lcmd.Parameters.AddWithValue("@businesscode",this.cb_businesscode.SelectedIndex.ToString());
						lcmd.ExecuteNonQuery();
						lcmd.Dispose();

						// The connection is closed and reopened between the shared-lock calls, so
						// that cycle happens while the lock is held.
						SysUtils.BeginShareLocked();
						Globals.gl_conn.Close();
						Globals.gl_conn.Open();
						SysUtils.EndShareLocked();
						Globals.gl_currsavecount++;

						// These globals are only updated after the insert and reconnect succeed;
						// gl_sequenceno is printed on the slip by createchkresultprt.
						Globals.gl_querydate=currtime.ToString ("yyyyMMdd");
						Globals.gl_sequenceno=Globals.gl_LocalSequenceno.ToString ();
						Globals.gl_cardno=tb_2idno.Text;


					}
					catch
					{

					}
				}
			}
			catch
			{
			}


		}

		/// <summary>
		/// Calls btn_prtcard_Click first, then replaces pictureBox3's image with the blank card
		/// picture from the executable's folder.
		/// </summary>
		public void clear2cardtext()
		{
			btn_prtcard_Click (null,null);
			if(this.pictureBox3.Image!=null)
			{
				this.pictureBox3.Image.Dispose ();
				this.pictureBox3.Image=null;
			}

			// If the blank picture is missing, pictureBox3 is left empty after its old image was
			// disposed.
			if(File.Exists (System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp")==true)
			{
				FileStream	file;
				byte[] buffer = null;
				int i=0;
				try
				{
					file=new FileStream(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp",FileMode.Open);
					if(file.Length>0)
					{
						buffer= new byte[file.Length];
						file.Read(buffer,0,(int)file.Length);
				
						i=(int)file.Length;
						Stream  readwristream= new MemoryStream();  
						readwristream.Write (buffer,0,i);
						readwristream.Position =0;
						this.pictureBox3.Image=new Bitmap(readwristream);
						this.pictureBox3.Refresh();
						readwristream.Close();
					}
					file.Close();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Fills the result dialog and shows it; the card-side fields are sent only when a card
		/// photo is loaded in pictureBox1, otherwise they are blanked so a previous card's data is
		/// not shown.
		/// </summary>
		public	void	viewchkresult()
		{
			try
			{
				chkresultdlg.ClearCardPic ();


				if(this.pictureBox1.Image!=null)
				{

					chkresultdlg.SetCardPolice (this.tb_2police.Text);
					chkresultdlg.SetCardAddress (this.tb_2address.Text);
					chkresultdlg.SetCardValidate (this.tb_2validate.Text);
					chkresultdlg.SetCardSex (this.tb_2sex.Text);
					chkresultdlg.SetCardNation (this.tb_2nation.Text);
					// The dialog is pointed at the same flash-disk photo path that
					// createchkresultprt draws onto the slip.
					chkresultdlg.SetCardPic (@"\flash disk\tmpimg.jpg");
				}
				else
				{
					chkresultdlg.SetCardPolice ("");
					chkresultdlg.SetCardAddress ("");
					chkresultdlg.SetCardValidate ("");
					chkresultdlg.SetCardSex ("");
					chkresultdlg.SetCardNation ("");
				}

				// The check-result fields are sent in both branches, whether or not a card photo
				// exists.
				chkresultdlg.SetChkPolice (this.chkresult_police);
				chkresultdlg.SetChkResult (this.chkresult_chkstr);
				chkresultdlg.SetChkPic (this.chkresult_chkpic);
				chkresultdlg.SetChkno (this.chkresult_no);
				chkresultdlg.SetChkuserno (this.chkresult_userno);
				chkresultdlg.SetChkusername (this.chkresult_username);


				chkresultdlg.Show ();
			}

			catch{}

		}

		/// <summary>
		/// Returns true only when the slip was rendered and handed to the selected printer path; a
		/// missing template, empty ID number or name, failed connection, missing ack or unknown
		/// printer mode gives false.
		/// </summary>
		public bool	createchkresultprt()
		{

			Bitmap	chkback1=null;

			Graphics chk1Graph=null;
			try
			{
				// Old output files are removed first, so a failed run cannot leave a previous slip
				// or print file to be picked up; the PRTTOIP branch reads prtfile.bin back after
				// printing.
				try
				{
					if(File.Exists(@"\FLASH DISK\打印件.jpg") ==true)
						File.Delete (@"\FLASH DISK\打印件.jpg");
				}
				catch
				{
				}
			
				try
				{
					if(File.Exists(@"\FLASH DISK\prtfile.bin") ==true)
						File.Delete (@"\FLASH DISK\prtfile.bin");
				}
				catch
				{
				}

				// Both the ID number and the name must be non-blank before any drawing starts.
				if(this.prt_2idno.Trim().Length ==0 || this.prt_2name.Trim().Length ==0)
					return false;
				string	mycorpaddr="";
				mycorpaddr=this.prt_2address .Trim();
				// The address prefix chooses between two slip templates, and the same test later
				// shifts several field positions and fonts; if the chosen template is absent,
				// nothing is printed.
				if(mycorpaddr.IndexOf ("内蒙")==0 || mycorpaddr.IndexOf ("呼和浩特")==0)
				{
					if(File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\card2chknull_nmgjh.jpg") ==true)
						chkback1=new Bitmap (System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "card2chknull_nmgjh.jpg"));
					else
						return false;
				}
				else
				{
					if(File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\card2chknull_gdjh.jpg") ==true)
						chkback1=new Bitmap (System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "card2chknull_gdjh.jpg"));
					else
						return false;
				}


				chk1Graph = Graphics.FromImage(chkback1);
				// The header strip is painted white before the title and the optional node
				// sequence label are drawn over it.
				chk1Graph.FillRectangle (new SolidBrush(Color.White),61,2,648,25);
				chk1Graph.FillRectangle (new SolidBrush(Color.White),61,2,648,25);
				chk1Graph.DrawString (Globals.gl_PrtCorpTitle,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),252,9);
				if(Globals.gl_NodeSvrAddr.Trim().Length>0)
					chk1Graph.DrawString ("网点当天顺序号：",new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),522,9);
				
				try
				{
					// The card photo is optional; any failure while loading it is caught locally
					// so the rest of the slip is still drawn.
					if(File.Exists (@"\flash disk\tmpimg.jpg")==true)
					{
						Bitmap picimage=null;
						byte[] picbuffer=null;
						int piclength=0;
						try
						{
							FileStream picfils=new FileStream ( @"\flash disk\tmpimg.jpg",FileMode.Open );
							if(picfils.Length>0)
							{
								picbuffer=new byte[picfils.Length];
								picfils.Read (picbuffer,0,(int)picfils.Length);
								piclength=(int)picfils.Length;
								Stream picstream=new MemoryStream();
								picstream.Write (picbuffer,0,piclength);
								picstream.Position =0;
								picimage=new Bitmap(picstream);
								System.Drawing.Imaging.ImageAttributes picattr=new System.Drawing.Imaging.ImageAttributes();
								// Setting white as both ends of the color key makes pure white
								// pixels of the photo transparent over the template.
								picattr.SetColorKey (Color.White,Color.White);
								// The photo is scaled to a fixed 102-pixel width with proportional
								// height, for example 102x126 stays 102x126 and 204x252 becomes
								// 102x126.
								chk1Graph.DrawImage (picimage,new Rectangle(258,61,102,
									102 * picimage.Height /picimage.Width),0,0,picimage.Width, picimage .Height,GraphicsUnit.Pixel,picattr);
								picimage.Dispose ();
								picstream.Close();
							}
							picfils.Close ();
						}
						catch
						{
						}
					}
				}
				catch
				{
				}

				string chksex="";
				string chkjhdate="";
				
				// For a 15-character number the last character decides the sex label; char codes
				// of digits share the digit's parity ('7' is 55, odd), so the modulus works on the
				// raw character.
				if(this.prt_2idno .Length ==15)
				{
					if(this.prt_2idno [14] %2 ==0)
					{
						chksex="女";
					}
					else
					{
						chksex="男";
					}
					// Characters 7 to 12 of a 15-character number are split later as a two-digit
					// year, a month and a day.
					chkjhdate=this.prt_2idno.Substring (6,6);

				}

				if(this.prt_2idno.Length ==18)
				{
					// For an 18-character number the 17th character decides the sex label, and
					// Convert.ToInt32 on a char yields its code, with the same parity as the
					// digit.
					if(Convert.ToInt32 (this.prt_2idno [16]) %2 ==0)
					{
						chksex="女";
					}
					else
					{
						chksex="男";
					}

					// Characters 7 to 14 of an 18-character number are split later as a four-digit
					// year, a month and a day.
					chkjhdate=this.prt_2idno .Substring (6,8);

				}
		
				chk1Graph.DrawString (this.prt_2name,new Font("黑体",10,FontStyle.Regular),new SolidBrush(Color.Black),125,
					74);


				string parchknation=this.prt_2nation;

				if(mycorpaddr.IndexOf ("内蒙")==0 || mycorpaddr.IndexOf ("呼和浩特")==0)
				{
					chk1Graph.DrawString (chksex  ,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,
						96);

					// When the marker character appears after position 0, only the text before it
					// is drawn; when it is absent or first, the whole nation text is drawn.
					if(parchknation.IndexOf ("族")>0)
					{
						int gg=parchknation.IndexOf ("族");
						parchknation=parchknation.Substring (0,gg);
						chk1Graph.DrawString (parchknation,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),210,
							96);
					}
					else
					{
						chk1Graph.DrawString (parchknation,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),210,
							96);
					}
				}
				else
				{
					chk1Graph.DrawString (chksex,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,
						99);

					if(parchknation.IndexOf ("族")>0)
					{
						int gg=parchknation.IndexOf ("族");
						parchknation=parchknation.Substring (0,gg);
						chk1Graph.DrawString (parchknation,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),195,
							99);
					}
					else
					{
						chk1Graph.DrawString (this.prt_2nation,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),195,
						99);
					}

				}
				
				// A leading zero in the month or day is replaced by a space so the digit stays in
				// the same column: "05" is drawn as " 5".
				if(this.prt_2idno .Length ==15)
				{
					chk1Graph.DrawString (chkjhdate.Substring (0,2),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,124);
					string chkapp1;
					chkapp1=chkjhdate.Substring (2,2);
					if(chkapp1.Substring (0,1) != "0")
						chk1Graph.DrawString (chkjhdate.Substring (2,2),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),175,124);
					else
					{
						chkapp1 = " " + chkapp1.Substring (1,1);
						chk1Graph.DrawString (chkapp1,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),175,124);
					}

					chkapp1=chkjhdate.Substring (4,2);
					if(chkapp1.Substring (0,1) != "0")
						chk1Graph.DrawString (chkjhdate.Substring (4,2),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),203,124);
					else
					{
						chkapp1 = " " + chkapp1.Substring (1,1);
						chk1Graph.DrawString (chkapp1,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),203,124);
					}
				}
				else
				{
					// The 18-digit date uses different positions and font for the two templates;
					// the year is drawn as four digits.
					if(mycorpaddr.IndexOf ("内蒙")==0 || mycorpaddr.IndexOf ("呼和浩特")==0)
					{
						chk1Graph.DrawString (chkjhdate.Substring (0,4),new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,120);
						
						
						string chkapp1;
						chkapp1=chkjhdate.Substring (4,2);
						if(chkapp1.Substring (0,1) != "0")
							chk1Graph.DrawString (chkjhdate.Substring (4,2),new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),181,120);
						else
						{
							chkapp1 = " " + chkapp1.Substring (1,1);
							chk1Graph.DrawString (chkapp1,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),181,120);
						}
						
						chkapp1=chkjhdate.Substring (6,2);
						if(chkapp1.Substring (0,1) != "0")
							chk1Graph.DrawString (chkjhdate.Substring (6,2),new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),220,120);
						else
						{
							chkapp1 = " " + chkapp1.Substring (1,1);
							chk1Graph.DrawString (chkapp1,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),220,120);
						}

					}
					else
					{
					chk1Graph.DrawString (chkjhdate.Substring (0,4),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,124);
					
					string chkapp1;
					chkapp1=chkjhdate.Substring (4,2);
					if(chkapp1.Substring (0,1) != "0")
						chk1Graph.DrawString (chkjhdate.Substring (4,2),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),175,124);
					else
					{
						chkapp1 = " " + chkapp1.Substring (1,1);
						chk1Graph.DrawString (chkapp1,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),175,124);
					}

					chkapp1=chkjhdate.Substring (6,2);
					if(chkapp1.Substring (0,1) != "0")
						chk1Graph.DrawString (chkjhdate.Substring (6,2),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),203,124);
					else
					{
						chkapp1 = " " + chkapp1.Substring (1,1);
						chk1Graph.DrawString (chkapp1,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),203,124);
					}
					}
				}
				

				if(mycorpaddr.IndexOf ("内蒙")==0 || mycorpaddr.IndexOf ("呼和浩特")==0)
				{
					// The ID number's x position differs between the two templates.
					chk1Graph.DrawString (prt_2idno,new Font("Arial Unicode MS",10,FontStyle.Regular),new SolidBrush(Color.Black),198,
						209);
				}
				else
				{
					chk1Graph.DrawString (prt_2idno,new Font("Arial Unicode MS",10,FontStyle.Regular),new SolidBrush(Color.Black),170,
					209);
				}

				string chkcardaddr;
				string chkcardaddrapp="";
				// This text is never drawn; its measured width in the address font sets the target
				// width of each address line.
				string chkwatertxt="示例示例示例示例示例示";
				int chkinchkpos=0;
				int chkaddrlen;
				int chkshowlen;
				int chkrightpos;
				chkcardaddr=this.prt_2address;
	

				// Wrapping starts from 11 characters per line; chkrightpos is the y coordinate of
				// the current address line, moved up 4 pixels for the alternate template.
				chkshowlen=11;
				chkinchkpos=0;
				chkaddrlen=chkcardaddr.Length;

				chkrightpos=150;

				if(mycorpaddr.IndexOf ("内蒙")==0 || mycorpaddr.IndexOf ("呼和浩特")==0)
				{
					chkrightpos=146;
				}


				int chkwaterlen=0;

				SizeF	chkstrsize;

				chkstrsize=new SizeF();

				chkstrsize=chk1Graph.MeasureString (chkwatertxt,new Font("黑体",9,FontStyle.Regular));

				chkwaterlen=(int)chkstrsize.Width;



				// Each pass draws one address line and moves down 14 pixels; any remainder of 11
				// characters or fewer is drawn whole as the last line.
				while(chkaddrlen>0)
				{
					if(chkaddrlen>11)
					{
						chkshowlen=11;
						do
						{
							// The candidate line grows one character at a time while it is
							// narrower than the target and characters remain; a width within 2
							// pixels of the target is accepted.
							chkcardaddrapp=chkcardaddr.Substring (chkinchkpos,chkshowlen);
							chkstrsize=chk1Graph.MeasureString (chkcardaddrapp,new Font("黑体",9,FontStyle.Regular));
							if(chkstrsize.Width>=chkwaterlen-2 && chkstrsize.Width <= chkwaterlen+2)
								break;

							if(chkstrsize.Width <chkwaterlen )
							{
								if(!(chkaddrlen >11  &&  chkshowlen+1<=chkaddrlen  ))
									break;
								else
									++chkshowlen;
							}
							else
								break;

						}while(1>0);
							
						// If the last growth step overshot the target by more than 2 pixels, one
						// character is dropped before drawing.
						if(chkstrsize.Width >chkwaterlen+2)
							--chkshowlen;
						chk1Graph.DrawString (chkcardaddr.Substring (chkinchkpos,chkshowlen),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,
							chkrightpos);
						chkinchkpos += chkshowlen;
						chkaddrlen -=chkshowlen;
					}
					else
					{
						chk1Graph.DrawString (chkcardaddr.Substring (chkinchkpos,chkaddrlen),new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),125,
							chkrightpos);
						chkinchkpos += chkaddrlen;
						chkaddrlen -=chkaddrlen;
					}
					chkrightpos += 14;
				}
				
				chk1Graph.DrawString (prt_2police,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),515,
					189);
				string chkcardexpr;
				chkcardexpr=prt_2validate;
				// A 17-character validity string gets dots inserted right to left so earlier
				// indexes stay valid: "20100101-20200101" becomes "2010.01.01-2020.01.01".
				if(chkcardexpr.Length >=17)
				{
					chkcardexpr=chkcardexpr.Insert (15,".");
					chkcardexpr=chkcardexpr.Insert (13,".");

					chkcardexpr=chkcardexpr.Insert (6,".");
					chkcardexpr=chkcardexpr.Insert (4,".");

					chk1Graph.DrawString (chkcardexpr,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),515,
						215);

				}
				else
				{
					// Shorter strings containing the marker text after position 0 get dots only in
					// the start date; anything else is drawn unchanged.
					if(chkcardexpr.IndexOf ("长期")>0)
					{
						chkcardexpr=chkcardexpr.Insert (6,".");
						chkcardexpr=chkcardexpr.Insert (4,".");

						chk1Graph.DrawString (chkcardexpr,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),515,
							215);

					}
					else
						chk1Graph.DrawString (this.prt_2validate,new Font("黑体",9,FontStyle.Regular),new SolidBrush(Color.Black),515,
						215);
				}


				try
				{
					// The checked photo arrives as base64 text; an empty string skips it, and a
					// decode or image error is caught so drawing continues.
					if (this.chkresult_chkpic.Length >0)
					{
						System.IO.MemoryStream read_in_decodebase64;
						byte[] convret;

						convret =Convert.FromBase64String (this.chkresult_chkpic);

						read_in_decodebase64 =new MemoryStream ();

						read_in_decodebase64.Write (convret,0,convret.Length);
						read_in_decodebase64.Position =0;
						Bitmap chkimageread=new Bitmap (read_in_decodebase64);

						// The checked photo is placed at y = 61+46+168 = 275 with the same
						// 102-pixel proportional scaling as the card photo.
						chk1Graph.DrawImage (chkimageread,new Rectangle (
							569,
							61+46+168,
							102,102 * chkimageread.Height /chkimageread.Width),new Rectangle (0,0,chkimageread.Width,chkimageread.Height),GraphicsUnit.Pixel);
						chkimageread.Dispose ();
						read_in_decodebase64.Close ();
					}
				}
				catch
				{
				}


				chk1Graph.DrawString (chkresult_name,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),240,
					284);

				chk1Graph.DrawString (chkresult_idno,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),240,
					284+32);

				string chkresulttext;
				chkresulttext=this.chkresult_chkstr;
				// Only the part of the result text before the first semicolon is printed, when a
				// semicolon appears after position 0.
				if(chkresulttext.IndexOf (";")>0)
				{
					int gg=chkresulttext.IndexOf (";");
					chkresulttext=chkresulttext.Substring (0,gg);
					chk1Graph.DrawString (chkresulttext,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),240,
						284+32+31);
				}
				else
					chk1Graph.DrawString (chkresult_chkstr,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),240,
						284+32+31);



				chk1Graph.DrawString (chkresult_police,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),240,
					378);

				// The node sequence number, local sequence number and user code come from globals
				// set by earlier reads and queries.
				chk1Graph.DrawString (Globals.gl_nodesequenceno,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),620,
					11);

				chk1Graph.DrawString (Globals.gl_sequenceno,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),620,
					253);

				chk1Graph.DrawString (Globals.gl_usercode,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),115,
					419);
			
				string localbusinesscodename;
				// Codes 1 to 5 map to fixed labels; any other code prints as "0" followed by the
				// number, for example 7 gives "07".
				localbusinesscodename="0" + Globals.gl_BusinessCode.ToString ();
				if(Globals.gl_BusinessCode==1)
					localbusinesscodename="银行帐户业务";
				else if(Globals.gl_BusinessCode==2)
					localbusinesscodename="信贷及征信业务";
				else if(Globals.gl_BusinessCode==3)
					localbusinesscodename="支付结算业务";
				else if(Globals.gl_BusinessCode==4)
					localbusinesscodename="反洗钱业务";
				else if(Globals.gl_BusinessCode==5)
					localbusinesscodename="其他业务";

				chk1Graph.DrawString (localbusinesscodename,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),425,
					419);
				chk1Graph.DrawString (Globals.gl_querydatetime,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),581,
					419);

				chk1Graph.DrawString (Globals.gl_samnumber,new Font("宋体",9,FontStyle.Regular),new SolidBrush(Color.Black),133,
					436);

					FileStream saveprtstream;
					// OpenOrCreate writes into a fresh file because the old slip was deleted at
					// the start of the method.
					saveprtstream=new FileStream(@"\flash disk\打印件.jpg",FileMode.OpenOrCreate);
				
					chkback1.Save(saveprtstream,System.Drawing.Imaging.ImageFormat.Jpeg);
					saveprtstream.Close();
				
					// The slip's device context is what the local print call renders from.
					IntPtr hdcPrinter = chk1Graph.GetHdc();  

#region	//usb printer
				// Both the "local" and "PRTTOFILE" modes go through the same device-context print
				// call and then bump the print count.
				if(Globals.prtserverip.IndexOf("local",0) >=0  || Globals.prtserverip.ToUpper ().IndexOf ("PRTTOFILE",0) >=0  )
				{
					IDCardProc.IDCardReader.YAPrintIDCard (hdcPrinter, 0, 0, chkback1.Width, chkback1.Height);
					SysUtils.UpdatePrtCount (0);
				}
#endregion

#region	//NetForIp
				else 
				{
					// "client:" and "server:" both send the JPEG bytes of the slip to a TCP print
					// server.
					if(Globals.prtserverip.IndexOf ("client:",0) >=0 || Globals.prtserverip.IndexOf ("server:",0) >=0)
					{
						try
						{

							// The slip is saved below: the device context, which would keep it
							// locked, is given back first.
							chk1Graph.ReleaseHdc(hdcPrinter);
							MemoryStream tmpstream=new MemoryStream ();
							
							chkback1.Save(tmpstream,System.Drawing.Imaging.ImageFormat.Jpeg);
						
							tmpstream.Position =0;
							if(tmpstream.Length >0)
							{
								byte[] tmpbuffer=new byte[tmpstream.Length];
								tmpstream.Read (tmpbuffer,0,(int)tmpstream.Length);
								tmpstream.Close();
							
								string chkaddr;
								int	zzlen;
								int	startpos=0;
							
							
								// Both prefixes are seven characters long, so everything after the
								// seventh character is parsed as the server's IP address.
								chkaddr=Globals.prtserverip.Substring (7,Globals.prtserverip.Length-7);
								this.client = new TcpClient();
								try
								{
									this.client.Connect(System.Net.IPAddress.Parse(chkaddr), Globals.prtserverport);
								}
								catch
								{
									chk1Graph.Dispose();
									chkback1.Dispose ();
									return false;
								}
							
								zzlen=tmpbuffer.Length;


								startpos=0;

								// The payload length is sent first as 4 big-endian bytes: 25000
								// bytes is sent as 0x00, 0x00, 0x61, 0xA8.
								byte[] packlen=new byte[4];
								packlen[0]=(byte)((zzlen >> 24)& 0xff)  ;
								packlen[1]=(byte)((zzlen >> 16)& 0xff)  ;
								packlen[2]=(byte)((zzlen >> 8)& 0xff)  ;
								packlen[3]=(byte)(zzlen & 0xff)  ;

								//提交大小
								this.client.Client.Send (packlen ,0,4,SocketFlags.None);

								// The payload goes out in 10240-byte chunks with a 100 ms pause
								// after each; 25000 bytes are sent as 10240, 10240 and 4520.
								do
								{
									if(zzlen >10240)
									{
										this.client.Client.Send (tmpbuffer,startpos,10240,SocketFlags.None);
										zzlen=zzlen-10240;
									}
									else
									{
										this.client.Client.Send (tmpbuffer,startpos,zzlen,SocketFlags.None);
										zzlen=0;
									}

									System.Threading.Thread.Sleep(100);

									startpos +=10240;
								}while(zzlen >0);
							
								// The print count is only updated when the server returns its
								// acknowledgement; otherwise the method reports failure.
								if(SysUtils.RecvSocketPrtACK (this.client.Client))
								{
									SysUtils.UpdatePrtCount (0);
								}
								else 
								{
									chk1Graph.Dispose();
									chkback1.Dispose ();
									this.client.Close();
									return false;
								}
							}
							else
							{
								tmpstream.Close();
								chk1Graph.Dispose();
								chkback1.Dispose ();

								return false;
							}



						}
						catch
						{
							chk1Graph.Dispose();
							chkback1.Dispose ();
							this.client.Close();
							return false;
						}
						this.client.Close();
					}
					else if(Globals.prtserverip .ToUpper () .IndexOf ("PRTTOIP:",0) >=0)
					{
						
						try
						{

							IDCardProc.IDCardReader.YAPrintIDCard (hdcPrinter, 0, 0, chkback1.Width, chkback1.Height);

							byte[] tmpbuffer=null ;
							int tmpbufferlen=0;
							if(File.Exists(@"\FLASH DISK\prtfile.bin"))
							{
								try
								{
									FileStream prtstream=new FileStream(@"\FLASH DISK\prtfile.bin",FileMode.Open);
									if(prtstream.Length >0)
									{
										tmpbuffer =new byte[prtstream.Length];
										prtstream.Read(tmpbuffer,0,(int)prtstream.Length);
										tmpbufferlen=(int)prtstream.Length;

										prtstream.Close();
									}
									else
									{
										prtstream.Close();
									}
								}
								catch
								{
								}
							}

							// A missing or empty print file counts as failure, since nothing can
							// be sent.
							if(tmpbufferlen >0)
							{
							
								string chkaddr;
								int	zzlen;
								int	startpos=0;
							
								// "PRTTOIP:" is eight characters, so the IP address starts at the
								// ninth character.
								chkaddr=Globals.prtserverip.Substring (8,Globals.prtserverip.Length-8);
							
								this.client = new TcpClient();
								try
								{
									this.client.Connect(System.Net.IPAddress.Parse(chkaddr), Globals.prtserverport);
								}
								catch
								{
									chk1Graph.Dispose();
									chkback1.Dispose ();
									return false;
								}
							
								zzlen=tmpbufferlen;
							
								startpos=0;
								{
								do
								{
									if(zzlen >10240)
									{
										this.client.Client.Send (tmpbuffer,startpos,10240,SocketFlags.None);
										zzlen=zzlen-10240;
									}
									else
									{
										this.client.Client.Send (tmpbuffer,startpos,zzlen,SocketFlags.None);
										zzlen=0;
									}
									
									System.Threading.Thread.Sleep(100);

									startpos +=10240;
								}while(zzlen >0);
							
								SysUtils.UpdatePrtCount (0);

								}

								
							
							
								this.client.Close();
							}
							else
							{
								chk1Graph.Dispose();
								chkback1.Dispose ();

								return false;

							}
						
						}
						catch
						{
							chk1Graph.Dispose();
							chkback1.Dispose ();

							return false;
						}
					}
					else 
					{
						// Any printer address matching none of the known modes fails without
						// printing.
						chk1Graph.Dispose();
						chkback1.Dispose ();

						return false;
					}
				}
				#endregion

				// Success path: the graphics and template bitmap are released before returning
				// true.
				chk1Graph.Dispose();
				chkback1.Dispose ();
				
			}
			catch(Exception)
			{
				// Either object may still be null if the failure happened before it was created.
				if(chk1Graph!=null)
				{
					chk1Graph.Dispose();
				}
				
				if(chkback1!=null)
				{
					chkback1.Dispose ();

				}

				return false;
			}

			return true;
		}

	}
}
