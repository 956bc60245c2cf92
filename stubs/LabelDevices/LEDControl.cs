// Stand-in for the ShangShang (上尚) gateway driver wrapper CalvaRia.Bel.LEDControl (EBqCj.ShangShang).
// No gateway here: it keeps what the program told each tag (Tags: "gw_node" -> text, colour, lit) and
// lets a test feed a press in (Press), which NewRcvMsg hands to the program as the driver would.
// Compiled into CalvaRia: like the other brands' wrappers, the Tag_ShowData_* calls record the frame
// in LightDataRecord.GateLempData, which ReLightLemp reads back to relight a tag.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalvaRia.Bel
{
    public class LEDControl
    {
        /// <summary>One tag as last told by the program.</summary>
        public class TagState
        {
            public string Text;
            public int Color;
            public short Interval;
            public bool Lit;
            public string Mode;
        }

        /// <summary>Key "gatewayID_nodeAddr".</summary>
        public static ConcurrentDictionary<string, TagState> Tags = new ConcurrentDictionary<string, TagState>();
        /// <summary>Gateways opened by Dap_Open.</summary>
        public static ConcurrentDictionary<int, bool> OpenGateways = new ConcurrentDictionary<int, bool>();
        private static ConcurrentQueue<string[]> presses = new ConcurrentQueue<string[]>();

        public static TagState Tag(int gw, int node)
        {
            return Tags.GetOrAdd(gw + "_" + node, k => new TagState());
        }

        /// <summary>A press (or other report, cmdType) on a tag, as the gateway would report it; a press darkens the tag.</summary>
        public static void Press(int gw, int node, string data, string cmdType = "right", string uid = "")
        {
            if (cmdType == "right") Tag(gw, node).Lit = false;   // a confirmed tag goes dark by itself
            presses.Enqueue(new[] { gw.ToString(), node.ToString(), data, uid, cmdType });
        }

        private static int Show(int gw, int node, string text, int color, short interval)
        {
            var t = Tag(gw, node);
            t.Lit = interval != -3;
            t.Text = t.Lit ? text : "";
            t.Color = color;
            t.Interval = interval;
            return 1;
        }

        /// <summary>The frame a tag was sent, in the form ReLightLemp reads back (as PTLControl/RYBHelper keep it).</summary>
        private static void Record(int gw, int node, string ldbs, string caseUnit, int pieceUnit)
        {
            if (LightDataRecord.GateLempData.TryGetValue(gw.ToString() + "_" + node, out var d))
                d.Data = ldbs == "P" ? ldbs + caseUnit : ldbs + caseUnit + (ldbs == "F" ? "-" : "") + pieceUnit;
        }

        public int Dap_Open(int gwid)
        {
            OpenGateways[gwid] = true;
            return 1;
        }

        public int GetGWStatus(int gwid)
        {
            return OpenGateways.ContainsKey(gwid) ? 7 : -2;
        }

        public void Dap_Close()
        {
            OpenGateways.Clear();
        }

        public void ClearGWQuene()
        {
            while (presses.TryDequeue(out _)) { }
        }

        public int Tag_Clear(List<int> gwids)
        {
            foreach (var gw in gwids) Tag_Clear(gw, 0);
            return 1;
        }

        /// <summary>nodeAddr 0: every tag of the gateway.</summary>
        public int Tag_Clear(int gwid, int nodeAddr)
        {
            foreach (var kv in Tags.Where(d => d.Key.StartsWith(gwid + "_") && (nodeAddr == 0 || d.Key == gwid + "_" + nodeAddr)))
            {
                kv.Value.Lit = false;
                kv.Value.Text = "";
            }
            return 1;
        }

        public int Tag_Reset(int gwid, int nodeAddr)
        {
            return Tag_Clear(gwid, nodeAddr);
        }

        /// <summary>Every tag of the gateway shows its own address.</summary>
        public int Tag_GetAddr(int gwid, int nodeAddr)
        {
            foreach (var kv in Tags.Where(d => d.Key.StartsWith(gwid + "_")).ToList())
            {
                Show(gwid, int.Parse(kv.Key.Split('_')[1]), kv.Key.Split('_')[1], kv.Value.Color, 1);
            }
            return 1;
        }

        public int Tag_GW_TagDiag(ref int gwid, out string msg)
        {
            int gw = gwid;
            msg = string.Format("GW{0} tags:{1} lit:{2}", gw, Tags.Count(d => d.Key.StartsWith(gw + "_")), Tags.Count(d => d.Key.StartsWith(gw + "_") && d.Value.Lit));
            return GetGWStatus(gw);
        }

        public int NewRcvMsg(ref int gatewayID, ref int nodeAddr, ref string data, ref string UID, ref string cmdType)
        {
            if (!presses.TryDequeue(out string[] p)) return 0;
            gatewayID = int.Parse(p[0]);
            nodeAddr = int.Parse(p[1]);
            data = p[2];
            UID = p[3];
            cmdType = p[4];
            return 1;
        }

        public int Tag_ShowData_One(int gw, int node, string caseUnit, int pieceUnit, string ldbs, short interval, byte color, string dot, string dwSign)
        {
            Record(gw, node, ldbs, caseUnit, pieceUnit);
            return Show(gw, node, ldbs + caseUnit + pieceUnit + dot, color, interval);
        }

        public int Tag_ShowData_Two(int gw, int node, string ldbs, string caseUnit, int pieceUnit, string dot, short interval, byte color, string dwSign)
        {
            Record(gw, node, ldbs, caseUnit, pieceUnit);
            return Show(gw, node, ldbs + caseUnit + pieceUnit + dot, color, interval);
        }

        /// <summary>二窗标签 AT506-2W-33（类型12）</summary>
        public int Tag_ShowData_Two_33(int gw, int node, string ldbs, string caseUnit, int pieceUnit, string dot, short interval, byte color, string dwSign)
        {
            Record(gw, node, ldbs, caseUnit, pieceUnit);
            return Show(gw, node, ldbs + caseUnit + pieceUnit + dot, color, interval);
        }

        public int Tag_ShowData_Three(int gw, int node, string ldbs, string caseUnit, int pieceUnit, string dot, short interval, byte color, string dwSign)
        {
            Record(gw, node, ldbs, caseUnit, pieceUnit);
            return Show(gw, node, ldbs + caseUnit + pieceUnit + dot, color, interval);
        }

        public int AB_AHA_DspStr(int gw, int node, string ldbs, string str, bool isFmq, short fmqState, byte color, short interval)
        {
            return Show(gw, node, ldbs + str, color, interval);
        }

        public int AB_AT70P(int gw, int node, byte color, short interval, string s1, string s2, string s3, string s4, string s5, string s6, string s7, int timeout)
        {
            return Show(gw, node, string.Join("|", s1, s2, s3, s4, s5, s6, s7), color, interval);
        }

        public int AB_LB_DspNum(int gw, int node, int pieceUnit, string ldbs, short interval, byte color, int mode)
        {
            return Show(gw, node, ldbs + pieceUnit, color, interval);
        }

        public int AB_DIO_SetDO(int gw, int node, int port, short interval)
        {
            return Show(gw, node, "DO" + port, 0, interval);
        }

        public int LedStatus(int gw, int node, byte color, short interval)
        {
            return Show(gw, node, "", color, interval);
        }

        public int LoadPage(int gw, int node)
        {
            Tag(gw, node).Mode = "page";
            return 1;
        }

        public int AB_TAG_RFID(int gw, int node, int enable)
        {
            Tag(gw, node).Mode = "rfid" + enable;
            return 1;
        }

        public int AB_TAG_mode(int gw, int node)
        {
            Tag(gw, node).Mode = "mode";
            return 1;
        }
    }
}
