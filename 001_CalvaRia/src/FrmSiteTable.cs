/*
 * Generic editor for one table's rows that belong to GlobalSetting.bendian. A subclass passes the
 * ordering and a keep test, adds columns with AddText and then calls AddControls; loading queries
 * the site's rows with SqlSugar in that order. Saving keeps only rows passing the keep test,
 * stamps them with the current site, then deletes all of the site's rows and inserts the kept ones
 * in one transaction, so other sites' rows are untouched and a failure rolls back to the previous
 * rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using CalvaRia.Bel;
using CalvaRia.Del;
using CalvaRia.Model;
using SqlSugar;

namespace CalvaRia
{
    /// <summary>
    /// 本店表维护窗体：表格列出本店（GlobalSetting.bendian）的行，“新增”加一行，
    /// “保存”时本店的行整体替换为表格中的行（其他店的行不动）
    /// </summary>
    public class FrmSiteTable<T> : Form where T : BaseModel, new()
    {
        /// <summary>
        /// Users cannot add rows in the grid; new rows come only from the Add button.
        /// </summary>
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly Button btnAdd = new Button { Text = "新增", Dock = DockStyle.Top };
        internal readonly Button btnSave = new Button { Text = "保存", Dock = DockStyle.Top };
        internal readonly Label lblMsg = new Label { Dock = DockStyle.Bottom, Height = 20 };
        /// <summary>
        /// Replaced on load; the Add handler reads this field each time, so new rows go into the
        /// loaded list.
        /// </summary>
        internal BindingList<T> rows = new BindingList<T>();
        /// <summary>
        /// An expression so SqlSugar can turn it into the query's ORDER BY.
        /// </summary>
        private readonly Expression<Func<T, object>> orderBy;
        /// <summary>
        /// Runs in memory at save time and decides which rows are written.
        /// </summary>
        private readonly Func<T, bool> keep;

        public FrmSiteTable(string title, Size size, Expression<Func<T, object>> orderBy, Func<T, bool> keep)
        {
            this.Text = title;
            this.ClientSize = size;
            this.orderBy = orderBy;
            this.keep = keep;
            this.Load += FrmSiteTable_Load;
            // AddNew creates a T with its parameterless constructor, which the new() constraint
            // guarantees.
            btnAdd.Click += (s, e) => rows.AddNew();
            btnSave.Click += btnSave_Click;
        }

        protected void AddText(string name, string header, int width = 100)
        {
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = header, Width = width });
        }

        /// <summary>
        /// 列加完后放入窗体：表格、其间的控件、按钮、提示
        /// </summary>
        protected void AddControls(params Control[] between)
        {
            // The Fill grid is first in the collection, so docking lays it out last and it takes
            // the space left by the Top and Bottom controls.
            this.Controls.AddRange(new Control[] { dgvMain }.Concat(between).Concat(new Control[] { btnSave, btnAdd, lblMsg }).ToArray());
        }

        private void FrmSiteTable_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                // Only this site's rows are loaded; on failure the message is shown and the grid
                // binds to the empty list.
                rows = new BindingList<T>(db.Queryable<T>().Where(d => d.bendian == GlobalSetting.bendian).OrderBy(orderBy).ToList());
            }
            catch (Exception ex)
            {
                lblMsg.Text = "读取失败：" + ex.Message;
            }
            dgvMain.DataSource = rows;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited before the rows are read.
            dgvMain.EndEdit();
            var list = rows.Where(keep).ToList();
            // New rows get their site here, since the grid has no bendian column.
            list.ForEach(d => d.bendian = GlobalSetting.bendian);
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var result = db.Ado.UseTran(() =>
            {
                // The table name is T's class name, so a model class must carry its table's name.
                db.Ado.ExecuteCommand("DELETE FROM " + typeof(T).Name + " WHERE bendian=@bendian", new SugarParameter("@bendian", GlobalSetting.bendian));
                // With nothing kept only the delete runs and the site ends with no rows; e.g. 5
                // rows with one failing the keep test delete the site's rows and insert 4.
                if (list.Count > 0) db.Insertable(list).ExecuteCommand();
            });
            // The transaction result decides the message; nothing is retried.
            lblMsg.Text = result.IsSuccess ? "保存成功" : "保存失败：" + result.ErrorMessage;
        }
    }
}
