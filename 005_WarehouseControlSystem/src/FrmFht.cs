/*
 * Loads the FhtTable and FhtHlxTable rows into two grids when the form opens. The bottom panel
 * shows three settings read from static fields of WPFWCSTaskHelper. The Add buttons append blank
 * entity objects to the bound lists. Save commits open cell edits, drops rows with a blank key,
 * and then replaces the contents of both tables inside one transaction through
 * FrmTableGrid.ReplaceTable. The three settings go back to WPFWCSTaskHelper only after that
 * transaction succeeds, so a failed save leaves them as they were.
 */
using CalvaRia.Del;
using ElroLia.WCSModel;
using SqlSugar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WarehouseControlSystem.Bel;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 反馈台参数：复核台 FhtTable（状态“启用”的参与自动分配复核口轮询）、复核台回流线 FhtHlxTable（复核台与其PLC地址），
    /// 以及 WPFWCSTaskHelper 读取的回流线启停（FhtHlxQt）、回流线/状态汇总PLC地址（FhtHlxAddr）、检测复核台状态（FhtCheckState）
    /// </summary>
    public class FrmFht : Form
    {
        /// <summary>
        /// AutoGenerateColumns is off, so only the four columns added in the constructor show.
        /// AllowUserToAddRows is off, so new rows come only from btnAddFht.
        /// </summary>
        private readonly DataGridView dgvFht = new DataGridView { Name = "dgvFht", Dock = DockStyle.Top, Height = 150, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly DataGridView dgvHlx = new DataGridView { Name = "dgvHlx", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        private readonly Panel pnlSetting = new Panel { Dock = DockStyle.Bottom, Height = 70 };
        private readonly CheckBox chkHlxQt = new CheckBox { Name = "chkHlxQt", Text = "回流线启停", Location = new Point(10, 10), AutoSize = true };
        private readonly CheckBox chkCheckState = new CheckBox { Name = "chkCheckState", Text = "检测复核台状态", Location = new Point(120, 10), AutoSize = true };
        /// <summary>
        /// Maximum is raised from the control's default of 100 to 65535, and Minimum stays 0. If
        /// FhtHlxAddr is outside 0..65535, assigning it to Value in FrmFht_Load throws before any
        /// data is read.
        /// </summary>
        private readonly NumericUpDown txtHlxAddr = new NumericUpDown { Name = "txtHlxAddr", Location = new Point(330, 8), Width = 80, Maximum = 65535 };
        private readonly Button btnAddFht = new Button { Name = "btnAddFht", Text = "新增复核台", Location = new Point(10, 38), AutoSize = true };
        private readonly Button btnAddHlx = new Button { Name = "btnAddHlx", Text = "新增回流线", Location = new Point(120, 38), AutoSize = true };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Location = new Point(420, 38) };
        private BindingList<FhtTable> fhtList = new BindingList<FhtTable>();
        private BindingList<FhtHlxTable> hlxList = new BindingList<FhtHlxTable>();

        public FrmFht()
        {
            this.Text = "反馈台参数";
            this.ClientSize = new Size(520, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Id", HeaderText = "编号" });
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Fht", HeaderText = "复核台" });
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FhtMch", HeaderText = "名称" });
            // The stored values are the literal strings 启用 and 停用. A FhtState that is neither
            // makes the grid raise its DataError event when the cell is drawn.
            dgvFht.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = "FhtState", HeaderText = "状态", DataSource = new[] { "启用", "停用" } });
            dgvHlx.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Id", HeaderText = "编号" });
            dgvHlx.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Fht", HeaderText = "复核台" });
            dgvHlx.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Addr", HeaderText = "回流线PLC地址" });
            pnlSetting.Controls.AddRange(new Control[] { chkHlxQt, chkCheckState, new Label { Text = "启停PLC地址：", Location = new Point(245, 11), AutoSize = true }, txtHlxAddr, btnAddFht, btnAddHlx, btnSave });
            // Docking is laid out from the last-added control back. So pnlSetting takes the
            // bottom, dgvFht takes the top 150 pixels, and dgvHlx, added first, fills what is
            // left.
            this.Controls.Add(dgvHlx);
            this.Controls.Add(dgvFht);
            this.Controls.Add(pnlSetting);
            this.Load += FrmFht_Load;
            // The lambda reads the fhtList field when clicked, so it appends to the list
            // FrmFht_Load bound to the grid, not the initial empty one.
            btnAddFht.Click += (s, e) => fhtList.Add(new FhtTable());
            btnAddHlx.Click += (s, e) => hlxList.Add(new FhtHlxTable());
            btnSave.Click += btnSave_Click;
        }

        private void FrmFht_Load(object sender, EventArgs e)
        {
            // Only the value 1 checks a box. Save writes back only 0 or 1.
            chkHlxQt.Checked = WPFWCSTaskHelper.FhtHlxQt == 1;
            chkCheckState.Checked = WPFWCSTaskHelper.FhtCheckState == 1;
            txtHlxAddr.Value = WPFWCSTaskHelper.FhtHlxAddr;
            try
            {
                SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                fhtList = new BindingList<FhtTable>(db.Queryable<FhtTable>().OrderBy(d => d.Id).ToList());
                hlxList = new BindingList<FhtHlxTable>(db.Queryable<FhtHlxTable>().OrderBy(d => d.Id).ToList());
                dgvFht.DataSource = fhtList;
                dgvHlx.DataSource = hlxList;
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取反馈台参数失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 两张表格整体替换表中内容，回流线设置写回 WPFWCSTaskHelper
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // EndEdit pushes the cell still being edited into its bound object; without it the
            // last typed value would be missing from the saved rows.
            dgvFht.EndEdit();
            dgvHlx.EndEdit();
            // FhtTable rows are kept by Id and FhtHlxTable rows by Fht. Example: rows with Id 1, 2
            // and one untouched added row give two rows, and the blank row is not stored.
            var fhts = fhtList.Where(d => !string.IsNullOrWhiteSpace(d.Id)).ToList();
            var hlxs = hlxList.Where(d => !string.IsNullOrWhiteSpace(d.Fht)).ToList();
            SqlSugarClient db = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
            // If the second replacement throws, the first is rolled back with it, and both tables
            // keep their old contents.
            var res = db.Ado.UseTran(() =>
            {
                FrmTableGrid<FhtTable>.ReplaceTable(db, fhts);
                FrmTableGrid<FhtHlxTable>.ReplaceTable(db, hlxs);
            });
            if (!res.IsSuccess)
            {
                MessageBox.Show("保存失败：" + res.ErrorMessage);
                return;
            }
            WPFWCSTaskHelper.FhtHlxQt = chkHlxQt.Checked ? 1 : 0;
            WPFWCSTaskHelper.FhtCheckState = chkCheckState.Checked ? 1 : 0;
            WPFWCSTaskHelper.FhtHlxAddr = (int)txtHlxAddr.Value;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
