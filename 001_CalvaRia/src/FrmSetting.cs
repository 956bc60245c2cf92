using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalvaRia.Bel;
using CalvaRia.Del;
using CalvaRia.Model;
using SqlSugar;

namespace CalvaRia
{
    /// <summary>
    /// 架位号映射：维护本店（GlobalSetting.bendian）的标签映射 LempContectTable，
    /// 标签类型、任务类型、颜色、闪烁方式取自 LempTypeList（按标签厂家）
    /// </summary>
    public class FrmSetting : Form
    {
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly Button btnAdd = new Button { Text = "新增", Dock = DockStyle.Top };
        internal readonly Button btnSave = new Button { Text = "保存", Dock = DockStyle.Top };
        internal readonly Label lblMsg = new Label { Dock = DockStyle.Bottom, Height = 20 };
        internal BindingList<LempContectTable> rows = new BindingList<LempContectTable>();
        /// <summary>
        /// 下拉选择（标签类型、任务类型、颜色、闪烁方式）在表格上方，作用于当前行；表格中显示“值 名称”
        /// </summary>
        internal readonly Dictionary<string, ComboBox> choices = new Dictionary<string, ComboBox>();
        private readonly FlowLayoutPanel pnlChoice = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private bool showingRow = false;

        public FrmSetting()
        {
            this.Text = "架位号映射";
            this.ClientSize = new Size(1000, 500);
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
            dgvMain.DataError += (s, e) => { e.ThrowException = false; };
            dgvMain.CellFormatting += dgvMain_CellFormatting;
            dgvMain.CurrentCellChanged += (s, e) => ShowChoices();
            this.Controls.AddRange(new Control[] { dgvMain, pnlChoice, btnSave, btnAdd, lblMsg });
            this.Load += FrmSetting_Load;
            btnAdd.Click += (s, e) => rows.AddNew();
            btnSave.Click += btnSave_Click;
        }

        private void AddText(string name, string header)
        {
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = header });
        }

        private void AddCombo(string name, string header, List<KeyValuePair<int, string>> items)
        {
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name, HeaderText = header, Width = 160, ReadOnly = true });
            ComboBox cmb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160, DataSource = items, DisplayMember = "Value", ValueMember = "Key" };
            cmb.SelectedIndexChanged += (s, e) =>
            {
                if (showingRow || cmb.SelectedIndex < 0 || !(dgvMain.CurrentRow?.DataBoundItem is LempContectTable row)) return;
                TypeDescriptor.GetProperties(row)[name].SetValue(row, cmb.SelectedValue);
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
                kv.Value.SelectedIndex = ((List<KeyValuePair<int, string>>)kv.Value.DataSource).FindIndex(d => value != null && d.Key == (int)value);
            }
            showingRow = false;
        }

        private void dgvMain_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value is int value && choices.TryGetValue(dgvMain.Columns[e.ColumnIndex].Name, out ComboBox cmb))
            {
                e.Value = value + " " + ((List<KeyValuePair<int, string>>)cmb.DataSource).FirstOrDefault(d => d.Key == value).Value;
                e.FormattingApplied = true;
            }
        }

        private void FrmSetting_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                rows = new BindingList<LempContectTable>(db.Queryable<LempContectTable>().Where(d => d.bendian == GlobalSetting.bendian).OrderBy(d => d.Id).ToList());
            }
            catch (Exception ex)
            {
                lblMsg.Text = "读取失败：" + ex.Message;
            }
            dgvMain.DataSource = rows;
        }

        /// <summary>
        /// 本店的映射整体替换为表格中的行（新行 Id 为 0，由数据库编号）
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvMain.EndEdit();
            var list = rows.Where(d => !string.IsNullOrWhiteSpace(d.NodeAddr)).ToList();
            list.ForEach(d => d.bendian = GlobalSetting.bendian);
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var result = db.Ado.UseTran(() =>
            {
                db.Ado.ExecuteCommand("DELETE FROM LempContectTable WHERE bendian=@bendian", new SugarParameter("@bendian", GlobalSetting.bendian));
                if (list.Count > 0) db.Insertable(list).ExecuteCommand();
            });
            lblMsg.Text = result.IsSuccess ? "保存成功" : "保存失败：" + result.ErrorMessage;
        }
    }
}
