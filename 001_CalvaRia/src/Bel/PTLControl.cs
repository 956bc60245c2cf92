/*
 * Drives pick-to-light lamps through network gateways. xGatesAdd collects gateway addresses, and
 * Start turns them into XGate objects, reads this site's lamp rows from the database and attaches
 * each lamp to a gateway bus by node address and channel. Button presses, presses on unlit lamps
 * and barcode scans are not handled in place: they are turned into PTLData records on a concurrent
 * queue, which callers drain one at a time through NewRcvMsg. DisplayLemp and AB_LB_DspNum light
 * or clear one lamp, or every matching lamp on a gateway when the node address is 0. The HasAdd
 * flag sets the call order: gateways are registered first, Start runs once, and Stop releases
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaRia.Del;
using Ptl.Device;
using Ptl.Device.Communication.Command;
using SqlSugar;

namespace CalvaRia.Bel
{
    /// <summary>
    /// 昊方灯通讯控制
    /// </summary>
    public class PTLControl
    {
        /// <summary>
        /// Live gateway objects keyed by gateway id, built from iPs in Start. Every device lookup
        /// in the display methods indexes this dictionary, so an id that was never started throws
        /// KeyNotFoundException, which is caught and logged there.
        /// </summary>
        private Dictionary<int, XGate> Gates = new Dictionary<int, XGate>();

        /// <summary>
        /// key=Gwid value=连接地址ip:端口
        /// </summary>
        private Dictionary<int, string> iPs = new Dictionary<int, string>();

        /// <summary>
        /// Registers a gateway address for the next Start. A repeated id is ignored and the first
        /// address is kept. Start reads iPs only while HasAdd is false, so an id added after a
        /// successful Start takes effect only after Stop and another Start.
        /// </summary>
        public void xGatesAdd(int iD,string iP)
        {
            if (!iPs.ContainsKey(iD))
            {
                iPs.Add(iD, iP);
            }
        }

        private bool HasAdd = false;//是否已添加所有网关
        /// <summary>
        /// Builds the whole device tree in a fixed order: gateways first, so the database rows can
        /// be attached to their buses; then devices; then event hooks and Initialize on every
        /// device already attached. Any exception, such as a bad channel or a row whose GatewayID
        /// was never registered, ends the method and is logged through the catch.
        /// </summary>
        public void Start()
        {
            try
            {
                // HasAdd is set before any work is done, and cleared again if Start fails
                // partway, so a later call sets the gates up once more.
                if (HasAdd)
                    return;
                HasAdd = true;
 
                //先加载网关，网关安装位置昊方灯网络构成第2层
                foreach (var kv in iPs)
                {
                    // A new id gets a fresh XGate. An id already present, for example from an
                    // earlier Start, has its entry replaced by a new XGate for the same address.
                    if (!Gates.ContainsKey(kv.Key))
                    {
                        Gates.Add(kv.Key, new XGate(kv.Value));//网关
                    }
                    else
                    {
                        Gates[kv.Key] = null;
                        Gates[kv.Key] = new XGate(kv.Value);//网关
                    }
                }

                //数据库连接模块
                SqlSugarClient Dba = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                //根据EF扩展的类SugarTable-SqlSugar实体类对输入的数据库表进行映射
                var data = Dba.Queryable<Model.LempContectTable>().Where(d => d.bendian == GlobalSetting.bendian)
                    .Select(d => new
                    {
                        d.GatewayID,
                        d.NodeAddr,
                        d.ThirdAddr,
                        d.LempType,
                    }).ToList();
                // Reports how many lamp rows matched GlobalSetting.bendian before any of them is
                // attached.
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Info, Msg = "Start:启动发生" + data.Count + "\r\n" });
                foreach (var item in data)
                {
                    // ThirdAddr picks the bus on the gateway and must be 0 to 3. One bad row
                    // throws and aborts the rest of Start, including the event hookup and
                    // Initialize further down.
                    if (item.ThirdAddr < 0 || item.ThirdAddr > 3)
                    {
                        throw new Exception("昊方标签的第三种地址属性的范围只能是0，1，2，3");

                    }
                    // LempType picks the device class: 4 is a Ptl900U with press handlers, 2 is a
                    // PtlMXP1O5 whose scanner collects barcodes, and 3 is a PtlMXP1O5 without
                    // scanning. Rows with any other type are skipped silently.
                    if (item.LempType == 4)
                    {
                        var device = new Ptl.Device.Ptl900U();
                        // The gateway id is stored in Tag so the event handlers can recover it
                        // with Convert.ToInt32(device.Tag ?? 0); Tag is the only link from a
                        // device back to its gateway.
                        device.Tag = item.GatewayID;
                        // NodeAddr is parsed as a byte, so text outside 0 to 255 or a non-number
                        // throws and ends Start through the catch.
                        device.Address = byte.Parse(item.NodeAddr);
                        device.Pressed += Ptl900_Pressed;
                        device.PressedWithoutDisplay += Ptl900_PressedWithoutDisplay;
                        // Safe to parse because the range check above has already limited
                        // ThirdAddr to 0 to 3.
                        byte channel = byte.Parse(item.ThirdAddr.ToString());
                        // Gates[item.GatewayID] throws if the row's gateway was never passed to
                        // xGatesAdd.
                        Gates[item.GatewayID].Buses[channel].Devices.AddOrUpdate(device);
                    }
                    else if(item.LempType == 2)
                    {
                        var device = new Ptl.Device.PtlMXP1O5();
                        device.Tag = item.GatewayID;
                        device.Address = byte.Parse(item.NodeAddr);
                        // Only type 2 turns on barcode collection; type 3 is otherwise built the
                        // same way.
                        device.Scanner.EnableCollect = true;
                        byte channel = byte.Parse(item.ThirdAddr.ToString());
                        Gates[item.GatewayID].Buses[channel].Devices.AddOrUpdate(device);
                    }
                    else if (item.LempType == 3)
                    {
                        var device = new Ptl.Device.PtlMXP1O5();
                        device.Tag = item.GatewayID;
                        device.Address = byte.Parse(item.NodeAddr);
                        byte channel = byte.Parse(item.ThirdAddr.ToString());
                        Gates[item.GatewayID].Buses[channel].Devices.AddOrUpdate(device);
                    }

                }


                // Runs after all rows are attached, so every device created above is hooked and
                // initialized exactly once in this Start.
                foreach (var gate in Gates.Values)
                {
                    // The gateway's unicast command queue is started before its devices are
                    // initialized.
                    gate.StartUnicastCommandQueue();
                    foreach (var bus in gate.Buses)
                    {
                        bus.CommunicationClientConnectionError += rs485Bus_CommunicationClientConnectionError;
 
                        foreach (var device in bus.Devices)
                        {
                            device.Error += ptlDevice_Error;
                            // The scanner hook is chosen by MajorType IO and the device is then
                            // cast to PtlMXP1O5, so an IO device of another class would make the
                            // cast throw.
                            if (device.MajorType == Ptl.Device.PtlDeviceType.IO)
                                ((Ptl.Device.PtlMXP1O5)device).Scanner.ScannedBarcode += ptlMXP1O5_Scanner_ScannedBarcode;
                            device.Initialize();
                        }
                    }
                }
 
            }
            catch (Exception e)
            {
                // HasAdd is cleared in this catch so a later Start can retry. Gateways and devices
                // created before the failure stay in Gates.
                QueTips.Tips.Enqueue(new QueueModel{Type = (int )TipMSGType.Exception,Msg = "Start:启动发生异常" + e.Message + "\r\n" });
                HasAdd = false;
            }

        }


        /// <summary>
        /// Raised when a Ptl900U button is pressed while the lamp shows nothing. It queues a record
        /// with Status "gs", Data "err" and Count 0, which NewRcvMsg hands to the caller as cmdType
        /// "gs".
        /// </summary>
        private void Ptl900_PressedWithoutDisplay(object sender, EventArgs e)
        {
            QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Info, Msg = "Ptl900_PressedWithoutDisplay:检测到未亮光栅事件" + "\r\n" });
            var device = sender as Ptl.Device.Ptl900U;
            if (device == null)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "Ptl900_PressedWithoutDisplay:检测到未亮光栅事件，类型转换错误" + "\r\n" });
                return;
            }
            //拍灯OK
            var Cmd = "err";
            // A null Tag gives gateway id 0.
            var Gwid = Convert.ToInt32(device.Tag ?? 0);
            pTLData.Enqueue(new Model.PTLData {Status = "gs", Address =  device.Address , GateID = Gwid , Data = Cmd ,Count = 0});//加入队列中
        }

        /// <summary>
        /// Forwards a scanned barcode as a "right" record whose Data is the barcode text. Count
        /// keeps its default, so readers cannot tell it apart from a press by Status alone.
        /// </summary>
        private void ptlMXP1O5_Scanner_ScannedBarcode(object sender, ScannedBarcodeEventArgs e)
        {
            var device = sender as Ptl.Device.PtlMXP1O5;
            if (device == null)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "ptlMXP1O5:扫描器事件，类型转换错误" + "\r\n" });
                return;
            }
            var Gwid = Convert.ToInt32(device.Tag ?? 0);
            pTLData.Enqueue(new Model.PTLData {Status = "right" ,Address = device.Address, GateID = Gwid, Data = e.Barcode });//加入队列中
        }

        /// <summary>
        /// 按钮按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ptl900_Pressed(object sender, Ptl900UPressedEventArgs e)
        {
            // Raised when a lit Ptl900U is pressed. e.ResultByItem holds one entry per displayed
            // item with the count the device returned for it.
            QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Info, Msg = "Ptl900_Pressed:检测到拍灯事件" + "\r\n" });
            var device = sender as Ptl.Device.Ptl900U;
            if (device == null)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "Ptl900_Pressed:拍灯OK事件，类型转换错误" + "\r\n" });
                return;
            }

            // One queue record is made per displayed item, so a press on a device showing several
            // items yields several records.
            foreach (KeyValuePair<Display900UItem, ushort> item in e.ResultByItem)
            {
                // Tag was set to the built command string in DisplayLemp, so it tells the caller
                // which lit item was confirmed. An item without a Tag is logged and skipped.
                var Cmd = item.Key.Tag;
                if(item.Key.Tag == null)
                {
                    QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "Ptl900_Pressed:拍灯OK事件，未获取到亮灯标识" + "\r\n" });
                }
                else
                {
                    var In_Cmd = item.Key.Tag.ToString();
                    var Gwid = Convert.ToInt32(device.Tag ?? 0);
                    // Count carries the value the device returned for this item.
                    pTLData.Enqueue(new Model.PTLData { Status = "right", Address = device.Address, GateID = Gwid, Data = In_Cmd , Count = item.Value});//加入队列中
                }
            }
               
        }

        /// <summary>
        /// 网络异常事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rs485Bus_CommunicationClientConnectionError(object sender, Ptl.Device.Communication.ConnectionErrorEventArgs e)
        {
            // Only RS485Bus senders are accepted; anything else is logged as a cast error.
            var bus = sender as Ptl.Device.RS485Bus;
            if (bus == null)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "rs485Bus:网络异常事件，类型转换错误" + "\r\n" });
                return;
            }
            // Connection errors are only reported. Nothing is retried or stopped here.
            QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "rs485Bus:" + e.Exception.Message + "\r\n" });

        }

        /// <summary>
        /// 设备异常事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ptlDevice_Error(object sender, PtlDeviceErrorEventArgs e)
        {
            // Device errors are logged with the exception text and nothing else is done.
            var device = sender as Ptl.Device.PtlDevice;
            if (device == null)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "ptlDevice_Error:设备异常事件，类型转换错误" + "\r\n" });
                return;
            }
            QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "ptlDevice_Error:" + e.Exception.Message + "\r\n" });

        }

        /// <summary>
        /// 释放通讯
        /// </summary>
        public void Stop()
        {
            // Runs only after a Start whose HasAdd is still set, so calling Stop twice, or after a
            // failed Start, does nothing.
            if (!HasAdd)
                return;
            HasAdd = false;
            // First each device's pending commands are cleared and the Error and connection-error
            // handlers are detached. Only then are the gateways stopped, in the next loop.
            foreach (var gate in Gates.Values)
            {
                foreach (var bus in gate.Buses)
                {
                    foreach (var device in bus.Devices)
                    {
                        device.ClearCommandQueue();
                        device.Error -= ptlDevice_Error;
                    }
                    bus.CommunicationClientConnectionError -= rs485Bus_CommunicationClientConnectionError;
                }
            }

            foreach (var Gwid in Gates.Keys)//释放网关
            {
                // StopUnicastCommandQueue is called before Dispose on each gateway. The entries
                // stay in Gates, and the next Start replaces them.
                Gates[Gwid].StopUnicastCommandQueue(true);
                Gates[Gwid].Dispose();
            }
          
        }

        /// <summary>
        /// 昊方灯亮灯指令
        /// </summary>
        /// <param name="Gwid">网关ID访问网关socket(集合)的key</param>
        /// <param name="iNodeAddr">昊方灯地址，单位下发时需要单独下发一次</param>
        /// <param name="CaseUnit">单位</param>
        /// <param name="sShowData">数据</param>
        /// <param name="Ldbs">灯头类型</param>
        /// <param name="channel">第三层地址属性</param>
        /// <param name="iStrInterval">亮灯节奏  -3：熄灭 0：快闪 其他：慢闪</param>
        /// <param name="iLEDColor">颜色：0,1,2,3,4</param>
        public void DisplayLemp(int Gwid, int iNodeAddr, string CaseUnit, int sShowData, string Ldbs, int channel, short iStrInterval, int iLEDColor)
        {
            // Builds a display string from Ldbs, CaseUnit and sShowData, then shows it on one
            // Ptl900U or broadcasts it. All failures, including missing gateways, records or
            // devices and bad hex, are logged by the catch and never thrown.
            try
            {
                //拼接指令
                string In_Cmd;
                // Example: Ldbs "C", CaseUnit "1", sShowData 5 gives "C1" plus "  5", that is "C1
                // 5". "F" with "1" and 5 gives "F1-05". "N" with 12 gives "N   12". "P" with "A"
                // gives "PA".
                switch (Ldbs)
                {
                    case "P":
                        In_Cmd = Ldbs + CaseUnit;
                        break;
                    case "C":
                        In_Cmd = Ldbs + CaseUnit + sShowData.ToString().PadLeft(3, ' ');
                        break;
                    case "H":
                        In_Cmd = Ldbs + CaseUnit + "---";
                        break;
                    case "F":
                        In_Cmd = Ldbs + CaseUnit + "-" + sShowData.ToString().PadLeft(2, '0');
                        break;
                    case "N":
                        In_Cmd = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    case "M":
                        In_Cmd = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    case "W":
                        In_Cmd = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    default:
                        // Any Ldbs not listed puts the number unpadded after the unit, so "X",
                        // "2", 7 gives "X27".
                        In_Cmd = Ldbs + CaseUnit + sShowData.ToString();
                        break;
                }

                // Strings shorter than 6 are right-aligned to width 6: "C1  5" becomes " C1  5"
                // and "PA" becomes "    PA". Longer strings are left as they are.
                if (In_Cmd.Length < 6)
                {
                    In_Cmd = In_Cmd.PadLeft(6, ' ');
                }


                //亮光栅灯
                if (iNodeAddr != 0)
                {
                    // The record key is the gateway id and node address joined with "_". The
                    // indexer throws if the key is missing, and the catch below then logs it.
                    LightDataRecord.GateLempData[Gwid.ToString() + "_" + iNodeAddr.ToString()].Data = In_Cmd;
                    Ptl.Device.Communication.Command.Display900UItem item = new Ptl.Device.Communication.Command.Display900UItem();
                    if (!string.IsNullOrWhiteSpace(CaseUnit))
                    {
                        // CaseUnit is read as hexadecimal: "A" gives 10 and "1F" gives 31. A value
                        // above FF such as "100" (256) makes byte.Parse throw, and the catch logs
                        // it.
                        byte HexCaseUnit = byte.Parse(Convert.ToInt32(CaseUnit, 16).ToString());
                        item.SubLocation = HexCaseUnit;//子位置,料箱中的储位编号//十六类型的埘

                    }

                    // The same number is sent as the item's count, and the formatted string goes
                    // into Tag for Ptl900_Pressed to return later.
                    item.Count = (ushort)sShowData;//显示的数目24位，对不同产品会影响点亮最大位数。有些产品只能有2位，有些产品可以6位
                    item.Tag = In_Cmd;//设置标记
                    byte iNum = byte.Parse(iNodeAddr.ToString());
                    byte Num = byte.Parse(channel.ToString());//获取第三层地址属性
                    // Channel and node address index the bus and the device. If the node exists
                    // but is not a Ptl900U, the as-cast gives null and is logged below. The
                    // display record above has already been updated by then.
                    var device = Gates[Gwid].Buses[Num].Devices[iNum] as Ptl.Device.Ptl900U;
                    if (device == null)
                    {
                        QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "LEDControl亮灯异常：获取的Ptl900U为null" + "\r\n" });
                        return;
                    }
                    // -3 clears the lamp; every other value displays it.
                    if (iStrInterval == -3)//灭灯
                    {
                        device.Clear();
                    }
                    else
                    {
                        // iLEDColor 0 is red, 1 green and 2 blue; any other value, including
                        // negatives, is magenta.
                        Ptl.Device.Communication.Command.LightMode LightMode = new Ptl.Device.Communication.Command.LightMode();//亮灯的绿色或红色或橙色的亮灯模式
                        switch (iLEDColor)
                        {
                            case 0:
                                LightMode.Color = Ptl.Device.Communication.Command.LightColor.Red;
                                break;
                            case 1:
                                LightMode.Color = Ptl.Device.Communication.Command.LightColor.Green;
                                break;
                            case 2:
                                LightMode.Color = Ptl.Device.Communication.Command.LightColor.Blue;
                                break;
                            default:
                                LightMode.Color = Ptl.Device.Communication.Command.LightColor.Magenta;
                                break;
                        }

                        // iStrInterval 0 means fast flashing that is off only 5% of each period.
                        // Any other value except -3 means slow flashing that is off half the time.
                        LightMode.Period = iStrInterval == 0 ? Ptl.Device.Communication.Command.LightOnOffPeriod.LightFlickerFast : Ptl.Device.Communication.Command.LightOnOffPeriod.LightFlickerSlow;
                        LightMode.Ratio = iStrInterval == 0 ? Ptl.Device.Communication.Command.LightOnOffRatio.Off5Percent95Percent : Ptl.Device.Communication.Command.LightOnOffRatio.Off50Percent50Percent;
                        device.Display(item, LightMode, true);
                    }
                    
                }
                else//网关广播
                {
                    // With node address 0 every Ptl900U on every bus of the gateway gets the same
                    // item. The LightDataRecord entry is not updated in this branch.
                    foreach (var bus in Gates[Gwid].Buses)
                    {
                        foreach (var device in bus.Devices)
                        {
                            Ptl.Device.Communication.Command.Display900UItem item = new Ptl.Device.Communication.Command.Display900UItem();
                            if (!string.IsNullOrWhiteSpace(CaseUnit))
                            {
                                byte HexCaseUnit = byte.Parse(Convert.ToInt32(CaseUnit, 16).ToString());
                                item.SubLocation = HexCaseUnit;//子位置,料箱中的储位编号//十六类型的埘
 
                            }
                            item.Count = (ushort)sShowData;//显示的数目24位，对不同产品会影响点亮最大位数。有些产品只能有2位，有些产品可以6位
                            item.Tag = In_Cmd;//设置标记


                            // Non-Ptl900U devices on the bus, such as the PtlMXP1O5 units, are
                            // skipped.
                            if (device is Ptl.Device.Ptl900U)
                            {
                                var lemp = device as Ptl.Device.Ptl900U;

                                if (iStrInterval == -3)//灭灯
                                {
                                    lemp.Clear();
                                }
                                else
                                {
                                    // This branch passes only a colour, with the same 0/1/2/other
                                    // mapping as above. No flash period or ratio is given, so
                                    // iStrInterval matters here only as -3 for clear.
                                    Ptl.Device.Communication.Command.LightColor LightMode = Ptl.Device.Communication.Command.LightColor.Magenta;
                                    switch (iLEDColor)
                                    {
                                        case 0:
                                            LightMode = Ptl.Device.Communication.Command.LightColor.Red;
                                            break;
                                        case 1:
                                            LightMode = Ptl.Device.Communication.Command.LightColor.Green;
                                            break;
                                        case 2:
                                            LightMode = Ptl.Device.Communication.Command.LightColor.Blue;
                                            break;
                                        default:
                                            LightMode = Ptl.Device.Communication.Command.LightColor.Magenta;
                                            break;
                                    }
     
                                    lemp.Display(item, LightMode, true);
                                }
                            }               
                        }
                    }
                }

 
            }
            catch (Exception e)
            {
                // The message reports failures from both the single-lamp and broadcast paths.
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "LEDControl亮灯异常：" + e.Message });
            }
        }

        /// <summary>
        /// 点亮watch灯 
        /// </summary>
        /// <param name="Gwid"></param>
        /// <param name="iNodeAddr"></param>
        /// <param name="channel"></param>
        /// <param name="iStrInterval">-3：灭，其他：亮</param>
        public void AB_LB_DspNum(int Gwid, int iNodeAddr, int channel, short iStrInterval)
        {
            try
            {
                // Node address 0 means every PtlMXP1O5 on every bus of the gateway; any other
                // value addresses one device through its channel.
                bool isOk = iNodeAddr != 0;
                byte n0 = Convert.ToByte(0);
                byte n1 = Convert.ToByte(1); ;
                byte n2 = Convert.ToByte(2);
                byte n3 = Convert.ToByte(3);
                byte n4 = Convert.ToByte(4);


                if (isOk)
                {
                    byte iNum = byte.Parse(iNodeAddr.ToString());
                    byte Num = byte.Parse(channel.ToString());

                    // Same lookup as in DisplayLemp. A missing gateway, bus or node throws into
                    // the catch, while a node of another class yields null and is logged with its
                    // three ids.
                    PtlMXP1O5 device = Gates[Gwid].Buses[Num].Devices[iNum] as PtlMXP1O5; //服务器地址，网关ID
                    if (device == null)
                    {
                        QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "LEDControl亮灯异常：" + string.Format("Gwid:{0},iNodeAddr:{1},channel:{2}", Gwid, iNodeAddr, channel) + "获取的PtlMXP1O5为null" });
                        return;
                    }

                    // Only -3 clears. Every other iStrInterval value lights the lamps the same
                    // way, so the flash rate cannot be chosen here.
                    if (iStrInterval == -3)//灭灯
                    {
                        device.Lighthouses[n0].Clear();
                        device.Lighthouses[n1].Clear();
                        device.Lighthouses[n2].Clear();
                        device.Lighthouses[n3].Clear();
                        device.Lighthouses[n4].Clear();
                    }
                    else
                    {
                        // All five lamps are switched on, nearly steady (off 5% of each period).
                        device.Lighthouses[n0].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                        device.Lighthouses[n1].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                        device.Lighthouses[n2].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                        device.Lighthouses[n3].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                        device.Lighthouses[n4].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                    }
                }
                else
                {
                    // The broadcast visits every bus and acts only on PtlMXP1O5 devices; Ptl900U
                    // lamps are left alone.
                    foreach (var bus in Gates[Gwid].Buses)
                    {
                        foreach (var item in bus.Devices)
                        {
                            // The same five lighthouses, 0 to 4, are cleared or lit as in the
                            // single-device path.
                            PtlMXP1O5 device = (item as PtlMXP1O5);
                            if (device != null)
                            {

                                if (iStrInterval == -3)//灭灯
                                {
                                    device.Lighthouses[n0].Clear();
                                    device.Lighthouses[n1].Clear();
                                    device.Lighthouses[n2].Clear();
                                    device.Lighthouses[n3].Clear();
                                    device.Lighthouses[n4].Clear();
                                }
                                else
                                {
                                    device.Lighthouses[n0].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                                    device.Lighthouses[n1].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                                    device.Lighthouses[n2].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                                    device.Lighthouses[n3].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                                    device.Lighthouses[n4].Display(LightOnOffPeriod.LightFlickerFast, LightOnOffRatio.Off5Percent95Percent);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from either path, such as an unknown gateway id, is logged here.
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "Tag_ShowData亮廊灯:" + e.Message });
            }
        }



        /// <summary>
        /// Shared hand-off point between the device event handlers, which enqueue, and NewRcvMsg,
        /// which dequeues. ConcurrentQueue allows both sides to run on different threads.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<Model.PTLData> pTLData = new System.Collections.Concurrent.ConcurrentQueue<Model.PTLData>();

        /// <summary>
        /// 伪异步接收灯信息
        /// </summary>
        /// <param name="Gwid">来源网关</param>
        /// <param name="iNodeAddr">来源单元</param>
        /// <param name="rData">收到信息</param>
        /// <param name="UID">收到信息</param>
        /// <param name="cmdType">收到信息类型：
        ///  gs="error",      标签异常直接初始化为err，点击右键亮绿灯清空操作
        ///  right="Pressed"  拍灯按钮清零操作</param>
        /// <returns>是否有信息</returns>
        public int NewRcvMsg(ref int Gwid, ref int iNodeAddr, ref string rData, ref string UID, ref string cmdType)
        {
            // Removes at most one record per call, so callers poll it repeatedly to empty the
            // queue.
            try
            {
                Model.PTLData pTLData;
                // On an empty queue TryDequeue leaves the local null, and that case returns
                // NoMessage with the ref arguments unchanged.
                this.pTLData.TryDequeue(out pTLData);
                if (pTLData != null)
                {
                    // Only Gwid, iNodeAddr, rData and cmdType are written. UID keeps whatever the
                    // caller passed, and the record's Count is not returned.
                    Gwid = pTLData.GateID;
                    iNodeAddr = pTLData.Address;
                    rData = pTLData.Data;
                    cmdType = pTLData.Status;
                }
                else
                {
                    // The return values are PTLResult codes cast to int: Ok when a record was
                    // copied out, NoMessage when the queue was empty or an exception was logged.
                    return (int)PTLResult.NoMessage;
                }
 
                return (int)PTLResult.Ok;
            }
            catch (Exception e)
            {
                QueTips.Tips.Enqueue(new QueueModel { Type = (int)TipMSGType.Exception, Msg = "接收信息:" + e.Message });
                return (int)PTLResult.NoMessage;
            }
        }
    }
}
