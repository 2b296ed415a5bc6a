/*
 * Returns the list that PPPScriptTrackerStore.GetAllNotCeasedScripts gives for the SQL connection
 * string and export folder in the import parameters. Import and Export are empty, so running it as
 * a normal import or export step moves no data.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using NLog;
using System.Collections.Generic;

namespace Ralderex.Agent.Controllers
{
    public class PPPScriptTrackerManager : DataBaseController
    {
        public PPPScriptTrackerManager(ImportParameter param)
            : base(param)
        {
            
        }

        public List<PPPScriptTracker> GetAllNotCeasedScripts()
        {
            PPPScriptTrackerStore store = new PPPScriptTrackerStore(_param.PPPSQLConnectionString, _param.Config.DataExportFolder);
            return store.GetAllNotCeasedScripts();           
        }

        public override void Import()
        {

        }

        public override void Export()
        {

        }
    }
}
