/*
 * Builds a sowing bench around FrmMain: it rebuilds dps_lemp from the shipped schema plus three
 * slot tags, writes the setting files into a fresh working directory, empties the static tag
 * stores and the tip queue, then starts the form and its helper's DPS server. A test drives the
 * program through Send, Press and Curtain, and checks the result through Lit, Tip and Notices. A
 * background listener on ClientPort fills Notices, one entry per connection, and answers each with
 * "OK". The notice and curtain listeners are started before StartMain so the program finds them
 * when it starts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalvaRia;
using CalvaRia.Bel;
using MySqlConnector;
using Xunit;

namespace WarehouseAutomation.Tests.CalvaRiaSowing
{
    /// <summary>
    /// Sowing (DPS) as FrmMain runs it: database dps_lemp with the checking-station tags, the setting files FrmMain_Load
    /// reads (a fresh working directory; LongRaster.ini beside Application.StartupPath), FrmMain started as Program
    /// starts it, its LightTaskHelper started with StartDPS. Plays the sowing client (messages in, completion notices on ClientPort) and the curtain.
    /// Slots: group DPSA A01 (1-11), A02 (1-12); group DPSB B01 (1-21); task type 6, tag type 4.
    /// </summary>
    public sealed class DpsRig : IDisposable
    {
        public const string Conn = "Server=127.0.0.1;Port=3306;User ID=wms;Password=wms;";
        /// <summary>
        /// Dispose switches back to oldCwd before it deletes dir.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dps-" + Guid.NewGuid().ToString("N")), oldCwd = Directory.GetCurrentDirectory();
        /// <summary>
        /// This file sits beside the program rather than in dir, so Dispose deletes it separately,
        /// and only when the curtain was set up.
        /// </summary>
        readonly string iniPath = Path.Combine(Application.StartupPath, "LongRaster.ini");
        readonly TcpListener notices, curtain;
        readonly Socket client;
        public readonly EBqCj Brand;
        public readonly FrmMain Form;
        public readonly LightTaskHelper Helper;
        public readonly int ServerPort, ClientPort;
        public readonly BlockingCollection<string> Notices = new BlockingCollection<string>();
        Socket curtainPeer;

        public DpsRig(EBqCj brand, int basePort, bool useCurtain = false)
        {
            // All ports come from basePort: with 43000, the server is 43000, notices 43001, the
            // gateway in IPINDEX 43002 and the curtain 43003.
            Brand = brand; ServerPort = basePort; ClientPort = basePort + 1;
            using (var c = new MySqlConnection(Conn))
            {
                c.Open();
                // dps_lemp is rebuilt on every run, but dps_task is created only if it is missing
                // and is never emptied here.
                Exec(c, "DROP DATABASE IF EXISTS dps_lemp; CREATE DATABASE dps_lemp; CREATE DATABASE IF NOT EXISTS dps_task; USE dps_lemp;");
                Exec(c, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "lemp.sql")));
                // The NodeAddr values 11, 12 and 21 are the node numbers that Lit and Press take.
                Exec(c, "INSERT INTO LempContectTable (FenZu, GatewayID, NodeAddr, Jwh, TaskType, LempType, Color, bendian) VALUES " +
                        "('DPSA',1,'11','A01',6,4,1,'WMS'),('DPSA',1,'12','A02',6,4,1,'WMS'),('DPSB',1,'21','B01',6,4,1,'WMS')");
            }
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            string link = "\"LinkType\":\"SqlServer\",\"LinkIp\":\"127.0.0.1\",\"LinkPort\":\"3306\",\"LinkUser\":\"wms\",\"LinkPassword\":\"wms\"";
            File.WriteAllText("TaskLink", "{\"LempLink\":{" + link + ",\"LinkDataBase\":\"dps_lemp\"},\"TaskLink\":{" + link + ",\"LinkDataBase\":\"dps_task\"}}");
            // Same "gatewayId port ip" form as CalvaRiaDb.WriteSettings: gateway 1 at basePort+2.
            File.WriteAllText("IPINDEX", "1 " + (basePort + 2) + " 127.0.0.1");
            File.WriteAllText("GlobalSetting", brand.ToString());
            // The bool is written as "True" or "False", the way bool.ToString renders it.
            File.WriteAllText("SocketSetting", $"{ServerPort}_{ClientPort}_127.0.0.1_{useCurtain}");
            if (useCurtain)
            {
                curtain = new TcpListener(IPAddress.Loopback, basePort + 3);
                curtain.Start();
                // two baskets (beams 0-9 and 10-19), one slot light each: basket 1 -> A01, basket 2 -> A02
                File.WriteAllText(iniPath, $"[LongRaster]\nBzwNum=2\nFhtNum=1\nIP=127.0.0.1\nPort={basePort + 3}\n" +
                                           "Min1=0\nMax1=9\nMin2=10\nMax2=19\nFHT1_1=A01\nFHT2_1=A02\n");
            }
            if (brand == EBqCj.SzRyb) RYBHelper.Add(1, "127.0.0.1", basePort + 2); // as FrmControllerOperate registers it
            // These stores are static and outlive each rig in the test process, so leftovers from
            // an earlier test would show up as lit tags or queued tips.
            OnlyOne.Intence.DPSFactory.Clear(); // a fresh program and fresh tags
            LEDControl.Tags.Clear();
            RYB_PTL_API.RYB_PTL.Tags.Clear();
            while (QueTips.Tips.TryDequeue(out _)) { }

            notices = new TcpListener(IPAddress.Loopback, ClientPort);
            notices.Start();
            // The loop ends when notices.Stop in Dispose makes AcceptSocket throw, which the empty
            // catch swallows.
            Task.Run(() =>
            {
                try
                {
                    while (true)
                        using (var s = notices.AcceptSocket())
                        {
                            var buf = new byte[1024];
                            int n = s.Receive(buf);
                            Notices.Add(Encoding.Unicode.GetString(buf, 0, n));
                            s.Send(Encoding.Unicode.GetBytes("OK"));
                        }
                }
                catch { }
            });

            Form = CalvaRiaDb.StartMain();
            Helper = CalvaRiaDb.Get<LightTaskHelper>(Form, "ltHelper");
            Helper.StartDPS("127.0.0.1"); // 播种任务执行 passes the chosen local address
            if (useCurtain)
            {
                // The program opens the curtain connection while it starts; if nothing is pending
                // within 15 s the constructor fails.
                Assert.True(WaitFor(curtain.Pending), "the program does not connect to the curtain");
                curtainPeer = curtain.AcceptSocket();
            }

            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.Connect(IPAddress.Loopback, ServerPort);
            // The server greets each new client before any exchange, so this read also proves the
            // DPS server is listening.
            Assert.Equal("Server Say Hello", Read(client));
        }

        static void Exec(MySqlConnection c, string sql)
        {
            using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
        }

        static string Read(Socket s)
        {
            var buf = new byte[2048];
            // Without a timeout a missing answer would hang the test; after 15 s Receive throws
            // instead.
            s.ReceiveTimeout = 15000;
            return Encoding.Unicode.GetString(buf, 0, s.Receive(buf));
        }

        /// <summary>The sowing client sends one message and reads the answer.</summary>
        public string Send(string msg)
        {
            client.Send(Encoding.Unicode.GetBytes(msg));
            return Read(client);
        }

        /// <summary>The curtain sends raw 13-byte frames.</summary>
        public void Curtain(params byte[][] frames) => curtainPeer.Send(frames.SelectMany(f => f).ToArray());

        /// <summary>The curtain closes its connection.</summary>
        public void CurtainHangUp() => curtainPeer.Shutdown(SocketShutdown.Both);

        /// <summary>Is the tag at node (gateway 1) lit on the brand's stand-in?</summary>
        public bool Lit(int node)
        {
            if (Brand == EBqCj.SzRyb)
                return RYB_PTL_API.RYB_PTL.Tags.TryGetValue("127.0.0.1_" + node.ToString("0000"), out var r) && r.Lit;
            return LEDControl.Tags.TryGetValue("1_" + node, out var t) && t.Lit;
        }

        /// <summary>An operator presses the tag at node, confirming qty.</summary>
        public void Press(int node, int qty)
        {
            if (Brand == EBqCj.SzRyb) RYB_PTL_API.RYB_PTL.Press("127.0.0.1", node.ToString("0000"), qty);
            else LEDControl.Press(1, node, qty.ToString());
        }

        public static bool WaitFor(Func<bool> cond, int ms = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            // Polls every 20 ms and returns false once ms have passed without cond holding.
            while (!cond()) { if (DateTime.Now > end) return false; Thread.Sleep(20); }
            return true;
        }

        /// <summary>
        /// Only peeks at the queue: matched tips stay queued for later checks.
        /// </summary>
        public static bool Tip(string text) => WaitFor(() => QueTips.Tips.Any(t => t.Msg.Contains(text)));

        public void Dispose()
        {
            Form.Close(); // FrmMain_FormClosing clicks 播种任务结束 (StopDPS)
            try { client.Close(); } catch { }
            notices.Stop();
            try { curtainPeer?.Close(); curtain?.Stop(); } catch { }
            Form.Dispose();
            // iniPath is written only when useCurtain is set, and curtain is non-null only then.
            if (curtain != null) File.Delete(iniPath);
            Directory.SetCurrentDirectory(oldCwd);
            Directory.Delete(dir, true);
        }
    }
}
