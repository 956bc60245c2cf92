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
    /// 职员维护：本店（GlobalSetting.bendian）的拣货员与其RFID卡号 RfidBindHumanTable
    /// </summary>
    public class FrmRfidBind : Form
    {
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly Button btnAdd = new Button { Text = "新增", Dock = DockStyle.Top };
        internal readonly Button btnSave = new Button { Text = "保存", Dock = DockStyle.Top };
        internal readonly Label lblMsg = new Label { Dock = DockStyle.Bottom, Height = 20 };
        internal BindingList<RfidBindHumanTable> rows = new BindingList<RfidBindHumanTable>();

        public FrmRfidBind()
        {
            this.Text = "职员维护";
            this.ClientSize = new Size(700, 400);
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "DzyCode", HeaderText = "职员编号" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "DzyName", HeaderText = "职员姓名" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "UID", HeaderText = "RFID卡号", Width = 150 });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FenZu", HeaderText = "分组" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Index", HeaderText = "序号" });
            this.Controls.AddRange(new Control[] { dgvMain, btnSave, btnAdd, lblMsg });
            this.Load += FrmRfidBind_Load;
            btnAdd.Click += (s, e) => rows.AddNew();
            btnSave.Click += btnSave_Click;
        }

        private void FrmRfidBind_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                rows = new BindingList<RfidBindHumanTable>(db.Queryable<RfidBindHumanTable>().Where(d => d.bendian == GlobalSetting.bendian).OrderBy(d => d.Index).ToList());
            }
            catch (Exception ex)
            {
                lblMsg.Text = "读取失败：" + ex.Message;
            }
            dgvMain.DataSource = rows;
        }

        /// <summary>
        /// 本店的职员整体替换为表格中的行
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvMain.EndEdit();
            var list = rows.Where(d => !string.IsNullOrWhiteSpace(d.DzyCode) || !string.IsNullOrWhiteSpace(d.UID)).ToList();
            list.ForEach(d => d.bendian = GlobalSetting.bendian);
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var result = db.Ado.UseTran(() =>
            {
                db.Ado.ExecuteCommand("DELETE FROM RfidBindHumanTable WHERE bendian=@bendian", new SugarParameter("@bendian", GlobalSetting.bendian));
                if (list.Count > 0) db.Insertable(list).ExecuteCommand();
            });
            lblMsg.Text = result.IsSuccess ? "保存成功" : "保存失败：" + result.ErrorMessage;
        }
    }
}
