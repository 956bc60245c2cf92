/*
 * Writes finished picking results back to the databases and runs the put-to-light seeding side:
 * startup, lamp events and notifications to remote clients. tiChuLiData_Tick takes one queued item
 * at a time from backDataQueue and writes it through SqlSugar; the sqlReturnLock flag keeps at
 * most one write in flight. StartDPS fills the lookup dictionaries (FHTFenZu, FHTLemp,
 * FHTLempList, GateLemp), creates tokenDPS and starts the timers, listener thread and optional
 * raster thread. tiChuLiFhAction and ChuLiLongRaster read those lookups and tokenDPS, so StartDPS
 * must run before they do useful work. Both end in SendSocketClient, which sends "key$bool" to the
 * address IPTable holds for a key.
 */
using CalvaRia.Del;
using CalvaRia.Model;
using ElroLia;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaRia.Bel
{
   public partial class LightTaskHelper
    {
        /// <summary>
        /// Timer callback that moves one item per tick from backDataQueue to the database. It
        /// decides by the item's runtime type: JobMx updates detail rows, FenZuTask updates detail
        /// and summary rows in the task database, and JianHuoLanZiHao inserts a basket row. Nothing
        /// runs once tokenJPS is cancelled.
        /// </summary>
        private void tiChuLiData_Tick(object o)
        {
            if (tokenJPS.IsCancellationRequested)
            {
                return;
            }
            // The lock is taken here, in one step, so two ticks cannot both pass; the task
            // releases it when done.
            if (Interlocked.Exchange(ref sqlReturnLock, 1) == 1)
            {
                return;
            }
            // The item is dequeued only after the lock is won. An empty queue or a null item
            // clears the flag here, because no task will run to clear it.
            if (!backDataQueue.TryDequeue(out object obj) || obj == null)
            {
                Interlocked.Exchange(ref sqlReturnLock, 0);
                return;
            }

            // The write runs on a pool thread, so the timer thread is not blocked. The flag stays
            // at 1, so later ticks return at once until the finally block clears it.
            Task.Factory.StartNew(() =>
            {
                // Held since the tick and cleared in the finally block. The finally runs on
                // every path, including the early returns below, so the lock cannot stay at 1
                // after a failed or skipped item.
                Interlocked.Exchange(ref sqlReturnLock, 1);
                try
                {
                    if (obj is JobMx)
                    {
                        JobMx job = (JobMx)obj;

                        if (FrmMain.isShowMx == 1)
                        {
                            SetJPSTips($"开始处理明细Job_no:{job.Job_No},Djbh:{job.djbh},Djsn{job.dj_sn}回写任务");
                        }
                            //处理任务
                            var sqlLemp = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                        // bqmx is the same object as job, so setting jkbs to 2 also changes the
                        // dequeued item.
                        var bqmx = job;
                                bqmx.jkbs = 2;

                                List<BiaoQianHcMx> updates = new List<BiaoQianHcMx>();

                                // If no cached summary has this Job_No, the item is logged and
                                // dropped. It is not re-queued, and the finally block still clears
                                // the lock.
                                var currenttask = taskHz.FirstOrDefault(d => d.Job_No == job.Job_No);
                                if (currenttask == null)
                                {
                                    SetJPSTips(job.Job_No + "未找到明细");
                                    return;
                                }

                                // Where is lazy, so the foreach and the Select below each run the
                                // filter again. The Select therefore sees the values the foreach
                                // has just copied in.
                                var mxs = currenttask.dzbqMx.Where(d => d.Job_No == bqmx.Job_No && d.jwh == bqmx.jwh);
                                if (mxs == null)
                                {
                                    
                                    SetJPSTips(job.Job_No + "无更新明细");
                                    return;
                                }
                                // Copies the job's values into each matching cached detail, so the
                                // in-memory taskHz copy agrees with what is written.
                                foreach (var s in mxs)
                                {
                                   

                                    s.jkbs = bqmx.jkbs;
                                    s.sjshl = bqmx.sjshl;
                                    s.PickupName = bqmx.PickupName;
                                    s.jhwctime = bqmx.jhwctime;
                                    s.jwh = bqmx.jwh;
                                    s.lzh = bqmx.lzh;
                                    s.PickupName = bqmx.PickupName;
                                    s.pihao = bqmx.pihao;
                                    s.spmch = bqmx.spmch;
                                    s.shengccj = bqmx.shengccj;
                                    s.Shpgg = bqmx.Shpgg;
                                    s.yxqz = bqmx.yxqz;

                                }
                                // Quantity and identity fields come from the cached detail, whose
                                // sjshl was just set from the job. Position, basket, lot and
                                // product fields come from the job itself, and jkbs is fixed at 2.
                                updates.AddRange(mxs.Select(d => new BiaoQianHcMx()
                                {
                                    shl = d.shl,
                                    shans = d.shans,
                                    sjshl = d.sjshl,
                                    spid = d.spid,
                                    dj_sn = d.dj_sn,
                                    color = d.color,
                                    djbh = d.djbh,
                                    dw = d.dw,
                                    ID = d.ID,
                                    jkbs = 2,
                                    Job_No = d.Job_No,
                                    jhwctime = bqmx.jhwctime,
                                    jwh = bqmx.jwh,
                                    lzh = bqmx.lzh,
                                    PickupName = bqmx.PickupName,
                                    pihao = bqmx.pihao,
                                    spmch = bqmx.spmch,
                                    shengccj = bqmx.shengccj,
                                    Shpgg = bqmx.Shpgg,
                                    yxqz = bqmx.yxqz
                                }));
                                // Sends every projected row in one update call on the
                                // server-config connection.
                                sqlLemp.Updateable(updates).ExecuteCommand();

                    }
                    else if (obj is FenZuTask)
                    {
                        var task = obj as FenZuTask;
                        // Implicit conversions yield the summary record for this database (cacheHz)
                        // and, below, the dzbq_hz record (dzbqhz). Both are marked jkbs 2 before
                        // writing.
                        BiaoQianHcHz cacheHz = task;
                        if (FrmMain.isShowMx == 1)
                        {
                            SetJPSTips("开始处理汇总Job_no:" + task.Job_No + ",fhtbh:" + cacheHz.fhtbh + "回写任务");
                        }

                        //处理任务
                        var sqlLemp = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                        SqlSugarClient sqlTask = new SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                        // The incoming details are converted to dzbq_mx before the cached summary
                        // is looked up.
                        var dzbqMxs = task.Details.Select(d => (dzbq_mx)d).ToList();
                        // With no cached summary for this Job_No, nothing is written and the item
                        // is dropped after logging.
                        var taskXx = taskHz.FirstOrDefault(d => d.Job_No == task.Job_No);
                        if (taskXx == null)
                        {
                            SetJPSTips(task.Job_No + "未找到汇总");
                            return;
                        }


                        dzbq_hz dzbqhz = task;
                        dzbqhz.jkbs = 2;
                                cacheHz.jkbs = 2;

                                List<dzbq_mx> dzbqMx = new List<dzbq_mx>();

                                foreach (var bzmx in dzbqMxs)
                                {
                                    
                                   // ToList makes a separate list. Replacing an element of it
                                   // below does not change taskXx.dzbqMx, while changing fields of
                                   // its elements does.
                                   var mxs= taskXx.dzbqMx.Where(d => d.Job_No == bzmx.Job_No && d.jwh == bzmx.jwh).ToList();
                                    // An empty PickupName is defaulted before the row is used in
                                    // either branch below.
                                    if (string.IsNullOrWhiteSpace(bzmx.PickupName)){
                                        bzmx.PickupName = "未知";
                                    }
                                   
                                    if (mxs == null)
                                    {
                                        SetJPSTips(taskXx.Job_No + "无更新明细");
                                        continue;
                                    }

                                    // With exactly one cached match, the incoming row replaces it
                                    // in the list and is written as is. With several matches, each
                                    // cached row takes jkbs, time, basket and picker from the
                                    // incoming row, and sjshl is set to its own shl. For example,
                                    // two rows with shl 5 and 3 get sjshl 5 and 3. With no match,
                                    // nothing is added for this row.
                                    if (mxs.Count == 1)
                                    {
                                        mxs[0] = bzmx;
                                        mxs[0].jkbs = bzmx.jkbs;
                                    }
                                    else
                                    {
                                        mxs.ForEach(d => {
                                            d.jkbs = bzmx.jkbs;
                                            d.sjshl = d.shl;
                                            d.jhwctime = bzmx.jhwctime;
                                            d.lzh = bzmx.lzh;
                                            d.PickupName = bzmx.PickupName;
                                        });
                                    }

                                    dzbqMx.AddRange(mxs);
                                }

                                // Only when GetTaskType is 2 and LanZiType is 0 are the basket
                                // rows for this job copied from the server database to the task
                                // database. If none exist yet, the item goes to unReturnDataQueue
                                // and nothing is written for this summary.
                                if (GetTaskType == 2 && LanZiType == 0)
                                {
                                    //复核台扫描篮子
                                    var lzhs = sqlLemp.Queryable<JianHuoLanZiHao>().Where(d => d.Job_No == dzbqhz.Job_No&&d.bendian==GlobalSetting.bendian).ToList();
                                    if (lzhs == null || lzhs.Count == 0)
                                    {
                                        unReturnDataQueue.Enqueue(obj);
                                        SetJPSTips("未获取到后扫篮子的篮子信息");
                                        return;
                                    }
                                    var zzsk = lzhs.Select(d => new zzsk_wms_jhlzh()
                                    {
                                        lzh = d.lzh,
                                        createtime = d.createtime,
                                        fhtbh = d.fhtbh,
                                        Job_No = d.Job_No,
                                        zt = d.zt,
                                        zcwbh = d.zcwbh,
                                        is_qr = d.is_qr
                                    }).ToList();
                                    // This insert runs before the transaction below and is not
                                    // part of it.
                                    sqlTask.Insertable<zzsk_wms_jhlzh>(zzsk).ExecuteCommand();

                                }

                                foreach (var d in dzbqMx)
                                {
                                    if (string.IsNullOrWhiteSpace(d.PickupName)){
                                        d.PickupName = "无";
                                    }
                                }
                                // Both updates run inside one database transaction on the task
                                // connection, so the detail rows and the summary row are committed
                                // or rolled back together.
                                sqlTask.Ado.UseTran(() =>
                                {
                                    sqlTask.Updateable(dzbqMx).ExecuteCommand();
                                    sqlTask.Updateable(dzbqhz).ExecuteCommand();
                                });

                                // The cached summary is marked 9 in memory once the transaction
                                // call has returned.
                                taskXx.jkbs = 9;

                    }
                    else if(obj is JianHuoLanZiHao)
                    {
                        JianHuoLanZiHao lanzi = obj as JianHuoLanZiHao;
                        if (lanzi == null)
                        {

                            unReturnDataQueue.Enqueue(obj);
                            SetJPSTips("后扫篮子回写时发生异常：回写数据是空值");
                            return;
                        }
                        if (FrmMain.isShowMx == 1)
                        {
                            SetJPSTips("开始处理篮子Lzh:" + lanzi.lzh + "回写任务");
                        }
                        if (FrmMain.isShowMx == 1)SetJPSTips($"插入内容createtime={lanzi.createtime}fhtbh={lanzi.fhtbh}is_qr={lanzi.is_qr}Job_No={lanzi.Job_No}lzh={lanzi.lzh}zcwbh={lanzi.zcwbh}zt={lanzi.zt}");
                        try
                        {
                            // The basket row always goes to the server database. It is copied to
                            // the task database only when LanZiType is 1, which is the case the
                            // summary branch skips.
                            var dbClient = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                            dbClient.Insertable<JianHuoLanZiHao>(lanzi).ExecuteCommand();
                            if (LanZiType == 1)
                            {
                                var sqlTask = new SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                                zzsk_wms_jhlzh zzsk = new zzsk_wms_jhlzh()
                                {
                                    lzh = lanzi.lzh,
                                    createtime = lanzi.createtime,
                                    fhtbh = lanzi.fhtbh,
                                    Job_No = lanzi.Job_No,
                                    zt = lanzi.zt,
                                    zcwbh = lanzi.zcwbh,
                                    is_qr = lanzi.is_qr
                                };
                                sqlTask.Insertable<zzsk_wms_jhlzh>(zzsk).ExecuteCommand();
                            }
                        }
                       
                        catch (Exception ex)
                        {
                            // Failures in this branch are only logged. The item is not re-queued,
                            // unlike failures that reach the outer catch.
                            SetJPSTips("zzsk_wms_jhlzh数据回写时发生异常：" + ex.Message);
                        }

                    }
                    else
                    {
                        // An item of any other type is logged and dropped.
                        SetJPSTips("数据库回写：无法识别的Object");
                    }
                }
                catch (Exception ex)
                {
                    // A failed item is put on unReturnDataQueue, not back on backDataQueue, so
                    // this tick never picks it up again.
                    unReturnDataQueue.Enqueue(obj);
                    SetJPSTips("数据库数据回写时发生异常：" + ex.Message + ex.StackTrace);
                }
                finally
                {
                    Interlocked.Exchange(ref sqlReturnLock, 0);
                }
            });
        }
        /// <summary>
        /// 开始分货播种
        /// </summary>
        public void  StartDPS(string comIpTxt)
        {
            // Starts seeding. It loads the lamp rows for this site, fills the shared lookups,
            // restarts the general timers if tokenTotall was cancelled, issues a fresh tokenDPS,
            // opens the listener once, and starts the processing timer, the raster thread and the
            // device-specific listener chosen by GlobalSetting.cj.
            try
            {
                var sqlLemp = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                // Only lamps whose TaskType is 6 or 7 and whose bendian matches this site are
                // loaded.
                var dzks = sqlLemp.Queryable<LempContectTable>().Where(d => (d.TaskType == 6 || d.TaskType == 7) && d.bendian == GlobalSetting.bendian).ToList();
                dzks.ForEach(d =>
                {
                    lempList.Add(d);
                    string jwh = d.Jwh;
                    // For a repeated Jwh, FHTFenZu keeps the last row's group. The dictionaries
                    // below keep the first entry for a key, because of the ContainsKey checks.
                    FHTFenZu.AddOrUpdate(jwh, d.FenZu, (s, c) => d.FenZu);
                    if (!FHTLemp.ContainsKey(jwh))
                    {
                        FHTLemp.TryAdd(jwh, new LempContectData()
                        {
                            State = 0,
                            Color = d.Color,
                            FenZu = d.FenZu,
                            GatewayID = d.GatewayID,
                            Hang = d.Hang,
                            Id = d.Id,
                            Interval = d.Interval,
                            Jwh = d.Jwh,
                            LempType = d.LempType,
                            Lie = d.Lie,
                            NodeAddr = d.NodeAddr,
                            ThirdAddr = d.ThirdAddr,
                            XiangDao = d.XiangDao,
                            TaskType = d.TaskType
                        });
                    }

                    // Keys are "GatewayID_NodeAddr", as everywhere else.
                    if (!FHTLempList.ContainsKey(d.GatewayID.ToString() + "_" + d.NodeAddr))
                    {
                        FHTLempList.TryAdd(d.GatewayID.ToString() + "_" + d.NodeAddr, jwh);
                    }

                    if (!GateLemp.ContainsKey(d.GatewayID.ToString() + "_" + d.NodeAddr))
                    {
                        GateLemp.TryAdd(d.GatewayID.ToString() + "_" + d.NodeAddr, new LempContectData()
                        {
                            State = 0,
                            Color = d.Color,
                            FenZu = d.FenZu,
                            GatewayID = d.GatewayID,
                            Hang = d.Hang,
                            Id = d.Id,
                            Interval = d.Interval,
                            Jwh = d.Jwh,
                            LempType = d.LempType,
                            Lie = d.Lie,
                            NodeAddr = d.NodeAddr,
                            ThirdAddr = d.ThirdAddr,
                            XiangDao = d.XiangDao,
                            TaskType = d.TaskType
                        });

                    }
                    // Each lamp key gets an empty DataModel record once. An existing record is
                    // left as it is.
                    if (!LightDataRecord.GateLempData.ContainsKey(d.GatewayID.ToString() + "_" + d.NodeAddr))
                    {
                        LightDataRecord.GateLempData.TryAdd(d.GatewayID.ToString() + "_" + d.NodeAddr, new DataModel());
                    }

                });

                // Timers are created only when tokenTotall was cancelled, and even then only those
                // still null. All start at once and tick every 10, 100 and 5 ms.
                if (tokenTotall.IsCancellationRequested)
                {
                    ctsTotall = new CancellationTokenSource();
                    tokenTotall = ctsTotall.Token;
                    if (tiLiangDeng == null)
                        tiLiangDeng = new Timer(tiLiangDeng_Tick, null, 0, 10);

                    if (tiChuLiJieGuo == null)
                        tiChuLiJieGuo = new Timer(tiChuLiJieGuo_Tick, null, 0, 100);

                    if (tiReciveMsg == null)
                        tiReciveMsg = new Timer(tiReciveMsg_Tick, null, 0, 5);
                }

                // A new token is created on every call. tiChuLiFhAction and the raster loop then
                // see one that is not cancelled, even after an earlier stop.
                ctsDPS = new CancellationTokenSource();
                tokenDPS = ctsDPS.Token;
                // While the listener thread is alive, comIpTxt is ignored and no new socket is
                // bound.
                if (svrThread == null || !svrThread.IsAlive)
                {

                    ServerIP = comIpTxt;
                    // Persists ports, address and curtain use as FrmMain_Load reads them, before
                    // binding, so the file is written even if the bind below fails.
                    File.WriteAllText("SocketSetting", $"{ServerPort}_{ClientPort}_{ServerIP}_{UseLongRaster}");
                    // A malformed address makes IPAddress.Parse throw. The outer catch then logs
                    // it and none of the later steps run.
                    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(ServerIP), ServerPort);

                    serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    //将本地的监听的Socket与IPEndPoint对象绑定
                    try { serverSocket.Bind(ipEndPoint); } catch { serverSocket.Close(); throw; }
                    // A backlog of 0 leaves the queue length for pending connections to the
                    // system.
                    serverSocket.Listen(0);

                    //创建连接线程并启动

                    svrThread = new Thread(ListenClientConnect);
                    svrThread.Start();
                    SetDPSTips("服务监听已启动[" + ipEndPoint.ToString() + "]发送端口[" + ClientPort.ToString() + "]");
                }




                // tiChuLiFhAction starts at once and runs every 10 ms. It is created once and kept
                // across calls.
                if (tiChuLiFh == null)
                    tiChuLiFh = new Timer(tiChuLiFhAction, null, 0, 10);


                // The raster reader is started only when UseLongRaster is set and no reader thread
                // is running.
                if (UseLongRaster)
                    if (thChuLiLongRaster == null || !thChuLiLongRaster.IsAlive)
                    {
                        thChuLiLongRaster = new Thread(ChuLiLongRaster);
                        thChuLiLongRaster.Start();
                    }


               // At most one of these starts, depending on the configured GlobalSetting.cj value.
               if(GlobalSetting.cj== EBqCj.HzHaoFang)
                    pTL.Start();
                if (GlobalSetting.cj == EBqCj.SzRyb)
                    rYb.Start();
                if (GlobalSetting.cj == EBqCj.CALRILIN)
                    Calrilin.StartListen();


            }
            catch (Exception ex)
            {
                // Errors are only logged. Every step after the failing one is skipped: for
                // example, a failed Bind leaves the tiChuLiFh timer and the raster thread
                // unstarted.
                SetDPSTips("启动播种任务：" + ex.Message);
            }
        }


        /// <summary>
        /// Runs on its own thread and reads trigger frames from the raster server over TCP. Each
        /// triggered zone is mapped through GetBzw and LongRasterModelToFhts to a Jwh, which is
        /// sent with isLamp false.
        /// </summary>
        private void  ChuLiLongRaster()
        {
            try
            {
                IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(LongRasterServerIP), LongRasterServerPort);
                longRasterSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Connect blocks until it succeeds or throws. A failure reaches the outer catch
                // and the thread ends, with no retry here.
                longRasterSocket.Connect(ipEndPoint);
                if (longRasterSocket.Connected)
                {
                    SetDPSTips("光栅服务端链接成功");
                    // The token is checked only between reads. Receive blocks, so a stop takes
                    // effect after the next data arrives or the connection closes.
                    while (!tokenDPS.IsCancellationRequested)
                    {
                        try
                        {
                            if (longRasterSocket.Connected)
                            {
                                byte[] buffer = new byte[1024];
                                //3.接收
                                int count = longRasterSocket.Receive(buffer);
                                // Receive returning 0 means the peer closed, which ends the loop.
                                if (count == 0)
                                {
                                    SetDPSTips("光栅未获取到数据");
                                    break;
                                }
                                else
                                {
                                    List<string> rows = new List<string>();
                                    // Each read is cut into whole 13-byte frames and any leftover
                                    // bytes are ignored. For example, 30 bytes give 2 frames and 4
                                    // bytes are dropped.
                                    for (int i = 0; i < count / 13; i++)
                                    {

                                        string row = "";
                                        for (int j = 0; j < 13; j++)
                                        {
                                            // Each byte becomes two lowercase hex digits followed
                                            // by a space, so a frame is 39 characters long.
                                            row += string.Format("{0:x2}", buffer[i * 13 + j]) + " ";
                                        }
                                        // The frame is hex text with a trailing space; the
                                        // heartbeat frame is filtered out.
                                        if(row!= "aa 00 ff 00 00 00 00 00 00 00 00 00 55 ")
                                        rows.Add(row);
                                    }
                                    foreach (var item in rows)
                                    {
                                        if (FrmMain.isShowMx == 1)
                                        {
                                            SetDPSTips("光栅信号"+item);
                                        }
                                        //光栅从最里面（距离电脑最近得位置）,到最外面,每个区域代表不通的篮子
                                        var strs = item.Split(' ');
                                        //检查是否包含01，是01则代表触发
                                        var state = strs[6];
                                        // Splitting on spaces gives 14 parts, the last one empty.
                                        // Parts 5, 6 and 7 are the frame's sixth, seventh and
                                        // eighth bytes, read here as the state, the device number
                                        // and the point.
                                        if (state == "01")
                                        {
                                            //获取光栅设备号
                                            int gsh =Convert.ToInt32(strs[5], 16);
                                            //获取触发信号的点位
                                            var id =Convert.ToInt32(strs[7], 16);

                                            //计算该点位对应哪个位置
                                            int lzh = GetBzw(id);

                                            //通过设备号和盒子信息绑定，进行发送
                                            var fht = LongRasterModelToFhts.FirstOrDefault(d => d.Gsh == gsh && d.Lzh == lzh);
                                            if (fht == null)
                                            {
                                                SetDPSTips($"未找到光栅{gsh}的对应信息");
                                                continue;
                                            }
                                            // The send runs on this thread, so later frames wait
                                            // until the remote reply has been read.
                                            SendSocketClient(fht.Jwh, false);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Exits the loop on disconnect. Exceptions inside the loop are
                                // logged and it continues.
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            SetDPSTips("光栅信号处理异常：" + ex.Message);
                        }


                    }

                }
            }
            catch (Exception ex)
            {
                SetDPSTips("链接长光栅" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the Lzh of the first LongRasters entry whose inclusive Min..Max range holds gds,
        /// or 1 if none does. For example, with ranges 1..10 giving 1 and 11..20 giving 2, the
        /// value 15 gives 2 and 25 gives 1.
        /// </summary>
        private int GetBzw(int gds)
        {
            foreach (var item in LongRasters)
            {
                if (gds >= item.Min&&gds <= item.Max)
                {
                    return item.Lzh;
                }
            }
            return 1;
        }
        /// <summary>
        /// 处理lemp到分货台的逻辑
        /// </summary>
        private void tiChuLiFhAction(object obj)
        {
            // Timer callback that handles one lamp event from FhLzQueue per tick. It updates the
            // matching job state in DPSFactory and, when a whole group is done or the group is not
            // tracked there, notifies the client over TCP.
            if (tokenDPS.IsCancellationRequested)
                return;
            LempContectData lemp;
            // At most one event is taken per 10 ms tick.
            if (!FhLzQueue.TryDequeue(out lemp)) return;
            if (lemp == null) return;

            try
            {
                //获取灭灯对应的分货台标签地址
                //监控播种台，启动标签

                string fhtLzh = FHTLempList[lemp.GatewayID.ToString() + "_" + lemp.NodeAddr];
                // Both lookups use the indexer, so a lamp or Jwh missing from the StartDPS data
                // throws KeyNotFoundException, which the catch logs.
                string fenzu = FHTFenZu[fhtLzh];
                if (OnlyOne.Intence.DPSFactory.ContainsKey(fenzu))
                {
                    // Once a group is marked finished, further events for it are logged and
                    // ignored.
                    if (OnlyOne.Intence.DPSFactory[fenzu].State)
                    {
                        SetDPSTips($"当前任务已经完成，复核台播种位" + fhtLzh + ",分组" + fenzu);
                        return;

                    }
                    // State 1: the position must belong to a job in this group.
                    if (lemp.State == 1)
                   {
                        var jobState = OnlyOne.Intence.DPSFactory[fenzu].Jobs.FirstOrDefault(d => d.FhtAddr == fhtLzh);
                        if (jobState == null)
                   {
                            // A position with no job in the group gets a light command whose
                            // CaseUnit is "ERR" and Ldbs is "P", and processing stops.
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = lemp.GatewayID,
                                NodeAddr = int.Parse(lemp.NodeAddr),
                                CaseUnit = "ERR",
                                PieceUnit = 0,
                                Ldbs = "P",
                                Interval = 2,
                                DwSign = null,
                                DdxsqStr = "",
                                ThirdAddr = lemp.ThirdAddr,
                                Information = $"丢错位置，进行异常提醒，显示ERR并闪烁，{lemp.FenZu}=G:{lemp.GatewayID}N:{lemp.NodeAddr}"
                            });
                            return;
                        }
                        // Only a job in state 1 moves to 2 and gets an "N" command with Interval
                        // -3 on the same lamp. Jobs in any other state are left as they are.
                        if (jobState.State == 1)
                    {
                        jobState.State = 2;
                        LiangDengDataQueue.Enqueue(new LempLiangData()
                        {
                            GatewayID = lemp.GatewayID,
                            NodeAddr = int.Parse(lemp.NodeAddr),
                            CaseUnit = "",
                            PieceUnit = 0,
                            Ldbs = "N",
                            Interval = -3,
                            DwSign = null,
                            DdxsqStr = "",
                            ThirdAddr = lemp.ThirdAddr,
                            Information = $"熄灭复核台标签{lemp.FenZu}=G:{lemp.GatewayID}N:{lemp.NodeAddr}"
                        });
                    }

                    }
                    else if(lemp.State==0)
                    {
                        var jobState = OnlyOne.Intence.DPSFactory[fenzu].Jobs.FirstOrDefault(d => d.FhtAddr == fhtLzh);
                        if (jobState == null)
                        {
                            SetDPSTips("当前任务未找到该播种位的任务，复核台播种位" + fhtLzh + ",分组" + fenzu);
                            return;
                        }
                        // State 0 marks the job done without queuing any light command. Other
                        // State values change no job.
                        jobState.State = 2;

                    }
                    //判断该分组任务所有完成
                    if (OnlyOne.Intence.DPSFactory[fenzu].Jobs.All(d => d.State == 2))
                    {
                        // The group is marked finished before the send, so later events stop at
                        // the check above. All returns true for an empty Jobs list, so such a
                        // group finishes on its first event.
                        OnlyOne.Intence.DPSFactory[fenzu].State = true;
                        // The send runs on a pool thread, so the network round trip does not hold
                        // up this timer.
                        Task.Factory.StartNew(() => { SendSocketClient(fhtLzh, lemp.State==0); });
                    }

                }
                else
                {

                    // Groups that DPSFactory does not track send a notification for every event.
                    Task.Factory.StartNew(() => { SendSocketClient(fhtLzh, lemp.State == 0); });
                }
            }
            catch (Exception ex)
            {
                // lemp is non-null here, because null items return before the try.
                SetDPSTips($"处理灭灯数据异常:{ex.Message},GatewayID={lemp.GatewayID},NodeAddr={lemp.NodeAddr},State={(lemp.State == 0 ? "标签" : "光栅")}");
            }

        }

        /// <summary>
        /// 发射数据给分货台
        /// </summary>
        private void SendSocketClient(string rData,bool isLamp)
        {
            // Sends "rData$isLamp" to the address IPTable gives for rData, on ClientPort, and
            // reads one reply. The bool is written as True or False, so "A01$True" is 8 UTF-16
            // characters, or 16 bytes.
            IPAddress ip = null;
            Socket client = null;
            try
            {
                // The first entry whose key equals rData wins. With no entry, the call logs and
                // returns without connecting.
                foreach (var item in IPTable)
                {

                    if (item.Key == rData)
                    {
                        ip = item.Value;
                        break;
                    }
                }
                if (ip == null)
                {
                    SetDPSTips("发送信息给客户端：" + rData + "未获取到传输地址");
                    return;
                }


                IPEndPoint ipEndPoint = new IPEndPoint(ip, ClientPort);
                // A new connection is opened for each message. No timeout is set here, so Connect
                // and Receive can block the calling thread.
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

             
                if (FrmMain.isShowMx == 1)
                    SetDPSTips("发送【" + ipEndPoint.Address.ToString() + "】按键:【" + $"{rData}${isLamp}" + "】");


                client.Connect(ipEndPoint);
                if (client.Connected)
                {
                    //send 数据
                    byte[] sends = Encoding.Unicode.GetBytes($"{rData}${isLamp}");

                    if (client != null)
                    {
                        client.Send(sends);       //发送数据
                    }
                    byte[] recevice = new byte[1024];
                    // Receive blocks until the client replies. At most 1024 bytes, or 512 UTF-16
                    // characters, are read.
                    client.Receive(recevice);
                    string strRevice = Encoding.Unicode.GetString(recevice);
                    // The unused tail of the zero-filled buffer decodes to NUL characters, which
                    // are removed here.
                    strRevice = strRevice.Replace("\0", "");

                    if (FrmMain.isShowMx == 1)
                        SetDPSTips("接收【" + client.RemoteEndPoint.ToString() + "】回复:【" + strRevice + "】");
                    client.Close();
                }
            }
            catch (SocketException ex)
            {
                // ip is set by this point, because a missing address returns before any socket
                // call.
                SetDPSTips("发送信息给客户端："+ex.Message +$" IP:{ip.ToString()}");
            }
            catch (Exception ex)
            {
                SetDPSTips("发送信息给客户端：" + ex.Message);
            }
            finally
            {
                // Closing here also covers sockets left open when Connect, Send or Receive throws.
                client?.Close();
            }
        }
    }
}
