/*
 * Loads the embedded logo.png from the assembly's manifest resources on first access and caches it
 * in logoImage, so every later call returns the same Bitmap.
 */
using System.Drawing;

namespace CalvaRia.Properties
{
    /// <summary>
    /// 程序资源：logo 为主窗体背景图（Resources/logo.png，空白占位图，可替换）
    /// </summary>
    internal class Resources
    {
        private static Bitmap logoImage;

        internal static Bitmap logo
        {
            get
            {
                if (logoImage == null)
                {
                    logoImage = new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CalvaRia.Resources.logo.png"));
                }
                return logoImage;
            }
        }
    }
}
