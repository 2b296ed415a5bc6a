/*
 * Reads the script number of every PPP script tracker whose ceased flag is 0, over a connection
 * that is opened and closed within the call.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Agent.Models;
using Agent.Utility;

namespace Agent.DL
{
    /// <summary>
    /// Reads PPP's script trackers in its SQL Server database.
    /// </summary>
    public class PPPScriptTrackerStore
    {
        private string connectionString;

        public PPPScriptTrackerStore(string connectionString, string exportFolder)
        {
            this.connectionString = connectionString;
        }

        public List<PPPScriptTracker> GetAllNotCeasedScripts()
        {
            // The list starts empty and is returned even when no row matches, so callers get an
            // empty list rather than null.
            List<PPPScriptTracker> trackers = new List<PPPScriptTracker>();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Only rows whose ceased column equals 0 are read, so any other value, and a
                    // null, leaves a tracker out.
                    cmd.CommandText = "select scriptnumber from scripttracker where ceased = 0";
                    using (SqlDataReader rs = cmd.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            PPPScriptTracker tracker = new PPPScriptTracker();
                            // ToInt32 gives 0 for a null column, and also for a value that fails
                            // to convert, after logging a warning. A bad row therefore yields
                            // script number 0 instead of stopping the read.
                            tracker.ScriptNumber = rs.ToInt32(0);
                            trackers.Add(tracker);
                        }
                    }
                }
            }
            return trackers;
        }
    }
}
