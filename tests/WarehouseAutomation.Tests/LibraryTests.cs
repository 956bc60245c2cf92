/*
 * Exercises the shared library helpers directly: writing a DataTable to a file and reading it
 * back, the script-markup filter, two ini classes, the SQL Server executor's error path, the
 * property copier and the licence check. Each test instance makes its own temporary folder and
 * makes it the current directory, so relative names such as "temp" and "task" resolve inside it.
 * Dispose restores the old directory first and then deletes the folder recursively, so the process
 * is never left sitting in a removed folder.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace WarehouseAutomation.Tests
{
    /// <summary>Libraries 002 and 003: files, ini settings, SQL Server helper, licence check.</summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per instance keeps tests from sharing files, since xUnit builds a
        /// new instance of the class for every test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wa-lib-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured as a field initializer, before the constructor changes directory, so Dispose
        /// can put it back.
        /// </summary>
        private readonly string oldCwd = Directory.GetCurrentDirectory();

        public LibraryTests()
        {
            Directory.CreateDirectory(dir);
            // From here on, the relative names the helpers use land inside the scratch folder.
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldCwd);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DataAndFile_WriteAppendReadMove_RoundTrip()
        {
            // Both folders are created beforehand because the helpers work inside them; MoveFile
            // is expected to put the file under Errortemp, as the last assertion checks.
            Directory.CreateDirectory("temp");
            Directory.CreateDirectory("Errortemp");
            var dt = new DataTable();
            dt.Columns.Add("Code");
            dt.Columns.Add("Qty");
            // The padded " A1 " lets the read-back check that fields come back trimmed.
            dt.Rows.Add(" A1 ", "3");
            ContectSQL.Class.DataAndFile.DataSetToFile(dt, "task");
            // dt still holds one row, so the two rows read back show that DataRowInToFile appends
            // its row to the file DataSetToFile wrote instead of replacing it.
            dt.Rows[0][1] = "5^";
            ContectSQL.Class.DataAndFile.DataRowInToFile(dt, "task");

            // The header comes from the first write and there is one row per write: row 0 is A1/3
            // and row 1 is the edited row.
            DataTable back = ContectSQL.Class.DataAndFile.FileToDataTable("task");
            Assert.Equal(new[] { "Code", "Qty" }, new[] { back.Columns[0].ColumnName, back.Columns[1].ColumnName });
            Assert.Equal(2, back.Rows.Count);
            Assert.Equal("A1", back.Rows[0]["Code"]);
            Assert.Equal("5", back.Rows[1]["Qty"]);  // the last field loses its '^'

            // After the move, isFileExists no longer finds the task file in its usual place.
            ContectSQL.Class.DataAndFile.MoveFile("task");
            Assert.False(ContectSQL.Class.DataAndFile.isFileExists("task"));
            Assert.True(File.Exists("Errortemp/task.txt "));
        }

        [Fact]
        public void StringFilters_DefusesScriptMarkup()
        {
            // Null comes back as null rather than throwing.
            Assert.Null(ContectSQL.Class.DataAndFile.StringFilters(null));
            // Keywords are defused by swapping letters for full-width lookalikes; case is
            // normalised, and spaced-out letters are joined first, as the next line shows.
            Assert.Equal("Jaｖasｃript:go()", ContectSQL.Class.DataAndFile.StringFilters("JavaScript:go()"));
            Assert.Equal("Jaｖasｃript:go()", ContectSQL.Class.DataAndFile.StringFilters("j a v a script:go()"));
            Assert.Equal("S:yle&＃60;Sｃript", ContectSQL.Class.DataAndFile.StringFilters("<style>&#60;script"));
            // A whole img tag carrying an onerror handler is replaced by the text "Js Event".
            Assert.Equal("a Js Event b", ContectSQL.Class.DataAndFile.StringFilters("a <img src=x onerror=go()> b"));
            Assert.Equal("<iｆrame> <ｆorm> <ｍeta> it＇s", ContectSQL.Class.DataAndFile.StringFilters("<iframe> <form> <meta> it's"));
            // Only the block comment is rewritten; the slashes in the date and in a/b are left
            // alone.
            Assert.Equal("2024/01/02 <!-- code --> a/b", ContectSQL.Class.DataAndFile.StringFilters("2024/01/02 /* x */ a/b"));
        }

        [Fact]
        public void Ini003_WriteThenRead()
        {
            var ini = new ContectSQL.Class.Ini(Path.Combine(dir, "a.ini"));
            ini.WriteValue("setting", "ip", "10.0.0.1");
            ini.WriteValue("setting", "userid", "仓库");
            ini.WriteValue("setting", "ip", "127.0.0.1");
            ini.WriteValue("other", "ip", new string('x', 300));
            // Section lookup ignores case: "SETTING" finds the section written as "setting".
            Assert.Equal("127.0.0.1", ini.ReadValue("SETTING", "ip"));
            Assert.Equal("仓库", ini.ReadValue("setting", "userid"));
            // A key that was never written reads as the empty string, not null.
            Assert.Equal("", ini.ReadValue("setting", "password"));
            // A 300-character value reads back as 254 characters, so ReadValue caps what it
            // returns.
            Assert.Equal(254, ini.ReadValue("other", "ip").Length);
        }

        [Fact]
        public void Ini002_WriteReadDelete()
        {
            // A separate Ini type in the other library, with the same read and write calls plus
            // DeleteKey; non-ASCII keys and values must round-trip too.
            var ini = new CalvaRia.Del.Ini(Path.Combine(dir, "b.ini"));
            ini.WriteValue("LongRaster", "Ip", "192.168.1.5");
            ini.WriteValue("LongRaster", "名称", "光幕");
            Assert.Equal("192.168.1.5", ini.ReadValue("LongRaster", "Ip"));
            Assert.Equal("光幕", ini.ReadValue("LongRaster", "名称"));
            // Deleting one key leaves the rest of the section in place.
            ini.DeleteKey("LongRaster", "Ip");
            Assert.Equal("", ini.ReadValue("LongRaster", "Ip"));
            Assert.Equal("光幕", ini.ReadValue("LongRaster", "名称"));
        }

        [Fact]
        public void SqlExec_FromSettingSection_FailsWithServerError()
        {
            // DataBaseInfo reads Setting.ini beside the program: under dotnet test that is the test host's folder.
            string path = Path.Combine(Application.StartupPath, "Setting.ini");
            // Remembered so that the finally block removes Setting.ini only if this test created
            // it; an existing file keeps the testdb section added here.
            bool had = File.Exists(path);
            var ini = new ContectSQL.Class.Ini(path);
            // The section name later passed to SqlExec selects these four keys, and the connection
            // to this address is expected to fail.
            ini.WriteValue("testdb", "ip", "127.0.0.1,41902");
            ini.WriteValue("testdb", "database", "sugar_test");
            ini.WriteValue("testdb", "userid", "sa");
            ini.WriteValue("testdb", "password", "x");
            try
            {
                // Assert.Throws matches the exact type, so SqlExec must throw a plain Exception
                // that wraps the SqlException and copies its message.
                var ex = Assert.Throws<Exception>(() => new SqlRun.SqlExec("testdb"));
                Assert.IsAssignableFrom<SqlException>(ex.InnerException);
                Assert.Equal(ex.InnerException.Message, ex.Message);
            }
            finally
            {
                if (!had) File.Delete(path);
            }
        }

        /// <summary>
        /// CheckedLine has every property of Line plus Qty, so Trans must copy the shared
        /// properties and leave the extra one at its default.
        /// </summary>
        public class Line { public string Jwh { get; set; } }
        public class CheckedLine : Line { public int Qty { get; set; } }

        [Fact]
        public void TransClass_TargetWithExtraProperty_CopiesShared()
        {
            var copy = ElroLia.Model.TransClass<Line, CheckedLine>.Trans(new Line { Jwh = "01-2" });
            Assert.Equal("01-2", copy.Jwh);
            Assert.Equal(0, copy.Qty);
        }

        [Fact]
        public void Register_NoLicenceServer_Refuses()
        {
            // Nothing is expected to answer at this address, so each check must return false
            // rather than throw.
            var reg = new CalvaRia.Del.Register { IP = "127.0.0.1", Port = "41901" };
            Assert.False(reg.GetRegJPS());
            Assert.False(reg.GetRegDPS());
            Assert.False(reg.GetRegWCS());
        }
    }
}
