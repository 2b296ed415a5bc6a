/*
 * Reads products from the PRODUCT1 table through the legacy data access proxy, maps each record to
 * a Drug, collects them, and Export writes the collection as CSV with CsvHelper. popDrug does the
 * field mapping for both the paged bulk Import and the single-product FindDrug. It also translates
 * form codes through the parameter's Formulations lookup. Add is public, so callers can also feed
 * records in one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using Agent.DL;
using System.Globalization;
using System.IO;
using CsvHelper;

namespace Ralderex.Agent.Controllers
{
    /// <summary>
    /// Exports Product table to csv.
    /// </summary>
    public class RalderexDrugController : DataBaseController
    {

        List<Drug> data = new List<Drug>();

        public RalderexDrugController(ImportParameter param)
            : base(param)
        {
        }

        /// <summary>
        /// Adds the drug of one record to the drug list.
        /// </summary>
        /// <param name="record"></param>
        public void Add(Record record)
        {
            Drug d = popDrug(record);
            if(d != null){
            	data.Add(d);
            }
            
        }

        private Drug popDrug(Record record)
        {
            // Single throws if the record has no dispset field, or more than one.
            string dispset = record.Fields.Single(f => f.Name == "dispset").Value;
            

            Drug drug = new Drug();
            drug.Code = Utils.ToZ(record,"prod_no").Trim();
            drug.Barcode = Utils.ToZ(record, "prdbar").Trim();
            drug.DrugName = Utils.ToZ(record, "name").Trim();
            drug.GenericCode = Toolkit.SetEmptyIfTooShort(Utils.ToZ(record, "_generic").Trim());
            drug.Form = Utils.ToZ(record, "rxform").Trim();
            drug.AUSTR = Toolkit.SetEmptyIfTooShort(Utils.ToZ(record, "pm").Trim());
            drug.PackSize = Utils.ToInt(record,"qty1");
           
            // Schedule is the third character of dispset; for example, "XY4" gives "4". Shorter
            // values leave Schedule unset.
            if (dispset.Length >= 3)
            {
                drug.Schedule = dispset.Substring(2, 1);
            }
            // A form code found in Formulations is replaced by its description; an unknown code
            // stays as the raw code.
            if (_param.Formulations.ContainsKey(drug.Form))
            {
                Formulation f = _param.Formulations[drug.Form];
                drug.Form = f.Description;
            }
            
            return drug;

        }

      
        /// <summary>
        /// 查找产品目录中的一个Drug.
        /// </summary>
        /// <returns></returns>
        public Drug FindDrug(LegacyDataAccessServiceClient proxy, string prod_no)
        {
            // The begin and end keys are identical, so the range covers only this business code
            // and prod_no. Only the first record returned is mapped. This method uses the proxy
            // passed in, not the inherited one.
            FindRecordsRequest request = new FindRecordsRequest()
            {
                Table = "PRODUCT1",
                KeyNumber = 1,
                BeginKeyFields = new Field[] { new Field (){ Name = "phcode", Value = _param.Config.RalderexBusinessCode},
                    new Field(){Name="prod_no",Value=prod_no} },
                EndKeyFields = new Field[] { new Field (){ Name = "phcode", Value = _param.Config.RalderexBusinessCode},
                    new Field(){Name="prod_no",Value=prod_no} },
                MaximumCount = 10
            };
            // Returns null when no record matches.
            FindRecordsResponse response = proxy.LegacyFindRecords(request);
            if (response.Records != null && response.Records.Length > 0)
            {
                return popDrug(response.Records[0]);

            }
            return null;

        }
        /// <summary>
        /// Gets all Ralderex Drugs found in the database.
        /// </summary>
        public override void Import()
        {
            // The first request has no begin key, so paging starts at the beginning of key 1, with
            // up to 10000 records per call.
            FindRecordsRequest request = new FindRecordsRequest()
            {
                Table = "PRODUCT1",
                KeyNumber = 1,
                MaximumCount = 10000
            };
            FindRecordsResponse response = proxy.LegacyFindRecords(request);
            // The loop ends when a page comes back null or empty.
            while (response.Records != null)
            {
                int size = response.Records.Count();
                if (size == 0)
                {
                    return;
                }

                if (response.Records != null)
                {
                    foreach (Record record in response.Records)
                    {
                        Add(record);
                    }
                }
                // The next page starts at the last record's phcode with prod_no + 1; for example,
                // a last prod_no of "1234" makes the next page begin at "1235". int.Parse throws
                // if prod_no is not an integer.
                Record lastRecord = response.Records.Last();
                request.BeginKeyFields = new Field[] {new Field{Name = "phcode",Value=lastRecord.Fields.Single(f=>f.Name=="phcode").Value},
                new Field{Name="prod_no",Value=(int.Parse(lastRecord.Fields.Single(f => f.Name == "prod_no").Value) + 1).ToString(CultureInfo.InvariantCulture) }  };

                response = proxy.LegacyFindRecords(request);
            }




        }
        public override void Export()
        {
            // The relative path resolves against the current directory. File.CreateText overwrites
            // an existing file, and throws if the logs folder does not exist.
            string csvFile = Path.Combine("logs", "drugs.csv");
            using (TextWriter stream = File.CreateText(csvFile))
            {
                CsvWriter csv = new CsvWriter(stream);
                csv.WriteRecords(data);


            }

        }


    }
}
