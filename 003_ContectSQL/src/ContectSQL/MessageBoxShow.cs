/*
 * Shows modal OK-only message boxes: a warning box titled 警告 and an asterisk-icon notice titled
 * 提示.
 */
using System.Windows.Forms;

namespace ContectSQL
{
    public class MessageBoxShow
    {
        public static void ShowWarn(string txt)
        {
            MessageBox.Show(txt, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        public static void ShowSign(string txt)
        {
            MessageBox.Show(txt, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
