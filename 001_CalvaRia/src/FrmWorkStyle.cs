/*
 * A work-mode dialog that edits integer-coded options, one flag and a polling interval, which the
 * caller sets as properties before showing it. Load turns each code into a checked radio button or
 * checkbox. Confirming turns the controls back into codes and closes with DialogResult.OK. Two
 * change handlers keep the order-display marking mode and the tap-order-display restart shortcut
 * from both being selected.
 */
using System;
using System.Windows.Forms;

namespace CalvaRia
{
    public partial class FrmWorkStyle : Form
    {
        public FrmWorkStyle()
        {
            InitializeComponent();
        }
        public int LanZiType { get; set; }
        public int TaskType { get; set; }
        public Boolean ShowPiHao { get; set; }
        public int TaskInterval { get; set; }
        public int FhtShowBs { get; set; }
        public int RFIDLockTask { get; set; }
        public int LastFm { get; set; }
        public int Jyzcj { get; set; }

        public int RwcsKjfs { get; set; }

        /// <summary>
        /// Each code is left at its previous value when none of its radio buttons is checked, for
        /// example when Load got a code outside the known range.
        /// </summary>
        private void btnSure_Click(object sender, EventArgs e)
        {
            if (rbAuto.Checked)
            {
                TaskType = 0;
            }
            if (rbPre.Checked)
            {
                TaskType = 1;
            }
            if (rbLast.Checked)
            {
                TaskType = 2;
            }
            if (rbLzOver.Checked)
            {
                LanZiType = 0;
            }
            if (rbLzActive.Checked)
            {
                LanZiType = 1;
            }
            if(rbOrderShow.Checked)
            {
                FhtShowBs = 0;
            }
            if (rbAllShow.Checked)
            {
                FhtShowBs = 1;
            }
            if (rbLastShow.Checked)
            {
                FhtShowBs = 2;
            }
            if (rbBj.Checked)
            {
                FhtShowBs = 3;
            }

            RFIDLockTask = chkRFID.Checked ? 1 : 0;
            LastFm = chkLastFm.Checked ? 1 : 0;
            // If both boxes are checked, the first test wins and the code is 1. Only 0, 1 or 2 can
            // come out.
            RwcsKjfs = chkPaiddxsq.Checked ? 1 : chkKpRybq.Checked ? 2 : 0;
            ShowPiHao = chkPh.Checked;
            TaskInterval = (int)nudInterval.Value;
            Jyzcj = chkJyzcj.Checked ? 1 : 0;
            // The properties have already been overwritten by this point, so a rejected confirm
            // leaves them changed while the dialog stays open.
            if(RFIDLockTask == 1)
            {
                if(TaskType != 0)
                {
                    MessageBox.Show("RFID锁定任务必须在自动亮灯模式下进行");
                    return;
                }
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The property values must be set before the form loads. Setting Checked here can raise
        /// the CheckedChanged handlers: with FhtShowBs 0 and RwcsKjfs 1, chkPaiddxsq_CheckedChanged
        /// fires, shows its warning and switches the marking mode to code 1.
        /// </summary>
        private void FrmWorkStyle_Load(object sender, EventArgs e)
        {
            rbAuto.Checked = TaskType == 0;
            rbPre.Checked = TaskType == 1;
            rbLast.Checked = TaskType == 2;

            rbOrderShow.Checked = FhtShowBs == 0;
            rbAllShow.Checked = FhtShowBs == 1;
            rbLastShow.Checked = FhtShowBs == 2;
            rbBj.Checked = FhtShowBs == 3;

            chkRFID.Checked = RFIDLockTask == 1;
            chkLastFm.Checked = LastFm == 1;

            chkPh.Checked = ShowPiHao;
            chkPaiddxsq.Checked = RwcsKjfs == 1;
            chkKpRybq.Checked = RwcsKjfs == 2;
            chkJyzcj.Checked = Jyzcj == 1;
            // The box allows 1 to the default maximum of 100. An interval outside that range is
            // reported, and the box keeps its designer value of 1.
            if(TaskInterval < 1 || TaskInterval > 100)
            {
                MessageBox.Show("读取任务间隔赋值有异常");
            }
            else
            {
                nudInterval.Value = TaskInterval;
            }

            rbLzActive.Checked = LanZiType == 1;
            rbLzOver.Checked = LanZiType == 0;
        }

        /// <summary>
        /// This handler and chkPaiddxsq_CheckedChanged cancel whichever choice was made second, so
        /// that both are never selected at once.
        /// </summary>
        private void rbOrderShow_CheckedChanged(object sender, EventArgs e)
        {
            if(rbOrderShow.Checked && chkPaiddxsq.Checked)
            {
                MessageBox.Show("当以订单显示器作为显示复核台的方式时，不能选择拍灭订单显示器作为任务重送的快捷方式");
                chkPaiddxsq.Checked = false;
            }
        }

        private void chkPaiddxsq_CheckedChanged(object sender, EventArgs e)
        {
            if (rbOrderShow.Checked && chkPaiddxsq.Checked)
            {
                MessageBox.Show("当拍灭订单显示器作为任务重送的快捷方式时，不能选择以订单显示器作为显示复核台的方式");
                rbOrderShow.Checked = false;
                rbAllShow.Checked = true;
            }
        }
    }
}
