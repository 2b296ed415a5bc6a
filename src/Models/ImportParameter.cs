using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using DBreeze;
using Ralderex.Agent.Controllers;
using Ralderex.Agent.DataAccessApi;

namespace Agent.Models
{
    /// <summary>
    /// What one run hands to every controller: the source connections, the export connection
    /// strings and the lists that one controller passes on to the next.
    /// </summary>
    public class ImportParameter
    {
        public ImportParameter()
        {
            Formulations = new Dictionary<string, Formulation>();
        }

        public ConnectionConfig Config { get; set; }
        public LegacyDataAccessServiceClient proxy { get; set; }
        public OleDbConnection lotsconn { get; set; }
        public SqlConnection zconn { get; set; }
        public DBreezeEngine engine { get; set; }
        public string VFPConnectionString { get; set; }
        public string PPPSQLConnectionString { get; set; }
        public DateTime FromDate { get; set; }
        public List<Doctor> Doctors { get; set; }
        public List<Facility> Facilities { get; set; }
        public Dictionary<string, Formulation> Formulations { get; set; }
    }
}
