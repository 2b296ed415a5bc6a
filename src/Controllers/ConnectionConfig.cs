/*
 * Holds the agent's settings as public properties so XmlSerializer can round-trip them through a
 * file with Load and Save, and turns them into an ImportParameter for the selected source.
 * CreateImportParameter copies the shared values (the config itself, two connection strings and
 * FromDate) for every source, then adds only the objects the chosen Source needs: a SOAP client,
 * an OLE DB connection, or a SQL Server connection paired with a DBreeze engine. The connection
 * objects are only constructed here, not opened.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using DBreeze;
using Agent.Models;
using Ralderex.Agent.DataAccessApi;
using NLog;

namespace Ralderex.Agent.Controllers {
    public delegate void ChangedEventHandler(object sender, EventArgs e);
    public delegate void CompletedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The agent's settings, read from and written back to an XML file. Source names the
    /// dispensing system to read: Ralderex, Lots or Z.
    /// </summary>
    public class ConnectionConfig
    {
        private string ralderexBusinessCode;

        public string Source { get; set; }
        public string LegacyServiceUrl { get; set; }
        public string LotsConnectionString { get; set; }
        public string ZConnectionString { get; set; }
        public string VFPConnectionString { get; set; }
        public string PPPSQLConnectionString { get; set; }
        public string DataExportFolder { get; set; }
        public string DBreezeFolder { get; set; }
        public DateTime FromDate { get; set; }
        public int LastPatientId { get; set; }
        public int LastDoctorId { get; set; }

        /// <summary>
        /// Null and empty both read back as Consts.DEFAULT_BUSINESS_CODE. XmlSerializer reads this
        /// getter on Save, so a file saved from an empty value stores the default code.
        /// </summary>
        public string RalderexBusinessCode
        {
            get
            {
                return string.IsNullOrEmpty(ralderexBusinessCode) ? Consts.DEFAULT_BUSINESS_CODE : ralderexBusinessCode;
            }
            set
            {
                ralderexBusinessCode = value;
            }
        }

        /// <summary>
        /// Throws if the file is missing or its XML doesn't match this type. Elements absent from
        /// the file keep their default property values.
        /// </summary>
        public static ConnectionConfig Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (ConnectionConfig)new XmlSerializer(typeof(ConnectionConfig)).Deserialize(stream);
            }
        }

        public void Save(string fileName)
        {
            // File.Create truncates any existing file, so the whole previous content is replaced.
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(ConnectionConfig)).Serialize(stream, this);
            }
        }

        /// <summary>
        /// Opens nothing: builds the client or the connections that the controllers of Source read
        /// through.
        /// </summary>
        public ImportParameter CreateImportParameter()
        {
            ImportParameter param = new ImportParameter();
            param.Config = this;
            param.VFPConnectionString = VFPConnectionString;
            param.PPPSQLConnectionString = PPPSQLConnectionString;
            param.FromDate = FromDate;
            // Comparison is exact and case-sensitive, so "lots" or an unknown value matches no
            // branch and returns a parameter with only the shared values set.
            if (Source == "Ralderex")
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                // WCF's default limit of 65536 bytes per reply would reject large
                // LegacyFindRecords results. The Max reader quotas also lift the XML reader's
                // limits on string and array sizes.
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                param.proxy = new LegacyDataAccessServiceClient(binding, new EndpointAddress(LegacyServiceUrl));
            }
            else if (Source == "Lots")
            {
                param.lotsconn = new OleDbConnection(LotsConnectionString);
            }
            else if (Source == "Z")
            {
                // This source needs both objects: the SQL Server connection and a DBreeze engine
                // rooted at DBreezeFolder.
                param.zconn = new SqlConnection(ZConnectionString);
                param.engine = new DBreezeEngine(DBreezeFolder);
            }
            return param;
        }
    }
}
