/*
 * Turns on visual styles, chooses GDI text rendering as the default, and runs FrmMain until it
 * closes. An exception that propagates out of Application.Run is shown in a message box, and the
 * program then ends.
 */
using System;
using System.Windows.Forms;

namespace WarehouseControlSystem
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FrmMain());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
