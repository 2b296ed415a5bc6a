// Stand-in for the legacy data access web service (the Ralderex side's server), which can't be
// had here. It loads FOLDER/TABLE.csv (header row = field names, every value text) and answers
// LegacyFindRecords over SOAP 1.1 with the agent's own contract types:
//   dotnet run --project stubs/LegacyDataService -- FOLDER URL      (URL on 127.0.0.1)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;
using CsvHelper;
using Ralderex.Agent.DataAccessApi;

namespace LegacyDataService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Service service = new Service(args[0], args[1]);
            Console.WriteLine("Serving {0} at {1}", args[0], args[1]);
            service.Run();
        }
    }

    public class Service
    {
        /// <summary>
        /// Each table's keys by number: its fields in order, typed ones as "name type".
        /// </summary>
        private static Dictionary<string, string[]> keys = new Dictionary<string, string[]>
        {
            { "PRODUCT1 1", new string[] { "phcode", "prod_no int" } },
            { "CUSTOMER 1", new string[] { "phcode", "cust_code int" } },
            { "RXPERS 1", new string[] { "type", "seqnumb int" } },
            { "RXDATA 1", new string[] { "seqnumb int" } },
            { "RXDATA 2", new string[] { "sale_date date", "scriptno int", "seqnumb int" } }
        };

        private static TypedMessageConverter requestConverter = TypedMessageConverter.Create(typeof(FindRecordsRequest),
            "http://tempuri.org/ILegacyDataAccessService/LegacyFindRecords");
        private static TypedMessageConverter responseConverter = TypedMessageConverter.Create(typeof(FindRecordsResponse),
            "http://tempuri.org/ILegacyDataAccessService/LegacyFindRecordsResponse");

        private string folder;
        private HttpListener listener = new HttpListener();

        /// <summary>
        /// Listens on the host and port of url, whatever its path.
        /// </summary>
        public Service(string folder, string url)
        {
            this.folder = folder;
            Uri uri = new Uri(url);
            listener.Prefixes.Add(string.Format("http://{0}:{1}/", uri.Host, uri.Port));
            listener.Start();
        }

        public void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                try
                {
                    answer(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void answer(HttpListenerContext context)
        {
            Message request = Message.CreateMessage(XmlReader.Create(context.Request.InputStream), int.MaxValue, MessageVersion.Soap11);
            FindRecordsResponse response = new FindRecordsResponse();
            response.Records = FindRecords((FindRecordsRequest)requestConverter.FromMessage(request));
            Message reply = responseConverter.ToMessage(response, MessageVersion.Soap11);
            // The converter adds an Action header, which a SOAP 1.1 client without WS-Addressing refuses.
            reply.Headers.Clear();

            context.Response.ContentType = "text/xml; charset=utf-8";
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, settings))
            {
                reply.WriteMessage(writer);
            }
            context.Response.Close();
        }

        /// <summary>
        /// The table's rows sorted by the key, those from BeginKeyFields to EndKeyFields inclusive,
        /// at most MaximumCount; null when no row is in range.
        /// </summary>
        public Record[] FindRecords(FindRecordsRequest request)
        {
            string[] key = keys[request.Table + " " + request.KeyNumber];
            List<Field[]> rows = load(request.Table);
            rows.Sort((a, b) => compare(key, a, b));

            Record[] records = rows
                .Where(r => request.BeginKeyFields == null || compare(key, r, request.BeginKeyFields) >= 0)
                .Where(r => request.EndKeyFields == null || compare(key, r, request.EndKeyFields) <= 0)
                .Take(request.MaximumCount)
                .Select(r => new Record { Fields = r })
                .ToArray();
            return records.Length == 0 ? null : records;
        }

        private List<Field[]> load(string table)
        {
            List<Field[]> rows = new List<Field[]>();
            using (TextReader reader = File.OpenText(Path.Combine(folder, table + ".csv")))
            {
                CsvReader csv = new CsvReader(reader);
                csv.Read();
                csv.ReadHeader();
                string[] names = csv.Context.HeaderRecord;
                while (csv.Read())
                {
                    rows.Add(names.Select((name, i) => new Field { Name = name, Value = csv.GetField(i) }).ToArray());
                }
            }
            return rows;
        }

        /// <summary>
        /// Compares a row with the key fields that other names, over the leading part of the key
        /// that it names, field by field; typed fields compare as numbers or dates.
        /// </summary>
        private static int compare(string[] key, Field[] row, Field[] other)
        {
            foreach (string keyField in key)
            {
                string[] nameType = keyField.Split(' ');
                Field given = other.FirstOrDefault(f => f.Name == nameType[0]);
                if (given == null)
                {
                    return 0;
                }
                Field own = row.FirstOrDefault(f => f.Name == nameType[0]);
                int result = compareValues(nameType.Length > 1 ? nameType[1] : "", own == null ? "" : own.Value, given.Value);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        private static int compareValues(string type, string a, string b)
        {
            if (type == "int")
            {
                return toNumber(a).CompareTo(toNumber(b));
            }
            if (type == "date")
            {
                return toDate(a).CompareTo(toDate(b));
            }
            return string.CompareOrdinal(a, b);
        }

        private static long toNumber(string text)
        {
            long number;
            long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            return number;
        }

        private static DateTime toDate(string text)
        {
            DateTime date;
            DateTime.TryParseExact(text.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            return date;
        }
    }
}
