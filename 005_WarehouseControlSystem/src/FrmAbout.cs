/*
 * A fixed About dialog showing the program name and this assembly's version. The OK button carries
 * DialogResult.OK and is the AcceptButton, so a click or Enter closes a modal showing without any
 * handler.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 关于
    /// </summary>
    public class FrmAbout : Form
    {
        public FrmAbout()
        {
            this.Text = "关于";
            this.ClientSize = new Size(280, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.Add(new Label { Text = "星云WCS仓储控制程序", Location = new Point(20, 20), AutoSize = true });
            // The version is the AssemblyVersion of the assembly that contains this form.
            this.Controls.Add(new Label { Text = "版本：" + Assembly.GetExecutingAssembly().GetName().Version, Location = new Point(20, 45), AutoSize = true });
            var btnOk = new Button { Text = "确定", Location = new Point(185, 75), DialogResult = DialogResult.OK };
            this.Controls.Add(btnOk);
            this.AcceptButton = btnOk;
        }
    }
}
