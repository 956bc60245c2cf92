using System.Windows.Forms;

namespace WarehouseControlSystem
{
    public class FrmWorkStyle : Form
    {
        public int FangHuoKQt { get; set; }
        public int AutoRun { get; set; }
    }
}
