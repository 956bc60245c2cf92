/*
 * Grid editor for YjJkTable, ordered and keyed by Id, so a row with a blank Id is dropped on save.
 */
using ElroLia.WCSModel;
using System.Drawing;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 预警监控设置：编辑 YjJkTable（报警寄存器的PLC地址和说明），任务启动时由 WPFWCSTaskHelper 读入轮询
    /// </summary>
    public class FrmYjJk : FrmTableGrid<YjJkTable>
    {
        public FrmYjJk() : base("预警监控设置", "dgvYjJk", new Size(460, 320), d => d.Id, d => d.Id)
        {
            AddColumn("Id", "编号");
            AddColumn("Plc", "PLC地址");
            AddColumn("Remark", "说明");
        }
    }
}
