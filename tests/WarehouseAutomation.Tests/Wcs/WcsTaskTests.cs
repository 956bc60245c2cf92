/*
 * Runs WCSTaskHelper end to end. Each test creates the database, clears the tip log, starts a
 * Modbus TCP server for the PLC and points the helper at it, then registers scanners as SMQTable
 * rows, each with a loopback client. A scan sent by a scanner should make the helper write a
 * decision to the register named by that scanner's Fbk, and Scan returns that value; database rows
 * and tip messages show the side effects. Dispose stops the helper before it closes the scanners
 * and the PLC.
 */
using ElroLia.WCSModel;
using PlcModbus;
using System;
using System.Collections.Generic;
using System.Linq;
using WarehouseControlSystem.Bel;
using Xunit;

namespace WarehouseAutomation.Tests.Wcs
{
    /// <summary>
    /// 005's task job (任务执行 / 任务停止 and 测试专用) through WCSTaskHelper as FrmMain joins it:
    /// loopback scanners -> stand-in WMS procedures on MariaDB -> PLC stand-in registers.
    /// </summary>
    public class WcsTaskTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh helper.
        /// </summary>
        private readonly WCSTaskHelper helper = new WCSTaskHelper();
        private readonly ModbusTcpServer plc;
        private readonly List<LoopbackScanner> scanners = new List<LoopbackScanner>();

        public WcsTaskTests()
        {
            WcsFixture.CreateDatabase();
            WcsFixture.ClearTips();
            plc = WcsFixture.StartPlc(out int plcPort);
            // as FrmMain.BindIP and FrmMain_Load set them from PLCINDEX and SocketSetting
            helper.IP = "127.0.0.1";
            helper.Port = plcPort;
            helper.DeviceID = 1;
            // A new port from the fixture, which the helper listens on and the scanners connect
            // to.
            helper.ServerPort = WcsFixture.NextPort();
            // FangHuoKQt is static and would carry over between tests, so each test resets it to
            // -1; the loop test then sets its own value.
            WCSTaskHelper.FangHuoKQt = -1;
        }

        /// <summary>Adds a scanner row (SMQTable) and its loopback scanner on 127.0.0.n.</summary>
        private LoopbackScanner Scanner(int n, int fbk, EFbkType type)
        {
            // The row's address, 127.0.0.n, is the same one given to the loopback client, and fbk
            // is the register the scanner's result is written to.
            WcsFixture.Exec($"INSERT INTO SMQTable (SMQXh, SMQIP, Fbk, FbkType) VALUES ('{n}', '127.0.0.{n}', {fbk}, {(int)type})");
            var s = new LoopbackScanner("127.0.0." + n, helper.ServerPort);
            scanners.Add(s);
            return s;
        }

        private void StartAndConnect()
        {
            helper.Start();
            // Every scanner must connect before any scan is sent; if one does not, the tip log
            // becomes the failure message.
            Assert.True(scanners.All(s => s.WaitConnected()), WcsFixture.Tips());
        }

        [Fact]
        public void Each_scanner_type_writes_its_decision_to_its_register()
        {
            var px = Scanner(2, 10, EFbkType.派箱);
            var bb = Scanner(3, 11, EFbkType.拣货口);
            var fh = Scanner(4, 12, EFbkType.复核口);
            var jh = Scanner(5, 13, EFbkType.集货口);
            var rk = Scanner(6, 14, EFbkType.入库口);
            // Mappings used below: 11 goes to port 5 for the 拣货口 scanner, and 14 goes to row 2 for
            // the 入库 scanner.
            WcsFixture.Exec("INSERT INTO FenBoKouTable (Fht, Fbk) VALUES ('11', '5'), ('14', '2')");
            // One waiting task with no box yet for 派箱, and a task for box B3 with Fht 7, which the
            // 复核 scan reports.
            WcsFixture.Exec("INSERT INTO Wms_Zxrw (Jj) VALUES (0); INSERT INTO Wms_Zxrw (Xh, Zt, Fht) VALUES ('B3', 2, '7')");
            WcsFixture.Exec("INSERT INTO Jk_wcs_xjrwd (Zzxid, Tckid, Issm) VALUES ('B2', '3', 'N'), ('B9', '8', 'N')");
            StartAndConnect();

            // 派箱: the box takes the waiting task ("000") -> 1; scanned again it still has it ("999") -> 0
            Assert.Equal(1, px.Scan(plc, 10, "SMIB1}"));
            // The task the first scan took now carries the scanned box B1 and has Zt 1.
            Assert.Equal("B1", WcsFixture.Scalar("SELECT Xh FROM Wms_Zxrw WHERE Zt = 1"));
            Assert.Equal(0, px.Scan(plc, 10, "SMIB1}"));
            // 分拨 (mapped to port 5): a task for port 3 is taken here (nearest rule) and stamped; one for port 8 goes on
            Assert.Equal(1, bb.Scan(plc, 11, "SMIB2}"));
            Assert.True(WcsFixture.WaitFor(() => WcsFixture.Tips().Contains("分拨口5状态已回写")), WcsFixture.Tips());
            // A taken task gets smTime stamped with the current time; only the year is compared.
            Assert.Equal(DateTime.Now.Year, ((DateTime)WcsFixture.Scalar("SELECT smTime FROM Jk_wcs_xjrwd WHERE Zzxid = 'B2'")).Year);
            Assert.Equal(2, bb.Scan(plc, 11, "SMIB9}"));
            // B9 was passed on, so its smTime keeps the year 1900.
            Assert.Equal(1900, ((DateTime)WcsFixture.Scalar("SELECT smTime FROM Jk_wcs_xjrwd WHERE Zzxid = 'B9'")).Year);
            // A code with no matching task is also answered with 2.
            Assert.Equal(2, bb.Scan(plc, 11, "SMIn01}"));
            // 复核: P_WcsFhk's review station
            Assert.Equal(7, fh.Scan(plc, 12, "SMIB3}"));
            // 集货: the two digits after n/m
            Assert.Equal(5, jh.Scan(plc, 13, "SMIn05}"));
            // 入库 (mapped to row 2): r02 is this row -> 1, r03 is not -> 2
            Assert.Equal(1, rk.Scan(plc, 14, "SMIr02}"));
            Assert.Equal(2, rk.Scan(plc, 14, "SMIr03}"));
        }

        [Fact]
        public void NG_asks_for_a_rescan_the_dispatch_gets_no_task_and_a_hang_up_ends_the_scanner()
        {
            var px = Scanner(2, 20, EFbkType.派箱);
            var fh = Scanner(4, 22, EFbkType.复核口);
            WcsFixture.Exec("INSERT INTO Wms_Zxrw (Jj) VALUES (0)");
            StartAndConnect();

            // NG at the 复核 scanner writes 98 to its register.
            Assert.Equal(98, fh.Scan(plc, 22, "NG"));
            // At 派箱, NG writes 0 and leaves the waiting task without a box, as the count shows.
            Assert.Equal(0, px.Scan(plc, 20, "NG"));
            Assert.Equal(1L, WcsFixture.Scalar("SELECT COUNT(*) FROM Wms_Zxrw WHERE Xh IS NULL"));
            // a scanner that hangs up is reported once, not read as endless empty scans
            fh.Dispose();
            Assert.True(WcsFixture.WaitFor(() => WcsFixture.Tips().Contains("扫描器【4】【127.0.0.4】连接已断开")));
            // The pause gives the receive loop time to treat the closed socket as empty messages,
            // if it did, before the log is checked.
            System.Threading.Thread.Sleep(300);
            Assert.DoesNotContain("接收信息不能是空", WcsFixture.Tips());
        }

        [Fact]
        public void Loop_mode_polls_new_tasks_into_register_0_and_Stop_closes_everything()
        {
            var px = Scanner(2, 30, EFbkType.派箱);
            WcsFixture.Exec("INSERT INTO Wms_Zxrw (Jj) VALUES (1)");
            using (var frm = new WarehouseControlSystem.FrmWorkStyle { FangHuoKQt = WCSTaskHelper.FangHuoKQt })
            {
                // 作业相关设置 -> 循环任务, as FrmMain's menu takes it
                frm.Show();
                ((System.Windows.Forms.RadioButton)frm.Controls.Find("rbLoop", true)[0]).Checked = true;
                ((System.Windows.Forms.Button)frm.Controls.Find("btnSure", true)[0]).PerformClick();
                // Copying the form's value into the static field switches the helper to loop mode;
                // it must happen before Start.
                WCSTaskHelper.FangHuoKQt = frm.FangHuoKQt;
            }
            StartAndConnect();

            // In loop mode a polled task shows up as a write of 1 to register 0.
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(0).Contains(1)));
            Assert.Equal(0, px.Scan(plc, 30, "SMIB1}")); // urgent task: "001"
            // Once the task is taken, the last write to register 0 is 0.
            Assert.True(WcsFixture.WaitFor(() => plc.WritesTo(0).LastOrDefault() == 0));

            helper.Stop();
            Assert.True(px.WaitClosed());
            // The count of writes taken after Stop must stay the same over 1.5 s, which shows that
            // polling has ended.
            int polls = plc.WritesTo(0).Count;
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(polls, plc.WritesTo(0).Count);
            Assert.Contains("服务已停止", WcsFixture.Tips());
        }

        [Fact]
        public void Test_menu_sends_registers_1_to_5_and_reads_3_from_3()
        {
            StartAndConnect();
            // as 发送内容 / 读取内容 in FrmMain
            helper.Send("1", 1);
            helper.Send("2", 2);
            helper.Send("3", 3);
            helper.Send("4", 4);
            helper.Send("0", 5);
            // Each Send writes its string's number to the given register, so registers 1 to 5 read
            // 1, 2, 3, 4 and 0.
            Assert.Equal(new[] { 1, 2, 3, 4, 0 }, Enumerable.Range(1, 5).Select(a => (int)plc[a]).ToArray());
            // Set directly on the server, so the read also covers a value the helper never sent.
            plc[5] = 9;
            // Reads three registers starting at 3: registers 3, 4 and 5 give 3, 4 and 9.
            helper.Recive(3, 3);
            Assert.Contains("读取数据：3,4,9", WcsFixture.Tips());
        }

        [Fact]
        public void Start_refuses_a_bad_PLC_address_or_an_unmapped_scanner_and_Stop_still_works()
        {
            var bb = Scanner(3, 41, EFbkType.拣货口);
            WcsFixture.Exec("INSERT INTO FenBoKouTable (Fht, Fbk) VALUES ('40', '1')");

            // Port 0 is refused as a PLC address, and Start only logs an error.
            helper.Port = 0;
            helper.Start();
            Assert.Contains("PLC服务器地址配置错误", WcsFixture.Tips());
            // Stop must work even after a refused Start.
            helper.Stop();

            helper.Port = plc.Port;
            // With a good port, Start now refuses because scanner 3's Fbk 41 has no row in
            // FenBoKouTable; only 40 is mapped.
            helper.Start();
            Assert.Contains("扫描器编号41未检测到对应的分拨口映射", WcsFixture.Tips());
            // The scanner is not accepted within 500 ms.
            Assert.False(bb.WaitConnected(500));
            helper.Stop();
            // Neither attempt wrote any register.
            Assert.Empty(plc.Writes);
        }

        public void Dispose()
        {
            // Stop runs first, then the scanners and then the PLC close; tests that already
            // stopped the helper reach here too, so a second Stop must be harmless.
            helper.Stop();
            scanners.ForEach(s => s.Dispose());
            plc.Dispose();
        }
    }
}
