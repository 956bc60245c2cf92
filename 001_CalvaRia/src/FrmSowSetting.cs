/*
 * A settings dialog that edits two port numbers and a long-raster flag: the caller sets
 * ServerPort, ClientPort and LongRaster before showing it, Load copies them into the controls, and
 * confirming copies the edited values back and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace CalvaRia
{
    public partial class FrmSowSetting : Form
    {
        public FrmSowSetting()
        {
            InitializeComponent();
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            this.ClientPort = (int)this.txtClientPort.Value;
            this.ServerPort = (int)this.txtServerPort.Value;
            this.LongRaster = chkLongRaster.Checked;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public int ServerPort { get; set; }
        public int ClientPort { get; set; }

        private void FrmSowSetting_Load(object sender, EventArgs e)
        {
            // Both port boxes accept 0 to 10000, so a port property outside that range makes this
            // assignment throw when the form loads.
            this.txtClientPort.Value = this.ClientPort;
            this.txtServerPort.Value = this.ServerPort;
            chkLongRaster.Checked = this.LongRaster;
        }

        public bool LongRaster { get; set; }
    }
}
