using System;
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
    /// 区域设置：维护本店（GlobalSetting.bendian）的分组 LempFenZuTable（分组、序号、备注）
    /// </summary>
    public class FrmFenZu : Form
    {
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly Button btnAdd = new Button { Text = "新增", Dock = DockStyle.Top };
        internal readonly Button btnSave = new Button { Text = "保存", Dock = DockStyle.Top };
        internal readonly Label lblMsg = new Label { Dock = DockStyle.Bottom, Height = 20 };
        internal BindingList<LempFenZuTable> rows = new BindingList<LempFenZuTable>();

        public FrmFenZu()
        {
            this.Text = "区域设置";
            this.ClientSize = new Size(600, 400);
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FenZu", HeaderText = "分组" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "XuHao", HeaderText = "序号" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Remark", HeaderText = "备注", Width = 250 });
            this.Controls.AddRange(new Control[] { dgvMain, btnSave, btnAdd, lblMsg });
            this.Load += FrmFenZu_Load;
            btnAdd.Click += (s, e) => rows.AddNew();
            btnSave.Click += btnSave_Click;
        }

        private void FrmFenZu_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                rows = new BindingList<LempFenZuTable>(db.Queryable<LempFenZuTable>().Where(d => d.bendian == GlobalSetting.bendian).OrderBy(d => d.XuHao).ToList());
            }
            catch (Exception ex)
            {
                lblMsg.Text = "读取失败：" + ex.Message;
            }
            dgvMain.DataSource = rows;
        }

        /// <summary>
        /// 本店的分组整体替换为表格中的行
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvMain.EndEdit();
            var list = rows.Where(d => !string.IsNullOrWhiteSpace(d.FenZu)).ToList();
            list.ForEach(d => d.bendian = GlobalSetting.bendian);
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var result = db.Ado.UseTran(() =>
            {
                db.Ado.ExecuteCommand("DELETE FROM LempFenZuTable WHERE bendian=@bendian", new SugarParameter("@bendian", GlobalSetting.bendian));
                if (list.Count > 0) db.Insertable(list).ExecuteCommand();
            });
            lblMsg.Text = result.IsSuccess ? "保存成功" : "保存失败：" + result.ErrorMessage;
        }
    }
}
