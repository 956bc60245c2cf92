/*
 * Reads and writes string values in one INI file through the Win32 profile functions in kernel32.
 * The file path is fixed by the constructor and passed on every call, with sections and keys
 * addressed by name.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ContectSQL.Class
{
    public class Ini
    {
        /// <summary>
        /// This path is handed unchanged to both API calls and is set only by the constructor.
        /// </summary>
        private string sPath;

        #region API函数声明

        [DllImport("kernel32")]//返回0表示失败，非0为成功
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]//返回取得字符串缓冲区的长度
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,int size, string filePath);

        #endregion

        #region 读Ini文件

        /// <summary>
        /// 读取ini文件
        /// </summary>
        /// <param name="section">项目名称</param>
        /// <param name="key">键</param>
        public string ReadValue(string section, string key)
        {
            //每次从ini中读取多少字节
            StringBuilder buffer = new StringBuilder(255);

            // The buffer holds 255 characters including the terminator, so longer values come back
            // cut short; a missing key or file yields the empty default.
            GetPrivateProfileString(section, key, "", buffer, 255, sPath);
            return buffer.ToString();

        }

        #endregion

        #region 写Ini文件

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="section">项目名称</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void WriteValue(string section, string key, string value)
        {
            //section=配置节，key=键名，value=值，path=路径
            WritePrivateProfileString(section, key, value, sPath);
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="path">Ini文件所在路径</param>
        public Ini(string path)
        {
            //所选择的Ini文件
            sPath = path;
        }

        #endregion
    }

    
}
