/*
 * Collects dispensable product records from the PRODUCT1 table and writes them to a CSV file.
 * Import pages through the whole table and hands each record to Add, which keeps only the records
 * that popDrug converts. Export then writes the collected list. FindDrug is a separate
 * single-product lookup that returns a converted record without storing it, so other controllers
 * can call it without touching this list.
 */
using Agent.Models;
using CsvHelper;
using Ralderex.Agent.DataAccessApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ralderex.Agent.Controllers
{
    // PRODUCT1

    public class DrugController : BaseController
    {
        private List<Drug> data = new List<Drug>();

        public DrugController(ImportParameter param) : base(param)
        {

        }

        public override void Add(Record record)
        {
            var d = popDrug(record);
            if (d != null)
                data.Add(d);
        }

        /// <summary>
        /// Returns null for any record whose dispset does not start with Y, so callers must handle
        /// null. Single throws if dispset is missing or appears more than once in the record.
        /// </summary>
        private Drug popDrug(Record record)
        {
            var dispset = record.Fields.Single(f => f.Name == "dispset").Value;
            if (!dispset.StartsWith("Y"))
                return null;//only get RX drug

            var d = new Drug();
            d.Code = Utils.ToZ(record, "prod_no");
            d.Barcode = Utils.ToZ(record, "prdbar");
            d.DrugName = Utils.ToZ(record, "name");
            d.GenericCode = Utils.ToZ(record, "_generic");
            d.Form = Utils.ToZ(record, "rxform");
            d.AUSTR = Utils.ToZ(record, "pm");
            // Schedule is the third character of dispset, so "YX4" gives "4". A shorter dispset
            // leaves Schedule unset.
            if (dispset.Length >= 3)
                d.Schedule = dispset.Substring(2, 1);

            return d;
        }

        public Drug FindDrug(LegacyDataAccessServiceClient proxy, string prod_no)
        {
            // The begin and end keys are identical, so the search is limited to one exact phcode
            // and prod_no pair, and only the first match is used.
            var req = new FindRecordsRequest()
            {
                Table = "PRODUCT1",
                KeyNumber = 1,
                BeginKeyFields = new Field[] {
                      new Field(){ Name="phcode", Value=Consts.DEFAULT_BUSINESS_CODE},
                      new Field(){ Name="prod_no", Value=prod_no}
                  },
                EndKeyFields = new Field[] {
                      new Field(){ Name="phcode", Value=Consts.DEFAULT_BUSINESS_CODE},
                      new Field(){ Name="prod_no", Value=prod_no}
                  },
                MaximumCount = 10
            };
            var resp = proxy.LegacyFindRecords(req);
            if (resp.Records != null && resp.Records.Length > 0)
                return popDrug(resp.Records[0]);
            return null;
        }

        public override void Import(LegacyDataAccessServiceClient proxy)
        {
            var req = new FindRecordsRequest()
            {
                Table = "PRODUCT1",
                KeyNumber = 1,
                MaximumCount = 10000
            };
            var resp = proxy.LegacyFindRecords(req);
            while (resp.Records != null && resp.Records.Length > 0)
            {
                if (resp.Records != null)
                {
                    foreach (var r in resp.Records)
                    {
                        Add(r);
                    }
                }

                // The next page starts at the last record's phcode and its prod_no plus one, so
                // 1234 becomes 1235. prod_no must parse as an integer, or int.Parse throws and the
                // import stops.
                var lastR = resp.Records.Last();
                req.BeginKeyFields = new Field[] {
                      new Field(){ Name="phcode", Value=lastR.Fields.Single(f=>f.Name=="phcode").Value},
                      new Field(){ Name="prod_no", Value=(
                        int.Parse(lastR.Fields.Single(f=>f.Name=="prod_no").Value)+1).ToString(CultureInfo.InvariantCulture)
                      }
                  };
                resp = proxy.LegacyFindRecords(req);
            }
        }

        public override void Export()
        {
            // File.CreateText overwrites any existing file. The logs folder is resolved against
            // the current working directory and must already exist.
            var file = Path.Combine("logs", "drugs.csv");
            using (TextWriter writer = File.CreateText(file))
            {
                var csv = new CsvHelper.CsvWriter(writer);
                csv.WriteRecords(data);
            }
        }
    }
}
