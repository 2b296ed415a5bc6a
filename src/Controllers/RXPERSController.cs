/*
 * Loads the RXPERS lookup table and sorts each record by its type code into doctors, facilities,
 * interventions, sig codes or formulations. Import pages through the table and passes every record
 * to Add. Export saves only the doctor and facility lists, each through its own store. The sig
 * dictionary stays in memory so that TranslateDirection can expand directions after Import has
 * run, and the intervention dictionary is public and keyed by code.
 */
using Agent.DL;
using Agent.Models;
using Ralderex.Agent.DataAccessApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ralderex.Agent.Controllers
{
    // RXPERS
    // The RXPERS table stores many important pieces of information. Much of this information is set up in Manage Rx and used throughout the system.
    //Contents of the RXPERS table
    //Elements       Type
    //SEQNUMB      Integer
    //TYPE             Character
    //RCODE          Character
    //NAME            Character
    //NAME2          Character
    //STREET         Character
    //STREET2      Character
    //SUBURB        Character
    //STATE           Character
    //POSTCODE    Character
    //PHONE           Character
    //FAX               Character
    //CO_CODE     Character

    public class RXPERSController : BaseController
    {

        private List<Facility> facilities = new List<Facility>();
        private List<Doctor> doctors = new List<Doctor>();
        /// <summary>
        /// Keyed by rcode and filled by Add. TranslateDirection reads it, so it stays empty until
        /// Import has run.
        /// </summary>
        public Dictionary<string, Sig> sigs = new Dictionary<string, Sig>();
        public Dictionary<string, Intervention> interventions = new Dictionary<string, Intervention>();
        private List<Formulation> forms = new List<Formulation>();

        public RXPERSController(ImportParameter param) : base(param)
        {

        }

        public override void Import(LegacyDataAccessServiceClient proxy)
        {
            var req = new FindRecordsRequest()
            {
                Table = "RXPERS",
                KeyNumber = 1,
                MaximumCount = 10000
            };

            var resp = proxy.LegacyFindRecords(req);

            // Pages continue until a request returns no records. No end key is set, so the scan
            // covers the rest of the table.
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
                var lastId = Utils.ToInt(lastR, "seqnumb") + 1;
                // The next page begins just past the last record, at its type and the next
                // seqnumb, so no record is read twice.
                req.BeginKeyFields = new Field[] {
                      new Field(){ Name="type", Value=Utils.ToZ(lastR, "type")},
                      new Field(){ Name="seqnumb", Value=lastId.ToString()}
                  };
                resp = proxy.LegacyFindRecords(req);
            }
        }

        /// <summary>
        /// Each record lands in at most one collection. Type codes other than 2, 4, 5, 6 and 8 are
        /// dropped without notice.
        /// </summary>
        public override void Add(Record record)
        {
            var type = Utils.ToZ(record, "type");
            if (type == "2")
            {
                var d = new Doctor();
                d.Id = Utils.ToInt(record, "seqnumb");
                d.Code = Utils.ToZ(record, "rcode");
                d.Name = Utils.ToZ(record, "name");
                // Doctor rows reuse the street, street2 and co_code columns of the shared RXPERS
                // layout for the address and the registration number.
                d.Address = Utils.ToZ(record, "street");
                d.Address2 = Utils.ToZ(record, "street2");
                d.Suburb = Utils.ToZ(record, "suburb");
                d.Postcode = Utils.ToZ(record, "postcode");
                d.State = Utils.ToZ(record, "state");
                d.PhoneNumber = Utils.ToZ(record, "phone");
                d.FaxNumber = Utils.ToZ(record, "fax");
                d.RegistrationNumber = Utils.ToZ(record, "co_code");
                this.doctors.Add(d);
                return;
            }

            if (type == "4")
            {
                var f = new Facility();
                f.Id = Utils.ToInt(record, "seqnumb");
                f.Code = Utils.ToZ(record, "rcode");
                f.Name = Utils.ToZ(record, "name");
                this.facilities.Add(f);
                return;
            }

            if (type == "5")
            {
                var i = new Intervention();
                i.Id = Utils.ToInt(record, "seqnumb");
                i.Code = Utils.ToZ(record, "rcode");
                i.Reason = Utils.ToZ(record, "name");
                // Dictionary.Add throws ArgumentException when an rcode repeats, which stops the
                // import. The lists used for the other types accept duplicates.
                this.interventions.Add(i.Code, i);
                return;
            }

            if (type == "6")
            {
                var sig = new Sig();
                sig.Id = Utils.ToInt(record, "seqnumb");
                sig.Code = Utils.ToZ(record, "rcode");
                sig.Name1 = Utils.ToZ(record, "name");
                sig.Name2 = Utils.ToZ(record, "name2");
                this.sigs.Add(sig.Code, sig);
                return;
            }

            if (type == "8")
            {
                var f = new Formulation();
                f.Id = Utils.ToInt(record, "seqnumb");
                f.Code = Utils.ToZ(record, "rcode");
                f.Description = Utils.ToZ(record, "name");
                // For formulations, the street and street2 columns carry the singular and plural
                // form text.
                f.SingularForm = Utils.ToZ(record, "street");
                f.PluralForm = Utils.ToZ(record, "street2");
                this.forms.Add(f);
                return;
            }
        }

        public override void Export()
        {
            // The stores are created, saved and disposed one after another, facilities first.
            // Sigs, interventions and formulations are not written here.
            var fs = new FacilityStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            fs.Save(this.facilities);
            fs.Dispose();

            var ds = new DoctorStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            ds.Save(this.doctors);
            ds.Dispose();
        }

        /// <summary>
        /// Splits the direction on single spaces and replaces each token found in sigs with its
        /// Name1 and Name2, skipping any empty name. Unknown tokens are kept as they are. For
        /// example, if sig "BD" holds Name1 "twice" and Name2 "daily", then "1 BD" becomes "1 twice
        /// daily". Each piece is followed by a space, and the final Trim removes the one at the
        /// end.
        /// </summary>
        public string TranslateDirection(string direction)
        {
            var sb = new StringBuilder();
            var sigs = direction.Split(new char[] { ' ' });
            foreach (var s in sigs)
            {
                if (this.sigs.ContainsKey(s))
                {
                    if (!string.IsNullOrEmpty(this.sigs[s].Name1))
                    {
                        sb.Append(this.sigs[s].Name1);
                        sb.Append(" ");
                    }
                    if (!string.IsNullOrEmpty(this.sigs[s].Name2))
                    {
                        sb.Append(this.sigs[s].Name2);
                        sb.Append(" ");
                    }
                }
                else
                {
                    sb.Append(s);
                    sb.Append(" ");
                }
            }

            return sb.ToString().Trim();
        }
    }
}
