/*
 * A dialog for the server IP and port, both kept as strings. Load shows the IP and Port
 * properties, and confirm trims the text back into them and closes with DialogResult.OK. The port
 * is never checked to be a number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataBaseConnectionString
{
    /// <summary>
    /// 注册服务器设置：IP 与端口
    /// </summary>
    public class FrmSetIp : Form
    {
        private readonly TextBox txtIP = new TextBox { Location = new Point(90, 17), Width = 150 };
        private readonly TextBox txtPort = new TextBox { Location = new Point(90, 50), Width = 150 };
        private readonly Button btnSure = new Button { Text = "确认", Location = new Point(165, 85) };

        public FrmSetIp()
        {
            this.Text = "注册设置";
            this.ClientSize = new Size(270, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "服务器IP：", Location = new Point(15, 20), AutoSize = true });
            this.Controls.Add(new Label { Text = "端口：", Location = new Point(15, 53), AutoSize = true });
            this.Controls.AddRange(new Control[] { txtIP, txtPort, btnSure });
            this.AcceptButton = btnSure;
            // Load runs once, just before the form first shows, so the caller must set IP and Port
            // before calling ShowDialog.
            this.Load += (s, e) => { txtIP.Text = IP; txtPort.Text = Port; };
            btnSure.Click += btnSure_Click;
        }

        public string IP { get; set; }
        public string Port { get; set; }

        private void btnSure_Click(object sender, EventArgs e)
        {
            this.IP = txtIP.Text.Trim();
            this.Port = txtPort.Text.Trim();
            // Setting DialogResult on a modal dialog already ends it; the caller sees OK and reads
            // the updated properties.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
