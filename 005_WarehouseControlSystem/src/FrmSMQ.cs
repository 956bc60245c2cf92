using CalvaRia.Del;
using ElroLia.WCSModel;
using SqlSugar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 扫码器配置：编辑 SMQTable（编号、IP、PLC地址、类型、备注、存储过程）
    /// </summary>
    public class FrmSMQ : Form
    {
        private readonly DataGridView dgvSmq = new DataGridView { Name = "dgvSmq", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Button btnAdd = new Button { Name = "btnAdd", Text = "新增", Dock = DockStyle.Bottom };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Dock = DockStyle.Bottom };
        private BindingList<SMQTable> list = new BindingList<SMQTable>();

        public FrmSMQ()
        {
            this.Text = "扫码器配置";
            this.ClientSize = new Size(720, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            dgvSmq.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "SmqSerialNo", HeaderText = "编号" });
            dgvSmq.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "SmqIp", HeaderText = "IP" });
            dgvSmq.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FeedbackPort", HeaderText = "PLC地址" });
            dgvSmq.Columns.Add(new DataGridViewComboBoxColumn
            {
                DataPropertyName = "FbkType",
                HeaderText = "类型",
                DataSource = Enum.GetValues(typeof(EFbkType)).Cast<EFbkType>().Select(d => new { Name = d.ToString(), Value = (int)d }).ToList(),
                DisplayMember = "Name",
                ValueMember = "Value"
            });
            dgvSmq.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Remark", HeaderText = "备注" });
            dgvSmq.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Proc", HeaderText = "存储过程" });
            this.Controls.Add(dgvSmq);
            this.Controls.Add(btnAdd);
            this.Controls.Add(btnSave);
            this.Load += FrmSMQ_Load;
            btnAdd.Click += (s, e) => list.Add(new SMQTable());
            btnSave.Click += btnSave_Click;
        }

        private void FrmSMQ_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                list = new BindingList<SMQTable>(db.Queryable<SMQTable>().OrderBy(d => d.SmqSerialNo).ToList());
                dgvSmq.DataSource = list;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取扫码器配置失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 表格内容整体替换表中内容
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvSmq.EndEdit();
            var rows = list.Where(d => !string.IsNullOrWhiteSpace(d.SmqSerialNo)).ToList();
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var res = db.Ado.UseTran(() =>
            {
                var old = db.Queryable<SMQTable>().ToList();
                if (old.Count > 0)
                {
                    db.Deleteable(old).ExecuteCommand();
                }
                if (rows.Count > 0)
                {
                    db.Insertable(rows).ExecuteCommand();
                }
            });
            if (!res.IsSuccess)
            {
                MessageBox.Show("保存失败：" + res.ErrorMessage);
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
