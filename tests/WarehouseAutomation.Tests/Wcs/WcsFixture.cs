using CalvaRia.Del;
using DataBaseConnectionString;
using MySqlConnector;
using PlcModbus;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WarehouseControlSystem.Bel;

namespace WarehouseAutomation.Tests.Wcs
{
    /// <summary>
    /// Shared by the WCS tests (005, 004): a fresh MariaDB database with the WCS schema and the WMS
    /// stand-ins, the WCS connection pointed at it, the PLC stand-in, loopback scanners, a scratch
    /// working folder for the settings files, and the tips the helpers queue.
    /// </summary>
    public static class WcsFixture
    {
        private static int nextPort = 44000;
        private static readonly StringBuilder tips = new StringBuilder();

        /// <summary>A port of the range 44000-44999 not used before in this run.</summary>
        public static int NextPort() => Interlocked.Increment(ref nextPort);

        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "WarehouseAutomation.sln"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string ConnStr(string db) => "Server=127.0.0.1;Port=3306;User ID=wms;Password=wms;Database=" + db;

        /// <summary>
        /// Drops and creates db with schema.sql and the WMS stand-ins, and points the WCS (and task)
        /// connection of CreateConnection at it, as FrmMain does from its TaskLink file.
        /// </summary>
        public static void CreateDatabase(string db = "wcs_sys")
        {
            using (var conn = new MySqlConnection(ConnStr("")))
            {
                conn.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS `" + db + "`; CREATE DATABASE `" + db + "`", conn).ExecuteNonQuery();
            }
            foreach (var file in new[] { "005_WarehouseControlSystem/sql/schema.sql", "stubs/WmsProcedures/wms_procedures.sql" })
            {
                var p = Process.Start(new ProcessStartInfo("mariadb", "-h127.0.0.1 -uwms -pwms " + db)
                {
                    RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false
                });
                p.StandardInput.Write(File.ReadAllText(Path.Combine(RepoRoot, file)));
                p.StandardInput.Close();
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception(file + ": " + err);
            }
            var link = new LinkModel { LinkType = "SqlServer", LinkIp = "127.0.0.1", LinkPort = "3306", LinkUser = "wms", LinkPassword = "wms", LinkDataBase = db };
            CreateConnection.LempSqlIsOracle = CreateConnection.TaskSqlIsOracle = false;
            CreateConnection.LempSqlStr = CreateConnection.TaskSqlStr = LinkModel.GetLinkStr(link);
        }

        public static object Scalar(string sql, string db = "wcs_sys")
        {
            using (var conn = new MySqlConnection(ConnStr(db)))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteScalar();
            }
        }

        public static void Exec(string sql, string db = "wcs_sys") => Scalar(sql, db);

        public static ModbusTcpServer StartPlc(out int port)
        {
            port = NextPort();
            var plc = new ModbusTcpServer(port);
            plc.Start();
            return plc;
        }

        /// <summary>Values written to one register so far, in order.</summary>
        public static List<int> WritesTo(this ModbusTcpServer plc, int addr)
        {
            lock (plc.Writes) return plc.Writes.Where(w => w.Addr == addr).Select(w => (int)(short)w.Value).ToList();
        }

        /// <summary>Sends one scan and returns the value the program then writes to register addr (null: none in 5 s).</summary>
        public static int? Scan(this LoopbackScanner scanner, ModbusTcpServer plc, int addr, string data)
        {
            int before = plc.WritesTo(addr).Count;
            scanner.Send(data);
            return WaitFor(() => plc.WritesTo(addr).Count > before) ? plc.WritesTo(addr)[before] : (int?)null;
        }

        /// <summary>Makes a new empty folder the working folder (the programs keep their settings files there).</summary>
        public static string UseScratchFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "wcs-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            return dir;
        }

        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>All text the WinForms helpers queued for the main window since the last ClearTips.</summary>
        public static string Tips()
        {
            lock (tips)
            {
                while (QueTips.Tips.TryDequeue(out var m)) tips.Append(m.Msg);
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

    /// <summary>A scanner as the WCS sees it: a TCP server on its own loopback IP that sends scans to whoever connects.</summary>
    public class LoopbackScanner : IDisposable
    {
        private readonly TcpListener listener;
        private TcpClient client;

        public LoopbackScanner(string ip, int port)
        {
            listener = new TcpListener(IPAddress.Parse(ip), port);
            listener.Start();
            listener.BeginAcceptTcpClient(ar => { try { client = listener.EndAcceptTcpClient(ar); } catch { } }, null);
        }

        public bool WaitConnected(int ms = 5000) => WcsFixture.WaitFor(() => client != null, ms);

        public void Send(string data)
        {
            var bytes = Encoding.ASCII.GetBytes(data);
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        /// <summary>True when the program closed the connection within 5 s.</summary>
        public bool WaitClosed()
        {
            client.ReceiveTimeout = 5000;
            try { return client.GetStream().Read(new byte[16], 0, 16) == 0; }
            catch (IOException ex) when (!(ex.InnerException is SocketException se && (se.SocketErrorCode == SocketError.TimedOut || se.SocketErrorCode == SocketError.WouldBlock))) { return true; }
            catch (IOException) { return false; }
        }

        public void Dispose()
        {
            client?.Close();
            listener.Stop();
        }
    }
}
