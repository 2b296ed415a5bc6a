/*
 * Writes each script as one row of the script export table through saveRow, keyed by script
 * number. Each row joins the script's own fields with its Drug's details and with the code of the
 * PPP drug that matches its drug code.
 */
using System.Collections.Generic;
using Agent.Models;

namespace Agent.DL
{
    public class ScriptStore : ObjectStore
    {
        public ScriptStore(string connectionString, string exportFolder)
            : base(connectionString, exportFolder)
        {
        }

        /// <summary>
        /// Each row carries its drug's columns and the PPP drug code found for the script's drug
        /// code ("" when PPP has none).
        /// </summary>
        public void Save(List<Script> scripts, string pppSqlConnectionString)
        {
            // One lookup store serves the whole call. It uses the PPP connection string passed in,
            // not the export connection that this store opened.
            PPPDrugStore pppDrugs = new PPPDrugStore(pppSqlConnectionString, exportFolder);
            foreach (Script s in scripts)
            {
                // A script without a Drug still gets a row: its drug text columns go in as DBNull
                // and its pack size as 0, taken from an empty Drug.
                Drug d = s.Drug ?? new Drug();
                // This runs one PPP query per script, each over a new connection.
                PPPDrug pppDrug = pppDrugs.FindDrug(s);
                // Values follow the column order exactly, with scriptnumber first as the key that
                // saveRow deletes by before it inserts.
                saveRow("script", new string[] { "scriptnumber", "datedispensed", "datescripted", "patientid",
                    "previousscriptnumber", "drugcode", "genericcode", "qty", "numofrepeats", "dispenseno",
                    "facilitycode", "direction1", "direction2", "direction3", "isdeferred", "iscancelled", "isowing",
                    "drugname", "barcode", "form", "austr", "schedule", "packsize", "altname", "strength", "pppdrugcode" },
                    s.ScriptNumber, s.DateDispensed, s.DateScripted, s.PatientId,
                    s.PreviousScriptNumber, s.DrugCode, s.GenericCode, s.Qty, s.NumOfRepeats, s.DispenseNo,
                    s.FacilityCode, s.Direction1, s.Direction2, s.Direction3, s.IsDeferred, s.IsCancelled, s.IsOwing,
                    d.DrugName, d.Barcode, d.Form, d.AUSTR, d.Schedule, d.PackSize, d.AltName, d.Strength,
                    pppDrug == null ? "" : pppDrug.Code);
            }
        }
    }
}
