// Stand-in, not the real System.Data.SqlClient: only the members the agent calls, over SQLite (see StandIn.cs).
// Parameters bind by their @name.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Stubs.Data;

namespace System.Data.SqlClient
{
    public class SqlParameter : StandInParameter
    {
        public SqlDbType SqlDbType { get; set; }
    }

    public class SqlParameterCollection : List<StandInParameter>
    {
        public SqlParameter Add(string parameterName, SqlDbType type)
        {
            SqlParameter parameter = new SqlParameter();
            parameter.ParameterName = parameterName;
            parameter.SqlDbType = type;
            Add(parameter);
            return parameter;
        }

        public SqlParameter AddWithValue(string parameterName, object value)
        {
            // Every value is tagged Variant here, whereas System.Data.SqlClient's AddWithValue
            // infers SqlDbType from the value, NVarChar for a string.
            SqlParameter parameter = Add(parameterName, SqlDbType.Variant);
            parameter.Value = value;
            return parameter;
        }
    }

    public class SqlConnection : StandInConnection
    {
        public SqlConnection(string connectionString) : base(connectionString)
        {
        }

        public SqlCommand CreateCommand()
        {
            return new SqlCommand(connection.CreateCommand());
        }
    }

    public class SqlCommand : StandInCommand
    {
        private SqlParameterCollection parameters = new SqlParameterCollection();

        internal SqlCommand(SqliteCommand command) : base(command)
        {
        }

        public SqlParameterCollection Parameters
        {
            get
            {
                return parameters;
            }
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(bind(parameters, false).ExecuteReader());
        }
    }

    public class SqlDataReader : StandInDataReader
    {
        internal SqlDataReader(SqliteDataReader reader) : base(reader)
        {
        }
    }
}
