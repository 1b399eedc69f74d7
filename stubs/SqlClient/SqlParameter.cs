// Stand-in for SqlClient's SqlParameter and SqlParameterCollection: a plain value, or a Structured
// DataTable whose TypeName names a user-defined table type.
using System.Collections.Generic;

namespace System.Data.SqlClient
{
    public class SqlParameter
    {
        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public string ParameterName { get; }
        public SqlDbType SqlDbType { get; }
        public object Value { get; set; }
        public string TypeName { get; set; }
    }

    public class SqlParameterCollection
    {
        internal List<SqlParameter> Items { get; } = new List<SqlParameter>();

        public SqlParameter Add(SqlParameter parameter)
        {
            Items.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// The name may be given with or without its "@".
        /// </summary>
        public SqlParameter AddWithValue(string parameterName, object value)
        {
            return Add(new SqlParameter(parameterName, SqlDbType.Variant) { Value = value });
        }
    }
}
