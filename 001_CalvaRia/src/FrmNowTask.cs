/*
 * Shows one row per group in OnlyOne.Intence.JPSFactory with its job number, detail count,
 * finished details and a whole-number percentage, refreshed every two seconds while the form is
 * open. ShowNow rebuilds the list from a snapshot on each call and keeps the selected group
 * selected across the rebind. The restart button does no work itself: it raises ReStart with the
 * selected row, leaves the resending to the subscriber, and then refreshes the grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalvaRia.Bel;
using CalvaRia.Model;

namespace CalvaRia
{
    /// <summary>
    /// 当前任务查看：列出 OnlyOne.Intence.JPSFactory 中每个分组的当前任务，可对选中分组重发（ReStart）
    /// </summary>
    public class FrmNowTask : Form
    {
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
        internal readonly Button btnRefresh = new Button { Text = "刷新", Dock = DockStyle.Top };
        internal readonly Button btnReStart = new Button { Text = "重发选中分组任务", Dock = DockStyle.Top };
        /// <summary>
        /// A Windows Forms timer, so ticks run on the UI thread and ShowNow can touch the grid
        /// directly.
        /// </summary>
        private readonly Timer tiRefresh = new Timer { Interval = 2000 };

        /// <summary>
        /// 重发分组任务
        /// </summary>
        public event Action<ShowTask> ReStart;

        public FrmNowTask()
        {
            this.Text = "当前任务查看";
            this.ClientSize = new Size(800, 400);
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "FenZu", HeaderText = "分组" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Job_No", HeaderText = "单号", Width = 150 });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "MxCount", HeaderText = "明细数" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "State", HeaderText = "已拣数" });
            dgvMain.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Percent", HeaderText = "完成%" });
            this.Controls.AddRange(new Control[] { dgvMain, btnReStart, btnRefresh });
            // Started after the first load and stopped on close, so no ticks run against a closed
            // form.
            this.Load += (s, e) => { ShowNow(); tiRefresh.Start(); };
            this.FormClosed += (s, e) => tiRefresh.Stop();
            tiRefresh.Tick += (s, e) => ShowNow();
            btnRefresh.Click += (s, e) => ShowNow();
            btnReStart.Click += btnReStart_Click;
        }

        /// <summary>
        /// 每个分组一行：明细数、已拣完明细数、完成百分比
        /// </summary>
        internal List<ShowTask> ShowNow()
        {
            // ToList copies the entries first, so the projection works on a fixed set; entries
            // with a null value are skipped.
            var list = OnlyOne.Intence.JPSFactory.ToList().Where(d => d.Value != null).Select(d =>
            {
                // Null Details counts as 0 done of 0.
                int done = d.Value.Details == null ? 0 : d.Value.Details.Count(m => m.State);
                int total = d.Value.Details == null ? 0 : d.Value.Details.Count;
                return new ShowTask
                {
                    FenZu = d.Key,
                    Job_No = d.Value.Job_No,
                    MxCount = total,
                    State = done,
                    Percent = total == 0 ? 0 : done * 100 / total,
                };
            }).OrderBy(d => d.FenZu).ToList();
            // Read before rebinding, because setting DataSource resets the current row.
            string selected = (dgvMain.CurrentRow?.DataBoundItem as ShowTask)?.FenZu;
            dgvMain.DataSource = list;
            foreach (DataGridViewRow row in dgvMain.Rows)
            {
                // The null test stops an empty selection from matching; if the group has
                // disappeared, no row is reselected.
                if ((row.DataBoundItem as ShowTask)?.FenZu == selected && selected != null)
                {
                    dgvMain.CurrentCell = row.Cells[0];
                }
            }
            return list;
        }

        private void btnReStart_Click(object sender, EventArgs e)
        {
            // Without a selected row nothing happens; with no subscriber the ?. skips the event
            // and only the refresh runs.
            if (dgvMain.CurrentRow?.DataBoundItem is ShowTask task)
            {
                ReStart?.Invoke(task);
                ShowNow();
            }
        }
    }
}
