/*
 * Handles one scanned basket per timer tick and assigns the matching pick task to its zone. It
 * takes a LanZiData from SaoLanZiQueue. It then matches the scan against the task list in taskHz
 * and the per-zone task held in OnlyOne.Intence.JPSFactory. Any label output goes to
 * LiangDengDataQueue, and any write-back record goes to backDataQueue. In mode 1 (GetTaskType ==
 * 1) it builds a FenZuTask from the matched task and hands it to the zone; in mode 2 it records
 * the basket against the zone's active task. Every refusal both lights a code on the zone's labels
 * and logs a tip through SetJPSTips.
 */
using CalvaRia.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {
        /// <summary>
        /// 扫篮子后
        /// </summary>
        /// <param name="obj"></param>
        void tiChuLiLanZi_Tick(object obj)
        {
            // Checked before dequeuing, so a cancelled run leaves any queued scans in
            // SaoLanZiQueue untouched.
            if (tokenJPS.IsCancellationRequested)
            {
                return;
            }
            // Only one scan is taken per tick; a null entry is consumed and dropped.
            if (!SaoLanZiQueue.TryDequeue(out LanZiData lz) || lz == null)
            {
                return;
            }
            try
            {
                // fenzu is read once from the scan; every later lookup in FenOrderShine,
                // JPSFactory and taskHz uses this zone key.
                string fenzu = lz.FenZu;

                // A fixed basket code, compared after ToLower so case does not matter, acts as a
                // restart command for the zone rather than a real basket.
                if (lz.Lzh.ToLower() == "zzsk66009393")
                {
                    // Relighting happens only in mode 1 with order labels, but RestartJPS below
                    // runs whenever the code is scanned.
                    if (hasOrderShine && GetTaskType == 1)
                    {
                        // Only a zone holding a task with lines has a basket number to show again.
                        if (FenOrderShine.ContainsKey(fenzu) && OnlyOne.Intence.JPSFactory.ContainsKey(fenzu) && OnlyOne.Intence.JPSFactory[fenzu].Details.Count > 0)
                        {
                            // The label shows the lzh of the zone task's first line, so the
                            // operator sees which basket the zone is still working on.
                            foreach (LempContectTable dzbq in FenOrderShine[lz.FenZu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData
                                {
                                    GatewayID = dzbq.GatewayID,
                                    NodeAddr = int.Parse(dzbq.NodeAddr),
                                    IsFmq = false,
                                    PieceUnit = 0,
                                    Ldbs = "0",
                                    Interval = 0,
                                    DwSign = null,
                                    DdxsqStr = ((BiaoQianHcMx) OnlyOne.Intence.JPSFactory[fenzu].Details[0]).lzh,
                                    ThirdAddr = dzbq.ThirdAddr,
                                    Information = string.Format("重新点亮分组{0}未完成的任务:{1}=G:{2}N:{3}，篮子号{4}",fenzu ,lz.FenZu, dzbq.GatewayID, dzbq.NodeAddr, ((BiaoQianHcMx)OnlyOne.Intence.JPSFactory[fenzu].Details[0]).lzh)
                                });
                            }
                        }
                    }
                    // The return keeps the restart scan from being treated as a basket lookup.
                    RestartJPS(lz.FenZu);
                    return;
                }

				// Everything from here sits inside the try, so a failure in any later step is only
				// logged by the catch at the end.
				SetJPSTips("开始处理篮子号：" + lz.Lzh);

				//查询此篮子，可以回写任务
				if (GetTaskType == 1)
				{
                    // A task whose lines all have jkbs 2 counts as finished but not yet written
                    // back; All is also true for an empty dzbqMx, so a task with no lines matches
                    // too.
                    TaskDataModel backTask = taskHz.FirstOrDefault(d => d.dzbqMx.All(a => a.jkbs == 2) && d.Fenzu == fenzu);
                    if (backTask != null)
                    {
                        // Each copied line gets State = true regardless of its jkbs; the
                        // write-back does not stop the scan from being handled further.
                        List<JobMx> backDetails = backTask.dzbqMx.Select(m => new JobMx
                        {
                            shans = m.shans,
                            shl = m.shl,
                            sjshl = m.sjshl,
                            spid = m.spid,
                            State = true,
                            dj_sn = m.dj_sn,
                            color = m.color,
                            djbh = m.djbh,
                            dw = m.dw,
                            ID = m.ID,
                            jhwctime = m.jhwctime,
                            jkbs = m.jkbs,
                            Job_No = m.Job_No,
                            jwh  =m.jwh,
                            lzh = m.lzh,
                            PickupName = m.PickupName,
                            pihao = m.pihao,
                            shengccj =m.shengccj,
                            spmch = m.spmch,
                            Shpgg = m.Shpgg,
                            yxqz = m.yxqz
                        }).ToList();
                        //处理分区任务 开始回写
                        backDataQueue.Enqueue(
                            new FenZuTask
                            {
                                Job_No = backTask.Job_No,
                                rwbs = backTask.dzbqHz.rwbs,
                                fhtbh = backTask.dzbqHz.fhtbh,
                                bgyrq = backTask.dzbqHz.bgyrq,
                                ID = backTask.ID,
                                jhwctime = backTask.dzbqHz.jhwctime,
                                jkbs = backTask.jkbs,
                                tms = backTask.dzbqHz.tms,
                                up_bj = backTask.dzbqHz.up_bj,
                                MxCount = backTask.dzbqMx.Count,
                                TaskState = EFzTState.Default,
                                Details = backDetails
                            }
                        );
                        // Only the first such task in the zone is written back per scan; others
                        // wait for later scans.
                        SetJPSTips("存在未回写单据，已回写！" + backTask.Job_No);
                    }

                    // The zone accepts a new basket only once its current task is TaskOver or the zone
                    // has no entry. Otherwise the labels show "E" plus the current basket number
                    // and the scan is refused.
                    if (OnlyOne.Intence.JPSFactory.ContainsKey(fenzu) && OnlyOne.Intence.JPSFactory[fenzu].TaskState != EFzTState.TaskOver)
                    {
                        // In this and the later refusal branches, the "E" prefix on the label
                        // marks a refused scan and is followed by the basket the zone is still
                        // bound to.
                        if (hasOrderShine && GetTaskType == 1)
                        {
                            if (FenOrderShine.ContainsKey(fenzu))
                            {
                                foreach (LempContectTable dzbq in FenOrderShine[lz.FenZu])
                                {
                                    LiangDengDataQueue.Enqueue(new LempLiangData
                                    {
                                        GatewayID = dzbq.GatewayID,
                                        NodeAddr = int.Parse(dzbq.NodeAddr),
                                        IsFmq = false,
                                        PieceUnit = 0,
                                        Ldbs = "0",
                                        Interval = 0,
                                        DwSign = null,
                                        DdxsqStr = "E"+((BiaoQianHcMx) OnlyOne.Intence.JPSFactory[fenzu].Details[0]).lzh,
                                        ThirdAddr = dzbq.ThirdAddr,
                                        Information = string.Format("分组{0}存在未完成的任务:{1}=G:{2}N:{3}，篮子号{4}", fenzu, lz.FenZu, dzbq.GatewayID, dzbq.NodeAddr, ((BiaoQianHcMx)OnlyOne.Intence.JPSFactory[fenzu].Details[0]).lzh)
                                    });
                                }
                            }
                        }
                        // The return means a busy zone never reaches the task matching below, so
                        // the AddTask branch further down only meets a TaskOver zone or a missing
                        // entry.
                        SetJPSTips("分组" + fenzu + "当前存在未完成任务，无法触发篮子号" + lz.Lzh + "的检索");
                        return;
                    }

                    // "00" is the zone shown when the scanned basket has no open task anywhere.
                    string nextFzh = "00";

                    TaskDataModel matchTaskData = null;

                    // A partly done task in this zone has some lines at jkbs 2 and some not; it
                    // has priority over any fresh task for the scanned basket.
                    TaskDataModel partTask = taskHz.FirstOrDefault(d =>
                    d.Fenzu == fenzu &&
                    d.dzbqMx.Any(s => s.jkbs == 2) &&
                    d.dzbqMx.Any(s => s.jkbs != 2));

                    if (partTask != null)
                    {
                        // Rescanning the same basket resumes the partly done task; any other
                        // basket is refused with "E" plus the unfinished basket number.
                        if (partTask.Lzh == lz.Lzh)
                        {
                            matchTaskData = partTask;
                        }
                        else
                        {
                            // Like the busy-zone case, a refused scan shows which basket must be
                            // finished first.
                            if (hasOrderShine && GetTaskType == 1)
                            {
                                if (FenOrderShine.ContainsKey(fenzu))
                                {
                                    foreach (LempContectTable dzbq in FenOrderShine[lz.FenZu])
                                    {
                                        LiangDengDataQueue.Enqueue(new LempLiangData
                                        {
                                            GatewayID = dzbq.GatewayID,
                                            NodeAddr = int.Parse(dzbq.NodeAddr),
                                            IsFmq = false,
                                            PieceUnit = 0,
                                            Ldbs = "0",
                                            Interval = 0,
                                            DwSign = null,
                                            DdxsqStr = "E"+partTask.Lzh,
                                            ThirdAddr = dzbq.ThirdAddr,
                                            Information = string.Format("分组{0}存在未完成的任务:{1}=G:{2}N:{3}，篮子号{4}", fenzu, lz.FenZu, dzbq.GatewayID, dzbq.NodeAddr, partTask.Lzh)
                                        });
                                    }
                                }
                            }
                            SetJPSTips("分组" + fenzu + "存在篮子号" + partTask.Lzh + "未完成的任务");
                            return;
                        }
                    }
                    else
                    {

                        // This search is not limited to the zone, so it can find the basket's task
                        // in another zone and report that zone to the operator.
                        List<TaskDataModel> basketTasks = taskHz.Where(d => d.Lzh == lz.Lzh && d.dzbqMx.All(s => s.jkbs != 2)).ToList();
                        if (basketTasks.Count == 0)
                        {
                            matchTaskData = null;//fzh=00
                        }
                        else
                        {
                            // matchTaskData stays null if the basket's only open tasks belong to
                            // other zones.
                            matchTaskData = basketTasks.FirstOrDefault(d => d.Fenzu == fenzu);
                            // nextFzh is taken from the first found task in any zone, so a basket
                            // with a task only in zone "03" leads to "030000" on the labels below;
                            // a null Fenzu falls back to "00".
                            nextFzh = basketTasks.FirstOrDefault()?.Fenzu;
                            if (nextFzh == null)
                                nextFzh = "00";
                        }
                    }



                    // Reached when no task matches the scan: either the basket is unknown
                    // ("000000") or it belongs to the zone named in the first two characters.
                    if (matchTaskData == null)
                    {
 
                        if (hasOrderShine && GetTaskType == 1)
                        {
                            if (FenOrderShine.ContainsKey(fenzu))
                            {
                                foreach (LempContectTable dzbq in FenOrderShine[lz.FenZu])
                                {
                                    LiangDengDataQueue.Enqueue(new LempLiangData
                                    {
                                        GatewayID = dzbq.GatewayID,
                                        NodeAddr = int.Parse(dzbq.NodeAddr),
                                        IsFmq = false,
                                        PieceUnit = 0,
                                        Ldbs = "0",
                                        Interval = 0,
                                        DwSign = null,
                                        DdxsqStr = nextFzh + "0000",
                                        ThirdAddr = dzbq.ThirdAddr,
                                        Information = string.Format("不存在该篮子{0}的任务:{1}=G:{2}N:{3}，篮子号{4}", lz.Lzh, lz.FenZu, dzbq.GatewayID, dzbq.NodeAddr, lz.Lzh)
                                    });
                                }
                            }

                        }


                        SetJPSTips("分组" + fenzu + "不存在该篮子" + lz.Lzh + "的任务+" + nextFzh + "0000");                       
                        return;
                    }


                    // details collects one JobMx per shelf position and state, built from
                    // matchTaskData's lines.
                    List<JobMx> details = new List<JobMx>();
                    foreach (dzbq_mx m in matchTaskData.dzbqMx)
                    {
                        // State is computed from the original jkbs, before a jkbs of 1 is changed
                        // to 4 below, so such a line ends up with State false and jkbs 4.
                        JobMx jobm = new JobMx
                        {
                            shans = m.shans,
                            shl = m.shl,
                            sjshl = m.sjshl,
                            spid = m.spid,
                            State = m.jkbs != 1,
                            dj_sn = m.dj_sn,
                            color = m.color,
                            djbh = m.djbh,
                            dw = m.dw,
                            ID = m.ID,
                            jhwctime = m.jhwctime,
                            jkbs = m.jkbs,
                            Job_No = m.Job_No,
                            jwh = m.jwh,
                            lzh = m.lzh,
                            PickupName = m.PickupName,
                            pihao = m.pihao,
                            shengccj = m.shengccj,
                            spmch = m.spmch,
                            Shpgg = m.Shpgg,
                            yxqz = m.yxqz
                        };
                        // A line whose jwh matches no shelf label is logged and dropped, as when
                        // jobs are read in.
                        LempContectTable lempc = lempList.FirstOrDefault(d => d.Jwh == m.jwh);
                        // A skipped line is missing from the zone's task, but the task is still
                        // created from the remaining lines.
                        if (lempc == null)
                        {
                            SetJPSTips("架位号" + m.jwh + "没有映射电子标签");
                            continue;
                        }
                        // A line whose label belongs to another zone is also skipped, so the zone
                        // only receives lines for its own shelves.
                        if (fenzu != lempc.FenZu)
                        {
                            SetJPSTips("分组" + fenzu + "扫篮子分配任务时，发现数据有异常。同一个篮子号" + lz.Lzh + "的任务，不能属于不同的分区");
                            continue;
                        }
                        jobm.Lemp = lempc;
                        // The change is written to the source dzbq_mx as well, so taskHz itself
                        // records the line as taken.
                        if (m.jkbs == 1)
                        {
                            m.jkbs = 4;
                            jobm.jkbs = 4;
                        }
                        // Lines of one state at the same shelf position are merged by adding their
                        // shl into the first one; the later line's other fields are dropped.
                        JobMx jobMx = details.FirstOrDefault(d => d.jwh == m.jwh && d.State == jobm.State);
                        // Example: two lines at jwh A, shl 3 and 2, both jkbs 1, become one JobMx
                        // with shl 5.
                        if (jobMx != null)
                        {
                            jobMx.shl += m.shl;
                        }
                        else
                            details.Add(jobm);
                    }
                    //处理分区任务

                    FenZuTask task = new FenZuTask
                    {
                        Job_No = matchTaskData.dzbqHz.Job_No,
                        rwbs = matchTaskData.dzbqHz.rwbs,
                        fhtbh = matchTaskData.dzbqHz.fhtbh,
                        bgyrq = matchTaskData.dzbqHz.bgyrq,
                        ID = matchTaskData.dzbqHz.ID,
                        jhwctime = matchTaskData.dzbqHz.jhwctime,
                        jkbs = matchTaskData.dzbqHz.jkbs,
                        tms = matchTaskData.dzbqHz.tms,
                        up_bj = matchTaskData.dzbqHz.up_bj,
                        MxCount = details.Where(d => d.jkbs == 4).Count(),
                        TaskState = EFzTState.Default,
                        Details = details
                    };
     

                    // MxCount counts merged entries with jkbs 4, not raw lines, so the two lines
                    // at jwh A above count as 1. Marking the whole task 4 happens before the zone
                    // hand-off is checked.
                    matchTaskData.jkbs = 4;

                    // An existing zone takes the task only when it is TaskOver; a zone not yet in
                    // JPSFactory always takes it. AddTask is expected to create the entry, since
                    // TaskState is set on it straight after.
                    if (OnlyOne.Intence.JPSFactory.ContainsKey(fenzu))
                    {
                        if (OnlyOne.Intence.JPSFactory[fenzu].TaskState == EFzTState.TaskOver)
                        {
                            OnlyOne.Intence.AddTask(fenzu, task);
                            OnlyOne.Intence.JPSFactory[fenzu].TaskState = EFzTState.NeedSendToWork;
                        }
                    }
                    else
                    {
                        OnlyOne.Intence.AddTask(fenzu, task);
                        OnlyOne.Intence.JPSFactory[fenzu].TaskState = EFzTState.NeedSendToWork;
                    }

                    // The buzzer entry is queued before the basket number, which the block at the
                    // end also queues for mode 1, so both reach the zone's labels in that order.
                    if (hasOrderShine)
                    {
                        //任务工作站
                        if (FenOrderShine.ContainsKey(fenzu))
                        {
                            foreach (LempContectTable dzbq in FenOrderShine[fenzu])
                            {
                                LiangDengDataQueue.Enqueue(new LempLiangData
                                {
                                    GatewayID = dzbq.GatewayID,
                                    NodeAddr = int.Parse(dzbq.NodeAddr),
                                    IsFmq = true,
                                    FmqState = 2,
                                    Ldbs = "O",
                                    Interval = 0,
                                    DdxsqStr = "",
                                    DwSign = null,
                                    ThirdAddr = dzbq.ThirdAddr,
                                    Information = string.Format("扫篮子后，蜂鸣器响起{0}=G:{1}N:{2}", fenzu, dzbq.GatewayID, dzbq.NodeAddr)
                                });
                            }
                        }

                    }
                }

                // Mode 2 records the basket only while the zone's task is active, neither TaskOver nor
                // Default; otherwise the method returns before the basket number is shown.
                if (GetTaskType == 2)
                {
                    // A zone with no entry, a finished task, or a task still in Default is skipped
                    // silently; no tip is logged.
                    if (!OnlyOne.Intence.JPSFactory.ContainsKey(fenzu) ||
                        OnlyOne.Intence.JPSFactory[fenzu].TaskState == EFzTState.TaskOver ||
                    OnlyOne.Intence.JPSFactory[fenzu].TaskState == EFzTState.Default)
                    {
                        return;
                    }

                    FenZuTask zoneTask = OnlyOne.Intence.JPSFactory[fenzu];

                    // fhtbh is split on '-' into its first and second parts; for "A-B" this gives
                    // fhtbh "A" and zcwbh "B". A value without '-' has no second part and ends in
                    // the catch.
                    JianHuoLanZiHao lanzi = new JianHuoLanZiHao
                    {
                        createtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        fhtbh = zoneTask.fhtbh.Split('-')[0],
                        zcwbh = zoneTask.fhtbh.Split('-')[1],
                        zt = 0,
                        Job_No = zoneTask.Job_No,
                        lzh = lz.Lzh,
                        is_qr = "否"
                    };

                    // backDataQueue takes both FenZuTask and JianHuoLanZiHao objects, so its
                    // consumer must handle either type.
                    backDataQueue.Enqueue(lanzi);

                }

                // Reached after a successful assignment in mode 1 or a recorded basket in mode 2;
                // every refusal path has already returned.
                if (hasOrderShine && GetTaskType != 0)
                {
                    //任务工作站
                    if (FenOrderShine.ContainsKey(fenzu))
                    {
                        // lz.FenZu is the same value as fenzu, so the key checked above is the one
                        // indexed here.
                        foreach (LempContectTable dzbq in FenOrderShine[lz.FenZu])
                        {
                            LiangDengDataQueue.Enqueue(new LempLiangData
                            {
                                GatewayID = dzbq.GatewayID,
                                NodeAddr = int.Parse(dzbq.NodeAddr),
                                IsFmq = false,
                                PieceUnit = 0,
                                Ldbs = "0",
                                Interval = 0,
                                DdxsqStr = lz.Lzh,
                                DwSign = null,
                                ThirdAddr = dzbq.ThirdAddr,
                                Information = string.Format("扫描篮子号后，篮子号显示在电子标签上:{0}=G:{1}N:{2}，篮子号{3}", lz.FenZu, dzbq.GatewayID, dzbq.NodeAddr, lz.Lzh)
                            });
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // The scan has already been dequeued, so after an exception (for example a
                // non-numeric NodeAddr in int.Parse) it is logged but not handled again.
                SetJPSTips("扫描篮子后进行的逻辑处理时发生异常：" + ex.Message + ex.StackTrace);
            }
        }

    }
}
