/*
 * Dialog editing two integer settings. The caller sets FangHuoKQt and AutoRun, and Load shows them
 * as a radio pair and a check box. Confirm writes them back and closes with OK, the result after
 * which the caller should read them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 作业相关设置：派箱任务方式（-1 单一任务，1 循环任务）、启动后自动运行（WPF 端）
    /// </summary>
    public class FrmWorkStyle : Form
    {
        private readonly RadioButton rbSingle = new RadioButton { Name = "rbSingle", Text = "单一任务", Location = new Point(20, 20), AutoSize = true };
        private readonly RadioButton rbLoop = new RadioButton { Name = "rbLoop", Text = "循环任务（每秒检测新任务）", Location = new Point(20, 45), AutoSize = true };
        private readonly CheckBox chkAutoRun = new CheckBox { Name = "chkAutoRun", Text = "打开程序后自动开始任务", Location = new Point(20, 80), AutoSize = true };
        private readonly Button btnSure = new Button { Name = "btnSure", Text = "确认", Location = new Point(185, 115) };

        public FrmWorkStyle()
        {
            this.Text = "作业相关设置";
            this.ClientSize = new Size(280, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.AddRange(new Control[] { rbSingle, rbLoop, chkAutoRun, btnSure });
            this.AcceptButton = btnSure;
            this.Load += FrmWorkStyle_Load;
            btnSure.Click += btnSure_Click;
        }

        /// <summary>
        /// -1单一任务，1循环任务
        /// </summary>
        public int FangHuoKQt { get; set; }
        /// <summary>
        /// 1 means the box is checked; any other value loads unchecked, and Confirm writes back 0
        /// or 1.
        /// </summary>
        public int AutoRun { get; set; }

        private void FrmWorkStyle_Load(object sender, EventArgs e)
        {
            // Only 1 selects the loop option; 0, -1 or any other value selects single, so exactly
            // one radio button is always checked.
            rbLoop.Checked = FangHuoKQt == 1;
            rbSingle.Checked = FangHuoKQt != 1;
            chkAutoRun.Checked = AutoRun == 1;
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            // Confirm always yields -1 or 1, so a loaded 0 comes back as -1.
            FangHuoKQt = rbLoop.Checked ? 1 : -1;
            AutoRun = chkAutoRun.Checked ? 1 : 0;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
