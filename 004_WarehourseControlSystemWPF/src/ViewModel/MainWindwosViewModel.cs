/*
 * Main-window view model of a warehouse control system. The constructor reads plain-text and JSON
 * settings files from the working directory, pushes their values into CreateConnection and
 * WPFWCSTaskHelper, and builds one command per settings dialog plus start, stop and exit. Three
 * thread-pool timers then run: one drives the clock, one drains QueTips.WPFTips into the log list,
 * the scanner panels, the title and a log file, and one rechecks registration and prunes old log
 * folders. BindSmq sorts the configured scanners into five bound lists that share their items with
 * smqDic, then picks panel sizes in viewSizeModel. isWCSRegister and IsConnect gate most commands.
 */
using CalvaRia.Del;
using BasedControlLib;
using DataBaseConnectionString;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using ElroLia.WCSModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WarehourseControlSystemWPF.Model;
using WarehouseControlSystem;
using WarehouseControlSystem.Bel;

namespace WarehourseControlSystemWPF.ViewModel
{
    /// <summary>
    /// MainWindwos的视图绑定类
    /// </summary>
    public class MainWindwosViewModel : DependencyObject
    {


        #region field
        /// <summary>
        /// 是否连接PLC
        /// </summary>
        bool IsConnect = false;


        /// <summary>
        /// 是否注册
        /// </summary>
        bool isWCSRegister = true;

        /// <summary>
        /// 系统注册对象
        /// </summary>
        Register register = new Register();

        /// <summary>
        /// 距离下一次刷新的时间间隔(s)
        /// </summary>
        int lastInterval = 0;

        /// <summary>
        /// 重试注册次数
        /// </summary>
        int retryRegister = 3;

        /// <summary>
        /// 总的时间间隔
        /// </summary>
        int totalInterval = 3600;

        /// <summary>
        /// 编号扫码器对象映射
        /// </summary>
        Dictionary<string, SaoMaModel> smqDic = new Dictionary<string, SaoMaModel>();

        /// <summary>
        /// 扫码器是否工作正常
        /// </summary>
        bool isSmqRight = true;

        /// <summary>
        /// 标题是否正常
        /// </summary>
        bool isTitleRight = true;

        //PD连接的IP 端口号 设备通道
        string IP = "";
        int port = 0;
        /// <summary>
        /// Kept as text from the fourth PLCINDEX field and parsed to a byte where it is used; empty
        /// until BindIP finds a line.
        /// </summary>
        string DeviceID = "";

        /// <summary>
        /// 普通分拨和入库高度
        /// </summary>
        int normalfbSize = 205;

        /// <summary>
        /// WCS数据库连接信息
        /// </summary>
        LinkModel LempLink;

        /// <summary>
        /// 任务数据库连接信息
        /// </summary>
        LinkModel TaskLink;
        #endregion

        #region  DependencyProperty

        /// <summary>
        /// 设置弹出显示框状态
        /// </summary>
        public bool ProupIsOpen
        {
            get { return (bool)GetValue(ProupIsOpenProperty); }
            set { SetValue(ProupIsOpenProperty, value); }
        }
        /// <summary>
        /// Each settings command sets it to false before doing anything else, so the popup closes
        /// even when the command then refuses.
        /// </summary>
        public static readonly DependencyProperty ProupIsOpenProperty =
            DependencyProperty.Register("ProupIsOpen", typeof(bool), typeof(MainWindwosViewModel), new PropertyMetadata(false));

        /// <summary>
        /// 显示的时间
        /// </summary>
        public string NowTimeShow
        {
            get { return (string)GetValue(NowTimeShowProperty); }
            set { SetValue(NowTimeShowProperty, value); }
        }
        /// <summary>
        /// tiNowTime writes this once a second as hours, minutes and seconds.
        /// </summary>
        public static readonly DependencyProperty NowTimeShowProperty =
            DependencyProperty.Register("NowTimeShow", typeof(string), typeof(MainWindwosViewModel), new PropertyMetadata(""));

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Written by tiTips and by the registration timer; the default text matches the one shown
        /// when everything is working.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MainWindwosViewModel), new PropertyMetadata("正常工作"));

        /// <summary>
        /// 是否还能点击“启动”按钮
        /// </summary>
        public bool IsStartEnable
        {
            get { return (bool)GetValue(IsStartEnableProperty); }
            set { SetValue(IsStartEnableProperty, value); }
        }
        /// <summary>
        /// cmdStart's CanExecute needs this and isWCSRegister together; cmdStart clears it and
        /// cmdStop sets it again.
        /// </summary>
        public static readonly DependencyProperty IsStartEnableProperty =
            DependencyProperty.Register("IsStartEnable", typeof(bool), typeof(MainWindwosViewModel), new PropertyMetadata(true));

        /// <summary>
        /// 工作是否正常
        /// </summary>
        public bool IsWordRight
        {
            get { return (bool)GetValue(IsWordRightProperty); }
            set { SetValue(IsWordRightProperty, value); }
        }
        /// <summary>
        /// tiTips sets it to isTitleRight &amp;&amp; isSmqRight; the registration timer also forces
        /// it to false or true after each check.
        /// </summary>
        public static readonly DependencyProperty IsWordRightProperty =
            DependencyProperty.Register("IsWordRight", typeof(bool), typeof(MainWindwosViewModel), new PropertyMetadata(true));

        /// <summary>
        /// 图片
        /// </summary>
        public string TiShiBackImg
        {
            get { return (string)GetValue(TiShiBackImgProperty); }
            set { SetValue(TiShiBackImgProperty, value); }
        }
        public static readonly DependencyProperty TiShiBackImgProperty =
            DependencyProperty.Register("TiShiBackImg", typeof(string), typeof(MainWindwosViewModel), new PropertyMetadata("Resources/tishikaung@2x.png"));
        #endregion

        #region command
        /// <summary>
        /// 设置MES数据库连接字符串的命令
        /// </summary>
        public RelayCommand cmdRenWu { get; set; }

        /// <summary>
        /// 设置WCS的数据库连接字符串
        /// </summary>
        public RelayCommand cmdWCS { get; set; }

        /// <summary>
        /// 设置本机注册信息的命令
        /// </summary>
        public RelayCommand cmdRegister { get; set; }

        /// <summary>
        /// 设置扫描接口配置
        /// </summary>
        public RelayCommand cmdSaoMaJksz { get; set; }

        /// <summary>
        /// 设置工作方式
        /// </summary>
        public RelayCommand cmdWork { get; set; }

        /// <summary>
        /// 设置连接PLC的IP
        /// </summary>
        public RelayCommand cmdController { get; set; }

        /// <summary>
        /// 设置扫码器地址
        /// </summary>
        public RelayCommand cmdSaoMaQ { get; set; }

        /// <summary>
        /// 设置反馈口映射信息
        /// </summary>
        public RelayCommand cmdYingShe { get; set; }

        /// <summary>
        /// 启动任务调度的命令
        /// </summary>
        public RelayCommand cmdStart { get; set; }

        /// <summary>
        /// 停止任务调度的命令
        /// </summary>
        public RelayCommand cmdStop { get; set; }

        /// <summary>
        /// 退出
        /// </summary>
        public RelayCommand cmdExit { get; set; }

        /// <summary>
        /// 设置预警间隔的命令
        /// </summary>
        public RelayCommand cmdYjjk { get; set; }

        /// <summary>
        /// 设置反馈台参数的命令
        /// </summary>
        public RelayCommand cmdFht { get; set; }

        /// <summary>
        /// 设置设备接口配置的命令
        /// </summary>
        public RelayCommand cmdSdShd { get; set; }

        /// <summary>
        /// 读取扫的条码
        /// </summary>
        public RelayCommand cmdRead { get; set; }
        #endregion

        #region 属性

        /// <summary>
        /// 整体布局的尺寸信息
        /// 分拨 入库 设置
        /// </summary>
        public ViewSizeModel viewSizeModel { get; set; }
        /// <summary>
        /// Filled by BindSmq from each scanner's FbkType. PaiXList takes 派箱, FuHeList also takes
        /// 自动分配复核口, and JiHuoList also takes TCP电子秤, TCP电子秤集货口 and PLC电子秤集货口.
        /// </summary>
        public ObservableCollection<SaoMaModel> FenBoList { get; set; }

        /// <summary>
        /// Holds both review-port types. More than two entries set hasFh in BindSmq, so one or two
        /// entries do not change the layout.
        /// </summary>
        public ObservableCollection<SaoMaModel> FuHeList { get; set; }
        /// <summary>
        /// More than two entries set hasJh in BindSmq, and hasJh wins over hasFh when BindSmq picks
        /// which panel gets the wide row.
        /// </summary>
        public ObservableCollection<SaoMaModel> JiHuoList { get; set; }
        /// <summary>
        /// Right-hand panel; its count picks the eRight size step in BindSmq.
        /// </summary>
        public ObservableCollection<SaoMaModel> RuKuList { get; set; }
        /// <summary>
        /// Any entry shows the PaiX panel at height 160; if there are none, its height is 0.
        /// </summary>
        public ObservableCollection<SaoMaModel> PaiXList { get; set; }
        /// <summary>
        /// Message history filled by tiTips; it keeps the newest 500 entries and drops the oldest
        /// first.
        /// </summary>
        public ObservableCollection<QueueWpfModel> logSource { get; set; }
        #endregion
        #region method


        /// <summary>
        /// 刷新显示的时间
        /// </summary>
        Timer tiNowTime;
        /// <summary>
        /// 弹出消息
        /// </summary>
        Timer tiTips;
        /// <summary>
        /// 日志文件写入锁
        /// </summary>
        static readonly object logLock = new object();

        /// <summary>
        /// 注册检查
        /// </summary>
        Timer tiRegister;

        /// <summary>
        /// 设置显示的系统时间
        /// </summary>
        public void SetTime()
        {
            // System.Threading.Timer runs its callback on a thread-pool thread, and a
            // DependencyObject can only be touched on the thread that owns it, so every property
            // write goes through Dispatcher.Invoke.
            tiNowTime = new Timer(d =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    NowTimeShow = DateTime.Now.ToString("HH:mm:ss");
                });
            }, null, 1000, 1000);

            // After one second, fires every 20 ms and takes at most one message per tick, so the
            // queue drains at roughly 50 messages a second. Pool timer callbacks may overlap when
            // one runs long, but TryDequeue gives each message to only one callback.
            tiTips = new Timer(d =>
            {
                QueueWpfModel model;
                QueTips.WPFTips.TryDequeue(out model);
                // TryDequeue leaves the out value null when the queue is empty, so an idle tick
                // touches nothing and writes no log line.
                if (model == null)
                {
                    return;
                }

                this.Dispatcher.Invoke(() =>
                {
                    logSource.Add(model);

                    // A loop rather than one RemoveAt, so the list ends at 500 entries however far
                    // over it is.
                    while (logSource.Count > 500)
                    {
                        logSource.RemoveAt(0);
                    }

                    // An empty Xh marks a message for the window title rather than for one
                    // scanner.
                    if (model.Xh == "")
                    {
                        //如果是其他的消息 就是标题的
                        Title = model.smqMsg;
                        isTitleRight = model.IsRight;
                    }
                    else
                    {
                        // Updating the shared SaoMaModel refreshes the matching panel entry with
                        // the latest text, time, barcode and state.
                        if (smqDic.ContainsKey(model.Xh))
                        {
                            smqDic[model.Xh].Tips = model.smqMsg;
                            smqDic[model.Xh].SaoMaTime = model.TipsTime;
                            smqDic[model.Xh].Tiaoma = model.Tm;
                            smqDic[model.Xh].IsRight = model.IsRight;
                        }
                        else
                        {
                            //如果是扫码器消息
                            Title = "未知的扫码器编号";
                            // Reported as it is: the checks below would reset the flag and
                            // the title.
                            isSmqRight = false;
                            IsWordRight = false;
                            return;
                        }

                        //如果扫码器全部正常
                        if (smqDic.Values.All(s => s.IsRight))
                        {
                            isSmqRight = true;
                        }
                        else
                        {
                            Title = "扫码器发生异常，请检查";
                            isSmqRight = false;
                        }
                    }

                    // Example: a title message with IsRight true, then one scanner reporting
                    // false, gives true && false, so IsWordRight is false and the title stays on
                    // the scanner warning.
                    IsWordRight = isTitleRight && isSmqRight;

                    if (IsWordRight)
                    {
                        // When both flags hold, the fixed text replaces the message text just
                        // written, so a title message that reports success shows only in
                        // logSource.
                        Title = "正常工作";
                    }

                });

                // Built from the dequeued model outside the dispatcher call. It gives three lines:
                // a timestamp, then "<Xh>号扫码器:<IsRight>" (the prefix is empty for a title
                // message), then the barcode and model.Msg.
                string msg = string.Format("--{0}\r\n{1}:{2}\r\n扫描内容:{3}    {4}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        , string.IsNullOrEmpty(model.Xh) ? "" : (model.Xh + "号扫码器"), model.IsRight, model.Tm, model.Msg);

                // The disk write runs as a separate task, so the 20 ms timer callback does not
                // wait on file I/O.
                Task.Factory.StartNew(() =>
                {
                    // One folder per day named yyyyMMdd under Log\WCS next to the executable, and
                    // one file per hour, for example "14WCSLog.log" for the 14:00 hour. The
                    // registration timer parses these folder names when it deletes old logs.
                    string des = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Log", "WCS",
                    DateTime.Now.ToString("yyyyMMdd"));
                    if (!Directory.Exists(des))
                    {
                        Directory.CreateDirectory(des);
                    }
                    // The static lock keeps appends from concurrent tasks, and from every
                    // instance, from writing to the file at the same time.
                    lock (logLock) File.AppendAllText(System.IO.Path.Combine(des, DateTime.Now.Hour.ToString() + "WCSLog.log"), msg);
                });

            }, null, 1000, 20);
        }

        /// <summary>
        /// 设置注册的IP 端口号
        /// </summary>
        private void SetRegIP()
        {
            // The relative path resolves against the current working directory. The content is
            // "host:port"; with no colon only register.IP is set and Port keeps its previous
            // value.
            if (File.Exists("RegDll"))
            {
                var ipstr = File.ReadAllText("RegDll").Split(':');
                register.IP = ipstr[0];
                if (ipstr.Length > 1)
                {
                    register.Port = ipstr[1];
                }
            }
        }

        /// <summary>
        /// 绑定PLC IP
        /// </summary>
        private void BindIP()
        {
            try
            {
                // If the file is missing, the message is shown and IP, port and DeviceID keep
                // their previous values, which are empty and 0 at startup.
                if (!File.Exists("PLCINDEX"))
                {
                    MessageShow.ShowSign("文件PLCINDEX不存在!");
                    return;
                }
                using (StreamReader m_reader = new StreamReader("PLCINDEX"))
                {
                    string plcStr;
                    // Groups: a single digit, one to four digits used as the port, a dotted
                    // four-part address, and a run of digits used as the device id.
                    Regex m_rx = new Regex(@"(\d)\s(\d{1,4})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})\s(\d+)");
                    // Only the first line is read. If it does not match, the groups are empty,
                    // int.Parse("") throws and the catch shows the message. An empty file also
                    // ends up in int.Parse("") and the same catch.
                    while ((plcStr = m_reader.ReadLine()) != null)
                    {
                        Match m = m_rx.Match(plcStr);
                        IP = m.Groups[3].Value;
                        port = int.Parse(m.Groups[2].Value);
                        DeviceID = m.Groups[4].Value;
                        break;//暂时读第一个
                    }
                    WPFWCSTaskHelper.Intence.IP = IP;
                    WPFWCSTaskHelper.Intence.Port = port;
                    // The cast keeps the low byte in the default unchecked context; for example,
                    // 257 becomes 1.
                    WPFWCSTaskHelper.Intence.DeviceID = (byte)int.Parse(DeviceID);
                }

            }
            catch (Exception ex)
            {

                MessageShow.ShowSign("读取文件PLCINDEX失败!" + ex.Message);
            }
        }

        /// <summary>
        /// 还原默认
        /// </summary>
        private void MoRenSize()
        {
            // Default three-row layout, 605 high. Both side panels get 205, which equals the
            // default normalfbSize, and both middle panels get 21 * 24 = 504 wide in column 1,
            // with Fuhe in row 2 and Jihuo in row 3.
            viewSizeModel.StackPanelRowSpan = 3;
            viewSizeModel.StackPanelHeight = 605;

            viewSizeModel.FenboHeight = 205;
            viewSizeModel.RukuHeight = 205;
            viewSizeModel.PaixHeight = 160;
            viewSizeModel.FuheWidth = 21 * 24;
            viewSizeModel.JihuoWidth = 21 * 24;

            viewSizeModel.FuheColumnSpan = 1;
            viewSizeModel.JihuoColumnSpan = 1;

            viewSizeModel.JihuoColumn = 1;
            viewSizeModel.JihuoRow = 3;

            viewSizeModel.FuheColumn = 1;
            viewSizeModel.FuheRow = 2;
        }

        /// <summary>
        /// 设置复核激活谁乒乓
        /// </summary>
        private void SetPingPu(bool isFuHe)
        {
            // Exactly one middle panel takes row 3 across two columns at width 920, and the other
            // stays at 504 in row 2, column 1; isFuHe true gives the wide slot to Fuhe.
            if (isFuHe)
            {
                viewSizeModel.JihuoWidth = 21 * 24;
                viewSizeModel.JihuoColumnSpan = 1;

                viewSizeModel.JihuoColumn = 1;
                viewSizeModel.JihuoRow = 2;

                viewSizeModel.FuheWidth = 920;
                viewSizeModel.FuheColumnSpan = 2;

                viewSizeModel.FuheColumn = 0;
                viewSizeModel.FuheRow = 3;
            }
            else
            {
                viewSizeModel.FuheWidth = 21 * 24;
                viewSizeModel.FuheColumnSpan = 1;

                viewSizeModel.FuheColumn = 1;
                viewSizeModel.FuheRow = 2;

                viewSizeModel.JihuoWidth = 920;
                viewSizeModel.JihuoColumnSpan = 2;

                viewSizeModel.JihuoColumn = 0;
                viewSizeModel.JihuoRow = 3;
            }
        }
        /// <summary>
        /// Resets only the two middle panels to the positions MoRenSize uses, leaving heights and
        /// row span as they are.
        /// </summary>
        private void SetPingPuDefault()
        {
            viewSizeModel.FuheWidth = 21 * 24;
            viewSizeModel.JihuoWidth = 21 * 24;

            viewSizeModel.FuheColumnSpan = 1;
            viewSizeModel.JihuoColumnSpan = 1;

            viewSizeModel.JihuoColumn = 1;
            viewSizeModel.JihuoRow = 3;

            viewSizeModel.FuheColumn = 1;
            viewSizeModel.FuheRow = 2;
        }


        /// <summary>
        /// 是否显示派箱条码列表
        /// </summary>
        /// <param name="isShow"></param>
        private void ShowPaiXiang(bool isShow)
        {
            // A height of 0 collapses the PaiX panel and does not remove it.
            viewSizeModel.PaixHeight = isShow ? 160 : 0;
        }

        /// <summary>
        /// Size steps for a side panel: Zero hides it, One uses normalfbSize, Two is 421 and Three
        /// is 578.
        /// </summary>
        enum ELeftSize
        {
            Zero = 0,
            One = 1,
            Two = 2,
            Three = 3
        }

        /// <summary>
        /// 设置分波的大小
        /// </summary>
        /// <param name="eLeft"></param>
        private void SizeFenBo(ELeftSize eLeft)
        {
            //分波高度设置 消息默认高度 205  未触发是105
            //左右设置52 210 14 368
            viewSizeModel.FenboHeight = eLeft == ELeftSize.One ? normalfbSize : (eLeft == ELeftSize.Two ? 421 : (eLeft == ELeftSize.Three ? 578 : 0));
            // The clamp depends on StackPanelHeight, so SizeStackPanelHeight must run first, as
            // BindSmq does. In the two-row layout (337), Two or Three becomes 337 - 24 = 313; in
            // the three-row layout (605), even Three at 578 fits.
            if (viewSizeModel.FenboHeight > viewSizeModel.StackPanelHeight)
            {
                viewSizeModel.FenboHeight = viewSizeModel.StackPanelHeight - 24;
            }
        }


        /// <summary>
        /// 设置入库的大小
        /// </summary>
        /// <param name="eRight"></param>
        private void SizeRuKu(ELeftSize eRight)
        {
            //分波高度设置 消息默认高度 205  未触发是105
            //左右设置52 210 14 368
            viewSizeModel.RukuHeight = eRight == ELeftSize.One ? normalfbSize : (eRight == ELeftSize.Two ? 421 : (eRight == ELeftSize.Three ? 578 : 0));
            // Same steps and the same clamp as SizeFenBo, applied to the right-hand panel.
            if (viewSizeModel.RukuHeight > viewSizeModel.StackPanelHeight)
            {
                viewSizeModel.RukuHeight = viewSizeModel.StackPanelHeight - 24;
            }
        }

        /// <summary>
        /// 设置整体的高度
        /// </summary>
        /// <param name="isTwoRows">基础布局是三行还是两行</param>
        /// <param name="isShowPx">是否显示派箱扣  行高影响</param>
        private void SizeStackPanelHeight(bool isTwoRows, bool isShowPx)
        {
            //605
            viewSizeModel.StackPanelHeight = isTwoRows ? 337 : 605;
            // normalfbSize is set here and read by SizeFenBo and SizeRuKu, so this call also
            // changes what the One step means.
            if (isTwoRows)
            {
                normalfbSize = isShowPx ? 168 : 313;
            }
            else
            {
                normalfbSize = isShowPx ? 205 : 290;
            }

            // The span matches the height: 2 rows for 337, 3 rows for 605.
            viewSizeModel.StackPanelRowSpan = isTwoRows ? 2 : 3;

        }


        /// <summary>
        /// 绑定扫码器面板基础信息
        /// </summary>
        private void BindSmq()
        {

            try
            {
                // Called before SMQList is read, so each bind works from the helper's current
                // scanner list.
                WPFWCSTaskHelper.Intence.GetSMQ();
                // Everything is cleared first, so a rebind after the scanner dialog or on start
                // does not duplicate entries or hit existing keys in smqDic.
                FenBoList.Clear();
                FuHeList.Clear();
                JiHuoList.Clear();
                PaiXList.Clear();
                RuKuList.Clear();
                smqDic.Clear();
                foreach (var item in WPFWCSTaskHelper.Intence.SMQList)
                {
                    // FbkType values with no case here are skipped; such a scanner gets no panel
                    // and no map entry, so tiTips reports its messages as an unknown scanner
                    // number.
                    EFbkType enumType = (EFbkType)item.FbkType;
                    switch (enumType)
                    {
                        case EFbkType.派箱:
                            // Every new entry starts with the current time, an empty barcode and
                            // "等待链接". The one object goes into both the list and smqDic.
                            SaoMaModel model5 = new SaoMaModel() {  SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo,Tiaoma="", Tips = "等待链接",FbkType=item.FbkType };
                            PaiXList.Add(model5);
                            // Dictionary.Add throws on a repeated serial number. The catch then
                            // shows the message, leaves the later scanners unbound and skips the
                            // layout step.
                            smqDic.Add(item.SmqSerialNo, model5);
                            break;
                        case EFbkType.拣货口:
                            SaoMaModel model6 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            FenBoList.Add(model6);
                            smqDic.Add(item.SmqSerialNo, model6);
                            break;
                        case EFbkType.复核口:
                            SaoMaModel model1 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            FuHeList.Add(model1);
                            smqDic.Add(item.SmqSerialNo, model1);
                            break;
                        case EFbkType.自动分配复核口:
                            SaoMaModel model2 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            FuHeList.Add(model2);
                            smqDic.Add(item.SmqSerialNo, model2);
                            break;
                        case EFbkType.集货口:
                            SaoMaModel model3 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            JiHuoList.Add(model3);
                            smqDic.Add(item.SmqSerialNo, model3);
                            break;
                        case EFbkType.入库口:
                            SaoMaModel model4 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            RuKuList.Add(model4);
                            smqDic.Add(item.SmqSerialNo, model4);
                            break;
                        case EFbkType.TCP电子秤:
                            SaoMaModel model7 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            JiHuoList.Add(model7);
                            smqDic.Add(item.SmqSerialNo, model7);
                            break;
                        case EFbkType.TCP电子秤集货口:
                            SaoMaModel model8 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            JiHuoList.Add(model8);
                            smqDic.Add(item.SmqSerialNo, model8);
                            break;
                        case EFbkType.PLC电子秤集货口:
                            SaoMaModel model9 = new SaoMaModel() { SaoMaTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), IsSelected = false, Bh = item.SmqSerialNo, Tiaoma = "", Tips = "等待链接", FbkType = item.FbkType };
                            JiHuoList.Add(model9);
                            smqDic.Add(item.SmqSerialNo, model9);
                            break;
                    }
                }

                //如果没有扫码器  则还原默认
                if (FenBoList.Count == 0 && RuKuList.Count == 0 && PaiXList.Count == 0 && JiHuoList.Count == 0
                    && FuHeList.Count == 0)
                {
                    MoRenSize();
                }
                else
                {
                    // hasPx needs one entry, but hasFh and hasJh need three or more.
                    bool hasPx = PaiXList.Count > 0;//是否有派箱口
                    bool hasFh = FuHeList.Count > 2; //是否有复核口
                    bool hasJh = JiHuoList.Count > 2; //是否有激活口
                    //记录二边条码口是否满了，满了就正点
                    ELeftSize eLeft = ELeftSize.One;
                    ELeftSize eRight = ELeftSize.One;
                    // Example with a PaiX panel: FenBo 0, RuKu 2 and hasJh true match only the
                    // second block, which gives left Zero and right One.
                    if (hasPx)
                    {
                        //有派箱口的情况下
                        if (FenBoList.Count > 1 && RuKuList.Count > 1)
                        {
                            //如果左右大等于他们俩都有两个的情况 左右的高度就是205
                            eLeft = ELeftSize.One;
                            eRight = ELeftSize.One;
                        }
                        if (FenBoList.Count <= 0 && RuKuList.Count <= 2 && RuKuList.Count > 0)
                        {
                            //如果左边一个都没有 右边只有两个
                            //如果中间有一个 则代表上面有多出来两个 如果没有 则 右边多一个
                            //如果中间都没有则 右边多2个
                            eLeft = (hasFh || hasJh) ? ELeftSize.Zero : ELeftSize.One;
                            eRight = ELeftSize.One;

                        }
                        // FenBo <= 2 also covers 0, so with FenBo 0 and RuKu 0 this block sets the
                        // left side to One and hides the right side when hasFh or hasJh.
                        if (FenBoList.Count <= 2 && RuKuList.Count <= 0)
                        {
                            //如果左边有两个 右边一个都没有
                            eLeft = ELeftSize.One;
                            eRight = (hasFh || hasJh) ? ELeftSize.Zero : ELeftSize.One;
                        }

                        // Three or more RuKu scanners with none on the left: the right side gets
                        // the double step and the left side is hidden.
                        if (FenBoList.Count <= 0 && RuKuList.Count > 2)
                        {
                            //如果左边没有 右边大于2
                            eLeft = ELeftSize.Zero;
                            eRight = ELeftSize.Two;
                        }
                        if (FenBoList.Count > 2 && RuKuList.Count <= 0)
                        {
                            //如果左边大于2 右边没有
                            eLeft = ELeftSize.Two;
                            eRight = ELeftSize.Zero;
                        }


                    }
                    else
                    {
                        //没有派箱口的情况下
                        if (FenBoList.Count > 1 && RuKuList.Count > 1)
                        {
                            //如果左右大等于他们俩都有两个的情况 左右的高度就是205
                            eLeft = ELeftSize.One;
                            eRight = ELeftSize.One;
                        }
                        // RuKu must have at least one entry here, and the next block needs at
                        // least one FenBo, so neither catches the case with both sides empty.
                        if (FenBoList.Count <= 0 && RuKuList.Count <= 2 && RuKuList.Count > 0)
                        {
                            //如果左边一个都没有 右边只有两个
                            //如果中间有一个 则代表上面有多出来两个 如果没有 则 右边多一个
                            //如果中间都没有则 右边多2个
                            eLeft = ELeftSize.Zero;
                            eRight = (hasFh || hasJh) ? ELeftSize.Two : ELeftSize.Three;
                        }
                        if (FenBoList.Count <= 2 && RuKuList.Count <= 0 && FenBoList.Count > 0)
                        {
                            //如果左边有两个 右边一个都没有
                            eLeft = (hasFh || hasJh) ? ELeftSize.Two : ELeftSize.Three;
                            eRight = ELeftSize.Zero;
                        }

                        if (FenBoList.Count <= 0 && RuKuList.Count > 2)
                        {
                            //如果左边没有 右边大于2
                            eLeft = ELeftSize.Zero;
                            eRight = (hasFh || hasJh) ? ELeftSize.One : ELeftSize.Three;
                        }
                        if (FenBoList.Count > 2 && RuKuList.Count <= 0)
                        {
                            //如果左边大于2 右边没有
                            eLeft = (hasFh || hasJh) ? ELeftSize.One : ELeftSize.Three;
                            eRight = ELeftSize.Zero;
                        }
                        // Only the middle panels are populated here; both sides stay at One, and
                        // the minimum-size check below still applies because both lists are empty.
                        if (FenBoList.Count == 0 && RuKuList.Count == 0)
                        {
                            eLeft = ELeftSize.One;
                            eRight = ELeftSize.One;
                        }

                    }

                    //布局为最小高度时使用不同高度
                    bool isMinSize = !(eLeft != ELeftSize.Zero && eRight != ELeftSize.Zero) || (FenBoList.Count == 0 && RuKuList.Count == 0);
                    if (isMinSize)
                    {
                        //如果中间波都有集货架口
                        //如果只有一个 代表另一个中间区满了  有多少扣第六波波位可用
                        //如果没有 则一边多两个 有多少扣四波波位
                        if (hasJh)
                        {
                            //有激活口
                            //判断有没有复核口
                            SizeStackPanelHeight(true, hasPx);
                            SetPingPu(false);
                        }
                        else if (hasFh)
                        {
                            //又复核
                            SizeStackPanelHeight(true, hasPx);
                            SetPingPu(true);
                        }
                        else
                        {
                            //两个都没有默认高度
                            SizeStackPanelHeight(false, hasPx);
                            SetPingPuDefault();
                        }
                    }
                    else
                    {
                        // Both sides visible: three-row height and default middle placement.
                        SizeStackPanelHeight(false, hasPx);
                        SetPingPuDefault();
                    }

                    //设置完整体高度后设置左右复杂的基础信息
                    //设置是否显示派箱条码显示框
                    ShowPaiXiang(hasPx);
                    //设置左右两侧占用的行高
                    SizeFenBo(eLeft);
                    SizeRuKu(eRight);

                }

            }
            catch (Exception ex)
            {
                // Any failure, such as a repeated serial, is only shown; the lists can be left
                // partly filled and the layout unchanged.
                MessageShow.ShowSign(ex.Message);
            }

        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindwosViewModel()
        {

            // The file holds both connections as one JSON object, and cmdRenWu and cmdWCS rewrite
            // it the same way. It is a relative path, like the other settings files.
            if (File.Exists("TaskLink"))
            {
                try
                {
                    string str = File.ReadAllText("TaskLink");
                    if (!string.IsNullOrEmpty(str))
                    {
                        LempTaskLink links = JsonConvert.DeserializeObject<LempTaskLink>(str);
                        LempLink = links.LempLink;
                        TaskLink = links.TaskLink;

                        // The null-conditional gives false for a missing link, so a missing link
                        // counts as not Oracle.
                        CreateConnection.TaskSqlIsOracle = TaskLink?.LinkType == "Oracle";
                        CreateConnection.LempSqlIsOracle = LempLink?.LinkType == "Oracle";

                        // Connection strings reach CreateConnection only on this path; with no
                        // file or empty content, CreateConnection keeps whatever it already holds.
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
                    MessageShow.ShowSign(ex.Message);
                }

            }
            else
            {
                LempLink = new LinkModel();
                TaskLink = new LinkModel();
            }
            // Makes sure both links exist even when the JSON lacked one or reading failed, because
            // the dialog commands read their fields directly.
            if (LempLink == null)
            {
                LempLink = new LinkModel();
            }
            if (TaskLink == null)
            {
                TaskLink = new LinkModel();
            }

            // Created before SetTime starts tiTips, which adds to logSource, and before any
            // BindSmq call.
            FenBoList = new ObservableCollection<SaoMaModel>();
            FuHeList = new ObservableCollection<SaoMaModel>();
            JiHuoList = new ObservableCollection<SaoMaModel>();
            PaiXList = new ObservableCollection<SaoMaModel>();
            RuKuList = new ObservableCollection<SaoMaModel>();
            logSource = new ObservableCollection<QueueWpfModel>();

            viewSizeModel = new ViewSizeModel();

            // Runs before tiRegister's first tick at 100 ms, so the first check uses the stored
            // server address.
            SetRegIP();
            // Format "port_ip", the same one cmdSaoMaJksz writes. TryParse writes straight into
            // the helper field and leaves 0 when the first part is not a number.
            if (File.Exists("SocketSetting"))
            {
                string[] strs = File.ReadAllText("SocketSetting").Split('_');
                int.TryParse(strs[0], out WPFWCSTaskHelper.Intence.ServerPort);
                if (strs.Length > 1)
                {
                    WPFWCSTaskHelper.Intence.ServerIP = strs[1];
                }
            }
            // Format "FangHuoKQt_AutoRun". Both parts go through int.Parse with no fallback here,
            // and AutoRun keeps its previous value when only one part is present.
            if (File.Exists("WorkStyle"))
            {
                string workStr = File.ReadAllText("WorkStyle");
                WPFWCSTaskHelper.FangHuoKQt = int.Parse(workStr.Split('_')[0]);
                if (workStr.Split('_').Length > 1)
                {
                    WPFWCSTaskHelper.AutoRun = int.Parse(workStr.Split('_')[1]);
                }
            }
            SetTime();

            // Loads IP, port and DeviceID before the commands that pass them to the read and write
            // dialogs are created.
            BindIP();

            // Fires every second after 100 ms. Because lastInterval starts at 0, the first tick
            // checks registration at once.
            tiRegister = new Timer(d =>
            {
                lastInterval--;
                if (lastInterval <= 0)
                {
                    // Log pruning runs only when the countdown runs out during hour 12, so with
                    // hourly checks it usually runs once a day.
                    if (DateTime.Now.Hour == 12)
                    {

                        // DateTime.Parse gives midnight of the folder's day, so a folder dated
                        // three days ago or earlier is deleted, and one dated two days ago is
                        // kept.
                        DateTime recentDate = DateTime.Now.AddDays(-3);
                        string des = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Log", "WCS");
                        if (Directory.Exists(des))
                        {

                            DirectoryInfo dy = new DirectoryInfo(des);
                            foreach (var dire in dy.GetDirectories())
                            {
                                // Rebuilds yyyy-MM-dd from the yyyyMMdd folder name that the log
                                // writer creates.
                                string name = dire.Name.Substring(0, 4) + "-" + dire.Name.Substring(4, 2) + "-" + dire.Name.Substring(6);
                                if (DateTime.Parse(name) <= recentDate)
                                {
                                    dire.Delete(true);
                                }
                            }
                        }
                    }


                    //每一个半小时检查一次注册
                    lastInterval = totalInterval;
                    // Its result also feeds cmdStart's CanExecute, which is why both branches
                    // raise RaiseCanExecuteChanged on the UI thread.
                    isWCSRegister = register.GetRegWCS();
                    if (!isWCSRegister)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            IsWordRight = false;
                            Title = "注册已到期或未注册";
                            cmdStart?.RaiseCanExecuteChanged();
                        });
                        // A failed check sets a two-second wait for the next try instead of the
                        // full interval.
                        lastInterval = 2;
                        //如果注册失败 重试3次 每次2秒
                        retryRegister--;
                        // Once the retries are used up, the counter resets and the next check
                        // waits the full hour, while the window keeps showing the
                        // expired-registration title.
                        if (retryRegister < 0)
                        {
                            retryRegister = 3;
                            lastInterval = totalInterval;
                        }
                    }
                    else
                    {
                        // Success forces the title and IsWordRight back to normal, overriding any
                        // scanner warning until tiTips handles the next message.
                        this.Dispatcher.Invoke(() =>
                        {
                            IsWordRight = true;
                            Title = "正常工作";
                            cmdStart?.RaiseCanExecuteChanged();
                        });
                    }
                }
            }, null, 100, 1000);


            cmdRenWu = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                // Most settings commands follow the same guards: close the popup, refuse when
                // unregistered, then refuse while running.
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }

                // The dialog gets a copy of each field; TaskLink changes only when the user
                // confirms with OK.
                FrmConnectionString frm = new FrmConnectionString();
                frm.LinkDataBase = TaskLink.LinkDataBase;
                frm.LinkIp = TaskLink.LinkIp;
                frm.LinkPassword = TaskLink.LinkPassword;
                frm.LinkPort = TaskLink.LinkPort;
                frm.LinkType = TaskLink.LinkType;
                frm.LinkUser = TaskLink.LinkUser;
                frm.Text = "任务数据库连接设置";
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TaskLink.LinkDataBase = frm.LinkDataBase;
                    TaskLink.LinkIp = frm.LinkIp;
                    TaskLink.LinkPassword = frm.LinkPassword;
                    TaskLink.LinkPort = frm.LinkPort;
                    TaskLink.LinkType = frm.LinkType;
                    TaskLink.LinkUser = frm.LinkUser;

                    //序列化写入文件
                    // Both links are written because the file holds the pair.
                    File.WriteAllText("TaskLink", JsonConvert.SerializeObject(new LempTaskLink() { LempLink = this.LempLink, TaskLink = this.TaskLink }));

                    // Only the task connection string is pushed to CreateConnection here; the file
                    // is already saved.
                    CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(TaskLink);

                }
            }, () => true, false);

            cmdWCS = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }

                // Same flow as cmdRenWu, but for the WCS link, and it updates LempSqlStr.
                FrmConnectionString frm = new FrmConnectionString();
                frm.LinkDataBase = LempLink.LinkDataBase;
                frm.LinkIp = LempLink.LinkIp;
                frm.LinkPassword = LempLink.LinkPassword;
                frm.LinkPort = LempLink.LinkPort;
                frm.LinkType = LempLink.LinkType;
                frm.LinkUser = LempLink.LinkUser;
                frm.Text = "WCS数据库连接设置";
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LempLink.LinkDataBase = frm.LinkDataBase;
                    LempLink.LinkIp = frm.LinkIp;
                    LempLink.LinkPassword = frm.LinkPassword;
                    LempLink.LinkPort = frm.LinkPort;
                    LempLink.LinkType = frm.LinkType;
                    LempLink.LinkUser = frm.LinkUser;
                    //序列化写入文件
                    File.WriteAllText("TaskLink", JsonConvert.SerializeObject(new LempTaskLink() { LempLink = this.LempLink, TaskLink = this.TaskLink }));

                    CreateConnection.LempSqlStr = LinkModel.GetLinkStr(LempLink);

                }
            }, () => true, false);

            // No registration guard, so the registration server address can be changed while
            // unregistered.
            cmdRegister = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                FrmSetIp frmSetIp = new FrmSetIp()
                {
                    IP = register.IP,
                    Port = register.Port
                };
                if (frmSetIp.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // Saved in the "host:port" form that SetRegIP reads straight back.
                File.WriteAllText("RegDll", frmSetIp.IP + ":" + frmSetIp.Port);
                SetRegIP();
                // Forces a registration check on the next timer tick instead of waiting out the
                // interval.
                lastInterval = 0;
            }, () => true, false);

            // Allowed while running. The values go into the helper's static fields at once, but
            // this class reads AutoRun only once, in the constructor.
            cmdWork = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                FrmWorkStyle frm = new FrmWorkStyle()
                {
                    FangHuoKQt = WPFWCSTaskHelper.FangHuoKQt,
                    AutoRun = WPFWCSTaskHelper.AutoRun
                };
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    WPFWCSTaskHelper.FangHuoKQt = frm.FangHuoKQt;
                    WPFWCSTaskHelper.AutoRun = frm.AutoRun;
                    File.WriteAllText("WorkStyle", frm.FangHuoKQt + "_" + frm.AutoRun);
                }
            }, () => true, false);

            cmdController = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmController frm = new FrmController();
                frm.ShowDialog();

                // Re-reads PLCINDEX whatever the dialog returned, so changes saved by the dialog
                // take effect here.
                BindIP();
            }, () => true, false);

            cmdSaoMaQ = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmSMQ frm = new FrmSMQ();
                frm.ShowDialog();

                // Rebuilds the scanner panels and layout from the list the dialog may have
                // changed.
                BindSmq();
            }, () => true, false);

            cmdYingShe = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmFBKYs frm = new FrmFBKYs();
                frm.ShowDialog();

            }, () => true, false);
            cmdFht = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmFht frm = new FrmFht();
                frm.ShowDialog();

            }, () => true, false);

            cmdSaoMaJksz = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmSowSetting frm = new FrmSowSetting();
                frm.ServerPort = WPFWCSTaskHelper.Intence.ServerPort;
                if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                WPFWCSTaskHelper.Intence.ServerPort = frm.ServerPort;
                // The helper's current ServerIP is written back with the new port in the format
                // the constructor reads.
                File.WriteAllText("SocketSetting", WPFWCSTaskHelper.Intence.ServerPort + "_" + WPFWCSTaskHelper.Intence.ServerIP);

            }, () => true, false);

            cmdStart = new RelayCommand(() =>
            {
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                // Set before BindSmq, so the settings commands refuse and cmdExit is disabled from
                // here on.
                IsConnect = true;

                BindSmq();
                this.Dispatcher.Invoke(() =>
                {
                    IsStartEnable = false;
                });
                // CanExecute is cached by the UI, so both buttons are told to requery after
                // IsConnect and IsStartEnable change.
                cmdExit.RaiseCanExecuteChanged();
                cmdStart.RaiseCanExecuteChanged();


                //启动所有任务开关
                WPFWCSTaskHelper.Intence.Start();

            }, () => IsStartEnable && isWCSRegister, false);

            // No registration guard, so stopping is always possible.
            cmdStop = new RelayCommand(() =>
            {
                IsConnect = false;
                //关停所有开关


                WPFWCSTaskHelper.Intence.Stop();


                this.Dispatcher.Invoke(() =>
                {
                    IsStartEnable = true;
                });
                // IsStartEnable is back to true, but cmdStart still needs isWCSRegister before it
                // can execute.
                cmdStart.RaiseCanExecuteChanged();
                cmdExit.RaiseCanExecuteChanged();
            }, () => true, false);

            cmdExit = new RelayCommand(() =>
            {
                // Only reachable while IsConnect is false, meaning before start or after stop.
                Application.Current.Shutdown();
            }, () => !IsConnect, false);//没有点击启动就退出

            cmdYjjk = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                if (IsConnect)
                {
                    MessageShow.ShowSign("运行期间不允许修改");
                    return;
                }
                FrmYjJk frm = new FrmYjJk();
                frm.ShowDialog();
            }, () => true, false);


            // Not blocked while running; the dialog receives the IP and port read by BindIP.
            cmdSdShd = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                FrmWriteString frm = new FrmWriteString();
                frm.IP = IP;
                frm.Port = port;
                // Needs the DeviceID read by BindIP; without one the dialog is not opened.
                if (!int.TryParse(DeviceID, out int deviceId))
                {
                    MessageShow.ShowSign("读取文件PLCINDEX失败!");
                    return;
                }
                frm.DeviceID = (byte)deviceId;
                frm.ShowDialog();
            }, () => true, false);

            cmdRead = new RelayCommand(() =>
            {
                ProupIsOpen = false;
                if (!isWCSRegister)
                {
                    MessageShow.ShowSign("系统未注册，请先注册");
                    return;
                }
                // Same flow as cmdSdShd, with the read dialog in place of the write dialog.
                FrmReadString frm = new FrmReadString();
                frm.IP = IP;
                frm.Port = port;
                if (!int.TryParse(DeviceID, out int deviceId))
                {
                    MessageShow.ShowSign("读取文件PLCINDEX失败!");
                    return;
                }
                frm.DeviceID = (byte)deviceId;
                frm.ShowDialog();
            }, () => true, false);


            // Default layout until BindSmq runs on start or after the scanner dialog.
            MoRenSize();

            // With AutoRun 1 the system starts from the constructor; isWCSRegister is still at its
            // initial true, because the first registration check has not run yet.
            if (WPFWCSTaskHelper.AutoRun == 1)
            {
                cmdStart.Execute(null);
            }


        }
    }
}
