/*
 * Runs a light-guided picking service. StartJPS loads the site's groups and tag mappings from SQL
 * Server into shared in-memory indexes, starts the tag driver chosen by GlobalSetting.cj, and
 * creates periodic timers that pull tasks, hand them to groups and drive the lights. StopJPS halts
 * and nulls those timers, clears the task queues and resets every tag's State to 0. A timer is
 * only created while its field is null, so a later StartJPS can build it again. RestartJPS resends
 * or closes one group's current task, at most once every three seconds per group. Operator
 * messages go to QueTips.Tips, typed 0, 1 or 2 by the three Set...Tips methods.
 */
using CalvaRia.Del;
using CalvaRia.Model;
using DataBaseConnectionString;
using Newtonsoft.Json;
using Ptl.Device;
using RYB_PTL_API;
using SocketServer;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FZHC = CalvaRia.Model.BiaoQianHcHz;
using MX = CalvaRia.Model.BiaoQianHcMx;
using MXSHOW = CalvaRia.Model.JobShow;
using RFIDBD = CalvaRia.Model.RfidBindHumanTable;
using TSKSTATE = CalvaRia.Model.EFzTState;

namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {
        public int RwcsKjfs;

        public Socket longRasterSocket;

        /// <summary>
        /// Keyed by string, each entry holding a bag of light commands. StartJPS swaps in a fresh
        /// empty dictionary when Last_FM is 1 on the ShangShang device.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentBag<LempLiangData>> LastFmAddr = new ConcurrentDictionary<string, ConcurrentBag<LempLiangData>>();

        /// <summary>
        /// Each timer below is created in StartJPS only while its field is null, and StopJPS stops
        /// it and sets the field back to null. Calling StartJPS twice therefore never stacks a
        /// second timer on the same callback.
        /// </summary>
        private System.Threading.Timer tiGetTaskFromSql;

        private System.Threading.Timer tiCheckTaskNoUpdate;

        private System.Threading.Timer tiLiangDeng;

        private System.Threading.Timer tiReciveMsg;

        private System.Threading.Timer tiTaskQueue;

        private System.Threading.Timer tiLempLight;

        private System.Threading.Timer tiChuLiJieGuo;

        private System.Threading.Timer tiChuLiLanZi;

        private System.Threading.Timer tiChuLiData;

        private System.Threading.Timer tiChuLiFh;

        private System.Threading.Thread thChuLiLongRaster;

        private Thread svrThread;

        private Socket serverSocket;

        public List<LongRasterModel> LongRasters { get; set; }

        public List<LongRasterModelToFht> LongRasterModelToFhts { get; set; }

        public int FhtNum { get; set; }

        /// <summary>
        /// Null returns false. An empty string also fails, because the pattern needs at least one
        /// digit, and "12a" fails on the letter. A true result does not promise that int.Parse will
        /// succeed: .NET's \d also matches non-ASCII Unicode digits, and a long run of digits
        /// overflows int.
        /// </summary>
        public bool IsNumeric(string str)
        {
            if (str == null)
            {
                return false;
            }

            // The pattern matches one or more digits and nothing else.
            return Regex.IsMatch(str, "^\\d+$");
        }

        /// <summary>
        /// The message becomes two lines, each starting with "--": a timestamp to the millisecond,
        /// then the text, then a blank line. It is queued with Type 0, so whatever reads
        /// QueTips.Tips can route it as a JPS tip.
        /// </summary>
        public void SetJPSTips(string str)
        {
            string msg = "--" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\r\n--" + str + "\r\n\r\n";
            QueTips.Tips.Enqueue(new QueueModel
            {
                Type = 0,
                Msg = msg
            });
        }

        /// <summary>
        /// Same framing as SetJPSTips, but queued with Type 1.
        /// </summary>
        public void SetDPSTips(string str)
        {
            string msg = "--" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\r\n--" + str + "\r\n\r\n";
            QueTips.Tips.Enqueue(new QueueModel
            {
                Type = 1,
                Msg = msg
            });
        }

        /// <summary>
        /// Same framing again, queued with Type 2 for errors.
        /// </summary>
        public void SetErrTips(string str)
        {
            string msg = "--" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\r\n--" + str + "\r\n\r\n";
            QueTips.Tips.Enqueue(new QueueModel
            {
                Type = 2,
                Msg = msg
            });
        }

        /// <summary>
        /// Lamp types 0, 4, 5, 6, 8, 10 and 12 count as pick lamps. Any other value, negative ones
        /// included, returns false.
        /// </summary>
        private bool IsPickLemp(int lempType)
        {
            switch (lempType)
            {
                case 0:
                case 4:
                case 5:
                case 6:
                case 8:
                case 10:
                case 12:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only lamp types 3, 7 and 9 count. Everything else returns false.
        /// </summary>
        private bool IsLangDeng(int lempType)
        {
            switch (lempType)
            {
                case 3:
                case 7:
                case 9:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// TaskType codes map one to one: 1 pick, 2 lane light, 3 order display, 4 swipe, 5 lock
        /// task, 6 Fht. The mapping query in StartJPS filters out 6 and 7, so no row loaded there
        /// is an Fht row.
        /// </summary>
        private bool IsPickType(int taskType)
        {
            return taskType == 1;
        }

        private bool IsLangDengType(int taskType)
        {
            return taskType == 2;
        }

        private bool IsOrderShowType(int taskType)
        {
            return taskType == 3;
        }

        private bool IsSwipeType(int taskType)
        {
            return taskType == 4;
        }

        private bool IsLockTaskType(int taskType)
        {
            return taskType == 5;
        }

        private bool IsFhtType(int taskType)
        {
            return taskType == 6;
        }

        /// <summary>
        /// The work runs on a thread-pool task, so the caller returns at once. An exception inside
        /// it becomes a JPS tip and is not rethrown to the caller.
        /// </summary>
        public void StartJPS()
        {
            Task.Factory.StartNew(delegate
            {
                try
                {
                    SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                    // Only this site's groups (bendian) are read, ordered by XuHao. With none, a
                    // tip is shown and nothing else starts.
                    List<LempFenZuTable> fenzuList = db.Queryable<LempFenZuTable>().Where((LempFenZuTable d) => d.bendian == GlobalSetting.bendian)
                        .OrderBy((LempFenZuTable d) => d.XuHao, OrderByType.Asc)
                        .ToList();
                    if (fenzuList == null || fenzuList.Count == 0)
                    {
                        SetJPSTips("未获取到分组信息,请先维护分组");
                    }
                    else
                    {
                        fenzuList.ForEach(delegate (LempFenZuTable d)
                        {
                            fenzuConCurrent.Add(d);
                        });
                        // Mapping rows of TaskType 6 and 7 are left out. With no rows left, the
                        // service stops here with a tip and no timers are created.
                        List<LempContectTable> lempsInWarehouse = db.Queryable<LempContectTable>()
                            .Where((LempContectTable d) => d.TaskType != 6 && d.TaskType != 7 && d.bendian == GlobalSetting.bendian).ToList();
                        if (lempsInWarehouse == null || lempsInWarehouse.Count == 0)
                        {
                            SetJPSTips("未获取到标签映射信息,请先维护标签映射");
                        }
                        else
                        {
                            // Each mapping row is sorted into the lookup indexes by its TaskType.
                            // Within each index, duplicates are detected by the pair GatewayID
                            // plus NodeAddr.
                            lempsInWarehouse.ForEach(delegate (LempContectTable d)
                            {
                                lempList.Add(d);
                                // Pick rows are grouped per FenZu. Rows with IsBj are also put in
                                // fenzuBjLemp, which RestartJPS lights when FhtShowBs is 3; with
                                // FhtShowBs 1 it uses fenzuLemp instead.
                                if (IsPickType(d.TaskType))
                                {
                                    if (!fenzuLemp.ContainsKey(d.FenZu))
                                    {
                                        fenzuLemp.TryAdd(d.FenZu, new ConcurrentBag<LempContectTable>());
                                    }
                                    if (!fenzuLemp[d.FenZu].Any((LempContectTable s) => d.GatewayID == s.GatewayID && d.NodeAddr == s.NodeAddr))
                                    {
                                        fenzuLemp[d.FenZu].Add(d);
                                    }
                                    if (d.IsBj)
                                    {
                                        if (!fenzuBjLemp.ContainsKey(d.FenZu))
                                        {
                                            fenzuBjLemp.TryAdd(d.FenZu, new ConcurrentBag<LempContectTable>());
                                        }
                                        if (!fenzuBjLemp[d.FenZu].Any((LempContectTable s) => d.GatewayID == s.GatewayID && d.NodeAddr == s.NodeAddr))
                                        {
                                            fenzuBjLemp[d.FenZu].Add(d);
                                        }
                                    }
                                }
                                // Any order-display row sets hasOrderShine. RestartJPS then uses
                                // FenOrderShine to blank those displays and stop their buzzers.
                                if (IsOrderShowType(d.TaskType))
                                {
                                    hasOrderShine = true;
                                    if (FenOrderShine.ContainsKey(d.FenZu))
                                    {
                                        if (!FenOrderShine[d.FenZu].Any((LempContectTable x) => x.GatewayID == d.GatewayID && x.NodeAddr == d.NodeAddr))
                                        {
                                            FenOrderShine[d.FenZu].Add(d);
                                        }
                                    }
                                    else
                                    {
                                        FenOrderShine.TryAdd(d.FenZu, new ConcurrentBag<LempContectTable> { d });
                                    }
                                }
                                // Lane-light rows are keyed by group, "X" and lane. For example,
                                // group "A" with lane 3 gives "AX3". hasLangDeng is derived
                                // afterwards from whether this dictionary holds anything.
                                if (IsLangDengType(d.TaskType))
                                {
                                    if (XiangDaoList.ContainsKey(d.FenZu + "X" + d.XiangDao))
                                    {
                                        if (!XiangDaoList[d.FenZu + "X" + d.XiangDao].Any((LempContectTable x) => x.GatewayID == d.GatewayID && x.NodeAddr == d.NodeAddr))
                                        {
                                            XiangDaoList[d.FenZu + "X" + d.XiangDao].Add(d);
                                        }
                                    }
                                    else
                                    {
                                        XiangDaoList.TryAdd(d.FenZu + "X" + d.XiangDao, new ConcurrentBag<LempContectTable> { d });
                                    }
                                }

                                // A lock-task row without RFID gets a tip. The return leaves only
                                // this row's delegate, so the row never reaches GateLemp or
                                // GateLempData, and the loop goes on with the next row.
                                if (IsLockTaskType(d.TaskType))
                                {
                                    if (!d.IsRfid)
                                    {
                                        SetJPSTips($"锁定任务标签，必须包含RFID功能，标签{d.GatewayID}-{d.NodeAddr}不包含RFID");
                                        return;
                                    }
                                    // Uses the same group + "X" + lane key as XiangDaoList.
                                    if (LockTaskList.ContainsKey(d.FenZu+"X"+d.XiangDao))
                                    {
                                        //判断本次遍历的标签是否在队列中，不在就添加
                                        if (LockTaskList[d.FenZu+"X"+d.XiangDao].All(x => x.GatewayID != d.GatewayID || x.NodeAddr != d.NodeAddr))
                                        {
                                            LockTaskList[d.FenZu+"X"+d.XiangDao].Add(d);
                                        }
                                    }
                                    else
                                    {
                                        LockTaskList.TryAdd(d.FenZu+"X"+d.XiangDao,new ConcurrentBag<LempContectTable>{ d });
                                    }
                                }
                                // The tag key is "GatewayID_NodeAddr", the separator keeping
                                // gateway 1 node 23 apart from gateway 12 node 3. The first
                                // mapping row for a given key is the one kept in
                                // GateLemp.
                                if (!GateLemp.ContainsKey(d.GatewayID + "_" + d.NodeAddr))
                                {
                                    // Every tag starts with State 0, the same value StopJPS resets
                                    // it to.
                                    GateLemp.TryAdd(d.GatewayID + "_" + d.NodeAddr, new LempContectData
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
                                // Each tag key also gets an empty DataModel record, added only
                                // once.
                                if (!LightDataRecord.GateLempData.ContainsKey(d.GatewayID + "_" + d.NodeAddr))
                                {
                                    LightDataRecord.GateLempData.TryAdd(d.GatewayID + "_" + d.NodeAddr, new DataModel());
                                }
                            });
                            // These flags are computed after the whole loop, so they reflect every
                            // loaded row.
                            hasLangDeng = !XiangDaoList.IsEmpty;
                            hasLockTask = !LockTaskList.IsEmpty;
                            // One task queue per group. TryAdd keeps an existing queue for the
                            // same group. tiTaskQueue_Tick indexes taskFactory[fenzu] for every
                            // group, so these queues must exist before that timer is created
                            // further down.
                            foreach (LempFenZuTable item in fenzuConCurrent)
                            {
                                taskFactory.TryAdd(item.FenZu, new ConcurrentQueue<FenZuTask>());
                            }
                            // Pickers are loaded only if some tag has RFID. If none are found, the
                            // return ends the start here: no driver is started and no timer is
                            // created, even though the indexes are already filled.
                            if (lempsInWarehouse.Any((LempContectTable d) => d.IsRfid))
                            {
                                List<RfidBindHumanTable> pickers = db.Queryable<RfidBindHumanTable>().Where((RfidBindHumanTable d) => d.bendian == GlobalSetting.bendian)
                                    .ToList();
                                if (pickers == null || pickers.Count == 0)
                                {
                                    SetJPSTips("未获取到拣货员信息,请先维护拣货员");
                                    return;
                                }
                                foreach (RfidBindHumanTable picker in pickers)
                                {
                                    // TryAdd keeps the first name when two rows share a UID.
                                    DzyNameList.TryAdd(picker.UID, picker.DzyName);
                                }
                            }
                            // ShangShang device setup. int.Parse on a non-numeric NodeAddr throws,
                            // and the outer catch then aborts the whole start.
                            if (GlobalSetting.cj == EBqCj.ShangShang)
                            {
                                // Tags of LempType 10 get LoadPage once per distinct gateway/node
                                // pair, even if they are mapped more than once.
                                var wgList = (from d in lempsInWarehouse
                                              where d.LempType == 10
                                              select new { d.GatewayID, d.NodeAddr }).Distinct().ToList();
                                foreach (var pageTag in wgList)
                                {
                                    LED.LoadPage(pageTag.GatewayID, int.Parse(pageTag.NodeAddr));
                                }
                                // RFID is switched on once per distinct RFID tag.
                                var rfidList = (from d in lempsInWarehouse
                                                where d.IsRfid
                                                select new { d.GatewayID, d.NodeAddr }).Distinct().ToList();
                                foreach (var rfidTag in rfidList)
                                {
                                    LED.AB_TAG_RFID(rfidTag.GatewayID, int.Parse(rfidTag.NodeAddr), 1);
                                }
                                if (Last_FM == 1)
                                {
                                    LastFmAddr = new ConcurrentDictionary<string, ConcurrentBag<LempLiangData>>();
                                }
                                // With Jyzcj, lamp types 0, 4, 5 and 6 get AB_TAG_mode. This list
                                // is not deduplicated, so a tag mapped twice gets the call twice.
                                if (Jyzcj)
                                {
                                    foreach (LempContectTable lemp in lempsInWarehouse)
                                    {
                                        if (lemp.LempType == 0 || lemp.LempType == 4 || lemp.LempType == 5 || lemp.LempType == 6)
                                        {
                                            LED.AB_TAG_mode(lemp.GatewayID, int.Parse(lemp.NodeAddr));
                                        }
                                    }
                                }
                            }
                            if (GlobalSetting.cj == EBqCj.HzHaoFang)
                            {
                                pTL.Start();
                            }
                            if (GlobalSetting.cj == EBqCj.SzRyb)
                            {
                                rYb.Start();
                            }
                            if (GlobalSetting.cj == EBqCj.CALRILIN)
                            {
                                Calrilin.StartListen();
                            }

                            // Each timer's first tick fires at once. This one then repeats every
                            // taskInterval seconds; for example, 5 gives 5000 ms.
                            if (tiGetTaskFromSql == null)
                            {
                                tiGetTaskFromSql = new System.Threading.Timer(tiGetTaskFromSql_Tick, null, 0, taskInterval * 1000);
                            }
                            if (tiCheckTaskNoUpdate == null)
                            {
                                tiCheckTaskNoUpdate = new System.Threading.Timer(tiCheckTaskNoUpdate_Tick, null, 0, 5000);
                            }
                            // GetTaskType 1 skips the queue-to-group assignment timer, and
                            // GetTaskType 0 skips tiChuLiLanZi. Any other value creates both.
                            if (tiTaskQueue == null && GetTaskType != 1)
                            {
                                tiTaskQueue = new System.Threading.Timer(tiTaskQueue_Tick, null, 0, 100);
                            }
                            if (tiLempLight == null)
                            {
                                tiLempLight = new System.Threading.Timer(tiLempLight_Tick, null, 0, 100);
                            }
                            if (tiChuLiLanZi == null && GetTaskType != 0)
                            {
                                tiChuLiLanZi = new System.Threading.Timer(tiChuLiLanZi_Tick, null, 0, 100);
                            }
                            if (tiChuLiData == null)
                            {
                                tiChuLiData = new System.Threading.Timer(tiChuLiData_Tick, null, 0, 100);
                            }
                            // The fast timers are only created when tokenTotall is already
                            // cancelled, and a fresh token source then replaces it.
                            // System.Threading.Timer fires each tick on the thread pool without
                            // waiting for the previous one, so at 10 ms and 5 ms the callbacks can
                            // overlap.
                            if (tokenTotall.IsCancellationRequested)
                            {
                                ctsTotall = new CancellationTokenSource();
                                tokenTotall = ctsTotall.Token;
                                if (tiLiangDeng == null)
                                {
                                    tiLiangDeng = new System.Threading.Timer(tiLiangDeng_Tick, null, 0, 10);
                                }
                                if (tiChuLiJieGuo == null)
                                {
                                    tiChuLiJieGuo = new System.Threading.Timer(tiChuLiJieGuo_Tick, null, 0, 100);
                                }
                                if (tiReciveMsg == null)
                                {
                                    tiReciveMsg = new System.Threading.Timer(tiReciveMsg_Tick, null, 0, 5);
                                }
                            }
                            // Only the FenveDex driver needs its event mode set, and that happens
                            // after the timers exist.
                            if (GlobalSetting.cj == EBqCj.FenveDex)
                            {
                                hsLed.setEventWay();
                            }
                            SetJPSTips("服务已启动");

                        }
                    }
                }
                catch (Exception ex)
                {
                    // The stack trace is appended so the tip pinpoints where the start failed.
                    SetJPSTips("开始执行任务发生异常：" + ex.Message + ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Change(-1, -1) sets both due time and period to Timeout.Infinite, stopping further
        /// ticks. A callback already running still finishes. Nulling each field lets StartJPS
        /// create the timer again.
        /// </summary>
        public void StopJPS()
        {
            ctsJPS.Cancel();
            if (tiChuLiData != null)
            {
                tiChuLiData.Change(-1, -1);
                tiChuLiData = null;
            }
            if (tiChuLiLanZi != null)
            {
                tiChuLiLanZi.Change(-1, -1);
                tiChuLiLanZi = null;
            }
            if (tiGetTaskFromSql != null)
            {
                tiGetTaskFromSql.Change(-1, -1);
                tiGetTaskFromSql = null;
            }
            if (tiCheckTaskNoUpdate != null)
            {
                tiCheckTaskNoUpdate.Change(-1, -1);
                tiCheckTaskNoUpdate = null;
            }
            if (tiLempLight != null)
            {
                tiLempLight.Change(-1, -1);
                tiLempLight = null;
            }
            if (tiTaskQueue != null)
            {
                tiTaskQueue.Change(-1, -1);
                tiTaskQueue = null;
            }
            // The fast timers and the vendor drivers are stopped only when tokenDPS is cancelled.
            // Otherwise they keep running after this stop.
            if (tokenDPS.IsCancellationRequested)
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

            // The current task of every group, the pending queues and taskHz are all dropped. A
            // later StartJPS rebuilds the per-group queues.
            OnlyOne.Intence.JPSFactory.Clear();

            taskFactory.Clear();
            taskHz.Clear();
            // Every known tag goes back to State 0, matching how StartJPS created it.
            foreach (KeyValuePair<string, LempContectData> keyValuePair in GateLemp)
            {
                keyValuePair.Value.State = 0;
            }

            SetJPSTips("服务已停止");
        }

        /// <summary>
        /// Does nothing when the service is not running. Otherwise it fires a pull at once and
        /// reapplies the period, so a changed taskInterval takes effect without restarting.
        /// </summary>
        public void SetTiFromSQL()
        {
            if (tiGetTaskFromSql != null)
                tiGetTaskFromSql.Change(0, taskInterval * 1000);
        }

        public void ClearGateway()
        {
            if (GlobalSetting.cj == EBqCj.ShangShang)
            {
                // The driver's clear runs only if some gateway reports state 7. With other devices
                // the FenveDex driver is stopped instead.
                if (GatewayState.Values.Any((int d) => d == 7))
                {
                    // The gateway queue is cleared first, then the tags on GatewayIDs, and then
                    // the driver connection is closed.
                    LED.ClearGWQuene();
                    LED.Tag_Clear(GatewayIDs);
                    LED.Dap_Close();
                }
            }
            else
            {
                hsLed.Stop();
            }
        }

        /// <summary>
        /// Throttled per group. If calls come at 0 s, 2 s and 4 s, the first runs, the second is
        /// ignored because only 2 s passed, and the third runs and stamps 4 s. A call that is
        /// ignored does not move the stamp.
        /// </summary>
        public void RestartJPS(string fenzu)
        {
            try
            {
                bool rJPS = false;
                if (FzRestartTime.ContainsKey(fenzu))
                {
                    if ((DateTime.Now - FzRestartTime[fenzu]).TotalSeconds > 3.0)
                    {
                        rJPS = true;
                        FzRestartTime[fenzu] = DateTime.Now;
                    }
                }
                else
                {
                    FzRestartTime.Add(fenzu, DateTime.Now);
                    rJPS = true;
                }
                if (!rJPS)
                {
                    return;
                }
                // The indexer throws if the group has no current task. The catch turns that into a
                // tip.
                FenZuTask fZTask = OnlyOne.Intence.JPSFactory[fenzu];
                bool allPicked = true;
                // Each detail whose State is still false gets a command that turns its lit tag
                // off, using Ldbs "M" and Interval -3. Any one open detail also makes allPicked
                // false.
                foreach (JobMx item in from d in fZTask.Details
                                       where !((MXSHOW)d).State
                                       select d)
                {
                    allPicked = false;
                    LiangDengDataQueue.Enqueue(new LempLiangData
                    {
                        GatewayID = item.Lemp.GatewayID,
                        NodeAddr = int.Parse(item.Lemp.NodeAddr),
                        CaseUnit = "",
                        PieceUnit = 0,
                        Ldbs = "M",
                        Interval = -3,
                        DdxsqStr = ((MX)item).jwh,
                        ThirdAddr = item.Lemp.ThirdAddr,
                        ID = ((MX)item).ID,
                        DwSign = ((MX)item).dw,
                        Information = $"任务重送,先灭掉已经亮灯的标签:{fenzu}=G:{item.Lemp.GatewayID}N:{item.Lemp.NodeAddr}"
                    });
                    // The tag's waiting queue is drained until TryDequeue yields null, so lights
                    // queued for the old run are not shown after the resend.
                    LempLiangData result = null;
                    if (DengWaitingDataQueue.ContainsKey(item.Lemp.GatewayID + "_" + item.Lemp.NodeAddr))
                    {
                        do
                        {
                            DengWaitingDataQueue[item.Lemp.GatewayID + "_" + item.Lemp.NodeAddr].TryDequeue(out result);
                        }
                        while (result != null);
                    }
                }
                // allPicked stays true only when every detail already has State true. In that case the
                // lights are cleared and the state becomes ToShowFht, instead of resending the
                // unfinished lines.
                if (allPicked)
                {
                    // Each order display gets two commands in order: the display off, then the
                    // buzzer state set to 0.
                    if (hasOrderShine)
                    {
                        if (FenOrderShine.ContainsKey(fenzu))
                        {
                            foreach (LempContectTable orderLemp in FenOrderShine[fenzu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData
                                {
                                    GatewayID = orderLemp.GatewayID,
                                    NodeAddr = int.Parse(orderLemp.NodeAddr),
                                    IsFmq = false,
                                    PieceUnit = 0,
                                    Ldbs = "M",
                                    Interval = -3,
                                    DdxsqStr = "",
                                    DwSign = null,
                                    ThirdAddr = orderLemp.ThirdAddr,
                                    Information = $"重启任务，订单显示器显示灭灯{fenzu}=G:{orderLemp.GatewayID}N:{orderLemp.NodeAddr}",
                                });
                                LiangDengDataQueue.Enqueue(new LempLiangData
                                {
                                    GatewayID = orderLemp.GatewayID,
                                    NodeAddr = int.Parse(orderLemp.NodeAddr),
                                    IsFmq = true,
                                    FmqState = 0,
                                    Ldbs = "M",
                                    Interval = -3,
                                    ThirdAddr = orderLemp.ThirdAddr,
                                    DdxsqStr = "",
                                    DwSign = null,
                                    Information = $"重启任务，蜂鸣器停掉{fenzu}=G:{orderLemp.GatewayID}N:{orderLemp.NodeAddr}"
                                });
                            }
                        }
                    }
                    // With FhtShowBs 1, every pick tag of the group shows fhtbh split at '-'. For
                    // example, "B-12" gives CaseUnit "B" and PieceUnit 12. A value without a
                    // second part throws and ends in the catch.
                    if (FhtShowBs == 1)
                    {
                        if (!fenzuLemp.ContainsKey(fenzu))
                        {
                            SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：分组内部标签列表中不包含分组" + fenzu);
                        }
                        foreach (LempContectTable lemp in fenzuLemp[fenzu])
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData
                            {
                                GatewayID = lemp.GatewayID,
                                NodeAddr = int.Parse(lemp.NodeAddr),
                                CaseUnit = ((FZHC)fZTask).fhtbh.Split('-')[0],
                                PieceUnit = int.Parse(((FZHC)fZTask).fhtbh.Split('-')[1]),
                                Ldbs = "M",
                                Interval = -3,
                                DdxsqStr = "",
                                DwSign = null,
                                ThirdAddr = lemp.ThirdAddr,
                                Information = $"重启任务，区域内全部电子标签灭掉{fenzu}=G:{lemp.GatewayID}N:{lemp.NodeAddr}",
                            });
                        }
                    }
                    // With FhtShowBs 3, only the IsBj tags of the group are used, with the same
                    // fhtbh split.
                    if (FhtShowBs == 3)
                    {
                        if (!fenzuBjLemp.ContainsKey(fenzu))
                        {
                            SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：分组内部标签列表中不包含分组" + fenzu);
                        }
                        foreach (LempContectTable bjLemp in fenzuBjLemp[fenzu])
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData
                            {
                                GatewayID = bjLemp.GatewayID,
                                NodeAddr = int.Parse(bjLemp.NodeAddr),
                                CaseUnit = ((FZHC)fZTask).fhtbh.Split('-')[0],
                                PieceUnit = int.Parse(((FZHC)fZTask).fhtbh.Split('-')[1]),
                                Ldbs = "M",
                                Interval = -3,
                                DdxsqStr = "",
                                DwSign = null,
                                ThirdAddr = bjLemp.ThirdAddr,
                                Information = $"重启任务，区域内标记的电子标签灭掉{fenzu}=G:{bjLemp.GatewayID}N:{bjLemp.NodeAddr}",
                            });
                        }
                    }
                    // Once every detail is picked, the resend only shows the Fht state instead of
                    // lighting lines again.
                    OnlyOne.Intence.JPSFactory[fenzu].TaskState = TSKSTATE.ToShowFht;
                }
                else
                {
                    SetJPSTips("进行亮灯任务重送，开始更改任务状态……");
                    // MxCount is recounted over details whose jkbs is not 2, and only those are
                    // reset to unpicked. For example, 5 details with two at jkbs 2 gives MxCount
                    // 3, and the other two keep their State.
                    OnlyOne.Intence.JPSFactory[fenzu].MxCount = (from d in OnlyOne.Intence.JPSFactory[fenzu].Details
                                                                 where ((MX)d).jkbs != 2
                                                                 select d).Count();
                    (from d in OnlyOne.Intence.JPSFactory[fenzu].Details
                         where ((MX)d).jkbs != 2
                         select d).ToList().ForEach(delegate (JobMx d)
                     {
                         ((MXSHOW)d).State = false;
                     });
                    // Setting the state back to NeedSendToWork lets the lighting side treat the reset
                    // details as a fresh task.
                    OnlyOne.Intence.JPSFactory[fenzu].TaskState = TSKSTATE.NeedSendToWork;
                }
                // Reported after either branch, but not when an exception is caught.
                SetJPSTips("任务重送完成");
            }
            catch (Exception ex)
            {
                SetJPSTips("任务重送发生异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Every 5 s at most one pending item moves from unReturnDataQueue to backDataQueue. A
        /// backlog of ten items therefore takes about fifty seconds to drain.
        /// </summary>
        private void tiCheckTaskNoUpdate_Tick(object state)
        {
            try
            {
                object result;
                unReturnDataQueue.TryDequeue(out result);
                if (result == null)
                {
                    return;
                }
                backDataQueue.Enqueue(result);
            }
            catch (Exception ex)
            {
                SetJPSTips("处理未回写任务异常：" + ex.Message + ex.StackTrace);
            }
        }

        private void tiGetTaskFromSql_Tick(object obj)
        {

            // Interlocked.Exchange writes 1 and returns the old value. If that was already 1, a
            // pass is still running and this tick is skipped, and ticks keep being skipped until
            // sqlLock is set back to 0. The pass itself runs on a separate task so the timer
            // thread is not held.
            if (Interlocked.Exchange(ref sqlLock, 1) == 1) return;
            Task.Factory.StartNew(RunTaskPass);
        }

        /// <summary>
        /// Every 100 ms, for each group, at most one queued task is taken when the group has no
        /// current task or its task is Default or TaskOver. A group that is still busy keeps its
        /// queue untouched.
        /// </summary>
        private void tiTaskQueue_Tick(object obj)
        {
            if (tokenJPS.IsCancellationRequested)
            {
                return;
            }
            try
            {
                foreach (LempFenZuTable item in fenzuConCurrent)
                {
                    string fenzu = item.FenZu;
                    FenZuTask result;
                    if (OnlyOne.Intence.JPSFactory.ContainsKey(fenzu))
                    {
                        if (OnlyOne.Intence.JPSFactory[fenzu].TaskState == TSKSTATE.Default || OnlyOne.Intence.JPSFactory[fenzu].TaskState == TSKSTATE.TaskOver)
                        {
                            // taskFactory[fenzu] throws if a group has no queue. The catch then
                            // ends the whole tick, and the remaining groups wait for the next
                            // tick.
                            taskFactory[fenzu].TryDequeue(out result);
                            if (result == null)
                            {
                                continue;
                            }
                            // A task with no open line (AddTask refuses it) is dropped here.
                            if (!OnlyOne.Intence.AddTask(fenzu, result)) continue;
                            OnlyOne.Intence.JPSFactory[fenzu].TaskState = TSKSTATE.NeedSendToWork;
                        }
                    }
                    else
                    {
                        // The first task for a group creates its entry through AddTask. As in the
                        // branch above, it is dropped if AddTask refuses it.
                        taskFactory[fenzu].TryDequeue(out result);
                        if (result == null)
                        {
                            continue;
                        }
                        if (!OnlyOne.Intence.AddTask(fenzu, result)) continue;
                        OnlyOne.Intence.JPSFactory[fenzu].TaskState = TSKSTATE.NeedSendToWork;
                    }
                }
            }
            catch (Exception ex)
            {
                SetJPSTips("给当前任务实例分配任务时发生异常：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
