/*
 * Edits this site's LempFenZuTable rows through FrmSiteTable with FenZu, XuHao and Remark columns,
 * ordered by XuHao; rows with a blank FenZu are dropped on save.
 */
using System.Drawing;
using CalvaRia.Model;

namespace CalvaRia
{
    /// <summary>
    /// 区域设置：维护本店（GlobalSetting.bendian）的分组 LempFenZuTable（分组、序号、备注）
    /// </summary>
    public class FrmFenZu : FrmSiteTable<LempFenZuTable>
    {
        public FrmFenZu() : base("区域设置", new Size(600, 400), d => d.XuHao, d => !string.IsNullOrWhiteSpace(d.FenZu))
        {
            AddText("FenZu", "分组");
            AddText("XuHao", "序号");
            AddText("Remark", "备注", 250);
            AddControls();
        }
    }
}
