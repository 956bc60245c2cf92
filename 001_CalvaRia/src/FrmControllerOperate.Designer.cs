namespace CalvaRia
{
    partial class FrmControllerOperate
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvMain = new System.Windows.Forms.DataGridView();
            this.dgvcID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcPort = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcOperate = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvMain
            // 
            this.dgvMain.AllowUserToAddRows = false;
            this.dgvMain.AllowUserToDeleteRows = false;
            this.dgvMain.BackgroundColor = System.Drawing.Color.White;
            this.dgvMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcID,
            this.dgvcPort,
            this.dgvcIP,
            this.dgvcState,
            this.dgvcOperate});
            this.dgvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMain.Location = new System.Drawing.Point(0, 0);
            this.dgvMain.Name = "dgvMain";
            this.dgvMain.RowHeadersWidth = 51;
            this.dgvMain.RowTemplate.Height = 23;
            this.dgvMain.Size = new System.Drawing.Size(763, 305);
            this.dgvMain.TabIndex = 2;
            this.dgvMain.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMain_CellClick);
            // 
            // dgvcID
            // 
            this.dgvcID.DataPropertyName = "id";
            this.dgvcID.HeaderText = "控制器编号";
            this.dgvcID.MinimumWidth = 6;
            this.dgvcID.Name = "dgvcID";
            this.dgvcID.Width = 125;
            // 
            // dgvcPort
            // 
            this.dgvcPort.DataPropertyName = "port";
            this.dgvcPort.HeaderText = "端口号";
            this.dgvcPort.MinimumWidth = 6;
            this.dgvcPort.Name = "dgvcPort";
            this.dgvcPort.Width = 125;
            // 
            // dgvcIP
            // 
            this.dgvcIP.DataPropertyName = "ip";
            this.dgvcIP.HeaderText = "IP地址";
            this.dgvcIP.MinimumWidth = 6;
            this.dgvcIP.Name = "dgvcIP";
            this.dgvcIP.Width = 125;
            // 
            // dgvcState
            // 
            this.dgvcState.DataPropertyName = "State";
            this.dgvcState.HeaderText = "控制器状态";
            this.dgvcState.MinimumWidth = 6;
            this.dgvcState.Name = "dgvcState";
            this.dgvcState.ReadOnly = true;
            this.dgvcState.Width = 200;
            // 
            // dgvcOperate
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = "连接控制器";
            this.dgvcOperate.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgvcOperate.HeaderText = "操作";
            this.dgvcOperate.MinimumWidth = 6;
            this.dgvcOperate.Name = "dgvcOperate";
            this.dgvcOperate.ReadOnly = true;
            this.dgvcOperate.Text = "连接控制器";
            this.dgvcOperate.Width = 125;
            // 
            // FrmControllerOperate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(763, 305);
            this.Controls.Add(this.dgvMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmControllerOperate";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "控制器监控";
            this.Load += new System.EventHandler(this.FrmControllerOperate_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMain)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvMain;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcID;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcPort;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcIP;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcState;
        private System.Windows.Forms.DataGridViewButtonColumn dgvcOperate;
    }
}
