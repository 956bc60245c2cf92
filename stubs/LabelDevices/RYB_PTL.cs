// Stand-in for the SzRyb (瑞银柏) vendor SDK RYB_PTL_API.RYB_PTL (EBqCj.SzRyb).
// Keeps what the program told each tag (Tags: "ip_tagid" -> number, colour, lit) and lets a test feed a
// press in (Press), raised as UserResultAvailable the way the SDK reports a confirmation.
using System.Collections.Concurrent;

namespace RYB_PTL_API
{
    public class RYB_PTL
    {
        public struct RtnValueStruct
        {
            public string Ip;
            public string Tagid;
            public string Number;
            public string KeyCode;
            public string Locator;
        }

        public class TagState
        {
            public int Number;
            public int Color;
            public string Locator;
            public bool Lit;
        }

        public delegate void UserResultAvailableHandler(RtnValueStruct rs);
        public static event UserResultAvailableHandler UserResultAvailable;

        /// <summary>Connected controllers, "ip" -> port.</summary>
        public static ConcurrentDictionary<string, int> Connected = new ConcurrentDictionary<string, int>();
        /// <summary>Key "ip_tagid" (tagid 4 digits).</summary>
        public static ConcurrentDictionary<string, TagState> Tags = new ConcurrentDictionary<string, TagState>();

        /// <summary>A press on a tag: the controller reports the number confirmed.</summary>
        public static void Press(string ip, string tagid, int number, string keyCode = "01")
        {
            TagState t;
            Tags.TryGetValue(ip + "_" + tagid, out t);
            if (t != null) t.Lit = false;
            UserResultAvailable?.Invoke(new RtnValueStruct { Ip = ip, Tagid = tagid, Number = number.ToString(), KeyCode = keyCode, Locator = t?.Locator ?? "" });
        }

        public static bool RYB_PTL_Connect(string ip, int port)
        {
            Connected[ip] = port;
            return true;
        }

        public static bool RYB_PTL_Disconnect()
        {
            Connected.Clear();
            return true;
        }

        public static bool RYB_PTL_DspDigit5(string ip, string tagid, int number, int mode, int color, string locator)
        {
            if (!Connected.ContainsKey(ip)) return false;
            Tags[ip + "_" + tagid] = new TagState { Number = number, Color = color, Locator = locator, Lit = true };
            return true;
        }

        public static bool RYB_PTL_CloseDigit5(string ip, string tagid)
        {
            if (!Connected.ContainsKey(ip)) return false;
            Tags.AddOrUpdate(ip + "_" + tagid, k => new TagState(), (k, t) => { t.Lit = false; return t; });
            return true;
        }
    }
}
