using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace FireFormInterfaces
{
    /// <summary>
    /// Stores, reloads, changes and removes the form objects of one form type and year.
    /// </summary>
    public interface IDatabaseOperations
    {
        void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt);
        void SetConnection(IDatabaseConnection connection);
        DatabaseOperationResult Select(List<object> dataItems);
        DatabaseOperationResult Insert(List<object> dataItems);
        DatabaseOperationResult Update(List<object> dataItems);
        DatabaseOperationResult Delete(List<object> dataItems);
        List<object> ExtractOperableItems(List<object> objects);
        List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName);
    }

    /// <summary>
    /// The open connection, and the transaction or null, that the library's caller hands in.
    /// </summary>
    public interface IDatabaseConnection
    {
        SqlConnection Connection { get; }
        SqlTransaction Transaction { get; }
    }

    public class DatabaseOperationResult
    {
        public DatabaseOperationResult(bool success, Exception exception, string sql)
        {
            Success = success;
            Exception = exception;
            Sql = sql;
        }

        public bool Success { get; }
        public Exception Exception { get; }
        public string Sql { get; }
    }
}
