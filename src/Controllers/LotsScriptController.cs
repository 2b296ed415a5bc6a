/*
 * Reads dispensed scripts from the source database into Script objects, each carrying its own
 * Drug. The bulk Import takes every script dispensed on or after the parameter's FromDate;
 * Import(int) loads a single script. Both first reload the sig table, so that instruction codes
 * can be expanded into words. addRecord maps columns by position, so both queries must keep the
 * same column order. scriptNumbersImported lets Import(int) skip a number that has already been
 * loaded; the bulk Import does not check it. Export saves the list through ScriptStore, together
 * with the PPP SQL connection string, and then raises Completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using Agent.DL;
using NLog;

namespace Ralderex.Agent.Controllers
{
    public class LotsScriptController : DataBaseController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        List<Script> data = new List<Script>();
        /// <summary>
        /// Filled by addRecord and checked only by Import(int).
        /// </summary>
        List<int> scriptNumbersImported = new List<int>();

        /// <summary>
        /// Maps each sig code to its instruction text; it is rebuilt from the database on every
        /// Import call.
        /// </summary>
        Dictionary<string, string> sigs = new Dictionary<string, string>();

        public LotsScriptController(ImportParameter param)
            : base(param)
        {
        }


        public override void Import()
        {
            sigs = loadSigs();
            OnChanged(_postMessage("Importing scripts...",  -1, -1));

            // The DrugID column falls back to the MultiDrug drug when Script.DrugID is 0. The "?"
            // placeholder is positional in OleDb, so only the order of the added parameters
            // matters, not their names.
            string sql_query = @"SELECT 
Script.ScriptID
, CASE WHEN Script.DrugID = 0 THEN MultiDrug.DrugID ELSE Script.DrugID end DrugID
, Script.DateDispensed,
Script.Quantity, Script.RepeatsTotal, Script.RepeatsLeft ,   Script.Deferred,
Script.PersonID, p.InstitutionID, Script.Instructions,
Script.OriginalDrugName as SDRUGDESC,  MultiDrug.CPINumber AS AUSTR,
Drug.Schedule, Barcode.Barcode as APNCode, Drug.GenericCode,
Drug.GenericName as SALTDESC, DrugStrength.Strength as Strength
, Script.DrugID DispensedDrugID
, Script.DrugsOwing

FROM Script left JOIN Drug ON Script.DrugID = Drug.DrugID
INNER JOIN Person p on Script.PersonID = p.PersonID
LEFT JOIN MultiDrug ON Script.MultiDrugID = MultiDrug.MultiDrugID 
left join Barcode on Drug.DrugID = Barcode.StockID
left join DrugStrength on Drug.MasterDrugID = DrugStrength.MasterDrugID
 where  DateDispensed >= ? 
order by ScriptID";

            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = sql_query;
            cmd.Parameters.Add("@DateDispensed", OleDbType.DBTimeStamp).Value = _param.FromDate;
            OleDbDataReader rs = cmd.ExecuteReader();
            while (rs.Read())
            {

                    addRecord(rs);

            }
            rs.Close();

            rs.Dispose();

            cmd.Dispose();
        }

        /// <summary>
        /// Runs the same query narrowed to one ScriptID. FromDate still applies, so a script
        /// dispensed before it is neither loaded nor recorded, and later calls query for it again.
        /// </summary>
        public void Import(int scriptNumber)
        {
            if (scriptNumbersImported.Contains(scriptNumber))
            {
                logger.Debug("script {0} is already imported", scriptNumber);
                return;
            }


            sigs = loadSigs();
            OnChanged(_postMessage("Importing scripts...", -1, -1));

            string sql_query = @"SELECT 
Script.ScriptID
, CASE WHEN Script.DrugID = 0 THEN MultiDrug.DrugID ELSE Script.DrugID end DrugID
, Script.DateDispensed,
Script.Quantity, Script.RepeatsTotal, Script.RepeatsLeft ,   Script.Deferred,
Script.PersonID, p.InstitutionID, Script.Instructions,
Script.OriginalDrugName as SDRUGDESC,  MultiDrug.CPINumber AS AUSTR,
Drug.Schedule, Barcode.Barcode as APNCode, Drug.GenericCode,
Drug.GenericName as SALTDESC, DrugStrength.Strength as Strength
, Script.DrugID DispensedDrugID
, Script.DrugsOwing

FROM Script left JOIN Drug ON Script.DrugID = Drug.DrugID
INNER JOIN Person p on Script.PersonID = p.PersonID
LEFT JOIN MultiDrug ON Script.MultiDrugID = MultiDrug.MultiDrugID 
left join Barcode on Drug.DrugID = Barcode.StockID
left join DrugStrength on Drug.MasterDrugID = DrugStrength.MasterDrugID
 where  DateDispensed >= ? and Script.ScriptID = ?
order by ScriptID";

            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = sql_query;
            cmd.Parameters.Add("@DateDispensed", OleDbType.DBTimeStamp).Value = _param.FromDate;
            // Added second because it fills the second "?", after the date.
            cmd.Parameters.Add("@ScriptID", OleDbType.Integer).Value = scriptNumber;
            OleDbDataReader rs = cmd.ExecuteReader();
            if (rs.Read())
            {
                addRecord(rs);
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();
        }

        void addRecord(OleDbDataReader rs)
        {
            // i walks the columns in the order of the select list shared by both queries.
            int i = 0;

            Script p = new Script();
            p.ScriptNumber = Toolkit.ToInt32(rs, i++);
            // Uses the resolved DrugID, which includes the MultiDrug fallback.
            p.DrugCode = Toolkit.ToInt32(rs, i++).ToString();

            DateTime? dt = Toolkit.ToDateTime(rs, i++);
            if (dt.HasValue)
            {
                p.DateDispensed = dt.Value;
            }
            p.Qty = Toolkit.ToDouble(rs, i++);
            p.NumOfRepeats = Toolkit.ToInt32(Toolkit.ToZ(rs, i++));

            //How many times has this prescription been dispensed?
            int remainedRepeats = Toolkit.ToInt16(rs, i++);
            // For example, 5 repeats in total with 3 left gives 5 - 3 + 1 = 3, the third dispense.
            // With all 5 left it gives 1.
            p.DispenseNo = p.NumOfRepeats - remainedRepeats + 1;
            int deferredStatus = Toolkit.ToInt16(rs, i++);
            // Only the exact value -1 sets IsDeferred; any other value leaves it at its default.
            if (deferredStatus == -1)
            {
                p.IsDeferred = true;
            }
            p.PatientId = Toolkit.ToInt32(rs, i++);

            // This is the person's numeric InstitutionID converted to text.
            p.FacilityCode = Toolkit.ToInt32(rs, i++).ToString();
            p.Direction1 = ConvertSigToDirection(sigs, Toolkit.ToZ(rs, i++));
            Drug drug = new Drug();
            drug.Code = p.DrugCode;
            drug.DrugName = Toolkit.ToZ(rs, i++);
            drug.AUSTR = Toolkit.SetEmptyIfTooShort(Toolkit.ToZ(rs, i++));
            drug.Schedule = Toolkit.ToZ(rs, i++);
            drug.Barcode = Toolkit.ToZ(rs, i++);
            drug.GenericCode = Toolkit.SetEmptyIfTooShort(Toolkit.ToInt32(rs, i++).ToString());
            drug.AltName = Toolkit.ToZ(rs, i++);
            drug.Strength = Toolkit.ToZ(rs, i++);
            // DispensedDrugID is the raw Script.DrugID, taken before the MultiDrug fallback.
            // Cancellation requires that raw id to be 0 and the expanded direction to contain
            // "**DELETED".
            int old_drug_code = Toolkit.ToInt32(rs, i++);
            if (old_drug_code == 0 && p.Direction1.IndexOf("**DELETED") >= 0)
            {
                p.IsCancelled = true;
            }
            // Any positive DrugsOwing count marks the script as owing.
            int drugsOwing = Toolkit.ToInt32(rs, i++);
            if (drugsOwing > 0)
            {
                p.IsOwing = true;
            }
            p.Drug = drug;
            p.GenericCode = drug.GenericCode;

            data.Add(p);

            scriptNumbersImported.Add(p.ScriptNumber);

            OnChanged(_postMessage(string.Format("{0} scripts found", data.Count),  -1, -1));



        }

        /// <summary>
        /// Splits on single spaces and replaces each token that exactly matches a sig key, using
        /// the dictionary's case-sensitive default comparer, then rejoins the tokens with spaces
        /// and trims the ends. For example, if "A" maps to "Take one", then "A daily" becomes "Take
        /// one daily". Runs of spaces produce empty tokens that keep their spaces in the middle of
        /// the result, and an empty direction returns "".
        /// </summary>
        private string ConvertSigToDirection(Dictionary<string, string> sigs, string direction)
        {
            StringBuilder sbDirection = new StringBuilder();
            string[] items = direction.Split(new char[] { ' ' });
            foreach (string s in items)  
            {
                if(sigs.ContainsKey(s) ){
                	sbDirection.Append(sigs[s]);
                }
                else{
                	sbDirection.Append(s);
                }
                sbDirection.Append(" ");
            }
            return sbDirection.ToString().Trim();
        }
        /// <summary>
        /// A copy of existing sigs table from a Lots database.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> loadSigs()
        {
            // Keys and values are trimmed, which lets tokens split from a direction match them.
            // When a code appears more than once, the first row wins.
            Dictionary<string, string> sigs = new Dictionary<string, string>();

            OleDbCommand cmd = lotsconn.CreateCommand();
            cmd.CommandText = "Select SigCode, SigInstruction from Sig";
            OleDbDataReader rs = cmd.ExecuteReader();
            while (rs.Read())
            {
                string key = Toolkit.ToZ(rs, 0).Trim();
                string value = Toolkit.ToZ(rs, 1).Trim();
                if (!sigs.ContainsKey(key))
                {
                    sigs.Add(key, value);
                }
            }
            rs.Close();
            rs.Dispose();
            cmd.Dispose();
            return sigs;
        }


        public override void Export()
        {
            ScriptStore store = new ScriptStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Updated += _showProgress;
            store.Save(data, _param.PPPSQLConnectionString);
            store.Dispose();
            // Raised after the store has been saved and disposed, so handlers see a finished
            // export.
            OnCompleted(new EventArgs());
        }
    }

}
