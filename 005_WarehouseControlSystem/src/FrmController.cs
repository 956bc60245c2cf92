using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmController : Form
    {
    }
}
