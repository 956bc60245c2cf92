/*
 * Grid editor for SMQTable on FrmTableGrid, ordered and keyed by SmqSerialNo, so a row with a
 * blank serial number is not saved.
 */
using ElroLia.WCSModel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 扫码器配置：编辑 SMQTable（编号、IP、PLC地址、类型、备注、存储过程）
    /// </summary>
    public class FrmSMQ : FrmTableGrid<SMQTable>
    {
        public FrmSMQ() : base("扫码器配置", "dgvSmq", new Size(720, 360), d => d.SmqSerialNo, d => d.SmqSerialNo)
        {
            AddColumn("SmqSerialNo", "编号");
            AddColumn("SmqIp", "IP");
            AddColumn("FeedbackPort", "PLC地址");
            // The combo lists each EFbkType name and stores its int value, so FbkType must hold
            // one of those numbers for the cell to show a name.
            dgv.Columns.Add(new DataGridViewComboBoxColumn
            {
                DataPropertyName = "FbkType",
                HeaderText = "类型",
                DataSource = Enum.GetValues(typeof(EFbkType)).Cast<EFbkType>().Select(d => new { Name = d.ToString(), Value = (int)d }).ToList(),
                DisplayMember = "Name",
                ValueMember = "Value"
            });
            AddColumn("Remark", "备注");
            AddColumn("Proc", "存储过程");
        }
    }
}
