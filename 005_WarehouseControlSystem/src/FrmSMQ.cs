using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmSMQ : Form
    {
    }
}
