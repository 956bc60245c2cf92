/*
 * Turns lighting requests into driver commands, and driver messages into work items for the rest
 * of the helper. ChuLiLdFht and ReLightLemp only enqueue LempLiangData entries onto
 * LiangDengDataQueue. tiLiangDeng_Tick drains that queue one entry per call: it looks the tag up
 * in GateLemp by gateway and node, tracks its lit/off State, and calls the driver chosen by
 * GlobalSetting.cj and the tag's LempType. tiReciveMsg_Tick polls the chosen driver for one
 * incoming message per call and forwards most recognised commands to MieDengDataQueue. Each tick
 * method uses its own Interlocked flag, so an overlapping call returns at once. Display text saved
 * in LightDataRecord.GateLempData starts with the mode letter, which is the format ReLightLemp
 * parses to resend a tag's last content.
 */
using CalvaRia.Model;
using RYB_PTL_API;
using SocketServer;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {
        #region 点亮分组复核灯

        /// <summary>
        /// 发送点亮分组
        /// </summary>
        /// <param name="fenzu">分组</param>
        private void ChuLiLdFht(FenZuTask task, string fenzu)
        {
            // Any exception, such as an unparsable NodeAddr or a station number without '-', is
            // only logged. Entries enqueued before the throw stay queued, and the task state keeps
            // its old value.
            try
            {
                // hasOrderShine adds order-display and buzzer output on top of whichever FhtShowBs
                // mode below applies; the two settings are not exclusive.
                if (hasOrderShine)
                {
                    if (FenOrderShine.ContainsKey(fenzu))
                    {
                        // Each order display in the group gets two entries in this order: the
                        // station number as text in mode O, then a buzzer entry with FmqState 2.
                        // The tick sends them one per call.
                        foreach (var item in FenOrderShine[fenzu])
                        {
                            // DdxsqStr carries the whole station number, for example "A-3", as the
                            // text for the order display.
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = item.GatewayID,
                                NodeAddr = int.Parse(item.NodeAddr),
                                IsFmq = false,
                                PieceUnit = 0,
                                Ldbs = "O",
                                Interval = 0,
                                DwSign = null,
                                DdxsqStr = task.fhtbh,
                                ThirdAddr = item.ThirdAddr,
                                Information = string.Format("拍灯任务完成O，订单显示器显示复核台编号{0}=G:{1}N:{2}", fenzu, item.GatewayID, item.NodeAddr)
                            });
                            // For order-display tags the tick sends any IsFmq entry straight to
                            // the buzzer call without checking or changing State.
                            LiangDengDataQueue.Enqueue(new LempLiangData()
                            {
                                GatewayID = item.GatewayID,
                                NodeAddr = int.Parse(item.NodeAddr),
                                IsFmq = true,
                                FmqState = 2,
                                Ldbs = "O",
                                Interval = 0,
                                DwSign = null,
                                DdxsqStr = "",
                                ThirdAddr = item.ThirdAddr,
                                Information = string.Format("拍灯任务完成O，蜂鸣器响起{0}=G:{1}N:{2}", fenzu, item.GatewayID, item.NodeAddr)
                            });
                        }
                    }
                    // In mode 0 the task reaches ShowFht only here. So with mode 0 and
                    // hasOrderShine false, this method leaves the task state unchanged.
                    if (this.FhtShowBs == 0)
                        task.TaskState = EFzTState.ShowFht;
                }
                // Modes 1 to 3 show the station number on picking tags in mode F. FhtShowBs is
                // compared in separate ifs, so exactly one of these blocks runs for a given value.
                if (this.FhtShowBs == 1)
                {
                    if (!fenzuLemp.ContainsKey(fenzu))
                    {
                        SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：分组内部标签列表中不包含分组" + fenzu);
                        // The task is left unfinished when the group has no tag list, so its state
                        // does not reach ShowFht.
                        return;
                    }
                    foreach (var item in fenzuLemp[fenzu])
                    {
                        // fhtbh is split at '-'. For "A-3" the case part is "A" and the piece
                        // count is 3. If the second part is not a number, int.Parse throws, which
                        // skips the remaining tags and the state change.
                        LiangDengDataQueue.Enqueue(new LempLiangData()
                        {
                            GatewayID = item.GatewayID,
                            NodeAddr = int.Parse(item.NodeAddr),
                            CaseUnit = task.fhtbh.Split('-')[0],
                            PieceUnit = int.Parse(task.fhtbh.Split('-')[1]),
                            Ldbs = "F",
                            Interval = 0,
                            DwSign = null,
                            DdxsqStr = "",
                            ThirdAddr = item.ThirdAddr,
                            Information = string.Format("拍灯任务完成F，区域内全部电子标签显示复核台编号{0}=G:{1}N:{2}", fenzu, item.GatewayID, item.NodeAddr)
                        });
                    }
                    // The state changes only after every tag of the group has been queued.
                    task.TaskState = EFzTState.ShowFht;
                }
                if (this.FhtShowBs == 2)
                {
                    // Mode 2 targets a single tag, the last one recorded for the group. Its
                    // NodeAddr is already numeric and is used without parsing.
                    var dataModel = LastFenZuLemp[fenzu];
                    LiangDengDataQueue.Enqueue(new LempLiangData()
                    {
                        GatewayID = dataModel.GatewayID,
                        NodeAddr = dataModel.NodeAddr,
                        CaseUnit = task.fhtbh.Split('-')[0],
                        PieceUnit = int.Parse(task.fhtbh.Split('-')[1]),
                        Ldbs = "F",
                        Interval = 0,
                        DwSign = null,
                        DdxsqStr = "",
                        ThirdAddr = dataModel.ThirdAddr,
                        Information = string.Format("拍灯任务完成F，最后一个拍灯标签显示复核台编号{0}=G:{1}N:{2}", fenzu, dataModel.GatewayID, dataModel.NodeAddr)
                    });
                    task.TaskState = EFzTState.ShowFht;
                }
                if (this.FhtShowBs == 3)
                {
                    // Mode 3 is mode 1 limited to the group's marked tags, with the same early
                    // return when the group has no list.
                    if (!fenzuBjLemp.ContainsKey(fenzu))
                    {
                        SetJPSTips("依据当前任务实例发送亮灯任务时发生异常：分组内部标记的标签列表中不包含分组" + fenzu);
                        return;
                    }
                    foreach (var item in fenzuBjLemp[fenzu])
                    {
                        LiangDengDataQueue.Enqueue(new LempLiangData()
                        {
                            GatewayID = item.GatewayID,
                            NodeAddr = int.Parse(item.NodeAddr),
                            CaseUnit = task.fhtbh.Split('-')[0],
                            PieceUnit = int.Parse(task.fhtbh.Split('-')[1]),
                            Ldbs = "F",
                            Interval = 0,
                            DwSign = null,
                            DdxsqStr = "",
                            ThirdAddr = item.ThirdAddr,
                            Information = string.Format("拍灯任务完成F，区域内标记的电子标签显示复核台编号{0}=G:{1}N:{2}", fenzu, item.GatewayID, item.NodeAddr)
                        });
                    }
                    task.TaskState = EFzTState.ShowFht;
                }

            }
            catch (Exception ex) { SetJPSTips("处理标签显示复核台任务出错" + ex.Message); }
        }

        #endregion

        #region 亮灯定时器  把已排序的数据发送
        /// <summary>
        /// Runs once per timer period with an unused state object. Each call sends at most one
        /// queued entry, so the timer period sets the sending rate for all tags together.
        /// </summary>
        private void tiLiangDeng_Tick(object obj)
        {
            // After cancellation, queued entries stay where they are and nothing more is sent.
            if (tokenTotall.IsCancellationRequested)
            {
                return;
            }

            // Exchange sets the flag and returns its previous value. A result of 1 means an
            // earlier call is still running, so this call leaves the queue alone. Every exit path
            // below must set lightLock back to 0, or all later calls return here and sending
            // stops.
            if (Interlocked.Exchange(ref lightLock, 1) == 1) return;

            try
            {
                // An empty queue does nothing, and the flag is released at the end.
                if (LiangDengDataQueue.TryDequeue(out LempLiangData item))
                {
                    if (item != null)
                    {
                        var str = "";
                        try
                        {
                            // Tags are keyed "GatewayID_NodeAddr".
                            if (!GateLemp.ContainsKey(item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()))
                            {
                                this.lightLock = 0;
                                SetJPSTips("从标签队列取数据发生异常：" + string.Format("{0},{1}不存在GateLemp中", item.GatewayID, item.NodeAddr));
                                return;
                            }
                            var LightDataModel = GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()];
                            // LempType selects the driver call below. TaskType decides which of
                            // the task-type blocks run; these are independent ifs, so every block
                            // whose check passes sends its own command.
                            var LempType = LightDataModel.LempType;
                            if (IsPickType(LightDataModel.TaskType))//拍灯
                            {
                                //电子标签器
                                if (IsPickLemp(LempType))
                                {
                                    //亮蜂鸣器
                                    if (item.IsFmq && this.Last_FM == 1)
                                    {
                                        // A buzzer entry goes out here only when Last_FM is 1, and
                                        // it bypasses the State bookkeeping. With any other
                                        // Last_FM value, the same entry falls through to the tag
                                        // logic below.
                                        if (FrmMain.isShowMx == 1)
                                            SetJPSTips(string.Format("即将{0}蜂鸣器：{1}-{2}", item.Interval == -3 ? "熄灭" : "点亮", item.GatewayID, item.NodeAddr));
                                        LED.AB_AHA_DspStr(item.GatewayID, item.NodeAddr, item.Ldbs, item.DdxsqStr, item.IsFmq, (short)item.FmqState, (byte)(LightDataModel.Color ?? 0), item.Interval);
                                    }
                                    else
                                    {
                                        // An Interval of -3 is the off request, as the log texts
                                        // show. An off request for a tag whose State is already 0
                                        // is dropped without logging, and the flag is released.
                                        if (GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].State == 0 && item.Interval == -3) { lightLock = 0; return; }
                                        // A light request for a tag that is still lit is not sent
                                        // over the current display. It is parked in that tag's own
                                        // queue in DengWaitingDataQueue, and str marks the log
                                        // line as delayed.
                                        if (GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].State == 1 && item.Interval != -3)
                                        {
                                            if (!DengWaitingDataQueue.ContainsKey(item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()))
                                            {
                                                DengWaitingDataQueue.TryAdd(item.GatewayID.ToString() + "_" + item.NodeAddr.ToString(), new ConcurrentQueue<LempLiangData>());
                                            }
                                            DengWaitingDataQueue[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].Enqueue(item);
                                            str = "--延迟点亮";
                                        }
                                        else
                                        {
                                            if (FrmMain.isShowMx == 1)
                                                SetJPSTips(string.Format("即将{0}标签：{1}-{2}-{3};dot:{4}", item.Interval == -3 ? "熄灭" : "点亮", item.GatewayID, item.NodeAddr, item.ThirdAddr, item.Dot));
                                            // State is updated before the driver call, so it holds
                                            // the requested state even if the call throws into the
                                            // catch below.
                                            GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].State = item.Interval == -3 ? 0 : 1;
                                            // From here the driver is picked by GlobalSetting.cj.
                                            // For HzHaoFang, SzRyb and CALRILIN only LempType 4 is
                                            // sent; other types get no command, although their
                                            // State has already changed.
                                            if (GlobalSetting.cj == EBqCj.HzHaoFang)
                                            {
                                                if (LempType == 4)
                                                {
                                                    pTL.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 0);
                                                }
                                            }
                                            else if (GlobalSetting.cj == EBqCj.SzRyb && LempType == 4) rYb.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 1);
                                            else if (GlobalSetting.cj == EBqCj.CALRILIN && LempType == 4) Calrilin.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 1);
                                            else if (GlobalSetting.cj == EBqCj.ShangShang)
                                            {
                                                // For ShangShang each LempType value maps to its own
                                                // LED display call. A type that matches none of them
                                                // is not sent.
                                                if (LempType == 0)
                                                {
                                                    LED.Tag_ShowData_Two(item.GatewayID, item.NodeAddr, item.Ldbs, item.CaseUnit, item.PieceUnit, item.Dot, item.Interval, (byte)(LightDataModel.Color ?? 0), item.DwSign);
                                                }
                                                if (LempType == 4 || LempType == 6)
                                                {
                                                    LED.Tag_ShowData_One(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.Interval, (byte)(LightDataModel.Color ?? 0), item.Dot, item.DwSign);
                                                }
                                                if (LempType == 5)
                                                {
                                                    LED.Tag_ShowData_Three(item.GatewayID, item.NodeAddr, item.Ldbs, item.CaseUnit, item.PieceUnit, item.Dot, item.Interval, (byte)(LightDataModel.Color ?? 0), item.DwSign);
                                                }

                                                // LempType 10 also records what it shows in
                                                // LightDataRecord.GateLempData, so that ReLightLemp
                                                // can resend it. The F branch stores the station
                                                // text and the other branch stores the piece count.
                                                if (LempType == 10)
                                                {
                                                    if (item.Ldbs == "F")
                                                    {
                                                        if (!LightDataRecord.GateLempData.ContainsKey(item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()))
                                                        {
                                                            // With no saved record the F text cannot be stored,
                                                            // so nothing is sent and the flag is released before
                                                            // returning.
                                                            SetJPSTips("从标签队列取数据发生异常：" + string.Format("{0},{1}不存在GateLempData中", item.GatewayID, item.NodeAddr));
                                                            this.lightLock = 0;
                                                            return;
                                                        }
                                                        // In F mode the stored text is mode + case + "-" +
                                                        // piece. ReLightLemp splits it at the "-".
                                                        LightDataRecord.GateLempData[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].Data = item.Ldbs + string.Format("{0}-{1}", item.CaseUnit, item.PieceUnit);
                                                        // The station text goes in the second text field;
                                                        // for example, case 01 and piece 2 give "01-2". The
                                                        // other text fields are empty.
                                                        LED.AB_AT70P(item.GatewayID, item.NodeAddr, (byte)(LightDataModel.Color ?? 0), item.Interval, "", string.Format("{0}-{1}", item.CaseUnit, item.PieceUnit), "", "", "", "", "", 255000);
                                                    }
                                                    else
                                                    {
                                                        // The entry's ID, and its DdxsqStr compared with
                                                        // jwh, select the detail row in the group's
                                                        // JPSFactory entry whose fields fill the display.
                                                        var id = item.ID;
                                                        var jobmodel = OnlyOne.Intence.JPSFactory[LightDataModel.FenZu].Details.FirstOrDefault(d => d.ID == id && d.jwh == item.DdxsqStr);
                                                        if (jobmodel != null)
                                                        {
                                                            // Data becomes the mode letter followed by the piece
                                                            // count; for example, mode W with 5 pieces gives
                                                            // "W5", which ReLightLemp reads back as 5.
                                                            LightDataRecord.GateLempData[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].Data = item.Ldbs + item.PieceUnit.ToString();

                                                            LED.AB_AT70P(item.GatewayID, item.NodeAddr, (byte)(LightDataModel.Color ?? 0), item.Interval, jobmodel.jwh, jobmodel.spmch, jobmodel.Shpgg, jobmodel.shengccj, jobmodel.pihao, jobmodel.dw, jobmodel.yxqz, item.PieceUnit);
                                                        }
                                                        else
                                                        {
                                                            // With no matching row, the tag still shows the
                                                            // piece count with blank text fields, and the saved
                                                            // Data is left as it was.
                                                            LED.AB_AT70P(item.GatewayID, item.NodeAddr, (byte)(LightDataModel.Color ?? 0), item.Interval, "", "", "", "", "", "", "", item.PieceUnit);
                                                        }
                                                    }
                                                }
                                                if (LempType == 12)
                                                {
                                                    LED.Tag_ShowData_Two_33(item.GatewayID, item.NodeAddr, item.Ldbs, item.CaseUnit, item.PieceUnit, item.Dot, item.Interval, (byte)(LightDataModel.Color ?? 0), item.DwSign);
                                                }
                                            }
                                            else if (GlobalSetting.cj == EBqCj.FenveDex)
                                            {
                                                if (LempType == 8)
                                                {
                                                    String text = "";
                                                    // FenveDex takes one comma-separated string. In mode
                                                    // F it holds the station text and leaves the
                                                    // remaining fields empty.
                                                    if (item.Ldbs == "F")
                                                    {
                                                        text = string.Format("{0}-{1},,,,,,,", item.CaseUnit, item.PieceUnit);//M0001-8,001,........；
                                                        LightDataRecord.GateLempData[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].Data = item.Ldbs + string.Format("{0}-{1}", item.CaseUnit, item.PieceUnit);
                                                    }
                                                    else
                                                    {
                                                        var id = item.ID;
                                                        var model = OnlyOne.Intence.JPSFactory[LightDataModel.FenZu].Details.FirstOrDefault(d => d.ID == id && d.jwh == item.DdxsqStr);
                                                        // Without a matching detail row the text stays
                                                        // empty, but Data is still saved with the piece
                                                        // count.
                                                        if (model != null)
                                                        {
                                                            //M0003,A0003,CP 0001 0 0.05 ,10,A;；
                                                            text = string.Format("{0},{1},{2},{3},{4},{5},{6},", model.jwh, model.spmch, model.Shpgg, model.shengccj, model.pihao, item.PieceUnit, model.dw);
                                                        }
                                                        LightDataRecord.GateLempData[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].Data = item.Ldbs + item.PieceUnit.ToString();
                                                    }
                                                    hsLed.ShowData_One(item.GatewayID, item.NodeAddr, item.Ldbs, item.Interval, text);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Aisle lights are not deferred like picking tags. State is set from
                            // Interval, and the command goes out even when the light is already
                            // lit.
                            if (IsLangDengType(LightDataModel.TaskType))//廊灯
                            {
                                if (FrmMain.isShowMx == 1)
                                    SetJPSTips(string.Format("即将{0}廊灯：{1}-{2}", item.Interval == -3 ? "熄灭" : "点亮", item.GatewayID, item.NodeAddr));
                                if (IsLangDeng(LempType))
                                {
                                    GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].State = item.Interval == -3 ? 0 : 1;
                                    if (GlobalSetting.cj == EBqCj.ShangShang)
                                    {
                                        if (LempType == 3)
                                        {
                                            LED.AB_LB_DspNum(item.GatewayID, item.NodeAddr, item.PieceUnit, item.Ldbs, item.Interval, (byte)(LightDataModel.Color ?? 0), 0);
                                        }
                                        else if (LempType == 7)
                                            LED.AB_DIO_SetDO(item.GatewayID, item.NodeAddr, item.ThirdAddr, item.Interval);
                                    }
                                    else if (GlobalSetting.cj == EBqCj.FenveDex)
                                    {
                                        if (LempType == 9)
                                        {
                                            if (FrmMain.isShowMx == 1)
                                                SetJPSTips(string.Format("即将{0}瀚示廊灯：{1}-{2}", item.Interval == -3 ? "熄灭" : "点亮", item.GatewayID, item.NodeAddr));
                                            //调用瀚示api点亮廊灯
                                            hsLed.ShowLangDeng(item.GatewayID, item.NodeAddr, item.Interval);
                                        }
                                    }
                                    else if (GlobalSetting.cj == EBqCj.HzHaoFang)
                                    {
                                        // HzHaoFang sends the aisle command for any LempType that
                                        // IsLangDeng accepts, without checking a specific type.
                                        pTL.AB_LB_DspNum(item.GatewayID, item.NodeAddr, item.ThirdAddr, item.Interval);
                                    }
                                }
                                // LempType 11 sits outside the IsLangDeng check and goes through
                                // the LED driver whatever GlobalSetting.cj is.
                                if (LempType == 11)//状态灯
                                {
                                    LED.LedStatus(item.GatewayID, item.NodeAddr, (byte)(LightDataModel.Color ?? 0), item.Interval);
                                }
                            }
                            if (IsOrderShowType(LightDataModel.TaskType))//订单显示 包含订单显示器、复核台（亮灯或显示条码） 条码显示器
                            {
                                if (FrmMain.isShowMx == 1)
                                    SetJPSTips(string.Format("即将{0}{1}：{2}-{3}", item.Interval == -3 ? "熄灭" : "点亮", item.IsFmq ? "蜂鸣器" : "订单显示器", item.GatewayID, item.NodeAddr));
                                // Buzzer entries skip the State update, so they never change
                                // whether the display counts as lit.
                                if (item.IsFmq)//蜂鸣器不需状态判断
                                {
                                    LED.AB_AHA_DspStr(item.GatewayID, item.NodeAddr, item.Ldbs, item.DdxsqStr, item.IsFmq, (short)item.FmqState, (byte)(LightDataModel.Color ?? 0), item.Interval);
                                }
                                else
                                {
                                    //点亮订单显示器
                                    GateLemp[item.GatewayID.ToString() + "_" + item.NodeAddr.ToString()].State = item.Interval == -3 ? 0 : 1;
                                    if (LempType == 1)
                                    {
                                        LED.AB_AHA_DspStr(item.GatewayID, item.NodeAddr, item.Ldbs, item.DdxsqStr, item.IsFmq, (short)item.FmqState, (byte)(LightDataModel.Color ?? 0), item.Interval);
                                    }
                                    if (LempType == 4)
                                    {
                                        // A LempType 4 tag used as an order display shows DdxsqStr
                                        // in the case field with a piece count of 0.
                                        LED.Tag_ShowData_One(item.GatewayID, item.NodeAddr, item.DdxsqStr, 0, item.Ldbs, item.Interval, (byte)(LightDataModel.Color ?? 0), item.Dot, item.DwSign);
                                    }
                                }
                            }
                            // Lock-task tags go through the LED driver for every vendor setting,
                            // without State tracking.
                            if (IsLockTaskType(LightDataModel.TaskType))
                            {
                                LED.Tag_ShowData_One(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.Interval, (byte)(LightDataModel.Color ?? 0), item.Dot, item.DwSign);
                            }
                            // For station tags, ShangShang sends for any LempType and the other
                            // three drivers only for LempType 4. FenveDex sends nothing in this
                            // block.
                            if (IsFhtType(LightDataModel.TaskType))
                            {
                                if (GlobalSetting.cj == EBqCj.ShangShang)
                                {
                                    LED.Tag_ShowData_One(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.Interval, (byte)(LightDataModel.Color ?? 0), item.Dot, item.DwSign);
                                }
                                if (GlobalSetting.cj == EBqCj.SzRyb)
                                {
                                    if (LempType == 4)
                                    {
                                        rYb.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 1);
                                    }
                                }
                                if (GlobalSetting.cj == EBqCj.CALRILIN)
                                {
                                    if (LempType == 4)
                                    {
                                        Calrilin.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 1);
                                    }
                                }
                                if (GlobalSetting.cj == EBqCj.HzHaoFang)
                                {
                                    if (LempType == 4)
                                    {
                                        pTL.DisplayLemp(item.GatewayID, item.NodeAddr, item.CaseUnit, item.PieceUnit, item.Ldbs, item.ThirdAddr, item.Interval, LightDataModel.Color ?? 1);
                                    }
                                }
                            }
                            // Logs the entry's own text, plus the delay marker when the entry was
                            // parked instead of sent.
                            if (FrmMain.isShowMx == 1)
                                SetJPSTips(item.Information + str);
                        }
                        catch (Exception ex) { SetJPSTips("点亮队列中的标签时发生异常" + ex.Message + ex.StackTrace); }
                    }
                }
            }
            catch (Exception ex) { SetJPSTips("从标签队列取数据发生异常：" + ex.Message); this.lightLock = 0; return; }
            // Both the normal path and the inner catch reach this release.
            this.lightLock = 0;
        }
        #endregion

        #region 轮询收到的标签信号 心跳等
        /// <summary>
        /// 监听点亮控制器触发信号
        /// </summary>
        /// <param name="obj"></param>
        private void tiReciveMsg_Tick(object obj)
        {
            // Same no-overlap guard as the light tick, but with its own flag. Receiving and
            // sending can run at the same time, but each runs only one call at a time.
            if (Interlocked.Exchange(ref reciveLock, 1) == 1) return;
            try
            {
                // The driver fills these through ref parameters; each call reads at most one
                // message.
                int GatewayID = 0, NodeAddr = 0;
                string Data = "", UID = "", cmdType = "";
                int retLSMg = 0;
                // Any setting other than the four named vendors falls through to hsLed.
                if (GlobalSetting.cj == EBqCj.ShangShang)
                {
                    retLSMg = LED.NewRcvMsg(ref GatewayID, ref NodeAddr, ref Data, ref UID, ref cmdType);
                }
                else if (GlobalSetting.cj == EBqCj.HzHaoFang)
                {
                    retLSMg = pTL.NewRcvMsg(ref GatewayID, ref NodeAddr, ref Data, ref UID, ref cmdType);
                }
                else if (GlobalSetting.cj == EBqCj.SzRyb)
                {
                    retLSMg = rYb.NewRcvMsg(ref GatewayID, ref NodeAddr, ref Data, ref UID, ref cmdType);
                }
                else if (GlobalSetting.cj == EBqCj.CALRILIN)
                {
                    retLSMg = Calrilin.NewRcvMsg(ref GatewayID, ref NodeAddr, ref Data, ref UID, ref cmdType);
                }
                else retLSMg = hsLed.NewRcvMsg(ref GatewayID, ref NodeAddr, ref Data, ref UID, ref cmdType);
                // A return of 0 means no message. A positive return is logged as a tag signal and
                // a negative one as an error, but both go through the same command handling.
                if (retLSMg != 0)
                {
                    // The class keeps only 0x21 to 0x7E, printable ASCII without space, so control
                    // bytes, spaces and non-ASCII text are removed; for example, "12 3\r\n"
                    // becomes "123".
                    Data = System.Text.RegularExpressions.Regex.Replace(Data, @"[^(\x21-\x7E)]", "");//过滤掉不可见字符
                    SetJPSTips(string.Format("接收到{0}信息：NodeAddr = {1},  GatewayID = {2},Data = {3},UID={4},cmdType={5}", retLSMg > 0 ? "标签" : "错误", NodeAddr, GatewayID, Data, UID, cmdType));
                    #region 处理标签

                    // Only the branch marked as a heartbeat passes the received Data on. The
                    // others put cmdType itself into Data, so the consumer of MieDengDataQueue
                    // tells them apart by that text.
                    if (cmdType == "right")//心跳
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = Data, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "kj")//夹具
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "cs")//产品
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "wzx")//无灯选
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "gs")
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "kp")
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "fm")
                    {
                        MieDengDataQueue.Enqueue(new LempMieData() { NodeAddr = NodeAddr, Data = cmdType, GatewayID = GatewayID, UID = UID });
                    }
                    else if (cmdType == "td")
                    {
                        // td only shows an error-tip message and queues nothing.
                        SetErrTips(string.Format("标签{0}-{1}：成功接通电源", GatewayID, NodeAddr));// 成功接通电源
                    }
                    else
                    {
                        // Unknown commands are logged and dropped.
                        SetJPSTips("未识别的cmdType：" + cmdType + ",无需触发相应的功能，请联系开发人员");
                    }

                    #endregion
                }
            }
            catch (Exception ex) { SetJPSTips("轮询接受标签信号：" + ex.Message + ex.StackTrace); }
            // Released after the catch, so an exception in a driver call does not leave the flag
            // set.
            Interlocked.Exchange(ref reciveLock, 0);
        }
        #endregion

        #region 根据GateLempData中保存的该标签之前的数据重新点亮标签
        /// <summary>
        /// 重新点亮标签
        /// </summary>
        /// <param name="gatewayID"></param>
        /// <param name="nodeAddr"></param>
        private void ReLightLemp(int gatewayID, int nodeAddr, string UID, int thirdaddr)
        {
            //重新发送该标签之前的数据  
            try
            {
                // The light tick saves Data with the mode letter first, and that letter decides
                // below how the rest is split. Trimming also removes trailing spaces before the
                // last character is inspected.
                string data = LightDataRecord.GateLempData[gatewayID.ToString() + "_" + nodeAddr.ToString()].Data;
                var lempType = GateLemp[gatewayID.ToString() + "_" + nodeAddr.ToString()].LempType;
                data = data.Trim();
                string ch = data.Substring(0, 1);
                // n is the width of the case part in C and H records: 2 characters, or 3 for
                // LempType 12.
                int n = 2;
                if (lempType == 12)
                {
                    n = 3;
                }

                string caseunit = "";
                string dot = null;
                int pieceunit = 0;
                switch (ch)
                {
                    case "P":
                        // For P, the whole remainder is the case part.
                        caseunit = data.Substring(1);
                        break;
                    case "C":
                        // A last character that IsNumeric rejects is a dot marker. "C0105" gives
                        // case "01" and piece 5, while "C0105X" gives case "01", piece 5 and dot
                        // "X".
                        string last = data.Substring(data.Length - 1);
                        caseunit = data.Substring(1, n);
                        if (IsNumeric(last))
                        {
                            int.TryParse(data.Substring(n + 1), out pieceunit);
                        }
                        else
                        {
                            int.TryParse(data.Substring(n + 1, data.Length - n - 2), out pieceunit);
                            dot = last;
                        }
                        break;
                    case "H":
                        caseunit = data.Substring(1, n);
                        break;
                    case "F":
                        // F data is saved as mode + case + "-" + piece, the case part being as long
                        // as the station number's; for example "F01-2" gives case "01" and piece 2.
                        caseunit = data.Substring(1, data.IndexOf('-') - 1);
                        int.TryParse(data.Substring(data.IndexOf('-') + 1), out pieceunit);
                        break;
                    case "M":
                        // M records are not resent.
                        return;
                    case "W":
                        int.TryParse(data.Substring(1), out pieceunit);
                        break;
                    case "N":
                        // Same dot rule as C but without a case part: "N12X" gives piece 12 and
                        // dot "X", and "N12" gives piece 12.
                        string last1 = data.Substring(data.Length - 1);
                        if (IsNumeric(last1))
                            int.TryParse(data.Substring(1), out pieceunit);
                        else
                        {
                            int.TryParse(data.Substring(1, data.Length - 2), out pieceunit);
                            dot = last1;
                        }
                        break;
                    default:
                        // Data without a known letter is read as a bare number; when TryParse
                        // fails, pieceunit stays 0.
                        int.TryParse(data, out pieceunit);
                        break;
                }
                if (!GateLemp.ContainsKey(gatewayID.ToString() + "_" + nodeAddr.ToString()))
                {
                    SetJPSTips(string.Format("ReLightLemp标签G={0}，N={1}未记录标签状态。请重启程序", gatewayID, nodeAddr));
                    return;
                }
                // With State 1, the light tick would park the resend in DengWaitingDataQueue
                // behind the tag's current display. Resetting it to 0 makes the tick send the
                // resend at once.
                GateLemp[gatewayID.ToString() + "_" + nodeAddr.ToString()].State = 0;//防止重新点亮标签提前返回未熄灭标签
                // The resend reuses the mode letter as Ldbs and carries the saved ID, so the tick
                // can look up the job detail row again for the tag models that need one.
                LiangDengDataQueue.Enqueue(new LempLiangData()
                {
                    GatewayID = gatewayID,
                    NodeAddr = nodeAddr,
                    CaseUnit = caseunit,
                    PieceUnit = pieceunit,
                    Ldbs = ch,
                    Interval = 0,
                    DdxsqStr = "",
                    DwSign = dot,
                    ThirdAddr = thirdaddr,
                    ID = LightDataRecord.GateLempData[gatewayID.ToString() + "_" + nodeAddr.ToString()].ID,
                    Information = string.Format("检测到不符合流程的信号：{0}=G:{1}N:{2}重新亮灯,data={3}", UID, gatewayID, nodeAddr, data)
                });
            }
            catch (Exception ex) { SetJPSTips("检测到不符合流程的信号，重新亮灯发生异常：" + ex.Message); }
        }
        #endregion

    }
}
