/*
 * Drives RYB pick-to-light controllers. Add registers gateway IDs with an IP and port, and Start
 * then connects each one and subscribes to RYB_PTL.UserResultAvailable. The event handler drops
 * the listed key codes and turns every other press into a PTLData entry on a static queue.
 * NewRcvMsg drains that queue one entry per call and adds the last text recorded for the tag.
 * DisplayLemp formats the text, records it in LightDataRecord.GateLempData and lights or clears
 * the tag. Add must come before Start; Start runs once until Stop.
 */
using CalvaRia.Model;
using RYB_PTL_API;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalvaRia.Bel
{
    public class RYBHelper
    {
        /// <summary>
        /// Static and shared by all instances. It is written by Add and read by the event handler
        /// and DisplayLemp.
        /// </summary>
        private static Dictionary<int, IPDataModel> IpAndPort = new Dictionary<int, IPDataModel>();
        /// <summary>
        /// Filled by the library's event callback and drained by NewRcvMsg, which may run on
        /// different threads, hence the concurrent queue.
        /// </summary>
        private static ConcurrentQueue<PTLData> Queue = new ConcurrentQueue<PTLData>();
        /// <summary>
        /// Per-instance flag that pairs Start with Stop, while the controller table, queue and
        /// event subscription are static.
        /// </summary>
        private bool HasAdd = false;
        public static void Add(int id, string ip, int port)
        {
            // A repeated id is ignored, so the first IP and port registered for an id remain in
            // use.
            if (!IpAndPort.ContainsKey(id))
                IpAndPort.Add(id, new IPDataModel { IP = ip, Port = port });
        }
        private bool Open(string IP, int port)
        {

            return RYB_PTL.RYB_PTL_Connect(IP, port);
        }
        /// <summary>
        /// 接收平台分拨数据
        /// </summary>
        /// <param name="rs"></param>
        private void RYB_PTL_UserResultAvailable(RYB_PTL.RtnValueStruct rs)
        {
            try
            {
                string sIp = rs.Ip;
                string sTagID = rs.Tagid;
                string sNumber = rs.Number;//分拣数量
                // Upper-casing lets lowercase key codes match the case labels.
                string keyCode = rs.KeyCode.ToUpper();
                string Locator = rs.Locator;//货位号
                string operatorID = "";
                // Per-event details are logged only when FrmMain.isShowMx is 1.
                if (FrmMain.isShowMx == 1)
                {
                    QueTips.Tips.Enqueue(new QueueModel()
                    {
                        Type = 0,
                        Msg = "Ip地址:" + sIp + ",标签ID：" + sTagID + ",货位:" + Locator + ",特征值:" + keyCode + ", 返回数值:" + sNumber + ""
                    });
                }
                // Every listed code leaves operatorID empty, so that event is dropped; codes 85 to
                // 88 also post a Type 2 message first. Any unlisted code is marked "right" and
                // queued.
                switch (keyCode)
                {
                    case "90":
                        break;
                    case "80"://超时未操作，状态恢复正常
                        break;
                    case "A1"://未使用
                        break;
                    case "A2":
                        break;
                    case "FE"://标签正常拣选
                        break;
                    case "FA"://客户端主动发送支持拆零拆件灭灯命令
                        break;
                    case "F0":
                        break;
                    case "92"://锁键拆零拆件拣选完成条件
                        break;
                    case "85":
                        QueTips.Tips.Enqueue(new QueueModel()
                        {
                            Type = 2,
                            Msg = "RYBHelper灭灯反馈异常：控制器状态由连接变断开触发\r\n"
                        });
                        break;
                    case "86":
                        QueTips.Tips.Enqueue(new QueueModel()
                        {
                            Type = 2,
                            Msg = "RYBHelper灭灯反馈异常：标签故障离线后上报标签 ID\r\n"
                        });
                        break;
                    case "87":
                        QueTips.Tips.Enqueue(new QueueModel()
                        {
                            Type = 2,
                            Msg = "RYBHelper灭灯反馈异常：网络恢复后控制器重新连接上\r\n"
                        });
                        break;
                    case "88":
                        QueTips.Tips.Enqueue(new QueueModel()
                        {
                            Type = 2,
                            Msg = "RYBHelper灭灯反馈异常：标签状态由故障离线变正常触\r\n"
                        });
                        break;
                    default:
                        operatorID = "right";
                        break;
                }
                if (string.IsNullOrWhiteSpace(operatorID))
                {
                    return;
                }
                // Reverse lookup by IP. When no entry matches, FirstOrDefault returns a default
                // pair, so GateID becomes 0. When several ids share an IP, whichever the
                // dictionary enumerates first wins.
                int iGwid = IpAndPort.FirstOrDefault(d => d.Value.IP == sIp).Key;
                // Tagid and Number must be decimal integers; otherwise int.Parse throws, the catch
                // below logs it, and the event is lost.
                Queue.Enqueue(new PTLData()
                {
                    Status = operatorID,
                    Address = int.Parse(sTagID),
                    Count = int.Parse(rs.Number),
                    GateID = iGwid
                });

            }
            catch (Exception ex)
            {
                QueTips.Tips.Enqueue(new QueueModel()
                {
                    Type = 2,
                    Msg = "RYBHelper灭灯反馈异常：" + ex.Message + "\r\n"
                });
            }

        }

        public void Start()
        {
            // Returns without connecting or subscribing when no controller was added, or when this
            // instance has already started.
            if (IpAndPort.Count == 0)
                return;
            if (HasAdd) return;
            // The flag is set before connecting, so a failed connection still counts as started;
            // Start will not retry until Stop runs.
            HasAdd = true;
            foreach (var item in IpAndPort)
            {
                //打开控制器
                Boolean Retbool = Open(item.Value.IP, item.Value.Port);
                // A failed connection is only reported, and the loop and event subscription
                // continue for the rest.
                if (!Retbool)
                {
                    QueTips.Tips.Enqueue(new QueueModel()
                    {
                        Type = 2,
                        Msg = string.Format("RYBHelper链接控制器异常：{0}：{1} 链接失败\r\n", item.Value.IP, item.Value.Port)
                    });
                }
            }
            //监听事件
            RYB_PTL.UserResultAvailable += RYB_PTL_UserResultAvailable;

        }

        public void Stop()
        {
            // Unsubscribes before disconnecting so no callback reaches this handler afterwards.
            // One Disconnect call covers all controllers, and neither the queue nor the controller
            // table is cleared.
            if (!HasAdd)
                return;
            HasAdd = false;
            //取消监听事件
            RYB_PTL.UserResultAvailable -= RYB_PTL_UserResultAvailable;
            //释放资源
            Boolean ret = RYB_PTL.RYB_PTL_Disconnect();
            // A failed disconnect is only reported; HasAdd is already false, so Start can run
            // again.
            if (!ret)
            {
                QueTips.Tips.Enqueue(new QueueModel()
                {
                    Type = 2,
                    Msg = "RYBHelper链接释放异常：释放失败\r\n"
                });
            }
        }
        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="Gwid"></param>
        /// <param name="iNodeAddr"></param>
        /// <param name="CaseUnit">件数</param>
        /// <param name="sShowData"></param>
        /// <param name="Ldbs"></param>
        /// <param name="iStrInterval"></param>
        public void DisplayLemp(int Gwid, int iNodeAddr, string CaseUnit, int sShowData, string Ldbs, int channel,
            short iStrInterval, int iLEDColor)
        {
            try
            {
                string ShowData = "";
                // The code picks the layout. Examples with CaseUnit "2" and sShowData 5: "P" gives
                // "P2", "C" gives "C2  5", "F" gives "F2-05", "N" gives "N    5", and "H" gives
                // "H2---".
                switch (Ldbs)
                {
                    case "P":
                        ShowData = Ldbs + CaseUnit;
                        break;
                    case "C":
                        ShowData = Ldbs + CaseUnit + sShowData.ToString().PadLeft(3, ' ');
                        break;
                    case "H":
                        ShowData = Ldbs + CaseUnit + "---";
                        break;
                    case "F":
                        ShowData = Ldbs + CaseUnit + "-" + sShowData.ToString().PadLeft(2, '0');
                        break;
                    case "N":
                        ShowData = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    case "M":
                        ShowData = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    case "W":
                        ShowData = Ldbs + sShowData.ToString().PadLeft(5, ' ');
                        break;
                    default:
                        ShowData = Ldbs + CaseUnit + sShowData.ToString();
                        break;
                }
                // Left-pads with spaces to at least six characters, so "P2" becomes "    P2";
                // longer text is not truncated.
                ShowData = ShowData.Length < 6 ? ShowData.PadLeft(6, ' ') : ShowData;
                // Node address 0 skips both the record update and the device call.
                if (iNodeAddr != 0)
                {
                    // This formatted text is only recorded; the device call below is sent the raw
                    // sShowData and CaseUnit. The indexer throws if the key was never added.
                    LightDataRecord.GateLempData[(Gwid.ToString() + "_" + iNodeAddr.ToString())].Data = ShowData;
                    // A value of -3 clears the tag. IpAndPort[Gwid] throws for an unregistered
                    // gateway, and node 7 is sent as "0007".
                    if (iStrInterval == -3)
                    {
                        //灭灯
                        RYB_PTL.RYB_PTL_CloseDigit5(
                           IpAndPort[Gwid].IP
                           , iNodeAddr.ToString().PadLeft(4, '0')
                           );
                    }
                    else
                    {
                        // 亮灯 
                        RYB_PTL.RYB_PTL_DspDigit5(
                            IpAndPort[Gwid].IP
                            , iNodeAddr.ToString().PadLeft(4, '0')
                            , sShowData
                            , 1
                            , iLEDColor
                            , CaseUnit
                            );
                    }


                }
            }
            catch (Exception ex)
            {
                // Errors, including missing keys or gateways, are queued as Type 2 tips and not
                // rethrown.
                QueTips.Tips.Enqueue(new QueueModel()
                {
                    Type = 2,
                    Msg = "RYBHelper亮灯异常：" + ex.Message + "\r\n"
                });
            }
        }

        /// <summary>
        /// 接收反馈数据
        /// </summary>
        /// <param name="Gwid"></param>
        /// <param name="iNodeAddr"></param>
        /// <param name="rData"></param>
        /// <param name="UID"></param>
        /// <param name="cmdType"></param>
        /// <returns></returns>
        public int NewRcvMsg(ref int Gwid, ref int iNodeAddr, ref string rData, ref string UID, ref string cmdType)
        {
            // Takes at most one queued event per call. It returns 1 with Gwid, iNodeAddr and
            // cmdType set, or 0 when the queue is empty or an exception occurs. rData is
            // overwritten only when a record exists for the tag, and UID is never written.
            try
            {
                PTLData data;
                Queue.TryDequeue(out data);
                if (data != null)
                {
                    Gwid = data.GateID;
                    iNodeAddr = data.Address;
                    cmdType = data.Status;
                    if (LightDataRecord.GateLempData.ContainsKey(Gwid.ToString() + "_" + iNodeAddr.ToString()))
                    {
                        rData = LightDataRecord.GateLempData[(Gwid.ToString() + "_" + iNodeAddr.ToString())].Data;
                    }
                }
                else
                {
                    return 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                QueTips.Tips.Enqueue(new QueueModel()
                {
                    Type = 2,
                    Msg = "接收信息:" + ex.Message + "\r\n"
                });
                return 0;
            }
        }
    }
}
