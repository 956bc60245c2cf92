/*
 * Edits the long-raster settings in place. The caller fills BzwNum, FhtNum, IP, Port and the two
 * lists before showing the form. Load copies them into the controls and builds the grid rows. Save
 * copies the control values back into the properties and raises SaveEvent so the caller can store
 * them. The grids are bound straight to the lists, so cell edits change the list items themselves.
 * Changing either count rebuilds both lists, keeping items whose numbers still fit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalvaRia.LongRaster
{
    /// <summary>
    /// 超长光栅设置：光栅数（BzwNum）、每个播种区副号灯数（FhtNum）、光栅服务 IP/端口、
    /// 每个光栅的光束范围（LongRasters）与光束段对应的架位号（LongRasterModelToFhts）；保存时触发 SaveEvent
    /// </summary>
    public class FrmLongRasterSetting : Form
    {
        /// <summary>
        /// Must lie within numBzw's range of 0 to 99, or assigning it in Load throws.
        /// </summary>
        public int BzwNum { get; set; }
        public int FhtNum { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Replaced by a new list each time BuildRows runs, so a caller must read it after
        /// SaveEvent and not keep an earlier reference.
        /// </summary>
        public List<LongRasterModel> LongRasters { get; set; }
        /// <summary>
        /// Holds one item per (Lzh, Gsh) pair, so BzwNum × FhtNum items; for example 2 rasters with
        /// 3 lamps each give 6 rows.
        /// </summary>
        public List<LongRasterModelToFht> LongRasterModelToFhts { get; set; }

        /// <summary>
        /// 保存
        /// </summary>
        public event Action SaveEvent;

        internal readonly NumericUpDown numBzw = new NumericUpDown { Location = new Point(100, 10), Maximum = 99 };
        internal readonly NumericUpDown numFht = new NumericUpDown { Location = new Point(330, 10), Maximum = 99 };
        internal readonly TextBox txtIP = new TextBox { Location = new Point(100, 40), Width = 120 };
        /// <summary>
        /// The port must be 0 to 65535; a Port outside that range throws when Load assigns it.
        /// </summary>
        internal readonly NumericUpDown numPort = new NumericUpDown { Location = new Point(330, 40), Maximum = 65535 };
        internal readonly Button btnSave = new Button { Text = "保存", Location = new Point(480, 38) };
        /// <summary>
        /// Columns are added by hand because AutoGenerateColumns is off; each column's
        /// DataPropertyName ties it to a property of the bound item.
        /// </summary>
        internal readonly DataGridView dgvRaster = new DataGridView { Location = new Point(10, 75), Size = new Size(300, 350), AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly DataGridView dgvFht = new DataGridView { Location = new Point(320, 75), Size = new Size(400, 350), AutoGenerateColumns = false, AllowUserToAddRows = false };

        public FrmLongRasterSetting()
        {
            this.Text = "超长光栅设置";
            this.ClientSize = new Size(740, 440);
            this.Controls.Add(new Label { Text = "光栅数：", Location = new Point(10, 13), AutoSize = true });
            this.Controls.Add(new Label { Text = "每区副号灯数：", Location = new Point(240, 13), AutoSize = true });
            this.Controls.Add(new Label { Text = "光栅IP：", Location = new Point(10, 43), AutoSize = true });
            this.Controls.Add(new Label { Text = "端口：", Location = new Point(240, 43), AutoSize = true });
            dgvRaster.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Lzh", HeaderText = "光栅号", ReadOnly = true });
            dgvRaster.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Max", HeaderText = "最大光束" });
            dgvRaster.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Min", HeaderText = "最小光束" });
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Lzh", HeaderText = "光栅号", ReadOnly = true });
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Gsh", HeaderText = "副号灯序号", ReadOnly = true });
            dgvFht.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Jwh", HeaderText = "架位号", Width = 150 });
            this.Controls.AddRange(new Control[] { numBzw, numFht, txtIP, numPort, btnSave, dgvRaster, dgvFht });
            this.Load += FrmLongRasterSetting_Load;
            btnSave.Click += btnSave_Click;
        }

        private void FrmLongRasterSetting_Load(object sender, EventArgs e)
        {
            // Null lists become empty so the FirstOrDefault lookups in BuildRows have something to
            // search.
            if (LongRasters == null) LongRasters = new List<LongRasterModel>();
            if (LongRasterModelToFhts == null) LongRasterModelToFhts = new List<LongRasterModelToFht>();
            txtIP.Text = IP;
            numPort.Value = Port;
            numBzw.Value = BzwNum;
            numFht.Value = FhtNum;
            // The ValueChanged handlers are attached only after the initial values are set, so
            // loading the counts does not rebuild the rows a second time.
            BuildRows();
            numBzw.ValueChanged += (s, e) => BuildRows();
            numFht.ValueChanged += (s, e) => BuildRows();
        }

        /// <summary>
        /// 按光栅数与副号灯数列出各行，已有的值保留
        /// </summary>
        private void BuildRows()
        {
            int bzw = (int)numBzw.Value, fht = (int)numFht.Value;
            var rasters = new List<LongRasterModel>();
            var fhts = new List<LongRasterModelToFht>();
            // Rows run from the highest number down; for example, bzw 2 and fht 2 give rasters 2,
            // 1 and pairs (2,2), (2,1), (1,2), (1,1).
            for (int i = bzw; i > 0; i--)
            {
                // An existing item with the same raster number is reused so that its edited Max
                // and Min survive a count change; with duplicate numbers, the first one wins.
                rasters.Add(LongRasters.FirstOrDefault(d => d.Lzh == i) ?? new LongRasterModel { Lzh = i });
                for (int j = fht; j > 0; j--)
                {
                    fhts.Add(LongRasterModelToFhts.FirstOrDefault(d => d.Lzh == i && d.Gsh == j) ?? new LongRasterModelToFht { Lzh = i, Gsh = j });
                }
            }
            // Items whose numbers exceed the new counts are dropped here. Lowering a count and
            // then raising it again brings those rows back empty.
            LongRasters = rasters;
            LongRasterModelToFhts = fhts;
            // A plain List doesn't report added or removed items to the grid, so each rebuild
            // rebinds both grids.
            dgvRaster.DataSource = rasters;
            dgvFht.DataSource = fhts;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // EndEdit commits the cell still being edited into its bound item; without it the last
            // typed value would be missing from the lists.
            dgvRaster.EndEdit();
            dgvFht.EndEdit();
            BzwNum = (int)numBzw.Value;
            FhtNum = (int)numFht.Value;
            IP = txtIP.Text.Trim();
            Port = (int)numPort.Value;
            // The form stays open after saving, and nothing happens if no handler is attached.
            SaveEvent?.Invoke();
        }
    }
}
