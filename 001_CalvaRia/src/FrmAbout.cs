/*
 * Shows a fixed-size about dialog, centred on its parent, with the logo, the assembly title and
 * the assembly version; the OK button closes it with DialogResult.OK.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CalvaRia
{
    /// <summary>
    /// 关于
    /// </summary>
    public class FrmAbout : Form
    {
        public FrmAbout()
        {
            Assembly asm = typeof(FrmAbout).Assembly;
            this.Text = "关于";
            this.ClientSize = new Size(360, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Controls.Add(new PictureBox { Image = Properties.Resources.logo, Location = new Point(15, 15), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom });
            // Without an AssemblyTitleAttribute the ?. yields null and the label stays blank.
            this.Controls.Add(new Label { Text = asm.GetCustomAttribute<AssemblyTitleAttribute>()?.Title, Location = new Point(95, 20), AutoSize = true });
            this.Controls.Add(new Label { Text = "版本：" + asm.GetName().Version, Location = new Point(95, 50), AutoSize = true });
            Button btnOk = new Button { Text = "确定", Location = new Point(265, 110), DialogResult = DialogResult.OK };
            this.Controls.Add(btnOk);
            // AcceptButton lets the Enter key press OK.
            this.AcceptButton = btnOk;
        }
    }
}
