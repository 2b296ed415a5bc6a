/*
 * Import reads active clients, numbered from the configured last patient id upward, out of the SQL
 * Server Clients table. Columns are mapped by position into Patient objects in the private data
 * list. The doctor GUID becomes a code through GuidToZ, and the nursing home GUID through the
 * DBreeze facilities table. Export writes the collected patients to the patient store.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using DBreeze.DataTypes;
using DBreeze.Transactions;
using NLog;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace Ralderex.Agent.Controllers
{
    public class ZPatientController : DataBaseController
    {
        List<Patient> data = new List<Patient>();

        public ZPatientController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            // The >= bound makes the configured last id itself part of the result, so that client
            // is read again.
            string sql = string.Format(@"
select no, firstname, surname, birthdate, 
sex, PostalAddress, PostalSuburb, MedicareNo,
PostalPostcode, LastDoctorID, NursingHomeID 
From Clients where Status = 'A' and no >= {0}", _param.Config.LastPatientId);

            // zconn must already be open; this method does not open it.
            SqlCommand cmd = zconn.CreateCommand();
            cmd.CommandText = sql;

            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                int i = 0;

                Patient p = new Patient();
                p.PatientId = reader.ToInt32(i++);
                p.FirstName = reader.ToZ(i++);
                p.LastName = reader.ToZ(i++);
                var dob = reader.ToDateTime(i++);
                // A null birthdate leaves DOB at whatever the new Patient holds.
                if (dob.HasValue)
                {
                    p.DOB = dob.Value;
                }
                p.Gender = reader.ToZ(i++);
                p.Address = reader.ToZ(i++);
                p.Suburb = reader.ToZ(i++);
                p.MedicareCardNo = reader.ToZ(i++);
                p.Postcode = reader.ToZ(i++);

                // The index advances in both branches, so the nursing home column is still read at
                // the right position when the doctor column is NULL.
                if (!reader.IsDBNull(i))
                {
                    var doctorGuid = reader.GetGuid(i++);
                    // The doctor code comes straight from GuidToZ, not from the DBreeze doctors
                    // table.
                    p.DoctorCode = doctorGuid.GuidToZ();
                }
                else
                {
                    i++;
                }

                if (!reader.IsDBNull(i))
                {
                    var facilityGuid = reader.GetGuid(i++);
                    p.FacilityCode = getFacilityCode(facilityGuid);
                }

                p.Status = "A";

                // getFacilityCode returns an empty string rather than null for an unknown GUID, so
                // such patients are still kept. Only those with a NULL nursing home column can
                // fail this check, depending on what the new Patient holds.
                if (p.FacilityCode != null)
                {
                    data.Add(p);
                }


                // Progress is posted for every row, whether or not the patient was kept.
                OnChanged(_postMessage(string.Format("{0} patients found", data.Count), p.PatientId, -1));
            }

            reader.Close();
            reader.Dispose();
            cmd.Dispose();
        }

        /// <summary>
        /// Returns the code stored for the GUID in the DBreeze facilities table, or an empty string
        /// when there is none.
        /// </summary>
        private string getFacilityCode(Guid facilityGuid)
        {
            string code = "";

            using (Transaction t = engine.GetTransaction())
            {
                Row<string, string> row = t.Select<string, string>(Z_Tables.TABLE_FACILITIES, facilityGuid.ToString());

                if (row.Exists)
                {
                    code = row.Value;
                }
            }

            return code;
        }

        /// <summary>
        /// Same lookup against the DBreeze doctors table, with an empty string when the GUID is
        /// absent.
        /// </summary>
        private string getDoctorCode(Guid guid)
        {
            string code = "";

            using (Transaction t = engine.GetTransaction())
            {
                Row<string, string> row = t.Select<string, string>(Z_Tables.TABLE_DOCTORS, guid.ToString());

                if (row.Exists)
                {
                    code = row.Value;
                }
            }

            return code;
        }

        public override void Export()
        {
            PatientStore store = new PatientStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Save(data);
            store.Dispose();
        }
    }
}
