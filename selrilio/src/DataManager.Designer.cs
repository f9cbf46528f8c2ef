namespace selrilio
{
    partial class DataManager
    {
        private System.Windows.Forms.ListView lv_records;
        private System.Windows.Forms.Button btn_query;
        private System.Windows.Forms.Button btn_close;

        private void InitializeComponent()
        {
            this.lv_records = new System.Windows.Forms.ListView();
            this.btn_query = new System.Windows.Forms.Button();
            this.btn_close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lv_records
            // 
            this.lv_records.Columns.Add("顺序号", 50, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("日期", 70, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("时间", 55, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("姓名", 60, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("身份证号", 140, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("结果", 50, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.Columns.Add("用户", 50, System.Windows.Forms.HorizontalAlignment.Left);
            this.lv_records.FullRowSelect = true;
            this.lv_records.Location = new System.Drawing.Point(0, 0);
            this.lv_records.Name = "lv_records";
            this.lv_records.Size = new System.Drawing.Size(320, 208);
            this.lv_records.TabIndex = 0;
            this.lv_records.View = System.Windows.Forms.View.Details;
            // 
            // btn_query
            // 
            this.btn_query.Location = new System.Drawing.Point(150, 212);
            this.btn_query.Name = "btn_query";
            this.btn_query.Size = new System.Drawing.Size(80, 26);
            this.btn_query.TabIndex = 1;
            this.btn_query.Text = "查询";
            this.btn_query.Click += new System.EventHandler(this.btn_query_Click);
            // 
            // btn_close
            // 
            this.btn_close.Location = new System.Drawing.Point(236, 212);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new System.Drawing.Size(80, 26);
            this.btn_close.TabIndex = 2;
            this.btn_close.Text = "关闭";
            this.btn_close.Click += new System.EventHandler(this.btn_close_Click);
            // 
            // DataManager
            // 
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.ControlBox = false;
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_query);
            this.Controls.Add(this.lv_records);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DataManager";
            this.Text = "DataManager";
            this.Load += new System.EventHandler(this.DataManager_Load);
            this.ResumeLayout(false);

        }
    }
}
