/*
 * Thin wrapper over the Windows kernel32 private-profile functions for one INI file, whose path is
 * given at construction. Reads pass an empty default, so a missing key and an empty value both
 * come back as an empty string. DeleteKey writes a null value, which the API treats as removing
 * the key.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaRia.Del
{
    public class Ini
    {
        //声明INI文件的写操作函数 WritePrivateProfileString()
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        //声明INI文件的读操作函数 GetPrivateProfileString()
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);
        //声明INI文件名
        private string sPath = null;
        //创建构造函数,为声明的变量赋值,也就是说通过下面的构造函数使得外部程序集在使用的时候只需要关注路径即可
        public Ini(string path)
        {
            sPath = path;
        }
        //写的方式
        public void WriteValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, this.sPath);
        }
        //读取的方式
        public string ReadValue(string section, string key)
        {
            // The buffer holds 255 characters including the terminator, so longer values come back
            // truncated.
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(255);
            GetPrivateProfileString(section, key, "", buffer, 255, this.sPath);
            return buffer.ToString();
        }
        public void DeleteKey(string section, string key)
        {
            WritePrivateProfileString(section, key, null, this.sPath);
        }
    }
}
