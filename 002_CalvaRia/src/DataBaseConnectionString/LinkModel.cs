/*
 * Holds one database connection's fields and builds a connection string from them by plain
 * concatenation. Oracle gets a descriptor with HOST, PORT and SERVICE_NAME; any other type gets a
 * SQL Server string.
 */
namespace DataBaseConnectionString
{
    /// <summary>
    /// 数据库连接信息（保存在 TaskLink 文件中，JSON 格式）
    /// </summary>
    public class LinkModel
    {
        /// <summary>
        /// SqlServer 或 Oracle
        /// </summary>
        public string LinkType { get; set; }
        public string LinkIp { get; set; }
        public string LinkPort { get; set; }
        public string LinkUser { get; set; }
        public string LinkPassword { get; set; }
        public string LinkDataBase { get; set; }

        /// <summary>
        /// 生成连接字符串
        /// </summary>
        public static string GetLinkStr(LinkModel link)
        {
            // Only the exact text "Oracle" picks this branch; null or "oracle" fall through to the
            // SQL Server form.
            if (link.LinkType == "Oracle")
            {
                return "Data Source=(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST=" + link.LinkIp + ")(PORT=" + link.LinkPort
                    + ")))(CONNECT_DATA=(SERVICE_NAME=" + link.LinkDataBase + ")));User Id=" + link.LinkUser + ";Password=" + link.LinkPassword + ";";
            }
            return "Data Source=" + link.LinkIp + "," + link.LinkPort + ";Initial Catalog=" + link.LinkDataBase
                + ";User ID=" + link.LinkUser + ";Password=" + link.LinkPassword + ";";
        }
    }
}
