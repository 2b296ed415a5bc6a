/*
 * Loads patient rows from the source person table, each with its facility lookup code and title,
 * into a list sorted by first and last name. Export then writes the list through PatientStore.
 * Each row raises Changed with the patient id as LastPatientId. Import does not open the
 * connection, so it must already be open before the call. The list is never cleared, so repeated
 * imports add duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using Agent.DL;

namespace Ralderex.Agent.Controllers
{
    /// <summary>
    /// Imports Patients from Lots.
    /// </summary>
    public class LotsPatientController : DataBaseController
    {
        List<Patient> data = new List<Patient>();

        public LotsPatientController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            OnChanged(_postMessage("Importing patientse...", -1, -1));
            // Only persons with CategoryID 4 are read. The left joins keep patients that have no
            // institution or title; for those rows the LookupCode and Title columns are null.
            string sql = @"select p.personid, p.firstname, p.lastname, p.birthdate, 
p.gender, p.address, p.suburb, p.MedicareNo, 
p.PostCode, P.DefaultDoctor, n.LookupCode InstitutionID
, t.Title
from person p left join InstitutionNew n on p.InstitutionID = n.InstitutionID
left join Title t on p.TitleID = t.TitleID
where p.CategoryID = 4
order by p.firstname, p.lastname";
            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = sql;
            OleDbDataReader rs = cmd.ExecuteReader();
            while(rs.Read())
            {
                // Columns are read strictly by position, so this order must match the select list
                // exactly. Adding a column in the middle of the query would shift every later
                // field.
                int rs_index = 0;
                Patient p = new Patient();
                p.PatientId = Toolkit.ToInt32(rs, rs_index++);
                p.FirstName = Toolkit.ToZ(rs, rs_index++);
                p.LastName = Toolkit.ToZ(rs, rs_index++);

                // A null birth date leaves DOB at its default value.
                DateTime? dt = Toolkit.ToDateTime(rs, rs_index++);
                if (dt.HasValue)
                {
                    p.DOB = dt.Value;
                }

                p.Gender = Toolkit.ToZ(rs, rs_index++);
                p.Address = Toolkit.ToZ(rs, rs_index++);
                p.Suburb = Toolkit.ToZ(rs, rs_index++);
                p.MedicareCardNo = Toolkit.ToZ(rs, rs_index++);
                p.Postcode = Toolkit.ToZ(rs, rs_index++);
                // DefaultDoctor is stored as the text of an integer, the same form the doctor
                // import uses for Doctor.Code. For example, 42 gives "42".
                p.DoctorCode = Toolkit.ToInt32(rs,rs_index++).ToString();
                p.FacilityCode = Toolkit.ToZ(rs, rs_index++);
                p.Title = Toolkit.ToZ(rs, rs_index++);
                // Every imported patient is marked with status "A".
                p.Status = "A";

                data.Add(p);

                OnChanged(_postMessage(string.Format("{0} patients found", data.Count), p.PatientId, -1));
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();




        }
        public override void Export()
        {
            PatientStore store = new PatientStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Updated += _showProgress;
             store.Save(data);
             store.Dispose();
        }



    }
}
