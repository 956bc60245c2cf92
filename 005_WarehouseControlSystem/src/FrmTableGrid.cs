/*
 * Generic form that lists every row of table T in one grid, in the order given by the subclass's
 * orderBy expression. The subclass also supplies the key selector and adds its columns through
 * AddColumn. Add appends a new T to the bound list. Save commits the open edit and keeps rows
 * whose key is not blank. In one transaction it deletes all current rows and inserts the kept
 * ones, closing with OK only on success.
 */
using CalvaRia.Del;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 整表维护窗体：表格列出整张表，“新增”加一行，“保存”时表格内容整体替换表中内容（键为空的行不保存）
    /// </summary>
    public class FrmTableGrid<T> : Form where T : class, new()
    {
        protected readonly DataGridView dgv = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Button btnAdd = new Button { Name = "btnAdd", Text = "新增", Dock = DockStyle.Bottom };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Dock = DockStyle.Bottom };
        private readonly Expression<Func<T, object>> orderBy;
        /// <summary>
        /// Yields the text that decides whether a row is saved. A row whose key is null, empty or
        /// whitespace is left out and so disappears from the table.
        /// </summary>
        private readonly Func<T, string> key;
        private BindingList<T> list = new BindingList<T>();

        public FrmTableGrid(string title, string gridName, Size size, Expression<Func<T, object>> orderBy, Func<T, string> key)
        {
            this.Text = title;
            this.ClientSize = size;
            this.StartPosition = FormStartPosition.CenterParent;
            this.orderBy = orderBy;
            this.key = key;
            dgv.Name = gridName;
            this.Controls.Add(dgv);
            this.Controls.Add(btnAdd);
            this.Controls.Add(btnSave);
            this.Load += FrmTableGrid_Load;
            // Reads the list field at click time, so new rows go into the list FrmTableGrid_Load
            // bound to the grid.
            btnAdd.Click += (s, e) => list.Add(new T());
            btnSave.Click += btnSave_Click;
        }

        /// <summary>
        /// Called from subclass constructors; property must be the exact name of a property of T
        /// for the cells to bind.
        /// </summary>
        protected void AddColumn(string property, string header)
        {
            dgv.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = header });
        }

        private void FrmTableGrid_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                list = new BindingList<T>(db.Queryable<T>().OrderBy(orderBy).ToList());
                dgv.DataSource = list;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取" + this.Text + "失败：" + ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            dgv.EndEdit();
            var rows = list.Where(d => !string.IsNullOrWhiteSpace(key(d))).ToList();
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var res = db.Ado.UseTran(() => ReplaceTable(db, rows));
            if (!res.IsSuccess)
            {
                MessageBox.Show("保存失败：" + res.ErrorMessage);
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 表中内容整体替换为 rows（在调用方的事务内）
        /// </summary>
        internal static void ReplaceTable(SqlSugarClient db, List<T> rows)
        {
            var old = db.Queryable<T>().ToList();
            if (old.Count > 0)
            {
                db.Deleteable(old).ExecuteCommand();
            }
            if (rows.Count > 0)
            {
                db.Insertable(rows).ExecuteCommand();
            }
        }
    }
}
