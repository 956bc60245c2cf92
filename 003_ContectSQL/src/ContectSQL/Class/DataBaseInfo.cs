/*
 * The constructor reads ip, database, userid and password from the given section of Setting.ini in
 * the program's startup folder. The values are read once there and never reloaded.
 */
using System.IO;
using System.Windows.Forms;

namespace ContectSQL.Class
{
    /// <summary>
    /// 数据库连接信息：从程序目录下 Setting.ini 的指定节读取 ip、database、userid、password
    /// </summary>
    public class DataBaseInfo
    {
        public string ip;
        public string database;
        public string userid;
        public string password;

        public DataBaseInfo(string section)
        {
            Ini ini = new Ini(Path.Combine(Application.StartupPath, "Setting.ini"));
            ip = ini.ReadValue(section, "ip");
            database = ini.ReadValue(section, "database");
            userid = ini.ReadValue(section, "userid");
            password = ini.ReadValue(section, "password");
        }
    }
}
