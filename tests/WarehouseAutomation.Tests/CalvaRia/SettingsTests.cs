/*
 * These tests drive each settings form the way a user would. They open it, add rows or set
 * controls, click save, then open a fresh form or restart the main window and check that the saved
 * values come back. The forms share static state between steps and between tests:
 * GlobalSetting.bendian and cj, the CreateConnection link strings, OnlyOne.Intence.JPSFactory, and
 * the IPINDEX and LongRaster.ini files. Each test therefore sets the globals it depends on before
 * opening a form, and clears the shared dictionary and ini file when it is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalvaRia;
using CalvaRia.Bel;
using CalvaRia.Del;
using CalvaRia.LongRaster;
using CalvaRia.Model;
using DataBaseConnectionString;
using SqlSugar;
using Xunit;
using static WarehouseAutomation.Tests.CalvaRiaDb;

namespace WarehouseAutomation.Tests
{
    /// <summary>CalvaRia (001): each settings screen saves, and the program reads the value back as it does after a restart.</summary>
    public class CalvaRiaSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own CalvaRiaDb
        /// and Dispose releases it when the test ends.
        /// </summary>
        private readonly CalvaRiaDb db = new CalvaRiaDb();

        public void Dispose() => db.Dispose();

        /// <summary>
        /// Show raises the form's first Load, which is what fills the rows and choice lists the
        /// tests then check.
        /// </summary>
        private static T Open<T>() where T : Form, new()
        {
            var frm = new T();
            frm.Show();
            return frm;
        }

        [Fact]
        public void FenZu_saves_this_sites_zones_and_leaves_other_sites_alone()
        {
            // Saving one row under site B first lets the test check site filtering: the WMS form
            // must open empty (42), yet the table ends with three rows (51), one for B and two for
            // WMS.
            GlobalSetting.bendian = "B";
            var other = Open<FrmFenZu>();
            other.rows.Add(new LempFenZuTable { FenZu = "B1", XuHao = 1 });
            other.btnSave.PerformClick();
            GlobalSetting.bendian = "WMS";
            var frm = Open<FrmFenZu>();
            Assert.Empty(frm.rows);
            frm.rows.Add(new LempFenZuTable { FenZu = "A2", XuHao = 2, Remark = "二区" });
            frm.rows.Add(new LempFenZuTable { FenZu = "A1", XuHao = 1 });
            frm.btnSave.PerformClick();
            Assert.Equal("保存成功", frm.lblMsg.Text);

            var again = Open<FrmFenZu>();
            // The rows were added as A2 then A1, so getting A1, A2 back shows the loaded rows do
            // not keep insertion order.
            Assert.Equal(new[] { "A1", "A2" }, again.rows.Select(d => d.FenZu));
            // After the reorder, rows[1] is A2, the only row with a Remark, so this checks that
            // the remark survived the save.
            Assert.Equal("二区", again.rows[1].Remark);
            Assert.Equal(3, new SqlSugarClient(CreateConnection.CreateSqlServerConfig()).Queryable<LempFenZuTable>().ToList().Count);
            foreach (var f in new Form[] { other, frm, again }) f.Dispose();
        }

        [Fact]
        public void RfidBind_saves_pickers_with_their_card_and_reads_them_back()
        {
            var frm = Open<FrmRfidBind>();
            frm.rows.Add(new RfidBindHumanTable { DzyCode = "007", DzyName = "张三", UID = "E2000017", FenZu = "A1", Index = 1 });
            frm.btnSave.PerformClick();
            var again = Open<FrmRfidBind>();
            var p = again.rows.Single();
            // The tuple compares all five fields at once, including the site the row was stored
            // under.
            Assert.Equal(("007", "张三", "E2000017", "A1", "WMS"), (p.DzyCode, p.DzyName, p.UID, p.FenZu, p.bendian));
            frm.Dispose();
            again.Dispose();
        }

        [Fact]
        public void Setting_offers_the_brands_lists_and_saves_tag_mappings()
        {
            // The brand is set before opening because the expected list sizes (7 colours, 1 lamp
            // type) depend on it.
            GlobalSetting.cj = EBqCj.SzRyb;
            var frm = Open<FrmSetting>();
            Assert.Equal((7, 1), (frm.choices["Color"].Items.Count, frm.choices["LempType"].Items.Count));
            frm.rows.Add(new LempContectTable { FenZu = "A1", XiangDao = "X1", GatewayID = 1, NodeAddr = "12", Jwh = "A-01", TaskType = 1, LempType = 4 });
            frm.rows.Add(new LempContectTable { FenZu = "A1", XiangDao = "X1", GatewayID = 1, NodeAddr = "13", Jwh = "A-02", TaskType = 6, LempType = 4, IsRfid = true });
            // Making row 0 current makes the two combo edits below apply only to that row, which
            // is why row 1 reads back with a null Color (87).
            frm.dgvMain.CurrentCell = frm.dgvMain.Rows[0].Cells[0];
            frm.choices["Color"].SelectedValue = 2;
            frm.choices["Interval"].SelectedValue = 100;
            // FormattedValue shows that the grid displays the chosen value 2 together with its
            // label, not just the number.
            Assert.Equal("2 绿色", frm.dgvMain.Rows[0].Cells["Color"].FormattedValue);
            frm.btnSave.PerformClick();
            Assert.Equal("保存成功", frm.lblMsg.Text);

            var again = Open<FrmSetting>();
            // Sorting by NodeAddr ("12" before "13") gives a fixed order to check, because the
            // read-back order is not asserted.
            var rows = again.rows.OrderBy(d => d.NodeAddr).ToList();
            Assert.Equal(new[] { "A-01", "A-02" }, rows.Select(d => d.Jwh));
            Assert.Equal((2, 100, false), (rows[0].Color, rows[0].Interval, rows[0].IsRfid));
            Assert.Equal((null, 6, true), (rows[1].Color, rows[1].TaskType, rows[1].IsRfid));
            // Both rows were added without an Id, so a positive Id shows that the save assigned
            // one.
            Assert.All(rows, d => Assert.True(d.Id > 0));
            frm.Dispose();
            again.Dispose();
        }

        [Fact]
        public void Controller_saves_IPINDEX_that_FrmMain_reads_at_start()
        {
            db.WriteSettings("1 42001 127.0.0.1");
            var frm = Open<FrmController>();
            Assert.Single(frm.dtSource.Rows);
            frm.dtSource.Rows.Add("2", "42002", "127.0.0.2");
            frm.btnSave.PerformClick();
            Assert.Equal(new[] { "1 42001 127.0.0.1", "2 42002 127.0.0.2" }, File.ReadAllLines("IPINDEX"));
            var main = StartMain();
            // The gateway IDs at start are the first field of each IPINDEX line, read in file
            // order.
            Assert.Equal(new[] { 1, 2 }, Get<LightTaskHelper>(main, "ltHelper").GatewayIDs);
            frm.Dispose();
            main.Dispose();
        }

        [Fact]
        public void NowTask_lists_each_zones_progress_and_asks_to_resend_the_chosen_zone()
        {
            // JPSFactory is one shared instance, so the test clears it before and after to avoid
            // leaking zones into other tests.
            OnlyOne.Intence.JPSFactory.Clear();
            OnlyOne.Intence.JPSFactory["A1"] = new FenZuTask { Job_No = "J1", MxCount = 2, Details = new List<JobMx> { new JobMx { State = true }, new JobMx { State = true }, new JobMx(), new JobMx() } };
            OnlyOne.Intence.JPSFactory["A2"] = new FenZuTask { Job_No = "J2", MxCount = 1, Details = new List<JobMx> { new JobMx() } };
            var frm = new FrmNowTask();
            ShowTask asked = null;
            // The handler is attached before Show so that a click can only report through it.
            frm.ReStart += t => asked = t;
            frm.Show();
            var shown = (List<ShowTask>)frm.dgvMain.DataSource;
            // A1 has four details, two with State true, so it shows 4, 2 and 2/4 = 50 %. The shown
            // count is 4 even though MxCount was set to 2. A2 has one unfinished detail, so it
            // shows 1, 0 and 0 %.
            Assert.Equal(new[] { ("A1", "J1", 4, 2, 50), ("A2", "J2", 1, 0, 0) }, shown.Select(d => (d.FenZu, d.Job_No, d.MxCount, d.State, d.Percent)));
            // Selecting row 1 picks zone A2, the zone the resend request must carry.
            frm.dgvMain.CurrentCell = frm.dgvMain.Rows[1].Cells[0];
            frm.btnReStart.PerformClick();
            Assert.Equal("A2", asked.FenZu);
            OnlyOne.Intence.JPSFactory.Clear();
            frm.Dispose();
        }

        [Fact]
        public void Menus_open_their_settings_screens()
        {
            db.WriteSettings();
            var main = StartMain();
            // The handlers run in this order, and the assertion expects the MDI children in the
            // same order. tsmZyWh_Click is the one that opens FrmRfidBind.
            foreach (var handler in new[] { "tsmSetting_Click", "tsmFenZu_Click", "tsmZyWh_Click", "tsmConntroller_Click", "tsbLongRaster_Click" })
            {
                Call(main, handler);
            }
            Assert.Equal(new[] { typeof(FrmSetting), typeof(FrmFenZu), typeof(FrmRfidBind), typeof(FrmController), typeof(FrmLongRasterSetting) },
                main.MdiChildren.Select(d => d.GetType()));
            main.Dispose();
        }

        [Fact]
        public void Database_dialogs_save_TaskLink_and_a_restart_reads_both_links()
        {
            db.WriteSettings();
            var main = StartMain();
            // The dialog's answer is registered before the menu handler that opens it runs (152).
            Answer<FrmConnectionString>(f =>
            {
                Get<ComboBox>(f, "cmbType").SelectedItem = "Oracle";
                Get<TextBox>(f, "txtDataBase").Text = "LEMPDB";
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmLempDBSet_Click");
            Assert.True(CreateConnection.LempSqlIsOracle);
            // This dialog leaves the type unchanged, so the task link must come back as not Oracle
            // (168).
            Answer<FrmConnectionString>(f =>
            {
                Get<TextBox>(f, "txtDataBase").Text = "taskdb";
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmTaskDbSet_Click");
            main.Dispose();

            CreateConnection.LempSqlIsOracle = true;
            // Clearing both strings before the restart means the values checked at 165 and 166 can
            // only come from what startup reads.
            CreateConnection.LempSqlStr = CreateConnection.TaskSqlStr = null;
            var again = StartMain();
            Assert.Equal(LinkModel.GetLinkStr(Link("LEMPDB", "Oracle")), CreateConnection.LempSqlStr);
            Assert.Equal(LinkModel.GetLinkStr(Link("taskdb")), CreateConnection.TaskSqlStr);
            Assert.True(CreateConnection.LempSqlIsOracle);
            Assert.False(CreateConnection.TaskSqlIsOracle);
            again.Dispose();
        }

        [Fact]
        public void Work_sowing_register_and_brand_dialogs_are_read_back_after_a_restart()
        {
            db.WriteSettings();
            var main = StartMain();
            Answer<FrmWorkStyle>(f =>
            {
                Get<RadioButton>(f, "rbPre").Checked = true;
                Get<RadioButton>(f, "rbLzActive").Checked = true;
                Get<NumericUpDown>(f, "nudInterval").Value = 5;
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmWorkStyle_Click");
            Answer<FrmSowSetting>(f =>
            {
                Get<NumericUpDown>(f, "txtServerPort").Value = 6100;
                Get<NumericUpDown>(f, "txtClientPort").Value = 6101;
                Get<CheckBox>(f, "chkLongRaster").Checked = true;
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmSowSetting_Click");
            Answer<FrmSetIp>(f =>
            {
                Get<TextBox>(f, "txtIP").Text = "127.0.0.1";
                Get<TextBox>(f, "txtPort").Text = "42004";
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmRegister_Click");
            Answer<FrmChangJia>(f =>
            {
                Get<RadioButton>(f, "rbRyb").Checked = true;
                Get<Button>(f, "btnSure").PerformClick();
            });
            Call(main, "tsmSelectCj_Click");
            main.Dispose();

            GlobalSetting.cj = EBqCj.ShangShang;
            var again = StartMain();
            var lt = Get<LightTaskHelper>(again, "ltHelper");
            // The two radio choices are expected to read back as 1 and 1, and the interval as 5.
            Assert.Equal((1, 1, 5), (lt.GetTaskType, lt.LanZiType, lt.taskInterval));
            Assert.Equal((6100, 6101, true), (lt.ServerPort, lt.ClientPort, lt.UseLongRaster));
            Assert.Equal(EBqCj.SzRyb, GlobalSetting.cj);
            var reg = Get<Register>(again, "register");
            Assert.Equal(("127.0.0.1", "42004"), (reg.IP, reg.Port));
            again.Dispose();
        }

        [Fact]
        public void LongRaster_setting_is_saved_beside_the_program_and_read_back_at_start()
        {
            // The ini file sits in the program's startup folder, so it is deleted before the test
            // and again in the finally block, leaving no file for other runs.
            string ini = Path.Combine(Application.StartupPath, "LongRaster.ini");
            File.Delete(ini);
            db.WriteSettings();
            var main = StartMain();
            Call(main, "tsbLongRaster_Click");
            var frm = main.MdiChildren.OfType<FrmLongRasterSetting>().Single();
            frm.numBzw.Value = 2;
            frm.numFht.Value = 1;
            frm.txtIP.Text = "127.0.0.1";
            frm.numPort.Value = 42005;
            frm.LongRasters.Single(d => d.Lzh == 2).Max = 40;
            frm.LongRasterModelToFhts.Single(d => d.Lzh == 1).Jwh = "B-01";
            frm.btnSave.PerformClick();
            main.Dispose();
            // The try/finally makes sure the ini file is removed even when an assertion fails.
            try
            {
                var again = StartMain();
                var lt = Get<LightTaskHelper>(again, "ltHelper");
                Assert.Equal((2, 1, "127.0.0.1", 42005), (lt.BzwNum, lt.FhtNum, lt.LongRasterServerIP, lt.LongRasterServerPort));
                Assert.Equal(40, lt.LongRasters.Single(d => d.Lzh == 2).Max);
                Assert.Equal("B-01", lt.LongRasterModelToFhts.Single(d => d.Lzh == 1 && d.Gsh == 1).Jwh);
                Call(again, "tsbLongRaster_Click");
                var reopened = again.MdiChildren.OfType<FrmLongRasterSetting>().Single();
                // In the reopened grid, column 0 holds Lzh and column 2 holds Jwh.
                Assert.Equal("B-01", reopened.dgvFht.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells[0].Value == 1).Cells[2].Value);
                // Saving the reloaded values unchanged and starting a third time checks that a
                // second save keeps the Jwh value intact.
                reopened.btnSave.PerformClick();
                again.Dispose();
                var third = StartMain();
                Assert.Equal("B-01", Get<LightTaskHelper>(third, "ltHelper").LongRasterModelToFhts.Single(d => d.Lzh == 1 && d.Gsh == 1).Jwh);
                third.Dispose();
            }
            finally
            {
                File.Delete(ini);
            }
        }
    }
}
