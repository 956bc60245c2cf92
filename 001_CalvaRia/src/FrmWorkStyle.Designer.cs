namespace CalvaRia
{
    partial class FrmWorkStyle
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
            this.rbPre = new System.Windows.Forms.RadioButton();
            this.rbAuto = new System.Windows.Forms.RadioButton();
            this.rbLast = new System.Windows.Forms.RadioButton();
            this.btnSure = new System.Windows.Forms.Button();
            this.chkPh = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.nudInterval = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rbLzOver = new System.Windows.Forms.RadioButton();
            this.rbLzActive = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rbBj = new System.Windows.Forms.RadioButton();
            this.rbOrderShow = new System.Windows.Forms.RadioButton();
            this.rbLastShow = new System.Windows.Forms.RadioButton();
            this.rbAllShow = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.chkLastFm = new System.Windows.Forms.CheckBox();
            this.chkRFID = new System.Windows.Forms.CheckBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.chkKpRybq = new System.Windows.Forms.CheckBox();
            this.chkPaiddxsq = new System.Windows.Forms.CheckBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.chkJyzcj = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudInterval)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbPre
            // 
            this.rbPre.AutoSize = true;
            this.rbPre.Location = new System.Drawing.Point(109, 27);
            this.rbPre.Name = "rbPre";
            this.rbPre.Size = new System.Drawing.Size(71, 16);
            this.rbPre.TabIndex = 0;
            this.rbPre.TabStop = true;
            this.rbPre.Text = "先扫篮子";
            this.rbPre.UseVisualStyleBackColor = true;
            // 
            // rbAuto
            // 
            this.rbAuto.AutoSize = true;
            this.rbAuto.Location = new System.Drawing.Point(15, 27);
            this.rbAuto.Name = "rbAuto";
            this.rbAuto.Size = new System.Drawing.Size(71, 16);
            this.rbAuto.TabIndex = 1;
            this.rbAuto.TabStop = true;
            this.rbAuto.Text = "自动亮灯";
            this.rbAuto.UseVisualStyleBackColor = true;
            // 
            // rbLast
            // 
            this.rbLast.AutoSize = true;
            this.rbLast.Location = new System.Drawing.Point(203, 27);
            this.rbLast.Name = "rbLast";
            this.rbLast.Size = new System.Drawing.Size(71, 16);
            this.rbLast.TabIndex = 2;
            this.rbLast.TabStop = true;
            this.rbLast.Text = "后扫篮子";
            this.rbLast.UseVisualStyleBackColor = true;
            // 
            // btnSure
            // 
            this.btnSure.Location = new System.Drawing.Point(240, 583);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new System.Drawing.Size(75, 23);
            this.btnSure.TabIndex = 3;
            this.btnSure.Text = "确认";
            this.btnSure.UseVisualStyleBackColor = true;
            this.btnSure.Click += new System.EventHandler(this.btnSure_Click);
            // 
            // chkPh
            // 
            this.chkPh.AutoSize = true;
            this.chkPh.Location = new System.Drawing.Point(15, 27);
            this.chkPh.Name = "chkPh";
            this.chkPh.Size = new System.Drawing.Size(72, 16);
            this.chkPh.TabIndex = 4;
            this.chkPh.Text = "显示批号";
            this.chkPh.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbAuto);
            this.groupBox1.Controls.Add(this.rbPre);
            this.groupBox1.Controls.Add(this.rbLast);
            this.groupBox1.Location = new System.Drawing.Point(28, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(287, 55);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "亮灯方式";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkPh);
            this.groupBox2.Location = new System.Drawing.Point(28, 89);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(287, 55);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "批号显示";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.nudInterval);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new System.Drawing.Point(28, 157);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(287, 65);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "任务读取";
            // 
            // nudInterval
            // 
            this.nudInterval.Location = new System.Drawing.Point(144, 25);
            this.nudInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudInterval.Name = "nudInterval";
            this.nudInterval.Size = new System.Drawing.Size(120, 21);
            this.nudInterval.TabIndex = 1;
            this.nudInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(125, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "任务读取时间间隔(秒)";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rbLzOver);
            this.groupBox4.Controls.Add(this.rbLzActive);
            this.groupBox4.Location = new System.Drawing.Point(28, 235);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(287, 55);
            this.groupBox4.TabIndex = 8;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "篮子回写方式";
            // 
            // rbLzOver
            // 
            this.rbLzOver.AutoSize = true;
            this.rbLzOver.Location = new System.Drawing.Point(15, 25);
            this.rbLzOver.Name = "rbLzOver";
            this.rbLzOver.Size = new System.Drawing.Size(83, 16);
            this.rbLzOver.TabIndex = 1;
            this.rbLzOver.TabStop = true;
            this.rbLzOver.Text = "完成后回写";
            this.rbLzOver.UseVisualStyleBackColor = true;
            // 
            // rbLzActive
            // 
            this.rbLzActive.AutoSize = true;
            this.rbLzActive.Location = new System.Drawing.Point(203, 25);
            this.rbLzActive.Name = "rbLzActive";
            this.rbLzActive.Size = new System.Drawing.Size(71, 16);
            this.rbLzActive.TabIndex = 2;
            this.rbLzActive.TabStop = true;
            this.rbLzActive.Text = "立即回写";
            this.rbLzActive.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rbBj);
            this.groupBox5.Controls.Add(this.rbOrderShow);
            this.groupBox5.Controls.Add(this.rbLastShow);
            this.groupBox5.Controls.Add(this.rbAllShow);
            this.groupBox5.Location = new System.Drawing.Point(28, 303);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(287, 85);
            this.groupBox5.TabIndex = 9;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "放货标识方式";
            // 
            // rbOrderShow
            // 
            this.rbOrderShow.AutoSize = true;
            this.rbOrderShow.Location = new System.Drawing.Point(96, 23);
            this.rbOrderShow.Name = "rbOrderShow";
            this.rbOrderShow.Size = new System.Drawing.Size(95, 16);
            this.rbOrderShow.TabIndex = 1;
            this.rbOrderShow.TabStop = true;
            this.rbOrderShow.Text = "仅订单显示器";
            this.rbOrderShow.UseVisualStyleBackColor = true;
            this.rbOrderShow.CheckedChanged += new System.EventHandler(this.rbOrderShow_CheckedChanged);
            // 
            // rbLastShow
            // 
            this.rbLastShow.AutoSize = true;
            this.rbLastShow.Location = new System.Drawing.Point(202, 23);
            this.rbLastShow.Name = "rbLastShow";
            this.rbLastShow.Size = new System.Drawing.Size(71, 16);
            this.rbLastShow.TabIndex = 3;
            this.rbLastShow.TabStop = true;
            this.rbLastShow.Text = "最后标签";
            this.rbLastShow.UseVisualStyleBackColor = true;
            // 
            // rbAllShow
            // 
            this.rbAllShow.AutoSize = true;
            this.rbAllShow.Location = new System.Drawing.Point(14, 23);
            this.rbAllShow.Name = "rbAllShow";
            this.rbAllShow.Size = new System.Drawing.Size(71, 16);
            this.rbAllShow.TabIndex = 2;
            this.rbAllShow.TabStop = true;
            this.rbAllShow.Text = "全部标签";
            this.rbAllShow.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.chkLastFm);
            this.groupBox6.Controls.Add(this.chkRFID);
            this.groupBox6.Location = new System.Drawing.Point(28, 394);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(287, 55);
            this.groupBox6.TabIndex = 10;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "RFID设置";
            // 
            // chkLastFm
            // 
            this.chkLastFm.AutoSize = true;
            this.chkLastFm.Location = new System.Drawing.Point(15, 27);
            this.chkLastFm.Name = "chkLastFm";
            this.chkLastFm.Size = new System.Drawing.Size(96, 16);
            this.chkLastFm.TabIndex = 5;
            this.chkLastFm.Text = "最后标签蜂鸣";
            this.chkLastFm.UseVisualStyleBackColor = true;
            // 
            // chkRFID
            // 
            this.chkRFID.AutoSize = true;
            this.chkRFID.Location = new System.Drawing.Point(177, 27);
            this.chkRFID.Name = "chkRFID";
            this.chkRFID.Size = new System.Drawing.Size(96, 16);
            this.chkRFID.TabIndex = 4;
            this.chkRFID.Text = "RFID索取任务";
            this.chkRFID.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.chkKpRybq);
            this.groupBox7.Controls.Add(this.chkPaiddxsq);
            this.groupBox7.Location = new System.Drawing.Point(28, 458);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(287, 55);
            this.groupBox7.TabIndex = 11;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "任务重启快捷方式";
            // 
            // chkKpRybq
            // 
            this.chkKpRybq.AutoSize = true;
            this.chkKpRybq.Location = new System.Drawing.Point(168, 25);
            this.chkKpRybq.Name = "chkKpRybq";
            this.chkKpRybq.Size = new System.Drawing.Size(96, 16);
            this.chkKpRybq.TabIndex = 5;
            this.chkKpRybq.Text = "空拍任意标签";
            this.chkKpRybq.UseVisualStyleBackColor = true;
            // 
            // chkPaiddxsq
            // 
            this.chkPaiddxsq.AutoSize = true;
            this.chkPaiddxsq.Location = new System.Drawing.Point(15, 25);
            this.chkPaiddxsq.Name = "chkPaiddxsq";
            this.chkPaiddxsq.Size = new System.Drawing.Size(96, 16);
            this.chkPaiddxsq.TabIndex = 4;
            this.chkPaiddxsq.Text = "拍订单显示器";
            this.chkPaiddxsq.UseVisualStyleBackColor = true;
            this.chkPaiddxsq.CheckedChanged += new System.EventHandler(this.chkPaiddxsq_CheckedChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.chkJyzcj);
            this.groupBox8.Location = new System.Drawing.Point(28, 521);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(287, 55);
            this.groupBox8.TabIndex = 12;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "按键起禁用";
            // 
            // chkJyzcj
            // 
            this.chkJyzcj.AutoSize = true;
            this.chkJyzcj.Location = new System.Drawing.Point(15, 25);
            this.chkJyzcj.Name = "chkJyzcj";
            this.chkJyzcj.Size = new System.Drawing.Size(84, 16);
            this.chkJyzcj.TabIndex = 4;
            this.chkJyzcj.Text = "禁用左侧键";
            this.chkJyzcj.UseVisualStyleBackColor = true;
            // 
            // rbBj
            // 
            this.rbBj.AutoSize = true;
            this.rbBj.Location = new System.Drawing.Point(14, 52);
            this.rbBj.Name = "rbBj";
            this.rbBj.Size = new System.Drawing.Size(95, 16);
            this.rbBj.TabIndex = 4;
            this.rbBj.TabStop = true;
            this.rbBj.Text = "仅标记的标签";
            this.rbBj.UseVisualStyleBackColor = true;
            // 
            // FrmWorkStyle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(342, 623);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnSure);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWorkStyle";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "工作方式";
            this.Load += new System.EventHandler(this.FrmWorkStyle_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudInterval)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton rbPre;
        private System.Windows.Forms.RadioButton rbAuto;
        private System.Windows.Forms.RadioButton rbLast;
        private System.Windows.Forms.Button btnSure;
        private System.Windows.Forms.CheckBox chkPh;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown nudInterval;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbLzOver;
        private System.Windows.Forms.RadioButton rbLzActive;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rbLastShow;
        private System.Windows.Forms.RadioButton rbOrderShow;
        private System.Windows.Forms.RadioButton rbAllShow;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.CheckBox chkRFID;
        private System.Windows.Forms.CheckBox chkLastFm;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.CheckBox chkPaiddxsq;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.CheckBox chkJyzcj;
        private System.Windows.Forms.CheckBox chkKpRybq;
        private System.Windows.Forms.RadioButton rbBj;

    }
}
