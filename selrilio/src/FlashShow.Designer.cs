namespace selrilio
{
    partial class FlashShow
    {
        private System.Windows.Forms.Label lbl_title;
        private System.Windows.Forms.Label lbl_text;

        private void InitializeComponent()
        {
            this.lbl_title = new System.Windows.Forms.Label();
            this.lbl_text = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_title
            // 
            this.lbl_title.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold);
            this.lbl_title.Location = new System.Drawing.Point(0, 70);
            this.lbl_title.Name = "lbl_title";
            this.lbl_title.Size = new System.Drawing.Size(320, 30);
            this.lbl_title.Text = "第二代居民身份证核查终端";
            this.lbl_title.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbl_text
            // 
            this.lbl_text.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular);
            this.lbl_text.Location = new System.Drawing.Point(0, 130);
            this.lbl_text.Name = "lbl_text";
            this.lbl_text.Size = new System.Drawing.Size(320, 40);
            this.lbl_text.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FlashShow
            // 
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.Controls.Add(this.lbl_text);
            this.Controls.Add(this.lbl_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FlashShow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);
            this.Text = "FlashShow";
            this.ResumeLayout(false);

        }
    }
}
