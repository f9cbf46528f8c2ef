/*
 * A picture panel that shows an image above a bold caption label and reacts to the mouse and focus
 * by moving or resizing itself. Only the constructor that takes a parent control creates the
 * picture box and caption; the other two constructors leave both null, which is why OnResize,
 * OnMouseUp, Font and Text all check for null. OnResize keeps the picture box square at the
 * panel's width and pins the caption near the bottom. Mouse presses on the picture box are passed
 * to the panel's own handlers, so pressing anywhere on it nudges the whole panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace IxteLix.Controls
{    
    public class ImagePanel : Panel
    {
        private System.Windows.Forms.Label Lab;
        private System.Windows.Forms.PictureBox PicBox;
        private System.ComponentModel.IContainer components = null;

        public ImagePanel()
        {
            InitializeComponent();
        }

        public ImagePanel(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        
        }

        /// <summary>
        /// Sets the panel to 62 by 80 and copies the parent's background, then builds the children.
        /// Setting Width and Height already raises OnResize before the children exist, so OnResize
        /// runs again at the end to lay them out: the picture box becomes 62 by 62 and the caption
        /// moves to top 65, and its width of 60 becomes 62.
        /// </summary>
        public ImagePanel(Control selfParent)
        {
            EventArgs a = new EventArgs();
            this.Parent = selfParent;
            this.BackColor = selfParent.BackColor;
            this.Width = 62;
            this.Height = 80;

            PicBox = new PictureBox();
            PicBox.BackColor = this.BackColor;
            // The picture box sits at the panel's origin, so mouse coordinates forwarded from it
            // match the panel's own coordinates in OnMouseUp.
            PicBox.Parent = this;
            PicBox.Left = 0;
            PicBox.Top = 0;            

            PicBox.Click += new EventHandler(PicBox_Click);
            PicBox.MouseDown += new MouseEventHandler(PicBox_MouseDown);
            PicBox.MouseUp += new MouseEventHandler(PicBox_MouseUp);
            
            this.GotFocus += new EventHandler(ImagePanel_GotFocus);
            this.LostFocus += new EventHandler(ImagePanel_LostFocus);

            Lab = new Label();
            Lab.Font = new Font("宋体", 9f, FontStyle.Bold);
            Lab.Parent = this;
            Lab.Left = 0;
            Lab.Width = 60;            
            Lab.TextAlign = ContentAlignment.TopCenter;
            Lab.Text = "PanelPic";

            OnResize(a);        
        }

        /// <summary>
        /// Reverses ImagePanel_GotFocus by growing 10 pixels and moving 5 up and left, so the
        /// centre stays put; the two handlers only cancel out if focus events arrive in pairs.
        /// </summary>
        private void ImagePanel_LostFocus(object sender, EventArgs e)
        {
            this.Left -= 5;            
            this.Top -= 5;
            this.Height += 10;
            this.Width += 10;
            this.OnResize(e);
        }

        /// <summary>
        /// Shrinks the focused panel by 10 pixels in each direction around its centre, for example
        /// 62 by 80 at (100, 100) becomes 52 by 70 at (105, 105).
        /// </summary>
        private void ImagePanel_GotFocus(object sender, EventArgs e)
        {
            this.Left += 5;
            this.Top += 5;
            this.Height -= 10;
            this.Width -= 10;
            this.OnResize(e);
        }

        public Image GetImage()
        {
            return PicBox.Image;
        }

        protected override void OnClick(EventArgs e)
        {            
            base.OnClick(e);
        }

        /// <summary>
        /// Moves the panel 2 pixels down and right while the button is held; OnMouseUp moves it
        /// back by the same amount.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Left += 2;
            this.Top += 2;                    

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this != null)
            {
                this.Left -= 2;
                this.Top -= 2;

                // A release raises Click only when the point lies strictly inside the caption's
                // bounds; a panel built without its caption has none.
                if (Lab != null && Lab.Left < e.X && Lab.Right > e.X && Lab.Top < e.Y && Lab.Bottom > e.Y)
                {
                    OnClick(e);
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Clamps the panel to at least 10 by 20, then sizes the children: the picture box's height
        /// follows the panel's width, and the caption starts 15 pixels above the bottom.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (this.Width < 10)
            {
                this.Width = 10;
            }

            if (this.Height < 20)
            {
                this.Height = 20;
            }

            if (PicBox != null)
            {
                PicBox.Width = this.Width;
                PicBox.Height = this.Width;
            }

            if (Lab != null)
            {
                Lab.Width = this.Width;
                Lab.Top = this.Height - 15;
            }            

            base.OnResize(e);
        }

        private void PicBox_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void PicBox_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void PicBox_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }        

        /// <summary>
        /// Replaces every pixel that matches the top-left pixel's colour with the panel's
        /// background colour, so that colour shows as the panel background. The cast does not copy,
        /// so the caller's bitmap is changed in place, and an image that is not a Bitmap throws
        /// InvalidCastException.
        /// </summary>
        public void SetImage(Image PicBoxImg)
        {
            Color C = this.BackColor;
            Bitmap img = (Bitmap)PicBoxImg;
            Color c = img.GetPixel(0, 0);
            for (int i = 0; i < img.Width; i++)
            {
                for (int j = 0; j < img.Height; j++)
                {
                    if (img.GetPixel(i, j) == c)
                    {
                        img.SetPixel(i, j, C);
                    }
                }
            }
            PicBox.Image = img;
            PicBox.SizeMode = PictureBoxSizeMode.StretchImage;      
        }

        /// <summary>
        /// Shows the image unchanged, stretched to fill the square picture box.
        /// </summary>
        public void SetImage2(Image PicBoxImg)
        {
            PicBox.Image = PicBoxImg;
            PicBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public void SetPos(int X, int Y)
        {
            this.Left = X;
            this.Top = Y;
        }

        /// <summary>
        /// Font and Text read and write the caption label rather than the panel; the panel's own
        /// while there is no label (before it is made, or built by the other constructors).
        /// </summary>
        public override Font Font
        {
            get
            {
                return this.Lab == null ? base.Font : this.Lab.Font;
            }
            set
            {
                if (this.Lab == null)
                    base.Font = value;
                else
                    this.Lab.Font = value;
            }
        }

        public override string Text
        {
            get
            {
                return Lab == null ? base.Text : Lab.Text;
            }
            set
            {

                if (this.Lab == null)
                    base.Text = value;
                else
                    this.Lab.Text = value;
            }
        }

        /// <summary>
        /// Frees the designer container when disposing from code; the children were parented to the
        /// panel and are not in that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ImagePanel
            // 
            this.Size = new System.Drawing.Size(54, 70);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
