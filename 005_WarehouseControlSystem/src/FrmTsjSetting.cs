/*
 * Grid editor for FenBoKouTable, shown in XuHao order but keyed by Fht, so a row without a scanner
 * PLC address is dropped on save.
 */
using ElroLia.WCSModel;
using System.Drawing;

namespace WarehouseControlSystem
{
    /// <summary>
    /// 扫码器与分拨口映射：编辑 FenBoKouTable（Fht 为扫码器的PLC地址，Fbk 为它对应的分拨口），
    /// 任务启动时读入 WCSTaskHelper.FBKYs
    /// </summary>
    public class FrmTsjSetting : FrmTableGrid<FenBoKouTable>
    {
        public FrmTsjSetting() : base("扫码器与分拨口映射", "dgvFbk", new Size(520, 320), d => d.XuHao, d => d.Fht)
        {
            AddColumn("Fht", "扫码器PLC地址");
            AddColumn("Fbk", "分拨口");
            AddColumn("XuHao", "序号");
            AddColumn("Remark", "备注");
        }
    }
}
