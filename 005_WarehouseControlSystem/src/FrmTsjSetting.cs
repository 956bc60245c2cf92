using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmTsjSetting : Form
    {
    }
}
