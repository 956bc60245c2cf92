/*
 * Runs SQL Server commands over one SqlConnection held per instance. Either constructor builds the
 * connection string from a DataBaseInfo looked up by key and opens the connection once. After
 * that, most execute methods open the connection if needed and run a command with a 60-second
 * timeout, and every one closes the connection in finally, so it is closed between calls.
 * Stored-procedure overloads take a params array of SqlParameter, plain-text overloads take a
 * string, and the two array overloads run several commands in one transaction. Most methods
 * rethrow SqlException as a plain Exception that keeps the original as its inner exception.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using ContectSQL.Class;
using ContectSQL;

namespace SqlRun
{
    public class SqlExec
    {
        /// <summary>
        /// Every method shares this connection. SqlConnection does not support concurrent use, so
        /// calls on one instance must not overlap.
        /// </summary>
        SqlConnection connection = new SqlConnection();

        /// <summary>
        /// Opens the connection if it is not open and reports whether it ended up open; any
        /// exception gives false. Unlike the execute methods, it leaves the connection open.
        /// </summary>
        public bool isOpen()
        {
            try
            {
                if (this.connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }
                if (this.connection.State == System.Data.ConnectionState.Open)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A new connection starts Closed, so this block always runs. Opening here makes bad
        /// settings fail at construction; the connection then stays open until the first execute
        /// method closes it.
        /// </summary>
        public SqlExec()
        {
            //打开一次sql连接，为后面使用连接池节省资源
            try
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.ConnectionString = getConnectString();
                    connection.Open();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is wrapped; other exceptions, such as ones thrown while
                // building the connection string, pass out unchanged.
                throw new Exception(ex.Message, ex);
            }

        }

        /// <summary>
        /// 根据 Setting INi文件 获取链接字符串
        /// </summary>
        private string getConnectString()
        {
            // The key "setting" is fixed here, while the other constructor takes the key as an
            // argument. With ip srv and database db, the string starts "Data Source=srv;Initial
            // Catalog=db;". Min Pool Size=1 keeps one pooled connection, so each later Open and
            // Close pair reuses it.
            var cs = new DataBaseInfo("setting");
            return "Data Source=" + cs.ip + ";Initial Catalog=" + cs.database + ";Persist Security Info=True;User ID=" + cs.userid + ";Password=" + cs.password + ";Min Pool Size=1;";
        }

        /// <summary>
        /// 根据 传递进来KEY 读取ini文件
        /// </summary>
        /// <param name="iniKey">Ini 所读取KEY</param>
        public SqlExec(string iniKey)
        {
            //打开一次sql连接，为后面使用连接池节省资源
            try
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.ConnectionString = getConnectString(iniKey);
                    connection.Open();
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds the same string as the parameterless version, from the DataBaseInfo for the given
        /// key.
        /// </summary>
        private string getConnectString(string iniKey) 
        {
            var cs = new DataBaseInfo(iniKey);
            return "Data Source=" + cs.ip + ";Initial Catalog=" + cs.database + ";Persist Security Info=True;User ID=" + cs.userid + ";Password=" + cs.password + ";Min Pool Size=1;";
        }

        /// <summary>
        /// 执行SqL 并返回 指定 第0行 第0 列 结果
        /// </summary>
        public object ExecuteScalar(string SQLstring)
        {
            // Runs the text as a plain command with the default timeout and returns the first
            // column of the first row, or null when no row comes back. A call with only a string
            // binds to this overload, not the stored-procedure one, because C# prefers a match
            // that needs no params expansion; pass an empty SqlParameter array to run a
            // parameterless procedure.
            using (SqlCommand cmd = new SqlCommand(SQLstring, connection))
            {
                try
                {
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    return cmd.ExecuteScalar();
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();
                    // Closing returns the connection to the pool; every execute method ends this
                    // way.
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 执行存储过程 并返回 指定 第0行 第0 列 结果
        /// </summary>
        public object ExecuteScalar(string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    // PrepareCommand opens the connection and adds the parameters.
                    PrepareCommand(cmd, null, CommandType.StoredProcedure, cmdText, commandParameters);
                    object obj = cmd.ExecuteScalar();
                    // Detaching the parameters lets the caller add the same SqlParameter objects
                    // to another command, since one parameter belongs to only one collection at a
                    // time. An exception skips this line.
                    cmd.Parameters.Clear();
                    return obj;
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);                    
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 执行存储过程 并返回 execution 受影响的行数
        /// </summary>
        public int ExecuteNonQuery(string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    cmd.Connection = connection;
                    cmd.CommandText = cmdText;
                    cmd.CommandTimeout = 60;
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (commandParameters != null)
                    {
                        foreach (SqlParameter parm in commandParameters)
                        {
                            cmd.Parameters.Add(parm);
                        }
                    }
                    // Returns the affected-row count the server reports; a procedure with SET
                    // NOCOUNT ON reports -1.
                    int val = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    return val;
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }

                }
            }
        }

        /// <summary>
        /// 执行SQLServer语句 并返回 execution 受影响的行数
        /// </summary>
        public int ExecuteNonQuery(string cmdText)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    cmd.Connection = connection;
                    cmd.CommandText = cmdText;
                    cmd.CommandTimeout = 60;
                    cmd.CommandType = CommandType.Text;
                    int val = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    return val;
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 执行多句SQL语句 带参数(执行插入替换删除) 判定所有SQl是否执行成功 增加事务控制
        /// </summary>
        public bool ExecuteNonQuery(string[] cmdText, List<SqlParameter[]> param)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                bool result = true;
                try
                {
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    SqlTransaction tx = connection.BeginTransaction();
                    cmd.Connection = connection;
                    cmd.Transaction = tx;
                    cmd.CommandType = CommandType.StoredProcedure;

                    try
                    {
                        // A length mismatch throws a plain Exception, which neither catch handles.
                        // It leaves before Commit, and closing the connection in finally discards
                        // the open transaction.
                        if (cmdText.Length != param.Count)
                        {
                            throw new Exception("命令条数与参数条目不匹配");
                        }
                        // An empty array runs nothing, commits an empty transaction and returns
                        // true.
                        for (int n = 0; n < cmdText.Length; n++)
                        {
                            // The one command object is reused for every step, so the parameter
                            // collection is cleared before each step's own parameters are added.
                            cmd.CommandText = cmdText[n];
                            cmd.CommandTimeout = 60;
                            // A null entry means no parameters.
                            cmd.Parameters.Clear();
                            if (param[n] != null)
                            {
                                for (int j = 0; j < param[n].Length; j++)
                                {
                                    cmd.Parameters.Add(param[n][j]);
                                }
                            }
                            int val = cmd.ExecuteNonQuery();
                            // A step affecting zero rows, or reporting -1 under SET NOCOUNT ON,
                            // marks the batch failed, but the remaining steps still run. With
                            // three steps affecting 1, 0 and 2 rows, result is false, nothing is
                            // committed, and the method returns false.
                            if (val <= 0)
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            tx.Commit();
                        }
                    }
                    catch (SqlException ex)
                    {
                        // A database error undoes every step, and the wrapped exception passes
                        // through the outer catch, which handles only SqlException.
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                    if (!result)
                    {
                        // This is reached only when no exception occurred and some step reported
                        // no rows; all steps are rolled back.
                        tx.Rollback();
                    }
                }
                catch (SqlException ex)
                {
                    // Handles failures of Open or BeginTransaction that happen before the inner
                    // block.
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 执行多句SQl语句 字符串数组 判定所有SQl是否执行成功 增加事务控制
        /// </summary>
        public bool ExecuteNonQuery(string[] cmdText)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                bool result = true;
                try
                {
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    SqlTransaction tx = connection.BeginTransaction();
                    cmd.Connection = connection;
                    cmd.Transaction = tx;
                    cmd.CommandType = CommandType.Text;

                    try
                    {
                        for (int n = 0; n < cmdText.Length; n++)
                        {
                            cmd.CommandText = cmdText[n];
                            cmd.CommandTimeout = 60;
                            // The same rule as the parameterized overload applies: a count of zero
                            // or less fails the batch, and a rollback follows once all statements
                            // have run.
                            int val = cmd.ExecuteNonQuery();
                            if (val <= 0)
                            {
                                result = false;
                            }
                        }
                        if (result)
                        {
                            tx.Commit();
                        }
                    }
                    catch (SqlException ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                    if (!result)
                    {
                        tx.Rollback();
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();
                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 执行存储过程 并返回 execution 存储过程结果集 并返回Datatable
        /// </summary>
        public DataTable RunSqlReturnDataTable(string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter())
                    {//通过SqlDataAdapter返回数据集
                        PrepareCommand(cmd, null, CommandType.StoredProcedure, cmdText, commandParameters);
                        da.SelectCommand = cmd;
                        DataTable dt = new DataTable();
                        // Fill finds the connection already open from PrepareCommand, so it leaves
                        // it open, and finally closes it. A DataTable keeps only the first result
                        // set.
                        da.Fill(dt);
                        cmd.Parameters.Clear();
                        return dt;
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 执行SQLServer语句 并更新dataTable  并返回受影响的行数
        /// </summary>
        public int UpdateDBByTable(string strcmd, DataTable dt)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    int result = 0;
                    // The adapter runs strcmd as its select command, and the builder derives
                    // INSERT, UPDATE and DELETE from it; updates and deletes need the select to
                    // return a primary key or unique column. If the connection is closed, the
                    // adapter opens it for the update and closes it again.
                    SqlDataAdapter da = new SqlDataAdapter(strcmd, connection);
                    SqlCommandBuilder sqlcb = new SqlCommandBuilder(da);

                    // Each added, changed or deleted row is sent once: with 2 changed rows and 1
                    // added row, the result is 3. Unchanged rows send nothing.
                    result += da.Update(dt);
                    // Marks all rows Unchanged, so a second call with the same table sends
                    // nothing.
                    dt.AcceptChanges();

                    return result;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Every caller here passes null for trans, so no command built here joins a transaction.
        /// The connection is opened before the command is bound to it.
        /// </summary>
        private void PrepareCommand(SqlCommand cmd, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {

            if (connection.State != System.Data.ConnectionState.Open)
            {
                connection.Open();
            }
            cmd.Connection = connection;
            cmd.CommandText = cmdText;
            cmd.CommandTimeout = 60;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = cmdType;

            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }

        /// <summary>
        /// 执行SQLServer语句 并返回 execution 结果集 并返回Datatable
        /// </summary>
        public DataTable RunSqlReturnDataTable(string cmdText)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter())
                    {//通过SqlDataAdapter返回数据集
                        // This is a plain-text query with no parameters; a call with a single
                        // string binds here rather than to the procedure overload, as with
                        // ExecuteScalar.
                        PrepareCommand(cmd, null, CommandType.Text, cmdText, null);
                        da.SelectCommand = cmd;
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        return dt;
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }

                }
            }
        }

        /// <summary>
        /// 执行SQLServer语句 并返回 execution 结果集 并返回DataSet
        /// </summary>
        public DataSet RunSqlReturnDataSet(string cmdText)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter())
                    {//通过SqlDataAdapter返回数据集
                        PrepareCommand(cmd, null, CommandType.Text, cmdText, null);
                        da.SelectCommand = cmd;
                        DataSet ds = new DataSet();
                        // A DataSet gets one table per result set, named Table, Table1 and so on,
                        // so a batch returning several selects keeps all of them.
                        da.Fill(ds);
                        return ds;
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }

                }
            }
        }

        /// <summary>
        /// 执行存储过程 并返回 execution 存储过程结果集 并返回DataSet
        /// </summary>
        public DataSet RunSqlReturnDataSet(string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter())
                    {//通过SqlDataAdapter返回数据集
                        PrepareCommand(cmd, null, CommandType.StoredProcedure, cmdText, commandParameters);
                        da.SelectCommand = cmd;
                        DataSet ds = new DataSet();
                        da.Fill(ds);
                        // Cleared as in the other procedure overloads, so the parameters can be
                        // reused.
                        cmd.Parameters.Clear();
                        return ds;
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message, ex);                    
                }
                finally
                {
                    cmd.Dispose();

                    if (connection.State == System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }
    }
}
