/*
 * Edits the PLC connection stored in a file named PLCINDEX in the current working directory. Load
 * takes the first line with at least four space- or tab-separated fields as index, port, IP and
 * device ID. Save writes one line in that same order and replaces the whole file. The index can't
 * be edited; it is carried over from the loaded line or stays "1".
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 控制器设置：PLC 的 IP、端口、设备ID，保存在 PLCINDEX 文件（每行“序号 端口 IP 设备ID”，程序读第一行）
    /// </summary>
    public class FrmController : Form
    {
        private readonly TextBox txtIP = new TextBox { Name = "txtIP", Location = new Point(90, 17), Width = 150 };
        private readonly TextBox txtPort = new TextBox { Name = "txtPort", Location = new Point(90, 50), Width = 150 };
        private readonly TextBox txtDeviceID = new TextBox { Name = "txtDeviceID", Location = new Point(90, 83), Width = 150 };
        private readonly Button btnSave = new Button { Name = "btnSave", Text = "保存", Location = new Point(165, 118) };
        /// <summary>
        /// Kept so that saving writes back the same index that was read.
        /// </summary>
        private string index = "1";

        public FrmController()
        {
            this.Text = "控制器设置";
            this.ClientSize = new Size(270, 155);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "PLC IP：", Location = new Point(15, 20), AutoSize = true });
            this.Controls.Add(new Label { Text = "端口：", Location = new Point(15, 53), AutoSize = true });
            this.Controls.Add(new Label { Text = "设备ID：", Location = new Point(15, 86), AutoSize = true });
            this.Controls.AddRange(new Control[] { txtIP, txtPort, txtDeviceID, btnSave });
            this.AcceptButton = btnSave;
            this.Load += FrmController_Load;
            btnSave.Click += btnSave_Click;
        }

        private void FrmController_Load(object sender, EventArgs e)
        {
            // The path is relative, so it resolves against the current directory, which need not
            // be the program folder.
            if (!File.Exists("PLCINDEX"))
            {
                return;
            }
            foreach (var line in File.ReadAllLines("PLCINDEX"))
            {
                var items = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length >= 4)
                {
                    index = items[0];
                    txtPort.Text = items[1];
                    txtIP.Text = items[2];
                    txtDeviceID.Text = items[3];
                    break;
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // 与 FrmMain.BindIP 读取的格式一致
            string line = string.Format("{0} {1} {2} {3}", index, txtPort.Text.Trim(), txtIP.Text.Trim(), txtDeviceID.Text.Trim());
            // WriteAllText overwrites the file, so any other lines it held are gone. The field
            // values are written without checks.
            File.WriteAllText("PLCINDEX", line + "\r\n");
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
