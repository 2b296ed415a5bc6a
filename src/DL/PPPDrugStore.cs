/*
 * Looks up the PPP drug that matches a script's drug code in PPP's SQL Server database and returns
 * its code and name. Each call opens its own connection and closes it before returning.
 */
using System.Data.SqlClient;
using Agent.Models;
using Agent.Utility;

namespace Agent.DL
{
    /// <summary>
    /// Reads PPP's drug table in its SQL Server database.
    /// </summary>
    public class PPPDrugStore
    {
        /// <summary>
        /// This is the only state the class keeps; no connection stays open between calls.
        /// </summary>
        private string connectionString;

        public PPPDrugStore(string connectionString, string exportFolder)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// The PPP drug whose drugcode is the script's drug code, or null.
        /// </summary>
        public PPPDrug FindDrug(Script script)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Only the first row read is used. The query has no order by, so when several
                    // rows share a drugcode, the database's row order decides which one wins.
                    cmd.CommandText = "select code, name from pppdrug where drugcode = @drugcode";
                    cmd.Parameters.AddWithValue("@drugcode", script.DrugCode);
                    using (SqlDataReader rs = cmd.ExecuteReader())
                    {
                        if (rs.Read())
                        {
                            PPPDrug drug = new PPPDrug();
                            // ToZ turns a null column into "", so a drug that is found never has a
                            // null Code or Name.
                            drug.Code = rs.ToZ(0);
                            drug.Name = rs.ToZ(1);
                            return drug;
                        }
                    }
                }
            }
            // This is also the result when no row matches; ScriptStore then writes "" as the PPP
            // drug code.
            return null;
        }
    }
}
