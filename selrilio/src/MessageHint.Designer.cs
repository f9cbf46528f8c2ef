namespace selrilio
{
    partial class MessageHint
    {
        private System.Windows.Forms.Label lbl_hint;

        private void InitializeComponent()
        {
            this.lbl_hint = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_hint
            // 
            this.lbl_hint.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular);
            this.lbl_hint.Location = new System.Drawing.Point(4, 4);
            this.lbl_hint.Name = "lbl_hint";
            this.lbl_hint.Size = new System.Drawing.Size(192, 50);
            this.lbl_hint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MessageHint
            // 
            this.ClientSize = new System.Drawing.Size(200, 58);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_hint);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MessageHint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MessageHint";
            this.ResumeLayout(false);

        }
    }
}
