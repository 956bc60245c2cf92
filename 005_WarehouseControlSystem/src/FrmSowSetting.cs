using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmSowSetting : Form
    {
        public int ServerPort { get; set; }
    }
}
