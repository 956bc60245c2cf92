/*
 * A dialog that edits one database connection. The caller sets the Link* properties, and Load
 * copies them into the controls. The confirm button copies the fields back, trimmed except for the
 * password, and closes with DialogResult.OK. The caller should read the properties only after an
 * OK result; closing any other way leaves them as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataBaseConnectionString
{
    /// <summary>
    /// 数据库连接设置：类型（SqlServer / Oracle）、地址、端口、用户、密码、数据库
    /// </summary>
    public class FrmConnectionString : Form
    {
        private readonly ComboBox cmbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
        private readonly TextBox txtIp = new TextBox { Width = 180 };
        private readonly TextBox txtPort = new TextBox { Width = 180 };
        private readonly TextBox txtUser = new TextBox { Width = 180 };
        private readonly TextBox txtPassword = new TextBox { Width = 180, UseSystemPasswordChar = true };
        private readonly TextBox txtDataBase = new TextBox { Width = 180 };
        private readonly Button btnSure = new Button { Text = "确认" };

        public FrmConnectionString()
        {
            this.ClientSize = new Size(300, 250);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            cmbType.Items.AddRange(new object[] { "SqlServer", "Oracle" });
            // Each pair is a label and its input, stacked 33 pixels apart. For example, the port
            // row (index 2) puts its label at y=84 and its box at y=81.
            var rows = new (string, Control)[] { ("数据库类型：", cmbType), ("服务器地址：", txtIp), ("端口：", txtPort),
                ("用户名：", txtUser), ("密码：", txtPassword), ("数据库：", txtDataBase) };
            for (int i = 0; i < rows.Length; i++)
            {
                this.Controls.Add(new Label { Text = rows[i].Item1, Location = new Point(15, 18 + i * 33), AutoSize = true });
                rows[i].Item2.Location = new Point(100, 15 + i * 33);
                this.Controls.Add(rows[i].Item2);
            }
            btnSure.Location = new Point(205, 215);
            this.Controls.Add(btnSure);
            // The AcceptButton setting lets Enter confirm from any field.
            this.AcceptButton = btnSure;
            this.Load += FrmConnectionString_Load;
            btnSure.Click += btnSure_Click;
        }

        public string LinkType { get; set; }
        public string LinkIp { get; set; }
        public string LinkPort { get; set; }
        public string LinkUser { get; set; }
        public string LinkPassword { get; set; }
        public string LinkDataBase { get; set; }

        private void FrmConnectionString_Load(object sender, EventArgs e)
        {
            // Any value other than "Oracle", null included, selects SqlServer, so the combo always
            // has a selected item when confirm runs.
            cmbType.SelectedItem = LinkType == "Oracle" ? "Oracle" : "SqlServer";
            txtIp.Text = LinkIp;
            txtPort.Text = LinkPort;
            txtUser.Text = LinkUser;
            txtPassword.Text = LinkPassword;
            txtDataBase.Text = LinkDataBase;
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            LinkType = cmbType.SelectedItem.ToString();
            LinkIp = txtIp.Text.Trim();
            LinkPort = txtPort.Text.Trim();
            LinkUser = txtUser.Text.Trim();
            // The password is not trimmed, so any leading or trailing spaces are kept.
            LinkPassword = txtPassword.Text;
            LinkDataBase = txtDataBase.Text.Trim();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
