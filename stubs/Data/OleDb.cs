// Stand-in, not the real System.Data.OleDb: only the members the agent calls, over SQLite (see StandIn.cs).
// "?" marks are bound by position, in the order the parameters were added.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Stubs.Data;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer,
        DBTimeStamp,
        VarChar
    }

    public class OleDbParameter : StandInParameter
    {
        public OleDbType OleDbType { get; set; }
    }

    public class OleDbParameterCollection : List<StandInParameter>
    {
        public OleDbParameter Add(string parameterName, OleDbType type)
        {
            OleDbParameter parameter = new OleDbParameter();
            parameter.ParameterName = parameterName;
            parameter.OleDbType = type;
            Add(parameter);
            return parameter;
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            // Every value is tagged VarChar here whatever its type, whereas System.Data.OleDb's
            // AddWithValue infers OleDbType from the value, Integer for an int.
            OleDbParameter parameter = Add(parameterName, OleDbType.VarChar);
            parameter.Value = value;
            return parameter;
        }
    }

    public class OleDbConnection : StandInConnection
    {
        public OleDbConnection(string connectionString) : base(connectionString)
        {
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(connection.CreateCommand());
        }
    }

    public class OleDbCommand : StandInCommand
    {
        private OleDbParameterCollection parameters = new OleDbParameterCollection();

        internal OleDbCommand(SqliteCommand command) : base(command)
        {
        }

        public OleDbParameterCollection Parameters
        {
            get
            {
                return parameters;
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(bind(parameters, true).ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return bind(parameters, true).ExecuteNonQuery();
        }
    }

    public class OleDbDataReader : StandInDataReader
    {
        internal OleDbDataReader(SqliteDataReader reader) : base(reader)
        {
        }
    }
}
