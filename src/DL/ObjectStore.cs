using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using Agent.Models;

namespace Agent.DL
{
    public delegate void UpdateEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Writes model rows into the export tables over the export OleDb connection. A row with the
    /// same key is replaced, so a run can repeat; Updated is raised as each row is saved.
    /// </summary>
    public abstract class ObjectStore : IDisposable
    {
        protected OleDbConnection conn;
        protected string exportFolder;

        public event UpdateEventHandler Updated;

        protected ObjectStore(string connectionString, string exportFolder)
        {
            this.exportFolder = exportFolder;
            Directory.CreateDirectory(exportFolder);
            conn = new OleDbConnection(connectionString);
            conn.Open();
        }

        /// <summary>
        /// columns[0] is the table's key; values come in the order of the columns.
        /// </summary>
        protected void saveRow(string table, string[] columns, params object[] values)
        {
            using (OleDbCommand delete = conn.CreateCommand())
            {
                delete.CommandText = string.Format("delete from {0} where {1} = ?", table, columns[0]);
                delete.Parameters.AddWithValue("@" + columns[0], values[0] ?? DBNull.Value);
                delete.ExecuteNonQuery();
            }
            using (OleDbCommand insert = conn.CreateCommand())
            {
                insert.CommandText = string.Format("insert into {0} ({1}) values ({2})", table,
                    string.Join(", ", columns), string.Join(", ", columns.Select(c => "?")));
                for (int i = 0; i < columns.Length; i++)
                {
                    insert.Parameters.AddWithValue("@" + columns[i], values[i] ?? DBNull.Value);
                }
                insert.ExecuteNonQuery();
            }

            if (Updated != null)
            {
                PAgentEventArgs e = new PAgentEventArgs();
                e.Message = string.Format("{0} {1} saved", table, values[0]);
                Updated(this, e);
            }
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
