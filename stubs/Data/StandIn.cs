// Stand-in, not the real client libraries: the parts of System.Data.OleDb and System.Data.SqlClient
// that the agent calls, handing the work to SQLite through Microsoft.Data.Sqlite. A connection
// string's Data Source is the SQLite file; every other keyword (Provider, ...) is ignored.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.Data.Sqlite;

namespace Stubs.Data
{
    public abstract class StandInConnection : IDisposable
    {
        protected SqliteConnection connection;

        protected StandInConnection(string connectionString)
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder();
            given.ConnectionString = connectionString;
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = (string)given["Data Source"];
            connection = new SqliteConnection(builder.ToString());
        }

        public ConnectionState State
        {
            get
            {
                return connection.State;
            }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public class StandInParameter
    {
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public abstract class StandInCommand : IDisposable
    {
        private SqliteCommand command;

        protected StandInCommand(SqliteCommand command)
        {
            this.command = command;
        }

        public string CommandText { get; set; }

        /// <summary>
        /// positional: the parameters fill the "?" marks in the order they were added; otherwise
        /// each binds to the @name it carries.
        /// </summary>
        protected SqliteCommand bind(IList<StandInParameter> parameters, bool positional)
        {
            command.Parameters.Clear();
            command.CommandText = positional ? numberMarks(CommandText) : CommandText;
            for (int i = 0; i < parameters.Count; i++)
            {
                string name = positional ? "@p" + (i + 1) : parameters[i].ParameterName;
                // A null Value is bound as DBNull.Value here, so it reaches SQLite as NULL.
                // SqlClient and OleDb instead treat a parameter whose Value is null as not
                // supplied, and the command fails.
                command.Parameters.AddWithValue(name, parameters[i].Value ?? DBNull.Value);
            }
            return command;
        }

        private static string numberMarks(string sql)
        {
            StringBuilder builder = new StringBuilder();
            bool inText = false;
            int number = 0;
            foreach (char c in sql)
            {
                if (c == '\'')
                {
                    inText = !inText;
                }
                if (c == '?' && !inText)
                {
                    builder.Append("@p").Append(++number);
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }

    /// <summary>
    /// Hands every read to the SQLite reader.
    /// </summary>
    public abstract class StandInDataReader : DbDataReader
    {
        private SqliteDataReader reader;

        protected StandInDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public override object this[int ordinal]
        {
            get
            {
                return reader[ordinal];
            }
        }

        public override object this[string name]
        {
            get
            {
                return reader[name];
            }
        }

        public override int Depth
        {
            get
            {
                return reader.Depth;
            }
        }

        public override int FieldCount
        {
            get
            {
                return reader.FieldCount;
            }
        }

        public override bool HasRows
        {
            get
            {
                return reader.HasRows;
            }
        }

        public override bool IsClosed
        {
            get
            {
                return reader.IsClosed;
            }
        }

        public override int RecordsAffected
        {
            get
            {
                return reader.RecordsAffected;
            }
        }

        public override bool GetBoolean(int ordinal)
        {
            return reader.GetBoolean(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return reader.GetByte(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return reader.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return reader.GetDataTypeName(ordinal);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return reader.GetDateTime(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return reader.GetDecimal(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return reader.GetDouble(ordinal);
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return reader.GetEnumerator();
        }

        public override Type GetFieldType(int ordinal)
        {
            return reader.GetFieldType(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return reader.GetFloat(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return reader.GetGuid(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return reader.GetInt16(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return reader.GetInt32(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return reader.GetInt64(ordinal);
        }

        public override string GetName(int ordinal)
        {
            return reader.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return reader.GetOrdinal(name);
        }

        public override string GetString(int ordinal)
        {
            return reader.GetString(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return reader.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return reader.GetValues(values);
        }

        public override bool IsDBNull(int ordinal)
        {
            return reader.IsDBNull(ordinal);
        }

        public override bool NextResult()
        {
            return reader.NextResult();
        }

        public override bool Read()
        {
            return reader.Read();
        }

        public override void Close()
        {
            reader.Close();
        }
    }
}
