using System;
using System.Linq;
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
        /// One job of two lines in zone 01 per brand, each with a 拣货作业相关设置 case: ShangShang on 3-digit
        /// tags (type 6), FenveDex with the last-tag beeper (Last_FM 1), HzHaoFang with the second tag on bus 2
        /// and the checking station shown on every tag of the zone (FhtShowBs 1).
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
                run.Connect();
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
    }
}
