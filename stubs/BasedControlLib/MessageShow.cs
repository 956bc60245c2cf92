// Stand-in for BasedControlLib.MessageShow of the maker's control library (absent): shows the sign text
// in a plain message box.
using System.Windows.Forms;

namespace BasedControlLib
{
    public static class MessageShow
    {
        public static void ShowSign(string msg)
        {
            MessageBox.Show(msg, "提示");
        }
    }
}
