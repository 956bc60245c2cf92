namespace CalvaRia
{
    partial class FrmSowSetting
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSowSetting));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSure = new System.Windows.Forms.Button();
            this.txtServerPort = new System.Windows.Forms.NumericUpDown();
            this.txtClientPort = new System.Windows.Forms.NumericUpDown();
            this.chkLongRaster = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.txtServerPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClientPort)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务端监听端口：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(40, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "客户端监听端口：";
            // 
            // btnSure
            // 
            this.btnSure.Location = new System.Drawing.Point(192, 98);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new System.Drawing.Size(75, 23);
            this.btnSure.TabIndex = 4;
            this.btnSure.Text = "确认";
            this.btnSure.UseVisualStyleBackColor = true;
            this.btnSure.Click += new System.EventHandler(this.btnSure_Click);
            // 
            // txtServerPort
            // 
            this.txtServerPort.Location = new System.Drawing.Point(147, 17);
            this.txtServerPort.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new System.Drawing.Size(120, 21);
            this.txtServerPort.TabIndex = 5;
            // 
            // txtClientPort
            // 
            this.txtClientPort.Location = new System.Drawing.Point(147, 56);
            this.txtClientPort.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txtClientPort.Name = "txtClientPort";
            this.txtClientPort.Size = new System.Drawing.Size(120, 21);
            this.txtClientPort.TabIndex = 6;
            // 
            // chkLongRaster
            // 
            this.chkLongRaster.AutoSize = true;
            this.chkLongRaster.Location = new System.Drawing.Point(42, 102);
            this.chkLongRaster.Name = "chkLongRaster";
            this.chkLongRaster.Size = new System.Drawing.Size(84, 16);
            this.chkLongRaster.TabIndex = 7;
            this.chkLongRaster.Text = "启用长光栅";
            this.chkLongRaster.UseVisualStyleBackColor = true;
            // 
            // FrmSowSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(307, 138);
            this.Controls.Add(this.chkLongRaster);
            this.Controls.Add(this.txtClientPort);
            this.Controls.Add(this.txtServerPort);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSowSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "播种作业相关设置";
            this.Load += new System.EventHandler(this.FrmSowSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.txtServerPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtClientPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSure;
        private System.Windows.Forms.NumericUpDown txtServerPort;
        private System.Windows.Forms.NumericUpDown txtClientPort;
        private System.Windows.Forms.CheckBox chkLongRaster;

    }
}
