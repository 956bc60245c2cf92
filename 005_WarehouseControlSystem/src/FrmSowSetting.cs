/*
 * Dialog for one port number. The caller sets ServerPort before showing it, and Load copies it
 * into the spinner. Confirm copies the spinner back and closes with OK, the result that tells the
 * caller to read ServerPort.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 扫码器监控设置：扫码器的端口（程序连接每个扫码器 IP 的这个端口）
    /// </summary>
    public class FrmSowSetting : Form
    {
        private readonly NumericUpDown txtServerPort = new NumericUpDown { Name = "txtServerPort", Location = new Point(100, 17), Width = 140, Maximum = 65535 };
        private readonly Button btnSure = new Button { Name = "btnSure", Text = "确认", Location = new Point(165, 55) };

        public FrmSowSetting()
        {
            this.Text = "扫码器监控设置";
            this.ClientSize = new Size(270, 90);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "扫码器端口：", Location = new Point(15, 20), AutoSize = true });
            this.Controls.AddRange(new Control[] { txtServerPort, btnSure });
            this.AcceptButton = btnSure;
            // ServerPort must lie in 0..65535 here, or the Value assignment throws.
            this.Load += (s, e) => txtServerPort.Value = ServerPort;
            btnSure.Click += btnSure_Click;
        }

        public int ServerPort { get; set; }

        private void btnSure_Click(object sender, EventArgs e)
        {
            this.ServerPort = (int)txtServerPort.Value;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
