/*
 * Turns the per-group pick task states into label frames on the shared LiangDengDataQueue, driven
 * by a timer tick. tiLempLight_Tick walks every group in fenzuConCurrent and looks up its
 * FenZuTask in OnlyOne.Intence.JPSFactory. A task in NeedSendToWork gets its pick lines lit
 * through ChuLiLdRw, with optional aisle, lock-label and order-display frames, and then moves to
 * SendToWork. A task in ToShowFht starts the last-label buzzer and hands off to ChuLiLdFht. A task
 * in PaiMieFht moves to TaskOver, is queued on backDataQueue, and has its check-station,
 * order-display and buzzer frames switched off. ChuLiLdRw picks the frame layout for one pick line
 * from the label's LempType.
 */
using CalvaRia.Model;
using ElroLia;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalvaRia.Del;


namespace CalvaRia.Bel
{
    #region 亮灯帮助类
    public partial class LightTaskHelper
    {
        /// <summary>
        /// Timer callback, so the argument is not used. It runs one pass over all groups per tick
        /// and relies on TaskState to keep the same group from being lit twice.
        /// </summary>
        private void tiLempLight_Tick(object obj)
        {
            // Once the token is cancelled, the tick does nothing, and group states stay where they
            // are.
            if (tokenJPS.IsCancellationRequested) return;
            try
            {

                // Every exception is caught by the single try around this loop. One failing group
                // therefore ends the pass, and the groups after it wait for the next tick.
                foreach (var item in fenzuConCurrent)
                {
                    string fenzu = item.FenZu;
                    // Groups that have no task instance are skipped quietly with no log entry.
                    if (!OnlyOne.Intence.JPSFactory.ContainsKey(fenzu))
                    {

                        continue;

                    }

                    FenZuTask temptask = OnlyOne.Intence.JPSFactory[fenzu];
                    if (temptask.TaskState == EFzTState.NeedSendToWork)
                    {
                        // Holds aisle keys of the form FenZu + "X" + XiangDao, one entry per
                        // aisle, in the order the aisles first appear in the sorted lines.
                        List<string> orderQuyu = new List<string>();

                        // Each line is lit one step late, when its successor is seen, so the dot
                        // flag can depend on the next line. The last line is handled after the
                        // loop.
                        JobMx lastmx = null;
                        // Only lines with jkbs 1 or 4 are lit, sorted by jwh so that lines sharing
                        // one label sit next to each other. If the filter leaves nothing, lastmx
                        // stays null and no pick frames are queued.
                        foreach (var mx in temptask.Details.Where(d => d.jkbs == 1 || d.jkbs == 4).OrderBy(d => d.jwh))
                        {
                            // The first line only becomes lastmx here. It is lit on the next pass,
                            // or after the loop if it is the only line.
                            if (lastmx != null)
                            {
                                //=====处理同标签同一巷道多个连续货位任务，点灭一次即可=====
                                string dot = "0";
                                // Example: lines A1 and A2, sorted by jwh, both on gateway 3 node
                                // 17. A1 is lit with dot "5", or "4" when its LempType is 4. A2,
                                // having no matching successor, is lit with "0".
                                if (lastmx.Lemp.NodeAddr == mx.Lemp.NodeAddr && lastmx.Lemp.GatewayID == mx.Lemp.GatewayID)
                                {
                                    dot = lastmx.Lemp.LempType != 4 ? "5" : "4";
                                }
                                //处理灯联类型任务
                                if (RFIDLockTask==0|| !this.LockTaskList.ContainsKey(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao)) ChuLiLdRw(lastmx, fenzu, dot);
                                // The line is queued only when RFIDLockTask is 0 or its aisle has
                                // no lock entry in LockTaskList. Locked aisles get a lock-label
                                // frame further down instead. The aisle list is filled only while
                                // hasLangDeng is set.
                                if (hasLangDeng)
                                {
                                    if (!orderQuyu.Contains(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao))
                                    {
                                        orderQuyu.Add(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao);
                                    }
                                }
                            }
                            lastmx = mx;
                        }
                        // The final line always gets dot "0" and passes through the same lock
                        // check and aisle collection as the others.
                        if (lastmx != null)
                        {
                            //处理灯联类型任务
                            if (RFIDLockTask == 0 || !this.LockTaskList.ContainsKey(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao)) ChuLiLdRw(lastmx, fenzu, "0");
                            if (hasLangDeng)
                            {
                                if (!orderQuyu.Contains(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao))
                                {
                                    orderQuyu.Add(lastmx.Lemp.FenZu + "X" + lastmx.Lemp.XiangDao);
                                }
                            }
                        }

                        // Diagnostic only. It lists every frame currently waiting in the queue,
                        // not just this group's frames, as gateway-node=interval.
                        if (FrmMain.isShowMx == 1)
                        {
                            string lDList = "";
                            foreach (LempLiangData ld in LiangDengDataQueue)
                            {
                                lDList += ld.GatewayID.ToString() + "-" + ld.NodeAddr.ToString() + "=" + ld.Interval.ToString() + ",";
                            }
                            SetJPSTips("将灯放到队列中" + lDList);
                        }
                        // Lights every label registered for each collected aisle with an "X"
                        // frame. An aisle missing from XiangDaoList is logged and skipped, and the
                        // other aisles still go out.
                        if (hasLangDeng)
                        {
                            foreach (string quyu in orderQuyu)
                            {
                                if (!XiangDaoList.ContainsKey(quyu))
                                {
                                    SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：巷道标签列表中不包含巷道" + quyu);
                                    continue;
                                }
                                ConcurrentBag<LempContectTable> tempList = XiangDaoList[quyu];
                                foreach (LempContectTable t in tempList)
                                {
                                    // NodeAddr is stored as text and parsed here. A non-numeric
                                    // address throws, ends the pass, and leaves this group in
                                    // NeedSendToWork.
                                    LiangDengDataQueue.Enqueue(new LempLiangData()
                                    {
                                        GatewayID = t.GatewayID,
                                        NodeAddr = int.Parse(t.NodeAddr),
                                        CaseUnit = "",
                                        PieceUnit = 0,
                                        Ldbs = "X",
                                        Interval = 0,
                                        ThirdAddr = t.ThirdAddr,
                                        DdxsqStr=t.ThirdAddr.ToString(),
                                        Information = $"巷道亮X-拣货任务-任务{fenzu}=G:{t.GatewayID}N:{t.NodeAddr},ThirdAddr:{t.ThirdAddr},Job:{lastmx.Job_No},ID{lastmx.ID}",
                                        DwSign=null


                                    });
                                }
                            }
                        }

                        // Lock labels are found through the aisle keys collected above. If
                        // hasLangDeng is off, that list is empty and no lock frames are queued.
                        if (hasLockTask && RFIDLockTask == 1)
                        {
                            // A lock label can serve several aisles, so it is collected once,
                            // matched on gateway and node, even when several aisles name it.
                            List<LempContectTable> lockLemps = new List<LempContectTable>();
                            SetJPSTips("巷道数：" + orderQuyu.Count.ToString());
                            foreach (string quyu in orderQuyu)
                            {
                                if (this.LockTaskList.ContainsKey(quyu))
                                {
                                    ConcurrentBag<LempContectTable> temp = this.LockTaskList[quyu];
                                    foreach (var lockLemp in temp)
                                    {
                                        SetJPSTips("找到RFDI：" + lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr);

                                        if (lockLemps.All(d => d.GatewayID != lockLemp.GatewayID || d.NodeAddr != lockLemp.NodeAddr))
                                        {
                                            lockLemps.Add(lockLemp);
                                            SetJPSTips("添加RFDI：" + lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr);
                                        }
                                        // Records, under the key "GatewayID_NodeAddr", the aisle
                                        // part of each key, taken after the 'X'. Each aisle is
                                        // added once per lock label. Example: key "G1X05" seen for
                                        // gateway 2 node 40 adds "05" under "2_40".
                                        if (this.LockTaskXiangDaoList.ContainsKey(lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr))
                                        {
                                            if (!this.LockTaskXiangDaoList[lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr].Contains(quyu.Split('X')[1])) this.LockTaskXiangDaoList[lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr].Add(quyu.Split('X')[1]);
                                        }
                                        else
                                        {
                                            this.LockTaskXiangDaoList.TryAdd(lockLemp.GatewayID.ToString() + "_" + lockLemp.NodeAddr, new ConcurrentBag<string>() { quyu.Split('X')[1] });
                                        }
                                    }
                                }
                            }
                            // One "O" frame per distinct lock label, carrying the task's fhtbh as
                            // its case text.
                            foreach (LempContectTable lockLemp in lockLemps)
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = lockLemp.GatewayID,
                                    NodeAddr = int.Parse(lockLemp.NodeAddr),
                                    CaseUnit = temptask.fhtbh,
                                    PieceUnit = 0,
                                    Ldbs = "O",
                                    Interval = 0,
                                    DwSign=null,
                                    ThirdAddr = lockLemp.ThirdAddr,
                                    DdxsqStr = lockLemp.ThirdAddr.ToString(),
                                    Information = $"锁定任务标签亮X-拣货任务-任务{fenzu}=G:{lockLemp.GatewayID}N:{lockLemp.NodeAddr}Job:{lastmx.Job_No},ID{lastmx.ID}",

                                });
                            }
                        }

                        // Order displays registered for the group get an "O" frame showing rwbs.
                        // lastmx may be null here, which is why the log text uses null-conditional
                        // access.
                        if (hasOrderShine)
                        {
                            if (FenOrderShine.ContainsKey(fenzu))
                            {
                                foreach (LempContectTable selectTemp in FenOrderShine[fenzu])
                                {
                                    LiangDengDataQueue.Enqueue(new LempLiangData()
                                    {
                                        GatewayID = selectTemp.GatewayID,
                                        NodeAddr = int.Parse(selectTemp.NodeAddr),
                                        CaseUnit = "",
                                        PieceUnit = 0,
                                        Ldbs = "O",
                                        Interval = 0,
                                        DwSign=null,
                                        DdxsqStr = temptask.rwbs,
                                        ThirdAddr = selectTemp.ThirdAddr,
                                        Information = $"订单显示器亮O-拣货任务-任务{fenzu}=G:{selectTemp.GatewayID}N:{selectTemp.NodeAddr}Job:{lastmx?.Job_No},ID{lastmx?.ID}Rwbs{temptask.rwbs}",

                                    });
                                }
                            }
                        }

                        // The state moves on only after all frames are queued. Each task is lit
                        // once, not on every tick. If an exception is thrown before this line, the
                        // state stays NeedSendToWork and the whole group is queued again on the next tick.
                        temptask.TaskState = EFzTState.SendToWork;




                    }
                    // This is a separate if rather than an else if, so a group whose state becomes
                    // ToShowFht is handled on the same pass.
                    if (temptask.TaskState == EFzTState.ToShowFht)
                    {
                        //发初始化亮灯回报
                        if (Last_FM == 1)
                        {
                            ///末位复核拍开始蜂鸣声
                            LempMieData lastLemp = LastFenZuLemp[fenzu];
                            //优先分配灭复核台类型的灯具
                            LempLiangData tempdata = new LempLiangData()
                            {
                                GatewayID = lastLemp.GatewayID,
                                NodeAddr = lastLemp.NodeAddr,
                                IsFmq = true,
                                FmqState = 2,
                                Ldbs = "O",
                                Interval = 0,DwSign=null,
                                DdxsqStr="", ThirdAddr = lastLemp.ThirdAddr,
                                Information = $"最后一个标签启动蜂鸣器:{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}"
                            };
                            // With Last_FM set, the group's last label gets a buzzer-on frame
                            // (FmqState 2). The same object is kept in LastFmAddr so that
                            // PaiMieFht can queue a matching buzzer-off frame for it.
                            LiangDengDataQueue.Enqueue(tempdata);
                            // The bag is created on first use per group. Frames from repeated
                            // ToShowFht passes pile up in it until PaiMieFht drains it.
                            if (!LastFmAddr.ContainsKey(fenzu))
                            {
                                LastFmAddr.TryAdd(fenzu, new ConcurrentBag<LempLiangData>());
                            }
                            LastFmAddr[fenzu].Add(tempdata);
                        }
                        // The rest of the check-station display is left to ChuLiLdFht. This branch
                        // itself does not change TaskState.
                        ChuLiLdFht(temptask, fenzu);

                    }
                    else if (temptask.TaskState == EFzTState.PaiMieFht)
                    {
                        // Read before anything else because every switch-off frame below uses this
                        // label's gateway, node or ThirdAddr. A group missing from LastFenZuLemp
                        // throws and ends the pass.
                        LempMieData lastLemp = LastFenZuLemp[fenzu];
                        //灯联特殊逻辑补货区分，分拣直接灭灯，优先灭灯，便于确认不显示后进行下一步
                        if (GetTaskType == 2)
                        {
                            // Same dictionary lookup as temptask, so chaxun refers to this group's
                            // task.
                            FenZuTask chaxun = OnlyOne.Intence.JPSFactory[fenzu];
                            // A new client is built on every tick that reaches this branch, and
                            // the query runs once per tick while the group waits here.
                            SqlSugarClient Client = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                            List<JianHuoLanZiHao> jianhuoList = Client.Queryable<JianHuoLanZiHao>().Where<JianHuoLanZiHao>(d => d.Job_No == chaxun.Job_No && d.bendian == GlobalSetting.bendian).ToList();
                            // While the query returns no rows for this job and bendian, the group
                            // hits the continue below on every tick and stays in PaiMieFht. It
                            // reaches TaskOver only on a tick when rows come back.
                            if (jianhuoList == null || jianhuoList.Count == 0)//不存在未激活的货位
                            {
                                // Only the Enqueue is guarded. The "F" frame is re-sent only if
                                // the label reports state 0 and no frame for it is still waiting.
                                // fhtbh is split on '-', so "A-12" gives case "A" and piece 12; a
                                // value without a numeric second part throws.
                                if (GateLemp[lastLemp.GatewayID.ToString() + "_" + lastLemp.NodeAddr].State == 0 && !LiangDengDataQueue.Any(d => d.GatewayID == lastLemp.GatewayID && d.NodeAddr == lastLemp.NodeAddr))//拍灭后只补亮一次
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = lastLemp.GatewayID,
                                    NodeAddr = lastLemp.NodeAddr,
                                    IsFmq = false,
                                    CaseUnit = chaxun.fhtbh.Split('-')[0],
                                    PieceUnit = int.Parse(chaxun.fhtbh.Split('-')[1]),
                                    Ldbs = "F",
                                    Interval = 0,DwSign=null,
                                    DdxsqStr = chaxun.fhtbh, ThirdAddr = lastLemp.ThirdAddr,
                                    Information = $"拍灯任务完成F，区域内全部电子标签显示复核台编号{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}"
                                });
                                // Skips every later step for this group on this tick, including
                                // the state change to TaskOver and the queueing on backDataQueue.
                                continue;
                            }
                        }
                            //处理已显示复核台完成后的灭灯--区域内全灭
                        temptask.TaskState = EFzTState.TaskOver;
                            // The state is set to TaskOver before the conversion, so the object
                            // passed to backDataQueue is built from a task that already reads
                            // TaskOver.
                            FenZuTask backTask = ElroLia.Model.TransClass<FenZuTask, FenZuTask>.Trans(temptask);

                            backDataQueue.Enqueue(backTask);

                            // FhtShowBs picks which labels drop the check-station display. With 1,
                            // every label of the group gets an "M" off frame with Interval -3.
                            if (FhtShowBs == 1)
                            {
                                if (FrmMain.isShowMx == 1) SetJPSTips("拍灭复核台后关闭全部标签：" + fenzu + "数量" + this.fenzuLemp[fenzu].Count.ToString());
                                foreach (LempContectTable lemp in this.fenzuLemp[fenzu])
                                {
                                    LiangDengDataQueue.Enqueue(new LempLiangData()
                                    {
                                        GatewayID = lemp.GatewayID,
                                        NodeAddr = int.Parse(lemp.NodeAddr),
                                        CaseUnit = "",
                                        PieceUnit = 0,
                                        Ldbs = "M",
                                        Interval = -3,
                                        DdxsqStr=lemp.Jwh,DwSign=null,
                                        ThirdAddr = lemp.ThirdAddr,
                                        Information = $"拍灭复核台后，灭掉其他显示复核台的标签:{fenzu}=G:{lemp.GatewayID}N:{lemp.NodeAddr}"
                                    });
                                }
                            }

                            // With 2, only the last label gets an "F" frame showing fhtbh, split
                            // on '-' as above.
                            if (FhtShowBs == 2)
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData()
                                {
                                    GatewayID = lastLemp.GatewayID,
                                    NodeAddr = lastLemp.NodeAddr,
                                    CaseUnit = temptask.fhtbh.Split('-')[0],
                                    PieceUnit =int.Parse( temptask.fhtbh.Split('-')[1]),
                                    Ldbs = "F",
                                    Interval = -3,
                                    DdxsqStr="",DwSign=null,
                                    ThirdAddr = lastLemp.ThirdAddr,
                                    Information = $"拍灭复核台后，灭掉其他显示复核台的标签:{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}"
                                });
                            }
                            // With 3, the labels in fenzuBjLemp for this group get the "F" frame.
                            // A group missing from fenzuBjLemp queues nothing here.
                            if (FhtShowBs == 3)
                            {
                                if (this.fenzuBjLemp.ContainsKey(fenzu))
                                {
                                    foreach (var bjLemp in this.fenzuBjLemp[fenzu])
                                    {
                                        LiangDengDataQueue.Enqueue(new LempLiangData()
                                        {
                                            GatewayID = bjLemp.GatewayID,
                                            NodeAddr = int.Parse(bjLemp.NodeAddr),
                                            CaseUnit = temptask.fhtbh.Split('-')[0],
                                            PieceUnit = int.Parse(temptask.fhtbh.Split('-')[1]),
                                            Ldbs = "F",
                                            Interval = -3,
                                            DwSign=null,
                                            DdxsqStr="",
                                            ThirdAddr = bjLemp.ThirdAddr,
                                            Information = $"拍灭复核台后，灭掉其他显示复核台的标签:{fenzu}=G:{bjLemp.GatewayID}N:{bjLemp.NodeAddr}"
                                        });
                                    }
                                }
                            }

                        // Each order display gets two off frames, one for the display (IsFmq
                        // false) and one for its buzzer (IsFmq true).
                        if (hasOrderShine)
                        {
                            //消除订单数量
                            if (FenOrderShine.ContainsKey(fenzu))
                            {
                                foreach (LempContectTable selectTemp in FenOrderShine[fenzu])
                                {
                                    if (FrmMain.isShowMx == 1) SetJPSTips("灭掉订单显示器:" + selectTemp.GatewayID.ToString() + "--" + selectTemp.NodeAddr + "=" + 0.ToString());
                                    LiangDengDataQueue.Enqueue(new LempLiangData()
                                    {
                                        GatewayID = selectTemp.GatewayID,
                                        NodeAddr = int.Parse(selectTemp.NodeAddr),
                                        IsFmq = false,
                                        FmqState = 0,
                                        Ldbs = "M",
                                        Interval = -3,DwSign=null,
                                        DdxsqStr="",
                                        ThirdAddr = lastLemp.ThirdAddr,
                                        Information = $"拍灭复核台后，灭掉订单显示器:{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}"
                                    });
                                    if (FrmMain.isShowMx == 1) SetJPSTips("灭掉蜂鸣器:" + selectTemp.GatewayID.ToString() + "--" + selectTemp.NodeAddr + "=" + 0.ToString());
                                    LiangDengDataQueue.Enqueue(new LempLiangData()
                                    {
                                        GatewayID = selectTemp.GatewayID,
                                        NodeAddr = int.Parse(selectTemp.NodeAddr),
                                        IsFmq = true,
                                        FmqState = 0,
                                        Ldbs = "M",
                                        Interval = -3,DwSign=null,
                                        DdxsqStr="",
                                        ThirdAddr = lastLemp.ThirdAddr,
                                        Information = $"拍灭复核台后，灭掉蜂鸣器:{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}"
                                    });
                                }
                            }
                        }
                        // Buzzer-off frames for every buzzer started in ToShowFht and recorded in
                        // LastFmAddr.
                        if (Last_FM == 1)
                        {
                            if (this.LastFmAddr.ContainsKey(fenzu))
                            {
                                // The count is read once, so frames added to the bag after this
                                // point stay there for a later pass. A failed TryTake leaves temp
                                // null, and that slot is skipped.
                                for (int i = this.LastFmAddr[fenzu].Count, j = 0; j < i; j++)
                                {
                                    LempLiangData temp;
                                    this.LastFmAddr[fenzu].TryTake(out temp);
                                    if (temp != null)
                                    {

                                        LiangDengDataQueue.Enqueue(new LempLiangData()
                                        {
                                            GatewayID = temp.GatewayID,
                                            NodeAddr = temp.NodeAddr,
                                            IsFmq = true,
                                            FmqState = 0,
                                            Ldbs = "M",
                                            Interval = -3,DwSign=null,
                                            ThirdAddr = lastLemp.ThirdAddr,
                                            DdxsqStr="",
                                            Information = $"拍灭复核台后，灭掉蜂鸣器:{fenzu}=G:{temp.GatewayID}N:{temp.NodeAddr}"
                                        });

                                    }

                                }

                            }
                            else
                            {
                                // No entry for the group means no buzzer was recorded for it. This
                                // is logged, and the task is still already in TaskOver.
                                SetJPSTips($"拍灭显示复核台的标签{fenzu}=G:{lastLemp.GatewayID}N:{lastLemp.NodeAddr}后，灭掉蜂鸣器发生异常:蜂鸣器地址未记录到当前分组");
                            }
                        }



                    }

                }
            }
            catch (Exception ex)
            {

                // Message and stack trace go to the tip log. Nothing is rethrown, so the timer
                // keeps running.
                SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：" + ex.Message + ex.StackTrace);
            }



        }



        /// <summary>
        /// 逻辑和普通的差不多，只是复核台的亮暗和普通显示不一样
        /// </summary>
        /// <param name="mx"></param>
        /// <param name="fenzu"></param>

        private void ChuLiLdRw(JobMx mx, string fenzu, string dot)
        {
            // Failures are logged here and never reach the caller. The caller still moves the
            // group to SendToWork even if this line's frames were only partly queued.
            try
            {
                // A null line queues nothing.
                if (mx != null)
                {
                    ///3位数码管类型的灯具显示NaNaN，不使用复合型，三位一窗，独立处理
                    if (mx.Lemp.LempType == 6)
                    {
                        // Type 6 labels show at most three digits, so the quantity is sent as a
                        // run of frames of at most 999 each. For shl = 2500, rest goes 1501, then
                        // 502, then -497, and the frames carry 999, 999 and 502 (502 = -497 +
                        // 999), which add up to 2500. For shl = 999, rest is 0 and one frame of 999
                        // is sent. For shl = 0, rest is -999 and a single frame of 0 is sent. The
                        // do-while always sends at least one frame.
                        int qty = 999;
                        // For type 6 the frames carry no location or dot, only the quantity, the
                        // unit sign and the jwh.
                        int rest = mx.shl;
                        do
                        {
                            rest = (rest - qty);
                            // qty changes only on the last pass, when the remainder is below 999.
                            // That final frame carries the remainder instead of a full 999.
                            if (rest < 0) { qty = rest + qty; }
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = mx.Lemp.GatewayID,
                                NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                                CaseUnit = "",
                                PieceUnit = qty,
                                Ldbs = "N",
                                Interval = 0,
                                DdxsqStr = mx.jwh,
                                DwSign = mx.dw,
                                ThirdAddr = mx.Lemp.ThirdAddr,
                                Information = $"3位一窗标签亮N-拣货任务-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}数量{qty}",
                                ID = mx.ID
                            });
                        } while (rest > 0);
                    }
                    ///为新逻辑，新表支持的，集成商家的物料数量，货位号，批号，复核台编号全标签显示
                    else if (mx.Lemp.LempType == 8 || mx.Lemp.LempType == 10)
                    {
                        
                        // Types 8 and 10 get a single "N" frame holding location (Hang + Lie),
                        // full quantity and dot together, with no length limit applied here.
                        LiangDengDataQueue.Enqueue(new LempLiangData()
                        {
                            GatewayID = mx.Lemp.GatewayID,
                            NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                            CaseUnit = mx.Lemp.Hang + mx.Lemp.Lie,
                            PieceUnit = mx.shl,
                            Ldbs = "N",
                            Interval = 0,
                            Dot = dot,
                            DwSign = mx.dw,
                            DdxsqStr = mx.jwh,
                            ThirdAddr = mx.Lemp.ThirdAddr,
                            Information = $"标签亮C-拣货任务-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}货位{mx.Lemp.Hang + mx.Lemp.Lie}数量{mx.shl}",
                            ID = mx.ID
                        });

                    }
                    else
                    {
                        //保留新版的：显示批号，显示货位，灯具自带的数模白动切换
                        #region 直通式亮灯
                        int Blwei = 5;
                        // Blwei is how many trailing batch characters are shown. Bllwei is the
                        // largest quantity sent together with the location in one "C" frame. With
                        // a unit sign present the limit drops by one digit.
                        int Bllwei = 999;
                        // Type 0 allows 6 batch characters and up to 9999 (or 999 with a unit).
                        // Other types allow 5 characters and up to 999 (or 99 with a unit).
                        if (mx.Lemp.LempType == 0)
                        {
                            Blwei = 6;
                            Bllwei = string.IsNullOrWhiteSpace(mx.dw) ? 9999 : 999;
                        }
                        else
                        {
                            Bllwei = string.IsNullOrWhiteSpace(mx.dw) ? 999 : 99;
                        }

                        // The batch frame goes first, so it is queued ahead of this line's
                        // quantity frames. Example: pihao "ABC123456" with Blwei 5 shows "23456".
                        if (ShowPihao && !string.IsNullOrWhiteSpace(mx.pihao))
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = mx.Lemp.GatewayID,
                                NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                                CaseUnit = mx.pihao.Length > Blwei ? mx.pihao.Substring(mx.pihao.Length - Blwei) : mx.pihao,
                                PieceUnit = 0,
                                Ldbs = "P",//P,常量，表示亮批号
                                Interval = 0,
                                Dot = dot,
                                DwSign = null,
                                DdxsqStr = mx.jwh,
                                ThirdAddr = mx.Lemp.ThirdAddr,
                                Information = $"标签亮P-批号-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}批号{mx.pihao}",
                                ID = mx.ID
                            });
                        }
                        // Quantities over the limit are split into an "H" location frame followed
                        // by an "N" quantity frame. Example: type 0 with a unit and shl 1200
                        // exceeds 999, giving H then N. shl 500 stays in one "C" frame.
                        if (mx.shl > Bllwei)
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = mx.Lemp.GatewayID,
                                NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                                CaseUnit = mx.Lemp.Hang + mx.Lemp.Lie,
                                PieceUnit = 0,
                                Ldbs = "H",//H标签显示货位
                                Interval = 0,
                                Dot = dot,
                                DwSign = null,
                                DdxsqStr = mx.jwh,
                                ThirdAddr = mx.Lemp.ThirdAddr,
                                Information = $"标签亮H-拣货任务显示货位-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}货位{mx.Lemp.Hang + mx.Lemp.Lie}",
                                ID = mx.ID
                            });
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = mx.Lemp.GatewayID,
                                NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                                CaseUnit = "",
                                PieceUnit = mx.shl,
                                Ldbs = "N",
                                Interval = 0,
                                Dot = dot,
                                DwSign = mx.dw,
                                DdxsqStr = mx.jwh,
                                ThirdAddr = mx.Lemp.ThirdAddr,
                                Information = $"标签亮N-拣货任务-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}数量{mx.shl}",
                                ID = mx.ID
                            });
                        }
                        else
                        {
                            // Quantities within the limit, including zero, go out as one "C" frame
                            // carrying both location and quantity.
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = mx.Lemp.GatewayID,
                                NodeAddr = int.Parse(mx.Lemp.NodeAddr),
                                CaseUnit = mx.Lemp.Hang + mx.Lemp.Lie,
                                PieceUnit = mx.shl,
                                Ldbs = "C",
                                Interval = 0,
                                Dot = dot,
                                DwSign = mx.dw,
                                DdxsqStr = mx.jwh,
                                ThirdAddr = mx.Lemp.ThirdAddr,
                                Information = $"标签亮C-拣货任务-任务{fenzu}=G:{mx.Lemp.GatewayID}N:{mx.Lemp.NodeAddr}Job:{mx.Job_No},ID{mx.ID}货位{mx.Lemp.Hang + mx.Lemp.Lie}数量{mx.shl}",
                                ID = mx.ID
                            });
                        }

                        #endregion
                    }

                }
            }
            catch (Exception ex)
            {
                // Frames queued before the failure stay in the queue. For example, a batch frame
                // may already be queued when a later frame throws.
                SetJPSTips("处理亮灯任务：" + ex.Message + ex.StackTrace);
            }



        }
    }
    #endregion
}
