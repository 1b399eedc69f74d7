// Stand-in for SqlClient's SqlCommand: it translates the T-SQL that the library and its schema
// script use into SQLite's dialect and runs it on the connection's SQLite database.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlCommand : IDisposable
    {
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }
        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Binds the plain parameters, loads each Structured one into a temporary table of its
        /// type's columns and translates the SQL to read that table in place of the parameter.
        /// </summary>
        internal SqliteCommand ToSqlite()
        {
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            string sql = Translate(CommandText);
            // CREATE SCHEMA stands alone in its batch; the schema becomes a row of [sys.schemas].
            Match schema = Regex.Match(sql, @"^\s*CREATE\s+SCHEMA\s+\[?(\w+)\]?\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (schema.Success)
            {
                sql = "INSERT INTO [sys.schemas] (name) VALUES (@schema)";
                command.Parameters.AddWithValue("@schema", schema.Groups[1].Value);
            }
            foreach (SqlParameter parameter in Parameters.Items)
            {
                string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                if (parameter.SqlDbType == SqlDbType.Structured)
                {
                    string table = $"temp.[{name}]";
                    LoadTable(table, "type:" + parameter.TypeName.Replace("[", "").Replace("]", ""), (DataTable)parameter.Value);
                    sql = Regex.Replace(sql, Regex.Escape(name) + @"\b", table);
                }
                else
                {
                    command.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
                }
            }
            command.CommandText = sql;
            return command;
        }

        private static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\[([^\]]+)\]\.\[([^\]]+)\]", "[$1.$2]");
            sql = Regex.Replace(sql, @"\bsys\.(\w+)", "[sys.$1]");
            sql = Regex.Replace(sql, @"CREATE\s+TYPE\s+\[([^\]]+)\]\s+AS\s+TABLE", "CREATE TABLE [type:$1]", RegexOptions.IgnoreCase);

            // UPDATE a SET a.[c] = b.[c] FROM t a INNER JOIN r b ON ...
            Match update = Regex.Match(sql, @"^\s*UPDATE\s+(\w+)\s+SET\s+(.*)\s+FROM\s+(\S+)\s+\1\s+INNER\s+JOIN\s+(\S+)\s+(\w+)\s+ON\s+(.*)$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (update.Success)
            {
                string alias = update.Groups[1].Value;
                string set = Regex.Replace(update.Groups[2].Value, $@"\b{alias}\.(\[[^\]]+\]|\w+)\s*=", "$1 =");
                sql = $"UPDATE {update.Groups[3].Value} AS {alias} SET {set} FROM {update.Groups[4].Value} AS {update.Groups[5].Value} WHERE {update.Groups[6].Value}";
            }
            // DELETE a FROM t a INNER JOIN r b ON ...
            Match delete = Regex.Match(sql, @"^\s*DELETE\s+(\w+)\s+FROM\s+(\S+)\s+\1\s+INNER\s+JOIN\s+(\S+)\s+(\w+)\s+ON\s+(.*)$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (delete.Success)
            {
                sql = $"DELETE FROM {delete.Groups[2].Value} AS {delete.Groups[1].Value} WHERE EXISTS (SELECT 1 FROM {delete.Groups[3].Value} AS {delete.Groups[4].Value} WHERE {delete.Groups[5].Value})";
            }
            return sql;
        }

        /// <summary>
        /// Fills a new temporary table with the DataTable's rows. As with SQL Server, the columns are
        /// matched by position, and each text value is converted to its column's declared type.
        /// </summary>
        private void LoadTable(string table, string typeTable, DataTable rows)
        {
            var columns = new List<(string Name, string Type)>();
            using (SqliteCommand info = Connection.Sqlite.CreateCommand())
            {
                info.CommandText = "SELECT name, type FROM pragma_table_info(@type)";
                info.Parameters.AddWithValue("@type", typeTable);
                using (SqliteDataReader reader = info.ExecuteReader())
                {
                    while (reader.Read())
                        columns.Add((reader.GetString(0), reader.GetString(1)));
                }
            }
            if (columns.Count == 0)
                throw new InvalidOperationException($"Cannot find data type {typeTable.Substring(5)}.");

            using (SqliteCommand create = Connection.Sqlite.CreateCommand())
            {
                create.CommandText = $"DROP TABLE IF EXISTS {table}; CREATE TABLE {table} ({string.Join(", ", columns.Select(c => $"[{c.Name}] {c.Type}"))})";
                create.ExecuteNonQuery();
            }
            using (SqliteCommand insert = Connection.Sqlite.CreateCommand())
            {
                insert.CommandText = $"INSERT INTO {table} VALUES ({string.Join(", ", columns.Select((c, i) => "@p" + i))})";
                Type[] types = columns.Select(c => ClrType(c.Type)).ToArray();
                for (int i = 0; i < columns.Count; i++)
                    insert.Parameters.Add(new SqliteParameter { ParameterName = "@p" + i });
                foreach (DataRow row in rows.Rows)
                {
                    for (int i = 0; i < columns.Count; i++)
                    {
                        object value = row[i];
                        insert.Parameters[i].Value = value == DBNull.Value ? value
                            : Convert.ChangeType(value, types[i], CultureInfo.CurrentCulture);
                    }
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The .NET type that SqlClient gives for a column of the declared SQL type.
        /// </summary>
        internal static Type ClrType(string declaredType)
        {
            string type = declaredType.ToLowerInvariant();
            if (type.StartsWith("bit"))
                return typeof(bool);
            if (type.Contains("int"))
                return typeof(long);
            if (type.StartsWith("decimal") || type.StartsWith("numeric"))
                return typeof(decimal);
            if (type.StartsWith("date"))
                return typeof(DateTime);
            if (type == "real" || type.StartsWith("float"))
                return typeof(double);
            return typeof(string);
        }
    }
}
