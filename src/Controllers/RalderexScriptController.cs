/*
 * Import walks RXDATA by key 2 (sale date, scriptno, seqnumb) from the parameter's FromDate, 5000
 * rows per request. Add maps each row that has a status and a namekey2 into a Script, fetching its
 * drug through a new RalderexDrugController for every row. Import(int) fetches one script by
 * seqnumb through key 1, unless that number was already added. Scripts build up in data and their
 * numbers in scriptNumbersImported. Export saves the scripts with the SQL connection string,
 * releases the list and raises the completed event.
 */
using Agent.DL;
using Agent.Models;
using Agent.Utility;
using Ralderex.Agent.DataAccessApi;
using NLog;
using System;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralderex.Agent.Controllers
{   
    public class RalderexScriptController : DataBaseController
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private List<Script> data = new List<Script>();
        /// <summary>
        /// Seqnumb of each script added so far; Import(int) checks it to avoid a second fetch.
        /// Export does not clear it.
        /// </summary>
        private List<int> scriptNumbersImported = new List<int>();

        public RalderexScriptController(ImportParameter param)
            : base(param)
        {
        }

        /// <summary>
        /// Rows with an empty status or an empty namekey2 return early and are left out without any
        /// log.
        /// </summary>
        public void Add(Record record)
        {
            logger.Debug("enter RalderexScriptController.Add");

            // Any failure while mapping a row is logged and passed on, so the import fails rather
            // than leave the row out.
            try
            {
                string status = Utils.ToZ(record, "status");

                if (status.Length == 0)
                {
                    return;
                }

                string namekey2 = Utils.ToZ(record, "namekey2");

                if (namekey2.Length == 0)
                {
                    return;
                }

                string directions1 = Utils.ToZ(record, "notes_01");
                string directions2 = Utils.ToZ(record, "notes_02");
                string directions3 = Utils.ToZ(record, "notes_03");
                string notes05 = Utils.ToZ(record, "notes_05");

                Script script = new Script();

                // ScriptNumber is the seqnumb column, which is also the key Import(int) searches
                // on.
                script.ScriptNumber = record.ToInt("seqnumb");

                script.DateDispensed = record.ToDateTime("sale_date");
                script.DateScripted = record.ToDateTime("tdate");

                script.PatientId = record.ToInt("cust_code");

                script.PreviousScriptNumber = record.ToInt("rxscript");

                script.DrugCode = record.ToZ("prod_no").Trim();

                script.GenericCode = record.ToZ("r_genr").Trim().SetEmptyIfTooShort(1);

                script.Qty = record.ToDouble("qty1");
                script.DispenseNo = record.ToInt("qty2");
                script.NumOfRepeats = record.ToInt("qty3");

                script.FacilityCode = record.ToInt("r_loct").ToString();

                script.Direction1 = directions1;
                script.Direction2 = directions2;
                script.Direction3 = directions3;

                // Substring(0, 1) cannot fail here because an empty status has already returned.
                if (status.Substring(0, 1) == "X")
                {
                    script.IsCancelled = true;
                }                

                if (namekey2.Substring(0, 1) == "D")
                {
                    //if the namekey2 field starts with D
                    script.IsDeferred = true;
                }

                // The length check keeps Substring(3, 1) in range; a notes_05 shorter than four
                // characters leaves the script not owing.
                if (notes05.Length > 3 && notes05.Substring(3, 1) == "Y")
                {
                    //if the 4th field is Y
                    script.IsOwing = true;
                }

                //always retrieve drug
                RalderexDrugController drugController = new RalderexDrugController(_param);
                // A new drug controller is built for each row and handed this controller's proxy.
                script.Drug = drugController.FindDrug(proxy, script.DrugCode);

                data.Add(script);
                // Recorded so a later Import(int) for the same number returns without a request.
                scriptNumbersImported.Add(script.ScriptNumber);

                OnChanged(_postMessage(string.Format("{0} scripts found", data.Count), -1, -1));
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                throw;
            }           
        }

        /// <summary>
        /// Requests rows by key 2 from FromDate, formatted dd/MM/yyyy with the invariant culture,
        /// with scriptno 1 and seqnumb 1. No end key is set. Each page moves the begin key to the
        /// last row's own sale date and scriptno, with seqnumb one past it. A null or empty page,
        /// or a last row with no sale date, ends the loop.
        /// </summary>
        public override void Import()
        {
            logger.Debug("enter RalderexScriptController.Import");

            try
            {
                int fromIndex = 1;

                FindRecordsRequest request = new FindRecordsRequest
                {
                    Table = "RXDATA",
                    KeyNumber = 2,
                    BeginKeyFields = new Field[] 
                        { 
                            new Field 
                            { 
                                Name = "sale_date", 
                                Value = _param.FromDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) 
                            },
                            new Field 
                            { 
                                Name = "scriptno", 
                                Value = "1"
                            },
                            new Field 
                            { 
                                Name = "seqnumb", 
                                Value = fromIndex.ToString()
                            }                      
                        },
                    MaximumCount = 5000
                };

                FindRecordsResponse response = proxy.LegacyFindRecords(request);

                while (response.Records != null)
                {
                    int count = response.Records.Count();

                    if (count == 0)
                    {
                        break;
                    }

                    OnChanged(_postMessage("Retriving script data from Ralderex...", -1, -1));
                    foreach (var record in response.Records)
                    {
                        Add(record);
                    }

                    var lastRecord = response.Records.Last();
                    var lastDate = lastRecord.ToDateTime("sale_date");

                    if (!lastDate.HasValue)
                    {
                        break;
                    }

                    var scriptnumber = lastRecord.ToInt("scriptno");
                    var index = lastRecord.ToInt("seqnumb");

                    // The next page starts at the same sale date and scriptno with seqnumb one past
                    // the last row, e.g. 41/900 becomes 41/901.
                    fromIndex = index + 1;

                    response.Records = null;

                    request.BeginKeyFields = new Field[] 
                    { 
                        new Field 
                        { 
                            Name = "sale_date", 
                            Value = lastDate.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                        },
                        new Field 
                        { 
                            Name = "scriptno", 
                            Value = scriptnumber.ToString()
                        },
                        new Field 
                        { 
                            Name = "seqnumb", 
                            Value = fromIndex.ToString() 
                        }
                    };

                    response = proxy.LegacyFindRecords(request);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Asks key 1 for at most one record starting at scriptNumber. The record is added only
        /// when its seqnumb equals scriptNumber; any other returned row is ignored.
        /// </summary>
        public void Import(int scriptNumber)
        {
            logger.Debug("enter RalderexScriptController.Import for one script");

            if (scriptNumbersImported.Contains(scriptNumber))
            {
                logger.Debug("script {0} is already imported", scriptNumber);
                return;
            }

            try
            {
                FindRecordsRequest request = new FindRecordsRequest
                {
                    Table = "RXDATA",
                    KeyNumber = 1,
                    BeginKeyFields = new Field[] 
                        { 
                            new Field 
                            { 
                                Name = "seqnumb", 
                                Value = scriptNumber.ToString() 
                            }
                        },
                    MaximumCount = 1
                };

                FindRecordsResponse response = proxy.LegacyFindRecords(request);

                while (response.Records != null)
                {
                    int count = response.Records.Count();

                    if (count == 0)
                    {
                        break;
                    }

                    OnChanged(_postMessage("Retriving script data from Ralderex...", -1, -1));
                    if (response.Records != null)
                    {
                        foreach (var record in response.Records)
                        {
                            var scriptN = record.ToInt("seqnumb");

                            if (scriptN == scriptNumber)
                            {
                                Add(record);
                                break;
                            }
                        }
                    }

                    // The loop body runs at most once.
                    break;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// OnCompleted is raised only after Save returns and the list is released. After that, any
        /// Add on this instance throws NullReferenceException, while numbers already in
        /// scriptNumbersImported still return early from Import(int).
        /// </summary>
        public override void Export()
        {
            logger.Debug("enter RalderexScriptController.Export");

            ScriptStore store = new ScriptStore(_param.VFPConnectionString, _param.Config.DataExportFolder);
            store.Updated += new UpdateEventHandler(_showProgress);
            store.Save(this.data, _param.PPPSQLConnectionString);
            store.Dispose();

            this.data.Clear();
            this.data = null;

            OnCompleted(new EventArgs());
        }        
    }
}
