using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalrilinPlg;
using CalvaRia.Bel;
using CalvaRia.Model;
using ObviVel;
using Ptl.Device;
using RYB_PTL_API;
using Xunit;

namespace WarehouseAutomation.Tests
{
    /// <summary>
    /// 001's picking job (JPS) through LightTaskHelper as FrmMain joins it, on the label stand-ins and MariaDB:
    /// rows in the task database -> lit tags -> presses -> lines and job written back.
    /// </summary>
    public class JpsTests
    {
        private const int Gw = 2;

        /// <summary>What the brand's stand-in shows on a tag of gateway 2 (null when dark), and a press on it.</summary>
        private static string Shown(EBqCj cj, int node, PlgDevice plg, int bus = 1)
        {
            switch (cj)
            {
                case EBqCj.ShangShang:
                    return LEDControl.Tags.TryGetValue(Gw + "_" + node, out var l) && l.Lit ? l.Text : null;
                case EBqCj.FenveDex:
                    return FenveDexGlobalFun.Tags.TryGetValue(Gw + "_" + node, out var f) && f.Lit ? f.Text : null;
                case EBqCj.HzHaoFang:
                    return (XGate.Opened["127.0.0.1"].Buses[bus].Devices[(byte)node] as Ptl900U).Shown?.Tag as string;
                case EBqCj.SzRyb:
                    return RYB_PTL.Tags.TryGetValue("127.0.0.1_" + node.ToString("0000"), out var r) && r.Lit ? r.Locator + ":" + r.Number : null;
                default:
                    return plg.Tasks.TryGetValue(node.ToString(), out var c) ? c.PlanQuantity.ToString() : null;
            }
        }

        private static void Press(EBqCj cj, int node, int qty, PlgDevice plg, int bus = 1)
        {
            switch (cj)
            {
                case EBqCj.ShangShang: LEDControl.Press(Gw, node, qty.ToString()); break;
                case EBqCj.FenveDex: FenveDexGlobalFun.Press(Gw, node, "N", qty); break;
                case EBqCj.HzHaoFang: (XGate.Opened["127.0.0.1"].Buses[bus].Devices[(byte)node] as Ptl900U).Press(); break;
                case EBqCj.SzRyb: RYB_PTL.Press("127.0.0.1", node.ToString("0000"), qty); break;
                default: plg.Confirm("127.0.0.1:" + JpsRun.ListenerPort, node.ToString(), qty); break;
            }
        }

        /// <summary>
        /// One job of two lines in zone 01 per brand (tag colour left empty), each with a case of its own:
        /// ShangShang on 3-digit tags (type 6) and on text tags (type 10: location and name), FenveDex with the
        /// last-tag beeper (Last_FM 1), HzHaoFang with the second tag on bus 2 and the checking station shown on
        /// every tag of the zone (FhtShowBs 1).
        /// </summary>
        [Theory]
        [InlineData(EBqCj.ShangShang, 6, 1, 2, 0, "N5", "N3", "F012")]
        [InlineData(EBqCj.ShangShang, 10, 1, 2, 0, "A01|drug|||||", "A02|drug|||||", "|01-2|||||")]
        [InlineData(EBqCj.FenveDex, 8, 1, 2, 1, "A01,drug,,,,5,,", "A02,drug,,,,3,,", "01-2,,,,,,,")]
        [InlineData(EBqCj.HzHaoFang, 4, 2, 1, 0, "C01  5", "C01  3", "F01-02")]
        [InlineData(EBqCj.SzRyb, 4, 1, 2, 0, "01:5", "01:3", "01:2")]
        [InlineData(EBqCj.CALRILIN, 4, 1, 2, 0, "5", "3", "2")]
        public void PickJob_LitPressedAndWrittenBack(EBqCj cj, int lempType, int bus2, int fhtShowBs, int lastFm, string show1, string show2, string showFht)
        {
            using (var run = new JpsRun(cj, Gw))
            using (var plg = cj == EBqCj.CALRILIN ? new PlgDevice(JpsRun.DevicePort) : null)
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", lempType);
                run.Tag("01", Gw, 2, "A02", lempType, bus2);
                run.Lt.FhtShowBs = fhtShowBs;
                run.Lt.Last_FM = lastFm;
                Assert.Equal(cj <= EBqCj.FenveDex ? "控制器连接成功" : "控制器等待链接", run.Connect().Single());
                run.Start();
                Assert.True(run.WaitTip("服务已启动"), string.Join("\n", run.Tips));
                run.Job("J1", "01-2", ("A01", 5), ("A02", 3));

                Func<string> shows = () => Shown(cj, 1, plg) + "|" + Shown(cj, 2, plg, bus2);
                Assert.True(run.Wait(() => shows() == show1 + "|" + show2), shows() + "\n" + string.Join("\n", run.Tips));
                Assert.Equal("1", JpsRun.Scalar("jps_task", "SELECT COUNT(*) FROM dzbq_hz WHERE Job_No='J1' AND jkbs=1"));
                Assert.Equal("1", JpsRun.Scalar("jps_lemp", "SELECT COUNT(*) FROM BiaoQianHcHz WHERE Job_No='J1' AND jkbs=1"));
                Press(cj, 1, 5, plg);
                Assert.True(run.Wait(() => Shown(cj, 1, plg) == null));
                Press(cj, 2, 3, plg, bus2);
                // the zone is done: the checking-station number 01-2 shows on the last pressed tag
                Assert.True(run.Wait(() => Shown(cj, 2, plg, bus2) == showFht), shows() + "\n" + string.Join("\n", run.Tips));
                Press(cj, 2, 2, plg, bus2);

                Assert.True(run.Wait(() => JpsRun.Scalar("jps_lemp", "SELECT jkbs FROM BiaoQianHcHz WHERE Job_No='J1'") == "2"), string.Join("\n", run.Tips));
                Assert.Equal("2", JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'"));
                Assert.Equal("2:5,2:3", JpsRun.Scalar("jps_task", "SELECT GROUP_CONCAT(jkbs, ':', sjshl ORDER BY dj_sn) FROM dzbq_mx WHERE Job_No='J1'"));
                Assert.Equal("2,2", JpsRun.Scalar("jps_lemp", "SELECT GROUP_CONCAT(jkbs ORDER BY dj_sn) FROM BiaoQianHcMx WHERE Job_No='J1'"));
                Assert.Equal("|", shows());
            }
        }

        private static string Led(int node) => LEDControl.Tags.TryGetValue(Gw + "_" + node, out var t) && t.Lit ? t.Text : null;

        /// <summary>
        /// A job over two zones; zone 01 is picked, then the job is stopped, a tag mapping changed (架位号映射,
        /// only allowed while stopped) and the job started again: the rest comes back from the cache onto the
        /// new tag, and both lines are written back with their quantities.
        /// </summary>
        [Fact]
        public void StopAndStartMidJob_ResumesFromCacheOnNewMapping()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                run.Zone("01", 1);
                run.Zone("02", 2);
                run.Tag("01", Gw, 1, "A01", 6);
                run.Tag("02", Gw, 2, "B01", 6);
                run.Start();
                run.Job("J1", "01-2", ("A01", 5), ("B01", 3));
                Assert.True(run.Wait(() => Led(1) == "N5" && Led(2) == "N3"));
                LEDControl.Press(Gw, 1, "5");
                Assert.True(run.Wait(() => Led(1) == "F012"));
                LEDControl.Press(Gw, 1, "2");
                // zone 01 is written back; the job waits for zone 02 and is written again every 5 s
                Assert.True(run.WaitTip("回写任务数据库标识失败"));
                run.Wait(() => false, 6);

                run.Lt.StopJPS();
                JpsRun.Sql("jps_lemp", "UPDATE LempContectTable SET NodeAddr='3' WHERE Jwh='B01'");
                run.Start();
                Assert.True(run.Wait(() => Led(3) == "N3"), string.Join("\n", run.Tips));
                LEDControl.Press(Gw, 3, "3");
                Assert.True(run.Wait(() => Led(3) == "F012"));
                LEDControl.Press(Gw, 3, "2");
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_lemp", "SELECT jkbs FROM BiaoQianHcHz WHERE Job_No='J1'") == "2"), string.Join("\n", run.Tips));
                Assert.Equal("2:5,2:3", JpsRun.Scalar("jps_task", "SELECT GROUP_CONCAT(jkbs, ':', IFNULL(sjshl, '-') ORDER BY dj_sn) FROM dzbq_mx WHERE Job_No='J1'"));
                Assert.DoesNotContain(run.Tips, t => t.Contains("给当前任务实例分配任务时发生异常"));
            }
        }

        /// <summary>
        /// 拣货作业相关设置 作业方式 1 (GetTaskType 1): jobs wait in the cache until their basket is scanned on the
        /// zone's swipe tag (task type 4); then the basket's lines light and are picked and written back.
        /// </summary>
        [Fact]
        public void BasketMode_ScanLightsTheBasketsJob()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", 6);
                run.Tag("01", Gw, 9, "S01", 4, taskType: 4);
                run.Lt.GetTaskType = 1;
                run.Start();
                run.Job("J1", "01-2", ("A01", 5));
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_lemp", "SELECT jkbs FROM BiaoQianHcHz WHERE Job_No='J1'") == "1"));
                run.Wait(() => false, 1);
                Assert.Null(Led(1));

                LEDControl.Press(Gw, 9, "L2");   // no job for this basket
                Assert.True(run.WaitTip("不存在该篮子L2的任务"));
                LEDControl.Press(Gw, 9, "L1");
                Assert.True(run.Wait(() => Led(1) == "N5"), string.Join("\n", run.Tips));
                LEDControl.Press(Gw, 1, "4");
                Assert.True(run.Wait(() => Led(1) == "F012"));
                LEDControl.Press(Gw, 1, "2");
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_lemp", "SELECT jkbs FROM BiaoQianHcHz WHERE Job_No='J1'") == "2"), string.Join("\n", run.Tips));
                Assert.Equal("2:4", JpsRun.Scalar("jps_task", "SELECT CONCAT(jkbs, ':', sjshl) FROM dzbq_mx WHERE Job_No='J1'"));
            }
        }

        /// <summary>
        /// 作业方式 2 with baskets scanned afterwards (LanZiType 0): the finished zone keeps showing its checking
        /// station until a basket is scanned on the zone's swipe tag; the basket goes to JianHuoLanZiHao and, with
        /// the job, to the WMS (zzsk_wms_jhlzh). The next job on that tag shows its own station.
        /// </summary>
        [Fact]
        public void LampChainMode_BasketScannedAfterPicking()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", 6);
                run.Tag("01", Gw, 9, "S01", 4, taskType: 4);
                run.Lt.GetTaskType = 2;
                run.Start();
                run.Job("J1", "01-2", ("A01", 5));
                Assert.True(run.Wait(() => Led(1) == "N5"));
                LEDControl.Press(Gw, 1, "5");
                Assert.True(run.Wait(() => Led(1) == "F012"));
                LEDControl.Press(Gw, 1, "2");
                run.Wait(() => false, 2);
                Assert.Equal("F012", Led(1));
                Assert.Equal("1", JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'"));

                LEDControl.Press(Gw, 9, "L7");
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'") == "2"), string.Join("\n", run.Tips));
                Assert.Equal("J1:L7:01:2", JpsRun.Scalar("jps_task", "SELECT CONCAT(Job_No, ':', lzh, ':', fhtbh, ':', zcwbh) FROM zzsk_wms_jhlzh"));
                Assert.Equal("J1:L7:01:2", JpsRun.Scalar("jps_lemp", "SELECT CONCAT(Job_No, ':', lzh, ':', fhtbh, ':', zcwbh) FROM JianHuoLanZiHao"));
                Assert.Null(Led(1));

                // the next job on the same tag shows its own checking station, again after an empty press
                run.Job("J2", "012-3", ("A01", 4));
                Assert.True(run.Wait(() => Led(1) == "N4"));
                LEDControl.Press(Gw, 1, "4");
                Assert.True(run.Wait(() => Led(1) == "F0123"), Led(1));
                run.Wait(() => false, 1);
                Assert.Equal("F0123", Led(1));
                LEDControl.Press(Gw, 1, "");
                Assert.True(run.Wait(() => Led(1) == "F0123"), Led(1));
            }
        }

        /// <summary>
        /// Tags on gateways 1 and 12 whose node addresses (23, 3) would join to the same text each keep their own
        /// line; a job whose lines are not all handed over yet stays out of the cache until they are.
        /// </summary>
        [Fact]
        public void JobsReadIn_TagsKeptApartAndIncompleteJobsWait()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, 1))
            {
                run.Zone("01");
                run.Tag("01", 1, 23, "A01", 6);
                run.Tag("01", 12, 3, "A02", 6);
                run.Job("J0", "01-2", ("A02", 4));
                JpsRun.Sql("jps_task", "UPDATE dzbq_hz SET tms=2 WHERE Job_No='J0'");
                run.Job("J1", "01-2", ("A01", 5), ("A02", 3));
                run.Start();
                Func<string, string> shown = key => LEDControl.Tags.TryGetValue(key, out var t) && t.Lit ? t.Text : null;
                Assert.True(run.Wait(() => shown("1_23") == "N5" && shown("12_3") == "N3"), shown("1_23") + "|" + shown("12_3"));
                Assert.Equal("1", JpsRun.Scalar("jps_lemp", "SELECT COUNT(*) FROM BiaoQianHcHz WHERE Job_No='J1'"));
                Assert.Equal("0", JpsRun.Scalar("jps_lemp", "SELECT COUNT(*) FROM BiaoQianHcHz WHERE Job_No='J0'"));
                Assert.Equal("0", JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J0'"));
            }
        }

        /// <summary>
        /// Aisle lights (HzHaoFang IO unit, task type 2) of aisle A1: lit (not dark) with the aisle's line, off when
        /// it is picked; a line in aisle A2, which has no aisle light, still completes the zone.
        /// </summary>
        [Fact]
        public void AisleLights_LitWithTheirAisleAndAnAisleWithoutOneCompletes()
        {
            using (var run = new JpsRun(EBqCj.HzHaoFang, Gw))
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", 4);
                run.Tag("01", Gw, 2, "A02", 4);
                run.Tag("01", Gw, 5, "L01", 3, taskType: 2);
                JpsRun.Sql("jps_lemp", "UPDATE LempContectTable SET XiangDao='A2' WHERE Jwh='A02'");
                run.Connect();
                run.Start();
                run.Job("J1", "01-2", ("A01", 5), ("A02", 3));
                Func<byte, PtlDevice> device = node =>
                {
                    try { return XGate.Opened["127.0.0.1"].Buses[1].Devices[node]; }
                    catch (System.Collections.Generic.KeyNotFoundException) { return null; }   // not set up yet
                };
                Func<byte, Ptl900U> tag = node => device(node) as Ptl900U;
                Func<PtlMXP1O5> lamp = () => device(5) as PtlMXP1O5;
                Assert.True(run.Wait(() => tag(1)?.Shown != null && tag(2)?.Shown != null && lamp().Lighthouses[0].Lit), string.Join("\n", run.Tips));
                Assert.Equal(Ptl.Device.Communication.Command.LightOnOffPeriod.LightFlickerFast, lamp().Lighthouses[0].Period);
                tag(1).Press();
                Assert.True(run.Wait(() => !lamp().Lighthouses[0].Lit));
                tag(2).Press();
                Assert.True(run.Wait(() => tag(2).Shown?.Tag as string == "F01-02"), string.Join("\n", run.Tips));
            }
        }

        /// <summary>
        /// RFID 锁定任务 (RFIDLockTask 1): the aisle's lines wait behind its lock tag (task type 5, RFID), which
        /// shows the checking station; an unknown card is refused, a picker's card lights the lines and the
        /// aisle light, and the lines are written back with the picker's name.
        /// </summary>
        [Fact]
        public void RfidLockTask_PickersCardLightsTheAisle()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", 6);
                run.Tag("01", Gw, 2, "A02", 6);
                run.Tag("01", Gw, 5, "L01", 3, taskType: 2);
                run.Tag("01", Gw, 7, "K01", 4, rfid: true, taskType: 5);
                JpsRun.Sql("jps_lemp", "INSERT INTO RfidBindHumanTable (DzyCode, DzyName, UID, FenZu, bendian) VALUES ('D1', 'Zhang', 'U1', '01', 'WMS')");
                run.Lt.RFIDLockTask = 1;
                run.Start();
                run.Job("J1", "01-2", ("A01", 5), ("A02", 3));
                Assert.True(run.Wait(() => Led(7) == "O01-20" && Led(5) == "X0"), string.Join("\n", run.Tips));
                Assert.Null(Led(1));

                LEDControl.Press(Gw, 7, "1", uid: "U9");
                Assert.True(run.WaitTip("未记录的UID：U9"));
                LEDControl.Press(Gw, 7, "1", uid: "U1");
                Assert.True(run.Wait(() => Led(1) == "N5" && Led(2) == "N3"));
                LEDControl.Press(Gw, 1, "5");
                LEDControl.Press(Gw, 2, "3");
                Assert.True(run.Wait(() => Led(2) == "F012" && Led(5) == null));
                LEDControl.Press(Gw, 2, "2");
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'") == "2"));
                Assert.Equal("Zhang:5,Zhang:3", JpsRun.Scalar("jps_task", "SELECT GROUP_CONCAT(PickupName, ':', sjshl ORDER BY dj_sn) FROM dzbq_mx WHERE Job_No='J1'"));
            }
        }

        /// <summary>拣货任务执行 with a setting missing: the matching "请先维护" tip, no timers, the job is not read.</summary>
        [Theory]
        [InlineData(false, false, "未获取到分组信息,请先维护分组")]
        [InlineData(true, false, "未获取到标签映射信息,请先维护标签映射")]
        [InlineData(true, true, "未获取到拣货员信息,请先维护拣货员")]
        public void Start_WithSettingMissing_AsksForIt(bool zone, bool rfidTag, string tip)
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                if (zone) run.Zone("01");
                if (rfidTag) run.Tag("01", Gw, 1, "A01", 6, rfid: true);
                run.Job("J1", "01-2", ("A01", 5));
                run.Start();
                Assert.True(run.WaitTip(tip));
                run.Wait(() => false, 2);
                Assert.DoesNotContain(run.Tips, t => t.Contains("服务已启动"));
                Assert.Equal("0", JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'"));
            }
        }

        /// <summary>
        /// 当前任务查看 → 重送 (RestartJPS): the zone's unpicked lines are lit again (here a tag that lost its
        /// display), picked ones stay dark; a second resend within 3 s is ignored; an empty press relights the
        /// tag with what it showed; the job still completes.
        /// </summary>
        [Fact]
        public void RestartJPS_RelightsOpenLinesOnly()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, Gw))
            {
                run.Zone("01");
                run.Tag("01", Gw, 1, "A01", 6);
                run.Tag("01", Gw, 2, "A02", 6);
                run.Start();
                run.Job("J1", "01-2", ("A01", 5), ("A02", 3));
                Assert.True(run.Wait(() => Led(1) == "N5" && Led(2) == "N3"));
                LEDControl.Press(Gw, 1, "5");
                Assert.True(run.WaitTip("分组01=>2-1回写标记"));
                LEDControl.Tags[Gw + "_2"].Lit = false;

                run.Lt.RestartJPS("01");
                run.Lt.RestartJPS("01");
                Assert.True(run.Wait(() => Led(2) == "N3"));
                run.Wait(() => false, 1);
                Assert.Null(Led(1));
                Assert.Single(run.Tips, t => t.Contains("任务重送完成"));
                LEDControl.Press(Gw, 2, "");   // an empty press: the tag shows its line again
                Assert.True(run.Wait(() => Led(2) == "N3"), string.Join("\n", run.Tips));

                LEDControl.Press(Gw, 2, "3");
                Assert.True(run.Wait(() => Led(2) == "F012"));
                LEDControl.Press(Gw, 2, "2");
                Assert.True(run.Wait(() => JpsRun.Scalar("jps_task", "SELECT jkbs FROM dzbq_hz WHERE Job_No='J1'") == "2"));
                Assert.Equal("2:5,2:3", JpsRun.Scalar("jps_task", "SELECT GROUP_CONCAT(jkbs, ':', sjshl ORDER BY dj_sn) FROM dzbq_mx WHERE Job_No='J1'"));
            }
        }

        /// <summary>
        /// FrmMain's 测试专用 and 状态 menus (outside the licence check), ShangShang: 亮灯/灭灯 light and darken tag
        /// 1-1 with the sample text, 检测硬件信息 reports gateways 1-4 in the picking pane, 开启详情提示 switches the
        /// detail tips on and off, each pane's tips go one per line to Log/JPS|DPS|BQTips/yyyyMMdd, 清空提示 empties the panes.
        /// </summary>
        [Fact]
        public void MainMenu_TestLightsDiagnosisDetailsAndTipLogs()
        {
            using (var run = new JpsRun(EBqCj.ShangShang, 1))
            using (var main = CalvaRiaDb.StartMain())
            {
                Action<string> click = n => CalvaRiaDb.Get<ToolStripMenuItem>(main, n).PerformClick();
                Func<string, string> pane = n => CalvaRiaDb.Get<TextBox>(main, n).Text;
                Func<Func<bool>, bool> pump = done =>
                {
                    for (var sw = Stopwatch.StartNew(); !done() && sw.Elapsed.TotalSeconds < 10; Thread.Sleep(20)) Application.DoEvents();
                    return done();
                };
                string mark = Guid.NewGuid().ToString("N");
                Func<string, string[]> logged = d =>
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", d, DateTime.Now.ToString("yyyyMMdd"));
                    try { return Directory.GetFiles(dir).SelectMany(File.ReadAllLines).Where(l => l.Contains(mark)).ToArray(); }
                    catch (IOException) { return new string[0]; }
                };

                click("亮灯ToolStripMenuItem");
                Assert.Equal("LB01-01-01|阿莫西林胶囊冲击颗粒|20丽x3版x10盒|云南白药制药厂有限公司|PH01010101|盒|2023-01-12", LEDControl.Tags["1_1"].Lit ? LEDControl.Tags["1_1"].Text : null);
                click("灭灯ToolStripMenuItem");
                Assert.False(LEDControl.Tags["1_1"].Lit);
                click("检测硬件信息ToolStripMenuItem");
                Assert.True(pump(() => pane("txtJPSMain").Contains("subcmd->-1;data->GW4tags:")), pane("txtJPSMain"));
                Assert.Equal(4, pane("txtJPSMain").Split('\n').Count(l => l.Contains("检测硬件结果")));
                click("tsmShowDetails");
                Assert.Equal((1, "关闭详情提示"), (global::CalvaRia.FrmMain.isShowMx, CalvaRiaDb.Get<ToolStripMenuItem>(main, "tsmShowDetails").Text));
                click("tsmShowDetails");
                Assert.Equal((0, "开启详情提示"), (global::CalvaRia.FrmMain.isShowMx, CalvaRiaDb.Get<ToolStripMenuItem>(main, "tsmShowDetails").Text));

                // tips of each kind, the picking ones in two ticks: one line each in the pane's log
                var lt = CalvaRiaDb.Get<LightTaskHelper>(main, "ltHelper");
                lt.SetJPSTips(mark + "a");
                lt.SetDPSTips(mark);
                lt.SetErrTips(mark);
                Assert.True(pump(() => new[] { "txtJPSMain", "txtDPSMain", "txtErr" }.All(n => pane(n).Contains(mark))));
                lt.SetJPSTips(mark + "b");
                Assert.True(pump(() => logged("JPS").Length == 2 && logged("DPS").Length == 1 && logged("BQTips").Length == 1), string.Join("\n", logged("JPS")));
                Assert.EndsWith(mark + "b", logged("JPS")[1]);
                click("tsmClearTips");
                Assert.Equal("||", pane("txtJPSMain") + "|" + pane("txtDPSMain") + "|" + pane("txtErr"));
            }
        }

        /// <summary>OnlyOne's task pools: one task per zone/box, a new one replaces the old, empty ones are refused.</summary>
        [Fact]
        public void OnlyOne_TaskPools_OnePerKeyAndNoEmptyTask()
        {
            var pool = OnlyOne.Intence;
            Assert.Same(pool, OnlyOne.Intence);
            try
            {
                Assert.False(pool.AddTask("T1", null));
                Assert.False(pool.AddTask("T1", new FenZuTask { MxCount = 0 }));
                Assert.False(pool.JPSFactory.ContainsKey("T1"));
                var second = new FenZuTask { MxCount = 2 };
                Assert.True(pool.AddTask("T1", new FenZuTask { MxCount = 1 }));
                Assert.True(pool.AddTask("T1", second));
                Assert.Same(second, pool.JPSFactory["T1"]);

                Assert.False(pool.AddDPSTask("B1", null));
                Assert.False(pool.AddDPSTask("B1", new DPSJob { Jobs = new System.Collections.Generic.List<DPSJobState>() }));
                Assert.False(pool.DPSFactory.ContainsKey("B1"));
                var box = new DPSJob { Jobs = new System.Collections.Generic.List<DPSJobState> { new DPSJobState { FhtAddr = "1" } } };
                Assert.True(pool.AddDPSTask("B1", new DPSJob { Jobs = box.Jobs }));
                Assert.True(pool.AddDPSTask("B1", box));
                Assert.Same(box, pool.DPSFactory["B1"]);
            }
            finally
            {
                pool.JPSFactory.Remove("T1");
                pool.DPSFactory.Remove("B1");
            }
        }
    }
}
