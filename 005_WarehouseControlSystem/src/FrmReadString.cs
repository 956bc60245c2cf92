/*
 * Reads a block of registers on demand. The caller sets IP, Port and DeviceID before showing the
 * dialog. Each Read click opens a WCSHelper to that address, reads txtLen values starting at
 * txtAddr for DeviceID, and shows them joined by commas. If anything fails, it shows the exception
 * message instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WarehouseControlSystem.Bel;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 手动读取：读PLC（IP、Port、DeviceID）从某地址起的若干寄存器
    /// </summary>
    public class FrmReadString : Form
    {
        private readonly NumericUpDown txtAddr = new NumericUpDown { Name = "txtAddr", Location = new Point(90, 17), Width = 120, Maximum = 65535 };
        /// <summary>
        /// 1 to 125 matches the count range the ModbusTcpServer stub accepts for one read.
        /// </summary>
        private readonly NumericUpDown txtLen = new NumericUpDown { Name = "txtLen", Location = new Point(90, 47), Width = 120, Minimum = 1, Maximum = 125 };
        private readonly Button btnRead = new Button { Name = "btnRead", Text = "读取", Location = new Point(220, 45) };
        private readonly TextBox txtResult = new TextBox { Name = "txtResult", Location = new Point(15, 80), Width = 280, ReadOnly = true };

        public string IP { get; set; }
        public int Port { get; set; }
        public byte DeviceID { get; set; }

        public FrmReadString()
        {
            this.Text = "手动读取";
            this.ClientSize = new Size(310, 115);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "寄存器地址：", Location = new Point(15, 20), AutoSize = true });
            this.Controls.Add(new Label { Text = "读取个数：", Location = new Point(15, 50), AutoSize = true });
            this.Controls.AddRange(new Control[] { txtAddr, txtLen, btnRead, txtResult });
            this.AcceptButton = btnRead;
            btnRead.Click += btnRead_Click;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            try
            {
                // A new connection is opened per click and disposed by using even when Read
                // throws, so nothing stays open between reads.
                using (WCSHelper wCS = new WCSHelper(IP, Port))
                {
                    // Example: address 100 with count 3 asks for registers 100, 101 and 102. The
                    // decimal spinner values are cast to ushort, which holds any value the
                    // spinners allow.
                    txtResult.Text = string.Join(",", wCS.Read(DeviceID, (ushort)txtAddr.Value, (ushort)txtLen.Value));
                }
            }
            catch (Exception ex)
            {
                txtResult.Text = "读取失败：" + ex.Message;
            }
        }
    }
}
