/*
 * Writes one register on demand. The caller sets IP, Port and DeviceID before showing the dialog.
 * Each Send click opens a WCSHelper to that address and writes the typed text to txtAddr for
 * DeviceID. It then reports success, failure or the exception message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WarehouseControlSystem.Bel;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 手动发送：向PLC（IP、Port、DeviceID）的一个寄存器写一个值
    /// </summary>
    public class FrmWriteString : Form
    {
        private readonly NumericUpDown txtAddr = new NumericUpDown { Name = "txtAddr", Location = new Point(90, 17), Width = 120, Maximum = 65535 };
        private readonly TextBox txtValue = new TextBox { Name = "txtValue", Location = new Point(90, 47), Width = 120 };
        private readonly Button btnSend = new Button { Name = "btnSend", Text = "发送", Location = new Point(220, 45) };
        private readonly Label lblResult = new Label { Name = "lblResult", Location = new Point(15, 80), AutoSize = true };

        public string IP { get; set; }
        public int Port { get; set; }
        public byte DeviceID { get; set; }

        public FrmWriteString()
        {
            this.Text = "手动发送";
            this.ClientSize = new Size(310, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "寄存器地址：", Location = new Point(15, 20), AutoSize = true });
            this.Controls.Add(new Label { Text = "写入值：", Location = new Point(15, 50), AutoSize = true });
            this.Controls.AddRange(new Control[] { txtAddr, txtValue, btnSend, lblResult });
            this.AcceptButton = btnSend;
            btnSend.Click += btnSend_Click;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                // A new connection is opened per click and disposed by using even when Write
                // throws.
                using (WCSHelper wCS = new WCSHelper(IP, Port))
                {
                    // The text goes to Write unconverted. The label shows 发送失败 both when Write
                    // returns false and, with the message added, when it throws.
                    lblResult.Text = wCS.Write(DeviceID, (ushort)txtAddr.Value, txtValue.Text) ? "发送成功" : "发送失败";
                }
            }
            catch (Exception ex)
            {
                lblResult.Text = "发送失败：" + ex.Message;
            }
        }
    }
}
