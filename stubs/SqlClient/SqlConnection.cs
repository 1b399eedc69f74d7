// Stand-in for SqlClient's SqlConnection: it keeps the database that the connection string names
// (Database or Initial Catalog) as a shared in-memory SQLite database, alive while a connection to
// it is open, and adds the catalog views that the library's T-SQL reads.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        // Schemas are rows of [sys.schemas]; a table type [S].[T] is kept as the empty table
        // [type:S.T], and the views list them and their columns as SQL Server's catalog does.
        private const string Catalog = @"
            CREATE TABLE IF NOT EXISTS [sys.schemas] (schema_id INTEGER PRIMARY KEY, name TEXT NOT NULL UNIQUE);
            CREATE TEMP VIEW [sys.table_types] AS
                SELECT m.name AS type_table_object_id, substr(m.name, length(s.name) + 7) AS name, s.schema_id AS schema_id
                FROM main.sqlite_master m JOIN [sys.schemas] s ON m.name LIKE 'type:' || s.name || '.%';
            CREATE TEMP VIEW [sys.columns] AS
                SELECT m.name AS object_id, c.name AS name, c.cid + 1 AS column_id
                FROM main.sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type = 'table';";

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        public ConnectionState State => Sqlite?.State ?? ConnectionState.Closed;

        internal SqliteConnection Sqlite { get; private set; }

        public void Open()
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            object database = settings.TryGetValue("Database", out object name) ? name : settings["Initial Catalog"];
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = database.ToString(),
                Mode = SqliteOpenMode.Memory,
                Cache = SqliteCacheMode.Shared
            }.ToString());
            Sqlite.Open();
            using (SqliteCommand command = Sqlite.CreateCommand())
            {
                command.CommandText = Catalog;
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Sqlite?.Dispose();
            Sqlite = null;
        }
    }
}
