using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalvaRia;
using CalvaRia.Bel;
using CalvaRia.Del;
using DataBaseConnectionString;
using MySqlConnector;

namespace WarehouseAutomation.Tests
{
    /// <summary>
    /// The picking job's surroundings as FrmMain sets them up: both databases (jps_lemp, jps_task) from
    /// 001's sql/, a working directory with IPINDEX and CALRILINHelper, the connections, the brand, the
    /// gateways connected through FrmControllerOperate, and a LightTaskHelper started as 拣货任务执行 does.
    /// </summary>
    public class JpsRun : IDisposable
    {
        public const int DevicePort = 42601;      // IPINDEX gateway (CALRILIN device, others unused)
        public const int ListenerPort = 42602;    // CALRILINHelper: the program's listener
        public const string Server = "Server=127.0.0.1;Port=3306;User ID=wms;Password=wms;";
        public readonly LightTaskHelper Lt = new LightTaskHelper();
        public readonly List<string> Tips = new List<string>();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wa-jps-" + Guid.NewGuid().ToString("N"));
        private readonly string oldCwd = Directory.GetCurrentDirectory();

        public JpsRun(EBqCj cj, int gateway = 2)
        {
            foreach (string db in new[] { "jps_lemp", "jps_task" })
            {
                Sql("", $"DROP DATABASE IF EXISTS {db}; CREATE DATABASE {db} CHARACTER SET utf8mb4");
                Sql(db, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", db == "jps_lemp" ? "lemp.sql" : "task.sql")));
            }
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText("IPINDEX", $"{gateway} {DevicePort} 127.0.0.1\r\n");
            File.WriteAllText("CALRILINHelper", "127.0.0.1:" + ListenerPort);
            CreateConnection.LempSqlStr = LinkModel.GetLinkStr(CalvaRiaDb.Link("jps_lemp"));
            CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(CalvaRiaDb.Link("jps_task"));
            CreateConnection.LempSqlIsOracle = CreateConnection.TaskSqlIsOracle = false;
            GlobalSetting.cj = cj;
            GlobalSetting.bendian = "WMS";
            Lt.GatewayIDs.Add(gateway);
            while (QueTips.Tips.TryDequeue(out _)) { }
        }

        public static int Sql(string db, string sql, params object[] args)
        {
            using (var conn = new MySqlConnection(Server + "Database=" + db))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteNonQuery();
            }
        }

        public static string Scalar(string db, string sql, params object[] args)
        {
            using (var conn = new MySqlConnection(Server + "Database=" + db))
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>A zone of this site (分组设置).</summary>
        public void Zone(string fenzu, int xuhao = 1) =>
            Sql("jps_lemp", "INSERT INTO LempFenZuTable (FenZu, XuHao, bendian) VALUES (@p0, @p1, 'WMS')", fenzu, xuhao);

        /// <summary>A tag mapping (架位号映射): colour left NULL, as the setting screen may leave it.</summary>
        public void Tag(string fenzu, int gw, int node, string jwh, int lempType, int thirdAddr = 1, bool rfid = false, int taskType = 1) =>
            Sql("jps_lemp", "INSERT INTO LempContectTable (FenZu, XiangDao, GatewayID, NodeAddr, Jwh, ThirdAddr, TaskType, LempType, IsRfid, Hang, Lie, bendian) " +
                "VALUES (@p0, 'A1', @p1, @p2, @p3, @p4, @p7, @p5, @p6, '0', '1', 'WMS')", fenzu, gw, node.ToString(), jwh, thirdAddr, lempType, rfid, taskType);

        /// <summary>A pick job handed over by the WMS: dzbq_hz plus one dzbq_mx per (jwh, shl), all jkbs 0.</summary>
        public void Job(string jobNo, string fhtbh, params (string jwh, int shl)[] lines)
        {
            Sql("jps_task", "INSERT INTO dzbq_hz (Job_No, fhtbh, rwbs, jkbs, tms, bendian) VALUES (@p0, @p1, 'R1', 0, @p2, 'WMS')", jobNo, fhtbh, lines.Length);
            for (int i = 0; i < lines.Length; i++)
                Sql("jps_task", "INSERT INTO dzbq_mx (Job_No, lzh, jwh, spid, shl, dw, jkbs, djbh, dj_sn, spmch, bendian) VALUES (@p0, 'L1', @p1, 'S1', @p2, '', 0, @p0, @p3, 'drug', 'WMS')",
                    jobNo, lines[i].jwh, lines[i].shl, i + 1);
        }

        /// <summary>连接控制器: FrmControllerOperate opens every IPINDEX gateway for the brand and shows its state.</summary>
        public List<string> Connect()
        {
            using (var frm = new FrmControllerOperate())
            {
                frm.Show();
                var grid = (DataGridView)frm.Controls.Find("dgvMain", true)[0];
                Func<List<string>> states = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["dgvcState"].Value as string).ToList();
                Wait(() => { Application.DoEvents(); return states().All(s => !string.IsNullOrEmpty(s) && s != "正在连接"); }, 5);
                var result = states();
                frm.Close();
                return result;
            }
        }

        /// <summary>拣货任务执行 (behind the licence check): a fresh token source, then StartJPS.</summary>
        public void Start()
        {
            Lt.ctsJPS = new CancellationTokenSource();
            Lt.tokenJPS = Lt.ctsJPS.Token;
            Lt.StartJPS();
        }

        /// <summary>Polls (up to the bound) until the condition holds, keeping the tips seen so far.</summary>
        public bool Wait(Func<bool> done, int seconds = 20)
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                while (QueTips.Tips.TryDequeue(out QueueModel q)) Tips.Add(q.Msg);
                if (done()) return true;
                if (sw.Elapsed.TotalSeconds > seconds) return false;
                Thread.Sleep(50);
            }
        }

        public bool WaitTip(string text, int seconds = 20) => Wait(() => Tips.Any(t => t.Contains(text)), seconds);

        public void Dispose()
        {
            Lt.StopJPS();
            Thread.Sleep(300);
            // 连接控制器 registers the gateways in static members (once per program run): dropped for the next test
            const BindingFlags st = BindingFlags.NonPublic | BindingFlags.Static, inst = BindingFlags.NonPublic | BindingFlags.Instance;
            ((IDictionary)typeof(RYBHelper).GetField("IpAndPort", st).GetValue(null)).Clear();
            ((IDictionary)typeof(LightTaskHelper).GetField("GatewayState", st).GetValue(null)).Clear();
            object ptl = typeof(LightTaskHelper).GetField("pTL", st).GetValue(null);
            ((IDictionary)ptl.GetType().GetField("iPs", inst).GetValue(ptl)).Clear();
            Directory.SetCurrentDirectory(oldCwd);
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
