namespace WarehouseControlSystem
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbJhStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbJhEnd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmTaskDbSet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmLempDBSet = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmRegister = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSowSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWorkStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmConntroller = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSMQAndFbk = new System.Windows.Forms.ToolStripMenuItem();
            this.任务ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmJhStart = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmJhStop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmClearTips = new System.Windows.Forms.ToolStripMenuItem();
            this.测试专用ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.发送内容ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.读取内容ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.rtxtMain = new System.Windows.Forms.RichTextBox();
            this.tiChectRegister = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripSeparator4,
            this.tsbJhStart,
            this.toolStripSeparator5,
            this.tsbJhEnd,
            this.toolStripSeparator6});
            this.toolStrip1.Location = new System.Drawing.Point(0, 25);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(800, 25);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(56, 22);
            this.toolStripLabel1.Text = "快捷菜单";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbJhStart
            // 
            this.tsbJhStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbJhStart.Image = ((System.Drawing.Image)(resources.GetObject("tsbJhStart.Image")));
            this.tsbJhStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJhStart.Name = "tsbJhStart";
            this.tsbJhStart.Size = new System.Drawing.Size(60, 22);
            this.tsbJhStart.Text = "开始任务";
            this.tsbJhStart.Click += new System.EventHandler(this.tsmJhStart_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbJhEnd
            // 
            this.tsbJhEnd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbJhEnd.Image = ((System.Drawing.Image)(resources.GetObject("tsbJhEnd.Image")));
            this.tsbJhEnd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJhEnd.Name = "tsbJhEnd";
            this.tsbJhEnd.Size = new System.Drawing.Size(60, 22);
            this.tsbJhEnd.Text = "结束任务";
            this.tsbJhEnd.Click += new System.EventHandler(this.tsmJhStop_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置ToolStripMenuItem,
            this.任务ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.测试专用ToolStripMenuItem,
            this.tsmWindows,
            this.帮助ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.MdiWindowListItem = this.tsmWindows;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(800, 25);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmTaskDbSet,
            this.tsmLempDBSet,
            this.toolStripSeparator1,
            this.tsmRegister,
            this.toolStripSeparator2,
            this.tsmSowSetting,
            this.tsmWorkStyle,
            this.toolStripSeparator3,
            this.tsmConntroller,
            this.tsmSetting,
            this.tsmSMQAndFbk});
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.设置ToolStripMenuItem.Text = "设置";
            // 
            // tsmTaskDbSet
            // 
            this.tsmTaskDbSet.Name = "tsmTaskDbSet";
            this.tsmTaskDbSet.Size = new System.Drawing.Size(184, 22);
            this.tsmTaskDbSet.Text = "任务数据库设置";
            this.tsmTaskDbSet.Click += new System.EventHandler(this.tsmTaskDbSet_Click);
            // 
            // tsmLempDBSet
            // 
            this.tsmLempDBSet.Name = "tsmLempDBSet";
            this.tsmLempDBSet.Size = new System.Drawing.Size(184, 22);
            this.tsmLempDBSet.Text = "WCS数据库设置";
            this.tsmLempDBSet.Click += new System.EventHandler(this.tsmLempDBSet_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(181, 6);
            // 
            // tsmRegister
            // 
            this.tsmRegister.Name = "tsmRegister";
            this.tsmRegister.Size = new System.Drawing.Size(184, 22);
            this.tsmRegister.Text = "注册设置";
            this.tsmRegister.Click += new System.EventHandler(this.tsmRegister_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(181, 6);
            // 
            // tsmSowSetting
            // 
            this.tsmSowSetting.Name = "tsmSowSetting";
            this.tsmSowSetting.Size = new System.Drawing.Size(184, 22);
            this.tsmSowSetting.Text = "扫码器监控设置";
            this.tsmSowSetting.Click += new System.EventHandler(this.tsmSowSetting_Click);
            // 
            // tsmWorkStyle
            // 
            this.tsmWorkStyle.Name = "tsmWorkStyle";
            this.tsmWorkStyle.Size = new System.Drawing.Size(184, 22);
            this.tsmWorkStyle.Text = "作业相关设置";
            this.tsmWorkStyle.Click += new System.EventHandler(this.tsmWorkStyle_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(181, 6);
            // 
            // tsmConntroller
            // 
            this.tsmConntroller.Name = "tsmConntroller";
            this.tsmConntroller.Size = new System.Drawing.Size(184, 22);
            this.tsmConntroller.Text = "控制器设置";
            this.tsmConntroller.Click += new System.EventHandler(this.tsmConntroller_Click);
            // 
            // tsmSetting
            // 
            this.tsmSetting.Name = "tsmSetting";
            this.tsmSetting.Size = new System.Drawing.Size(184, 22);
            this.tsmSetting.Text = "扫码器配置";
            this.tsmSetting.Click += new System.EventHandler(this.tsmSetting_Click);
            // 
            // tsmSMQAndFbk
            // 
            this.tsmSMQAndFbk.Name = "tsmSMQAndFbk";
            this.tsmSMQAndFbk.Size = new System.Drawing.Size(184, 22);
            this.tsmSMQAndFbk.Text = "扫码器与分拨口映射";
            this.tsmSMQAndFbk.Click += new System.EventHandler(this.tsmSMQAndFbk_Click);
            // 
            // 任务ToolStripMenuItem
            // 
            this.任务ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmJhStart,
            this.tsmJhStop});
            this.任务ToolStripMenuItem.Name = "任务ToolStripMenuItem";
            this.任务ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.任务ToolStripMenuItem.Text = "任务";
            // 
            // tsmJhStart
            // 
            this.tsmJhStart.Name = "tsmJhStart";
            this.tsmJhStart.Size = new System.Drawing.Size(124, 22);
            this.tsmJhStart.Text = "任务执行";
            this.tsmJhStart.Click += new System.EventHandler(this.tsmJhStart_Click);
            // 
            // tsmJhStop
            // 
            this.tsmJhStop.Name = "tsmJhStop";
            this.tsmJhStop.Size = new System.Drawing.Size(124, 22);
            this.tsmJhStop.Text = "任务停止";
            this.tsmJhStop.Click += new System.EventHandler(this.tsmJhStop_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmClearTips});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(44, 21);
            this.toolStripMenuItem1.Text = "状态";
            // 
            // tsmClearTips
            // 
            this.tsmClearTips.Name = "tsmClearTips";
            this.tsmClearTips.Size = new System.Drawing.Size(124, 22);
            this.tsmClearTips.Text = "清空提示";
            this.tsmClearTips.Click += new System.EventHandler(this.tsmClearTips_Click);
            // 
            // 测试专用ToolStripMenuItem
            // 
            this.测试专用ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmShowDetails,
            this.发送内容ToolStripMenuItem,
            this.读取内容ToolStripMenuItem});
            this.测试专用ToolStripMenuItem.Name = "测试专用ToolStripMenuItem";
            this.测试专用ToolStripMenuItem.Size = new System.Drawing.Size(68, 21);
            this.测试专用ToolStripMenuItem.Text = "测试专用";
            // 
            // tsmShowDetails
            // 
            this.tsmShowDetails.Name = "tsmShowDetails";
            this.tsmShowDetails.Size = new System.Drawing.Size(148, 22);
            this.tsmShowDetails.Text = "开启详情提示";
            this.tsmShowDetails.Click += new System.EventHandler(this.tsmShowDetails_Click);
            // 
            // 发送内容ToolStripMenuItem
            // 
            this.发送内容ToolStripMenuItem.Name = "发送内容ToolStripMenuItem";
            this.发送内容ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.发送内容ToolStripMenuItem.Text = "发送内容";
            this.发送内容ToolStripMenuItem.Click += new System.EventHandler(this.发送内容ToolStripMenuItem_Click);
            // 
            // 读取内容ToolStripMenuItem
            // 
            this.读取内容ToolStripMenuItem.Name = "读取内容ToolStripMenuItem";
            this.读取内容ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.读取内容ToolStripMenuItem.Text = "读取内容";
            this.读取内容ToolStripMenuItem.Click += new System.EventHandler(this.读取内容ToolStripMenuItem_Click);
            // 
            // tsmWindows
            // 
            this.tsmWindows.Name = "tsmWindows";
            this.tsmWindows.Size = new System.Drawing.Size(44, 21);
            this.tsmWindows.Text = "窗口";
            this.tsmWindows.Visible = false;
            // 
            // rtxtMain
            // 
            this.rtxtMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtxtMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtxtMain.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.rtxtMain.Location = new System.Drawing.Point(0, 50);
            this.rtxtMain.Name = "rtxtMain";
            this.rtxtMain.Size = new System.Drawing.Size(800, 378);
            this.rtxtMain.TabIndex = 4;
            this.rtxtMain.Text = "";
            // 
            // tiChectRegister
            // 
            this.tiChectRegister.Enabled = true;
            this.tiChectRegister.Interval = 1000;
            this.tiChectRegister.Tick += new System.EventHandler(this.tiChectRegister_Tick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.Transparent;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3});
            this.statusStrip1.Location = new System.Drawing.Point(0, 428);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(800, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(236, 17);
            this.toolStripStatusLabel1.Text = "技术支持：郑州时空智友信息技术有限公司";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Margin = new System.Windows.Forms.Padding(15, 3, 0, 2);
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(138, 17);
            this.toolStripStatusLabel2.Text = "联系电话：4000000000";
            // 
            // 帮助ToolStripMenuItem
            // 
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAbout});
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.帮助ToolStripMenuItem.Text = "帮助";
            // 
            // tsmAbout
            // 
            this.tsmAbout.Name = "tsmAbout";
            this.tsmAbout.Size = new System.Drawing.Size(180, 22);
            this.tsmAbout.Text = "关于";
            this.tsmAbout.Click += new System.EventHandler(this.tsmAbout_Click);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(72, 17);
            this.toolStripStatusLabel3.Text = "版本号:V1.0";
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.rtxtMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "星云仓储控制程序";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbJhStart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tsbJhEnd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmTaskDbSet;
        private System.Windows.Forms.ToolStripMenuItem tsmLempDBSet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmRegister;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmWorkStyle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmConntroller;
        private System.Windows.Forms.ToolStripMenuItem tsmSetting;
        private System.Windows.Forms.ToolStripMenuItem 任务ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmJhStart;
        private System.Windows.Forms.ToolStripMenuItem tsmJhStop;
        private System.Windows.Forms.ToolStripMenuItem tsmWindows;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmClearTips;
        private System.Windows.Forms.ToolStripMenuItem 测试专用ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmShowDetails;
        private System.Windows.Forms.RichTextBox rtxtMain;
        private System.Windows.Forms.Timer tiChectRegister;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripMenuItem 发送内容ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 读取内容ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmSowSetting;
        private System.Windows.Forms.ToolStripMenuItem tsmSMQAndFbk;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripMenuItem 帮助ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmAbout;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
    }
}
