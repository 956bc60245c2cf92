/*
 * Main window of a warehouse control program. FrmMain_Load reads the task and WCS database links
 * from the JSON file "TaskLink" and copies them into the static fields of CreateConnection. It
 * also reads the registration server address, socket and work settings, and the first line of
 * "PLCINDEX" into the shared WCSTaskHelper. One timer counts down between registration checks and
 * stops the helper when a check fails; another drains QueTips.Tips into the text box and hourly
 * log files once a second. Start sets IsConnect and stop clears it, and most settings handlers
 * refuse to run while it is set or before registration succeeds.
 */
using CalvaRia.Del;
using DataBaseConnectionString;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using WarehouseControlSystem.Bel;

namespace WarehouseControlSystem
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// True between a start and a stop click; the database, controller, scanner and mapping
        /// dialogs refuse to open while it is set.
        /// </summary>
        private bool IsConnect = false;
        /// <summary>
        /// Both links are non-null once FrmMain_Load has finished, because of the null checks at
        /// its end; the two database handlers read their fields directly.
        /// </summary>
        private LinkModel LempLink;
        private LinkModel TaskLink;
        public FrmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies TaskLink into the dialog, and on OK copies the values back, saves both links, and
        /// refreshes the task connection string and Oracle flag.
        /// </summary>
        private void tsmTaskDbSet_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmConnectionString f = new FrmConnectionString
            {
                LinkDataBase = TaskLink.LinkDataBase,
                LinkIp = TaskLink.LinkIp,
                LinkPassword = TaskLink.LinkPassword,
                LinkPort = TaskLink.LinkPort,
                LinkType = TaskLink.LinkType,
                LinkUser = TaskLink.LinkUser,
                Text = "任务数据库连接设置"
            };
            if (f.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            TaskLink.LinkDataBase = f.LinkDataBase;
            TaskLink.LinkIp = f.LinkIp;
            TaskLink.LinkPassword = f.LinkPassword;
            TaskLink.LinkPort = f.LinkPort;
            TaskLink.LinkType = f.LinkType;
            TaskLink.LinkUser = f.LinkUser;
            // Both handlers write the same file with both links, so saving one also rewrites the
            // other with its current in-memory values.
            CalvaRia.Del.LempTaskLink lempTaskLink = new CalvaRia.Del.LempTaskLink()
            {
                LempLink = this.LempLink,
                TaskLink = this.TaskLink
            };
            // Exact, case-sensitive match; any other LinkType text counts as not Oracle.
            CreateConnection.TaskSqlIsOracle = TaskLink.LinkType == "Oracle";

            System.IO.File.WriteAllText("TaskLink", JsonConvert.SerializeObject(lempTaskLink));
            CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(TaskLink);
        }

        /// <summary>
        /// Mirror of tsmTaskDbSet_Click for the WCS link; it changes only the Lemp fields of
        /// CreateConnection.
        /// </summary>
        private void tsmLempDBSet_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmConnectionString f = new FrmConnectionString
            {
                LinkDataBase = LempLink.LinkDataBase,
                LinkIp = LempLink.LinkIp,
                LinkPassword = LempLink.LinkPassword,
                LinkPort = LempLink.LinkPort,
                LinkType = LempLink.LinkType,
                LinkUser = LempLink.LinkUser,
                Text = "WCS数据库连接设置"
            };
            if (f.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            LempLink.LinkDataBase = f.LinkDataBase;
            LempLink.LinkIp = f.LinkIp;
            LempLink.LinkPassword = f.LinkPassword;
            LempLink.LinkPort = f.LinkPort;
            LempLink.LinkType = f.LinkType;
            LempLink.LinkUser = f.LinkUser;
            CalvaRia.Del.LempTaskLink lempTaskLink = new CalvaRia.Del.LempTaskLink()
            {
                LempLink = this.LempLink,
                TaskLink = this.TaskLink
            };
            CreateConnection.LempSqlIsOracle = LempLink.LinkType == "Oracle";
            File.WriteAllText("TaskLink", JsonConvert.SerializeObject(lempTaskLink));
            CreateConnection.LempSqlStr = LinkModel.GetLinkStr(LempLink);
        }


        /// <summary>
        /// Counts down the quick retries after a failed registration check; it is not reset by a
        /// successful check.
        /// </summary>
        private int retryRegister = 3;
        private CalvaRia.Del.Register register = new CalvaRia.Del.Register();
        /// <summary>
        /// "RegDll" holds "host:port"; text without a colon sets only the IP and keeps the previous
        /// Port, and a missing file leaves both unchanged.
        /// </summary>
        private void SetRegIP()
        {
            if (System.IO.File.Exists("RegDll"))
            {
                string str = System.IO.File.ReadAllText("RegDll");
                var ip = str.Split(':');
                register.IP = ip[0];
                if (ip.Length > 1)
                {
                    register.Port = ip[1];

                }
            }
        }

        private void tsmRegister_Click(object sender, EventArgs e)
        {
            FrmSetIp frm = new FrmSetIp()
            {
                IP = register.IP,
                Port = register.Port
            };
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            System.IO.File.WriteAllText("RegDll", frm.IP + ":" + frm.Port);
            SetRegIP();
            // A zero countdown makes the next tick, within about a second, recheck registration
            // with the new address.
            lastInterval = 0;
        }
        /// <summary>
        /// Ticks left until the next registration check; at the 1000 ms timer interval each unit is
        /// about one second.
        /// </summary>
        private int lastInterval = 0;
        private int totalInterval = 3600;//注册有效时一小时请求一次，如果注册过期1小时请求四次
        /// <summary>
        /// Decrements the countdown on every tick; only when it reaches zero does it run the noon
        /// log cleanup and the registration check.
        /// </summary>
        private void tiChectRegister_Tick(object sender, EventArgs e)
        {
            lastInterval--;
            if (lastInterval <= 0)
            {
                if(DateTime.Now.Hour==12)
                {//中午做一次日志清理
                    // Folders are compared as midnight of their date against a cutoff that keeps
                    // the time of day: at 12:30 on the 10th the cutoff is 12:30 on the 7th, so
                    // folders for the 7th and earlier are deleted and the 8th to 10th kept.
                    DateTime cutoffTime = DateTime.Now.AddDays(-3);
                    string basePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "WCS");
                    if (System.IO.Directory.Exists(basePath))
                    {
                        System.IO.DirectoryInfo dir = new DirectoryInfo(basePath);
                        foreach(var d in dir.GetDirectories())
                        {
                            // Every subfolder of Log\WCS must be named yyyyMMdd, the form
                            // timer1_Tick creates; the three substrings rebuild it as yyyy-MM-dd.
                            if(Convert.ToDateTime(d.Name.Substring(0,4)+"-"+d.Name.Substring(4,2)+"-"+d.Name.Substring(6))<=cutoffTime)
                            {
                                d.Delete(true);
                            }
                        }
                    }
                }
                // Set before the check, so a successful check keeps the full one-hour period.
                lastInterval = totalInterval;
                isWCSRegister = register.GetRegWCS();
               
                if (!isWCSRegister)
                {
                    taskHelper.Stop();
                }
                if (!isWCSRegister)
                {
                    this.Text = "星云WCS仓储控制程序--注册已到期或未注册";
                    // After a failure the next check comes two ticks later; from 3, retryRegister
                    // goes 2, 1, 0, -1, so four failed checks about two seconds apart end in a
                    // reset to 3 and an hour's wait.
                    lastInterval = 2;
                    retryRegister--;
                    if (retryRegister < 0)
                    {
                        retryRegister = 3;
                        lastInterval = totalInterval;
                    }
                    return;
                }
                this.Text = "星云WCS仓储控制程序";

            }
        }

        /// <summary>
        /// False until the first check, which the first tick triggers because the countdown starts
        /// at zero.
        /// </summary>
        private bool isWCSRegister = false;

        private void tsmConntroller_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            // PLCINDEX is reread after the dialog closes, whatever its result.
            FrmController frm = new FrmController();
            frm.ShowDialog();
            BindIP();
        }

        private void tsmSetting_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmSMQ f = new FrmSMQ();
            f.ShowDialog();
        }

        /// <summary>
        /// Order matters: the links and registration address are always set, but a missing PLCINDEX
        /// returns before the socket settings, work style and BindIP are read, leaving taskHelper
        /// at its defaults.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {

            if (File.Exists("TaskLink"))
            {
                try
                {
                    string content = System.IO.File.ReadAllText("TaskLink");
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Any exception, including bad JSON, a null result or a missing link, is
                        // shown and handled by the null checks below; CreateConnection fields not
                        // yet assigned stay as they were.
                        var lempTaskLink = JsonConvert.DeserializeObject<CalvaRia.Del.LempTaskLink>(content);
                        LempLink = lempTaskLink.LempLink;
                        TaskLink = lempTaskLink.TaskLink;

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
                }

            }
            else
            {
                LempLink = new LinkModel();
                TaskLink = new LinkModel();
            }
            if (LempLink == null)
            {
                LempLink = new LinkModel();
            }
            if (TaskLink == null)
            {
                TaskLink = new LinkModel();
            }
            SetRegIP();

            if (!File.Exists("PLCINDEX"))
            {
                MessageBox.Show("文件PLCINDEX不存在!");
                return;
            }
            if (File.Exists("SocketSetting"))
            {
                // The format is "port_ip", as tsmSowSetting_Click writes it; TryParse leaves
                // ServerPort at 0 on non-numeric text, and without an underscore ServerIP keeps
                // its value.
                var serverSetting = File.ReadAllText("SocketSetting").Split('_');
                int.TryParse(serverSetting[0],out taskHelper.ServerPort);
                if (serverSetting.Length > 1)
                {
                    taskHelper.ServerIP = serverSetting[1];
                }
            }
            if (File.Exists("WorkStyle"))
            {
                // The file must hold a plain integer; int.Parse throws here otherwise, outside any
                // try block.
                WCSTaskHelper.FangHuoKQt = int.Parse(File.ReadAllText("WorkStyle"));
            }
            BindIP();
        }


        /// <summary>
        /// Only the first line of PLCINDEX is used: the second field becomes Port, the third IP and
        /// the fourth DeviceID, which must fit in a byte (0 to 255).
        /// </summary>
        private void BindIP()
        {
            try
            {
                string ip = "";
                int port = 0;
                string deviceId = "";
                using (System.IO.StreamReader r = new StreamReader("PLCINDEX"))
                {
                    string txt;
                    Regex reg = new Regex(@"(\d)\s(\d{1,4})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})\s(\d+)");
                    while ((txt = r.ReadLine()) != null)
                    {
                        // A first line that does not match leaves the groups empty, so int.Parse
                        // throws; the catch shows the error and taskHelper keeps its old values.
                        Match match = reg.Match(txt);
                        ip = match.Groups[3].Value;
                        port = int.Parse(match.Groups[2].Value);
                        deviceId = match.Groups[4].Value;
                        break;
                    }
                    // On an empty file the loop never runs: IP and Port are set to "" and 0 first,
                    // then byte.Parse("") throws, so those two changes remain.
                    taskHelper.IP = ip;
                    taskHelper.Port = port;
                    taskHelper.DeviceID = byte.Parse(deviceId);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取文件PLCINDEX失败!" + ex.Message);
            }
        }

        /// <summary>
        /// Takes at most 100 messages per tick; an empty queue or a null entry ends the batch, and
        /// the null is dropped. Only Type 0 messages are shown and logged, and other dequeued types
        /// are discarded.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            List<QueueModel> list = new List<QueueModel>();
            int i = 100;
            while (i-- > 0)
            {
                QueueModel msg;
                if (!QueTips.Tips.TryDequeue(out msg) || msg == null)
                {
                    break;
                }
                else
                {
                    list.Add(msg);
                }
            }
            var queueList = list.Where(d => d.Type == 0).ToList();
            if (queueList != null && queueList.Count > 0)
            {
                string msg = string.Join("", queueList.Select(d => d.Msg));
                // The file append runs off the UI thread, into one folder per day named yyyyMMdd
                // (the names the noon cleanup parses) and one file per hour named with the
                // unpadded hour, such as 9WCSLog.log.
                Task.Factory.StartNew(() =>
                {
                    var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "WCS", DateTime.Now.ToString("yyyyMMdd"));
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    System.IO.File.AppendAllText(System.IO.Path.Combine(path, DateTime.Now.Hour.ToString() + "WCSLog.log"), msg);
                });
                // Keeps only the last 2000 characters before appending, so the box holds at most
                // 2000 characters plus the current batch.
                if (this.rtxtMain.Text.Length > 2000)
                {
                    this.rtxtMain.Text = this.rtxtMain.Text.Substring(this.rtxtMain.Text.Length - 2000, 2000);
                }
                this.rtxtMain.Text += msg;
                // Moving the caret to the end and scrolling keeps the newest messages in view.
                this.rtxtMain.SelectionStart = this.rtxtMain.Text.Length;
                this.rtxtMain.SelectionLength = 0;
                this.rtxtMain.ScrollToCaret();
            }
        }

        /// <summary>
        /// Single helper configured by Load, BindIP and the settings dialogs and driven by the
        /// start, stop, test and registration paths.
        /// </summary>
        private WCSTaskHelper taskHelper = new WCSTaskHelper();

        /// <summary>
        /// Both start controls are disabled so a second start cannot be clicked before a stop; stop
        /// re-enables them and does not check registration.
        /// </summary>
        private void tsmJhStart_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            IsConnect = true;
            tsmJhStart.Enabled = false;
            tsbJhStart.Enabled = false;
            taskHelper.Start();
        }

        private void tsmJhStop_Click(object sender, EventArgs e)
        {
            IsConnect = false;
            tsmJhStart.Enabled = true;
            tsbJhStart.Enabled = true;

            taskHelper.Stop();
        }

        private void tsmClearTips_Click(object sender, EventArgs e)
        {
            this.rtxtMain.Clear();
        }

        private void 发送内容ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            // Sends five fixed test pairs, one after another in this order.
            taskHelper.Send("1", 1);
            taskHelper.Send("2", 2);
            taskHelper.Send("3", 3);
            taskHelper.Send("4", 4);
            taskHelper.Send("0", 5);
        }

        private void 读取内容ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            taskHelper.Recive(3, 3);
        }

        //设置通讯监控
        private void tsmSowSetting_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            // Only the port is edited; the stored ServerIP is written back unchanged, so the file
            // keeps the "port_ip" form FrmMain_Load parses.
            FrmSowSetting frm = new FrmSowSetting()
            {
                ServerPort = taskHelper.ServerPort
            };
            if (frm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            taskHelper.ServerPort = frm.ServerPort;
            File.WriteAllText("SocketSetting", string.Format("{0}_{1}", taskHelper.ServerPort, taskHelper.ServerIP));
        }

        //录入扫码器与分跑口映射
        private void tsmSMQAndFbk_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            if (IsConnect)
            {
                MessageBox.Show("运行期间不允许修改");
                return;
            }
            FrmTsjSetting frm = new FrmTsjSetting();
            frm.ShowDialog();
        }

        //作业设置
        private void tsmWorkStyle_Click(object sender, EventArgs e)
        {
            if (!isWCSRegister)
            {
                MessageBox.Show("系统未注册，请先注册");
                return;
            }
            // Unlike the other settings, this one only needs registration and may change while
            // tasks run; the static value applies at once and is saved as plain integer text.
            FrmWorkStyle frm = new FrmWorkStyle()
            {
                FangHuoKQt = WCSTaskHelper.FangHuoKQt
            };
            if (frm.ShowDialog() == DialogResult.OK)
            {
                WCSTaskHelper.FangHuoKQt = frm.FangHuoKQt;
                File.WriteAllText("WorkStyle", string.Format("{0}", frm.FangHuoKQt));
            }
        }

        private void tsmShowDetails_Click(object sender, EventArgs e)
        {
        }

        private void tsmAbout_Click(object sender, EventArgs e)
        {
            FrmAbout frm = new FrmAbout();
            frm.ShowDialog();
        }
    }
}
