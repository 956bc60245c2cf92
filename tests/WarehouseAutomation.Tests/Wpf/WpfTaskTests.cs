using ElroLia.WCSModel;
using LiftHttp;
using PlcModbus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WarehouseAutomation.Tests.Wcs;
using WarehouseControlSystem;
using WarehouseControlSystem.Bel;
using Xunit;
using static WarehouseAutomation.Tests.Wpf.WpfFixture;

namespace WarehouseAutomation.Tests.Wpf
{
    /// <summary>
    /// The WPF front end's task job through WPFWCSTaskHelper.Intence as MainWindwosViewModel joins it (BindIP,
    /// SocketSetting, WorkStyle, then cmdStart: GetSMQ, Start): loopback scanners -> stand-in WMS procedures on
    /// MariaDB -> PLC stand-in registers, the lift endpoint stand-in, the alarm and register polls.
    /// </summary>
    public class WpfTaskTests : IDisposable
    {
        private readonly WPFWCSTaskHelper helper = WPFWCSTaskHelper.Intence;
        private readonly ModbusTcpServer plc = new ModbusTcpServer(NextPort());
        private readonly List<LoopbackScanner> scanners = new List<LoopbackScanner>();

        public WpfTaskTests()
        {
            CreateDatabases();
            ClearTips();
            plc.Start();
            helper.IP = "127.0.0.1";
            helper.Port = plc.Port;
            helper.DeviceID = 1;
            helper.ServerPort = NextPort();
            WPFWCSTaskHelper.FangHuoKQt = -1;
            WPFWCSTaskHelper.FhtHlxQt = WPFWCSTaskHelper.FhtCheckState = WPFWCSTaskHelper.FhtHlxAddr = 0;
        }

        /// <summary>A scanner row (SMQTable) and its loopback scanner on 127.0.0.n.</summary>
        private LoopbackScanner Scanner(int n, int fbk, EFbkType type, string remark = "")
        {
            Sys($"INSERT INTO SMQTable (SMQXh, SMQIP, Fbk, FbkType, Remark) VALUES ('{n}', '127.0.0.{n}', {fbk}, {(int)type}, '{remark}')");
            var s = new LoopbackScanner("127.0.0." + n, helper.ServerPort);
            scanners.Add(s);
            return s;
        }

        private void Start()
        {
            helper.GetSMQ();
            helper.Start();
            Assert.True(scanners.All(s => s.WaitConnected()), Tips());
        }

        [Fact]
        public void Routing_scans_of_each_type_end_in_their_registers()
        {
            var px = Scanner(2, 10, EFbkType.派箱);
            var fl = Scanner(3, 11, EFbkType.拣货口);
            var hc = Scanner(4, 14, EFbkType.入库口);
            var zd = Scanner(5, 17, EFbkType.自动分配复核口);
            var fh = Scanner(6, 12, EFbkType.复核口);
            Task("INSERT INTO Wms_Zxrw (Jj) VALUES (0), (0); INSERT INTO Wms_Zxmx (Rwid, Qy) VALUES (1, '3')");
            Sys("INSERT INTO FhtTable (ID, Fht, FhtState) VALUES ('1', '5', '启用'), ('2', '6', '启用'), ('3', '7', '停用')");
            Sys("INSERT INTO FhtHlxTable (ID, Fht, Addr) VALUES (1, '5', 51), (2, '6', 52)");
            WPFWCSTaskHelper.FhtCheckState = 1;
            WPFWCSTaskHelper.FhtHlxAddr = 50;
            Start();

            // 派箱: the box takes a waiting task ("000") -> 1; again it has one ("999") -> 0
            Assert.Equal(1, px.Scan(plc, 10, "{[<B1>]}"));
            Assert.Equal(0, px.Scan(plc, 10, "{[<B1>]}"));
            // 分流: B1 has an unpicked line in zone 3 -> 1 移载, an unknown box -> 2 直行, a no-read -> 98 (recorded)
            Assert.Equal(1, fl.Scan(plc, 11, "{[<B1>]}"));
            Assert.Equal(2, fl.Scan(plc, 11, "{[<B9>]}"));
            Assert.Equal(98, fl.Scan(plc, 11, "NOREAD"));
            Assert.Equal(1L, TaskScalar("SELECT COUNT(*) FROM Wms_Smjl WHERE Tm = 'NOREAD'"));
            // 核查: lines left -> 3; all picked -> 1, the task now waits for review
            Assert.Equal(3, hc.Scan(plc, 14, "{[<B1>]}"));
            Task("UPDATE Wms_Zxmx SET Wc = 1");
            Assert.Equal(1, hc.Scan(plc, 14, "{[<B1>]}"));
            // 品种分流: enabled stations in turn, recorded on the task, which 复核台 then follows
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(50).Contains(1)), "a free station is reported");
            Assert.Equal(5, zd.Scan(plc, 17, "{[<B1>]}"));
            Assert.Equal(6, zd.Scan(plc, 17, "{[<B2>]}"));
            Assert.Equal(5, fh.Scan(plc, 12, "{[<B1>]}"));
            // every station busy: the summary says so and a box still gets a station
            plc[51] = 1;
            plc[52] = 1;
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(50).Last() == 0));
            Assert.NotNull(zd.Scan(plc, 17, "{[<B3>]}"));
            plc[51] = 0;
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(50).Last() == 1));
            Assert.Equal(5, zd.Scan(plc, 17, "{[<B4>]}"));

            // Stop, one station fewer, Start again: the turn starts within the shorter list
            helper.Stop();
            Sys("UPDATE FhtTable SET FhtState = '停用' WHERE Fht = '6'");
            helper.ServerPort = NextPort();
            var zd2 = new LoopbackScanner("127.0.0.5", helper.ServerPort);
            scanners.Add(zd2);
            Start();
            Assert.Equal(5, zd2.Scan(plc, 17, "{[<B5>]}"));
        }

        [Fact]
        public void Collecting_and_weighing_scans_end_in_their_registers()
        {
            var jh = Scanner(2, 13, EFbkType.集货口);
            var cz = Scanner(3, 15, EFbkType.TCP电子秤);
            var dg = Scanner(4, 16, EFbkType.TCP电子秤集货口, "3");
            var pc = Scanner(5, 18, EFbkType.PLC电子秤集货口, "120_18");
            Task("INSERT INTO Wms_Jhk (Xh, Jhk) VALUES ('B1', '8'), ('B2', '9')");
            Start();

            // 集货口: the box's port, none -> 99
            Assert.Equal(8, jh.Scan(plc, 13, "{[<B1>]}"));
            Assert.Equal(99, jh.Scan(plc, 13, "{[<B7>]}"));
            // TCP电子秤集货口 takes the weight its scale (Remark) holds: none yet -> 99; weighed -> the port
            Assert.Equal(99, dg.Scan(plc, 16, "{[<B1>]}"));
            cz.Send("{[<12.5>]}");
            Assert.True(WcsFixture.WaitFor(() => Tips().Contains("3号称重器正在称重")), Tips());
            Assert.Equal(8, dg.Scan(plc, 16, "{[<B1>]}"));
            Assert.Equal(12.5m, TaskScalar("SELECT Zl FROM Wms_Jhk WHERE Xh = 'B1'"));
            // a no-read on the scale, which has no procedure -> 98
            Assert.Equal(98, cz.Scan(plc, 15, "NG"));
            // 称重: weight register 120 in hundredths, each distinct code once
            plc[120] = 1234;
            Assert.Equal(9, pc.Scan(plc, 18, "{[<B2>]}{[<B2>]}"));
            Assert.Equal(12.34m, TaskScalar("SELECT Zl FROM Wms_Jhk WHERE Xh = 'B2'"));
            Assert.Single(plc.WritesTo(18));
        }

        [Fact]
        public void Lift_reconnects_and_reports_its_floor_registers_and_scans_to_its_endpoint_until_Stop()
        {
            using (var lift = new LiftEndpoint(NextPort()))
            {
                lift.Start();
                Sys($"INSERT INTO TiShengJiTable (TsjBh, YiLPLC, ErLPLC, SanLPLC, SmqIP, Url) VALUES ('1', 30, 31, -1, '127.0.0.7', '{lift.Url}')");
                Func<IEnumerable<(string, int, string, int)>> reports = () => { lock (lift.Reports) return lift.Reports.ToList(); };
                plc[30] = 2;
                plc[31] = 1;
                Start();
                // the lift scanner is not up at Start: the reconnect timer connects it once it is
                Assert.True(WcsFixture.WaitFor(() => Tips().Contains("1号扫码器链接异常")), Tips());
                var ls = new LoopbackScanner("127.0.0.7", helper.ServerPort);
                scanners.Add(ls);
                Assert.True(ls.WaitConnected(3000), Tips());

                // exit (floor 1) and entrance (floor 2) every second, the same value again answered 4003 and taken as sent
                Assert.True(WcsFixture.WaitFor(() => reports().Contains(("0", 1, "2", 4003)) && reports().Contains(("0", 2, "1", 4003))));
                Assert.Contains(("0", 1, "2", 0), reports());
                Assert.DoesNotContain(reports(), r => r.Item2 == 3);
                ls.Send("{[<P1>]}");
                Assert.True(WcsFixture.WaitFor(() => reports().Contains(("1", 0, "P1", 0))));
                Assert.True(WcsFixture.WaitFor(() => Tips().Contains("1号提升机扫码器返回结果:【正常执行】")), Tips());
                Assert.DoesNotContain("HTTP返回异常", Tips());

                // Stop closes the lift scanner; no report and no reconnect after it
                helper.Stop();
                Assert.True(ls.WaitClosed());
                ClearTips();
                int count = reports().Count();
                Thread.Sleep(2000);
                Assert.Equal(count, reports().Count());
                Assert.DoesNotContain("已连接", Tips());
                Assert.Equal("Server is Null", helper.Recive(30));
            }
        }

        [Fact]
        public void Alarm_poll_register_0_poll_and_reflow_line_run_on_the_PLC()
        {
            // set as cmdYjjk and cmdFht open their dialogs
            using (var frm = new FrmYjJk())
            {
                frm.Show();
                AddRow(frm, "btnAdd", "dgvYjJk", "1", "40", "1号线");
                AddRow(frm, "btnAdd", "dgvYjJk", "2", "42", "2号线");
                Ctl<Button>(frm, "btnSave").PerformClick();
            }
            using (var frm = new FrmFht())
            {
                frm.Show();
                AddRow(frm, "btnAddHlx", "dgvHlx", 1, "5", 51);
                Ctl<CheckBox>(frm, "chkHlxQt").Checked = true;
                Ctl<NumericUpDown>(frm, "txtHlxAddr").Value = 50;
                Ctl<Button>(frm, "btnSave").PerformClick();
            }
            Sys("INSERT INTO Wms_Zxrw (Zt) VALUES (2)");
            Task("INSERT INTO Wms_Zxrw (Jj) VALUES (0)");
            WPFWCSTaskHelper.FangHuoKQt = 1;
            plc[40] = 2;
            plc[42] = 1;
            plc[51] = 3;
            Start();

            // registers 40..42 read as one block: 2 stopped, 1 fault
            Assert.True(WcsFixture.WaitFor(() => Tips().Contains("1号线已停止2号线发生故障;")), Tips());
            // a waiting task (Proc_xjrw_WCS) -> register 0 = 1; a box waiting for review (WCS_FhtHlxQt) -> reflow line on
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(0).Contains(1)));
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(50).Contains(1)));
            // a station's reflow signal is recorded (WCS_FhtHlxAdd) and its register cleared
            Assert.True(WcsFixture.WaitFor(() => plc[51] == 0));
            Assert.Equal(1L, WcsFixture.Scalar("SELECT COUNT(*) FROM Wms_FhtHlx WHERE Fht = '5' AND Biaoshi = 3", "wpf_sys"));
        }

        [Fact]
        public void Manual_send_and_read_dialogs_write_and_read_PLC_registers()
        {
            // as cmdSdShd and cmdRead pass them from PLCINDEX
            using (var frm = new FrmWriteString { IP = "127.0.0.1", Port = plc.Port, DeviceID = 1 })
            {
                frm.Show();
                Ctl<NumericUpDown>(frm, "txtAddr").Value = 7;
                Ctl<TextBox>(frm, "txtValue").Text = "42";
                Ctl<Button>(frm, "btnSend").PerformClick();
                Assert.Equal(42, plc[7]);
            }
            plc[8] = 5;
            using (var frm = new FrmReadString { IP = "127.0.0.1", Port = plc.Port, DeviceID = 1 })
            {
                frm.Show();
                Ctl<NumericUpDown>(frm, "txtAddr").Value = 7;
                Ctl<NumericUpDown>(frm, "txtLen").Value = 2;
                Ctl<Button>(frm, "btnRead").PerformClick();
                Assert.Equal("42,5", Ctl<TextBox>(frm, "txtResult").Text);
            }
        }

        public void Dispose()
        {
            helper.Stop();
            scanners.ForEach(s => s.Dispose());
            plc.Dispose();
        }
    }
}
