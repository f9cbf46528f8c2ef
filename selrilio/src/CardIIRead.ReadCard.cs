/*
 * Polls an identity card reader on each timer tick and, when a card with a new number is read,
 * builds two byte packets from its data, shows its fields and photo, draws them onto a card
 * template image, saves the reader's raw bytes to a file and logs the read to a SQL Server CE
 * table. The reader fills idcardinfo (text fields) and idcardinfobuff (raw bytes), and everything
 * after that reads from these two objects, the text boxes and the prt_2 fields kept for printing.
 * timer1 is switched off while a tick does its work and switched back on at the end of each reader
 * path. Failed reads and idle ticks add to readtimeout, and once it reaches localreadcardtimeout
 * the display is cleared back to the blank template.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Data;
using System.Text;
using IxteLix.CommonUtils;
using System.Data.SqlServerCe;
using WinFormHelper;
namespace selrilio
{
public partial class CardIIRead : System.Windows.Forms.Form
{
		/// <summary>
		/// Called on every tick of timer1 and does all the reading, drawing, saving and logging on
		/// the UI thread. In the reader branch the try block and its catch both end by enabling
		/// timer1 again, so the next poll waits until this one finishes.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			int i;
			// When the port is not 0xff the card reader is polled. When it is 0xff, the tick only
			// counts toward the display timeout.
			if (Globals.gl_readerport != 0xff)
			{
				tmpidcardlen[0] = 2048;
				idcardinfo.CardNo = "";				
				if (idcardbuff==null || tmpidcardbuff==null || tmpidcardlen==null) MessageBox.Show("error:"+idcardinfo.Name);
				try
				{
					timer1.Enabled=false;
					// datalen is set to 2048 before every read. After a successful read its value
					// is used as the byte count to copy into idcardbuff and to write to the .bin
					// file.
					idcardinfobuff.datalen=2048;
					if (readerled>0) CommonUtils.ClearGpio(readerled);
					// The path passed here is the same one the photo is loaded from when the
					// template is composed further down.
					if (IDCardProc.IDCardReader.ReadCardInfoToBuffer("\\flash disk\\tmpimg.jpg",ref idcardinfo,ref idcardinfobuff))
					{
						if (readerled>0) CommonUtils.SetGpio(readerled);
						// A successful read resets the count of failed ticks, so only consecutive
						// failures can reach localreadcardtimeout.
						readtimeout=0;
						lbl_state.Text="";
						Globals.gl_chkresult="";
						// A card whose number matches the one already shown is not processed
						// again; the timer is just re-enabled, so a card left on the reader is
						// handled once.
						if (tb_2idno.Text != idcardinfo.CardNo)
						{							
							chkresultdlg.Hide();
							// The timer stays off while SysUtils.CheckDBRecord runs with the save
							// flag and save count.
							timer1.Enabled=false;							
							if (Globals.gl_ReadCardBeep==1) 
							{
								// Pin 88 is driven one way here and the opposite way after the
								// template loads, with the polarity chosen by whether the reader
								// is on port 1.
								if (Globals.gl_readerport==1) CommonUtils.ClearGpio(88);
								else CommonUtils.SetGpio(88);
							}
							SysUtils.CheckDBRecord(Globals.gl_chksave, Globals.gl_savecount);
							timer1.Enabled=true;
							tb_2newaddr.Text="";
							Globals.gl_NewAddress="";
							// ShowDialog runs its own message loop, so the timer is turned off
							// around the modal address dialog to keep ticks from firing while it
							// is open.
							if (Globals.gl_InputNewAddr==1)
							{
								timer1.Enabled=false;
								InputNewAddress inputnewaddr_dlg = new selrilio.InputNewAddress();
								// The dialog starts with the card's appended address if there is
								// one, otherwise with the main address.
								if (idcardinfo.AppendAddres.Length > 0)
									inputnewaddr_dlg.SetNewAddr(idcardinfo.AppendAddres);
								else
									inputnewaddr_dlg.SetNewAddr(idcardinfo.Address);
								inputnewaddr_dlg.ShowDialog();
								// The dialog result decides the new address: on success the text
								// comes from Globals.gl_NewAddress, which was cleared just before
								// the dialog opened.
								if (inputnewaddr_dlg.execrtn)
									tb_2newaddr.Text = Globals.gl_NewAddress; 
								else
									tb_2newaddr.Text = "";								
								inputnewaddr_dlg.Dispose();
								this.Refresh();
								timer1.Enabled=true;
							}							
							serialreader=0;							
							// Copies exactly datalen bytes, so the reader's reported length
							// decides how much of idcardbuff is overwritten.
							idcardlen[0]=idcardinfobuff.datalen;
							for (i=0;i<idcardlen[0];i++)
							{
								idcardbuff[i]=idcardinfobuff.databuff[i];
							}
							// With police trimming on and a count from 1 to 14, the 15 two-byte
							// units at bytes 172 to 201 keep only the first gl_PoliceCount units.
							// For example, a count of 3 keeps bytes 172 to 177 and zeroes bytes
							// 178 to 201.
							if (Globals.gl_PoliceCut==1 &&
								Globals.gl_PoliceCount > 0 && Globals.gl_PoliceCount < 15)
							{
								for (i=0;i<15;i++)
								{
									if (i >= 0 && i < Globals.gl_PoliceCount)
									{
										idcardbuff[172+i*2] = idcardinfobuff.databuff[172+i*2];
										idcardbuff[172+i*2+1] = idcardinfobuff.databuff[172+i*2+1];
									}
									else
									{
										idcardbuff[172+i*2] = 0;
										idcardbuff[172+i*2+1] = 0;							
									}
								}
							}
							// Byte 1294 becomes the XOR of bytes 5 to 1293 (i + 5 for i from 0 to
							// 1288). It is computed after the police trimming, so zeroed units are
							// part of the value.
							idcardbuff[1294]=0;
							for(i=0;i<1289;i++)
							{
								idcardbuff[1294]=(byte)((int)idcardbuff[1294]^(int)idcardbuff[i+5]);
							}
							// Every byte of idcardtext starts as a space (32), so field positions
							// that are not written stay space-padded.
							for (i=0;i<idcardtext.Length;i++) idcardtext[i]=32;
							System.Text.Encoding srcencode = Encoding.Unicode; 
							// Each field is converted from UTF-16 to code page 936. ASCII digits
							// take one byte and each Chinese character takes two, so an 18-digit
							// card number fills bytes 118 to 135 and a three-character name fills
							// bytes 7 to 12.
							System.Text.Encoding destencode = Encoding.GetEncoding(936); 
							
							byte[] temp = srcencode.GetBytes(idcardinfo.Name); 
							byte[] temp1 = Encoding.Convert(srcencode, destencode, temp); 
							// The packet starts with fixed bytes 0 to 6, and each field is copied
							// in at a fixed offset: name 7, birthday 40, address 48, card number
							// 118, police 136, start date 166, end date 174 and new or appended
							// address 182.
							idcardtext[0]=0xaa;idcardtext[1]=0xaa;idcardtext[2]=0xaa;
							idcardtext[3]=0x96;idcardtext[4]=0x69;
							idcardtext[5]=0x00;
							idcardtext[6]=0xf6;
							for (i=0;i<temp1.Length;i++) idcardtext[7+i]=temp1[i]; 		
							
							temp = srcencode.GetBytes(idcardinfo.Birthday); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[40+i]=temp1[i]; 		
							// Bytes 37 to 39 come from the raw card buffer at offsets 44, 46 and
							// 48, not from a converted string.
							idcardtext[37]=idcardbuff[44];
							idcardtext[38]=idcardbuff[46];
							idcardtext[39]=idcardbuff[48];
						
							temp = srcencode.GetBytes(idcardinfo.Address); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[48+i]=temp1[i]; 

							temp = srcencode.GetBytes(idcardinfo.CardNo); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[118+i]=temp1[i]; 

							temp = srcencode.GetBytes(idcardinfo.Police); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[136+i]=temp1[i]; 

							temp = srcencode.GetBytes(idcardinfo.ValidStartDate); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[166+i]=temp1[i]; 

							temp = srcencode.GetBytes(idcardinfo.ValidEndDate); 
							temp1 = Encoding.Convert(srcencode, destencode, temp); 							
							for (i=0;i<temp1.Length;i++) idcardtext[174+i]=temp1[i]; 
							// The address at offset 182 is the typed new address when there is
							// one, otherwise the card's appended address. An empty result leaves
							// those bytes as spaces.
							if (tb_2newaddr.Text.Length > 0)
								temp=srcencode.GetBytes(tb_2newaddr.Text);
							else
								temp=srcencode.GetBytes(idcardinfo.AppendAddres); 
							if (temp.Length > 0)
							{
								temp1 = Encoding.Convert(srcencode, destencode, temp); 		
								
								for (i=0;i<temp1.Length;i++) idcardtext[182+i]=temp1[i]; 
							}
							
							// Byte 252 receives the XOR of bytes 5 to 251 (the length 0xF6 and the
							// text), as byte 1294 does for idcardbuff.
							idcardtext[252]=0;
							for (i=0;i<247;i++)
							{
								idcardtext[252]=(byte)((int)idcardtext[252]^(int)idcardtext[5+i]);
							}
							// The text boxes are filled here, and the template drawing below reads
							// its text back from these boxes rather than from idcardinfo.
							tb_2idno.Text=idcardinfo.CardNo;
							tb_2name.Text=idcardinfo.Name;
							tb_2nation.Text=idcardinfo.Nation;
							tb_2address.Text=idcardinfo.Address;
							tb_2sex.Text= idcardinfo.Sex;
							tb_2birthday.Text= idcardinfo.Birthday;
							tb_2police.Text= idcardinfo.Police;
							tb_2validate.Text= idcardinfo.ValidStartDate+"-"+idcardinfo.ValidEndDate;
							// The appended card address is shown only when no new address was
							// entered; the address shown is kept for printing.
							if (tb_2newaddr.Text.Length <= 0)
							{
								tb_2newaddr.Text = idcardinfo.AppendAddres;
							}
							prt_2newaddr = tb_2newaddr.Text;
							prt_2idno=idcardinfo.CardNo;
							prt_2name= idcardinfo.Name;
							prt_2nation=idcardinfo.Nation;
							prt_2address=idcardinfo.Address;
							prt_2sex= idcardinfo.Sex;
							prt_2birthday= idcardinfo.Birthday;
							prt_2police= idcardinfo.Police;
							prt_2validate= idcardinfo.ValidStartDate+"-"+idcardinfo.ValidEndDate;

							// The print button appears only after a successful read, and the
							// timeout reset hides it again.
							btn_prtcard.Visible=true;
							// The previous photo is disposed before the new card's images are
							// loaded.
							if (pictureBox1.Image!=null)
							{
								pictureBox1.Image.Dispose();
								pictureBox1.Image=null;							
							}
							Bitmap tmpbitmap1=null;
							// The template is read fully into memory and the bitmap is built from
							// a MemoryStream copy, so the file stream can be closed at once. If
							// anything fails, the empty catch leaves tmpbitmap1 null and all
							// template drawing is skipped.
							if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp"))
							{
								byte[] bytebuff=null;
								int bytelen=0;
								try
								{
									FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp", FileMode.Open);
									if(fs.Length>0)
									{
										bytebuff=new byte[fs.Length];
										fs.Read(bytebuff,0, (int)fs.Length);
										bytelen=(int)fs.Length;
										Stream fake = new MemoryStream();
										fake.Write(bytebuff,0,bytelen);
										fake.Position = 0;
										tmpbitmap1=new Bitmap(fake);
										fake.Close();	
									}
									fs.Close();
								}
								catch
								{
								}
							}
							if (Globals.gl_ReadCardBeep==1) 
							{
								if (Globals.gl_readerport==1) CommonUtils.SetGpio(88);
								else CommonUtils.ClearGpio(88);
							}				
							if (tmpbitmap1!=null)
							{
								Graphics graph=null;		
								graph=Graphics.FromImage(tmpbitmap1);
								if (graph!=null)
								{
									// All positions are pixel coordinates on the template bitmap.
									// Name and sex go at x 38, and nation goes at x 112 on the
									// same row as sex.
									graph.DrawString(tb_2name.Text,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),38, 5);
									string tb_2nation1 = tb_2nation.Text;
									// Nation text is cut at the first "族" when that character is
									// not at the start. For example, "汉族" draws as "汉", while a
									// string without it is drawn whole.
									if(tb_2nation1.IndexOf("族")>0){
										int index = tb_2nation1.IndexOf("族");
										tb_2nation1 = tb_2nation1.Substring(0,index);
										graph.DrawString(tb_2nation1,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),112, 31);
									}else{
										graph.DrawString(tb_2nation1,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),112, 31);
									}
									graph.DrawString(tb_2sex.Text,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),38, 31);
									// A birthday of at least eight characters is read as yyyyMMdd.
									// The year is drawn at x 38, the month at x 96 and the day at
									// x 128, with a leading zero replaced by a space. For example,
									// "19850307" draws as "1985", " 3" and " 7".
									if (tb_2birthday.Text.Length>=8)
									{
										graph.DrawString(tb_2birthday.Text.Substring(0,4),new Font("黑体", 12,FontStyle.Bold),new SolidBrush(Color.Black),38, 56);
									
										string str = tb_2birthday.Text.Substring(4,2);
										if(str.Substring(0,1).CompareTo("0")!=0){
											graph.DrawString(tb_2birthday.Text.Substring(4,2),new Font("黑体", 12,FontStyle.Bold),new SolidBrush(Color.Black),96, 56);
										}else{
											str = " " + str.Substring(1,1);
											graph.DrawString(str,new Font("黑体", 12,FontStyle.Bold),new SolidBrush(Color.Black),96, 56);
										}
										str = tb_2birthday.Text.Substring(6,2);
										if(str.Substring(0,1).CompareTo("0")!=0){
											graph.DrawString(tb_2birthday.Text.Substring(6,2),new Font("黑体", 12,FontStyle.Bold),new SolidBrush(Color.Black),128, 56);
										}else{
											str = " " + str.Substring(1,1);
											graph.DrawString(str,new Font("黑体", 12,FontStyle.Bold),new SolidBrush(Color.Black),128, 56);
										}
									}
									// The wrap width is the measured width of a fixed reference
									// string in the same font. Lines are drawn at x 38, starting
									// at y 80 and moving down 15 px each line.
									if (tb_2address.Text.Length > 0)
									{		
										string txt=tb_2address.Text;
										string txt1="";
										string txt2="某某市某某区某某街道某";										
										int txtsize=txt.Length;
										int sp=0;
										int ep=80;
										int posi=11;
										int stdw=0;
										SizeF tmpzoomsize = new SizeF();
										tmpzoomsize=graph.MeasureString(txt2,new Font("黑体", 11,FontStyle.Bold));
										stdw=(int)tmpzoomsize.Width;
										while(txtsize > 0)
										{
											// A line with more than 11 characters left starts at
											// 11 characters and grows one character at a time
											// while it is narrower than the reference. It stops
											// when it is within 2 px of the reference or wider,
											// and drops back one character if it ended more than 2
											// px too wide. For example, with 25 characters left
											// and 11 fitting the width, the lines hold 11, 11 and
											// 3 characters.
											if (txtsize > 11)
											{												
												posi=11;
												while(true)
												{
													txt1=txt.Substring(sp,posi);
													tmpzoomsize=graph.MeasureString(txt1,new Font("黑体", 11,FontStyle.Bold));
													if (tmpzoomsize.Width >= stdw-2 && tmpzoomsize.Width <= stdw+2) break;
													if (tmpzoomsize.Width < stdw)
													{
														// The limit posi + 1 <= txtsize keeps Substring(sp,
														// posi) inside the characters that remain.
														if (txtsize > 11 && (posi+1) <= txtsize)
															posi++;
														else break;
													}
													else
													{
														break;
													}
												}
												if (tmpzoomsize.Width > stdw+2) posi--;
												graph.DrawString(txt.Substring(sp,posi),new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),38, ep);
												sp = sp + posi;
												txtsize = txtsize - posi;
											}
											else
											{
												graph.DrawString(txt.Substring(sp,txtsize),new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),38, ep);
												sp=sp+txtsize;
												txtsize=0;
											}
											ep=ep+15;
										}										
									}
										
									// The card number is drawn alone in a different font at (85,
									// 129).
									graph.DrawString(tb_2idno.Text,new Font("Arial Unicode MS", 12,FontStyle.Bold),new SolidBrush(Color.Black),85, 129);
									// The issuing authority uses the same wrapping as the address,
									// with a longer reference string. It is drawn at x 71,
									// starting at y 145 and moving down 14 px each line.
									if (tb_2police.Text.Length > 0)
									{
										string txt=tb_2police.Text;
										string txt1="";
										string txt2="中国人民解放军中国人民解放军中国人民解放军";												
										int txtsize=txt.Length;
										int sp=0;
										int ep=145;
										int posi=11;
										int stdw=0;
										SizeF tmpzoomsize = new SizeF();
										tmpzoomsize=graph.MeasureString(txt2,new Font("黑体", 11,FontStyle.Bold));
										stdw=(int)tmpzoomsize.Width;
										while(txtsize > 0)
										{
											if (txtsize > 11)
											{	
																							
												posi=11;
												while(true)
												{
													txt1=txt.Substring(sp,posi);
													tmpzoomsize=graph.MeasureString(txt1,new Font("黑体", 11,FontStyle.Bold));
													if (tmpzoomsize.Width >= stdw-2 && tmpzoomsize.Width <= stdw+2) break;
													if (tmpzoomsize.Width < stdw)
													{
														if (txtsize > 11 && (posi+1) <= txtsize)
															posi++;
														else break;
													}
													else
													{
														break;
													}
												}
												if (tmpzoomsize.Width > stdw+2) posi--;
												graph.DrawString(txt.Substring(sp,posi),new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),71, ep);
												sp=sp+posi;
												txtsize=txtsize-posi;
											}
											else
											{
												graph.DrawString(txt.Substring(sp,txtsize),new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),71, ep);
												sp=sp+txtsize;	
												txtsize=0;
											}
											ep=ep+14;
										}
									}
									
									
									string txt3 = tb_2validate.Text;
									// A validity string of at least 17 characters is taken as
									// yyyyMMdd-yyyyMMdd, and dots are inserted from right to left
									// so the earlier offsets do not shift. For example,
									// "20150101-20250101" becomes "2015.01.01-2025.01.01". Shorter
									// text is drawn unchanged.
									if (txt3.Length >= 17)
									{
										txt3 = txt3.Insert(15,".");
										txt3 = txt3.Insert(13,".");
										txt3 = txt3.Insert(6,".");
										txt3 = txt3.Insert(4,".");
										graph.DrawString(txt3,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),71, 171);
									}
									else
									{
										graph.DrawString(txt3,new Font("黑体", 11,FontStyle.Bold),new SolidBrush(Color.Black),71, 171);
									}									
									// The new address uses the same wrapping in a 9-point font.
									// Lines start at 11 characters, are drawn at x 71 and start at
									// y 185, moving down 14 px each line.
									if (tb_2newaddr.Text.Length > 0)
									{
										string txt=tb_2newaddr.Text;
										string txt1="";
										string txt2="中国人民解放军中国人民解放军中国人民解";										
										int txtsize=txt.Length;
										int sp=0;
										int ep=185;
										int posi=9;
										int stdw=0;
										SizeF tmpzoomsize = new SizeF();
										tmpzoomsize=graph.MeasureString(txt2,new Font("黑体", 9,FontStyle.Bold));
										stdw=(int)tmpzoomsize.Width;
										while(txtsize > 0)
										{
											if (txtsize > 11)
											{												
												posi=11;
												while(true)
												{
													txt1=txt.Substring(sp,posi);
													tmpzoomsize=graph.MeasureString(txt1,new Font("黑体", 9,FontStyle.Bold));
													if (tmpzoomsize.Width >= stdw-2 && tmpzoomsize.Width <= stdw+2) break;
													if (tmpzoomsize.Width < stdw)
													{
														if (txtsize > 11 && (posi+1) <= txtsize)
															posi++;
														else break;
													}
													else
													{
														break;
													}
												}
												if (tmpzoomsize.Width > stdw+2) posi--;
												graph.DrawString(txt.Substring(sp,posi),new Font("黑体", 9,FontStyle.Bold),new SolidBrush(Color.Black),71, ep);
												sp=sp+posi;
												txtsize=txtsize-posi;
											}
											else
											{
												graph.DrawString(txt.Substring(sp,txtsize),new Font("黑体", 9,FontStyle.Bold),new SolidBrush(Color.Black),71, ep);
												sp=sp+txtsize;	
												txtsize=0;
											}
											ep=ep+14;
										}
									}
									if (File.Exists("\\flash disk\\tmpimg.jpg"))
									{
										byte[] bytebuff=null;
										int bytelen=0;
										try
										{
											FileStream fs = new FileStream("\\flash disk\\tmpimg.jpg", FileMode.Open);
											if(fs.Length>0)
											{
												bytebuff=new byte[fs.Length];
												fs.Read(bytebuff,0, (int)fs.Length);
												bytelen=(int)fs.Length;
												Stream fake = new MemoryStream();
												fake.Write(bytebuff,0,bytelen);
												fake.Position = 0;
												Bitmap picimg=new Bitmap(fake);
												fake.Close();
												ImageAttributes imageAttr = new ImageAttributes();
												// White is made transparent with the color key, so
												// the photo's white background lets the template
												// show through. The photo is scaled to 102 px wide
												// with its aspect kept; for example, a 102 by 126
												// photo is drawn 126 px high at (215, 1).
												imageAttr.SetColorKey(Color.White,Color.White);											
												graph.DrawImage(picimg, new Rectangle(215,1,102,102*picimg.Height/picimg.Width),0,0,picimg.Width, picimg.Height,GraphicsUnit.Pixel, imageAttr);					
											}
											fs.Close();
										}
										catch
										{
										}
									}															
									// The Graphics object is released before the composed bitmap
									// is handed to pictureBox3, and the image it replaces is
									// disposed first.
									graph.Dispose();								
									if (pictureBox3.Image!=null)
									{
										pictureBox3.Image.Dispose();
										pictureBox3.Image=null;							
									}
									pictureBox3.Image=tmpbitmap1;
									pictureBox3.Refresh();
									Application.DoEvents();
								}
							}
							// This photo is loaded from the application directory, not from the
							// flash disk path given to the reader. The box height is scaled to the
							// image's aspect with integer division; for example, a width of 100
							// and a 102 by 126 image give 12600 / 102 = 123.
							if(File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\tmpimg.jpg"))
							{
								byte[] bytebuff=null;
								int bytelen=0;
								try
								{
									FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\tmpimg.jpg", FileMode.Open);
									if(fs.Length>0)
									{
										bytebuff=new byte[fs.Length];
										fs.Read(bytebuff,0, (int)fs.Length);
										bytelen=(int)fs.Length;
										Stream fake = new MemoryStream();
										fake.Write(bytebuff,0,bytelen);
										fake.Position = 0;
										Bitmap picimg=new Bitmap(fake);
										pictureBox1.Height=pictureBox1.Width*picimg.Height/picimg.Width;
										pictureBox1.Image=picimg;
										fake.Close();	
										if (pictureBox1.Visible==false) 
											pictureBox1.Visible=true;
									}
									fs.Close();
								}
								catch
								{
								}
							}	
							try
							{
								if (!Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\data")) //如果不存在
								{
									Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\data"); //创建新路径
								}
								// Any earlier file for the same card number is deleted, so
								// data\<card number>.bin holds only the latest read. The bytes
								// written come from idcardinfobuff, which means the file holds the
								// reader's bytes without the police trimming or byte 1294 applied
								// to idcardbuff.
								if(File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\data\\"+tb_2idno.Text+".bin"))
								{
									File.Delete(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\data\\"+tb_2idno.Text+".bin");
								}
								try
								{
									FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\data\\"+tb_2idno.Text+".bin", FileMode.Create);
									//通过FileStream 对象的 Write方法写入数据
									fs.Write(idcardinfobuff.databuff,0,(int)idcardlen[0]);
									fs.Close();
								}
								catch
								{																	
								}
							}
							catch(Exception)
							{
							}
							DateTime currtime=System.DateTime.Now;
							// resultcode is written into the SQL text as the literal 901204, while
							// every other value except idtype '2' is passed as a parameter.
							String resultcode="901204";							
							try
							{								
								SysUtils.GetLocalSequenceno();
								SqlCeCommand sqlceCmd = Globals.gl_conn.CreateCommand();
								sqlceCmd.CommandText = "insert into idcarddata (usercode,name,idno,querydate,querytime,sequenceno,resultcode,idtype,newaddr,nodesequenceno,businesscode) "+
									"values(@usercode,@name,@idno,@querydate,@querytime,@sequenceno,"+resultcode+",'2',@newaddr,@nodesequenceno,@businesscode)";
								sqlceCmd.Parameters.AddWithValue("@usercode", Globals.gl_usercode ?? "");
								sqlceCmd.Parameters.AddWithValue("@name", tb_2name.Text);
								sqlceCmd.Parameters.AddWithValue("@idno", tb_2idno.Text);
								sqlceCmd.Parameters.AddWithValue("@querydate", string.Format("{0:yyyyMMdd}", currtime));
								sqlceCmd.Parameters.AddWithValue("@querytime", string.Format("{0:HHmmss}", currtime));
								// The sequence counter is incremented before use, after
								// SysUtils.GetLocalSequenceno has run, and the same incremented
								// value is copied to Globals.gl_sequenceno below.
								sqlceCmd.Parameters.AddWithValue("@sequenceno", (++Globals.gl_LocalSequenceno).ToString());
								sqlceCmd.Parameters.AddWithValue("@newaddr", tb_2newaddr.Text);
								sqlceCmd.Parameters.AddWithValue("@nodesequenceno", Globals.gl_nodesequenceno ?? "");
								// The business code is stored as the combo box index, so "-1" is
								// saved when nothing is selected.
								sqlceCmd.Parameters.AddWithValue("@businesscode", cb_businesscode.SelectedIndex.ToString());
								sqlceCmd.ExecuteNonQuery();								
								sqlceCmd.Dispose();
								// The connection is closed and reopened between
								// SysUtils.BeginShareLocked and SysUtils.EndShareLocked.
								SysUtils.BeginShareLocked();
								Globals.gl_conn.Close();
								Globals.gl_conn.Open();
								SysUtils.EndShareLocked();
			
								// These globals change only when the insert and reconnect above
								// succeed. Any failure skips them through the empty catch.
								Globals.gl_currsavecount++;
								Globals.gl_querydate=string.Format("{0:yyyyMMdd}", currtime);
								Globals.gl_sequenceno=Globals.gl_LocalSequenceno.ToString();
								Globals.gl_querydatetime=string.Format("{0:yyyy年M月d日H时m分s秒}", currtime);
								Globals.gl_cardno=tb_2idno.Text;
							}
							catch
							{							
							}
							timer1.Enabled=true;											
						}
						else
						{						
							timer1.Enabled=true;															
						}
					}
					else
					{
						if (readerled>0) CommonUtils.SetGpio(readerled);
						readtimeout=readtimeout+1;
						// A localreadcardtimeout of 0 turns off clearing. Otherwise, for example
						// with a value of 5, five failed ticks in a row clear the shown card, the
						// print fields and both images, and leave the blank template showing.
						if (localreadcardtimeout != 0 && readtimeout >= localreadcardtimeout)
						{
							chkresultdlg.Hide();
							Globals.gl_chkresult="";							
							// idcardlen[0] is set to 0 together with the text and print fields.
							idcardlen[0]=0;
							readtimeout=0;
							tb_2idno.Text="";
							tb_2name.Text="";
							tb_2nation.Text="";
							tb_2address.Text="";
							tb_2sex.Text="";
							tb_2birthday.Text="";
							prt_2idno="";
							prt_2name="";
							prt_2nation="";
							prt_2address="";
							prt_2sex="";
							prt_2birthday="";
							prt_2police="";
							prt_2validate="";
							prt_2newaddr="";
							btn_prtcard.Visible=false;
							if (pictureBox1.Image!=null)
							{
								pictureBox1.Image.Dispose();
								pictureBox1.Image=null;							
							}
							if (pictureBox3.Image!=null)
							{
								pictureBox3.Image.Dispose();
								pictureBox3.Image=null;							
							}
							if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp"))
							{
								byte[] bytebuff=null;
								int bytelen=0;
								try
								{
									FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp", FileMode.Open);
									if(fs.Length>0)
									{
										bytebuff=new byte[fs.Length];
										fs.Read(bytebuff,0, (int)fs.Length);
										bytelen=(int)fs.Length;
										Stream fake = new MemoryStream();
										fake.Write(bytebuff,0,bytelen);
										fake.Position = 0;
										pictureBox3.Image=new Bitmap(fake);
										pictureBox3.Refresh();
										fake.Close();	
									}
									fs.Close();
								}
								catch
								{
								}
							}
						}
						timer1.Enabled=true;
					}
				}
				catch(Exception ex)
				{	
					// An exception re-enables the timer once the message box is closed, so
					// polling continues and no tick stacks another box.
					if (readerled>0) CommonUtils.SetGpio(readerled);
					timer1.Enabled=false;
					MessageBox.Show(ex.Message);
					if (timer1.Enabled==false) timer1.Enabled=true;
				}	
			}
			else 
			{
				try
				{
					// With no reader, every tick counts toward the timeout and the display is
					// cleared the same way.
					readtimeout=readtimeout+1;
					if (localreadcardtimeout != 0 && readtimeout >= localreadcardtimeout)
					{
						// Unlike the reader path, this branch turns the timer off when it clears
						// and does not turn it back on.
						timer1.Enabled=false;
						idcardlen[0]=0;
						readtimeout=0;
						tb_2idno.Text="";
						tb_2name.Text="";
						tb_2nation.Text="";
						tb_2address.Text="";
						tb_2sex.Text="";
						tb_2birthday.Text="";
						prt_2idno="";
						prt_2name="";
						prt_2nation="";
						prt_2address="";
						prt_2sex="";
						prt_2birthday="";
						prt_2police="";
						prt_2validate="";
						prt_2newaddr="";
						btn_prtcard.Visible=false;
						if (pictureBox1.Image!=null)
						{
							pictureBox1.Image.Dispose();
							pictureBox1.Image=null;							
						}
						if (pictureBox3.Image!=null)
						{
							pictureBox3.Image.Dispose();
							pictureBox3.Image=null;							
						}
						if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp"))
						{
							byte[] bytebuff=null;
							int bytelen=0;
							try
							{
								FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\CardShowNull-3.bmp", FileMode.Open);
								if(fs.Length>0)
								{
									bytebuff=new byte[fs.Length];
									fs.Read(bytebuff,0, (int)fs.Length);
									bytelen=(int)fs.Length;
									Stream fake = new MemoryStream();
									fake.Write(bytebuff,0,bytelen);
									fake.Position = 0;
									pictureBox3.Image=new Bitmap(fake);
									pictureBox3.Refresh();
									fake.Close();	
								}
								fs.Close();
							}
							catch
							{
							}
						}
					}																             
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Empty handler; clicking the photo box does nothing.
		/// </summary>
		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
		}
				
}
}
