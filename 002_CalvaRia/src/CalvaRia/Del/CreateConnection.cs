/*
 * Builds SqlSugar ConnectionConfig objects for a local SQLite file beside the executable, a work
 * database and a task database. The two server configs read the static connection strings and
 * Oracle flags below, so those must be assigned before the factory methods are called. Each call
 * returns a new config, so changing a static later affects only configs built afterwards. All
 * three configs auto-close connections and take keys from attributes.
 */
using SqlSugar;
using System;
using System.IO;
using static SqlSugar.DbType;
namespace CalvaRia.Del
{
    /// <summary>
    /// 生成数据库连接
    /// </summary>
    public class CreateConnection
    {
        public static string LempSqlStr; //工作数据库 连接
        public static string TaskSqlStr;//任务数据库 连接
        /// <summary>
        /// When true, the task config is built for Oracle; when false, for SqlServer. The work
        /// database uses LempSqlIsOracle the same way.
        /// </summary>
        public static bool TaskSqlIsOracle;//任务数据库 判断 true Oracle false SqlServer

        public static bool LempSqlIsOracle;//工作数据库 判断 true Oracle false SqlServer
        
        /// <summary>
        /// 拣货灯连接
        /// </summary>
        /// <returns></returns>
        public static ConnectionConfig CreateSqliteConfig()
        {
            // The file path is resolved from the application base directory, not the current
            // working directory, so mongle.db is found however the process was started.
            ConnectionConfig config = new ConnectionConfig()
            {
                DbType = Sqlite,
                IsAutoCloseConnection = true,
                ConnectionString = "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mongle.db") + ";Version=3;",
                InitKeyType = InitKeyType.Attribute,

            };
            return config;
        }
        /// <summary>
        /// 工作SqlServer数据库连接
        /// </summary>
        /// <returns></returns>
        public static ConnectionConfig CreateSqlServerConfig()
        {
            // A null or empty string throws here, before any database access is attempted;
            // CreateTaskSqlConfig checks TaskSqlStr the same way.
            if (string.IsNullOrEmpty(LempSqlStr))
            {
                throw new Exception("工作数据库连接不能为空");
            }
            ConnectionConfig config = new ConnectionConfig()
            {
                DbType = LempSqlIsOracle ? Oracle : SqlServer,
                IsAutoCloseConnection = true,
                ConnectionString = LempSqlStr,
                InitKeyType = InitKeyType.Attribute,

            };
            return config;
        }
        /// <summary>
        /// 任务SqlServer数据库连接
        /// </summary>
        /// <returns></returns>
        public static ConnectionConfig CreateTaskSqlConfig()
        {
            if (string.IsNullOrEmpty(TaskSqlStr))
            {
                throw new Exception("任务数据库连接不能为空");
            }
            ConnectionConfig config = new ConnectionConfig()
            {
                DbType = TaskSqlIsOracle ? Oracle : SqlServer,
                IsAutoCloseConnection = true,
                ConnectionString = TaskSqlStr,
                InitKeyType = InitKeyType.Attribute,

            };
            return config;
        }
    }
}
