/*
 * Runs a TCP text server that turns client messages into tag lighting requests.
 * ListenClientConnect accepts clients in a loop, greets each one, and hands its socket to
 * ReceiveMessage on a separate asynchronous call. ReceiveMessage decodes UTF-16 text, checks
 * ":fz&" messages by length, and passes each message to SetLedNum, which routes it to DoLedTask,
 * BindDPSFzTask or BindDPSTask. Those handlers do not drive hardware themselves: they resolve a
 * code through FHTLemp and FHTFenZu and enqueue LempLiangData on LiangDengDataQueue, while IPTable
 * remembers the last client address per code. StopDPS cancels ctsDPS and closes the listener, and
 * it stops the shared lighting timers and vendor driver only when the JPS token is already
 * cancelled.
 */
using CalvaRia.Model;
using Newtonsoft.Json;
using RYB_PTL_API;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {
        /// <summary>
        /// Static, so every instance shares it; DoLedTask uses it only for the reset, address and
        /// clear commands on ShangShang hardware.
        /// </summary>
        internal static LEDControl LED = new LEDControl();
        #region 指示灯
        internal static FenveDexControl hsLed = new FenveDexControl();

        #endregion

        #region 播种墙处理

        #region 旧的处理方式
        public CancellationTokenSource ctsJPS = new CancellationTokenSource();
        /// <summary>
        /// Constructed in the cancelled state, so code that tests it sees a stopped service unless
        /// a live token is assigned; StopDPS reads it to decide whether the shared lighting parts
        /// may be stopped too.
        /// </summary>
        public CancellationToken tokenJPS = new CancellationToken(true);
        public CancellationTokenSource ctsTotall = new CancellationTokenSource();
        public CancellationToken tokenTotall = new CancellationToken(true);
        public int GetTaskType = 0;
        public int LanZiType = 0;
        public int FhtShowBs = 2;
        public bool ShowPihao = false;
        public int RFIDLockTask = 0;
        public bool Jyzcj = false;
        public int taskInterval = 1;
        public int ServerPort = 6000;
        public int ClientPort = 6001;
        public int BzwNum = 0;
        public string ServerIP = "";
        public int Last_FM = 0;
        private readonly List<TaskDataModel> taskHz = new List<TaskDataModel>();
        private ConcurrentBag<LempFenZuTable> fenzuConCurrent = new ConcurrentBag<LempFenZuTable>();
        private ConcurrentBag<LempContectTable> lempList = new ConcurrentBag<LempContectTable>();
        private ConcurrentDictionary<string, ConcurrentBag<LempContectTable>> XiangDaoList = new ConcurrentDictionary<string, ConcurrentBag<LempContectTable>>();
        private ConcurrentDictionary<string, ConcurrentBag<LempContectTable>> LockTaskList = new ConcurrentDictionary<string, ConcurrentBag<LempContectTable>>();
        private ConcurrentDictionary<string, ConcurrentBag<string>> LockTaskXiangDaoList = new ConcurrentDictionary<string, ConcurrentBag<string>>();
        private ConcurrentDictionary<string, ConcurrentQueue<FenZuTask>> taskFactory = new ConcurrentDictionary<string, ConcurrentQueue<FenZuTask>>();
        private ConcurrentDictionary<string, ConcurrentBag<LempContectTable>> fenzuLemp = new ConcurrentDictionary<string, ConcurrentBag<LempContectTable>>();
        private ConcurrentDictionary<string, ConcurrentBag<LempContectTable>> fenzuBjLemp = new ConcurrentDictionary<string, ConcurrentBag<LempContectTable>>();
        private ConcurrentDictionary<string, LempMieData> LastFenZuLemp = new ConcurrentDictionary<string, LempMieData>();
        private ConcurrentQueue<LempMieData> MieDengDataQueue = new ConcurrentQueue<LempMieData>();
        /// <summary>
        /// Every light or off request built in this file is only enqueued here; the handlers never
        /// wait for the tag to change.
        /// </summary>
        private ConcurrentQueue<LempLiangData> LiangDengDataQueue = new ConcurrentQueue<LempLiangData>();
        private ConcurrentDictionary<string, ConcurrentQueue<LempLiangData>> DengWaitingDataQueue = new ConcurrentDictionary<string, ConcurrentQueue<LempLiangData>>();
        private ConcurrentQueue<object> backDataQueue = new ConcurrentQueue<object>();
        private ConcurrentQueue<object> unReturnDataQueue = new ConcurrentQueue<object>();
        private ConcurrentQueue<LanZiData> SaoLanZiQueue = new ConcurrentQueue<LanZiData>();
        public List<int> GatewayIDs = new List<int>();
        private ConcurrentDictionary<string, LempContectData> GateLemp = new ConcurrentDictionary<string, LempContectData>();
        private ConcurrentDictionary<string, ConcurrentBag<LempContectTable>> FenOrderShine = new ConcurrentDictionary<string, ConcurrentBag<LempContectTable>>();
        private ConcurrentDictionary<string, string> DzyNameList = new ConcurrentDictionary<string, string>();
        private Dictionary<string, DateTime> FzRestartTime = new Dictionary<string, DateTime>();
        private int sqlLock = 0;
        private int sqlReturnLock = 0;
        private int reciveLock = 0;
        private int lightLock = 0;
        private bool hasOrderShine = false;
        private bool hasLangDeng = false;
        private bool hasLockTask = false;
        internal static PTLControl pTL = new PTLControl();
        internal static RYBHelper rYb = new RYBHelper();
        internal static SocketServer.CALRILINServer Calrilin = new SocketServer.CALRILINServer();
        /// <summary>
        /// Static and shared by all instances, like the driver objects above it.
        /// </summary>
        internal static Dictionary<int, int> GatewayState = new Dictionary<int, int>();
        public bool UseLongRaster = false;
        public string LongRasterServerIP = "";
        public int LongRasterServerPort = 0;
        #endregion
        #region 装箱复核
        private ConcurrentQueue<LempContectData> FhLzQueue = new ConcurrentQueue<LempContectData>();
        /// <summary>
        /// 复核台码
        /// </summary>
        private ConcurrentDictionary<string, LempContectData> FHTLemp = new ConcurrentDictionary<string, LempContectData>();
        /// <summary>
        /// 复核台码分配列表
        /// </summary>
        private ConcurrentDictionary<string, string> FHTLempList = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Last address seen for each tag code, filled on the first request and overwritten, with a
        /// log line, when the same code arrives from another address.
        /// </summary>
        private ConcurrentDictionary<string, System.Net.IPAddress> IPTable = new ConcurrentDictionary<string, IPAddress>();
        /// <summary>
        /// Maps a tag code to its group; a ":fz&amp;" batch needs every code present and all in one
        /// group, and ":led&amp;" needs the code before it will switch a tag off.
        /// </summary>
        private ConcurrentDictionary<string, string> FHTFenZu = new ConcurrentDictionary<string, string>();
        private CancellationTokenSource ctsDPS = new CancellationTokenSource();
        /// <summary>
        /// Starts cancelled, so both loops below exit at once unless a live token is assigned;
        /// StopDPS cancels ctsDPS, which ends the loops only when tokenDPS was taken from it.
        /// </summary>
        private CancellationToken tokenDPS = new CancellationToken(true);
        private void ListenClientConnect()
        {
            while (!tokenDPS.IsCancellationRequested)
            {
                try
                {
                    SetDPSTips("等待接收消息");
                    // Blocks until a client connects; when StopDPS disposes serverSocket the
                    // blocked call throws, the catch logs it and the loop condition is tested
                    // again.
                    Socket acceptClientSocket = serverSocket.Accept(); //监听传入连接
                    acceptClientSocket.Send(System.Text.Encoding.Unicode.GetBytes("Server Say Hello"));
                    // BeginInvoke runs ReceiveMessage on a thread-pool thread, so this loop
                    // returns to Accept at once and each client gets its own receive loop; the
                    // delegate result is never collected.
                    Action listenMessageAction = new Action(() => { ReceiveMessage(acceptClientSocket); });
                    listenMessageAction.BeginInvoke(null, null);
                    SetDPSTips("客户连接[" + acceptClientSocket.RemoteEndPoint.ToString() + "]");
                }
                catch (Exception e)
                {
                    // Any failure is only logged and accepting continues.
                    SetDPSTips("监听客户端连接发生异常:" + e.Message);
                }
            }
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        /// <param name="clientSocket">客户端Socket</param>
        private void ReceiveMessage(object clientSocket)
        {
            Socket receiveSocket = (Socket)clientSocket;
            while (!tokenDPS.IsCancellationRequested)
            {
                try
                {
                    // A fresh zero-filled buffer each pass; one Receive returns at most 2048 bytes
                    // (1024 UTF-16 characters), and each read is handled as a complete message.
                    byte[] buffer = new byte[2048];                     //定义 Buffer
                    int length = receiveSocket.Receive(buffer);         //从 socket 接收传入数据
                    // Zero bytes means the client closed its side; break leads to the Close after
                    // the loop.
                    if (length == 0)
                    {
                        SetDPSTips("接收消息 :客户端断开链接");
                        break;
                    }
                    // The whole buffer is decoded, and its unused zero bytes become '\0'
                    // characters that the Replace removes; for example "ab" arrives as 4 bytes and
                    // the 1022 trailing '\0' characters are dropped, leaving "ab".
                    string recStr = System.Text.Encoding.Unicode.GetString(buffer);
                    recStr = recStr.Replace("\0", "");
                    IPEndPoint ip = receiveSocket.RemoteEndPoint as IPEndPoint;
                    if (FrmMain.isShowMx == 1) SetDPSTips($"接收客户端{ip}消息{recStr}");
                    // Format is ":fz&<count>&<data>" where count must equal the character length
                    // of data, e.g. ":fz&9&A1_2|B1_3" passes because "A1_2|B1_3" has 9 characters;
                    // an unparsable count becomes 0, and a mismatch replies "Retry" and drops the
                    // message. Fewer than three '&' parts throws on the index and the catch closes
                    // the connection.
                    if (recStr.StartsWith(":fz&"))
                    {
                        string rowCount = recStr.Split('&')[1];
                        string datas = recStr.Split('&')[2];
                        int dataRow = 0;
                        int.TryParse(rowCount, out dataRow);
                        if (dataRow != datas.Length)
                        {
                            receiveSocket.Send(System.Text.Encoding.Unicode.GetBytes("Retry"));
                            continue;
                        }
                    }
                    // SetLedNum catches its own exceptions, so "Server Say Yes" follows every
                    // routed message whether or not a light was queued.
                    SetLedNum(recStr, ip.Address);
                    receiveSocket.Send(System.Text.Encoding.Unicode.GetBytes("Server Say Yes"));

                }
                catch (Exception e)
                {
                    // Any socket or parsing error closes only this client's socket and ends its
                    // loop; other clients keep running.
                    if (FrmMain.isShowMx == 1) SetDPSTips("接收消息 :" + e.Message);
                    SetDPSTips("接收消息 :客户端断开链接");
                    receiveSocket.Close();
                    return;
                }
            }
            receiveSocket.Close();
        }
        /// <summary>
        /// 分发LED控制命令
        /// </summary>
        /// <param name="recStr"></param>
        private void SetLedNum(string recStr, IPAddress ip)
        {
            try
            {
                if (FrmMain.isShowMx == 1) SetDPSTips($"传送LED控制命令{recStr}|{ip.ToString()}");
                // ":led" is tested first, so ":led&..." and the three fixed commands all go to
                // DoLedTask; text that is neither ":led" nor ":fz&" is treated as a single
                // "code_piece" request.
                if (recStr.StartsWith(":led"))
                {
                    DoLedTask(recStr);
                }
                else if (recStr.StartsWith(":fz&"))
                {
                    BindDPSFzTask(recStr, ip);
                }
                else
                {
                    BindDPSTask(recStr, ip);
                }
            }
            catch (Exception e)
            {
                SetDPSTips("处理播种任务LED命令传递-SetLedNum:" + e.Message);
            }
        }
        /// <summary>
        /// 供外部命令调用
        /// </summary>
        /// <param name="recStr"></param>
        private void DoLedTask(string recStr)
        {
            // The three fixed commands act once per distinct gateway in FHTLemp and only when
            // GlobalSetting.cj is ShangShang; on other hardware they do nothing, and an unknown
            // ":led" text matches no branch.
            if (recStr == ":ledreset")
            {
                foreach (int gatewayID in FHTLemp.Values.Select(d => d.GatewayID).Distinct().ToList())
                {
                    if (GlobalSetting.cj == EBqCj.ShangShang)
                    {
                        LED.Tag_Reset(gatewayID, 0);//复位指令
                    }
                }
            }
            else if (recStr == ":ledon")//批量亮灯指令
            {
                foreach (int gatewayID in FHTLemp.Values.Select(d => d.GatewayID).Distinct().ToList())
                {
                    if (GlobalSetting.cj == EBqCj.ShangShang)
                    {
                        LED.Tag_GetAddr(gatewayID, 0);//获取灯地址
                    }
                }
            }
            else if (recStr == ":ledoff")
            {
                foreach (int gatewayID in FHTLemp.Values.Select(d => d.GatewayID).Distinct().ToList())
                {
                    if (GlobalSetting.cj == EBqCj.ShangShang)
                    {
                        LED.Tag_Clear(gatewayID, 0);//清除指令
                    }
                }
            }
            else if (recStr.StartsWith(":led&"))
            {
                // ":led&<code>" switches one tag off through the same queue as light requests,
                // with PieceUnit 0 and Interval -3 where those use the requested count and 0.
                string bh = recStr.Split('&')[1];
                if (!FHTFenZu.ContainsKey(bh))
                {
                    SetDPSTips("该标签位" + bh + "未映射，无法熄灭");
                    return;
                }
                LempContectData lempInfo = FHTLemp[bh];
                LiangDengDataQueue.Enqueue(new LempLiangData()  //记录亮灯指令
                {
                    GatewayID = lempInfo.GatewayID,
                    NodeAddr = int.Parse(lempInfo.NodeAddr),
                    CaseUnit = "",
                    PieceUnit = 0,
                    Ldbs = "N",
                    Interval = -3,
                    DwSign = null,
                    DdxsqStr = "",
                    ThirdAddr = lempInfo.ThirdAddr,
                    Information = $"熄灭复核台标签{lempInfo.FenZu}=G:{lempInfo.GatewayID}N:{lempInfo.NodeAddr}"
                });
                SetDPSTips($"熄灭复核台标签{lempInfo.FenZu}=G:{lempInfo.GatewayID}N:{lempInfo.NodeAddr}");
            }
        }
        /// <summary>
        /// 处理点亮请求
        /// </summary>
        /// <param name="recStr"></param>
        private void BindDPSFzTask(string recStr, IPAddress ip)
        {
            // The length was already checked in ReceiveMessage; data is a '|'-separated list of
            // "code_piece" entries.
            string datas = recStr.Split('&')[2];
            string[] qus = datas.Split('|');
            List<string> bqbm = qus.Select(d => d.Split('_')[0]).ToList();
            List<string> fzArr = new List<string>();
            // All codes are checked before anything is queued, so one unmapped code rejects the
            // whole batch and nothing is lit.
            foreach (string bh in bqbm)
            {
                if (!FHTFenZu.ContainsKey(bh))
                {
                    SetDPSTips("该标签位" + bh + "未映射，无法亮灯");
                    return;
                }
                // fzArr collects the distinct groups; e.g. A1 and B1 both mapped to group "2" give
                // ["2"] and pass, while B1 mapped to "3" makes two groups and the batch is
                // refused.
                if (!fzArr.Contains(FHTFenZu[bh]))
                {
                    fzArr.Add(FHTFenZu[bh]);
                }
            }
            if (fzArr.Count > 1)
            {
                SetDPSTips("该次任务包含不同分组的标签，标签号" + string.Join(",", bqbm) + "，分组列表" + string.Join(",", fzArr));
                return;
            }
            string fz = fzArr.First();
            // One job per group at a time: if the group's previous job still has State false, the
            // new request is refused.
            if (OnlyOne.Intence.DPSFactory.ContainsKey(fz))
            {
                if (!OnlyOne.Intence.DPSFactory[fz].State)
                {
                    SetDPSTips("上一次任务未完成，请先完成上次任务");
                    return;
                }
            }
            List<DPSJobState> dpsJobs = new List<DPSJobState>();
            foreach (string qu in qus)
            {
                string fhtbqCode = qu.Split('_')[0];
                string piece = qu.Split('_')[1];
                // Records or updates the sender's address for each tag in the batch.
                if (!IPTable.ContainsKey(fhtbqCode))
                {
                    IPTable.TryAdd(fhtbqCode, ip);
                }
                else
                {
                    if (!Equals(IPTable[fhtbqCode], ip))
                    {
                        SetDPSTips($"{fhtbqCode}接收到新IP地址，IP将由{IPTable[fhtbqCode]}替换为{ip}");
                        IPTable[fhtbqCode] = ip;
                    }
                }
                // piece goes through int.Parse, so a non-numeric piece throws out to SetLedNum,
                // which logs it after the earlier entries were already queued.
                LempContectData lempInfo = FHTLemp[fhtbqCode];
                LiangDengDataQueue.Enqueue(new LempLiangData()  //记录亮灯指令
                {
                    GatewayID = lempInfo.GatewayID,
                    NodeAddr = int.Parse(lempInfo.NodeAddr),
                    CaseUnit = "",
                    PieceUnit = int.Parse(piece),
                    Ldbs = "N",
                    Interval = 0,
                    DwSign = null,
                    DdxsqStr = "",
                    ThirdAddr = lempInfo.ThirdAddr,
                    Information = $"点亮复核台标签{lempInfo.FenZu}=G:{lempInfo.GatewayID}N:{lempInfo.NodeAddr}"
                });
                // Each tag in the batch is tracked with State 1 inside the group's job.
                dpsJobs.Add(new DPSJobState()
                {
                    FhtAddr = fhtbqCode,
                    State = 1
                });
            }
            // Registered with State false, the value the check above treats as unfinished, so
            // another batch for this group is refused until that State becomes true.
            OnlyOne.Intence.AddDPSTask(fz, new DPSJob()
            {
                State = false,
                Jobs = dpsJobs
            }); ;
        }
        /// <summary>
        /// 处理投篮任务下发
        /// </summary>
        /// <param name="recStr"></param>
        private void BindDPSTask(string recStr, IPAddress ip)
        {
            // Plain request "code_piece", e.g. "A1_2" lights tag A1 with piece 2; text without '_'
            // throws on the index and SetLedNum logs it.
            string bh = recStr.Split('_')[0];
            string piece = recStr.Split('_')[1];
            // The address is recorded before the mapping check, so even an unmapped code gets an
            // IPTable entry.
            if (!IPTable.ContainsKey(bh))
            {
                IPTable.TryAdd(bh, ip);
            }
            else
            {
                if (!Equals(IPTable[bh], ip))
                {
                    SetDPSTips($"{bh}接收到新IP地址，IP将由{IPTable[bh]}替换为{ip}");
                    IPTable[bh] = ip;
                }
            }
            if (!FHTLemp.ContainsKey(bh))
            {
                SetDPSTips("该标签位" + bh + "未映射，无法亮灯");
                return;
            }
            LempContectData lempInfo = FHTLemp[bh];
            LiangDengDataQueue.Enqueue(new LempLiangData()  //记录亮灯指令
            {
                GatewayID = lempInfo.GatewayID,
                NodeAddr = int.Parse(lempInfo.NodeAddr),
                CaseUnit = "",
                PieceUnit = int.Parse(piece),
                Ldbs = "N",
                Interval = 0,
                DwSign = null,
                DdxsqStr = "",
                ThirdAddr = lempInfo.ThirdAddr,
                Information = $"点亮复核台标签{lempInfo.FenZu}=G:{lempInfo.GatewayID}N:{lempInfo.NodeAddr}"
            });
            SetDPSTips($"点亮复核台标签{lempInfo.FenZu}=G:{lempInfo.GatewayID}N:{lempInfo.NodeAddr}");
        }
        #endregion
        public void StopDPS()
        {
            // Cancelled first so the accept and receive loops stop at their next check.
            ctsDPS.Cancel();
            if (svrThread != null && svrThread.IsAlive)
            {
                try
                {
                    // Any exception from Shutdown is ignored so that Dispose and the thread
                    // teardown still run.
                    serverSocket.Shutdown(SocketShutdown.Both);
                }
                catch { }
                serverSocket.Dispose();
                svrThread.Abort();
                svrThread = null;
            }


            if (tiChuLiFh != null)
            {
                // Change(-1, -1) stops further callbacks before the reference is cleared.
                tiChuLiFh.Change(-1, -1);
                tiChuLiFh = null;
            }
            // The long raster thread and socket are only torn down when that feature is enabled.
            if (UseLongRaster)
            {
                if (thChuLiLongRaster != null)
                {
                    if (thChuLiLongRaster.IsAlive)
                        thChuLiLongRaster.Abort();
                    thChuLiLongRaster = null;
                }
                try
                {
                    if (longRasterSocket != null)
                    {
                        longRasterSocket.Shutdown(SocketShutdown.Both);
                        longRasterSocket.Dispose();
                    }
                }
                catch { }
            }
            // Shared lighting timers and the driver are stopped only when the JPS token is already
            // cancelled, so stopping this server leaves lighting running while that side is still
            // active.
            if (tokenJPS.IsCancellationRequested)
            {
                ctsTotall.Cancel();
                if (tiLiangDeng != null)
                {
                    tiLiangDeng.Change(-1, -1);
                    tiLiangDeng = null;
                }

                if (tiChuLiJieGuo != null)
                {
                    tiChuLiJieGuo.Change(-1, -1);
                    tiChuLiJieGuo = null;
                }
                if (tiReciveMsg != null)
                {
                    tiReciveMsg.Change(-1, -1);
                    tiReciveMsg = null;
                }

                // Only the driver matching GlobalSetting.cj is stopped.
                if (GlobalSetting.cj == EBqCj.HzHaoFang)
                {
                    pTL.Stop();
                }
                if (GlobalSetting.cj == EBqCj.SzRyb)
                {
                    rYb.Stop();
                }
                if (GlobalSetting.cj == EBqCj.CALRILIN)
                {
                    Calrilin.Close();
                }
            }
            SetDPSTips("服务已停止");
        }
        #endregion
    }
}
