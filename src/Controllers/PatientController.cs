/*
 * Reads customer records from the CUSTOMER table, turns person-type customers into Patient objects
 * and saves them through PatientStore. Import pages through the table by key and passes every
 * record to Add, which filters and maps it into the in-memory list. Export hands the whole list to
 * the store in one call. Many patient fields come from fixed position ranges inside the
 * notes_care, notes_05, notes_07 and notes_09 text fields.
 */
using Agent.DL;
using Agent.Models;
using Ralderex.Agent.DataAccessApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralderex.Agent.Controllers
{
    public class PatientController : BaseController
    {
        private List<Patient> data = new List<Patient>();

        public PatientController(ImportParameter param) : base(param)
        {
            
        }

        public override void Import(LegacyDataAccessServiceClient proxy)
        {
            var req = new FindRecordsRequest()
            {
                Table = "CUSTOMER",
                KeyNumber = 1,
                MaximumCount = 10000
            };

            var resp = proxy.LegacyFindRecords(req);

            // The loop ends only when a page comes back empty or null. No end key is set, so each
            // request runs on to the end of the table.
            while (resp.Records != null && resp.Records.Length > 0)
            {
                if (resp.Records != null)
                {
                    foreach (var r in resp.Records)
                    {
                        Add(r);
                    }
                }

                // Paging restarts just past the last record, at its phcode and the next cust_code.
                var lastR = resp.Records.Last();
                var lastId = Utils.ToInt(lastR, "cust_code") + 1;
                req.BeginKeyFields = new Field[] {
                      new Field(){ Name="phcode", Value=Utils.ToZ(lastR, "phcode")},
                      new Field(){ Name="cust_code", Value=lastId.ToString()}
                  };
                resp = proxy.LegacyFindRecords(req);
            }
        }

        public override void Add(Record record)
        {
            var notes_care = Utils.ToZ(record, "care");
            var notes_05 = Utils.ToZ(record, "notes_05");
            var notes_07 = Utils.ToZ(record, "notes_07");
            var notes_09 = Utils.ToZ(record, "notes_09");

            // The type code is read from notes_07, and only records whose type is "00" get past
            // the check below.
            var type = Utils.ToZ(notes_07, 0, 1);
            if (type != "00" || type == "05") //only get person patient in Legacy
                return;

            var p = new Patient();
            p.PatientId  = Utils.ToInt(record, "cust_code");
            p.Type = type;
            p.FirstName = Utils.ToZ(record, "first_n");
            p.LastName = Utils.ToZ(record, "last_n");
            p.Address = Utils.ToZ(record, "street");
            p.Suburb = Utils.ToZ(record, "suburb");
            p.Postcode = Utils.ToZ(record, "postcode");
            p.State = Utils.ToZ(record, "state");
            p.PhoneNumer = Utils.ToZ(record, "phone");
            p.FaxNumber = Utils.ToZ(record, "fax");
            p.WorkNumer = Utils.ToZ(record, "phone_w");
            p.DOB = Utils.ToDateTime(record, "dob");
            p.Gender = Utils.ToZ(record, "sex");
            // FacilityCode is converted to an int and then back to text, so it holds the numeric
            // form of that notes_care range.
            p.FacilityCode = Utils.ToInt(notes_care, 0, 9).ToString();
            // Ward joins two separate ranges of notes_care end to end, with no separator between
            // them.
            p.Ward = Utils.ToZ(notes_care, 10, 14) + Utils.ToZ(notes_care, 40, 49);
            p.MedicareCardNo = Utils.ToZ(notes_07, 10, 24);
            p.ConcessionNo = Utils.ToZ(notes_07, 35, 49);
            p.SafetyNetNo = Utils.ToZ(notes_09, 0, 14);
            p.RepatNo = Utils.ToZ(notes_09, 35, 49);
            p.DoctorCode = Utils.ToZ(notes_05, 40, 49);

            p.Status = (type == "05") ? "X" : "A";//05 not current

            this.data.Add(p);
        }

        public override void Export()
        {
            // The store takes the connection string and export folder from the shared parameters
            // and is disposed right after Save.
            var ds = new PatientStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            ds.Save(this.data);
            ds.Dispose();
        }
    }
}
