/*
 * Drives the WCS settings forms the way a user would, finding controls by name, typing values and
 * clicking buttons, and then checks that what each screen saved is what the running program picks
 * up. The first test writes a PLCINDEX file, edits it through FrmController, and reads the
 * resulting address back from FrmMain's private taskHelper by reflection. The second saves a
 * scanner row, a scanner-to-port mapping and a listening port through three screens, then starts a
 * WCSTaskHelper and checks that a loopback scanner's scan reaches the PLC register and the tip
 * log.
 */
using ElroLia.WCSModel;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WarehouseControlSystem;
using WarehouseControlSystem.Bel;
using Xunit;

namespace WarehouseAutomation.Tests.Wcs
{
    /// <summary>
    /// 005's settings screens (behind the licence check, opened as FrmMain's menus open them): each
    /// saves, and the program reads it back.
    /// </summary>
    public class WcsSettingsTests
    {
        /// <summary>Types values into the last row of a grid, one cell after another.</summary>
        private static void SetRow(DataGridView grid, params object[] values)
        {
            // It is called right after btnAdd, so the last row is the one just added; values fill
            // cells 0, 1, 2 and onward in order and must follow the grid's column order.
            for (int i = 0; i < values.Length; i++) grid.Rows[grid.Rows.Count - 1].Cells[i].Value = values[i];
        }

        /// <summary>
        /// Searches child controls recursively and takes the first match; a missing name throws
        /// IndexOutOfRangeException, and a wrong type throws InvalidCastException.
        /// </summary>
        private static T Ctl<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        [Fact]
        public void FrmController_saves_PLCINDEX_that_FrmMain_binds()
        {
            // PLCINDEX below is written by a relative path into the current directory, so the old
            // directory is kept and restored at the end.
            string oldDir = Environment.CurrentDirectory;
            WcsFixture.UseScratchFolder();
            // One space-separated line whose second field, 502, the form shows as the port.
            File.WriteAllText("PLCINDEX", "1 502 127.0.0.1 1\r\n");
            using (var frm = new FrmController())
            {
                frm.Show();
                Assert.Equal("502", Ctl<TextBox>(frm, "txtPort").Text);
                Ctl<TextBox>(frm, "txtIP").Text = "127.0.0.2";
                Ctl<TextBox>(frm, "txtPort").Text = "1503";
                Ctl<TextBox>(frm, "txtDeviceID").Text = "3";
                Ctl<Button>(frm, "btnSave").PerformClick();
                // A successful save sets DialogResult to OK.
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            using (var main = new FrmMain())
            {
                main.Show();
                // taskHelper is private, so reflection reads it; this relies on that field name
                // and on FrmMain filling it while it loads on Show.
                var helper = (WCSTaskHelper)typeof(FrmMain).GetField("taskHelper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                // The saved text comes back typed: the port as the int 1503 and the device id as
                // the byte 3.
                Assert.Equal(("127.0.0.2", 1503, (byte)3), (helper.IP, helper.Port, helper.DeviceID));
            }
            Environment.CurrentDirectory = oldDir;
        }

        [Fact]
        public void Scanners_mapping_and_port_saved_by_their_screens_are_what_Start_uses()
        {
            WcsFixture.CreateDatabase();
            WcsFixture.ClearTips();
            using (var plc = WcsFixture.StartPlc(out int plcPort))
            {
                using (var frm = new FrmSMQ())
                {
                    frm.Show();
                    Ctl<Button>(frm, "btnAdd").PerformClick();
                    SetRow(Ctl<DataGridView>(frm, "dgvSmq"), "3", "127.0.0.3", 11, (int)EFbkType.拣货口);
                    Ctl<Button>(frm, "btnSave").PerformClick();
                }
                using (var frm = new FrmTsjSetting())
                {
                    frm.Show();
                    Ctl<Button>(frm, "btnAdd").PerformClick();
                    // Maps 11 to port 5, the port number the expected tip names.
                    SetRow(Ctl<DataGridView>(frm, "dgvFbk"), "11", "5");
                    Ctl<Button>(frm, "btnSave").PerformClick();
                }
                var helper = new WCSTaskHelper { IP = "127.0.0.1", Port = plcPort, DeviceID = 1 };
                // The form is seeded with the helper's current port; after btnSure it exposes the
                // edited value, which is copied back into the helper.
                using (var frm = new FrmSowSetting { ServerPort = helper.ServerPort })
                {
                    frm.Show();
                    Ctl<NumericUpDown>(frm, "txtServerPort").Value = WcsFixture.NextPort();
                    Ctl<Button>(frm, "btnSure").PerformClick();
                    helper.ServerPort = frm.ServerPort;
                }
                using (var scanner = new LoopbackScanner("127.0.0.3", helper.ServerPort))
                {
                    try
                    {
                        helper.Start();
                        Assert.True(scanner.WaitConnected(), WcsFixture.Tips());
                        // Register 11 receives 2 for this code, and the tip then names port 5.
                        Assert.Equal(2, scanner.Scan(plc, 11, "SMIn01}"));
                        Assert.Contains("分拨口5检测拣货口任务结果【异常口】", WcsFixture.Tips());
                    }
                    finally
                    {
                        // Stop runs even when an assertion fails.
                        helper.Stop();
                    }
                }
            }
        }
    }
}
