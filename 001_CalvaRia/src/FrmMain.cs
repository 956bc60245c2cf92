/*
 * Acts as the main MDI window: it loads settings from plain files in the working directory into
 * one LightTaskHelper and into the static GlobalSetting and CreateConnection, then lets the user
 * start and stop the JPS and DPS runs. The tiChectRegister timer counts down to an hourly
 * registration check that also prunes old log folders and restarts active runs. The timer1 timer
 * drains QueTips.Tips once a second into three text boxes and hourly log files. Setting handlers
 * open each MDI child window once, or show modal dialogs whose values go back into ltHelper and
 * the same files Load reads. IsJhConnect and IsBzConnect, set by the start handlers, make most
 * setting handlers refuse and block closing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using DataBaseConnectionString;
using Newtonsoft.Json;
using CalvaRia.Bel;
using CalvaRia.Del;
using System.IO;
using CalvaRia.Model;
using CalvaRia.LongRaster;

namespace CalvaRia
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Set to 0 or 1 only by tsmShowDetails_Click, through Interlocked.Exchange; being public
        /// static, it can be read from any class without a form reference.
        /// </summary>
        public static int isShowMx = 0;


        /// <summary>
        /// One reference per MDI child window. A handler creates the form when the field is null or
        /// the form has been closed and disposed, otherwise it activates the existing one, so each
        /// window exists at most once.
        /// </summary>
        private FrmSetting frmSetting = null;
        private FrmController frmController = null;
        private FrmFenZu frmfen = null;
        private FrmNowTask frmNowTask = null;
        private FrmRfidBind frmRfid = null;
        private FrmLongRasterSetting frmLongRasterSetting = null;

        /// <summary>
        /// Countdown in ticks of tiChectRegister (Interval 1000 ms). lastInterval drops by one each
        /// tick and the check runs when it reaches 0, then restarts from totalInterval, so 3600
        /// ticks is about an hour; starting at 0 makes the first tick check at once.
        /// </summary>
        private int totalInterval = 3600;
        private int lastInterval = 0;
        /// <summary>
        /// Counts short retries while neither module is registered. Each failing check sets
        /// lastInterval to 2 and decrements this; going from 0 to -1 resets it to 3 and restores
        /// the full hour, so four failing checks in a row end with an hourly wait.
        /// </summary>
        private int retryRegister = 3;

        /// <summary>
        /// Its IP and Port come from file RegDll through SetRegIP; GetRegJPS and GetRegDPS on it
        /// decide the two flags below.
        /// </summary>
        private Register register = new Register();
        private bool isJPSRegister = false;//拣货是否注册 
        private bool isDPSRegister = false;//播种是否注册

        /// <summary>
        /// The single helper this form drives: Load fills its fields, the start and stop handlers
        /// run JPS and DPS through it, and the setting dialogs write their results back into it.
        /// </summary>
        private LightTaskHelper ltHelper = new LightTaskHelper();

        /// <summary>
        /// Both links are saved together as one LempTaskLink JSON in file TaskLink. Load assigns
        /// both, using blank LinkModel objects when the file is absent, empty or fails to load.
        /// </summary>
        private LinkModel LempLink;
        private LinkModel TaskLink;

        /// <summary>
        /// Set by tsmJhStart_Click and tsmBzStart_Click, cleared by the matching stop handlers.
        /// While either is true FrmMain_FormClosing cancels closing and the setting handlers that
        /// test them show a message and return.
        /// </summary>
        private bool IsJhConnect = false;
        private bool IsBzConnect = false;

        public FrmMain()
        {
            InitializeComponent();
        }

        private void tsmConntroller_Click(object sender, EventArgs e)
        {
            if (IsJhConnect || IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            // Child window pattern shared by the other window handlers: a closed child is
            // disposed, so IsDisposed is checked as well as null before reuse.
            if (frmController == null || frmController.IsDisposed)
            {
                frmController = new FrmController();
                frmController.MdiParent = this;
                frmController.WindowState = FormWindowState.Maximized;
                frmController.Show();
            }
            else
            {
                frmController.Activate();
                frmController.WindowState = FormWindowState.Maximized;
            }
        }

        private void tsmSetting_Click(object sender, EventArgs e)
        {
            if (IsJhConnect || IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            if (frmSetting == null || frmSetting.IsDisposed)
            {
                frmSetting = new FrmSetting();
                frmSetting.MdiParent = this;
                frmSetting.WindowState = FormWindowState.Maximized;
                frmSetting.Show();
            }
            else
            {
                frmSetting.Activate();
                frmSetting.WindowState = FormWindowState.Maximized;
            }
        }

        private void tsmGet_Click(object sender, EventArgs e)
        {
            if (!isJPSRegister && !isDPSRegister)
            {
                MessageBox.Show("请先注册JPS模块或DPS模块！");
                return;
            }
            // A disabled start item means a run is active; this check returns silently, while the
            // flag check below shows a message.
            if (!tsmJhStart.Enabled || !tsmBzStart.Enabled)
            {
                //执行任务时禁止连接控制器
                return;
            }
            if (IsJhConnect || IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmControllerOperate frm = new FrmControllerOperate();
            frm.ShowDialog();
            // After the dialog closes, for the ShangShang choice the gateway queue is cleared and
            // Tag_Clear gets every gateway index Load read from IPINDEX.
            if (GlobalSetting.cj == EBqCj.ShangShang)
            {
                LightTaskHelper.LED.ClearGWQuene();
                LightTaskHelper.LED.Tag_Clear(ltHelper.GatewayIDs);
            }
        }

        private void tsmJhStart_Click(object sender, EventArgs e)
        {
            // Only the JPS registration is needed; unlike tsmBzStart_Click no gateway state check
            // is made before starting.
            if (!isJPSRegister)
            {
                MessageBox.Show("请先注册JPS模块！");
                return;
            }
            IsJhConnect = true;
            // Each start replaces the CancellationTokenSource and token held on ltHelper before
            // StartJPS is called.
            ltHelper.ctsJPS = new CancellationTokenSource();
            ltHelper.tokenJPS = ltHelper.ctsJPS.Token;
            // Both the menu item and the toolbar button are disabled; tsmJhStart.Enabled being
            // false is also what tiChectRegister_Tick reads to restart JPS and tsmGet_Click reads
            // to refuse.
            tsmJhStart.Enabled = false;
            tsbJhStart.Enabled = false;
            ltHelper.StartJPS();
        }

        private void tsmJhStop_Click(object sender, EventArgs e)
        {
            // Has no registration check. Re-enabling the start items ends the automatic JPS
            // restarts in tiChectRegister_Tick; FrmMain_FormClosing also calls this through
            // PerformClick.
            IsJhConnect = false;
            tsmJhStart.Enabled = true;
            tsbJhStart.Enabled = true;
            ltHelper.StopJPS();
        }

        /// <summary>
        /// Reads RegDll as text split on ':'. For example "host:9000" sets IP "host" and Port
        /// "9000"; text with no colon sets only IP and leaves Port as it was. Without the file
        /// register is left unchanged.
        /// </summary>
        private void SetRegIP()
        {
            if (File.Exists("RegDll"))
            {
                //ip:port
                string[] ip = File.ReadAllText("RegDll").Split(':');
                register.IP = ip[0];
                if (ip.Length > 1)
                {
                    register.Port = ip[1];
                }
            }
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Gives the MDI client area the form's own background colour; any failure is ignored.
            foreach (MdiClient ctl in this.Controls.OfType<MdiClient>())
            {
                try
                {
                    ctl.BackColor = BackColor;
                }
                catch
                {
                }
            }
            // Fields are split on '_' in the order tsmWorkStyle_Click writes them, for example
            // "1_True_2_0_1_0_0_0_False" gives GetTaskType 1, ShowPihao true and taskInterval 2.
            // Missing trailing fields keep their current values; a field that fails to parse
            // becomes 0 or false, except taskInterval, which falls back to 1.
            if (File.Exists("TaskType"))
            {
                //0逐个1组合
                //表示作业方式_显示拼音_作业间隔_连灯方式_副号灯显示播种数
                string[] text = File.ReadAllText("TaskType").Split('_');
                int.TryParse(text[0], out ltHelper.GetTaskType);
                if (text.Length > 1)
                {
                    bool.TryParse(text[1], out ltHelper.ShowPihao);
                }
                if (text.Length > 2)
                {
                    bool success = int.TryParse(text[2], out ltHelper.taskInterval);
                    if (!success)
                    {
                        ltHelper.taskInterval = 1;
                    }
                }
                if (text.Length > 3)
                {
                    int.TryParse(text[3], out ltHelper.LanZiType);
                }
                if (text.Length > 4)
                {
                    int.TryParse(text[4], out ltHelper.FhtShowBs);
                }
                if (text.Length > 5)
                {
                    int.TryParse(text[5], out ltHelper.RFIDLockTask);
                }
                if (text.Length > 6)
                {
                    int.TryParse(text[6], out ltHelper.Last_FM);
                }
                if (text.Length > 7)
                {
                    int.TryParse(text[7], out ltHelper.RwcsKjfs);
                }
                if (text.Length > 8)
                {
                    bool.TryParse(text[8], out bool jyzcj);
                    ltHelper.Jyzcj = jyzcj;
                }
            }

            if (File.Exists("TaskLink"))
            {
                try
                {
                    // An empty file yields two blank links; any exception from reading or
                    // deserializing shows its message and the catch fills whichever link is still
                    // null.
                    string str = File.ReadAllText("TaskLink");
                    if (!string.IsNullOrEmpty(str))
                    {
                        LempTaskLink lempTaskLink = JsonConvert.DeserializeObject<LempTaskLink>(str);
                        LempLink = lempTaskLink.LempLink;
                        TaskLink = lempTaskLink.TaskLink;
                        // Only a LinkType of exactly "Oracle" sets the Oracle flag; every other
                        // value leaves it false.
                        CreateConnection.TaskSqlIsOracle = TaskLink.LinkType == "Oracle";
                        CreateConnection.LempSqlIsOracle = LempLink.LinkType == "Oracle";
                        CreateConnection.LempSqlStr = LinkModel.GetLinkStr(LempLink);
                        CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(TaskLink);
                    }
                    else
                    {
                        LempLink = new LinkModel();
                        TaskLink = new LinkModel();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    // A malformed file or a missing link leaves blank links to set again.
                    LempLink = LempLink ?? new LinkModel();
                    TaskLink = TaskLink ?? new LinkModel();
                }
            }
            else
            {
                LempLink = new LinkModel();
                TaskLink = new LinkModel();
            }
            SetRegIP();
            // Without IPINDEX, Load returns here, so SocketSetting, GlobalSetting, BenDian,
            // LongRaster.ini and the listen IP list are not loaded. A read error, by contrast, is
            // shown and loading goes on.
            if (!File.Exists("IPINDEX"))
            {
                MessageBox.Show("文件IPINDEX不存在!");
                return;
            }
            try
            {
                using (StreamReader reader = new StreamReader("IPINDEX"))
                {
                    string str;
                    // Each line gives a gateway index, a port and an IPv4 address. Only the index
                    // is kept. A line that does not match is skipped.
                    Regex reg = new Regex(@"^(\d+)\s(\d{1,5})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})");
                    while ((str = reader.ReadLine()) != null)
                    {
                        Match m = reg.Match(str);
                        if (!m.Success)
                            continue;
                        string index = m.Groups[1].Value;
                        string port = m.Groups[2].Value;
                        string ip = m.Groups[3].Value;
                        ltHelper.GatewayIDs.Add(int.Parse(index));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取文件IPINDEX失败!" + ex.Message);
            }

            // Fields are ServerPort_ClientPort_ServerIP_UseLongRaster, the order
            // tsmSowSetting_Click writes. Convert.ToBoolean accepts only "True" or "False" in any
            // case for the fourth field and throws on other text.
            if (File.Exists("SocketSetting"))
            {
                string[] text = File.ReadAllText("SocketSetting").Split('_');
                int.TryParse(text[0], out ltHelper.ServerPort);
                if (text.Length > 1)
                {
                    int.TryParse(text[1], out ltHelper.ClientPort);
                }
                if (text.Length > 2)
                {
                    ltHelper.ServerIP = text[2];
                }
                if (text.Length > 3)
                {
                    ltHelper.UseLongRaster = Convert.ToBoolean(text[3]);
                }
            }
            if (File.Exists("GlobalSetting"))
            {
                string text = File.ReadAllText("GlobalSetting");
                // The file holds an EBqCj member name. Enum.Parse throws on any other text.
                // Without the file the default is ShangShang.
                GlobalSetting.cj = (EBqCj)Enum.Parse(typeof(EBqCj), text);
            }
            else
            {
                GlobalSetting.cj = EBqCj.ShangShang;
            }
            if (File.Exists("BenDian"))
            {
                string text = File.ReadAllText("BenDian");
                GlobalSetting.bendian = text;
            }
            else
            {
                // Without the file the value is "WMS"; with it the file's whole text is used as it
                // stands.
                GlobalSetting.bendian = "WMS";
            }
            // Reads keys BzwNum, FhtNum, IP and Port, then MaxN and MinN for each N from BzwNum
            // down to 1, and FHTi_j for each pair; these are the keys the SaveEvent handler in
            // tsbLongRaster_Click writes. For BzwNum 2 and FhtNum 3 this adds entries with Lzh 2
            // and 1 and six FHT entries from FHT2_3 down to FHT1_1.
            if (File.Exists(Application.StartupPath + "/LongRaster.ini"))
            {
                Ini ini = new Ini(Application.StartupPath + "/LongRaster.ini");
                ltHelper.BzwNum = int.Parse(ini.ReadValue("LongRaster", "BzwNum"));
                ltHelper.FhtNum = int.Parse(ini.ReadValue("LongRaster", "FhtNum"));
                ltHelper.LongRasterServerIP = ini.ReadValue("LongRaster", "IP");
                ltHelper.LongRasterServerPort = int.Parse(ini.ReadValue("LongRaster", "Port"));
                // The lists are created only when null, and entries are then appended to them.
                if (ltHelper.LongRasters == null) ltHelper.LongRasters = new List<LongRasterModel>();
                for (int i = ltHelper.BzwNum; i > 0; i--)
                {
                    ltHelper.LongRasters.Add(new LongRasterModel()
                    {
                        Lzh = i,
                        Max = int.Parse(ini.ReadValue("LongRaster", "Max" + i.ToString())),
                        Min = int.Parse(ini.ReadValue("LongRaster", "Min" + i.ToString())),
                    });
                }
                if (ltHelper.LongRasterModelToFhts == null) ltHelper.LongRasterModelToFhts = new List<LongRasterModelToFht>();
                for (int i = ltHelper.BzwNum; i > 0; i--)//z字光栅数
                {
                    for (int j = ltHelper.FhtNum; j > 0; j--)//每个播种区的副号灯数
                    {
                        ltHelper.LongRasterModelToFhts.Add(new LongRasterModelToFht()
                        {
                            Lzh = i,
                            Gsh = j,
                            Jwh = ini.ReadValue("LongRaster", "FHT" + i.ToString() + "_" + j.ToString()),
                        });
                    }
                }
            }
            // Fills tsCobIP with this host's IPv4 addresses. If the ServerIP from SocketSetting is
            // among them it stays selected; otherwise the first address is selected and becomes
            // ServerIP. The combo's text is what the DPS start paths pass to StartDPS.
            string computerName = Dns.GetHostName();
            IPHostEntry hostEntry = Dns.GetHostEntry(computerName);
            string cachedip = "";
            tsCobIP.Items.Clear();
            foreach (IPAddress ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    tsCobIP.Items.Add(ip.ToString());
                    if (ip.ToString() == ltHelper.ServerIP) cachedip = ltHelper.ServerIP;
                }
            }
            if ("" == cachedip)
            {
                tsCobIP.SelectedIndex = 0;
                ltHelper.ServerIP = tsCobIP.Text;
            }
            else
            {
                tsCobIP.Text = cachedip;
            }
        }

        private void tsmWorkStyle_Click(object sender, EventArgs e)
        {
            // Only a JPS run blocks this; a DPS run does not.
            if (IsJhConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmWorkStyle frm = new FrmWorkStyle();
            frm.TaskType = ltHelper.GetTaskType;
            frm.ShowPiHao = ltHelper.ShowPihao;
            frm.TaskInterval = ltHelper.taskInterval;
            frm.LanZiType = ltHelper.LanZiType;
            frm.FhtShowBs = ltHelper.FhtShowBs;
            frm.RFIDLockTask = ltHelper.RFIDLockTask;
            frm.LastFm = ltHelper.Last_FM;
            frm.RwcsKjfs = ltHelper.RwcsKjfs;
            frm.Jyzcj = ltHelper.Jyzcj ? 1 : 0;
            // Values are copied into the dialog and back only when it returns OK; Jyzcj travels as
            // 1 or 0 because the dialog holds it as an int.
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            ltHelper.GetTaskType = frm.TaskType;
            ltHelper.ShowPihao = frm.ShowPiHao;
            ltHelper.taskInterval = frm.TaskInterval;
            ltHelper.LanZiType = frm.LanZiType;
            ltHelper.FhtShowBs = frm.FhtShowBs;
            ltHelper.RFIDLockTask = frm.RFIDLockTask;
            ltHelper.Last_FM = frm.LastFm;
            ltHelper.RwcsKjfs = frm.RwcsKjfs;
            ltHelper.Jyzcj = frm.Jyzcj == 1 ? true : false;
            // Written in the same underscore order Load parses, for example
            // "0_False_1_0_0_0_0_0_False"; SetTiFromSQL runs only after the new values are stored
            // on ltHelper.
            File.WriteAllText("TaskType", ltHelper.GetTaskType.ToString() + "_" + ltHelper.ShowPihao.ToString() + "_" +
                ltHelper.taskInterval.ToString() + "_" + ltHelper.LanZiType.ToString() + "_" + ltHelper.FhtShowBs.ToString() + "_" +
                ltHelper.RFIDLockTask.ToString() + "_" + ltHelper.Last_FM.ToString() + "_" + ltHelper.RwcsKjfs.ToString() + "_" + ltHelper.Jyzcj.ToString());
            ltHelper.SetTiFromSQL();
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled without a message while either run flag is set, so runs must be
            // stopped first; otherwise both stop handlers run and the gateway is cleared.
            if (IsJhConnect || IsBzConnect)
            {
                e.Cancel = true;
                return;
            }
            tsmJhStop.PerformClick();
            tsmBzStop.PerformClick();
            ltHelper.ClearGateway();
        }

        private void tsmShowNow_Click(object sender, EventArgs e)
        {
            if (!isJPSRegister)
            {
                MessageBox.Show("请先注册JPS模块！");
                return;
            }
            if (frmNowTask == null || frmNowTask.IsDisposed)
            {
                frmNowTask = new FrmNowTask();
                frmNowTask.MdiParent = this;
                // ReStart is subscribed only when the window is created, so a reused window keeps
                // one subscription.
                frmNowTask.ReStart += FrmNowTask_ReStart;
                frmNowTask.WindowState = FormWindowState.Maximized;
                frmNowTask.Show();
            }
            else
            {
                frmNowTask.Activate();
                frmNowTask.WindowState = FormWindowState.Maximized;
            }
        }

        private void FrmNowTask_ReStart(ShowTask obj)
        {
            // A null task, a blank FenZu or a FenZu that is not a key of
            // OnlyOne.Intence.JPSFactory does nothing; only a known group is restarted.
            if (null == obj)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(obj.FenZu))
            {
                return;
            }
            if (!Bel.OnlyOne.Intence.JPSFactory.ContainsKey(obj.FenZu))
            {
                return;
            }
            ltHelper.RestartJPS(obj.FenZu);
        }


        private void tsmFenZu_Click(object sender, EventArgs e)
        {
            // Only a JPS run blocks this; a DPS run does not.
            if (IsJhConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            if (frmfen == null || frmfen.IsDisposed)
            {
                frmfen = new FrmFenZu();
                frmfen.MdiParent = this;
                frmfen.WindowState = FormWindowState.Maximized;
                frmfen.Show();
            }
            else
            {
                frmfen.Activate();
                frmfen.WindowState = FormWindowState.Maximized;
            }
        }

        private void 亮灯ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sends fixed sample text through AB_AT70P; the only argument that differs from the
            // item below is the fourth, 1 here and -3 there.
            Bel.LightTaskHelper.LED.AB_AT70P(1, 1, 1, 1, "LB01-01-01", "阿莫西林胶囊冲击颗粒",
                "20丽x3版x10盒", "云南白药制药厂有限公司", "PH01010101", "盒", "2023-01-12", 10000);
        }

        private void 灭灯ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bel.LightTaskHelper.LED.AB_AT70P(1, 1, 1, -3, "LB01-01-01", "阿莫西林胶囊冲击颗粒",
               "20丽x3版x10盒", "云南白药制药厂有限公司", "PH01010101", "盒", "2023-01-12", 10000);
        }

        private void tiChectRegister_Tick(object sender, EventArgs e)
        {
            // The body runs only when the countdown reaches 0 or below; after a reset to 3600 that
            // is 3600 ticks later.
            lastInterval--;
            if (lastInterval > 0)
            {
                return;
            }
            //大于3天删除
            if (DateTime.Now.Hour == 12)
            {
                // Pruning runs only when a check happens during hour 12, over Log/JPS, Log/DPS and
                // Log/BQTips. Each folder name of yyyyMMdd form, as timer1_Tick creates, is
                // rewritten as yyyy-MM-dd, and the folder is deleted with its contents when that
                // midnight is at or before now minus three days.
                DateTime dt3 = DateTime.Now.AddDays(-3);
                string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "JPS");
                if (Directory.Exists(Dir))
                {
                    DirectoryInfo d2 = new DirectoryInfo(Dir);
                    foreach (DirectoryInfo file in d2.GetDirectories())
                    {
                        string tmp = file.Name.Substring(0, 4) + "-" + file.Name.Substring(4, 2) + "-" + file.Name.Substring(6);
                        bool res = DateTime.Parse(tmp) <= dt3;
                        if (res)//删除大于指定时间（天、周、月）之前的文件夹  
                        {
                            file.Delete(true);//删除文件夹及其子文件和子文件夹  
                        }
                    }
                }
                string Dir2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "DPS");
                if (Directory.Exists(Dir2))
                {
                    DirectoryInfo d2 = new DirectoryInfo(Dir2);
                    foreach (DirectoryInfo file in d2.GetDirectories())
                    {
                        string tmp = file.Name.Substring(0, 4) + "-" + file.Name.Substring(4, 2) + "-" + file.Name.Substring(6);
                        bool res = DateTime.Parse(tmp) <= dt3;
                        if (res)//删除大于指定时间（天、周、月）之前的文件夹  
                        {
                            file.Delete(true);//删除文件夹及其子文件和子文件夹  
                        }
                    }
                }
                string Dir3 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "BQTips");
                if (Directory.Exists(Dir3))
                {
                    DirectoryInfo d2 = new DirectoryInfo(Dir3);
                    foreach (DirectoryInfo file in d2.GetDirectories())
                    {
                        string tmp = file.Name.Substring(0, 4) + "-" + file.Name.Substring(4, 2) + "-" + file.Name.Substring(6);
                        bool res = DateTime.Parse(tmp) <= dt3;
                        if (res)//删除大于指定时间（天、周、月）之前的文件夹  
                        {
                            file.Delete(true);//删除文件夹及其子文件和子文件夹  
                        }
                    }
                }
            }

            // Reset before the checks so a registered result waits the full hour; the unregistered
            // branch below shortens it to 2 ticks.
            lastInterval = totalInterval;
            isJPSRegister = register.GetRegJPS();
            isDPSRegister = register.GetRegDPS();
            // Each module is stopped on its own when its registration is missing, even if the
            // other stays registered.
            if (!isJPSRegister)
            {
                ltHelper.StopJPS();
            }
            if (!isDPSRegister)
            {
                ltHelper.StopDPS();
            }
            if (!isDPSRegister && !isJPSRegister)
            {
                this.Text = "星河拣货电子标签控制程序--注册已到期或未注册";
                lastInterval = 2;
                retryRegister--;
                if (retryRegister < 0)
                {
                    retryRegister = 3;
                    lastInterval = totalInterval;
                }
            }
            else
            {
                // A disabled start item marks a run the user started, so that run is started again
                // after every successful check.
                if (!tsmBzStart.Enabled)
                {
                    ltHelper.StartDPS(tsCobIP.Text);
                }
                if (!tsmJhStart.Enabled)
                {
                    ltHelper.StartJPS();
                }
                this.Text = "星河拣货电子标签控制程序";
                // When every gateway state equals 7, the same test tsmBzStart_Click makes, nothing
                // more is done; otherwise, including an empty map, tsmGet is clicked so the
                // controller dialog is shown.
                if (LightTaskHelper.GatewayState.Count > 0 && LightTaskHelper.GatewayState.All(d => d.Value == 7))
                {
                    return;
                }
                tsmGet.PerformClick();
            }
        }

        private void tsmRegister_Click(object sender, EventArgs e)
        {
            // No run check is made here. Saving sets lastInterval to 0 so the next tick rechecks
            // registration against the new address at once.
            FrmSetIp frm = new FrmSetIp();
            frm.IP = register.IP;
            frm.Port = register.Port;
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            File.WriteAllText("RegDll", frm.IP + ":" + frm.Port);
            SetRegIP();
            lastInterval = 0;
        }

        private void tsmTaskDbSet_Click(object sender, EventArgs e)
        {
            // Only a JPS run blocks this; tsmLempDBSet_Click checks both flags.
            if (IsJhConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmConnectionString frm = new FrmConnectionString();
            frm.LinkDataBase = TaskLink.LinkDataBase;
            frm.LinkIp = TaskLink.LinkIp;
            frm.LinkPassword = TaskLink.LinkPassword;
            frm.LinkPort = TaskLink.LinkPort;
            frm.LinkType = TaskLink.LinkType;
            frm.LinkUser = TaskLink.LinkUser;
            frm.Text = "任务数据库连接设置";
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            TaskLink.LinkDataBase = frm.LinkDataBase;
            TaskLink.LinkIp = frm.LinkIp;
            TaskLink.LinkPassword = frm.LinkPassword;
            TaskLink.LinkPort = frm.LinkPort;
            TaskLink.LinkType = frm.LinkType;
            TaskLink.LinkUser = frm.LinkUser;
            // Both links are serialized together, so saving one rewrites the file with the other's
            // current values as well.
            LempTaskLink lempTaskLink = new LempTaskLink()
            {
                LempLink = LempLink,
                TaskLink = TaskLink,
            };
            // The static connection settings are updated in the same way Load sets them, so the
            // new link applies without a restart.
            CreateConnection.TaskSqlIsOracle = TaskLink.LinkType == "Oracle";
            File.WriteAllText("TaskLink", JsonConvert.SerializeObject(lempTaskLink));
            CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(TaskLink);
        }

        private void tsmLempDBSet_Click(object sender, EventArgs e)
        {
            if (IsJhConnect || IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmConnectionString frm = new FrmConnectionString();
            frm.LinkDataBase = LempLink.LinkDataBase;
            frm.LinkIp = LempLink.LinkIp;
            frm.LinkPassword = LempLink.LinkPassword;
            frm.LinkPort = LempLink.LinkPort;
            frm.LinkType = LempLink.LinkType;
            frm.LinkUser = LempLink.LinkUser;
            frm.Text = "标签数据库连接设置";
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            LempLink.LinkDataBase = frm.LinkDataBase;
            LempLink.LinkIp = frm.LinkIp;
            LempLink.LinkPassword = frm.LinkPassword;
            LempLink.LinkPort = frm.LinkPort;
            LempLink.LinkType = frm.LinkType;
            LempLink.LinkUser = frm.LinkUser;
            LempTaskLink lempTaskLink = new LempTaskLink()
            {
                LempLink = LempLink,
                TaskLink = TaskLink,
            };
            CreateConnection.LempSqlIsOracle = LempLink.LinkType == "Oracle";
            File.WriteAllText("TaskLink", JsonConvert.SerializeObject(lempTaskLink));
            CreateConnection.LempSqlStr = LinkModel.GetLinkStr(LempLink);
        }

        private void 检测硬件信息ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string msg = string.Empty;
            short subCmd = -1;
            // Queries gateway ids 1 to 4 in turn; gwid is passed by ref and rebuilt from i on each
            // pass.
            for (int i = 0; i < 4; i++)
            {
                int gwid = i + 1;
                int subResult = Bel.LightTaskHelper.LED.Tag_GW_TagDiag(ref gwid, out msg);
                //去掉所有不可见字符                
                msg = Regex.Replace(msg, "[^(\x21-\x7E)]", "");
                // The cleaning regex removes every character outside '(', ')' and the range 0x21
                // to 0x7E, spaces and non-ASCII text included, so "OK 1" followed by a line break
                // becomes "OK1".
                ltHelper.SetJPSTips(string.Format("检测硬件结果{0}:subcmd->{1};data->{2}", subResult, subCmd, msg));
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each tick moves at most 100 entries out of QueTips.Tips, stopping early at an
                // empty queue or a null entry, which is taken off and dropped.
                List<QueueModel> ls = new List<QueueModel>();
                int count = 100;
                while (count-- > 0)
                {
                    if (QueTips.Tips.TryDequeue(out QueueModel tips))
                    {
                        if (null == tips)
                        {
                            break;
                        }
                        ls.Add(tips);
                    }
                    else
                    {
                        break;
                    }
                }
                // Type 0 goes to txtJPSMain and Log/JPS, type 1 to txtDPSMain and Log/DPS, type 2
                // to txtErr and Log/BQTips; other types are dequeued but not shown.
                var jps = ls.Where(d => d.Type == 0).ToList();
                if (jps != null && jps.Count > 0)
                {
                    // Line breaks inside each message are removed so every tip fills one line.
                    var msg = string.Join("\r\n", jps.Select(d => d.Msg.Replace("\r\n", "")));
                    // The file is written on a pool thread so the UI timer is not held up by disk
                    // access. Write errors are dropped. One file per hour, for example
                    // "9CalvaRiaLog.log" inside that day's folder.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string fileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "JPS", DateTime.Now.ToString("yyyyMMdd")); ;
                            if (!Directory.Exists(fileDir))
                            {
                                Directory.CreateDirectory(fileDir);
                            }
                            File.AppendAllText(Path.Combine(fileDir, DateTime.Now.Hour.ToString() + "CalvaRiaLog.log"), msg + "\r\n");
                        }
                        catch { }
                    });
                    // Bounds the box: past 2000 characters it is cut to the last 2000 before the
                    // batch is appended, so a box of 2500 keeps 2000 and then grows by the batch.
                    // Moving the caret to the end and scrolling keeps the newest lines in view.
                    if (txtJPSMain.Text.Length > 2000) txtJPSMain.Text = txtJPSMain.Text.Substring(txtJPSMain.Text.Length - 2000, 2000);
                    txtJPSMain.Text += msg + "\r\n";
                    txtJPSMain.SelectionStart = txtJPSMain.Text.Length;
                    txtJPSMain.SelectionLength = 0;
                    txtJPSMain.ScrollToCaret();
                }
                var dps = ls.Where(d => d.Type == 1).ToList();
                if (dps != null && dps.Count > 0)
                {
                    var msg = string.Join("\r\n", dps.Select(d => d.Msg.Replace("\r\n", "")));
                    // Same pool-thread write as the JPS branch, into Log/DPS with its own file
                    // name.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string fileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "DPS", DateTime.Now.ToString("yyyyMMdd")); ;
                            if (!Directory.Exists(fileDir))
                            {
                                Directory.CreateDirectory(fileDir);
                            }
                            File.AppendAllText(Path.Combine(fileDir, DateTime.Now.Hour.ToString() + "ValnotiaSowLog.log"), msg + "\r\n");
                        }
                        catch { }
                    });
                    if (txtDPSMain.Text.Length > 2000) txtDPSMain.Text = txtDPSMain.Text.Substring(txtDPSMain.Text.Length - 2000, 2000);
                    txtDPSMain.Text += msg + "\r\n";
                    txtDPSMain.SelectionStart = txtDPSMain.Text.Length;
                    txtDPSMain.SelectionLength = 0;
                    txtDPSMain.ScrollToCaret();
                }
                var err = ls.Where(d => d.Type == 2).ToList();
                if (err != null && err.Count > 0)
                {
                    var msg = string.Join("\r\n", err.Select(d => d.Msg.Replace("\r\n", "")));
                    // Same pool-thread write again, into Log/BQTips.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string fileDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "BQTips", DateTime.Now.ToString("yyyyMMdd")); ;
                            if (!Directory.Exists(fileDir))
                            {
                                Directory.CreateDirectory(fileDir);
                            }
                            File.AppendAllText(Path.Combine(fileDir, DateTime.Now.Hour.ToString() + "ValnotiaBQLog.log"), msg + "\r\n");
                        }
                        catch { }
                    });
                    if (txtErr.Text.Length > 2000) txtErr.Text = txtErr.Text.Substring(txtErr.Text.Length - 2000, 2000);
                    txtErr.Text += msg + "\r\n";
                    txtErr.SelectionStart = txtErr.Text.Length;
                    txtErr.SelectionLength = 0;
                    txtErr.ScrollToCaret();
                }
            }
            catch (Exception ex)
            {
                // Any exception from draining or updating the boxes is shown in a message box;
                // entries already dequeued in that tick are lost.
                MessageBox.Show("提出提示信息：" + ex.Message);
            }
        }

        private void tsmShowDetails_Click(object sender, EventArgs e)
        {
            // Flips between 1 and 0 and changes the item text to name the next action.
            if (FrmMain.isShowMx == 1)
            {
                Interlocked.Exchange(ref FrmMain.isShowMx, 0);
                tsmShowDetails.Text = "开启详情提示";
                return;
            }
            Interlocked.Exchange(ref FrmMain.isShowMx, 1);
            tsmShowDetails.Text = "关闭详情提示";
        }

        private void tsmClearTips_Click(object sender, EventArgs e)
        {
            txtJPSMain.Clear();
            txtDPSMain.Clear();
            txtErr.Clear();
        }

        private void tsmBzStart_Click(object sender, EventArgs e)
        {
            if (!isDPSRegister)
            {
                MessageBox.Show("请先注册DPS模块！");
                return;
            }
            // Refuses to start while any gateway state differs from 7; an empty GatewayState
            // passes, since Any is false on no entries.
            if (LightTaskHelper.GatewayState.Values.Any(d => d != 7))
            {
                MessageBox.Show("存在控制器连接异常！");
                return;
            }
            IsBzConnect = true;
            tsmBzStart.Enabled = false;
            tsbBzStart.Enabled = false;
            // Passes the IP currently shown in tsCobIP, the one chosen at Load or picked by the
            // user since.
            ltHelper.StartDPS(tsCobIP.Text);
        }

        private void tsmBzStop_Click(object sender, EventArgs e)
        {
            // Re-enabling tsmBzStart ends the automatic DPS restarts in tiChectRegister_Tick.
            IsBzConnect = false;
            tsmBzStart.Enabled = true;
            tsbBzStart.Enabled = true;
            ltHelper.StopDPS();
        }

        private void tsmSowSetting_Click(object sender, EventArgs e)
        {
            // Only a DPS run blocks this; a JPS run does not.
            if (IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmSowSetting frm = new FrmSowSetting();
            frm.ServerPort = ltHelper.ServerPort;
            frm.ClientPort = ltHelper.ClientPort;
            frm.LongRaster = ltHelper.UseLongRaster;
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            ltHelper.ServerPort = frm.ServerPort;
            ltHelper.ClientPort = frm.ClientPort;
            ltHelper.UseLongRaster = frm.LongRaster;
            // ServerIP is not edited in the dialog but written back with the other fields, in the
            // order Load parses.
            File.WriteAllText("SocketSetting", $"{ltHelper.ServerPort}_{ltHelper.ClientPort}_{ltHelper.ServerIP}_{ltHelper.UseLongRaster}");
        }

        private void menuStrip1_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Any item added at run time with null or empty text is hidden.
            if (string.IsNullOrEmpty(e.Item.Text))
            {
                e.Item.Visible = false;
            }
        }

        private void tsmZyWh_Click(object sender, EventArgs e)
        {
            if (IsJhConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            if (frmRfid == null || frmRfid.IsDisposed)
            {
                frmRfid = new FrmRfidBind();
                frmRfid.MdiParent = this;
                frmRfid.WindowState = FormWindowState.Maximized;
                frmRfid.Show();
            }
            else
            {
                frmRfid.Activate();
                frmRfid.WindowState = FormWindowState.Maximized;
            }
        }

        private void tsmSelectCj_Click(object sender, EventArgs e)
        {
            // No run check is made here. The choice is saved as the EBqCj member name, which Load
            // reads back with Enum.Parse.
            FrmChangJia frm = new FrmChangJia();
            frm.cj = GlobalSetting.cj;
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            GlobalSetting.cj = frm.cj;
            // For FenveDex and ShangShang an empty GatewayState gets one entry, key 1 and value 1;
            // since 1 is not 7, tsmBzStart_Click refuses and tiChectRegister_Tick clicks tsmGet
            // until that state changes. Any other choice clears the map, which lets
            // tsmBzStart_Click pass.
            if (frm.cj == EBqCj.FenveDex || frm.cj == EBqCj.ShangShang)
            {
                if (Bel.LightTaskHelper.GatewayState.Count == 0)
                {
                    Bel.LightTaskHelper.GatewayState.Add(1, 1);
                }
            }
            else
            {
                Bel.LightTaskHelper.GatewayState.Clear();
            }
            File.WriteAllText("GlobalSetting", GlobalSetting.cj.ToString());
        }

        private void FrmMain_SizeChanged(object sender, EventArgs e)
        {
            // Repaints the whole form on every resize so the centred background image is redrawn.
            this.Refresh();
        }

        private void tsmAbout_Click(object sender, EventArgs e)
        {
            FrmAbout frm = new FrmAbout();
            frm.ShowDialog();
        }

        private void tsbLongRaster_Click(object sender, EventArgs e)
        {
            if (IsJhConnect || IsBzConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            // The window is given ltHelper's current long raster values when it is created.
            if (frmLongRasterSetting == null || frmLongRasterSetting.IsDisposed)
            {
                frmLongRasterSetting = new FrmLongRasterSetting()
                {
                    BzwNum = ltHelper.BzwNum,
                    LongRasters = ltHelper.LongRasters,
                    IP = ltHelper.LongRasterServerIP,
                    Port = ltHelper.LongRasterServerPort,
                    FhtNum = ltHelper.FhtNum,
                    LongRasterModelToFhts = ltHelper.LongRasterModelToFhts,
                };
                frmLongRasterSetting.MdiParent = this;
                // Subscribed once when the window is created. On save the window's values go back
                // into ltHelper and are written under the same LongRaster.ini keys Load reads.
                frmLongRasterSetting.SaveEvent += () =>
                {
                    ltHelper.BzwNum = frmLongRasterSetting.BzwNum;
                    ltHelper.LongRasters = frmLongRasterSetting.LongRasters;
                    ltHelper.FhtNum = frmLongRasterSetting.FhtNum;
                    ltHelper.LongRasterModelToFhts = frmLongRasterSetting.LongRasterModelToFhts;
                    ltHelper.LongRasterServerIP = frmLongRasterSetting.IP;
                    ltHelper.LongRasterServerPort = frmLongRasterSetting.Port;
                    Ini ini = new Ini(Application.StartupPath + "/LongRaster.ini");
                    ini.WriteValue("LongRaster", "BzwNum", ltHelper.BzwNum.ToString());
                    ini.WriteValue("LongRaster", "FhtNum", ltHelper.FhtNum.ToString());
                    foreach (var item in ltHelper.LongRasters)
                    {
                        ini.WriteValue("LongRaster", "Max" + item.Lzh.ToString(), item.Max.ToString());
                        ini.WriteValue("LongRaster", "Min" + item.Lzh.ToString(), item.Min.ToString());
                    }
                    ini.WriteValue("LongRaster", "IP", ltHelper.LongRasterServerIP);
                    ini.WriteValue("LongRaster", "Port", ltHelper.LongRasterServerPort.ToString());
                    foreach (var item in ltHelper.LongRasterModelToFhts)
                    {
                        ini.WriteValue("LongRaster", "FHT" + item.Lzh.ToString() + "_" + item.Gsh, item.Jwh);
                    }
                };
                frmLongRasterSetting.WindowState = FormWindowState.Maximized;
                frmLongRasterSetting.Show();
            }
            else
            {
                frmLongRasterSetting.Activate();
                frmLongRasterSetting.WindowState = FormWindowState.Maximized;
            }
        }
    }
}
