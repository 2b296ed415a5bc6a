/*
 * Reads dispensing records from the RXDATA table from a start date onward, keeps the scripts that
 * pass the status and namekey2 checks, and saves them through ScriptStore. Import stores the
 * client in _proxy before paging, because Add uses that client to look up each script's drug with
 * DrugController.FindDrug. Add therefore only works once Import has begun. Export passes the
 * collected list and a second connection string to the store.
 */
using Agent.DL;
using Agent.Models;
using CsvHelper;
using Ralderex.Agent.DataAccessApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralderex.Agent.Controllers
{
    // RXDATA
    public class ScriptController : BaseController
    {
        private List<Script> data = new List<Script>();
        private LegacyDataAccessServiceClient _proxy;

        public ScriptController(ImportParameter param) : base(param)
        {

        }

        public override void Add(Record record)
        {
            var status = Utils.ToZ(record, "status");
            // Only records whose status starts with 2 go further. An empty status is rejected
            // before Substring, which would throw on it.
            if (status.Length == 0 || status.Substring(0, 1) != "2")
                return;

            var namekey2 = Utils.ToZ(record, "namekey2");
            // namekey2 must be non-empty and must not start with X. Its first letter is tested
            // again below to set the deferred flag.
            if (namekey2.Length == 0 || namekey2.Substring(0, 1) == "X")
                return;


            var notes_01 = Utils.ToZ(record, "notes_01");
            var notes_02 = Utils.ToZ(record, "notes_02");
            var notes_03 = Utils.ToZ(record, "notes_03");
            var notes_05 = Utils.ToZ(record, "notes_05");
            var s = new Script();
            s.ScriptNumber = Utils.ToInt(record, "seqnumb");
            s.DateDispensed = Utils.ToDateTime(record, "sale_date");
            s.PatientId = Utils.ToInt(record, "cust_code");
            s.PreviousScriptNumber =  Utils.ToInt(record, "rxscript");
            s.DrugCode = Utils.ToZ(record, "prod_no");
            s.GenericCode = Utils.ToZ(record, "r_genr");
            s.Qty = Utils.ToDouble(record, "qty1");
            s.NumOfRepeats = Utils.ToInt(record, "qty3");
            s.FacilityCode = Utils.ToInt(record, "r_loct").ToString();
            s.Direction1 = notes_01;
            s.Direction2 = notes_02;
            s.Direction3 = notes_03;

            //U - Unsubstituted
            //S - Substituted
            //X - Unavailable
            //D - Deferred
            //E - Commenced
            //C - Complete

            if (namekey2.Substring(0, 1) == "D")
                s.IsDeferred = true;

            // Each kept script costs one extra lookup request. Drug stays null when the product is
            // missing or its dispset does not start with Y.
            var ctrl = new DrugController(_param);
            s.Drug = ctrl.FindDrug(_proxy, s.DrugCode);

            this.data.Add(s);
        }

        public override void Import(LegacyDataAccessServiceClient proxy)
        {
            _proxy = proxy;
            // Key number 2 is searched from FromDate, written with the invariant culture as a
            // two-digit day, a two-digit month and a four-digit year. No end key is set, so paging
            // runs to the end of the table.
            var req = new FindRecordsRequest()
            {
                Table = "RXDATA",
                KeyNumber = 2,
                BeginKeyFields = new Field[] {
                      new Field(){ Name="sale_date", Value=_param.FromDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}
                  },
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

                var lastR = resp.Records.Last();
                // Only seqnumb is incremented. sale_date and scriptno are copied as they were
                // read.
                var lastId = Utils.ToInt(lastR, "seqnumb");
                // The next page starts just past the last record: its sale date and scriptno, and
                // the next seqnumb.
                req.BeginKeyFields = new Field[] {
                      new Field(){ Name="sale_date", Value=Utils.ToZ(lastR, "sale_date")},
                      new Field(){ Name="scriptno", Value=Utils.ToZ(lastR, "scriptno")},
                      new Field(){ Name="seqnumb", Value=(lastId + 1).ToString(CultureInfo.InvariantCulture)}
                  };
                resp = proxy.LegacyFindRecords(req);
            }
        }

        public override void Export()
        {

            var ss = new ScriptStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            ss.Save(this.data, _param.PPPSQLConnectionString);
            ss.Dispose();
        }
    }
}
