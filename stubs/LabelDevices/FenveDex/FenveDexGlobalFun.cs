// Stand-in for the FenveDex (瀚示) gateway native-call class ObviVel.FenveDexGlobalFun (EBqCj.FenveDex).
// Compiled into CalvaRia (it takes the p5_infor/p3_infor structs declared there). Keeps what the program
// told each tag (Tags: "gw_addr" -> flag, text, lit) and lets a test feed a press in (Press): the reply
// frame is handed out by GetReturnContent as the gateway API would (non-event mode).
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;

namespace ObviVel
{
    public class FenveDexGlobalFun
    {
        public class TagState
        {
            public string Flag;
            public string Text;
            public bool Lit;
            public int SysType;
        }

        /// <summary>Gateways started, id -> "ip:port".</summary>
        public static ConcurrentDictionary<int, string> Gateways = new ConcurrentDictionary<int, string>();
        /// <summary>Key "gatewayID_addr".</summary>
        public static ConcurrentDictionary<string, TagState> Tags = new ConcurrentDictionary<string, TagState>();
        private static ConcurrentQueue<byte[]> replies = new ConcurrentQueue<byte[]>();
        private static bool eventWay = true;
        private static IntPtr buffer = Marshal.AllocHGlobal(32);

        public static TagState Tag(int gw, int addr)
        {
            return Tags.GetOrAdd(gw + "_" + addr, k => new TagState());
        }

        /// <summary>
        /// A confirmation on a tag: 'd' frame, address as 4 ASCII digits at 1-4, mode letters at 7-10,
        /// the number between two 0x1F bytes, then the gateway id.
        /// </summary>
        public static void Press(int gw, int addr, string mode, int number)
        {
            byte[] frame = new byte[32];
            frame[0] = (byte)'d';
            Encoding.ASCII.GetBytes(addr.ToString().PadLeft(4, '0'), 0, 4, frame, 1);
            Encoding.ASCII.GetBytes(mode.PadRight(4, ' '), 0, 4, frame, 7);
            byte[] num = Encoding.ASCII.GetBytes(number.ToString());
            frame[11] = 0x1F;
            Array.Copy(num, 0, frame, 12, num.Length);
            frame[12 + num.Length] = 0x1F;
            frame[13 + num.Length] = (byte)gw;
            Tag(gw, addr).Lit = false;
            replies.Enqueue(frame);
        }

        public int PickUp_Start(IntPtr handle, int id, string ip, int port)
        {
            Gateways[id] = ip + ":" + port;
            return 0;
        }

        public int PickUp_Init(int id)
        {
            foreach (var kv in Tags)
            {
                if (kv.Key.StartsWith(id + "_")) kv.Value.Lit = false;
            }
            return 0;
        }

        public int PickUp_End(int id)
        {
            Gateways.TryRemove(id, out _);
            return 0;
        }

        public int PickUp_P5(int gw, p5_infor[] data, byte count)
        {
            for (int i = 0; i < count; i++)
            {
                var t = Tag(gw, data[i].addr);
                t.Flag = Encoding.ASCII.GetString(data[i].flag).TrimEnd('\0');
                t.Text = Encoding.Default.GetString(data[i].msg, 0, data[i].len);
                t.Lit = true;
            }
            return 0;
        }

        public int PickUp_P3(int gw, p3_infor[] data, byte count)
        {
            for (int i = 0; i < count; i++)
            {
                var t = Tag(gw, data[i].addr);
                t.Text = "";
                t.Lit = false;
            }
            return 0;
        }

        public static void SetEventWay(bool way)
        {
            eventWay = way;
        }

        public static bool GetEventWay()
        {
            return eventWay;
        }

        /// <summary>Next reply frame (32 bytes), or IntPtr.Zero when none.</summary>
        public static IntPtr GetReturnContent()
        {
            if (!replies.TryDequeue(out byte[] frame)) return IntPtr.Zero;
            Marshal.Copy(frame, 0, buffer, 32);
            return buffer;
        }

        /// <summary>动灯（巷道灯）：type 0 灭，3 亮</summary>
        public static int PickupSysnew_T(int gw, int addr, int type)
        {
            var t = Tag(gw, addr);
            t.SysType = type;
            t.Lit = type != 0;
            return 0;
        }
    }
}
