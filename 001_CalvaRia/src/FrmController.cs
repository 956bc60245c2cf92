/*
 * Edits the IPINDEX file in the working directory as a three-column grid of id, port and IP.
 * Loading keeps only lines matching the pattern, and saving rewrites the whole file from the grid,
 * writing nothing at all if any row fails the stricter end-anchored pattern. The save message
 * tells the user that changes apply after a restart.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalvaRia
{
    /// <summary>
    /// 控制器设置：编辑 IPINDEX 文件，每行“编号 端口 IP”（FrmMain_Load 与 FrmControllerOperate 读取）
    /// </summary>
    public class FrmController : Form
    {
        internal readonly DataGridView dgvMain = new DataGridView { Dock = DockStyle.Fill };
        internal readonly Button btnSave = new Button { Text = "保存", Dock = DockStyle.Top };
        internal readonly Label lblMsg = new Label { Dock = DockStyle.Bottom, Height = 20 };
        /// <summary>
        /// Untyped string columns; grid edits land here and are read back on save.
        /// </summary>
        internal readonly DataTable dtSource = new DataTable();

        public FrmController()
        {
            this.Text = "控制器设置";
            this.ClientSize = new Size(500, 300);
            dtSource.Columns.Add("id");
            dtSource.Columns.Add("port");
            dtSource.Columns.Add("ip");
            this.Controls.AddRange(new Control[] { dgvMain, btnSave, lblMsg });
            this.Load += FrmController_Load;
            btnSave.Click += btnSave_Click;
        }

        private void FrmController_Load(object sender, EventArgs e)
        {
            // Without the file the grid starts empty, and saving creates it.
            if (File.Exists("IPINDEX"))
            {
                // No end anchor, so text after the IP on a line is dropped; lines that do not
                // match are skipped silently and are gone after the next save.
                Regex reg = new Regex(@"^(\d+)\s(\d{1,5})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})");
                foreach (string line in File.ReadAllLines("IPINDEX"))
                {
                    Match m = reg.Match(line);
                    if (m.Success)
                    {
                        dtSource.Rows.Add(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
                    }
                }
            }
            dgvMain.DataSource = dtSource;
            dgvMain.Columns["id"].HeaderText = "控制器编号";
            dgvMain.Columns["port"].HeaderText = "端口";
            dgvMain.Columns["ip"].HeaderText = "IP";
        }

        /// <summary>
        /// 只写入符合“编号 端口 IP”格式的行，其余行提示后不保存
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited so its value is included.
            dgvMain.EndEdit();
            Regex reg = new Regex(@"^(\d+)\s(\d{1,5})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})$");
            var lines = new System.Collections.Generic.List<string>();
            foreach (DataRow dr in dtSource.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                // A fully blank row formats to two spaces and trims to "", which fails the pattern
                // and blocks the save.
                string line = string.Format("{0} {1} {2}", dr["id"], dr["port"], dr["ip"]).Trim();
                if (!reg.IsMatch(line))
                {
                    lblMsg.Text = "格式错误：" + line;
                    // Returning here leaves the file unchanged when any row is invalid.
                    return;
                }
                lines.Add(line);
            }
            // Replaces the whole file with the valid lines.
            File.WriteAllLines("IPINDEX", lines);
            lblMsg.Text = "保存成功，重启程序后生效";
        }
    }
}
