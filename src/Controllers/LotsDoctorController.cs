/*
 * Reads every row of the source doctor table through the shared OleDb connection into an in-memory
 * list. Export then hands that list to a DoctorStore built from the VFP connection string and the
 * export folder, and re-raises its Updated events as Changed. Import must run before Export, and
 * the connection must already be open, because Import never opens it. The list is never cleared,
 * so calling Import twice adds each doctor again.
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
    /// Imports Doctors from Lots.
    /// </summary>
    public class LotsDoctorController : DataBaseController
    {
        List<Doctor> data = new List<Doctor>();

        public LotsDoctorController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {

            OnChanged(_postMessage("Importing doctors...",  -1, -1));
            string sql = @"select d.DoctorId, d.FirstName, d.LastName, d.Address, d.Suburb,
d.City, d.Postcode, d.PhoneNumber, d.FaxNumber, d.PrescriberID from doctor d ";
            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = sql;
            OleDbDataReader rs = cmd.ExecuteReader();
            while (rs.Read())
            {
                int rs_index = 0;
                Doctor d = new Doctor();
                // This read does not advance rs_index, so the next line reads column 0 again: Code
                // and Id both come from DoctorId. For example, 42 gives Id 42 and Code "42".
                d.Code = Toolkit.ToInt32(rs,rs_index).ToString();
                
                d.Id = Toolkit.ToInt32(rs,rs_index++);

                //第2个字段是医生的姓由于中间的空格会导致doctor.dbf读不出来，
                //所以把中间的空格暂时作为'_'进行处理
                string fname = Toolkit.ToZ(rs,rs_index++).Replace(" ","_");
                string lname = Toolkit.ToZ(rs, rs_index++).Replace(" ", "_");
                // For example, "Mary Ann" and "Lee" give "Mary_Ann Lee", so the single space left
                // in Name is the one between the two parts.
                d.Name = string.Format("{0} {1}", fname, lname);
                d.Address = Toolkit.ToZ(rs, rs_index++);
                d.Suburb = Toolkit.ToZ(rs, rs_index++);
                // Fields are read by position, so State receives the City column.
                d.State = Toolkit.ToZ(rs, rs_index++);
                d.Postcode = Toolkit.ToZ(rs, rs_index++);
                d.PhoneNumber = Toolkit.ToZ(rs, rs_index++);
                d.FaxNumber = Toolkit.ToZ(rs, rs_index++);
                d.RegistrationNumber = Toolkit.ToZ(rs, rs_index++);
                data.Add(d);



                // One progress event per row; its LastDoctorId is set when the doctor id is
                // positive.
                OnChanged(_postMessage(string.Format("{0} doctors found", data.Count), -1, d.Id));
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();
        }
        public override void Export()
        {
            DoctorStore store = new DoctorStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Updated += _showProgress;
            store.Save(data);
            store.Dispose();
        }

    }
}
