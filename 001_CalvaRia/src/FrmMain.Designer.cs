namespace CalvaRia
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbJhStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbJhEnd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsCobIP = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbBzEnd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbBzStart = new System.Windows.Forms.ToolStripButton();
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
            this.tsmFenZu = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmZyWh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSelectCj = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbLongRaster = new System.Windows.Forms.ToolStripMenuItem();
            this.任务ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmGet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmJhStart = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmJhStop = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWindows = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowNow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmClearTips = new System.Windows.Forms.ToolStripMenuItem();
            this.测试专用ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.亮灯ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.灭灯ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.检测硬件信息ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.复核任务ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmBzStart = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmBzStop = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tiChectRegister = new System.Windows.Forms.Timer(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtJPSMain = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.txtDPSMain = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtErr = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Controls.Add(this.menuStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1776, 78);
            this.panel1.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.White;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripSeparator4,
            this.tsbJhStart,
            this.toolStripSeparator5,
            this.tsbJhEnd,
            this.toolStripSeparator6,
            this.tsCobIP,
            this.toolStripLabel2,
            this.toolStripSeparator7,
            this.tsbBzEnd,
            this.toolStripSeparator8,
            this.tsbBzStart});
            this.toolStrip1.Location = new System.Drawing.Point(0, 36);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1776, 38);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(82, 33);
            this.toolStripLabel1.Text = "快捷菜单";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 38);
            // 
            // tsbJhStart
            // 
            this.tsbJhStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbJhStart.Image = ((System.Drawing.Image)(resources.GetObject("tsbJhStart.Image")));
            this.tsbJhStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJhStart.Name = "tsbJhStart";
            this.tsbJhStart.Size = new System.Drawing.Size(122, 33);
            this.tsbJhStart.Text = "开始拣货任务";
            this.tsbJhStart.Click += new System.EventHandler(this.tsmJhStart_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 38);
            // 
            // tsbJhEnd
            // 
            this.tsbJhEnd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbJhEnd.Image = ((System.Drawing.Image)(resources.GetObject("tsbJhEnd.Image")));
            this.tsbJhEnd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbJhEnd.Name = "tsbJhEnd";
            this.tsbJhEnd.Size = new System.Drawing.Size(122, 33);
            this.tsbJhEnd.Text = "结束拣货任务";
            this.tsbJhEnd.Click += new System.EventHandler(this.tsmJhStop_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 38);
            // 
            // tsCobIP
            // 
            this.tsCobIP.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsCobIP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCobIP.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.tsCobIP.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.tsCobIP.Name = "tsCobIP";
            this.tsCobIP.Size = new System.Drawing.Size(180, 38);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(116, 33);
            this.toolStripLabel2.Text = "当前监听IP：";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 38);
            // 
            // tsbBzEnd
            // 
            this.tsbBzEnd.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbBzEnd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbBzEnd.Image = ((System.Drawing.Image)(resources.GetObject("tsbBzEnd.Image")));
            this.tsbBzEnd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbBzEnd.Name = "tsbBzEnd";
            this.tsbBzEnd.Size = new System.Drawing.Size(122, 33);
            this.tsbBzEnd.Text = "结束播种任务";
            this.tsbBzEnd.Click += new System.EventHandler(this.tsmBzStop_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 38);
            // 
            // tsbBzStart
            // 
            this.tsbBzStart.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbBzStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbBzStart.Image = ((System.Drawing.Image)(resources.GetObject("tsbBzStart.Image")));
            this.tsbBzStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbBzStart.Name = "tsbBzStart";
            this.tsbBzStart.Size = new System.Drawing.Size(122, 33);
            this.tsbBzStart.Text = "开始播种任务";
            this.tsbBzStart.Click += new System.EventHandler(this.tsmBzStart_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置ToolStripMenuItem,
            this.任务ToolStripMenuItem,
            this.tsmWindows,
            this.toolStripMenuItem1,
            this.测试专用ToolStripMenuItem,
            this.复核任务ToolStripMenuItem,
            this.帮助ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.MdiWindowListItem = this.tsmWindows;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(6, 3, 0, 3);
            this.menuStrip1.Size = new System.Drawing.Size(1776, 36);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.menuStrip1_ItemAdded);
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
            this.tsmFenZu,
            this.tsmSetting,
            this.tsmZyWh,
            this.tsmSelectCj,
            this.tsbLongRaster});
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(62, 30);
            this.设置ToolStripMenuItem.Text = "设置";
            // 
            // tsmTaskDbSet
            // 
            this.tsmTaskDbSet.Name = "tsmTaskDbSet";
            this.tsmTaskDbSet.Size = new System.Drawing.Size(270, 34);
            this.tsmTaskDbSet.Text = "接口数据库设置";
            this.tsmTaskDbSet.Click += new System.EventHandler(this.tsmTaskDbSet_Click);
            // 
            // tsmLempDBSet
            // 
            this.tsmLempDBSet.Name = "tsmLempDBSet";
            this.tsmLempDBSet.Size = new System.Drawing.Size(270, 34);
            this.tsmLempDBSet.Text = "系统数据库设置";
            this.tsmLempDBSet.Click += new System.EventHandler(this.tsmLempDBSet_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(267, 6);
            // 
            // tsmRegister
            // 
            this.tsmRegister.Name = "tsmRegister";
            this.tsmRegister.Size = new System.Drawing.Size(270, 34);
            this.tsmRegister.Text = "注册设置";
            this.tsmRegister.Click += new System.EventHandler(this.tsmRegister_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(267, 6);
            // 
            // tsmSowSetting
            // 
            this.tsmSowSetting.Name = "tsmSowSetting";
            this.tsmSowSetting.Size = new System.Drawing.Size(270, 34);
            this.tsmSowSetting.Text = "播种任务相关设置";
            this.tsmSowSetting.Click += new System.EventHandler(this.tsmSowSetting_Click);
            // 
            // tsmWorkStyle
            // 
            this.tsmWorkStyle.Name = "tsmWorkStyle";
            this.tsmWorkStyle.Size = new System.Drawing.Size(270, 34);
            this.tsmWorkStyle.Text = "拣货作业相关设置";
            this.tsmWorkStyle.Click += new System.EventHandler(this.tsmWorkStyle_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(267, 6);
            // 
            // tsmConntroller
            // 
            this.tsmConntroller.Name = "tsmConntroller";
            this.tsmConntroller.Size = new System.Drawing.Size(270, 34);
            this.tsmConntroller.Text = "控制器设置";
            this.tsmConntroller.Click += new System.EventHandler(this.tsmConntroller_Click);
            // 
            // tsmFenZu
            // 
            this.tsmFenZu.Name = "tsmFenZu";
            this.tsmFenZu.Size = new System.Drawing.Size(270, 34);
            this.tsmFenZu.Text = "区域设置";
            this.tsmFenZu.Click += new System.EventHandler(this.tsmFenZu_Click);
            // 
            // tsmSetting
            // 
            this.tsmSetting.Name = "tsmSetting";
            this.tsmSetting.Size = new System.Drawing.Size(270, 34);
            this.tsmSetting.Text = "架位号映射";
            this.tsmSetting.Click += new System.EventHandler(this.tsmSetting_Click);
            // 
            // tsmZyWh
            // 
            this.tsmZyWh.Name = "tsmZyWh";
            this.tsmZyWh.Size = new System.Drawing.Size(270, 34);
            this.tsmZyWh.Text = "职员维护";
            this.tsmZyWh.Click += new System.EventHandler(this.tsmZyWh_Click);
            // 
            // tsmSelectCj
            // 
            this.tsmSelectCj.Name = "tsmSelectCj";
            this.tsmSelectCj.Size = new System.Drawing.Size(270, 34);
            this.tsmSelectCj.Text = "电子标签厂家选择";
            this.tsmSelectCj.Click += new System.EventHandler(this.tsmSelectCj_Click);
            // 
            // tsbLongRaster
            // 
            this.tsbLongRaster.Name = "tsbLongRaster";
            this.tsbLongRaster.Size = new System.Drawing.Size(270, 34);
            this.tsbLongRaster.Text = "超长光栅设置";
            this.tsbLongRaster.Click += new System.EventHandler(this.tsbLongRaster_Click);
            // 
            // 任务ToolStripMenuItem
            // 
            this.任务ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmGet,
            this.tsmJhStart,
            this.tsmJhStop});
            this.任务ToolStripMenuItem.Name = "任务ToolStripMenuItem";
            this.任务ToolStripMenuItem.Size = new System.Drawing.Size(98, 30);
            this.任务ToolStripMenuItem.Text = "拣货任务";
            // 
            // tsmGet
            // 
            this.tsmGet.Name = "tsmGet";
            this.tsmGet.Size = new System.Drawing.Size(218, 34);
            this.tsmGet.Text = "连接控制器";
            this.tsmGet.Click += new System.EventHandler(this.tsmGet_Click);
            // 
            // tsmJhStart
            // 
            this.tsmJhStart.Name = "tsmJhStart";
            this.tsmJhStart.Size = new System.Drawing.Size(218, 34);
            this.tsmJhStart.Text = "拣货任务执行";
            this.tsmJhStart.Click += new System.EventHandler(this.tsmJhStart_Click);
            // 
            // tsmJhStop
            // 
            this.tsmJhStop.Name = "tsmJhStop";
            this.tsmJhStop.Size = new System.Drawing.Size(218, 34);
            this.tsmJhStop.Text = "拣货任务停止";
            this.tsmJhStop.Click += new System.EventHandler(this.tsmJhStop_Click);
            // 
            // tsmWindows
            // 
            this.tsmWindows.Name = "tsmWindows";
            this.tsmWindows.Size = new System.Drawing.Size(62, 30);
            this.tsmWindows.Text = "窗口";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmShowNow,
            this.tsmClearTips});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(62, 30);
            this.toolStripMenuItem1.Text = "状态";
            // 
            // tsmShowNow
            // 
            this.tsmShowNow.Name = "tsmShowNow";
            this.tsmShowNow.Size = new System.Drawing.Size(218, 34);
            this.tsmShowNow.Text = "当前任务查看";
            this.tsmShowNow.Click += new System.EventHandler(this.tsmShowNow_Click);
            // 
            // tsmClearTips
            // 
            this.tsmClearTips.Name = "tsmClearTips";
            this.tsmClearTips.Size = new System.Drawing.Size(218, 34);
            this.tsmClearTips.Text = "清空提示";
            this.tsmClearTips.Click += new System.EventHandler(this.tsmClearTips_Click);
            // 
            // 测试专用ToolStripMenuItem
            // 
            this.测试专用ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.亮灯ToolStripMenuItem,
            this.灭灯ToolStripMenuItem,
            this.检测硬件信息ToolStripMenuItem,
            this.tsmShowDetails});
            this.测试专用ToolStripMenuItem.Name = "测试专用ToolStripMenuItem";
            this.测试专用ToolStripMenuItem.Size = new System.Drawing.Size(98, 30);
            this.测试专用ToolStripMenuItem.Text = "测试专用";
            // 
            // 亮灯ToolStripMenuItem
            // 
            this.亮灯ToolStripMenuItem.Name = "亮灯ToolStripMenuItem";
            this.亮灯ToolStripMenuItem.Size = new System.Drawing.Size(250, 34);
            this.亮灯ToolStripMenuItem.Text = "亮灯1, 1, 11, 223";
            this.亮灯ToolStripMenuItem.Click += new System.EventHandler(this.亮灯ToolStripMenuItem_Click);
            // 
            // 灭灯ToolStripMenuItem
            // 
            this.灭灯ToolStripMenuItem.Name = "灭灯ToolStripMenuItem";
            this.灭灯ToolStripMenuItem.Size = new System.Drawing.Size(250, 34);
            this.灭灯ToolStripMenuItem.Text = "灭灯";
            this.灭灯ToolStripMenuItem.Click += new System.EventHandler(this.灭灯ToolStripMenuItem_Click);
            // 
            // 检测硬件信息ToolStripMenuItem
            // 
            this.检测硬件信息ToolStripMenuItem.Name = "检测硬件信息ToolStripMenuItem";
            this.检测硬件信息ToolStripMenuItem.Size = new System.Drawing.Size(250, 34);
            this.检测硬件信息ToolStripMenuItem.Text = "检测硬件信息";
            this.检测硬件信息ToolStripMenuItem.Click += new System.EventHandler(this.检测硬件信息ToolStripMenuItem_Click);
            // 
            // tsmShowDetails
            // 
            this.tsmShowDetails.Name = "tsmShowDetails";
            this.tsmShowDetails.Size = new System.Drawing.Size(250, 34);
            this.tsmShowDetails.Text = "开启详情提示";
            this.tsmShowDetails.Click += new System.EventHandler(this.tsmShowDetails_Click);
            // 
            // 复核任务ToolStripMenuItem
            // 
            this.复核任务ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmBzStart,
            this.tsmBzStop});
            this.复核任务ToolStripMenuItem.Name = "复核任务ToolStripMenuItem";
            this.复核任务ToolStripMenuItem.Size = new System.Drawing.Size(98, 30);
            this.复核任务ToolStripMenuItem.Text = "播种任务";
            // 
            // tsmBzStart
            // 
            this.tsmBzStart.Name = "tsmBzStart";
            this.tsmBzStart.Size = new System.Drawing.Size(218, 34);
            this.tsmBzStart.Text = "播种任务执行";
            this.tsmBzStart.Click += new System.EventHandler(this.tsmBzStart_Click);
            // 
            // tsmBzStop
            // 
            this.tsmBzStop.Name = "tsmBzStop";
            this.tsmBzStop.Size = new System.Drawing.Size(218, 34);
            this.tsmBzStop.Text = "播种任务结束";
            this.tsmBzStop.Click += new System.EventHandler(this.tsmBzStop_Click);
            // 
            // 帮助ToolStripMenuItem
            // 
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAbout});
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(62, 30);
            this.帮助ToolStripMenuItem.Text = "帮助";
            // 
            // tsmAbout
            // 
            this.tsmAbout.Name = "tsmAbout";
            this.tsmAbout.Size = new System.Drawing.Size(146, 34);
            this.tsmAbout.Text = "关于";
            this.tsmAbout.Click += new System.EventHandler(this.tsmAbout_Click);
            // 
            // tiChectRegister
            // 
            this.tiChectRegister.Enabled = true;
            this.tiChectRegister.Interval = 1000;
            this.tiChectRegister.Tick += new System.EventHandler(this.tiChectRegister_Tick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabControl1);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(1204, 78);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(572, 866);
            this.panel2.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(572, 600);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtJPSMain);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage1.Size = new System.Drawing.Size(564, 568);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "拣货任务";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtJPSMain
            // 
            this.txtJPSMain.BackColor = System.Drawing.Color.White;
            this.txtJPSMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtJPSMain.Location = new System.Drawing.Point(4, 4);
            this.txtJPSMain.Margin = new System.Windows.Forms.Padding(4);
            this.txtJPSMain.Multiline = true;
            this.txtJPSMain.Name = "txtJPSMain";
            this.txtJPSMain.ReadOnly = true;
            this.txtJPSMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtJPSMain.Size = new System.Drawing.Size(556, 560);
            this.txtJPSMain.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.txtDPSMain);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(4);
            this.tabPage2.Size = new System.Drawing.Size(564, 568);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "播种任务";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // txtDPSMain
            // 
            this.txtDPSMain.BackColor = System.Drawing.Color.White;
            this.txtDPSMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDPSMain.Location = new System.Drawing.Point(4, 4);
            this.txtDPSMain.Margin = new System.Windows.Forms.Padding(4);
            this.txtDPSMain.Multiline = true;
            this.txtDPSMain.Name = "txtDPSMain";
            this.txtDPSMain.ReadOnly = true;
            this.txtDPSMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDPSMain.Size = new System.Drawing.Size(556, 560);
            this.txtDPSMain.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 600);
            this.panel3.Margin = new System.Windows.Forms.Padding(4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(572, 266);
            this.panel3.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtErr);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(572, 266);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "标签提示信息";
            // 
            // txtErr
            // 
            this.txtErr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtErr.Location = new System.Drawing.Point(4, 25);
            this.txtErr.Margin = new System.Windows.Forms.Padding(4);
            this.txtErr.Multiline = true;
            this.txtErr.Name = "txtErr";
            this.txtErr.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErr.Size = new System.Drawing.Size(564, 237);
            this.txtErr.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.White;
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel3});
            this.statusStrip1.Location = new System.Drawing.Point(0, 944);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(2, 0, 21, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1776, 31);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(352, 24);
            this.toolStripStatusLabel1.Text = "技术支持：星河软件";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Margin = new System.Windows.Forms.Padding(15, 3, 0, 2);
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(210, 26);
            this.toolStripStatusLabel2.Text = "联系电话：4000000000";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(120, 24);
            this.toolStripStatusLabel3.Text = "版本号：V1.2";
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::CalvaRia.Properties.Resources.logo;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(1776, 975);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "星河电子标签控制程序";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.SizeChanged += new System.EventHandler(this.FrmMain_SizeChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmConntroller;
        private System.Windows.Forms.ToolStripMenuItem tsmSetting;
        private System.Windows.Forms.ToolStripMenuItem 任务ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmWindows;
        private System.Windows.Forms.ToolStripMenuItem tsmGet;
        private System.Windows.Forms.ToolStripMenuItem tsmJhStart;
        private System.Windows.Forms.ToolStripMenuItem tsmJhStop;
        private System.Windows.Forms.ToolStripMenuItem tsmFenZu;
        private System.Windows.Forms.ToolStripMenuItem tsmWorkStyle;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmShowNow;
        private System.Windows.Forms.ToolStripMenuItem 测试专用ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 亮灯ToolStripMenuItem;
        private System.Windows.Forms.Timer tiChectRegister;
        private System.Windows.Forms.ToolStripMenuItem tsmRegister;
        private System.Windows.Forms.ToolStripMenuItem tsmTaskDbSet;
        private System.Windows.Forms.ToolStripMenuItem tsmLempDBSet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem 检测硬件信息ToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbJhStart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton tsbJhEnd;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox txtJPSMain;
        private System.Windows.Forms.ToolStripMenuItem tsmShowDetails;
        private System.Windows.Forms.ToolStripMenuItem tsmClearTips;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TextBox txtDPSMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton tsbBzStart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton tsbBzEnd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox tsCobIP;
        private System.Windows.Forms.ToolStripMenuItem tsmSowSetting;
        private System.Windows.Forms.ToolStripMenuItem tsmZyWh;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtErr;
        private System.Windows.Forms.ToolStripMenuItem tsmSelectCj;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripMenuItem 复核任务ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmBzStart;
        private System.Windows.Forms.ToolStripMenuItem tsmBzStop;
        private System.Windows.Forms.ToolStripMenuItem 灭灯ToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripMenuItem 帮助ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmAbout;
        private System.Windows.Forms.ToolStripMenuItem tsbLongRaster;
    }
}
