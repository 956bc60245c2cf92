using CalvaRia.Del;
using DataBaseConnectionString;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WarehouseAutomation.Tests.Wcs;
using WarehouseControlSystem.Bel;

namespace WarehouseAutomation.Tests.Wpf
{
    /// <summary>
    /// Shared by the WPF (004) tests: the WCS database wpf_sys and the task database wpf_task (WcsFixture's schema
    /// and WMS stand-ins plus stubs/WmsProcedures/wpf_procedures.sql in both), ports 45000-45999, and the tips
    /// WPFWCSTaskHelper queues for the WPF window.
    /// </summary>
    public static class WpfFixture
    {
        private static int nextPort = 45000;
        private static readonly StringBuilder tips = new StringBuilder();

        /// <summary>The next port of 45000-45999 free on every address (not held by an earlier run's closing sockets).</summary>
        public static int NextPort()
        {
            while (true)
            {
                int port = Interlocked.Increment(ref nextPort);
                try
                {
                    var probe = new TcpListener(IPAddress.Any, port);
                    probe.Start();
                    probe.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        /// <summary>As the ViewModel's TaskLink file would: the WCS link on wpf_sys, the task link on wpf_task.</summary>
        public static void CreateDatabases()
        {
            foreach (var db in new[] { "wpf_task", "wpf_sys" })
            {
                WcsFixture.CreateDatabase(db);
                var p = Process.Start(new ProcessStartInfo("mariadb", "-h127.0.0.1 -uwms -pwms " + db)
                {
                    RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false
                });
                p.StandardInput.Write(File.ReadAllText(Path.Combine(WcsFixture.RepoRoot, "stubs/WmsProcedures/wpf_procedures.sql")));
                p.StandardInput.Close();
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("wpf_procedures.sql: " + err);
            }
            CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(new LinkModel { LinkType = "SqlServer", LinkIp = "127.0.0.1", LinkPort = "3306", LinkUser = "wms", LinkPassword = "wms", LinkDataBase = "wpf_task" });
        }

        public static void Sys(string sql) => WcsFixture.Exec(sql, "wpf_sys");
        public static void Task(string sql) => WcsFixture.Exec(sql, "wpf_task");
        public static object TaskScalar(string sql) => WcsFixture.Scalar(sql, "wpf_task");

        public static T Ctl<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        /// <summary>Clicks the add button, then types values into the new last row of the grid.</summary>
        public static void AddRow(Form f, string button, string grid, params object[] values)
        {
            Ctl<Button>(f, button).PerformClick();
            var g = Ctl<DataGridView>(f, grid);
            for (int i = 0; i < values.Length; i++) g.Rows[g.Rows.Count - 1].Cells[i].Value = values[i];
        }

        /// <summary>All tips queued for the WPF window since the last ClearTips, one a line: number, state, text.</summary>
        public static string Tips()
        {
            lock (tips)
            {
                while (QueTips.WPFTips.TryDequeue(out var m)) tips.AppendLine(m.Xh + " " + m.smqMsg + " " + m.Msg);
                return tips.ToString();
            }
        }

        public static void ClearTips()
        {
            lock (tips)
            {
                Tips();
                tips.Clear();
            }
        }
    }
}
