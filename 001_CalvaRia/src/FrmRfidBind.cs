/*
 * Edits this site's RfidBindHumanTable through FrmSiteTable: staff code, name, RFID card UID,
 * group and index, ordered by Index; on save a row is kept when it has a staff code or a UID.
 */
using System.Drawing;
using CalvaRia.Model;

namespace CalvaRia
{
    /// <summary>
    /// 职员维护：本店（GlobalSetting.bendian）的拣货员与其RFID卡号 RfidBindHumanTable
    /// </summary>
    public class FrmRfidBind : FrmSiteTable<RfidBindHumanTable>
    {
        public FrmRfidBind() : base("职员维护", new Size(700, 400), d => d.Index, d => !string.IsNullOrWhiteSpace(d.DzyCode) || !string.IsNullOrWhiteSpace(d.UID))
        {
            AddText("DzyCode", "职员编号");
            AddText("DzyName", "职员姓名");
            AddText("UID", "RFID卡号", 150);
            AddText("FenZu", "分组");
            AddText("Index", "序号");
            AddControls();
        }
    }
}
