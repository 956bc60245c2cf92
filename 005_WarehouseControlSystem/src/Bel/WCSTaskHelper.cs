/*
 * Connects barcode scanners to a PLC. Start loads the scanner rows and a port mapping from SQL
 * Server, opens the shared PLC connection `wCS`, and starts one background thread per scanner.
 * Each thread reads scan strings over TCP, decides a result according to the scanner's type
 * (dispatch, picking, review, collection or inbound), and writes a code to the PLC at that
 * scanner's `FeedbackPort`. An optional one-second timer polls a stored procedure and writes a
 * flag to PLC address 0. Stop undoes all of this, and Send and Recive give manual PLC access only
 * while `wCS` is set.
 */
using ElroLia.WCSModel;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalvaRia.Del;

namespace WarehouseControlSystem.Bel
{
    /// <summary>
    /// WCS外设设备连接业务处理
    /// </summary>
    public class WCSTaskHelper
    {
        /// <summary>
        /// Scanner configuration rows. Start replaces this list on every run, and each row becomes
        /// the argument of one `StartSmq` thread.
        /// </summary>
        private List<SMQTable> SMQList = new List<SMQTable>();
        //分拨口与拣货口的映射关系
        private Dictionary<int, int> FBKYs = new Dictionary<int, int>();


        //扫描器连接资源
        private List<Socket> SocketList = new List<Socket>();
        //线程排程
        private List<Thread> ThreadList = new List<Thread>();
        /// <summary>
        /// Start replaces this source on every run. Stop cancels it, which is what makes each
        /// scanner loop in `StartSmq` finish.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// The token starts out already cancelled, so a `StartSmq` loop would not run until Start
        /// swaps in `cts.Token`.
        /// </summary>
        private CancellationToken token = new CancellationToken(true);
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 服务器端口
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// PLC设备ID
        /// </summary>
        public byte DeviceID { get; set; }
        /// <summary>
        /// PLC设备IP
        /// </summary>
        public string ServerIP { get; set; }
        /// <summary>
        /// 扫描器端口
        /// </summary>
        public int ServerPort = 0;
        /// <summary>
        /// -1单一任务，1循环任务
        /// </summary>
        public static int FangHuoKQt = 0;
        /// <summary>
        /// Order matters here: validate the PLC address, load and check the configuration, create
        /// `wCS`, and only then start the scanner threads and the timer. Any exception along the
        /// way is caught and reported, and startup stops at that point.
        /// </summary>
        public void Start()
        {
            try
            {
                //检测PLC服务器IP和端口
                if (string.IsNullOrWhiteSpace(IP) || Port == 0)
                {
                    // Nothing has been created yet at this point, so returning leaves the helper
                    // stopped.
                    SetTips(string.Format("PLC服务器地址配置错误IP:{0},Port:{1}", IP, Port));
                    return;
                }

                // Each thread and each timer tick creates its own `SqlSugarClient`. This one is
                // used only for loading configuration.
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());

                SMQList = db.Queryable<SMQTable>().ToList();
                // `FenBoKouTable.Fht` becomes the key and `Fbk` the value, and both are parsed as
                // integers. A non-numeric value, or a duplicate `Fht`, throws here and is reported
                // by the catch below.
                FBKYs = db.Queryable<FenBoKouTable>().ToList().ToDictionary(d => int.Parse(d.Fht), d => int.Parse(d.Fbk));


                //检测每个两个口的分拨口和拣货口映射关系
                string msg = "";
                // The picking and inbound branches later index `FBKYs[smq.FeedbackPort]` directly.
                // Every such scanner is checked now, and all the missing keys are collected into
                // one message.
                SMQList.ForEach(d =>
                {
                    if (d.FbkType == (int)EFbkType.拣货口 || d.FbkType == (int)EFbkType.入库口)
                    {
                        if (!FBKYs.ContainsKey(d.FeedbackPort))
                        {
                            msg += string.Format("扫描器编号{0}未检测到对应的分拨口映射\r\n",d.FeedbackPort);
                        }
                    }
                });
                // If any mapping is missing, startup aborts before any thread starts, so a scan
                // can never reach a missing dictionary key.
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    SetTips(msg);
                    return;
                }
                //开始启动任务
                cts = new CancellationTokenSource();
                // The token is taken from the new source before any thread starts, so every
                // `StartSmq` loop watches this run's cancellation.
                token = cts.Token;
                // `wCS` is static, so it is shared by every instance of this class. Send and
                // Recive check it for null to tell whether a run is active.
                wCS = new WCSHelper(IP, Port);
                foreach (var item in SMQList)
                {
                    // One thread per scanner row. The row is passed through the object parameter
                    // of `Thread.Start` and cast back in `StartSmq`.
                    Thread thread = new Thread(StartSmq);
                    // Background threads do not keep the process alive. Stop also aborts them
                    // explicitly.
                    thread.SetApartmentState(ApartmentState.MTA);
                    //设为后台线程这样当 Main函数运行完毕就自动结束
                    thread.IsBackground = true;
                    thread.Start(item);
                    // ThreadList exists so that Stop can find and abort these threads.
                    ThreadList.Add(thread);
                }

                // The timer is created only when the static `FangHuoKQt` equals 1, and only once.
                // Stop sets it back to null so the next Start can create it again.
                if (tiCheckTaskFromSQL == null&&FangHuoKQt == 1)
                {
                    // The due time is 0 and the period is 1000 ms, so the first poll runs at once
                    // and then every second.
                    tiCheckTaskFromSQL = new Timer(tiCheckTaskFromSQL_Tick, null,0,1000);
                }

                // The service is reported as started even though each scanner connects on its own
                // thread. A connect failure shows up later as a separate message.
                SetTips("服务已启动");
            }
            catch (Exception ex)
            {
                // Startup errors, such as a database failure or a bad mapping value, end up here.
                SetTips("服务启动发生异常：" + ex.Message);
            }

        }
        /// <summary>
        /// 排程任务码员工具
        /// </summary>
        /// <param name="obj"></param>
        private void StartSmq(object obj)
        {
            // The outer try covers connecting. If `Connect` throws, the exception is reported and
            // this scanner's thread ends without retrying.
            try
            {
                // The argument is always an `SMQTable`, because Start passes the row itself.
                SMQTable smq = (SMQTable)obj;

                // The IP comes from the scanner's row, but the port is the shared `ServerPort`
                // field, so all scanners use the same port.
                IPEndPoint host = new IPEndPoint(IPAddress.Parse(smq.SmqIp), ServerPort);

                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                socket.Connect(host);
                // Locked because Stop walks and clears this list from another thread.
                lock (SocketList) SocketList.Add(socket);

                // Every scan result below is written with `DeviceID` and the scanner's
                // `FeedbackPort` as the PLC address.
                if (socket.Connected)
                {
                    SetTips(string.Format("扫描器【{0}】【{1}】已连接", smq.SmqSerialNo, host.Address));

                    // `Receive` blocks, so cancelling alone does not wake this loop. Stop closes
                    // the socket to unblock it, and the token is then checked on the next pass.
                    while (!token.IsCancellationRequested)
                    {
                        try
                        {
                            // Once `Connected` is false, the else branch reports the disconnect
                            // and leaves the loop.
                            if (socket.Connected)
                            {
                                //接受扫描器数据==Smi:SMQID:YJBH
                                byte[] recByteArray = new byte[1024];
                                // Reads one block of up to 1024 bytes, with no framing, so two
                                // scans that arrive together are handled as one string and a long
                                // one can be split. Receive returns 0 when the peer closes, which
                                // ends this scanner's thread.
                                if (socket.Receive(recByteArray) == 0)
                                {
                                    // Leaving the loop ends this scanner's thread. The socket
                                    // stays in SocketList until Stop closes it.
                                    SetTips(string.Format("扫描器【{0}】【{1}】连接已断开", smq.SmqSerialNo, host.Address));
                                    break;
                                }
                                // The whole 1024-byte buffer is decoded, so the unused tail
                                // becomes NUL characters. The next line strips those along with CR
                                // and LF.
                                string strReceiveData = Encoding.ASCII.GetString(recByteArray);
                                strReceiveData = strReceiveData.Replace("\0", "").Replace("\r", "").Replace("\n", "");
                                SetTips(string.Format("接收【{0}】号扫描器【{1}】返回信息:【{2}】", smq.SmqSerialNo, socket.RemoteEndPoint, strReceiveData));

                                // Input made only of NULs or line breaks reduces to empty and is
                                // skipped without any PLC write.
                                if (strReceiveData == "")
                                {
                                    SetTips(string.Format("接收【{0}】号扫描器【{1}】接收信息不能是空", smq.SmqSerialNo, socket.RemoteEndPoint));
                                    continue;
                                }
                                #region 检测扫描中内容的合法性
                                // The literal NG passes through unchanged so that each branch can
                                // recognise it. Any other text has its `}` characters removed and
                                // its first three characters dropped.
                                if (strReceiveData.ToUpper() != "NG")
                                {
                                    //SMI:001:0001
                                    strReceiveData = strReceiveData.Replace("}", "").Substring(3);
                                }

                                #endregion

                                //扫描器类型，0-派箱、1-拣货、2-复核、3-集货、4-入库
                                EFbkType eFbkType = (EFbkType)smq.FbkType;

                                #region 派箱口调用存储过程检测派箱任务
                                //扫描器类型，0-派箱、1-拣货、2-复核、3-集货、4-入库
                                if (eFbkType == EFbkType.派箱)
                                {
                                    // Dispatch scanner. The procedure `P_WcsPx` receives the code
                                    // as `@ZZXID` and returns a status through the output
                                    // parameter `@out_Zzx`.
                                    SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                                    string msg = "";
                                    SugarParameter p_out_msg = new SugarParameter("@out_Zzx", null, true);
                                    db.Ado.UseStoredProcedure().ExecuteCommand("P_WcsPx",
                                        new SugarParameter("@ZZXID", strReceiveData),
                                        p_out_msg);
                                    // The output value is cast straight to string. A code the
                                    // switch below does not list leaves `msgTxt` empty in the log.
                                    msg = (string)p_out_msg.Value;

                                    string msgTxt = "";
                                    // The switch only selects the log text. What the PLC receives
                                    // is decided separately below.
                                    switch (msg)
                                    {
                                        case "888":
                                            msgTxt = "没有扫到箱子;";
                                            break;
                                        case "999":
                                            msgTxt = " 箱子有任务，没有拣货完成;";
                                            break;
                                        case "777":
                                            msgTxt = " 箱子只剩复核未完成;";
                                            break;
                                        case "000":
                                            msgTxt = " 箱子获取到任务，正常进行;";
                                            break;
                                        case "001":
                                            msgTxt = " 箱子获取到新任务，是加急任务;";
                                            break;
                                    }
                                    SetTips(string.Format("派箱口{0}检测派箱任务结果【{1}】", smq.FeedbackPort, msgTxt));
                                    //返回值“000”代表找到任务，后面的可以强行处理
                                    if (msg.Trim() == "000")
                                    {
                                        // Only "000" writes 1. Every other code, including "001"
                                        // for an urgent new task, writes 0. For example, an output
                                        // of "001" logs the urgent text and writes "0".
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "1");
                                    }
                                    else
                                    {
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "0");
                                    }
                                }
                                #endregion

                                #region 分拨口调用存储过程检测拣货任务
                                // Picking scanner. NG writes 98, and an n or m prefix writes 2 for
                                // manual handling. Otherwise the code is matched against unscanned
                                // rows whose `Zzxid` equals it.
                                if (eFbkType == EFbkType.拣货口)
                                {
                                    string msg = "99";
                                    if (strReceiveData.ToUpper() == "NG")
                                    {
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "98");
                                    }
                                    else
                                    {
                                        //检测某个扫描器关联的分拨口的值
                                        int fbk = FBKYs[smq.FeedbackPort];

                                        //检测状态口标识
                                        string zt = strReceiveData.Substring(0, 1);
                                        if (zt.ToLower() == "n" || zt.ToLower() == "m")
                                        {
                                            // `msg` is still "99" at this point, so this log
                                            // always shows the exception-port text.
                                            SetTips(string.Format("分拨口{0}检测拣货口任务结果【{1}】", fbk, (msg == "99" ? "异常口" : msg == "98" ? "重新扫描" : msg)));
                                            // After writing 2, `continue` skips the database work
                                            // for this scan.
                                            wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "2");
                                            //跳出循环，人工处理
                                            continue;
                                        }
                                        // Only rows whose `Issm` is not "Y" are fetched, which
                                        // means only tasks not yet scanned.
                                        SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                                        var list = db.Queryable<Jk_wcs_xjrwd>()
                                            .Where(d => d.Issm != "Y" && d.Zzxid == strReceiveData)
                                            .ToList();

                                        //在此，检测每个任务提出来的分拨口是不是纯数字值
                                        bool flag = true;
                                        // Every `Tckid` must parse as an integer before the
                                        // comparison below. A single non-numeric row fails the
                                        // whole check.
                                        list.ForEach(d =>
                                        {
                                            flag &= int.TryParse(d.Tckid, out _);
                                        });
                                        if (flag == false)
                                        {
                                            SetTips(string.Format("分拨口{0}检测拣货口任务结果【分拨口的值是非数字型】", fbk));
                                            // This path logs and moves on without writing anything
                                            // to the PLC for this scan.
                                            continue;
                                        }
                                        //判断设备上的扫描器就近原则选择任务     
                                        if (list.Count > 0 && list.Any(d => int.Parse(d.Tckid) <= fbk))
                                        {
                                            // Example: with `fbk` = 5 and `Tckid` values 3 and 8,
                                            // the 3 satisfies 3 <= 5, so `msg` becomes "1". An
                                            // empty list keeps "99", and the else branch below
                                            // then writes 2.
                                            msg = "1";
                                        }
                                        SetTips(string.Format("分拨口{0}检测拣货口任务结果【{1}】", fbk, (msg == "99" ? "异常口" : msg == "98" ? "重新扫描" : msg)));
                                        if (msg.Trim() == "1")
                                        {
                                            // The PLC is written before the database update. If
                                            // the update throws, the PLC has already received 1,
                                            // and the catch below only logs. In the example above,
                                            // only the row with `Tckid` 3 gets `smTime` set.
                                            wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "1");
                                            //存储过程执行成功后要根据条码和分拨口更新数据库信息：箱子分拣到某个分拨口了
                                            db.Updateable<Jk_wcs_xjrwd>()
                                                .UpdateColumns(d => new Jk_wcs_xjrwd
                                                {
                                                    smTime = DateTime.Now
                                                })
                                                .Where(d => d.Zzxid == strReceiveData && int.Parse(d.Tckid) <= fbk)
                                                .ExecuteCommand();
                                            SetTips(string.Format("分拨口{0}状态已回写", fbk));
                                        }
                                        else
                                        {
                                            // This is reached when there are no rows, or when
                                            // every `Tckid` is above the mapped port.
                                            wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "2");
                                        }
                                    }
                                }


                                #endregion

                                #region 复核口调用存储过程检测复核台任务
                                //扫描器类型，0-派箱、1-拣货、2-复核、3-集货、4-入库
                                if (eFbkType == EFbkType.复核口)
                                {
                                    // Review scanner. NG writes 98.
                                    if (strReceiveData.ToUpper() == "NG")
                                    {
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "98");
                                    }
                                    else
                                    {
                                        SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                                        string msg = "";
                                        SugarParameter p_out_msg = new SugarParameter("@out_Zzx", null, true);
                                        // The procedure `P_WcsFhk` follows the same
                                        // output-parameter pattern as the dispatch branch.
                                        db.Ado.UseStoredProcedure().ExecuteCommand("P_WcsFhk",
                                            new SugarParameter("@ZZXID", strReceiveData), p_out_msg);
                                        msg = (string)p_out_msg.Value;
                                        SetTips(string.Format("复核口{0}检测复核台任务结果【{1}】", smq.FeedbackPort, msg));
                                        // The procedure's output is written to the PLC unchanged,
                                        // with no mapping.
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, msg);
                                    }
                                }
                                #endregion


                                #region 集货口检测集货要求的任务
                                //扫描器类型，0-派箱、1-拣货、2-复核、3-集货、4-入库
                                if (eFbkType == EFbkType.集货口)
                                {
                                    // Collection scanner. NG writes 98.
                                    if (strReceiveData.ToUpper() == "NG")
                                    {
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "98");
                                    }
                                    else
                                    {
                                        //取第一个字符
                                        string zt = strReceiveData.Substring(0, 1);
                                        // Any prefix other than n or m keeps "99", which parses to
                                        // 99 and is written as "99".
                                        string msg = "99";
                                        //“n01”面单不完好 “n02”格口不一致“m01” 面单完好
                                        if (zt.ToLower() == "n")
                                        {
                                            //检测集货口口的坐标
                                            msg = strReceiveData.Substring(1, 2);
                                        }
                                        //“n01”面单不完好 “n02”格口不一致“m01” 面单完好
                                        if (zt.ToLower() == "m")
                                        {
                                            // Two characters after the prefix are needed. A
                                            // shorter code throws, the catch logs it, and nothing
                                            // is written.
                                            msg = strReceiveData.Substring(1, 2);
                                        }
                                        SetTips(string.Format("集货口{0}检测集货任务结果【{1}】", smq.FeedbackPort, msg == "99" ? "异常口" : msg == "98" ? "重新扫描" : msg));
                                        // The parse drops leading zeros. For example, "n02" gives
                                        // "02", which is written as "2". Both n and m prefixes are
                                        // handled the same way.
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, int.Parse(msg).ToString());
                                    }
                                }
                                #endregion

                                #region 入库口调用存储过程检测入库任务
                                //扫描器类型，0-派箱、1-拣货、2-复核、3-集货、4-入库
                                if (eFbkType == EFbkType.入库口)
                                {
                                    // Inbound scanner. NG writes 98.
                                    if (strReceiveData.ToUpper() == "NG")
                                    {
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, "98");
                                    }
                                    else
                                    {
                                        //检测某个扫描器关联的分拨口的值
                                        int fbk = FBKYs[smq.FeedbackPort];
                                        //取第一个字符
                                        string zt = strReceiveData.Substring(0, 1);
                                        // Example: "R03" gives `toRow` "03" and `toRowNo` 3.
                                        string toRow = "";
                                        //“R01”“R02”  “b” 半拣货
                                        if (zt.ToLower() == "r")
                                        {
                                            toRow = strReceiveData.Substring(1, 2);
                                        }
                                        else if (zt.ToLower() == "b")
                                        {
                                            toRow = strReceiveData.Substring(1, 2);
                                        }
                                        // If TryParse fails, toRowNo is 0, so a code with no r or b
                                        // prefix goes to 2 unless the mapped port is 0.
                                        int.TryParse(toRow, out int toRowNo);

                                        //“R_toRow_”面单不完好 “R_ycrow_”箱子到了错误的入库口

                                        string msg = "99";
                                        // If this scanner's mapped port is 3, the "R03" example
                                        // writes 1. Any other port writes 2.
                                        if (fbk == toRowNo)
                                        {
                                            msg = "1";
                                        }
                                        else
                                        {
                                            msg = "2";
                                        }
                                        SetTips(string.Format("入库口{0}检测集货任务结果【{1}】", smq.FeedbackPort, msg == "99" ? "异常口" : msg == "98" ? "重新扫描" : msg));
                                        wCS.Write(DeviceID, (ushort)smq.FeedbackPort, msg);
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                SetTips(string.Format("扫描器【{0}】【{1}】连接已断开", smq.SmqSerialNo, host.Address));
                                break;
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure while handling one scan is logged and the loop goes on to
                            // the next `Receive`. No PLC write happens for the failed scan.
                            SetTips(string.Format("接收【{0}】号扫描器【{1}】返回信息发生异常:【{2}】", smq.SmqSerialNo, socket.RemoteEndPoint, ex.Message));
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Connection failures end up here, and the thread then exits.
                SetTips("启动任务发生异常:【" + ex.Message + "】");
            }
        }
        /// <summary>
        /// 停止任务
        /// </summary>
        public void Stop()
        {
            // Cancelling first means that each loop sees the cancellation once the socket close
            // below wakes up its blocked `Receive`.
            cts.Cancel();
            // Taken under the same lock that scanner threads use when they add their sockets.
            lock (SocketList)
            {
                SocketList.ForEach(d =>
                {
                    d.Shutdown(SocketShutdown.Both);
                    d.Close();
                });
                SocketList.Clear();
            }

            // After this, Send and Recive report that no task has been started. Because `wCS` is
            // static, this affects every instance.
            wCS?.Dispose();
            wCS = null;
            // Threads that are still alive are aborted. Threads that already left their loop are
            // only removed from the list.
            ThreadList.ForEach(d =>
            {
                if (d.IsAlive)
                {
                    d.Abort();
                    d = null;
                }
            });
            ThreadList.Clear();
            // Cleared here and reloaded by the next Start.
            FBKYs.Clear();

            if (tiCheckTaskFromSQL != null)
            {
                // A due time and period of -1 stop further ticks. The reference is then dropped so
                // Start can create a fresh timer.
                tiCheckTaskFromSQL.Change(-1, -1);
                tiCheckTaskFromSQL = null;
            }
            SetTips("服务已停止");
        }

        //派箱口箱子
        private Timer tiCheckTaskFromSQL;
        /// <summary>
        /// A 0/1 flag used with `Interlocked` so that timer ticks never overlap.
        /// </summary>
        private int updateLock;
        private static WCSHelper wCS;

        /// <summary>
        /// Each tick runs `Proc_xjrw_WCS` and writes "1" to PLC address 0 when it returns "1", and
        /// "0" otherwise.
        /// </summary>
        private void tiCheckTaskFromSQL_Tick(object state)
        {
            // `Exchange` sets the flag and returns its previous value. A result of 1 means the
            // last tick's task is still running, so this tick is skipped.
            if (System.Threading.Interlocked.Exchange(ref this.updateLock, 1) == 1)
                return;
            // The work runs on a pool task, so the timer callback returns at once while the flag
            // stays set.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                    // Whatever the procedure returns is trimmed and compared with "1". Any other
                    // value writes "0".
                    var flag = db.Ado.UseStoredProcedure().GetString("Proc_xjrw_WCS");
                    //执行存储过程寻找新任务
                    if (flag.Trim() == "1")
                    {
                        wCS.Write(DeviceID, 0, "1");
                    }
                    else
                    {
                        wCS.Write(DeviceID, 0, "0");
                    }
                }
                catch (Exception ex)
                {
                    // The stack trace is included because this runs off the scanner threads, with
                    // no other context to go on.
                    SetTips("从数据库读取输送线任务发送异常：" + ex.Message + ex.StackTrace);
                }
                // The flag is reset after the try/catch, so a failed poll does not block the ticks
                // that follow.
                System.Threading.Interlocked.Exchange(ref this.updateLock, 0);
            });
        }

        #region 供前端调用的发送和接收方法
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="addr"></param>
        public void Send(string data, ushort addr)
        {
            // `wCS` is null before the first Start and after Stop.
            if (wCS == null)
            {
                SetTips("请先开始任务");
                return;
            }
            // Writes `data` at `addr` on the PLC identified by `DeviceID`, the same call the
            // scanner threads use.
            wCS.Write(DeviceID, addr, data);
            SetTips(string.Format("写入任务：{0}，起始地址{1}", data, addr));
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="len"></param>
        public void Recive(ushort addr, ushort len)
        {
            // Same guard as Send.
            if (wCS == null)
            {
                SetTips("请先开始任务");
                return;
            }
            // The returned values are joined with commas for display.
            int[] res = wCS.Read(DeviceID, addr, len);
            SetTips("读取数据：" + string.Join(",", res));
        }
        #endregion

        #region 响应给主窗体的通讯结果
        /// <summary>
        /// 将调试结果返回给主页面显示
        /// </summary>
        /// <param name="tips"></param>
        private void SetTips(string tips)
        {
            // Timestamped to the millisecond, because many threads report at nearly the same
            // moment.
            string text = "--" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "\r\n";
            text += "--" + tips + "\r\n\r\n";
            // Each call only enqueues one entry with Type 0 and does not display anything itself.
            // Scanner threads, pool tasks and Start all report through this method.
            QueTips.Tips.Enqueue(new QueueModel()
            {
                Type = 0,
                Msg = text
            });
        }
    }
    #endregion
}
