/*
 * Each tick takes at most one tag report from MieDengDataQueue, matches it to its configured tag
 * in lempList and chooses one path from the task type and the Data string. Swipe tasks forward a
 * basket number to SaoLanZiQueue. Status codes raise error tips and update order displays. "gs"
 * reports and FH tags feed FhLzQueue. Empty presses restart the group or relight the tag. For
 * other data, the press is written back to the group's pending detail in
 * OnlyOne.Intence.JPSFactory, the aisle and lock-task lights are turned off, and the group's
 * TaskState moves on. GateLemp and LightDataRecord.GateLempData, keyed by "GatewayID_NodeAddr",
 * hold the tag state that these paths share.
 */
using CalvaRia.Bel;
using CalvaRia.Model;
using ElroLia;
using ElroLia.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace CalvaRia.Bel
{
    /// <summary>
    ///  配置任务执行,包括配置各种灯
    /// </summary>
    public partial class LightTaskHelper
    {
        /// <summary>
        /// 处理拍灯数据
        /// </summary>
        private void tiChuLiJieGuo_Tick(object obj)
        {
            // Once the shared token is cancelled (picking and sowing both stopped), nothing more is
            // taken from the queue, so pending tag data stays queued.
            if (tokenTotall.IsCancellationRequested)
                return;
            // Only one record is taken per tick; a record that leaves by any return below is
            // already removed and is not queued again.
            if (!MieDengDataQueue.TryDequeue(out var lemp))
                return;
            if (lemp == null) return;
            try
            {
                // The match compares the report's integer NodeAddr as text with the configured
                // string NodeAddr, and only the first match is used. A report from an unconfigured
                // tag is dropped here.
                var readLemp = lempList.FirstOrDefault(d => lemp.GatewayID == d.GatewayID && lemp.NodeAddr.ToString() == d.NodeAddr);
                if (readLemp == default)
                    return;
                // Tag keys join GatewayID and NodeAddr with "_", so gateway 1 with node 23
                // ("1_23") stays apart from gateway 12 with node 3 ("12_3").
                bool isFhLight = FHTLempList.ContainsKey($"{lemp.GatewayID}_{lemp.NodeAddr}");

                // These four values come from the configured tag, not from the report, so group,
                // aisle and task type follow the configuration.
                string xiangdao = readLemp.XiangDao;
                int taskType = readLemp.TaskType;
                string fenzu = readLemp.FenZu;
                bool isRfidLoc = readLemp.IsRfid;
                // For swipe task types the Data string is treated as a basket number. A blank
                // value is dropped, and no status code or press handling below runs for these
                // tags.
                if (IsSwipeType(taskType))
                {
                    //下架
                    if (string.IsNullOrWhiteSpace(lemp.Data))
                    {
                        return;
                    }
                    SaoLanZiQueue.Enqueue(new LanZiData()
                    {
                        Lzh = lemp.Data,
                        FenZu = fenzu
                    });
                    return;
                }

                //从标签上传的状态数据（空拍）
                #region 标签状态判断

                if (lemp.Data.ToLower() == "kj")
                {
                    // A "kj" report only raises an error tip naming the location. When order
                    // displays are used and the group has any, each display of that group is sent
                    // the location's Jwh. The node address comes from int.Parse on the display's
                    // string NodeAddr.
                    SetErrTips($"检测到异常标签:分组-{fenzu}，GatewayID-{lemp.GatewayID}，NodeAddr-{lemp.NodeAddr}，货位-{readLemp.Jwh}发生卡键异常");
                    if (hasOrderShine)
                    {
                        if (FenOrderShine.ContainsKey(fenzu))
                        {
                            foreach (var o in FenOrderShine[fenzu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = o.GatewayID,
                                    NodeAddr = int.Parse(o.NodeAddr),
                                    IsFmq = false,
                                    PieceUnit = 0,
                                    Ldbs = "0",
                                    Interval = 0,
                                    DwSign = null,
                                    DdxsqStr = readLemp.Jwh,
                                    ThirdAddr = o.ThirdAddr,
                                    Information = "检测到卡键信息，发送订单显示器卡键架位号",
                                });
                            }
                        }
                    }
                    return;
                }
                // "cs" follows the same pattern as "kj", with its own tip and Information text.
                if (lemp.Data.ToLower() == "cs")
                {
                    SetErrTips($"检测到异常标签:分组-{fenzu}，GatewayID-{lemp.GatewayID}，NodeAddr-{lemp.NodeAddr}，货位-{readLemp.Jwh}信号超时，有可能是电源松动");
                    if (hasOrderShine)
                    {
                        if (FenOrderShine.ContainsKey(fenzu))
                        {
                            foreach (var o in FenOrderShine[fenzu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = o.GatewayID,
                                    NodeAddr = int.Parse(o.NodeAddr),
                                    IsFmq = false,
                                    PieceUnit = 0,
                                    Ldbs = "0",
                                    Interval = 0,
                                    DwSign = null,
                                    DdxsqStr = readLemp.Jwh,
                                    ThirdAddr = o.ThirdAddr,
                                    Information = "检测到信号超时，发送订单显示器卡键架位号",
                                });
                            }
                        }
                    }
                    return;
                }
                // "wzx" follows the same pattern again; these three codes return before any tag
                // state is changed.
                if (lemp.Data.ToLower() == "wzx")
                {
                    SetErrTips($"检测到异常标签:分组-{fenzu}，GatewayID-{lemp.GatewayID}，NodeAddr-{lemp.NodeAddr}，货位-{readLemp.Jwh}命令未执行");
                    if (hasOrderShine)
                    {
                        if (FenOrderShine.ContainsKey(fenzu))
                        {
                            foreach (var o in FenOrderShine[fenzu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = o.GatewayID,
                                    NodeAddr = int.Parse(o.NodeAddr),
                                    IsFmq = false,
                                    PieceUnit = 0,
                                    Ldbs = "0",
                                    Interval = 0,
                                    DwSign = null,
                                    DdxsqStr = readLemp.Jwh,
                                    ThirdAddr = o.ThirdAddr,
                                    Information = "检测到命令未执行，发送订单显示器卡键架位号",
                                });
                            }
                        }
                    }
                    return;
                }
                // A "gs" report queues the configured tag to FhLzQueue with State 1 and does no
                // further handling. The comparison ignores case, so "GS" also lands here.
                if (lemp.Data.ToLower() == "gs")
                {
                    //标签状态命令
                    FhLzQueue.Enqueue(new LempContectData()
                    {
                        GatewayID = readLemp.GatewayID,
                        NodeAddr = readLemp.NodeAddr,
                        State = 1, //0--正常  1--丢失，下次上电需要重新开灯
                        FenZu = readLemp.FenZu,
                        Jwh = readLemp.Jwh,
                        ThirdAddr = (readLemp.ThirdAddr),

                        bendian = readLemp.bendian,
                        Color = readLemp.Color,
                        Hang = readLemp.Hang,
                        Interval = readLemp.Interval,
                        IsRfid = readLemp.IsRfid,
                        LempType = readLemp.LempType,
                        Lie = readLemp.Lie,
                        TaskType = readLemp.TaskType,
                        XiangDao = readLemp.XiangDao,

                        Id = readLemp.Id,
                    });
                }
                else if (isFhLight)
                {
                    // On FH tags a busy report relights the tag and stops. The outer branch
                    // already requires isFhLight, so the DPS tip is the one written.
                    if (lemp.Data.ToLower() == "fm")
                    {
                        if (isFhLight)
                            SetDPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}接收到繁忙信号，进行重新点亮标签");
                        else
                            SetJPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}接收到繁忙信号，进行重新点亮标签");
                        ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                        return;
                    }
                    // Blank data or "0" on an FH tag also just relights it.
                    if (string.IsNullOrWhiteSpace(lemp.Data) || lemp.Data.ToLower() == "0")
                    {
                        ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                        return;
                    }

                    // Any "gs" report, in any case, took the earlier branch, so the State
                    // expression gives 0 here. After the tag is queued, its GateLemp entry is
                    // marked 0, and the indexer needs that key to exist.
                    FhLzQueue.Enqueue(new LempContectData()
                    {
                        GatewayID = readLemp.GatewayID,
                        NodeAddr = readLemp.NodeAddr,
                        State = lemp.Data == "gs" ? 1 : 0, //0--正常  1--丢失，下次上电需要重新开灯
                        FenZu = readLemp.FenZu,
                        Jwh = readLemp.Jwh,
                        ThirdAddr = (readLemp.ThirdAddr),

                        bendian = readLemp.bendian,
                        Color = readLemp.Color,
                        Hang = readLemp.Hang,
                        Interval = readLemp.Interval,
                        IsRfid = readLemp.IsRfid,
                        LempType = readLemp.LempType,
                        Lie = readLemp.Lie,
                        TaskType = readLemp.TaskType,
                        XiangDao = readLemp.XiangDao,

                        Id = readLemp.Id,
                    });
                    //记录该灯处于标记状态，给标记队列中，不再亮灯
                    GateLemp[$"{lemp.GatewayID}_{lemp.NodeAddr}"].State = 0;
                }
                else if (lemp.Data.ToLower() == "kp")
                {
                    // For "kp", RwcsKjfs picks the reaction. Mode 1 restarts the group only when
                    // order displays are used and the task type shows orders, then relights the
                    // tag. Mode 2 restarts and returns without relighting. Any other mode only
                    // relights.
                    SetErrTips($"标签{lemp.GatewayID}-{lemp.NodeAddr}：接收到空拍信号");
                    if (RwcsKjfs == 1 && hasOrderShine && IsOrderShowType(taskType))
                    {
                        RestartJPS(readLemp.FenZu);
                    }
                    if (RwcsKjfs == 2)
                    {
                        RestartJPS(readLemp.FenZu);
                        return;
                    }
                    ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                    return;
                }
                else
                {
                    #endregion
                    // All later steps index JPSFactory by group, so a group without a running task
                    // is reported here and the report is dropped.
                    if (!OnlyOne.Intence.JPSFactory.ContainsKey(fenzu))
                    {
                        SetJPSTips("处理接收数据发生异常:分组“" + fenzu + "”不存在当前任务列表中");
                        return;
                    }

                    #region 读取数据后处理

                    // Busy, blank and "0" reports on normal tags are handled like the FH ones: the
                    // tag is relit and nothing is written back.
                    if (lemp.Data.ToLower() == "fm")
                    {
                        if (isFhLight)
                            SetDPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}接收到繁忙信号，进行重新点亮标签");
                        else
                            SetJPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}接收到繁忙信号，进行重新点亮标签");
                        ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(lemp.Data) || lemp.Data.ToLower() == "0")
                    {
                        ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                        return;
                    }
                    // On RFID locations a non-blank UID must be in DzyNameList, because the
                    // write-back reads the picker name from it. An unknown UID relights the tag. A
                    // blank UID passes this check.
                    if (isRfidLoc)
                    {
                        if (!string.IsNullOrWhiteSpace(lemp.UID))
                        {
                            if (!DzyNameList.ContainsKey(lemp.UID))
                            {
                                SetJPSTips("未记录的UID：" + lemp.UID + ",无法识别对应的职员");
                                ReLightLemp(lemp.GatewayID, lemp.NodeAddr, lemp.UID, lemp.ThirdAddr);
                                return;
                            }
                        }
                    }

                    // A tag missing from GateLemp stops handling before any state is changed.
                    if (!GateLemp.ContainsKey(lemp.GatewayID.ToString() + "_" + lemp.NodeAddr))
                    {
                        SetJPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}未记录标签状态。请重启程序");
                        return;
                    }
                    // From here on the tag counts as pressed. The lock-task turn-off loop below
                    // skips tags whose State is 0.
                    GateLemp[lemp.GatewayID.ToString() + "_" + lemp.NodeAddr].State = 0;//记录该灯处于标记状态，给标记队列中，不再亮灯

                    if (!LightDataRecord.GateLempData.ContainsKey(lemp.GatewayID.ToString() + "_" + lemp.NodeAddr))
                    {
                        SetJPSTips($"分组{fenzu}-标签G={lemp.GatewayID}，N={lemp.NodeAddr}未记录标签数据。请重启程序");
                        return;
                    }
                    // The recorded data for the tag is set to "M". This runs only after both
                    // lookups have succeeded.
                    LightDataRecord.GateLempData[lemp.GatewayID.ToString() + "_" + lemp.NodeAddr].Data = "M";

                    //订单完成时恢复订单显示器
                    if (hasOrderShine && IsOrderShowType(taskType))
                    {
                        // While the group still has open details, the pressed tag is sent an "O"
                        // command carrying the group's rwbs. This needs the group object to be a
                        // BiaoQianHcHz.
                        if (OnlyOne.Intence.JPSFactory[fenzu].MxCount != 0)
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData()// 添加
                            {
                                GatewayID = lemp.GatewayID,
                                NodeAddr = lemp.NodeAddr,
                                CaseUnit = "",
                                PieceUnit = 0,
                                Ldbs = "O",
                                Interval = 0,
                                DwSign = null,
                                ThirdAddr = lemp.ThirdAddr,
                                DdxsqStr = ((BiaoQianHcHz)OnlyOne.Intence.JPSFactory[fenzu]).rwbs,
                                Information = $"订单未完成时拍灭了订单显示器，则继续点亮{fenzu}=G:{lemp.GatewayID}N:{lemp.NodeAddr}"
                            });
                        }
                    }
                    // In RFID lock tasks a press starts lighting for every aisle listed for this
                    // tag instead of writing back a quantity.
                    if (IsLockTaskType(taskType) & isRfidLoc)//RFID锁定型拣货任务
                    {
                        var xdlist = LockTaskXiangDaoList[lemp.GatewayID + "_" + lemp.NodeAddr];//预先读取当前IP关联的巷道列表
                        SetJPSTips("拣货标签亮灯巷道：" + string.Join(",", xdlist));
                        foreach (var xd in xdlist)
                        {
                            JobMx onelevel_last = null;
                            // Open details (jkbs 1 or 4) of the aisle and group are walked in jwh
                            // order. Each one is sent to ChuLiLdRw only when its successor is
                            // known, so its lb can tell whether the next detail uses the same tag.
                            foreach (var oneMx in OnlyOne.Intence.JPSFactory[fenzu].Details.Where(d =>
                            (d.Lemp.XiangDao == xd && d.Lemp.FenZu == fenzu && (d.jkbs == 1 || d.jkbs == 4))
                            )
                            .OrderBy(d => d.jwh))
                            {
                                //RFID类型的标签读取出职员信息
                                if (!string.IsNullOrWhiteSpace(lemp.UID)&isRfidLoc)
                                {
                                    oneMx.PickupName = DzyNameList[lemp.UID];
                                }
                                if(onelevel_last != null)
                                {
                                    string lb;
                                    // Example: A and B on one tag with LempType 3, and C on
                                    // another tag, give A "5", B "0" and C "0". With LempType 4, A
                                    // gets "4".
                                    if (onelevel_last.Lemp.NodeAddr == oneMx.Lemp.NodeAddr && onelevel_last.Lemp.GatewayID == oneMx.Lemp.GatewayID)
                                        lb = onelevel_last.Lemp.LempType == 4 ? "4" : "5";
                                    else
                                        lb = "0";
                                    ChuLiLdRw(onelevel_last, fenzu, lb);
                                }
                                onelevel_last = oneMx;
                            }
                            if (onelevel_last != null)
                            {
                                // The last detail of an aisle has no successor and always gets
                                // "0".
                                ChuLiLdRw(onelevel_last, fenzu, "0");
                            }
                        }
                    }
                    else
                    {
                        //灭灯队列，应对双重确认间隔处理
                        if (DengWaitingDataQueue.ContainsKey(lemp.GatewayID.ToString() + "_" + lemp.NodeAddr))
                        {
                            // Only one waiting command is released per press, so a tag with two
                            // queued commands needs two presses.
                            DengWaitingDataQueue[lemp.GatewayID.ToString() + "_" + lemp.NodeAddr].TryDequeue(out LempLiangData d);
                            if (d != null)
                                LiangDengDataQueue.Enqueue(d);
                        }
                        // checkDataO decides whether the press completes a detail, and ccount
                        // holds the quantity text. A plain integer such as "12" is used as is.
                        bool checkDataO = true;
                        string reStr = lemp.Data;
                        string ccount = "";
                        if (Int32.TryParse(reStr, out _))
                        {
                            ccount = reStr;
                        }
                        else
                        {
                            // Data starting with H, P or W still runs the aisle and group checks
                            // below but completes no detail.
                            if (reStr.StartsWith("H") || reStr.StartsWith("P") || reStr.StartsWith("W"))
                                checkDataO = false;

                            if (reStr.StartsWith("C"))
                            {
                                // For "C" data the first three characters are dropped, and so is
                                // the last one when IsNumeric rejects it. For example "CAB15"
                                // gives "15" and "CAB15X" also gives "15".
                                var lst = reStr.Substring(reStr.Length - 1);
                                ccount = IsNumeric(lst) ? reStr.Substring(3) : reStr.Substring(3, reStr.Length - 4);
                            }
                            else if (reStr.StartsWith("N"))
                            {
                                // For "N" data only the first character is dropped, plus a
                                // trailing non-numeric one. For example "N7" and "N7x" both give
                                // "7".
                                var lst = reStr.Substring(reStr.Length - 1);
                                ccount = IsNumeric(lst) ? reStr.Substring(1) : reStr.Substring(1, reStr.Length - 2);
                            }

                        }


                        if (CalvaRia.FrmMain.isShowMx == 1)
                        {
                            SetJPSTips("分组" + fenzu + "=>" + lemp.GatewayID + "-" + lemp.NodeAddr + (checkDataO ? "任务已完成" : "任务未完成，等待下一次拍灯"));
                        }
                        // This tip always shows how many details of the group are still open, with
                        // jkbs 1 or 4.
                        SetJPSTips(
                            $"{"分组" + fenzu + "=>" + lemp.GatewayID + "|" + lemp.NodeAddr}"
                                                                                             + $"==={OnlyOne.Intence.JPSFactory[fenzu].Details.Count(d => d.jkbs == 1 || d.jkbs == 4)}"); //是否已全部拍完
                        // Data starting with F or O also completes no detail.
                        if (checkDataO
                            && !reStr.StartsWith("F")
                            && !reStr.StartsWith("O"))
                        {
                            //汉字数据，明确本次拣货量
                            foreach (var m in OnlyOne.Intence.JPSFactory[fenzu].Details.Where(d => (d.jkbs == 1 || d.jkbs == 4) && d.Lemp.GatewayID == lemp.GatewayID && d.Lemp.NodeAddr == lemp.NodeAddr.ToString() && !d.State).OrderBy(d => d.jwh))
                            {
                                // The break below means one press completes at most one detail:
                                // the lowest jwh still open on this tag. Nothing happens once the
                                // group's MxCount is 0.
                                if (OnlyOne.Intence.JPSFactory[fenzu].MxCount != 0)
                                {
                                    SetJPSTips("分组" + fenzu + "=>" + lemp.GatewayID + "-" + lemp.NodeAddr + "回写标记");
                                    m.jkbs = 2;
                                    // A quantity that does not parse leaves sjshl unchanged and
                                    // writes a tip, but the detail is still marked done and
                                    // counted.
                                    bool parsed = Int32.TryParse(ccount, out int qty);
                                    if (parsed)
                                        m.sjshl = qty;
                                    else
                                        SetJPSTips("回写实际拣货数量发生异常，结果是非数字型：lemp.Data-" + lemp.Data + ",data-" + ccount);
                                    m.jhwctime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    m.State = true;
                                    if (!string.IsNullOrWhiteSpace(lemp.UID)&isRfidLoc)
                                    {
                                        m.PickupName = DzyNameList[lemp.UID];
                                    }

                                    // MxCount is what the group-end check below compares with 0.
                                    // The object returned by TransClass<JobMx, JobMx>.Trans(m) is
                                    // queued to backDataQueue.
                                    OnlyOne.Intence.JPSFactory[fenzu].MxCount--;
                                    var bck = TransClass<JobMx, JobMx>.Trans(m);
                                    backDataQueue.Enqueue(bck);
                                    break;
                                }
                            }//不管是不是本任务所有。表示这个是一个已拍灭标签的灭灯数据。
                        }

                        // Aisle turn-off and the group-end check run only for pick task types.
                        if (IsPickType(taskType))
                        {
                            // pickOver is true when every detail of this aisle and group has State
                            // true. This includes an aisle with no details, because All on an
                            // empty sequence is true.
                            var pickOver = OnlyOne.Intence.JPSFactory[fenzu].Details.Where(d => (d.Lemp.XiangDao == xiangdao && d.Lemp.FenZu == fenzu)//同巷道下分组下的所有任务数据
                                                        )
                                        .All(d => d.State);
                            // Aisle lights are sent "M" with Interval -3 only when aisle lights
                            // are used, the aisle is finished and the configured tag has an aisle.
                            // A missing group-and-aisle mapping only writes a tip.
                            if (hasLangDeng && pickOver && !string.IsNullOrWhiteSpace(xiangdao))
                            {
                                if (!XiangDaoList.ContainsKey(fenzu + "X" + xiangdao))
                                {
                                    SetJPSTips("处理接收数据发生异常:分组" + fenzu + "中不包含巷道" + xiangdao + "的映射");
                                }
                                else
                                foreach (var oneLemp in XiangDaoList[fenzu + "X" + xiangdao])
                                {
                                    LiangDengDataQueue.Enqueue(new LempLiangData()// 添加
                                    {
                                        GatewayID = oneLemp.GatewayID,
                                        NodeAddr = Int32.Parse(oneLemp.NodeAddr),
                                        CaseUnit = "",
                                        PieceUnit = 0,
                                        Ldbs = "M",
                                        Interval = -3,
                                        DwSign = null,
                                        DdxsqStr = oneLemp.ThirdAddr + "",
                                        ThirdAddr = oneLemp.ThirdAddr,
                                        Information = $"灭巷道灯:{fenzu + "X" + xiangdao}=G:{oneLemp.GatewayID}N:{oneLemp.NodeAddr}"
                                    });
                                }
                            }
                            //锁定货位型任务
                            if (hasLockTask & pickOver && !string.IsNullOrWhiteSpace(xiangdao))//灭掉锁定货位结果中该列的所有灯
                            {
                                if (LockTaskList.ContainsKey(fenzu + "X" + xiangdao))
                                {
                                    // The key is group + "X" + aisle, as for XiangDaoList.
                                    foreach (var oneLemp in LockTaskList[fenzu + "X" + xiangdao])
                                    {
                                        // Only lock-task tags not yet marked 0 in GateLemp are
                                        // sent "M", so tags already pressed get no second command.
                                        if (GateLemp[oneLemp.GatewayID + "_" + oneLemp.NodeAddr].State != 0)
                                        {
                                            //存在已经亮灯的点，需要删掉它
                                            LiangDengDataQueue.Enqueue(new LempLiangData()// 添加
                                            {
                                                GatewayID = oneLemp.GatewayID,
                                                NodeAddr = Int32.Parse(oneLemp.NodeAddr),
                                                CaseUnit = "",
                                                PieceUnit = 0,
                                                Ldbs = "M",
                                                Interval = -3,
                                                DwSign = null,
                                                DdxsqStr = oneLemp.ThirdAddr + "",
                                                ThirdAddr = oneLemp.ThirdAddr,
                                                Information = $"灭锁定任务标签:{fenzu + "X" + xiangdao}=G:{oneLemp.GatewayID}N:{oneLemp.NodeAddr}"

                                            });
                                        }
                                    }
                                }
                            }


                            //检查拍灭任务结束
                            if (OnlyOne.Intence.JPSFactory[fenzu].MxCount == 0 && OnlyOne.Intence.JPSFactory[fenzu].TaskState == EFzTState.SendToWork)
                            {
                                //拍灭该分组最后一个项
                                lemp.ThirdAddr = readLemp.ThirdAddr;
                                // The last pressed tag is kept per group, with ThirdAddr taken
                                // from the configured tag, before the group moves to ToShowFht. The
                                // return skips the ShowFht check below.
                                LastFenZuLemp.AddOrUpdate(fenzu, lemp, (string s, LempMieData c) => lemp);
                                // The group leaves SendToWork only once, when its MxCount reaches
                                // 0. Later presses then meet the ToShowFht state.
                                OnlyOne.Intence.JPSFactory[fenzu].TaskState = EFzTState.ToShowFht;
                                return;
                            }
                        }
                        // Any other accepted press on a group still in ShowFht moves it to
                        // PaiMieFht.
                        if (OnlyOne.Intence.JPSFactory[fenzu].TaskState == EFzTState.ShowFht)
                        {
                            OnlyOne.Intence.JPSFactory[fenzu].TaskState = EFzTState.PaiMieFht;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception in the handling, including a failed lookup or parse, is reported
                // as a tip. The record is not processed again.
                SetJPSTips("处理接收到的灭灯数据时发生异常：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
