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
    /// 扫码器与分拨口映射：编辑 FenBoKouTable（Fht 为扫码器的PLC地址，Fbk 为它对应的分拨口），
    /// 任务启动时读入 WCSTaskHelper.FBKYs
    /// </summary>
    public class FrmTsjSetting : Form
    {
        private readonly DataGridView dgvFbk = new DataGridView { Name = "dgvFbk", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Button btnAdd = new Button { Name = "btnAdd", Text = "新增", Dock = DockStyle.Bottom };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Dock = DockStyle.Bottom };
        private BindingList<FenBoKouTable> list = new BindingList<FenBoKouTable>();

        public FrmTsjSetting()
        {
            this.Text = "扫码器与分拨口映射";
            this.ClientSize = new Size(520, 320);
            this.StartPosition = FormStartPosition.CenterParent;
            dgvFbk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Fht", HeaderText = "扫码器PLC地址" });
            dgvFbk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Fbk", HeaderText = "分拨口" });
            dgvFbk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "XuHao", HeaderText = "序号" });
            dgvFbk.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Remark", HeaderText = "备注" });
            this.Controls.Add(dgvFbk);
            this.Controls.Add(btnAdd);
            this.Controls.Add(btnSave);
            this.Load += FrmTsjSetting_Load;
            btnAdd.Click += (s, e) => list.Add(new FenBoKouTable());
            btnSave.Click += btnSave_Click;
        }

        private void FrmTsjSetting_Load(object sender, EventArgs e)
        {
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                list = new BindingList<FenBoKouTable>(db.Queryable<FenBoKouTable>().OrderBy(d => d.XuHao).ToList());
                dgvFbk.DataSource = list;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取分拨口映射失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 表格内容整体替换表中内容
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            dgvFbk.EndEdit();
            var rows = list.Where(d => !string.IsNullOrWhiteSpace(d.Fht)).ToList();
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            var res = db.Ado.UseTran(() =>
            {
                var old = db.Queryable<FenBoKouTable>().ToList();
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
