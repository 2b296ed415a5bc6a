/*
 * Import pages through the RXPERS table over the data-access proxy for record types "2", "4" and
 * "8", in turn. Add sorts each returned record by its type field into the public doctors list,
 * facilities list or forms dictionary. Export then writes only the facilities and doctors to their
 * stores, so Import has to run first; forms stay in memory. TranslateDirection is separate from
 * that flow: it rebuilds a space-separated direction, swapping each tag found in sigs for that
 * entry's names.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ralderex.Agent.Controllers
{
    public class RalderexFacilityDoctorController:DataBaseController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Add appends here during Import and Export reads the lists; nothing in this class clears
        /// them, so a second Import on the same instance adds every record again.
        /// </summary>
        public List<Facility> facilities = new List<Facility>();
        public List<Doctor> doctors = new List<Doctor>();

        /// <summary>
        /// Nothing in the program fills this dictionary, so TranslateDirection passes every tag
        /// through unchanged unless another caller adds entries.
        /// </summary>
        public Dictionary<string, Sig> sigs = new Dictionary<string, Sig>();
        public Dictionary<string, Intervention> interventions = new Dictionary<string, Intervention>();

        /// <summary>
        /// Keyed by the type 8 record's seqnumb as text, e.g. 17 becomes "17"; Add uses
        /// Dictionary.Add, which throws ArgumentException when the same key arrives twice.
        /// </summary>
        public Dictionary<string, Formulation> forms = new Dictionary<string, Formulation>();

        public RalderexFacilityDoctorController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            logger.Debug("enter RalderexFacilityDoctorController.Import");

            OnChanged(_postMessage("Importing facilities and doctors...", -1, -1));

            // The three types load one after another; only type 2 starts from the configured last
            // doctor id, while types 4 and 8 start at seqnumb 1.
            loadData("2", 2000);
            loadData("4", 2000);
            loadData("8", 2000);
        }

        /// <summary>
        /// Fetches one record type in windows of GAP seqnumb values. Each request asks for at most
        /// GAP rows keyed by type and a seqnumb running from fromIndex to toIndex. After each page
        /// the window slides to start one past the last row's seqnumb. The loop stops on null or
        /// empty Records, so a stretch of more than GAP seqnumbs with no rows of this type ends the
        /// load.
        /// </summary>
        private void loadData(string type, int GAP)
        {
            logger.Debug("enter loadData {0}", type);
            int fromIndex = 1;
            if (type.Equals("2"))
            {
                fromIndex = _param.Config.LastDoctorId;
            }

            // With fromIndex 1 and GAP 2000, toIndex is 2000.
            int toIndex = fromIndex + GAP - 1;

            FindRecordsRequest request = new FindRecordsRequest
            {
                Table = "RXPERS",
                KeyNumber = 1,
                MaximumCount = GAP,
                BeginKeyFields = new Field[] 
                { 
                    new Field 
                    { 
                        Name = "type", 
                        Value = type 
                    },
                     new Field 
                    { 
                        Name = "seqnumb", 
                        Value = fromIndex.ToString() 
                    }
                },
                EndKeyFields = new Field[] 
                { 
                    new Field 
                    { 
                        Name = "type", 
                        Value = type 
                    },
                     new Field 
                    { 
                        Name = "seqnumb", 
                        Value = toIndex.ToString() 
                    }
                }
            };

            FindRecordsResponse response = proxy.LegacyFindRecords(request);

            int totalCount = 0;

            while (response.Records != null)
            {
                int count = response.Records.Count();

                if (count == 0)
                {
                    break;
                }

                totalCount += count;
                logger.Debug("totalCount = {0}", totalCount);

                OnChanged(_postMessage("Retriving data from Ralderex...", -1, -1));
                foreach (var record in response.Records)
                {
                    Add(record);
                }

                //move the start index
                var lastRecord = response.Records.Last();
                // Trace: if the last row has seqnumb 1873, the next window runs from 1874 to 3873.
                fromIndex = lastRecord.ToInt("seqnumb") + 1;
                toIndex = fromIndex + GAP - 1;

                // Both key arrays are rebuilt with the same type, so the window never moves into
                // another record type.
                request.BeginKeyFields = new Field[] 
                { 
                    new Field 
                    { 
                        Name = "type", 
                        Value = type 
                    },
                     new Field 
                    { 
                        Name = "seqnumb", 
                        Value = fromIndex.ToString() 
                    }
                };

                request.EndKeyFields = new Field[] 
                { 
                    new Field 
                    { 
                        Name = "type", 
                        Value = type 
                    },
                     new Field 
                    { 
                        Name = "seqnumb", 
                        Value = toIndex.ToString() 
                    }
                };

                response.Records = null;
                response = proxy.LegacyFindRecords(request);
            }

            logger.Debug("exit loadData {0}", type);
        }

        /// <summary>
        /// Maps one RXPERS record by its type field. Type 2 becomes a Doctor, 4 a Facility and 8 a
        /// Formulation. Type 3 is accepted and ignored, and any other type is only logged. Fields
        /// are read by column name.
        /// </summary>
        public void Add(Record record)
        {
            string type = record.ToZ("type");

            //doctor
            if (type == "2")
            {
                Doctor doctor = new Doctor();

                doctor.Id = record.ToInt("seqnumb");
                // Only the code is trimmed for doctors; name and address fields are kept as read,
                // unlike the facility and form fields below.
                doctor.Code = record.ToZ("rcode").Trim();
                doctor.Name = record.ToZ("name");
                doctor.Address = record.ToZ("street");
                doctor.Address2 = record.ToZ("street2");
                doctor.Suburb = record.ToZ("suburb");

                doctor.Postcode = record.ToZ("postcode");
                doctor.State = record.ToZ("state");
                doctor.PhoneNumber = record.ToZ("phone");
                doctor.FaxNumber = record.ToZ("fax");
                doctor.RegistrationNumber = record.ToZ("co_code");

                this.doctors.Add(doctor);

                // The doctor's Id goes into the progress message as its third argument.
                OnChanged(_postMessage(string.Format("{0} doctors found", doctors.Count()), -1, doctor.Id));
            }
            else if (type == "4")
            {
                Facility facility = new Facility();
                facility.Id = record.ToInt("seqnumb");
                facility.Code = record.ToZ("rcode").Trim();
                facility.Name = record.ToZ("name").Trim();
                this.facilities.Add(facility);

                OnChanged(_postMessage(string.Format("{0} facilities found", facilities.Count()), -1, -1));
            }
            else if(type == "3")
            {
                //sig
            }
            else if (type == "8")
            {
                //form
                Formulation form = new Formulation();
                form.Id = record.ToInt("seqnumb");
                form.Code = record.ToZ("rcode").Trim();
                form.Description = record.ToZ("name").Trim();
                // For formulations, the street and street2 columns carry the singular and plural
                // form text.
                form.SingularForm = record.ToZ("street").Trim();
                form.PluralForm = record.ToZ("street2").Trim();
                forms.Add(form.Id.ToString(),form);
            }
            else
            {
                // An unexpected type is logged as a warning holding only the type text, and the
                // record is dropped.
                logger.Warn(type);
            }
        }

        /// <summary>
        /// Writes facilities first and then doctors. Each write goes through its own store, whose
        /// Updated events feed _showProgress. Each store is disposed right after Save returns, so
        /// an exception from Save skips that Dispose. The forms dictionary is not written here.
        /// </summary>
        public override void Export()
        {
            OnChanged(_postMessage("Writing to facility table...", -1, -1));

            FacilityStore facilityStore = new FacilityStore(_param.VFPConnectionString,_param.Config.DataExportFolder);
            facilityStore.Updated += new UpdateEventHandler(_showProgress);
            facilityStore.Save(this.facilities);
            facilityStore.Dispose();

            OnChanged(_postMessage("Writing to doctor table...", -1, -1));
            
            DoctorStore doctorStore = new DoctorStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            doctorStore.Updated += new UpdateEventHandler(_showProgress);
            doctorStore.Save(this.doctors);
            doctorStore.Dispose();
        }

        /// <summary>
        /// Splits direction on single spaces and rebuilds it. A tag found in sigs is replaced by
        /// that entry's non-empty Name1 and Name2; any other tag is copied unchanged. Every piece
        /// gets a trailing space, and the final Trim removes the last one. Example: with "bd"
        /// mapped to Name1 "twice" and Name2 "daily", "1 bd" becomes "1 twice daily". Two spaces in
        /// a row give an empty tag that adds one space, so inner runs of spaces survive. A null
        /// direction throws NullReferenceException.
        /// </summary>
        public string TranslateDirection(string direction)
        {
            StringBuilder builder = new StringBuilder();

            var tags = direction.Split(' ');
            foreach (var tag in tags)
            {
                if (sigs.ContainsKey(tag))
                {
                    Sig sig = sigs[tag];
                    // A matching entry whose two names are both empty adds nothing, so its tag
                    // disappears from the result.
                    if (!string.IsNullOrEmpty(sig.Name1))
                    {
                        builder.Append(sig.Name1);
                        builder.Append(" ");
                    }

                    if (!string.IsNullOrEmpty(sig.Name2))
                    {
                        builder.Append(sig.Name2);
                        builder.Append(" ");
                    }
                }
                else
                {
                    //not a abbrev or not defined in the sig dictionary
                    builder.Append(tag);
                    builder.Append(" ");
                }
            }

            return builder.ToString().Trim();
        }
    }
}
