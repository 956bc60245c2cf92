using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmAbout : Form
    {
    }
}
