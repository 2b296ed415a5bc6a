/*
 * Looks up the master drug record for a script by passing it to a drug-store object built from the
 * import parameters.
 */
using Agent.DL;
using Agent.Models;
using Ralderex.Agent.DataAccessApi;
using Ralderex.Agent.Utility;

namespace Ralderex.Agent.Controllers
{
    public class MasterDrugController : DataBaseController
    {
        public MasterDrugController(ImportParameter param) : base(param) { }

        public MasterDrug FindDrug(Script script)
        {
            // A new store is built on every call from the SQL connection string and data export
            // folder in _param.
            var ctrl = new global::Agent.DL.TorlarixDrugStore(_param.PPPSQLConnectionString, _param.Config.DataExportFolder);
            return ctrl.FindDrug(script);
        }

        public override void Import() { }
        public void Add(Record record) { }
        public override void Export() { }
    }
}
