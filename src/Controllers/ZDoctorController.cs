/*
 * Import reads active doctors from the SQL Server Doctors table over zconn into a private list,
 * and Export writes that list to the doctor store. The doctor's code comes from converting
 * DoctorID with GuidToZ, and rows whose code comes out empty are dropped. getDoctorCode maps a
 * doctor GUID to a code through the DBreeze doctors table. The first time it sees a GUID, it
 * builds a code from the first and last name, stores it and commits it.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using DBreeze.DataTypes;
using DBreeze.Transactions;
using NLog;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Ralderex.Agent.Controllers
{
    public class ZDoctorController : DataBaseController
    {
        private List<Doctor> data = new List<Doctor>();

        public ZDoctorController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            // The columns are read by position with i++, so adding or reordering a column shifts
            // every field after it.
            string sql = @"
select [DoctorID]
,[Firstname]
,[Surname]
,[Address]
,[Suburb]
,[State]
,[Postcode]
,[PhoneNo]
,[FaxNo]
,[PrescriberNo]
From Doctors Where Active = 1";

            // ExecuteReader needs zconn to be open already; this method does not open it.
            SqlCommand cmd = zconn.CreateCommand();
            cmd.CommandText = sql;

            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                int i = 0;

                Doctor doctor = new Doctor();
                doctor.Code = reader.ToZ(i++);
                // Spaces in each name part become underscores, so the name is exactly two
                // space-separated parts, e.g. "Mary Ann" and "Smith" give "Mary_Ann Smith".
                string firstName = reader.ToZ(i++).Replace(" ", "_");
                string lastName = reader.ToZ(i++).Replace(" ", "_");
                doctor.Code = doctor.Code.GuidToZ();

                doctor.Name = string.Format("{0} {1}", firstName, lastName);
                doctor.Address = reader.ToZ(i++);
                doctor.Suburb = reader.ToZ(i++);

                doctor.State = reader.ToZ(i++);
                doctor.Postcode = reader.ToZ(i++);
                doctor.PhoneNumber = reader.ToZ(i++);
                doctor.FaxNumber = reader.ToZ(i++);
                doctor.RegistrationNumber = reader.ToZ(i++);

                if (!String.IsNullOrEmpty(doctor.Code))
                {
                    data.Add(doctor);
                }

                // Progress is posted for every row read, including rows dropped for an empty code.
                OnChanged(_postMessage(string.Format("{0} doctors found", data.Count), -1, -1));
            }

            reader.Close();
            reader.Dispose();
            cmd.Dispose();
        }

        /// <summary>
        /// Looks the GUID up first and inserts and commits only when it is missing. Once stored,
        /// the code for a GUID stays fixed even if the names change.
        /// </summary>
        private string getDoctorCode(string guid, string firstName, string lastName)
        {
            string code = "";

            using (Transaction t = engine.GetTransaction())
            {
                Row<string, string> row = t.Select<string, string>(Z_Tables.TABLE_DOCTORS, guid);

                if (row.Exists)
                {
                    code = row.Value;
                }
                else
                {
                    ConvertGuidToCode c = new ConvertGuidToCode();
                    c.FirstName = firstName;
                    c.LastName = lastName;

                    code = c.DoctorCode.Trim();

                    t.Insert<string, string>(Z_Tables.TABLE_DOCTORS, guid, code);
                    t.Commit();
                }
            }

            return code;
        }

        public override void Export()
        {
            DoctorStore store = new DoctorStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Save(this.data);
            store.Dispose();
        }
    }
}
