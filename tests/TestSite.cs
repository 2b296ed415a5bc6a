using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LegacyDataService;
using Microsoft.Data.Sqlite;
using Ralderex.Agent.Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agent.Tests
{
    /// <summary>
    /// A run's own folder: export and PPP databases made from src/Schema, a source database with
    /// the tables of a sample script in stubs/ (rows are the test's own), and its config.
    /// </summary>
    public class TestSite : IDisposable
    {
        /// <summary>
        /// Found by walking up from the test binaries to the folder that holds Ralderex.Agent.slnx.
        /// If no folder holds it, GetDirectoryName gives null at the filesystem root and
        /// Path.Combine then throws.
        /// </summary>
        public static readonly string Root = findRoot();

        public string Folder = Path.Combine(Path.GetTempPath(), "agent-test-" + Guid.NewGuid().ToString("N"));
        public ConnectionConfig Config = new ConnectionConfig();
        private Service legacyService;

        public TestSite(string source)
        {
            // This also creates Folder itself.
            Directory.CreateDirectory(Path.Combine(Folder, "legacy"));
            // Opening a missing SQLite file creates it, and the whole schema script runs as one
            // command.
            Execute("export.db", File.ReadAllText(Path.Combine(Root, "src", "Schema", "export.sql")));
            Execute("ppp.db", File.ReadAllText(Path.Combine(Root, "src", "Schema", "ppp.sql")));
            Config.Source = source;
            Config.LotsConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path("source.db");
            Config.ZConnectionString = "Data Source=" + path("source.db");
            Config.VFPConnectionString = "Provider=VFPOLEDB.1;Data Source=" + path("export.db");
            Config.PPPSQLConnectionString = "Data Source=" + path("ppp.db");
            Config.DataExportFolder = path("export");
            Config.DBreezeFolder = path("dbreeze");
            // Source rows dated before this are the ones the sync tests expect to be left out.
            Config.FromDate = new DateTime(2026, 1, 1);
        }

        public string ConfigFile
        {
            get
            {
                return path("agent.config");
            }
        }

        private string path(string name)
        {
            return Path.Combine(Folder, name);
        }

        /// <summary>
        /// The CREATE statements of a sample script, such as stubs/lots.sql, in source.db.
        /// </summary>
        public void CreateSourceTables(string sampleScript)
        {
            // Comment lines are dropped and the rest is split at every ';'. Only pieces starting
            // with CREATE run, so the script's own inserts never reach source.db.
            IEnumerable<string> lines = File.ReadAllLines(Path.Combine(Root, sampleScript)).Where(l => !l.StartsWith("--"));
            foreach (string statement in string.Join("\n", lines).Split(';').Where(s => s.Trim().StartsWith("CREATE")))
            {
                Execute("source.db", statement);
            }
        }

        public void Execute(string database, string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + path(database)))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        public List<string[]> Rows(string database, string sql)
        {
            List<string[]> rows = new List<string[]>();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + path(database)))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                using (SqliteDataReader rs = cmd.ExecuteReader())
                {
                    while (rs.Read())
                    {
                        // Every value becomes a string: NULL becomes "", and SQLite text such as a
                        // date comes back exactly as stored.
                        rows.Add(Enumerable.Range(0, rs.FieldCount).Select(i => Convert.ToString(rs.GetValue(i))).ToArray());
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// A legacy table for the stand-in service: a header line, then rows.
        /// </summary>
        public void LegacyTable(string table, params string[] lines)
        {
            // Overwrites any earlier file for the same table.
            File.WriteAllLines(Path.Combine(Folder, "legacy", table + ".csv"), lines);
        }

        public void StartLegacyService()
        {
            // Port 0 lets the system pick a free port, which is released again so the service's
            // HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Config.LegacyServiceUrl = string.Format("http://127.0.0.1:{0}/LegacyDataAccessService", port);
            // The Service constructor starts listening, so the program's requests wait in the
            // listener until the thread picks them up.
            legacyService = new Service(Path.Combine(Folder, "legacy"), Config.LegacyServiceUrl);
            // A background thread does not keep the test process alive.
            new Thread(legacyService.Run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs the program in the site's folder, as the README's start does.
        /// </summary>
        public int Run()
        {
            // The config is saved on every call, so changes made after the constructor, such as
            // Source or LegacyServiceUrl, reach the program.
            Config.Save(ConfigFile);
            Directory.SetCurrentDirectory(Folder);
            return Ralderex.Agent.Program.Main(new string[] { ConfigFile });
        }

        public void Dispose()
        {
            if (legacyService != null)
            {
                // Stopping the listener ends the loop in Service.Run.
                legacyService.Stop();
            }
            // Pooled SQLite connections would keep the files open and block the delete.
            SqliteConnection.ClearAllPools();
            // Leave the folder before deleting it.
            Directory.SetCurrentDirectory(Root);
            Directory.Delete(Folder, true);
        }

        private static string findRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Ralderex.Agent.slnx")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
