/*
 * Import opens zconn if needed and reads every NursingHomes row into Facility objects that Export
 * writes to the facility store. For each row, the GUID and code pair goes into the DBreeze
 * facilities table when that GUID is not there yet. ZPatientController reads the same table to
 * turn a patient's nursing home GUID into a facility code.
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
    public class ZFacilityController : DataBaseController
    {
        private List<Facility> facilities = new List<Facility>();

        public ZFacilityController(ImportParameter param)
            : base(param)
        {
        }        

        public override void Import()
        {
            if (zconn.State != System.Data.ConnectionState.Open)
            {
                zconn.Open();
            }

            // Read by position: Code, then NursingHomeID, then Name.
            string sql = @"
SELECT 
Code
,NursingHomeID
,Name
,Address
,Suburb
,PhoneNo
  FROM NursingHomes";

            SqlCommand cmd = zconn.CreateCommand();
            cmd.CommandText = sql;

            SqlDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                Facility facility = new Facility();
                facility.Code = reader.ToZ(0);
                // SqlDataReader.GetGuid throws when NursingHomeID is NULL, which ends the import.
                facility.Guid = reader.GetGuid(1);
                facility.Name = reader.ToZ(2);

                // One DBreeze transaction per row, committed only when something is inserted.
                using (Transaction t = engine.GetTransaction())
                {
                    Row<string, string> row = t.Select<string, string>(Z_Tables.TABLE_FACILITIES, facility.Guid.ToString());

                    // An existing entry is kept, so a changed Code for the same GUID does not
                    // update the stored code.
                    if (!row.Exists)
                    {
                        t.Insert<string, string>(Z_Tables.TABLE_FACILITIES, facility.Guid.ToString(), facility.Code);
                        t.Commit();
                    }
                }

                this.facilities.Add(facility);
                OnChanged(_postMessage(string.Format("{0} facilities found", facilities.Count), -1, -1));
            }

            reader.Close();
            reader.Dispose();
            cmd.Dispose();
        }
        
        public override void Export()
        {
            FacilityStore facilityStore = new FacilityStore(_param.VFPConnectionString,_param.Config.DataExportFolder);
            facilityStore.Save(this.facilities);
            facilityStore.Dispose();
        }        
    }
}
