/*
 * Import pages through the CUSTOMER table for the configured business code, 2000 rows per request,
 * starting at the configured last patient id. Add turns each record that passes its status and
 * duplicate checks into a Patient in the private data list. It cuts title, ward, Medicare,
 * concession, safety-net and repat numbers out of fixed character ranges in the care and notes
 * fields. Facility and doctor codes come from the lists held in the import parameters. Export
 * saves the list and then sets it to null, so a later Add on the same instance throws
 * NullReferenceException.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using NLog;
using System;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;

namespace Ralderex.Agent.Controllers
{
    public class RalderexPatientController : DataBaseController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by Add during Import; saved, cleared and released by Export.
        /// </summary>
        List<Patient> data = new List<Patient>();

        public RalderexPatientController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            logger.Debug("enter RalderexPatientController.Import");

            OnChanged(_postMessage("Importing patients...",-1,-1));
            
            int fromIndex = _param.Config.LastPatientId;

            FindRecordsRequest request = new FindRecordsRequest
            {
                Table = "CUSTOMER",
                KeyNumber = 1,
                MaximumCount = 2000,
                BeginKeyFields = new Field[] 
                    { 
                        new Field 
                        { 
                            Name = "phcode", 
                            Value = _param.Config.RalderexBusinessCode 
                        },
                       new Field 
                        { 
                            Name = "cust_code", 
                            Value = fromIndex.ToString() 
                        }                       
                    },
                // Inclusive, and only the business code: the range ends with its last customer.
                EndKeyFields = new Field[] 
                    { 
                        new Field 
                        { 
                            Name = "phcode", 
                            Value = _param.Config.RalderexBusinessCode 
                        }
                    }
            };

            // Customer codes already added in this Import call; a fresh list each call, so repeats
            // are only caught within one run.
            List<int> usedPatientID = new List<int>();

            FindRecordsResponse response = proxy.LegacyFindRecords(request);

            while (response.Records != null)
            {
                int count = response.Records.Count();
                
                if (count == 0)
                {
                    break;
                }

                OnChanged(_postMessage("Retriving patient data from Ralderex...",-1,-1));
                foreach (var record in response.Records)
                {
                    Add(record, usedPatientID);
                }

                //move the start index
                var lastRecord = response.Records.Last();
                string lastPatientId = lastRecord.ToZ("cust_code");

                int id = 0;

                // The next page starts one past the last row's cust_code, e.g. "1234" gives
                // "1235"; a code that does not parse as an int ends the import.
                if (int.TryParse(lastPatientId, out id))
                {
                    lastPatientId = (++id).ToString();
                    response.Records = null;                 

                    // Only the begin key moves; the end key set in the first request stays in
                    // place for every page.
                    request.BeginKeyFields = new Field[] 
                        { 
                            new Field 
                            { 
                                Name = "phcode", 
                                Value = _param.Config.RalderexBusinessCode 
                            },
                            new Field 
                            { 
                                Name = "cust_code", 
                                Value = lastPatientId 
                            }                       
                        };

                    response = proxy.LegacyFindRecords(request);
                }
                else
                {
                    //cant parase the end side of the cust_code
                    break;
                }
            }
        }

        /// <summary>
        /// Skips the record unless its status is exactly "00". It also skips a customer code
        /// already in usedPatientId, so the first record for a code wins. Otherwise it maps the
        /// record and appends it to data.
        /// </summary>
        public void Add(Record record, List<int> usedPatientId)
        {
            string nursingHomeId = record.ToZ("care");
            string notes05 = record.ToZ("notes_05");
            string notes07 = record.ToZ("notes_07");
            string notes09 = record.ToZ("notes_09");

            string status = Utils.ToZ(notes07, 0, 1);

            // Every status other than "00", "05" included, returns here.
            if (status != "00" || status == "05")            
            {
                return;
            }

            Patient patient = new Patient();
            patient.PatientId = record.ToInt("cust_code");

            if (usedPatientId.Contains(patient.PatientId))
            {
                return;
            }
            else
            {
               usedPatientId.Add(patient.PatientId);
            }

            patient.Type = status;

            patient.FirstName = record.ToZ("first_n");
            patient.LastName = record.ToZ("last_n");
            patient.Address = record.ToZ("street");
            patient.Suburb = record.ToZ("suburb");
            patient.Postcode = record.ToZ("postcode");

            patient.State = record.ToZ("state");
            patient.PhoneNumer = record.ToZ("phone");
            patient.FaxNumber = record.ToZ("fax");
            patient.WorkNumer = record.ToZ("phone_w");
            patient.DOB = record.ToDateTime("dob");
            patient.Gender = record.ToZ("sex");

            // The leading digits of the care field give a facility id. findFacilityCode maps that
            // id to a code, or keeps the id as text.
            patient.FacilityCode = findFacilityCode(Utils.ToInt(nursingHomeId,0,9));//In Ralderex the first one is patient to facility cross reference
            //notes_05 contain complex fields
            //0-4 title
            //40-49 doctor ID
            patient.Title = Utils.ToZ(notes05, 0, 5);

            // Ward is two slices of the care field joined with no separator.
            patient.Ward = Utils.ToZ(nursingHomeId, 10, 14) + Utils.ToZ(nursingHomeId, 40, 49);

            //10-24 medicare card number
            //35-49 concession number
            patient.MedicareCardNo = Utils.ToZ(notes07, 10, 24);
            patient.ConcessionNo = Utils.ToZ(notes07, 35, 49);

            //0-14 safety net number
            //35-49 repat number
            patient.SafetyNetNo = Utils.ToZ(notes09, 0, 14);
            patient.RepatNo = Utils.ToZ(notes09, 35, 49);

            // The trimmed slice is compared as text against each doctor Id's ToString, so "0042"
            // would not match a doctor with Id 42.
            patient.DoctorCode = getDoctorCode(Utils.ToZ(notes05, 40, 49).Trim());

            // Only status "00" gets past the check above, so Status is set to "A" here.
            patient.Status = status == "05" ? "X" : "A";

            data.Add(patient);

            OnChanged(_postMessage(string.Format("{0} patients found", data.Count()), patient.PatientId, -1));
        }

        /// <summary>
        /// Linear search of _param.Doctors for the first doctor whose Id as text equals doctorId.
        /// Returns that doctor's code, or an empty string when the list is null or nothing matches.
        /// </summary>
        private string getDoctorCode(string doctorId)
        {
            string doctorCode = "";

            if (_param.Doctors == null)
            {
                return doctorCode;
            }

            foreach (var doctor in _param.Doctors)
            {
                if (doctor.Id.ToString().Equals(doctorId))
                {
                    doctorCode = doctor.Code;
                    break;
                }
            }

            return doctorCode;
        }

        /// <summary>
        /// Linear search of _param.Facilities by numeric id. Falls back to the id itself as text,
        /// e.g. 12 stays "12", when the list is null or nothing matches.
        /// </summary>
        private string findFacilityCode(int facilityId)
        {
            string facilityCode = facilityId.ToString();

            if (_param.Facilities == null)
            {
                return facilityCode;
            }

            foreach (var facility in _param.Facilities)
            {
                if (facility.Id == facilityId)
                {
                    facilityCode = facility.Code;
                    break;
                }
            }

            return facilityCode;
        }

        /// <summary>
        /// Data is cleared and nulled only after Save returns, so the saved patients are dropped
        /// from memory and this instance cannot collect more.
        /// </summary>
        public override void Export()
        {
            OnChanged(_postMessage("Writing to patient table...", -1, -1));

            PatientStore store = new PatientStore(_param.VFPConnectionString,_param.Config.DataExportFolder);
            store.Updated += new UpdateEventHandler(_showProgress);
            store.Save(data);
            store.Dispose();

            data.Clear();
            data = null;

        }
    }
}
