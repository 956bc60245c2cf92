/*
 * Connects warehouse SMQ devices, a lift, PLC registers and the task database. Start loads the
 * SMQ, lift, FhtHlx, alarm and station tables and opens one WCSHelper to the PLC at IP:Port. It
 * then starts one background thread per SMQ row and per lift row, and each thread holds a TCP
 * socket to its device at the row's SmqIp and ServerPort. SMQ reads go through DoMsg, which calls
 * a stored procedure and writes the answer to a PLC register. Lift reads are queued and posted
 * over HTTP by a one-second timer, other timers poll alarm registers, station states and
 * start/stop procedures, and a reconnect timer restarts threads that have ended. The timers and
 * DoMsg share the static wCS connection and the token, every outcome is reported through SetTips,
 * and Stop cancels, closes and clears all of it.
 */
using CalvaRia.Del;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElroLia.WCSModel;

namespace WarehouseControlSystem.Bel
{
    /// <summary>
    /// A single instance is reached through Intence, since the constructor is private.
    /// </summary>
    public class WPFWCSTaskHelper
    {
        /// <summary>
        /// Port used for every SMQ and lift socket; the host comes from each row's SmqIp.
        /// </summary>
        public int ServerPort;
        /// <summary>
        /// Created lazily by the Intence getter.
        /// </summary>
        private static WPFWCSTaskHelper intence;
        /// <summary>
        /// When 1 at Start, the one-second tiCheckTaskFromSQL timer is created; it is read only
        /// there.
        /// </summary>
        public static int FangHuoKQt = 0;
        public static int AutoRun = 0;
        /// <summary>
        /// When 1, Start creates tiFhtHlx and tiFhtHlxQt, and tiFhtHlx_Tick records and clears
        /// nonzero station values; it is read on each tick as well as in Start.
        /// </summary>
        public static int FhtHlxQt = 0;
        /// <summary>
        /// Register written both by tiFhtHlxQt_Tick (the procedure result) and by tiFhtHlx_Tick
        /// (the free-station flag) when their switches are on.
        /// </summary>
        public static int FhtHlxAddr;
        /// <summary>
        /// When 1, tiFhtHlx refreshes FhtState, so 自动分配复核口 routing can skip stations reading 1.
        /// </summary>
        public static int FhtCheckState = 0;

        /// <summary>
        /// Created by StartReContract and set back to null only by Stop.
        /// </summary>
        private Timer tiSocketReContect;
        /// <summary>
        /// Polls the alarm range every 2 s; created only when YjJkTable has rows.
        /// </summary>
        private Timer tiYjjk;
        /// <summary>
        /// Static PLC connection used by every timer callback and by every SMQ thread through
        /// DoMsg; DoMsg and tiFhtHlx_Tick replace it after a failed write.
        /// </summary>
        private static WCSHelper wCS;


        /// <summary>
        /// Runs Proc_xjrw_WCS each second and writes its answer to register 0.
        /// </summary>
        private Timer tiCheckTaskFromSQL;
        /// <summary>
        /// Lift polling timer, created for the first lift row only, with that row as its state.
        /// </summary>
        private Timer tiCheckTsj;
        /// <summary>
        /// Runs every 100 ms when FhtHlxQt or FhtCheckState is 1.
        /// </summary>
        private Timer tiFhtHlx;
        /// <summary>
        /// Runs WCS_FhtHlxQt each second when FhtHlxQt is 1.
        /// </summary>
        private Timer tiFhtHlxQt;
        
        public string IP { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Passed as the first argument of each wCS read and write.
        /// </summary>
        public Byte DeviceID { get; set; }
        public string ServerIP { get; set; }
        /// <summary>
        /// Loaded by Start and GetSMQ; the rows that Start launches as threads are also added to
        /// SMQNeedRestartList.
        /// </summary>
        public List<ElroLia.WCSModel.SMQTable> SMQList = new List<ElroLia.WCSModel.SMQTable>();

        /// <summary>
        /// Each row gives a station (Fht) and the register (Addr) that tiFhtHlx_Tick polls for it.
        /// </summary>
        public List<ElroLia.WCSModel.FhtHlxTable> FhtHlxTables=new List<ElroLia.WCSModel.FhtHlxTable>();
        public List<ElroLia.WCSModel.TiShengJiTable> TsjList = new List<ElroLia.WCSModel.TiShengJiTable>();
        /// <summary>
        /// Every socket a device thread opened, guarded by a lock because device threads add to it
        /// while Stop closes and clears it.
        /// </summary>
        List<Socket> SocketList = new List<Socket>();
        /// <summary>
        /// Rows the reconnect timer may restart; Stop clears it so that no further restarts happen.
        /// </summary>
        public List<ElroLia.WCSModel.SMQTable> SMQNeedRestartList=new List<ElroLia.WCSModel.SMQTable>();
        public List<ElroLia.WCSModel.TiShengJiTable> TsjNeedRestartList=new List<ElroLia.WCSModel.TiShengJiTable>();
        /// <summary>
        /// Latest weight per TCP电子秤 SmqSerialNo; an empty string means no weight is held.
        /// </summary>
        public Dictionary<string, string> DzcValueDic=new Dictionary<string, string>();
        public Dictionary<string, int> DzcJiShuDic=new Dictionary<string, int>();
        /// <summary>
        /// Threads looked up by the name ThreadSMQ plus SmqSerialNo in the reconnect timer.
        /// </summary>
        List<Thread> ThreadList = new List<Thread>();
        List<Thread> TsjThreadList=new List<Thread>();
        /// <summary>
        /// Alarm rows whose Plc text is a register address and whose Remark names the alarm in
        /// messages.
        /// </summary>
        List<ElroLia.WCSModel.YjJkTable> YjJkList = new List<ElroLia.WCSModel.YjJkTable>();

        /// <summary>
        /// cts and token are replaced on each Start.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// Starts as an already cancelled token, so before Start the receive loops would not run
        /// and StartReContract creates no timer.
        /// </summary>
        private CancellationToken token = new CancellationToken(true);
        /// <summary>
        /// Lift reads waiting to be posted, in arrival order; tiCheckTsj_Tick handles the head item
        /// once per tick and dequeues it only when the post did not fail.
        /// </summary>
        ConcurrentQueue<string> tsjSmqTaskQueue = new ConcurrentQueue<string>();
        /// <summary>
        /// Only stations whose FhtState is 启用; nowFhtIndex points into this list.
        /// </summary>
        private List<ElroLia.WCSModel.FhtTable> FhtList = new List<ElroLia.WCSModel.FhtTable>();
        /// <summary>
        /// Last value read for each enabled station, starting at 0; a station whose state is 1 is
        /// skipped by routing. Also the lock object guarding nowFhtIndex.
        /// </summary>
        private ConcurrentDictionary<string, int> FhtState = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Count of enabled stations, the bound at which nowFhtIndex wraps to 0.
        /// </summary>
        private int fhtNum;
        /// <summary>
        /// Next round-robin position in FhtList, reset to 0 by Start.
        /// </summary>
        private int nowFhtIndex;
        private WPFWCSTaskHelper()
        {

        }

        /// <summary>
        /// Lazy singleton accessor; the same instance is returned on every later call.
        /// </summary>
        public static WPFWCSTaskHelper Intence
        {
            get
            {
                return intence ?? (intence = new WPFWCSTaskHelper());
            }

        }
        /// <summary>
        /// Loads configuration, then starts threads and timers in that order. Calling it again
        /// after Stop works because Stop sets every timer field it checks back to null.
        /// </summary>
        public void Start()
        {
            try
            {
                // Without a PLC address nothing is loaded or started.
                if (string.IsNullOrWhiteSpace(IP) || Port == 0)
                {
                    SetTips("", "发生异常", $"PLC服务器地址配置错误IP:{IP},Port:{Port}", true, "", EMsgType.Smq);
                    return;
                }
                // Configuration tables come from the CreateSqlServerConfig database, while DoMsg's
                // procedures use CreateTaskSqlConfig.
                SqlSugar.SqlSugarClient db = new SqlSugar.SqlSugarClient(CreateConnection.CreateSqlServerConfig());

                SMQList = db.Queryable<ElroLia.WCSModel.SMQTable>().ToList();
                TsjList = db.Queryable<ElroLia.WCSModel.TiShengJiTable>().ToList();
                FhtHlxTables = db.Queryable<ElroLia.WCSModel.FhtHlxTable>().ToList();
                YjJkList = db.Queryable<ElroLia.WCSModel.YjJkTable>().ToList();
                
                // Every enabled station begins in state 0, so the first routing pass can pick any
                // of them.
                FhtList = db.Queryable<ElroLia.WCSModel.FhtTable>().Where(d=>d.FhtState=="启用").ToList();
                foreach (var fht in FhtList)
                {
                    FhtState[fht.Fht] = 0;
                }
                fhtNum = FhtList.Count();
                nowFhtIndex = 0;
                if (YjJkList.Count > 0)
                {
                    // A non-numeric Plc throws here and Start ends in its catch before any thread
                    // is started.
                    var listYjDis = YjJkList.Select(d => int.Parse(d.Plc)).ToList();
                    // The range spans the lowest to highest address: for Plc values 40, 42 and 45,
                    // jkStart is 40 and jkLen 6, so one read covers six values including the
                    // unlisted addresses between them.
                    jkStart = listYjDis.Min();
                    jkLen = listYjDis.Max() - jkStart + 1;
                    // First poll after 1 s, then every 2 s.
                    tiYjjk = new Timer(YjjkState, null, 1000, 2000);
                }

                var res = "";
                if (!string.IsNullOrWhiteSpace(res))
                {
                    SetTips("", "发生异常", res, false, "", EMsgType.Smq);
                    return;
                }

                // One new PLC connection serves every user of wCS from here on.
                wCS = new WCSHelper(IP, Port);

                ThreadList.Clear();
                DzcValueDic.Clear();
                cts = new System.Threading.CancellationTokenSource();
                // The new token must be in place before the threads start, because each receive
                // loop runs only while it is not cancelled.
                token = cts.Token;
                SMQNeedRestartList.Clear();
                foreach (var smq in SMQList)
                {
                    // One MTA background thread per row; the name set below lets the reconnect
                    // timer find it later.
                    Thread thread = new Thread(StartSQM);
                    thread.SetApartmentState(ApartmentState.MTA);
                    thread.IsBackground = true;
                    thread.Start(smq);
                    thread.Name = "ThreadSMQ"+smq.SmqSerialNo;
                    ThreadList.Add(thread);
                    SMQNeedRestartList.Add(smq);
                    // Scanners with FbkType 5 get a weight slot keyed by their SMQXh. Scanners of
                    // type TCP电子秤集货口 read the slot named in their Remark, so that Remark must match
                    // one of these keys.
                    if (smq.FbkType == (int)EFbkType.TCP电子秤)
                    {
                        // Add throws if two TCP电子秤 rows share a SmqSerialNo, which ends Start in
                        // its catch after the threads started so far.
                        DzcValueDic.Add(smq.SmqSerialNo, "");
                    }
                }

                // This check runs after the SMQ threads are started, so returning here leaves them
                // running with no lift thread and none of the timers below.
                if (TsjList.Count>1)
                {
                    SetTips("", "发生异常", $"提升机的数量目前只支持一台",  false, "", EMsgType.Smq);
                    return;
                }
                TsjThreadList.Clear();
                TsjNeedRestartList.Clear();
                foreach (var tsj in TsjList)
                {
                    Thread thread = new Thread(StartTsj);
                    thread.SetApartmentState(ApartmentState.MTA);
                    thread.IsBackground = true;
                    thread.Start(tsj);
                    thread.Name = "ThreadTsj" + tsj.LiftNo;
                    TsjNeedRestartList.Add(tsj);
                    TsjThreadList.Add(thread);

                    // Only the first lift row gets the polling timer; the check above keeps the
                    // count at one anyway.
                    if (tiCheckTsj == null)
                    {
                        tiCheckTsj = new Timer(tiCheckTsj_Tick, tsj, 0, 1000);
                    }
                }
                // Each timer is created only while its field is null, so a second Start without
                // Stop adds none.
                if (tiCheckTaskFromSQL == null && FangHuoKQt==1)
                {
                    tiCheckTaskFromSQL = new Timer(tiCheckTaskFromSQL_Tick, null, 0, 1000);
                }

                if (tiFhtHlx == null && FhtHlxQt == 1)
                {
                    tiFhtHlx = new Timer(tiFhtHlx_Tick, null, 0, 100);
                    tiFhtHlxQt = new Timer(tiFhtHlxQt_Tick, null, 0, 1000);
                }

                // tiFhtHlx serves both switches; if FhtHlxQt already created it, this check does
                // nothing.
                if (tiFhtHlx == null && FhtCheckState == 1)
                {
                    tiFhtHlx = new Timer(tiFhtHlx_Tick, null, 0, 100);
                }
                SetTips("", "正常工作", "服务已启动", true, "", EMsgType.Smq);
            }
            catch (Exception ex)
            {
                SetTips("", "发生异常", "服务启动发生异常：" + ex.Message, false, "", EMsgType.Smq);
            }

        }

        private void tiAutoFht_Tick(object state)
        {

            
        }

        /// <summary>
        /// Each second, reports the lift's two entry registers and its exit register over HTTP, and
        /// posts at most one queued lift read between them. Each level is posted with its own
        /// LouCeng: 3 for ThirdLevelPlc, 2 for SecondLevelPlc, 1 for FirstLevelPlc, and 0 with
        /// TaskType 1 for a read.
        /// </summary>
        private void tiCheckTsj_Tick(object obj)
        {
            try
            {
                var tsj = (TiShengJiTable) obj;
                // Until Start sets wCS the tick does nothing.
                if (wCS == null)
                {
                    return;
                }

                var msg = "";
                int addr3L = 0;
                ETsjHttpState ssHttpState = ETsjHttpState.Ok;
                // An address of -1 turns that entry off, and its value stays 0 in the status text.
                if (tsj.ThirdLevelPlc != -1)
                {
                    addr3L = wCS.Read(DeviceID, (ushort) tsj.ThirdLevelPlc, 1)[0];
                    ssHttpState = SendHttp(tsj.Url, "0", ref msg, 3, addr3L.ToString());
                    // Empty (code 4003) is not treated as an error; only Err produces a message.
                    if (ssHttpState != ETsjHttpState.Ok && ssHttpState != ETsjHttpState.Empty)
                    {
                        SetTips(tsj.LiftNo, "发生异常", "入口2HTTP返回异常：" + msg, false, "", EMsgType.TsjSc);
                    }
                }

                int addr2L = 0;
                if (tsj.SecondLevelPlc != -1)
                {
                    addr2L = wCS.Read(DeviceID, (ushort) tsj.SecondLevelPlc, 1)[0];
                    msg = "";
                    ssHttpState = SendHttp(tsj.Url, "0", ref msg, 2, addr2L.ToString());
                    if (ssHttpState != ETsjHttpState.Ok && ssHttpState != ETsjHttpState.Empty)
                    {
                        SetTips(tsj.LiftNo, "发生异常", "入口1HTTP返回异常：" + msg, false, "", EMsgType.TsjSc);
                    }
                }

                SetTips(tsj.LiftNo, $"3L:{addr3L};2L:{addr2L}", "提升机入口状态正常", true, "", EMsgType.TsjSc);
                string tsjSmqStr = "";
                // TryPeek leaves the item queued, so a failed post is retried on the next tick
                // before any later read.
                tsjSmqTaskQueue.TryPeek(out tsjSmqStr);
                if (!string.IsNullOrWhiteSpace(tsjSmqStr))
                {
                    bool IsDequeue = false;

                    try
                    {
                        ssHttpState = SendHttp(tsj.Url, "1", ref msg, 0, tsjSmqStr);
                        SetTips(tsj.LiftNo, tsjSmqStr,
                            $"{tsj.LiftNo}号提升机扫码器返回结果:【" + (ssHttpState != ETsjHttpState.Err ? "正常执行" : msg) + "】",
                            ssHttpState != ETsjHttpState.Err,
                            "", EMsgType.TsjSmq);
                        // Empty counts as done, so only Err keeps the item at the head.
                        IsDequeue = ssHttpState != ETsjHttpState.Err;
                    }
                    catch (Exception ex)
                    {
                        SetTips(tsj.LiftNo, "发生异常",
                            $"{tsj.LiftNo}号提升机扫码器返回异常:【" + ex.Message + "】",
                            false,
                            "", EMsgType.TsjSmq);
                    }

                    if (IsDequeue)
                    {
                        tsjSmqTaskQueue.TryDequeue(out tsjSmqStr);
                    }
                }

                // The exit register is read and posted on every tick, whatever the read post
                // returned.
                var data = wCS.Read(DeviceID, (ushort) tsj.FirstLevelPlc, 1);
                var exitValue = data[0];
                SetTips(tsj.LiftNo, exitValue.ToString(), "提升机出口状态正常", true, "", EMsgType.TsjXc);
                ssHttpState = SendHttp(tsj.Url, "0", ref msg, 1, exitValue.ToString());
                if (ssHttpState != ETsjHttpState.Ok && ssHttpState != ETsjHttpState.Empty)
                {
                    SetTips(tsj.LiftNo, "发生异常", "HTTP返回异常：" + msg, false, "", EMsgType.TsjXc);
                }

            }
            catch (Exception ex)
            {
                // Any read or cast failure ends this tick only; the timer calls again a second
                // later.
                SetTips("", "发生异常", "提升机检测异常" + ex.Message, false, "", EMsgType.Smq);
            }
        }
        /// <summary>
        /// Thread body for one lift's reader socket: connects, then turns each Receive into one
        /// queue item for tiCheckTsj_Tick. The thread ends on a disconnect or error, which is what
        /// lets the reconnect timer start a new one.
        /// </summary>
        private void StartTsj(object obj)
        {
            var tsj = (TiShengJiTable) obj;
            try
            {
                var endPoint = new IPEndPoint(IPAddress.Parse(tsj.SmqIp), ServerPort);

                var ss = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // A failed connect closes the socket before the exception reaches the
                // SocketException catch below.
                try { ss.Connect(endPoint); } catch { ss.Close(); throw; }
                lock (SocketList) SocketList.Add(ss);
                if (ss.Connected)
                {
                    SetTips(tsj.LiftNo, "已连接", $"{tsj.LiftNo}号提升机扫码器已连接【{endPoint.Address}】", true, "",
                        EMsgType.TsjSmq);

                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            if (ss.Connected)
                            {
                                byte[] buffer = new byte[1024];
                                // Receive returning 0 means the remote side closed the connection.
                                if (ss.Receive(buffer) == 0)
                                {
                                    SetTips(tsj.LiftNo, "已断开", $"{tsj.LiftNo}号扫码器连接断开【{endPoint.Address}】", true,
                                        "", EMsgType.TsjSmq);
                                    ss.Close();
                                    // StartReContract only makes sure the timer exists; the
                                    // restart itself happens when the timer finds this thread no
                                    // longer alive after the break.
                                    StartReContract();
                                    break;
                                }

                                // Each Receive is handled on its own, with nothing joined across
                                // calls. The whole buffer is decoded and its trailing zero bytes
                                // are removed with the line breaks: {[<A1>]}{[<B2>]} becomes
                                // A1,B2, and the last comma is then cut.
                                var yuanshi = Encoding.ASCII.GetString(buffer);
                                var strReceiveData = yuanshi.Replace("\0", "").Replace("\r", "").Replace("\n", "")
                                    .Replace("{[<", "").Replace(">]}", ",");
                                if (strReceiveData.EndsWith(","))
                                {
                                    strReceiveData = strReceiveData.Substring(0, strReceiveData.Length - 1);
                                }
                                if (!string.IsNullOrWhiteSpace(strReceiveData))
                                {
                                    tsjSmqTaskQueue.Enqueue(strReceiveData);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Stop closing the socket also ends up here; StartReContract then does
                            // nothing because the token is already cancelled.
                            SetTips(tsj.LiftNo, "发生异常",
                                $"{tsj.LiftNo}号扫码器链接异常:【" + ex.Message + "】" + $"【{endPoint.Address}】", false,
                                "", EMsgType.TsjSmq);
                            ss.Close();
                            StartReContract();
                            break;
                        }



                    }
                }
            }
            catch (SocketException ex)
            {
                SetTips(tsj.LiftNo, "发生异常", tsj.LiftNo + "号扫码器链接异常:【" + ex.Message + "】", false, "",
                    EMsgType.TsjSmq);

                // A refused or failed connect starts the reconnect timer, which retries every 30 s
                // by starting a new thread.
                StartReContract();
            }
            catch (Exception ex)
            {
                // Other failures, such as an SmqIp that does not parse, end the thread without
                // starting the timer, though a timer already running still restarts it.
                SetTips(tsj.LiftNo, "发生异常", tsj.LiftNo + "号扫码器线程:【" + ex.Message + "】", false, "",
                    EMsgType.TsjSmq);
            }
        }
        /// <summary>
        /// Posts one WcsTsjModel as JSON to the lift handler under url and maps the reply: Msg_code
        /// 0 gives Ok, 4003 gives Empty, and any other code gives Err with Msg_info in msg. Any
        /// exception, including one while parsing the reply, also gives Err with its message. msg
        /// is written only on Err.
        /// </summary>
        private ETsjHttpState SendHttp(string url, string taskType, ref string msg, int louceng, string value)
        {
            try
            {
                HttpHelper client = new HttpHelper();
                client.IsLog = true;
                client.Url = url;
                client.Method = "AGV/TiShengJiWcsReportHandler.ashx";
                var dataStr = JsonConvert.SerializeObject(new WcsTsjModel
                {
                    Value = value,
                    TaskType = taskType,
                    LouCeng = louceng

                });
                var data = JsonConvert.DeserializeObject<WcsTsjResponse>(client.Post(dataStr));
                if (data.Msg_code == 0)
                {
                    return ETsjHttpState.Ok;
                }
                else
                {
                    if (data.Msg_code == 4003)
                    {
                        return ETsjHttpState.Empty;
                    }

                    msg = "提升机发送Http任务出错：" + data.Msg_info;
                    return ETsjHttpState.Err;
                }
            }
            catch (Exception ex)
            {
                msg = "提升机发送Http任务出错：" + ex.Message;
                return ETsjHttpState.Err;
            }
        }
        /// <summary>
        /// Reads the whole alarm range in one call and posts one message naming each nonzero
        /// address. A value of 1 adds the remark with 发生故障 and any other nonzero value adds it with
        /// 已停止: for jkStart 40 and values 0,0,1,0,0,2 the remarks of addresses 42 and 45 are
        /// reported.
        /// </summary>
        private void YjjkState(object s)
        {
            try
            {
                var vs = wCS.Read(DeviceID, (ushort) jkStart, (ushort) jkLen);
                // All zero means no alarm, so nothing is posted every 2 s while things are quiet.
                if (vs.All(d => d == 0))
                {
                    return;
                }

                var msg = "";
                for (var i = 0; i < vs.Length; i++)
                {
                    if (vs[i] != 0)
                    {
                        var addr = jkStart + i;
                        // The lookup compares text, so address 42 matches only a row whose Plc is
                        // exactly 42.
                        var remark = YjJkList.FirstOrDefault(d => d.Plc == addr.ToString()).Remark;
                        msg += remark + (vs[i] == 1 ? "发生故障;" : "已停止");
                    }
                }

                SetTips("", "发生异常", msg, false, "", EMsgType.Smq);
            }
            catch (Exception ex)
            {
                // Failures, including wCS being null, are posted together with the PLC address.
                SetTips("", "发生异常", "监控线程发生异常：" + $"{IP}:{Port}" + ex.Message, false, "", EMsgType.Smq);
            }
        }
        /// <summary>
        /// Thread body for one SMQ socket: connects, then hands each non-empty read to DoMsg. A
        /// DoMsg failure is reported and reading goes on, while a socket failure ends the thread
        /// for the reconnect timer.
        /// </summary>
        private void StartSQM(object obj)
        {
            var smq = (ElroLia.WCSModel.SMQTable) obj;
            try
            {
                var endPoint = new IPEndPoint(IPAddress.Parse(smq.SmqIp), ServerPort);

                var ss = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try { ss.Connect(endPoint); } catch { ss.Close(); throw; }
                lock (SocketList) SocketList.Add(ss);
                if (ss.Connected)
                {
                    SetTips(smq.SmqSerialNo, "已连接", $"{smq.SmqSerialNo}号扫码器已连接【{endPoint.Address}】", true, "", EMsgType.Smq);

                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            if (ss.Connected)
                            {
                                byte[] buffer = new byte[1024];
                                if (ss.Receive(buffer) == 0)
                                {
                                    SetTips(smq.SmqSerialNo, "已断开", $"{smq.SmqSerialNo}号扫码器连接断开【{endPoint.Address}】",
                                        true, "", EMsgType.Smq);
                                    ss.Close();
                                    StartReContract();
                                    break;
                                }

                                var yuanshi = Encoding.ASCII.GetString(buffer);
                                var strReceiveData = yuanshi.Replace("\0", "").Replace("\r", "").Replace("\n", "");
                                // strReceiveData keeps the frame markers for the display text, and
                                // codes is the bare code list passed to the procedures.
                                var codes = strReceiveData.Replace("{[<", "").Replace(">]}", ",");
                                // For {[<A1>]}{[<B2>]} codes becomes A1,B2 once this trailing
                                // comma is cut.
                                if (codes.EndsWith(","))
                                {
                                    codes = codes.Substring(0, codes.Length - 1);
                                }

                                // A read of only zero bytes or line breaks is skipped without a
                                // message.
                                if (codes == "")
                                {
                                    continue;
                                }

                                try
                                {
                                    // DoMsg runs on this thread, so the next Receive waits until
                                    // the procedure call, PLC write and message are done.
                                    DoMsg(strReceiveData, codes, smq);
                                }
                                catch (Exception ex)
                                {
                                    // A procedure or PLC error for one read is reported, and the
                                    // same connection keeps reading.
                                    SetTips(smq.SmqSerialNo, "发生异常", smq.SmqSerialNo + "号扫码器返回异常:【" + ex.Message + "】",
                                        false, "", EMsgType.Smq);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A socket error ends the thread after closing it, so the reconnect
                            // timer can start a new one.
                            SetTips(smq.SmqSerialNo, "发生异常",
                                $"{smq.SmqSerialNo}号扫码器链接异常:【" + ex.Message + "】" + $"【{endPoint.Address}】", false,
                                "", EMsgType.Smq);
                            ss.Close();
                            StartReContract();
                            break;
                        }


                    }
                }
            }
            catch (SocketException ex)
            {
                SetTips(smq.SmqSerialNo, "发生异常", smq.SmqSerialNo + "号扫码器链接异常:【" + ex.Message + "】", false, "",
                    EMsgType.Smq);

                // A refused or failed connect starts the reconnect timer, which retries every 30
                // s.
                StartReContract();
            }
            catch (Exception ex)
            {
                // Other failures, such as an SmqIp that does not parse, end the thread without
                // starting the timer.
                SetTips(smq.SmqSerialNo, "发生异常", smq.SmqSerialNo + "号扫码器线程:【" + ex.Message + "】", false, "", EMsgType.Smq);
            }
        }
        /// <summary>
        /// Routes one read by the scanner's FbkType. It calls the stored procedure (smq.Proc, or
        /// the default for that type), writes ResultCode to the PLC register smq.FeedbackPort, and posts a
        /// status message. ResultCode "98" means no barcode was read, and "99" means the exception
        /// exit.
        /// </summary>
        private void DoMsg(string yuanShiShuju,string strReceiveData, ElroLia.WCSModel.SMQTable smq)
        {
            // Stays false unless a PLC write happens; together with ResultCode it decides at the
            // end whether wCS is rebuilt.
            bool res = false;

            string ResultCode = "";//扫码器结果
            string guocheng = "";
            string zzzDisPath = "";
            // A type matching none of the branches below leaves ResultCode empty and is reported
            // as 无结果.
            var type = (ElroLia.WCSModel.EFbkType)smq.FbkType;

            //派箱
            if (type == ElroLia.WCSModel.EFbkType.派箱)
            {
                var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                string result = "";
                // The output parameter receives the procedure's result as @out_Zzx.
                var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                db.Ado.UseStoredProcedure().ExecuteCommand(
                    string.IsNullOrWhiteSpace(smq.Proc)
                        ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                        : smq.Proc, new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                    outValue);
                result = outValue.Value?.ToString();

                var tips = "";
                // Codes not listed leave tips and zzzDisPath empty, and the message then shows
                // 派箱结果【】.
                switch (result)
                {
                    case "888":
                        tips = "没有扫到箱子;";
                        zzzDisPath = "无箱";
                        break;
                    case "999":
                        tips = " 箱子有任务，没有拣货完成;";
                        zzzDisPath = "任务异常";
                        break;
                    case "777":
                        tips = " 箱子只剩复核未完成;";
                        zzzDisPath = "任务异常";
                        break;
                    case "000":
                        tips = " 箱子获取到任务，正常进行;";
                        zzzDisPath = "正常派箱";
                        break;
                    case "001":
                        tips = " 箱子获取到新任务，是加急任务;";
                        zzzDisPath = "正常派箱";
                        break;
                }
                guocheng = "派箱结果【" + tips + "】";
                // Only 000 sends 1 to the PLC; 001 is shown as 正常派箱 but sends 0, like 888, 999 and
                // 777.
                if (result.Trim() == "000")
                {
                    ResultCode = "1";
                }
                else
                {
                    ResultCode = "0";
                }
            }

            //分流
            if (type == ElroLia.WCSModel.EFbkType.拣货口)
            {
                // The whole code list is compared upper-cased, so noread matches but NG,NG does
                // not.
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    // 98 is set before the call, so the PLC gets 98 whatever the procedure does;
                    // its output is not read.
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    string result = "";
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        outValue);
                    result = outValue.Value?.ToString();
                    // 3 shows 右移载, 1 shows 移载 and any other result 直行, while the PLC gets the raw
                    // result: for result 2 the text is 直行 and the PLC gets 2.
                    guocheng = "获得结果是【" + result + "】," + (result == "3" ? "右移载" : result == "1" ? "移载" : "直行");
                    zzzDisPath = (result == "3" ? "右移载" : result == "1" ? "移载" : "直行") ?? "";
                    ResultCode = result;
                }
            }

            //复核台
            if (type == ElroLia.WCSModel.EFbkType.复核口)
            {
              
                // Resolved once and used by both calls in this branch.
                var procName = string.IsNullOrWhiteSpace(smq.Proc)
                    ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                    : smq.Proc;
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        procName, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    string result = "";
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        procName,
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        outValue);
                    result = outValue.Value?.ToString();
                    // The result is taken as the station number both in the text and as the PLC
                    // value.
                    guocheng = "获得结果是【" + result + "】,将去往【" + result + "】号复核台";
                    zzzDisPath = "【" + result + "】号台";
                    ResultCode = result;
                }
            }

            //核查
            if (type == ElroLia.WCSModel.EFbkType.入库口)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    string result = "";
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc,
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        outValue);
                    result = outValue.Value?.ToString();
                    guocheng = "获得结果是【" + result + "】," + (result == "3" ? "右移载" : result == "1" ? "移载" : "直行");
                    zzzDisPath = (result == "3" ? "右移载" : result == "1" ? "移载" : "直行") ?? "";
                    ResultCode = result;
                }
            }
            
            if (type == ElroLia.WCSModel.EFbkType.集货口)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    string result = "";
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc,
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        outValue);
                    result = outValue.Value?.ToString();
                    guocheng = "获得结果是【" + result + "】," + (result == "3" ? "右移载" : result == "1" ? "移载" : "直行");
                    zzzDisPath = (result == "3" ? "右移载" : result == "1" ? "移载" : "直行") ?? "";
                    ResultCode = result;
                }
            }

            if (type == ElroLia.WCSModel.EFbkType.TCP电子秤)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    // Here the procedure runs only when smq.Proc is set, so the SmqProcDic default
                    // is not used for this call.
                    if (!string.IsNullOrWhiteSpace(smq.Proc))
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    // Only the latest weight is stored for this scanner. A later TCP电子秤集货口 scanner
                    // reads it through its Remark and clears it.
                    DzcValueDic[smq.SmqSerialNo] = strReceiveData;
                    SetTips(smq.SmqSerialNo, "【称重中...】", smq.SmqSerialNo + "号称重器正在称重",
                        true,
                        strReceiveData, EMsgType.Smq);
                }
            }

            if (type == ElroLia.WCSModel.EFbkType.TCP电子秤集货口)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    string result = "";

                    // Throws KeyNotFoundException when Remark is not a DzcValueDic key, which
                    // StartSQM reports; an empty slot sends weight 0.
                    var value = DzcValueDic[smq.Remark];
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc,
                        new SqlSugar.SugarParameter("@ZZXID", strReceiveData), new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo),
                        new SqlSugar.SugarParameter("@ZZXZL", string.IsNullOrWhiteSpace(value)?"0":value),
                        outValue);
                    // Cleared after the call so one weight is used for one read only.
                    DzcValueDic[smq.Remark] = "";
                    result = outValue.Value?.ToString();
                    guocheng = "获得结果是【" + result + "】,去往【" + result + "】号集货口";
                    zzzDisPath = result + "号口";
                    ResultCode = result;
                }
            }

            if (type == ElroLia.WCSModel.EFbkType.自动分配复核口)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    // Round-robin over the enabled stations. Stations whose state is 1 are
                    // skipped (one pass at most: when all are busy the last one tried is
                    // taken), and the index wraps at fhtNum. For 3 stations and nowFhtIndex 2,
                    // station 2 is tried, and the index then wraps to 0.
                    string fhtd;
                    int fhtdState;
                    int tries = 0;
                    // Scanners of this type share the index, each on its own thread.
                    lock (FhtState)
                    {
                        do
                        {
                            // With no enabled station FhtList[0] throws and StartSQM reports the
                            // error.
                            fhtd = FhtList[nowFhtIndex].Fht;
                            fhtdState = FhtState[fhtd];
                            nowFhtIndex++;
                            if (nowFhtIndex >= fhtNum)
                            {
                                nowFhtIndex = 0;
                            }
                        } while (fhtdState == 1 && ++tries < fhtNum);
                    }

                    int fhtNo;
                    // A non-numeric station leaves ResultCode empty, so nothing is written and 无结果
                    // is posted after this error.
                    if (!int.TryParse(fhtd,out fhtNo))
                    {
                        SetTips(smq.SmqSerialNo, "发生异常", smq.SmqSerialNo + "号扫码器对应复核台编号必须是数字",
                            false,
                            strReceiveData, EMsgType.Smq);
                    }
                    else
                    {
                        ResultCode = fhtd;
                        var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                        // This procedure is given the chosen station as @FHTBH instead of
                        // returning an output; the station is picked here, not by the database.
                        db.Ado.UseStoredProcedure().ExecuteCommand(
                            string.IsNullOrWhiteSpace(smq.Proc)
                                ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                                : smq.Proc,
                            new SqlSugar.SugarParameter("@ZZXID", strReceiveData), new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo),
                            new SqlSugar.SugarParameter("@FHTBH", fhtd));
                        guocheng = "获得结果是【" + fhtd + "】,去往【" + fhtd + "】号复核台";
                        zzzDisPath = fhtd + "号台";
                    }
                }
            }

            if (type == ElroLia.WCSModel.EFbkType.PLC电子秤集货口)
            {
                if (strReceiveData.ToUpper() == "NG" || strReceiveData.ToUpper()=="NOREAD" ||
                    strReceiveData.ToUpper()=="NO READ")
                {
                    ResultCode = "98";
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                    db.Ado.UseStoredProcedure().ExecuteCommand(
                        string.IsNullOrWhiteSpace(smq.Proc)
                            ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                            : smq.Proc, new SqlSugar.SugarParameter("@ZZXID", strReceiveData),
                        new SqlSugar.SugarParameter("@ZZXZL", "0"), new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo), outValue);
                }
                else
                {
                    var addr = 0;
                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                    // Remark is read as two numbers joined by _: 100_200 gives addr 100 and
                    // plcAddr 200. A missing second part throws, and a non-numeric first part
                    // leaves addr 0.
                    int.TryParse(smq.Remark.Split('_')[0], out addr);
                    var plcAddr = 0;
                    var ctxPlc = smq.Remark.Split('_')[1];
                    if (!int.TryParse(ctxPlc, out plcAddr))
                    {
                        SetTips(smq.SmqSerialNo, "地址异常", smq.SmqSerialNo + "号电子秤PLC地址异常",
                            false,
                            strReceiveData, EMsgType.Smq);
                        // Returning here skips the PLC write and the result message.
                        return;
                    }
                    var data = wCS.ReadOther(DeviceID, (ushort)addr, 1);
                    // The register holds hundredths: a raw 1234 gives 12.34.
                    var weight = data[0] / 100f;

                    var zl = weight.ToString();

                    string result = "";
                    // Duplicate codes are dropped, keeping first order: A,B,A calls the procedure
                    // for A and then B, and with results 3 and 5 ResultCode is 3,5.
                    string[] codeArr = strReceiveData.Split(',');
                    List<string> codeList = new List<string>();
                    foreach (var s in codeArr)
                    {
                        if (!codeList.Contains(s))
                        {
                            codeList.Add(s);
                        }
                    }

                    List<string> listStr = new List<string>();
                    foreach (var s in codeList)
                    {
                        var outValue = new SqlSugar.SugarParameter("@out_Zzx", null, true);
                        db.Ado.UseStoredProcedure().ExecuteCommand(
                            string.IsNullOrWhiteSpace(smq.Proc)
                                ? ElroLia.WCSModel.SmqProcDic.Instence.smqProc[smq.FbkType]
                                : smq.Proc,
                            new SqlSugar.SugarParameter("@ZZXID", s),
                            new SqlSugar.SugarParameter("@SMQ", smq.SmqSerialNo),
                            new SqlSugar.SugarParameter("@ZZXZL", string.IsNullOrWhiteSpace(zl)?"0":zl),
                            outValue);
                        result = outValue.Value?.ToString();
                        listStr.Add(result);
                    }

                result = string.Join(",", listStr);
                    guocheng = "获得结果是【" + result + "】,去往【" + result + "】号集货口";
                    zzzDisPath = result + "号口";
                    // The weight is appended only for the message text, e.g. A,B=12.34.
                    strReceiveData += "=" + zl;
                    ResultCode = result;
                }
            }


            // These three checks replace the branch's text for special results.
            if (ResultCode == "98")
            {
                guocheng = "未扫描条码";
                zzzDisPath = "无条码";
            }

            // No branch sets 99 itself; it arrives as a returned value.
            if (ResultCode == "99")
            {
                guocheng = "去往异常口";
                zzzDisPath = "异常口";
            }

            // Also covers branches that set no ResultCode, such as the TCP电子秤 weighing step and
            // the non-numeric station case, so they post the 无结果 message too.
            if (string.IsNullOrWhiteSpace(ResultCode))
            {
                guocheng = "WMS未返回结果";
                zzzDisPath = "无结果";
            }
            //发送PLC
            if (!string.IsNullOrWhiteSpace(ResultCode))
            {
                // Each comma-separated value is written in turn to the same register smq.FeedbackPort, and
                // only the outcome of the last write is kept in res.
                var codeArr = ResultCode.Split(',');
                foreach (var s in codeArr)
                {
                    res = wCS.Write(DeviceID, (ushort)smq.FeedbackPort, s);
                }
            }

            if (!string.IsNullOrWhiteSpace(guocheng))
            {
                // tm gets strReceiveData, which for PLC电子秤集货口 now carries the =weight suffix.
                SetTips(smq.SmqSerialNo, zzzDisPath, "扫码器扫描结果：" + yuanShiShuju + "," + guocheng, true, strReceiveData, EMsgType.Smq);
            }
            // Rebuilt only after a failed write, not when nothing was written (an empty result or
            // the weighing branch of 称重器). Swapped in one step, so a thread failing at the same
            // time disposes the connection made here instead of leaving one of them open.
            if (!res && !string.IsNullOrWhiteSpace(ResultCode))
            {
                Interlocked.Exchange(ref wCS, new WCSHelper(IP, Port))?.Dispose();
            }
        }
        /// <summary>
        /// Reloads only SMQList and TsjList; running threads and the restart lists keep the rows
        /// Start used.
        /// </summary>
        public void GetSMQ()
        {
            SqlSugar.SqlSugarClient db = new SqlSugar.SqlSugarClient(CreateConnection.CreateSqlServerConfig());

            SMQList = db.Queryable<ElroLia.WCSModel.SMQTable>().ToList();
            TsjList = db.Queryable<ElroLia.WCSModel.TiShengJiTable>().ToList();

        }
        /// <summary>
        /// Creates at most one reconnect timer, which first runs after 1 s and then every 30 s
        /// until Stop. Each run starts a fresh thread for each listed row whose named thread has
        /// ended and swaps it into the thread list; a row with no thread of that name in the list
        /// is skipped.
        /// </summary>
        private void StartReContract()
        {
            if (tiSocketReContect == null && !token.IsCancellationRequested)
            {
                tiSocketReContect = new Timer(d =>
                {
                    foreach (var item in SMQNeedRestartList)
                    {
                        var th = ThreadList.FirstOrDefault(n => n.Name=="ThreadSMQ"+item.SmqSerialNo);
                        if (th!=null && !th.IsAlive)
                        {
                            ThreadList.Remove(th);
                            th = null;
                            Thread thread = new Thread(StartSQM);
                            thread.SetApartmentState(ApartmentState.MTA);
                            thread.IsBackground = true;
                            thread.Start(item);
                            thread.Name = "ThreadSMQ" + item.SmqSerialNo;
                            ThreadList.Add(thread);
                        }
                    }

                    foreach (var item in TsjNeedRestartList)
                    {
                        var th = TsjThreadList.FirstOrDefault(n => n.Name=="ThreadTsj"+item.LiftNo);
                        if (th!=null && !th.IsAlive)
                        {
                            TsjThreadList.Remove(th);
                            th = null;
                            Thread thread = new Thread(StartTsj);
                            thread.SetApartmentState(ApartmentState.MTA);
                            thread.IsBackground = true;
                            thread.Start(item);
                            thread.Name = "ThreadTsj"+item.LiftNo;
                            TsjThreadList.Add(thread);
                        }
                    }
                }, null, 1000, 30000);
            }
        }

        /// <summary>
        /// Cancels the token, closes sockets so that blocked Receive calls return with an error,
        /// aborts threads still alive, stops the timers and disposes wCS. Start can run again
        /// afterwards because each timer field is set back to null.
        /// </summary>
        public void Stop()
        {
            try
            {
                // Cancelling first makes StartReContract ignore the socket errors the closes below
                // cause.
                cts.Cancel();
                // Clearing these lists keeps the reconnect timer, if it fires once more, from
                // restarting scanner and lift threads.
                SMQNeedRestartList.Clear();
                TsjNeedRestartList.Clear();
                lock (SocketList)
                {
                    SocketList.ForEach(d =>
                    {
                        // Only sockets still connected are shut down and closed; the others are
                        // just dropped from the list.
                        if (d.Connected)
                        {
                            d.Shutdown(SocketShutdown.Both);
                            d.Close();
                        }
                    });
                    SocketList.Clear();
                }
            
                // Threads still alive after their sockets were closed are aborted.
                ThreadList.Concat(TsjThreadList).ToList().ForEach(d =>
                {
                    if (d.IsAlive)
                    {
                        d.Abort();
                        d = null;
                    }
                });
                ThreadList.Clear();
                TsjThreadList.Clear();
                // Start refills the weight slots.
                DzcValueDic.Clear();

                if (tiCheckTaskFromSQL!=null)
                {
                    // Change(-1,-1) stops further callbacks; a callback already running finishes
                    // on its own.
                    tiCheckTaskFromSQL.Change(-1,-1);
                    tiCheckTaskFromSQL = null;
                }
                if (tiSocketReContect != null)
                {
                    tiSocketReContect.Change(-1,-1);
                    tiSocketReContect = null;
                }
                if (tiYjjk!=null)
                {
                    tiYjjk.Change(-1,-1);
                    tiYjjk = null;
                }
                if (tiCheckTsj!=null)
                {
                    tiCheckTsj.Change(-1,-1);
                    tiCheckTsj = null;
                }
                if (tiFhtHlx!=null)
                {
                    tiFhtHlx.Change(-1, -1);
                    tiFhtHlx = null;
                }

                if (tiFhtHlxQt!=null)
                {
                    tiFhtHlxQt.Change(-1, -1);
                    tiFhtHlxQt = null;
                }

                // Disposed after the timers are stopped.
                if (wCS!=null)
                {
                    wCS.Dispose();
                    wCS = null;
                }
            QueueWpfModel model;
         
            // Queued messages are drained so the stop notice is not left behind them.
            while(QueTips.WPFTips.TryDequeue(out model))
            {
            }

                SetTips("", "已停止", "服务已停止", true, "", EMsgType.Smq);
            }
            catch (Exception ex)
            {
                SetTips("", "已停止", ex.Message, true, "", EMsgType.Smq);
            }
        }

        /// <summary>
        /// 1 while a tiCheckTaskFromSQL_Tick task runs; ticks that see 1 are skipped.
        /// </summary>
        int updateLock=0;

        /// <summary>
        /// jkStart and jkLen are set by Start from the alarm rows.
        /// </summary>
        private int jkStart = 0;
        private int jkLen = 0;
        /// <summary>
        /// Runs Proc_xjrw_WCS off the timer thread and writes 1 to register 0 when it returns 1
        /// (spaces trimmed), otherwise 0.
        /// </summary>
        private void tiCheckTaskFromSQL_Tick(object state)
        {
            if (Interlocked.Exchange(ref updateLock, 1) == 1)
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
            try
            {
                var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                var result = db.Ado.UseStoredProcedure().GetString(
                    "Proc_xjrw_WCS");
                if (result.Trim() == "1")
                {
                    wCS.Write(DeviceID, 0,"1");
                }
                else
                {
                    wCS.Write(DeviceID, 0,"0");
                }
            }
            catch (Exception ex)
            {
                SetTips("", "发送异常", "控制启停：" + ex.Message, false, "", EMsgType.Smq);
            }

                // Reset after the try/catch, so a failed run does not block later ticks.
                Interlocked.Exchange(ref updateLock, 0);
            });
        }
        

        /// <summary>
        /// Returns null without a connection; otherwise the values read, joined with commas after
        /// 读取数据：.
        /// </summary>
        public string Recive(ushort addr, ushort len)
        {
            if (wCS == null)
            {
                return null;
            }
            var data = wCS.Read(DeviceID, addr, len);
            return "读取数据：" + string.Join(",", data);
        }

        /// <summary>
        /// Writes nothing and reports nothing when not started.
        /// </summary>
        public void Send(string data, ushort addr)
        {
            if (wCS == null)
            {
                return;
            }
            wCS.Write(DeviceID, addr, data);
        }
        /// <summary>
        /// Returns the text Server is Null, not null, when there is no connection.
        /// </summary>
        public string Recive(ushort addr)
        {
            if (wCS == null)
            {
                return "Server is Null";
            }
            var data = wCS.Read(DeviceID, addr, 1);
            return data[0].ToString();
        }
        /// <summary>
        /// Same as Recive(addr) but through ReadOther, the call DoMsg uses for the scale weight.
        /// </summary>
        public string ReciveOther(ushort addr)
        {
            if (wCS == null)
            {
                return "Server is Null";
            }
            var data = wCS.ReadOther(DeviceID, addr, 1);
            return data[0].ToString();
        }
        /// <summary>
        /// Every report in this class ends here as one QueueWpfModel on QueTips.WPFTips: xh is the
        /// device number, smqTips the short status, tips the message and tm the read text, stamped
        /// to the millisecond.
        /// </summary>
        private void SetTips(string xh, string smqTips, string tips, bool isRight = true, string tm = "",EMsgType eMsg=EMsgType.Smq)
        {
            QueTips.WPFTips.Enqueue(new QueueWpfModel
            {
                Xh = xh,
                Msg = tips,
                Tm = tm,
                IsRight = isRight,
                TipsTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"),
                smqMsg = smqTips,
                MsgType = eMsg
            });
        }

        /// <summary>
        /// 1 while a tiFhtHlxQt_Tick task runs; ticks that see 1 are skipped.
        /// </summary>
        int tiFhtHlxQtFlag = 0;
        /// <summary>
        /// Once a second, runs WCS_FhtHlxQt and writes its integer result to FhtHlxAddr, one run at
        /// a time.
        /// </summary>
        private void tiFhtHlxQt_Tick(object state)
        {
            if (Interlocked.Exchange(ref tiFhtHlxQtFlag, 1) == 1)
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (wCS == null)
                    {
                        // The flag must also be cleared on this early return, or every later tick
                        // would be skipped.
                        Interlocked.Exchange(ref tiFhtHlxQtFlag, 0);
                        return;
                    }

                    var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                    var result = db.Ado.UseStoredProcedure().GetInt("WCS_FhtHlxQt");
                    wCS.Write(DeviceID, (ushort) FhtHlxAddr, result.ToString());
                }
                catch (Exception ex)
                {
                    SetTips("", "复核台回流线启停进程", "WCS_FhtHlxQt过程执行异常：" + ex.Message, false, "",
                        EMsgType.Smq);
                }

                Interlocked.Exchange(ref tiFhtHlxQtFlag, 0);
            });
        }

        /// <summary>
        /// 1 while a tiFhtHlx_Tick task runs; ticks that see 1 are skipped.
        /// </summary>
        int tiFhtHlxFlag = 0;
        /// <summary>
        /// Every 100 ms, reads each FhtHlxTables register. With FhtHlxQt, each nonzero value is
        /// recorded, cleared to 0 in the PLC and passed to WCS_FhtHlxAdd after the scan. With
        /// FhtCheckState, enabled stations update FhtState, and FhtHlxAddr gets 1 when any of them
        /// reads 0, else 0: readings 1 and 0 give 1, readings 1 and 1 give 0.
        /// </summary>
        private void tiFhtHlx_Tick(object state)
        {
            if (Interlocked.Exchange(ref tiFhtHlxFlag, 1) == 1)
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    Dictionary<string, int> dicResult = new Dictionary<string, int>();
                    if (wCS == null)
                    {
                        Interlocked.Exchange(ref tiFhtHlxFlag, 0);
                        return;
                    }

                    int result = 0;
                    foreach (var item in FhtHlxTables)
                    {
                        var data = wCS.Read(DeviceID, (ushort) item.Addr, 1);
                        if (data.Length > 0)
                        {
                            if (FhtHlxQt == 1 && data[0] > 0)
                            {
                                // Add throws if two rows with the same Fht both read nonzero in
                                // one pass, which ends the pass in the catch.
                                dicResult.Add(item.Fht, data[0]);
                                // Writing 0 back means the same value is not recorded again on the
                                // next pass.
                                wCS.Write(DeviceID, (ushort) item.Addr, "0");
                            }

                            if (FhtCheckState == 1 && FhtList.Any(d => d.Fht == item.Fht))
                            {
                                // Only stations in FhtList are stored, matching the keys DoMsg
                                // reads.
                                FhtState.AddOrUpdate(item.Fht, d => data[0], (a, b) => data[0]);
                                if (data[0] == 0)
                                {
                                    result = 1;
                                }
                            }
                        }

                    }

                    if (FhtCheckState == 1)
                    {
                        // Written on every pass; with no enabled station among the rows, result
                        // stays 0.
                        var res = wCS.Write(DeviceID, (ushort) FhtHlxAddr, result.ToString());
                        if (res == false)
                        {
                            if (wCS != null)
                            {
                                wCS.Dispose();
                            }

                            // A failed write replaces the connection for later ticks.
                            wCS = new WCSHelper(IP, Port);
                        }
                    }


                    if (FhtHlxQt == 1 && dicResult.Count > 0)
                    {
                        var db = new SqlSugar.SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                        foreach (var i in dicResult)
                        {
                            // The procedures run after all reads and writes, one call per station.
                            db.Ado.UseStoredProcedure().ExecuteCommand("WCS_FhtHlxAdd",
                                new SqlSugar.SugarParameter("@fht", i.Key), new SqlSugar.SugarParameter("@biaoshi", i.Value));
                        }
                    }

                }
                catch (Exception ex)
                {
                    SetTips("", "复核台回流线启停进程", "WCS_FhtHlxAdd：" + ex.Message, false, "", EMsgType.Smq);
                }

                // Reset after the try/catch, so a failed pass does not block later ticks.
                Interlocked.Exchange(ref tiFhtHlxFlag, 0);
            });
        }
    }
}
