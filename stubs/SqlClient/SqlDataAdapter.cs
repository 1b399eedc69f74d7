// Stand-in for SqlClient's SqlDataAdapter: it runs the command on SQLite and fills a DataTable
// whose columns have the .NET types that SQL Server's column types would give.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Adds the SQLite rows as a new DataSet table named Table; SqlClient would instead add them to
    /// an existing table of that name.
    /// </summary>
    public class SqlDataAdapter : IDisposable
    {
        private readonly SqlCommand _command;

        public SqlDataAdapter(SqlCommand command)
        {
            _command = command;
        }

        public int Fill(DataSet dataSet)
        {
            var table = new DataTable("Table");
            using (SqliteCommand command = _command.ToSqlite())
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(reader.GetName(i), SqlCommand.ClrType(reader.GetDataTypeName(i)));
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        values[i] = reader.IsDBNull(i) ? DBNull.Value
                            : Convert.ChangeType(reader.GetValue(i), table.Columns[i].DataType, CultureInfo.InvariantCulture);
                    }
                    table.Rows.Add(values);
                }
            }
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }

        public void Dispose()
        {
        }
    }
}
