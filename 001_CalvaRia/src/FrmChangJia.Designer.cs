namespace CalvaRia
{
    partial class FrmChangJia
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmChangJia));
            this.rbSs = new System.Windows.Forms.RadioButton();
            this.rbHs = new System.Windows.Forms.RadioButton();
            this.btnSure = new System.Windows.Forms.Button();
            this.rbHangFang = new System.Windows.Forms.RadioButton();
            this.rbRyb = new System.Windows.Forms.RadioButton();
            this.rbCALRILIN = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbSs
            // 
            this.rbSs.AutoSize = true;
            this.rbSs.Location = new System.Drawing.Point(61, 31);
            this.rbSs.Name = "rbSs";
            this.rbSs.Size = new System.Drawing.Size(71, 16);
            this.rbSs.TabIndex = 0;
            this.rbSs.TabStop = true;
            this.rbSs.Text = "上尚标签";
            this.rbSs.UseVisualStyleBackColor = true;
            // 
            // rbHs
            // 
            this.rbHs.AutoSize = true;
            this.rbHs.Location = new System.Drawing.Point(61, 63);
            this.rbHs.Name = "rbHs";
            this.rbHs.Size = new System.Drawing.Size(71, 16);
            this.rbHs.TabIndex = 1;
            this.rbHs.TabStop = true;
            this.rbHs.Text = "瀚示标签";
            this.rbHs.UseVisualStyleBackColor = true;
            // 
            // btnSure
            // 
            this.btnSure.Location = new System.Drawing.Point(59, 197);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new System.Drawing.Size(75, 27);
            this.btnSure.TabIndex = 2;
            this.btnSure.Text = "确认";
            this.btnSure.UseVisualStyleBackColor = true;
            this.btnSure.Click += new System.EventHandler(this.btnSure_Click);
            // 
            // rbHangFang
            // 
            this.rbHangFang.AutoSize = true;
            this.rbHangFang.Location = new System.Drawing.Point(61, 96);
            this.rbHangFang.Name = "rbHangFang";
            this.rbHangFang.Size = new System.Drawing.Size(71, 16);
            this.rbHangFang.TabIndex = 3;
            this.rbHangFang.TabStop = true;
            this.rbHangFang.Text = "昊方标签";
            this.rbHangFang.UseVisualStyleBackColor = true;
            // 
            // rbRyb
            // 
            this.rbRyb.AutoSize = true;
            this.rbRyb.Location = new System.Drawing.Point(61, 129);
            this.rbRyb.Name = "rbRyb";
            this.rbRyb.Size = new System.Drawing.Size(83, 16);
            this.rbRyb.TabIndex = 4;
            this.rbRyb.TabStop = true;
            this.rbRyb.Text = "瑞意博标签";
            this.rbRyb.UseVisualStyleBackColor = true;
            // 
            // rbCALRILIN
            // 
            this.rbCALRILIN.AutoSize = true;
            this.rbCALRILIN.Location = new System.Drawing.Point(61, 161);
            this.rbCALRILIN.Name = "rbCALRILIN";
            this.rbCALRILIN.Size = new System.Drawing.Size(83, 16);
            this.rbCALRILIN.TabIndex = 5;
            this.rbCALRILIN.TabStop = true;
            this.rbCALRILIN.Text = "普罗格标签";
            this.rbCALRILIN.UseVisualStyleBackColor = true;
            // 
            // FrmChangJia
            // 
            this.AcceptButton = this.btnSure;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(192, 244);
            this.Controls.Add(this.rbCALRILIN);
            this.Controls.Add(this.rbRyb);
            this.Controls.Add(this.rbHangFang);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.rbHs);
            this.Controls.Add(this.rbSs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmChangJia";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "电子标签厂家选择";
            this.Load += new System.EventHandler(this.FrmChangJia_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rbSs;
        private System.Windows.Forms.RadioButton rbHs;
        private System.Windows.Forms.Button btnSure;
        private System.Windows.Forms.RadioButton rbHangFang;
        private System.Windows.Forms.RadioButton rbRyb;
        private System.Windows.Forms.RadioButton rbCALRILIN;
    }
}
