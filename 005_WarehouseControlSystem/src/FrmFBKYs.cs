namespace WarehouseControlSystem
{
    /// <summary>
    /// 反馈口映射（WPF 端菜单）：与“扫码器与分拨口映射”同为编辑 FenBoKouTable
    /// </summary>
    public class FrmFBKYs : FrmTsjSetting
    {
        public FrmFBKYs()
        {
            this.Text = "反馈口映射";
        }
    }
}
