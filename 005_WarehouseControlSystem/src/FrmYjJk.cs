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
    /// 预警监控设置：编辑 YjJkTable（报警寄存器的PLC地址和说明），任务启动时由 WPFWCSTaskHelper 读入轮询
    /// </summary>
    public class FrmYjJk : Form
    {
        private readonly DataGridView dgvYjJk = new DataGridView { Name = "dgvYjJk", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Button btnAdd = new Button { Name = "btnAdd", Text = "新增", Dock = DockStyle.Bottom };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Dock = DockStyle.Bottom };
        private BindingList<YjJkTable> list = new BindingList<YjJkTable>();

        public FrmYjJk()
        {
            this.Text = "预警监控设置";
            this.ClientSize = new Size(460, 320);
            this.StartPosition = FormStartPosition.CenterParent;
            dgvYjJk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Id", HeaderText = "编号" });
            dgvYjJk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Plc", HeaderText = "PLC地址" });
            dgvYjJk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Remark", HeaderText = "说明" });
            this.Controls.Add(dgvYjJk);
            this.Controls.Add(btnAdd);
            this.Controls.Add(btnSave);
            this.Load += FrmYjJk_Load;
            btnAdd.Click += (s, e) => list.Add(new YjJkTable());
            btnSave.Click += btnSave_Click;
        }

        private void FrmYjJk_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                list = new BindingList<YjJkTable>(db.Queryable<YjJkTable>().OrderBy(d => d.Id).ToList());
                dgvYjJk.DataSource = list;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取预警监控设置失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 表格内容整体替换表中内容
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvYjJk.EndEdit();
            var rows = list.Where(d => !string.IsNullOrWhiteSpace(d.Id)).ToList();
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var res = db.Ado.UseTran(() =>
            {
                var old = db.Queryable<YjJkTable>().ToList();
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
