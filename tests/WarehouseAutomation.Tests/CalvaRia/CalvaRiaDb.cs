using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalvaRia.Bel;
using CalvaRia.Del;
using DataBaseConnectionString;
using MySqlConnector;
using Newtonsoft.Json;

namespace WarehouseAutomation.Tests
{
    /// <summary>
    /// Shared by the CalvaRia (001) tests: the two databases built from the shipped schema, a working
    /// directory holding the program's setting files, and the FrmMain the program starts with.
    /// </summary>
    public class CalvaRiaDb : IDisposable
    {
        public const string Lemp = "calvaria_lemp";
        public const string Task = "calvaria_task";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "calvaria-" + Guid.NewGuid().ToString("N"));
        private readonly string oldCwd = Directory.GetCurrentDirectory();

        /// <summary>Fresh databases (sql/lemp.sql, sql/task.sql), an empty working directory, site "WMS".</summary>
        public CalvaRiaDb()
        {
            foreach (var (db, file) in new[] { (Lemp, "lemp.sql"), (Task, "task.sql") })
            {
                using (var conn = new MySqlConnection("Server=127.0.0.1;Port=3306;User ID=wms;Password=wms"))
                {
                    conn.Open();
                    string sql = $"DROP DATABASE IF EXISTS {db}; CREATE DATABASE {db} CHARACTER SET utf8mb4; USE {db};"
                        + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", file));
                    new MySqlCommand(sql, conn).ExecuteNonQuery();
                }
            }
            CreateConnection.LempSqlIsOracle = CreateConnection.TaskSqlIsOracle = false;
            CreateConnection.LempSqlStr = LinkModel.GetLinkStr(Link(Lemp));
            CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(Link(Task));
            GlobalSetting.bendian = "WMS";
            GlobalSetting.cj = EBqCj.ShangShang;
            Directory.CreateDirectory(Dir);
            Directory.SetCurrentDirectory(Dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldCwd);
            Directory.Delete(Dir, true);
        }

        public static LinkModel Link(string db, string type = "SqlServer") => new LinkModel
        {
            LinkType = type, LinkIp = "127.0.0.1", LinkPort = "3306", LinkUser = "wms", LinkPassword = "wms", LinkDataBase = db,
        };

        /// <summary>The settings files a site needs to start: both database links and one gateway.</summary>
        public void WriteSettings(string ipIndex = "1 42001 127.0.0.1")
        {
            File.WriteAllText("TaskLink", JsonConvert.SerializeObject(new LempTaskLink { LempLink = Link(Lemp), TaskLink = Link(Task) }));
            File.WriteAllText("IPINDEX", ipIndex + "\n");
        }

        /// <summary>FrmMain shown as Program starts it (its Load reads the setting files), with the licence timer stopped.</summary>
        public static global::CalvaRia.FrmMain StartMain()
        {
            var frm = new global::CalvaRia.FrmMain();
            Get<Timer>(frm, "tiChectRegister").Stop();
            frm.Show();
            return frm;
        }

        public static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        /// <summary>Runs an event handler (sender null, empty EventArgs), as a click or load would.</summary>
        public static void Call(object o, string handler) =>
            o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, EventArgs.Empty });

        /// <summary>Answers the next modal dialog of type T once it is shown (act fills it and confirms).</summary>
        public static void Answer<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<T>().FirstOrDefault(d => d.Visible);
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                act(f);
            };
            timer.Start();
        }
    }
}
