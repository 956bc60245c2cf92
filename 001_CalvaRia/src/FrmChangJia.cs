/*
 * Runs a vendor-choice dialog: the caller sets cj, Load checks the matching radio button, and
 * confirming writes the chosen vendor back to cj and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using CalvaRia.Bel;

namespace CalvaRia
{
    /// <summary>
    /// 标签厂家选择框
    /// </summary>
    public partial class FrmChangJia : Form
    {
        /// <summary>
        /// Set before the form loads to preselect a button; holds the selection once the confirm
        /// button is clicked.
        /// </summary>
        internal EBqCj cj { get; set; }

        public FrmChangJia()
        {
            InitializeComponent();
        }

        private void FrmChangJia_Load(object sender, EventArgs e)
        {
            // If cj matches none of these five values, no button starts checked.
            rbSs.Checked = cj == EBqCj.ShangShang;
            rbHs.Checked = cj == EBqCj.FenveDex; 
            rbHangFang.Checked = cj == EBqCj.HzHaoFang;
            rbCALRILIN.Checked = cj == EBqCj.CALRILIN;
            rbRyb.Checked = cj == EBqCj.SzRyb;
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            // Buttons are tested in this order; with none checked, the result falls back to
            // ShangShang.
            cj = rbSs.Checked ? EBqCj.ShangShang :
                rbHs.Checked ? EBqCj.FenveDex :
                rbHangFang.Checked ? EBqCj.HzHaoFang :
                rbRyb.Checked ? EBqCj.SzRyb : 
                rbCALRILIN.Checked ? EBqCj.CALRILIN :
                EBqCj.ShangShang;

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
