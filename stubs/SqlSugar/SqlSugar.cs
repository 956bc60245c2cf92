// Stand-in for the SqlSugar ORM, which no package registry here serves.
// Only the members the program calls. SqlServer and Oracle configurations are both handed to
// MariaDB (neither server runs here): host, port, database, user and password are read out of the
// connection string that LinkModel.GetLinkStr builds. Queries read a table's rows and filter,
// order, join and project them with the compiled expressions; writes go by primary key.
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SqlSugar
{
    public enum DbType { MySql, SqlServer, Sqlite, Oracle }
    public enum InitKeyType { SystemTable, Attribute }
    public enum OrderByType { Asc, Desc }
    public enum JoinType { Inner, Left, Right }

    public class ConnectionConfig
    {
        public DbType DbType { get; set; }
        /// <summary>
        /// This stub never reads IsAutoCloseConnection or InitKeyType. Outside a transaction, each
        /// command opens and closes its own connection. Keys come only from SugarColumn
        /// IsPrimaryKey, whereas SqlSugar with InitKeyType.SystemTable reads primary keys from the
        /// database.
        /// </summary>
        public bool IsAutoCloseConnection { get; set; }
        public string ConnectionString { get; set; }
        public InitKeyType InitKeyType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsIgnore { get; set; }
        public bool IsNullable { get; set; }
        public int Length { get; set; }
        public string ColumnName { get; set; }
    }

    public class SugarParameter
    {
        public SugarParameter(string name, object value, bool isOutput = false)
        {
            ParameterName = name;
            Value = value;
            Direction = isOutput ? ParameterDirection.Output : ParameterDirection.Input;
        }
        public string ParameterName { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; }
    }

    public class DbResult<T>
    {
        public bool IsSuccess { get; set; }
        public Exception ErrorException { get; set; }
        public string ErrorMessage { get; set; }
        public T Data { get; set; }
    }

    /// <summary>How one class maps to its table: table = class name, columns = its public properties.</summary>
    internal class EntityInfo
    {
        public string Table;
        public List<(PropertyInfo Prop, string Column, bool Key)> Columns = new List<(PropertyInfo, string, bool)>();

        private static readonly Dictionary<Type, EntityInfo> cache = new Dictionary<Type, EntityInfo>();

        public static EntityInfo Of(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out var info)) return info;
                info = new EntityInfo { Table = t.Name };
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                    var a = p.GetCustomAttribute<SugarColumn>();
                    if (a != null && a.IsIgnore) continue;
                    info.Columns.Add((p, string.IsNullOrEmpty(a?.ColumnName) ? p.Name : a.ColumnName, a != null && a.IsPrimaryKey));
                }
                cache[t] = info;
                return info;
            }
        }

        public IEnumerable<(PropertyInfo Prop, string Column, bool Key)> Keys => Columns.Where(c => c.Key);
    }

    public class SqlSugarClient : IDisposable
    {
        public ConnectionConfig CurrentConnectionConfig { get; }
        public AdoProvider Ado { get; }

        public SqlSugarClient(ConnectionConfig config)
        {
            CurrentConnectionConfig = config;
            Ado = new AdoProvider(this);
        }

        public SugarQueryable<T> Queryable<T>() where T : class, new()
        {
            return new SugarQueryable<T>(() => Ado.ReadTable<T>());
        }

        public SugarQueryable<T1, T2> Queryable<T1, T2>(Expression<Func<T1, T2, object[]>> joinExpression)
            where T1 : class, new() where T2 : class, new()
        {
            return new SugarQueryable<T1, T2>(this, joinExpression);
        }

        public Insertable<T> Insertable<T>(T entity) where T : class, new() => new Insertable<T>(this, new List<T> { entity });
        public Insertable<T> Insertable<T>(List<T> entities) where T : class, new() => new Insertable<T>(this, entities);
        public Updateable<T> Updateable<T>(T entity) where T : class, new() => new Updateable<T>(this, new List<T> { entity });
        public Updateable<T> Updateable<T>(List<T> entities) where T : class, new() => new Updateable<T>(this, entities);
        public Updateable<T> Updateable<T>() where T : class, new() => new Updateable<T>(this, null);
        public Deleteable<T> Deleteable<T>(T entity) where T : class, new() => new Deleteable<T>(this, new List<T> { entity });
        public Deleteable<T> Deleteable<T>(List<T> entities) where T : class, new() => new Deleteable<T>(this, entities);

        public void Dispose() => Ado.Close();
    }

    public class AdoProvider
    {
        private readonly SqlSugarClient client;
        private MySqlConnection tranConnection;
        private MySqlTransaction transaction;
        private bool storedProcedure;

        internal AdoProvider(SqlSugarClient client) { this.client = client; }

        /// <summary>Reads host, port, database, user and password out of a SQL Server or Oracle connection string.</summary>
        internal static string ToMariaDb(string cs)
        {
            string Get(string pattern) { var m = Regex.Match(cs ?? "", pattern, RegexOptions.IgnoreCase); return m.Success ? m.Groups[1].Value.Trim() : null; }
            string host, port, db;
            if (Regex.IsMatch(cs ?? "", @"\(HOST\s*=", RegexOptions.IgnoreCase))
            {
                host = Get(@"\(HOST\s*=\s*([^)]+)\)");
                port = Get(@"\(PORT\s*=\s*([^)]+)\)");
                db = Get(@"\((?:SERVICE_NAME|SID)\s*=\s*([^)]+)\)");
            }
            else
            {
                var source = Get(@"(?:Data Source|Server)\s*=\s*([^;]+)") ?? "127.0.0.1";
                var parts = source.Split(',');
                host = parts[0];
                port = parts.Length > 1 ? parts[1] : null;
                db = Get(@"(?:Initial Catalog|Database)\s*=\s*([^;]+)");
            }
            var b = new MySqlConnectionStringBuilder
            {
                Server = host,
                Port = uint.TryParse(port, out var p) ? p : 3306,
                Database = db ?? "",
                UserID = Get(@"User\s*Id\s*=\s*([^;]*)") ?? "",
                Password = Get(@"Password\s*=\s*([^;]*)") ?? "",
                AllowUserVariables = true,
                ConnectionTimeout = 5,
            };
            return b.ConnectionString;
        }

        private T Run<T>(Func<MySqlConnection, MySqlTransaction, T> work)
        {
            if (tranConnection != null) return work(tranConnection, transaction);
            using (var conn = new MySqlConnection(ToMariaDb(client.CurrentConnectionConfig.ConnectionString)))
            {
                conn.Open();
                return work(conn, null);
            }
        }

        internal int Execute(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            return Run((conn, tran) =>
            {
                using (var cmd = new MySqlCommand(sql, conn, tran))
                {
                    foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    return cmd.ExecuteNonQuery();
                }
            });
        }

        internal List<T> ReadTable<T>() where T : class, new()
        {
            var info = EntityInfo.Of(typeof(T));
            return Run((conn, tran) =>
            {
                var list = new List<T>();
                using (var cmd = new MySqlCommand("SELECT * FROM `" + info.Table + "`", conn, tran))
                using (var reader = cmd.ExecuteReader())
                {
                    var ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++) ordinals[reader.GetName(i)] = i;
                    while (reader.Read())
                    {
                        var item = new T();
                        foreach (var c in info.Columns)
                        {
                            if (!ordinals.TryGetValue(c.Column, out var i)) continue;
                            c.Prop.SetValue(item, ConvertTo(reader.IsDBNull(i) ? null : reader.GetValue(i), c.Prop.PropertyType));
                        }
                        list.Add(item);
                    }
                }
                return list;
            });
        }

        internal static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, Convert.ToInt32(value));
            if (target == typeof(Guid)) return Guid.Parse(value.ToString());
            if (target == typeof(string) && value is DateTime dt) return dt.ToString("yyyy-MM-dd HH:mm:ss");
            return Convert.ChangeType(value, target);
        }

        internal static object ToDb(object value) => value != null && value.GetType().IsEnum ? Convert.ToInt32(value) : value;

        public AdoProvider UseStoredProcedure()
        {
            storedProcedure = true;
            return this;
        }

        private object Command(string sql, SugarParameter[] parameters, Func<MySqlCommand, object> run)
        {
            bool proc = storedProcedure;
            storedProcedure = false;
            return Run((conn, tran) =>
            {
                using (var cmd = new MySqlCommand(sql, conn, tran))
                {
                    cmd.CommandType = proc ? CommandType.StoredProcedure : CommandType.Text;
                    var pairs = new List<(SugarParameter, MySqlParameter)>();
                    foreach (var p in parameters ?? new SugarParameter[0])
                    {
                        var mp = new MySqlParameter(p.ParameterName, ToDb(p.Value) ?? DBNull.Value) { Direction = p.Direction };
                        if (p.Direction != ParameterDirection.Input) mp.MySqlDbType = MySqlDbType.VarChar;
                        cmd.Parameters.Add(mp);
                        pairs.Add((p, mp));
                    }
                    if (proc) AddOmittedParameters(cmd);
                    var result = run(cmd);
                    foreach (var (p, mp) in pairs)
                        if (p.Direction != ParameterDirection.Input) p.Value = mp.Value == DBNull.Value ? null : mp.Value;
                    return result;
                }
            });
        }

        /// <summary>
        /// SQL Server procedure parameters may have defaults and callers leave them out; MariaDB's have none, so every
        /// declared parameter the caller did not pass is bound as NULL (MySqlConnector ignores passed ones not declared).
        /// </summary>
        private static void AddOmittedParameters(MySqlCommand cmd)
        {
            var declared = new List<(string Name, string Mode)>();
            using (var q = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND PARAMETER_NAME IS NOT NULL", cmd.Connection, cmd.Transaction))
            {
                q.Parameters.AddWithValue("@name", cmd.CommandText);
                using (var r = q.ExecuteReader())
                    while (r.Read()) declared.Add((r.GetString(0), r.GetString(1)));
            }
            foreach (var (name, mode) in declared)
                if (!cmd.Parameters.Contains("@" + name) && !cmd.Parameters.Contains(name))
                    cmd.Parameters.Add(new MySqlParameter("@" + name, DBNull.Value) { Direction = mode == "IN" ? ParameterDirection.Input : ParameterDirection.InputOutput, MySqlDbType = MySqlDbType.VarChar });
        }

        public int ExecuteCommand(string sql, params SugarParameter[] parameters)
            => (int)Command(sql, parameters, cmd => cmd.ExecuteNonQuery());

        public string GetString(string sql, params SugarParameter[] parameters)
            => Command(sql, parameters, cmd => cmd.ExecuteScalar()) is object o && o != DBNull.Value ? o.ToString() : "";

        public int GetInt(string sql, params SugarParameter[] parameters)
            => Command(sql, parameters, cmd => cmd.ExecuteScalar()) is object o && o != DBNull.Value ? Convert.ToInt32(o) : 0;

        public void BeginTran()
        {
            tranConnection = new MySqlConnection(ToMariaDb(client.CurrentConnectionConfig.ConnectionString));
            tranConnection.Open();
            transaction = tranConnection.BeginTransaction();
        }

        public void CommitTran()
        {
            transaction?.Commit();
            Close();
        }

        public void RollbackTran()
        {
            try { transaction?.Rollback(); } finally { Close(); }
        }

        public DbResult<bool> UseTran(Action action)
        {
            var result = new DbResult<bool>();
            try
            {
                BeginTran();
                action();
                CommitTran();
                result.IsSuccess = result.Data = true;
            }
            catch (Exception ex)
            {
                RollbackTran();
                result.ErrorException = ex;
                result.ErrorMessage = ex.Message;
            }
            return result;
        }

        internal void Close()
        {
            transaction?.Dispose();
            tranConnection?.Dispose();
            transaction = null;
            tranConnection = null;
        }
    }

    /// <summary>
    /// SqlSugar turns a query chain into one SQL statement. Here every ToList reads the whole table
    /// and applies Where, OrderBy and Select in memory with compiled delegates.
    /// </summary>
    public class SugarQueryable<T>
    {
        private readonly Func<List<T>> source;

        internal SugarQueryable(Func<List<T>> source) { this.source = source; }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> expression)
        {
            var f = expression.Compile();
            return new SugarQueryable<T>(() => source().Where(f).ToList());
        }

        public SugarQueryable<T> Where<T2>(Expression<Func<T2, bool>> expression)
        {
            var f = expression.Compile();
            return new SugarQueryable<T>(() => source().Where(d => f((T2)(object)d)).ToList());
        }

        public SugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc)
        {
            var f = expression.Compile();
            return new SugarQueryable<T>(() => (type == OrderByType.Asc ? source().OrderBy(f) : source().OrderByDescending(f)).ToList());
        }

        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression)
        {
            var f = expression.Compile();
            return new SugarQueryable<TResult>(() => source().Select(f).ToList());
        }

        public List<T> ToList() => source();
    }

    public class SugarQueryable<T1, T2> where T1 : class, new() where T2 : class, new()
    {
        private readonly Func<List<(T1, T2)>> rows;

        internal SugarQueryable(SqlSugarClient client, Expression<Func<T1, T2, object[]>> joinExpression)
        {
            var join = joinExpression.Compile();
            // A JoinType.Right join is handled like an inner join in this stub. Only left rows are
            // iterated, so right rows with no match never appear, unlike SqlSugar's RIGHT JOIN.
            var kind = (JoinType)Expression.Lambda(((NewArrayExpression)joinExpression.Body).Expressions[0]).Compile().DynamicInvoke();
            rows = () =>
            {
                var right = client.Ado.ReadTable<T2>();
                var result = new List<(T1, T2)>();
                foreach (var a in client.Ado.ReadTable<T1>())
                {
                    var matches = right.Where(b => (bool)join(a, b)[1]).ToList();
                    if (matches.Count == 0 && kind == JoinType.Left) result.Add((a, null));
                    result.AddRange(matches.Select(b => (a, b)));
                }
                return result;
            };
        }

        private SugarQueryable(Func<List<(T1, T2)>> rows) { this.rows = rows; }

        /// <summary>A condition on the missing side of a left join reads NULL, which compares false.</summary>
        private static bool Test(Func<T1, T2, bool> f, T1 a, T2 b)
        {
            try { return f(a, b); }
            catch (NullReferenceException) when (b == null) { return false; }
        }

        public SugarQueryable<T1, T2> Where(Expression<Func<T1, T2, bool>> expression)
        {
            var f = expression.Compile();
            return new SugarQueryable<T1, T2>(() => rows().Where(r => Test(f, r.Item1, r.Item2)).ToList());
        }

        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T1, T2, TResult>> expression)
        {
            var f = expression.Compile();
            return new SugarQueryable<TResult>(() => rows().Select(r => f(r.Item1, r.Item2)).ToList());
        }
    }

    public class Insertable<T> where T : class, new()
    {
        private readonly SqlSugarClient client;
        private readonly List<T> entities;

        internal Insertable(SqlSugarClient client, List<T> entities) { this.client = client; this.entities = entities; }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Of(typeof(T));
            int count = 0;
            foreach (var e in entities)
            {
                var sql = "INSERT INTO `" + info.Table + "` (" + string.Join(",", info.Columns.Select(c => "`" + c.Column + "`"))
                    + ") VALUES (" + string.Join(",", info.Columns.Select((c, i) => "@p" + i)) + ")";
                count += client.Ado.Execute(sql, info.Columns.Select((c, i) => new KeyValuePair<string, object>("@p" + i, AdoProvider.ToDb(c.Prop.GetValue(e)))));
            }
            return count;
        }
    }

    public class Updateable<T> where T : class, new()
    {
        private readonly SqlSugarClient client;
        private readonly List<T> entities;
        private List<string> columns;
        private Func<T, T> values;
        private Func<T, bool> where;

        internal Updateable(SqlSugarClient client, List<T> entities) { this.client = client; this.entities = entities; }

        /// <summary>Only the members set in the initializer are written.</summary>
        public Updateable<T> UpdateColumns(Expression<Func<T, T>> expression)
        {
            columns = ((MemberInitExpression)expression.Body).Bindings.Select(b => b.Member.Name).ToList(); // by name: an inherited member's PropertyInfo differs
            values = expression.Compile();
            return this;
        }

        public Updateable<T> Where(Expression<Func<T, bool>> expression)
        {
            where = expression.Compile();
            return this;
        }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Of(typeof(T));
            // SqlSugar sends one UPDATE with the condition turned into SQL. In this stub, with no
            // entities given, every row is read and the condition is applied in memory. Each match
            // then gets its own UPDATE by key, or by all its old values when T has no key.
            if (entities == null)
            {
                // Rows chosen by the condition, each written back under all its old values (or its key).
                int count = 0;
                var set = info.Columns.Where(c => columns.Contains(c.Prop.Name)).ToList();
                foreach (var row in client.Queryable<T>().ToList().Where(where ?? (d => true)))
                {
                    var newValues = values(row);
                    var keys = info.Keys.Any() ? info.Keys.ToList() : info.Columns;
                    var sql = "UPDATE `" + info.Table + "` SET " + string.Join(",", set.Select((c, i) => "`" + c.Column + "`=@s" + i))
                        + " WHERE " + string.Join(" AND ", keys.Select((c, i) => "`" + c.Column + "`<=>@k" + i)) + " LIMIT 1";
                    var ps = set.Select((c, i) => new KeyValuePair<string, object>("@s" + i, AdoProvider.ToDb(c.Prop.GetValue(newValues))))
                        .Concat(keys.Select((c, i) => new KeyValuePair<string, object>("@k" + i, AdoProvider.ToDb(c.Prop.GetValue(row)))));
                    count += client.Ado.Execute(sql, ps);
                }
                return count;
            }
            var pk = info.Keys.ToList();
            if (pk.Count == 0) throw new Exception(info.Table + " has no primary key to update by");
            var cols = info.Columns.Where(c => !c.Key && (columns == null || columns.Contains(c.Prop.Name))).ToList();
            int n = 0;
            foreach (var e in entities)
            {
                var sql = "UPDATE `" + info.Table + "` SET " + string.Join(",", cols.Select((c, i) => "`" + c.Column + "`=@s" + i))
                    + " WHERE " + string.Join(" AND ", pk.Select((c, i) => "`" + c.Column + "`=@k" + i));
                n += client.Ado.Execute(sql, cols.Select((c, i) => new KeyValuePair<string, object>("@s" + i, AdoProvider.ToDb(c.Prop.GetValue(e))))
                    .Concat(pk.Select((c, i) => new KeyValuePair<string, object>("@k" + i, AdoProvider.ToDb(c.Prop.GetValue(e))))));
            }
            return n;
        }
    }

    public class Deleteable<T> where T : class, new()
    {
        private readonly SqlSugarClient client;
        private readonly List<T> entities;

        internal Deleteable(SqlSugarClient client, List<T> entities) { this.client = client; this.entities = entities; }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Of(typeof(T));
            var pk = info.Keys.ToList();
            if (pk.Count == 0) throw new Exception(info.Table + " has no primary key to delete by");
            return entities.Sum(e => client.Ado.Execute("DELETE FROM `" + info.Table + "` WHERE " + string.Join(" AND ", pk.Select((c, i) => "`" + c.Column + "`=@k" + i)),
                pk.Select((c, i) => new KeyValuePair<string, object>("@k" + i, AdoProvider.ToDb(c.Prop.GetValue(e))))));
        }
    }
}
