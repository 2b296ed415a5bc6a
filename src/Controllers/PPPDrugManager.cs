/*
 * Gives access to a PPPDrugStore lookup built from the PPP SQL connection string and the export
 * folder. Import and Export are empty, so the only useful member is FindDrug, which creates a new
 * store on each call.
 */
using System.Data.OleDb;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using Agent.DL;

namespace Ralderex.Agent.Controllers
{
    public class PPPDrugManager:DataBaseController
    {
        public PPPDrugManager(ImportParameter param)
            : base(param)
        {
        }
        public PPPDrug FindDrug(Script script)
        {
            PPPDrugStore store = new PPPDrugStore(_param.PPPSQLConnectionString, _param.Config.DataExportFolder);
            return store.FindDrug(script);
        }
        public override void Import()
        {
            
        }

        public override void Export()
        {
            
        }

    }
}
