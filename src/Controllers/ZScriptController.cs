/*
 * Reads dispensed scripts from a SQL Server database, turns each row into a Script with an
 * attached Drug, and later hands the whole batch to a ScriptStore for saving. Import() loads every
 * script dispensed on or after the parameter's FromDate, while Import(int) loads one script under
 * the same date filter and skips numbers it has already loaded. Both overloads pass each row to
 * addRecord, which appends to the shared list and raises a progress event. Export saves whatever
 * the list holds when it is called and then signals completion, so it belongs after the imports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using DBreeze;

using Agent.Models;

using Agent.DL;
using Agent.Utility;

using NLog;

namespace Ralderex.Agent.Controllers
{
    public class ZScriptController : DataBaseController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Grows across every Import call on this instance; Export saves it as one batch.
        /// </summary>
        private List<Script> data = new List<Script>();
        /// <summary>
        /// Holds each loaded script number so Import(int) can skip repeats; Import() adds rows
        /// without checking it.
        /// </summary>
        private List<int> scriptNumbersImported = new List<int>();

        public ZScriptController(ImportParameter param)
            : base(param)
        {
        }

        public override void Import()
        {
            // The column order here fixes the ordinals addRecord reads, so adding or moving a
            // column shifts every later field. The two empty literals keep the slots for AUSTR and
            // APNCode.
            string sql = @"SELECT 
Script.ScriptNo, Script.ProductDispensedID, Script.DispensedDate,
Script.Quantity, Script.Repeats, Script.IsDeferred
, c.no PersonID, n.Code, script.Directions
, script.ProductDescription, '' AUSTR
, s.ScheduleCode, '' APNCode 
, s.GenericCategoryID 
, g.Name, g.Strength, g.Packsize
, script.IsOwing, script.Active
From Scripts Script inner join Clients c on script.ClientID = c.ID
inner join NursingHomes n on c.NursingHomeID = n.NursingHomeID
inner join stock s on script.ProductDispensedID = s.ID
left join GenericCategories g on s.GenericCategoryID = g.GenericCategoryID
where  DispensedDate >= @DispensedDate
order by script.ScriptNo";
            SqlCommand queryCommand = zconn.CreateCommand();
            queryCommand.CommandText = sql;
            // FromDate comes from the parameters held by the base class, and zconn is the base
            // class's connection.
            queryCommand.Parameters.Add("@DispensedDate", System.Data.SqlDbType.DateTime).Value = _param.FromDate;
            SqlDataReader reader = queryCommand.ExecuteReader();
            while (reader.Read())
            {
                addRecord(reader);
            }
            reader.Close();
            reader.Dispose();
            queryCommand.Dispose();
        }

        /// <summary>
        /// The query is still filtered by FromDate, so a script dispensed earlier returns no row,
        /// is not marked as imported, and is queried again on each later call.
        /// </summary>
        public void Import(int scriptNumber)
        {
            if(scriptNumbersImported.Contains(scriptNumber))
            {
                logger.Debug("script {0} is already imported", scriptNumber); 
                return;
            }

            string sql = @"SELECT 
Script.ScriptNo, Script.ProductDispensedID, Script.DispensedDate,
Script.Quantity, Script.Repeats, Script.IsDeferred
, c.no PersonID, n.Code, script.Directions
, script.ProductDescription, '' AUSTR
, s.ScheduleCode, '' APNCode 
, s.GenericCategoryID 
, g.Name, g.Strength, g.Packsize
, script.IsOwing, script.Active
From Scripts Script inner join Clients c on script.ClientID = c.ID
inner join NursingHomes n on c.NursingHomeID = n.NursingHomeID
inner join stock s on script.ProductDispensedID = s.ID
left join GenericCategories g on s.GenericCategoryID = g.GenericCategoryID
where  DispensedDate >= @DispensedDate and script.ScriptNo = @ScriptNo
order by script.ScriptNo";
            SqlCommand queryCommand = zconn.CreateCommand();
            queryCommand.CommandText = sql;
            queryCommand.Parameters.Add("@DispensedDate", System.Data.SqlDbType.DateTime).Value = _param.FromDate;
            queryCommand.Parameters.Add("@ScriptNo", System.Data.SqlDbType.Int).Value = scriptNumber;

            SqlDataReader reader = queryCommand.ExecuteReader();
            // Only the first row is read, so each call adds at most one Script.
            if (reader.Read())
            {
                addRecord(reader);
            }
            reader.Close();
            reader.Dispose();
            queryCommand.Dispose();
        }
        /// <summary>
        /// Reads the columns by position with a running index i, which must step through all 19
        /// SELECT columns in the same order.
        /// </summary>
        private void addRecord(SqlDataReader rs)
        {
            int i = 0;
            Script script = new Script();
            script.ScriptNumber = Toolkit.ToInt32(rs, i++);
            script.DrugCode = Toolkit.GuidToZ(Toolkit.ToZ(rs, i++));
            DateTime? dispensedDate = Toolkit.ToDateTime(rs, i++);
            // A null date leaves DateDispensed at the default Script gives it.
            if (dispensedDate.HasValue)
            {
                script.DateDispensed = dispensedDate.Value;
            }
            script.Qty = Toolkit.ToDouble(rs, i++);
            script.NumOfRepeats = Toolkit.ToInt32(Toolkit.ToZ(rs, i++));
            short isDeferred = Toolkit.ToInt16(rs, i++);
            // Only -1 sets the flag; 0, 1 or any other value leaves IsDeferred unset, and IsOwing
            // below follows the same rule.
            if (isDeferred == -1) script.IsDeferred = true;

            script.PatientId = Toolkit.ToInt32(rs, i++);
            // The facility code is read as a number and stored as text, for example 12 becomes
            // "12".
            script.FacilityCode = Toolkit.ToInt32(rs, i++).ToString();

            script.Direction1 = Toolkit.ToZ(rs, i++);

            Drug drug = new Drug();
            drug.Code = script.DrugCode;
            drug.DrugName = Toolkit.ToZ(rs, i++);
            drug.AUSTR = Toolkit.SetEmptyIfTooShort(Toolkit.ToZ(rs, i++), 1);
            // Removes every S, so "S4" becomes "4".
            drug.Schedule = Toolkit.ToZ(rs, i++).Replace("S", "");
            drug.Barcode = Toolkit.ToZ(rs, i++);
            drug.GenericCode = Toolkit.SetEmptyIfTooShort(Toolkit.GuidToZ(Toolkit.ToZ(rs, i++)), 1);
            drug.AltName = Toolkit.ToZ(rs, i++);
            drug.Strength = Toolkit.ToZ(rs, i++);
            drug.PackSize = Toolkit.ToInt32(rs, i++);

            short isOwing = Toolkit.ToInt16(rs, i++); // IsOwing
            short isActive = Toolkit.ToInt16(rs, i++);  // Active
            if (isOwing == -1) script.IsOwing = true;
            // A script that is not active (Active 0) is cancelled.
            if (isActive == 0) script.IsCancelled = true;

            script.Drug = drug;
            script.GenericCode = drug.GenericCode;

            data.Add(script);
            scriptNumbersImported.Add(script.ScriptNumber);
            // The progress message carries the running total, for example "3 scripts found" after
            // the third row.
            OnChanged(_postMessage(string.Format("{0} scripts found", data.Count()), -1, -1));
        }

        public override void Export()
        {
            // Saves everything gathered by both Import overloads, then disposes the store before
            // raising completion.
            ScriptStore store = new ScriptStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Save(data, _param.PPPSQLConnectionString);
            store.Dispose();
            OnCompleted(new EventArgs());
        }

    }
}
