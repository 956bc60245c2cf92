/*
 * Edits this site's LempContectTable rows through FrmSiteTable, ordered by Id, keeping only rows
 * with a NodeAddr on save. The four code columns LempType, TaskType, Color and Interval are
 * read-only in the grid; their values are picked in drop-down lists above it that follow the
 * current row, and the grid shows each code as "value name". AddCombo makes a list write its
 * selected Key into the row property of the same name, ShowChoices copies the row's values back
 * into the lists, and the showingRow flag stops that copy from being written back as an edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalvaRia.Model;

namespace CalvaRia
{
    /// <summary>
    /// 架位号映射：维护本店（GlobalSetting.bendian）的标签映射 LempContectTable，
    /// 标签类型、任务类型、颜色、闪烁方式取自 LempTypeList（按标签厂家）
    /// </summary>
    public class FrmSetting : FrmSiteTable<LempContectTable>
    {
        /// <summary>
        /// 下拉选择（标签类型、任务类型、颜色、闪烁方式）在表格上方，作用于当前行；表格中显示“值 名称”
        /// </summary>
        internal readonly Dictionary<string, ComboBox> choices = new Dictionary<string, ComboBox>();
        private readonly FlowLayoutPanel pnlChoice = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// True only while ShowChoices is setting the lists.
        /// </summary>
        private bool showingRow = false;

        /// <summary>
        /// 新行 Id 为 0，由数据库编号；标签地址为空的行不保存
        /// </summary>
        public FrmSetting() : base("架位号映射", new Size(1000, 500), d => d.Id, d => !string.IsNullOrWhiteSpace(d.NodeAddr))
        {
            AddText("FenZu", "分组");
            AddText("XiangDao", "巷道");
            AddText("Jwh", "架位号");
            AddText("GatewayID", "控制器");
            AddText("NodeAddr", "标签地址");
            AddText("ThirdAddr", "第三地址");
            AddCombo("LempType", "标签类型", LempTypeList.GetLempType());
            AddCombo("TaskType", "任务类型", LempTypeList.GetTaskType());
            AddCombo("Color", "颜色", LempTypeList.GetLempColor());
            AddCombo("Interval", "闪烁方式", LempTypeList.GetLempShine());
            dgvMain.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "IsRfid", HeaderText = "RFID" });
            dgvMain.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "IsBj", HeaderText = "补拣" });
            AddText("Hang", "行");
            AddText("Lie", "列");
            // Conversion errors from cell input are suppressed rather than thrown.
            dgvMain.DataError += (s, e) => { e.ThrowException = false; };
            dgvMain.CellFormatting += dgvMain_CellFormatting;
            dgvMain.CurrentCellChanged += (s, e) => ShowChoices();
            // pnlChoice goes between the grid and the buttons.
            AddControls(pnlChoice);
        }

        private void AddCombo(string name, string header, List<KeyValuePair<int, string>> items)
        {
            // Read-only so these codes change only through the list above the grid.
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = header, Width = 160, ReadOnly = true });
            // Key is the stored int code, Value the name shown.
            ComboBox cmb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160, DataSource = items, DisplayMember = "Value", ValueMember = "Key" };
            cmb.SelectedIndexChanged += (s, e) =>
            {
                // Ignored while ShowChoices is filling the lists, when the list has no selection
                // (-1), or when there is no bound current row.
                if (showingRow || cmb.SelectedIndex < 0 || !(dgvMain.CurrentRow?.DataBoundItem is LempContectTable row)) return;
                // The property is set by column name through TypeDescriptor, so name must match a
                // LempContectTable property; SelectedValue is the item's Key.
                TypeDescriptor.GetProperties(row)[name].SetValue(row, cmb.SelectedValue);
                // Redraws the row so CellFormatting shows the new "value name" at once.
                dgvMain.InvalidateRow(dgvMain.CurrentRow.Index);
            };
            pnlChoice.Controls.Add(new Label { Text = header + "：", AutoSize = true, Margin = new Padding(8, 6, 0, 0) });
            pnlChoice.Controls.Add(cmb);
            choices[name] = cmb;
        }

        /// <summary>
        /// 下拉框显示当前行的值（颜色为空时不选）
        /// </summary>
        private void ShowChoices()
        {
            if (!(dgvMain.CurrentRow?.DataBoundItem is LempContectTable row)) return;
            showingRow = true;
            foreach (var kv in choices)
            {
                object value = TypeDescriptor.GetProperties(row)[kv.Key].GetValue(row);
                // FindIndex gives -1 for a null value or a value not in the list, which leaves the
                // list with no selection; e.g. an empty Color selects nothing.
                kv.Value.SelectedIndex = ((List<KeyValuePair<int, string>>)kv.Value.DataSource).FindIndex(d => value != null && d.Key == (int)value);
            }
            showingRow = false;
        }

        private void dgvMain_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only int values in a column that has a list are reformatted; e.g. 2 with a list
            // entry (2, N) shows as "2 N", and with no matching entry FirstOrDefault yields a
            // default pair with a null Value, so "2 " is shown.
            if (e.Value is int value && choices.TryGetValue(dgvMain.Columns[e.ColumnIndex].Name, out ComboBox cmb))
            {
                e.Value = value + " " + ((List<KeyValuePair<int, string>>)cmb.DataSource).FirstOrDefault(d => d.Key == value).Value;
                e.FormattingApplied = true;
            }
        }
    }
}
