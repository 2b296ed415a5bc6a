/*
 * Reads institutions into Facility objects that carry only a code and a name, then Export passes
 * them to FacilityStore and forwards its progress events as Changed. Unlike the doctor and patient
 * imports, Import opens the shared connection itself when it is not open, so it also works on a
 * closed connection. The list is never cleared, so a repeated Import adds each facility again.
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
    /// Imports Facilities from Lots.
    /// </summary>
    public class LotsFacilityController : DataBaseController
    {
        List<Facility> facilities = new List<Facility>();

        public LotsFacilityController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            if (lotsconn.State != System.Data.ConnectionState.Open)
            {
                lotsconn.Open();
            }
            OnChanged(_postMessage("Importing facilities...", -1, -1));
            string sql = @"SELECT InstitutionID, LookupCode, InstitutionName, ADDRESS, SUBURB, PHONE 
                    from InstitutionNew";
            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = sql;
            OleDbDataReader rs = cmd.ExecuteReader();
            while (rs.Read())
            {
                Facility f = new Facility();
                // Code comes from LookupCode, the same column the patient query joins in as the
                // patient's facility code, so the two match on export.
                f.Code = Toolkit.ToZ(rs,1);
                f.Name = Toolkit.ToZ(rs,2);
                facilities.Add(f);

                OnChanged(_postMessage(string.Format("{0} facilities found", facilities.Count), -1, -1));
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();
        }
        public override void Export()
        {
            FacilityStore store = new FacilityStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Updated += _showProgress;
             store.Save(facilities);
             store.Dispose();
        }
    }
}
