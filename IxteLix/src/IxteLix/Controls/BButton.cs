/*
 * An owner-drawn WinForms button that draws each frame into an off-screen bitmap the size of the
 * control and then copies that bitmap to the screen. Mouse and enabled-state handlers only set
 * ButtonStatus and call Invalidate. OnPaint then reads that state and draws the background slice,
 * the state image or a fallback fill, and the caption. The buffer and its Graphics are created in
 * OnResize, so every drawing step relies on a resize having happened first. Property setters store
 * their value and invalidate, so a change shows on the next paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace IxteLix.Controls
{
    /// <summary>
    /// Owner-drawn button that renders into the off-screen PaintImage and copies it to the screen
    /// in one step to avoid flicker.
    /// </summary>
    public class BButton : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared background image, read only by transparent-colour buttons, which copy the slice
        /// behind the control from it instead of clearing to BackColor.
        /// </summary>
        private System.Drawing.Bitmap bgImage;
        /// <summary>
        /// Where bgImage's top-left corner sits in parent coordinates. It is subtracted from
        /// Location to find the source rectangle: a button at (50,20) with this set to (10,0)
        /// copies from (40,20) of bgImage.
        /// </summary>
        private System.Drawing.Point bgImagePosition = new Point(0, 0);
        private BButton.ButtonTypeEnum buttonType;
        /// <summary>
        /// Visual state read by OnPaint. It is protected, so subclasses can read or drive it too.
        /// </summary>
        protected BButton.ButtonStatusEnum ButtonStatus = BButton.ButtonStatusEnum.MouseUP;
        /// <summary>
        /// Default caption, drawn until Caption is set.
        /// </summary>
        private string caption = "按钮";
        private BButton.CaptionAlignmentEnum captionAlignment = BButton.CaptionAlignmentEnum.Center;
        private System.Drawing.Size captionDownShift = new System.Drawing.Size(1, 1);
        /// <summary>
        /// One format is shared by all three caption draws in OnPaint, so an alignment set here
        /// applies in every state.
        /// </summary>
        protected System.Drawing.StringFormat CaptionFormat = new System.Drawing.StringFormat();
        private System.ComponentModel.IContainer components;
        private System.Drawing.Bitmap disableImage;
        private System.Drawing.Bitmap mouseDownImage;
        private System.Drawing.Bitmap mouseUpImage;
        /// <summary>
        /// Created in OnResize. Painting before the first resize has no surface to draw on.
        /// </summary>
        protected System.Drawing.Graphics PaintGraphics;
        /// <summary>
        /// Off-screen buffer sized to the control. It is drawn through PaintGraphics and copied to
        /// the screen at 0,0.
        /// </summary>
        protected System.Drawing.Bitmap PaintImage;
        /// <summary>
        /// Reused for every transparent draw. DrawTopImage resets its colour key from each image
        /// before using it.
        /// </summary>
        protected System.Drawing.Imaging.ImageAttributes TransAttrib;
        /// <summary>
        /// Holds the last colour key taken from a state image.
        /// </summary>
        protected System.Drawing.Color TransColorValue;

        /// <summary>
        /// Centring both axes here matches captionAlignment's Center default, so the field and the
        /// format agree without running the property setter.
        /// </summary>
        public BButton()
        {
            this.InitializeComponent();
            this.CaptionFormat.LineAlignment = System.Drawing.StringAlignment.Center;
            this.CaptionFormat.Alignment = System.Drawing.StringAlignment.Center;
            this.TransAttrib = new System.Drawing.Imaging.ImageAttributes();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false if drawing throws, for example while PaintGraphics is still null; OnPaint
        /// does not check the result.
        /// </summary>
        private bool DrawBackground()
        {
            try
            {
                // Normal image buttons skip this step, because their stretched image or fallback
                // fill is drawn over the whole control rectangle.
                if (this.ButtonType != ButtonTypeEnum.NormalImageButton)
                {
                    if (bgImage == null)
                        PaintGraphics.Clear(this.BackColor);
                    else
                    {
                        // Copies the area of bgImage behind this control, offset by
                        // BgImagePosition, so a shared parent background lines up across buttons.
                        PaintGraphics.DrawImage(bgImage, 0, 0, new Rectangle(this.Location.X - this.BgImagePosition.X, this.Location.Y - this.BgImagePosition.Y, this.Width, this.Height), GraphicsUnit.Pixel);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stretches the full source image over the whole control, so a 36x10 image on a 72x20
        /// button is drawn at double size. Returns false if drawing throws.
        /// </summary>
        private bool DrawTopImage(System.Drawing.Bitmap ButtonImage)
        {
            try
            {
                switch (this.ButtonType)
                {
                    case (ButtonTypeEnum.NormalImageButton):
                        PaintGraphics.DrawImage(ButtonImage, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, ButtonImage.Width, ButtonImage.Height), GraphicsUnit.Pixel);
                        break;
                    case (ButtonTypeEnum.TransColorImageButton):
                        // The top-left pixel is taken as the transparent colour, so that pixel
                        // must be background in every state image.
                        TransColorValue = ButtonImage.GetPixel(0, 0);
                        // Passing the same colour as both low and high key makes only that exact
                        // colour transparent.
                        TransAttrib.SetColorKey(TransColorValue, TransColorValue);
                        PaintGraphics.DrawImage(ButtonImage, new Rectangle(0, 0, this.Width, this.Height), 0, 0, ButtonImage.Width, ButtonImage.Height, GraphicsUnit.Pixel, TransAttrib);
                        break;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Designer defaults: a 72x20 size, black Arial 9 text, and DPI scaling from a 96 DPI base.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "BButton";
            this.Size = new System.Drawing.Size(72, 20);
            this.ResumeLayout(false);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Re-enabling always returns to MouseUP, even if the button was pressed when it was
            // disabled.
            if (this.Enabled)
                ButtonStatus = ButtonStatusEnum.MouseUP;
            else
                ButtonStatus = ButtonStatusEnum.Disable;
            Invalidate();
            // The state is set before the base call, so handlers of EnabledChanged see the new
            // state.
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Takes focus and shows the pressed state for any mouse button, since e.Button is not
        /// checked.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            ButtonStatus = ButtonStatusEnum.MouseDown;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A disabled button keeps its disabled look after a stray mouse-up.
            if (ButtonStatus != ButtonStatusEnum.Disable)
                ButtonStatus = ButtonStatusEnum.MouseUP;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Image types also draw a fallback colour when no state image is set; transparent
            // types draw nothing over the background then.
            DrawBackground();
            // The fallback fills per state are PaleGreen when pressed, LimeGreen when up and
            // DarkSeaGreen when disabled.
            switch (ButtonStatus)
            {
                case ButtonStatusEnum.MouseDown:
                    if (mouseDownImage == null)
                    {
                        switch (this.ButtonType)
                        {
                            case (ButtonTypeEnum.NormalImageButton):
                                PaintGraphics.Clear(Color.PaleGreen);
                                break;
                        }
                    }
                    else
                    {
                        DrawTopImage(mouseDownImage);
                    }
                    // The pressed caption is offset by CaptionDownShift, which shifts it 1,1 by
                    // default to look pushed in.
                    using (SolidBrush brush = new SolidBrush(ForeColor))
                        PaintGraphics.DrawString(Caption, Font, brush, new Rectangle(ClientRectangle.X + CaptionDownShift.Width, ClientRectangle.Y + CaptionDownShift.Height, ClientRectangle.Width, ClientRectangle.Height), CaptionFormat);
                    break;
                case ButtonStatusEnum.MouseUP:
                    if (mouseUpImage == null)
                    {
                        switch (this.ButtonType)
                        {
                            case (ButtonTypeEnum.NormalImageButton):
                                PaintGraphics.Clear(Color.LimeGreen);
                                break;
                        }
                    }
                    else
                    {
                        DrawTopImage(mouseUpImage);
                    }
                    using (SolidBrush brush = new SolidBrush(ForeColor))
                        PaintGraphics.DrawString(Caption, Font, brush, ClientRectangle, CaptionFormat);
                    break;
                case ButtonStatusEnum.Disable:
                    if (disableImage == null)
                    {
                        switch (this.ButtonType)
                        {
                            case (ButtonTypeEnum.NormalImageButton):
                                PaintGraphics.Clear(Color.DarkSeaGreen);
                                break;
                        }
                    }
                    else
                    {
                        DrawTopImage(disableImage);
                    }
                    // Disabled captions use Gray instead of ForeColor, with no down shift.
                    using (SolidBrush brush = new SolidBrush(Color.Gray))
                        PaintGraphics.DrawString(Caption, Font, brush, ClientRectangle, CaptionFormat);
                    break;
            }
            // The whole buffer is copied at once; together with the empty OnPaintBackground this
            // avoids flicker.
            e.Graphics.DrawImage(PaintImage, 0, 0);
            // The base call comes after the copy, so Paint event handlers draw on top of the
            // finished button.
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty on purpose; the background is painted into the buffer instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        { }

        protected override void OnResize(EventArgs e)
        {
            // A new buffer is made on each resize and the old Bitmap and Graphics are disposed; a
            // control of no width or height (e.g. on a minimized form) keeps the old one, as a
            // Bitmap needs both sides above zero.
            if (this.Width > 0 && this.Height > 0)
            {
                if (PaintGraphics != null)
                    PaintGraphics.Dispose();
                if (PaintImage != null)
                    PaintImage.Dispose();
                // Size gives the same dimensions as Width and Height checked above, so both sides
                // are at least 1.
                PaintImage = new Bitmap(this.Size.Width, this.Size.Height);
                PaintGraphics = Graphics.FromImage(PaintImage);
            }
            base.OnResize(e);
        }

        /// <summary>
        /// Stores the caller's bitmap reference as given; only transparent-colour buttons read it.
        /// </summary>
        public System.Drawing.Bitmap BgImage
        {
            get
            {
                return bgImage;
            }
            set
            {
                bgImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Only matters when BgImage is set and the type is TransColorImageButton.
        /// </summary>
        public System.Drawing.Point BgImagePosition
        {
            get
            {
                return bgImagePosition;
            }
            set
            {
                bgImagePosition = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Defaults to NormalImageButton (value 0). Changing the type changes both how the
        /// background is drawn and how state images are blended.
        /// </summary>
        public BButton.ButtonTypeEnum ButtonType
        {
            get
            {
                return buttonType;
            }
            set
            {
                buttonType = value;
                Invalidate();
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
                Invalidate();
            }
        }

        public BButton.CaptionAlignmentEnum CaptionAlignment
        {
            get
            {
                return captionAlignment;
            }
            set
            {
                captionAlignment = value;
                // Only horizontal alignment changes; the vertical alignment stays centred from the
                // constructor.
                switch (captionAlignment)
                {
                    case BButton.CaptionAlignmentEnum.Left:
                        CaptionFormat.Alignment = System.Drawing.StringAlignment.Near;
                        break;
                    case BButton.CaptionAlignmentEnum.Right:
                        CaptionFormat.Alignment = System.Drawing.StringAlignment.Far;
                        break;
                    case BButton.CaptionAlignmentEnum.Center:
                        CaptionFormat.Alignment = System.Drawing.StringAlignment.Center;
                        break;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Negative sizes are accepted and shift the pressed caption up or left.
        /// </summary>
        public System.Drawing.Size CaptionDownShift
        {
            get
            {
                return captionDownShift;
            }
            set
            {
                captionDownShift = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn while disabled; null selects the fallback fill for normal image buttons.
        /// </summary>
        public System.Drawing.Bitmap DisableImage
        {
            get
            {
                return disableImage;
            }
            set
            {
                disableImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn while pressed; null selects the fallback fill for normal image buttons.
        /// </summary>
        public System.Drawing.Bitmap MouseDownImage
        {
            get
            {
                return mouseDownImage;
            }
            set
            {
                mouseDownImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn in the normal up state; null selects the fallback fill for normal image buttons.
        /// </summary>
        public System.Drawing.Bitmap MouseUpImage
        {
            get
            {
                return mouseUpImage;
            }
            set
            {
                mouseUpImage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Protected, so only this class and its subclasses use these states.
        /// </summary>
        protected enum ButtonStatusEnum
        {
            MouseDown = 0,
            MouseUP = 1,
            Disable = 2,
        }

        /// <summary>
        /// TransColorImageButton keys out the colour of each state image's top-left pixel, letting
        /// BgImage or BackColor show through.
        /// </summary>
        public enum ButtonTypeEnum
        {
            NormalImageButton = 0,
            TransColorImageButton = 1,
        }

        public enum CaptionAlignmentEnum
        {
            Left = 0,
            Right = 1,
            Center = 2,
        }
    }
}
