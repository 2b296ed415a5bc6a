/*
 * Tests three data-layer stores directly against a TestSite's SQLite files, without running the
 * program. The cases are a repeated save under one key, the lookup that gives a script its PPP
 * drug code, and the tracker query that leaves ceased scripts out. Each test reads its result back
 * with TestSite.Rows, which turns every value into a string.
 */
using System.Collections.Generic;
using System.Linq;
using Agent.DL;
using Agent.Models;
using Xunit;

namespace Agent.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void SavingARowOfTheSameKeyAgainKeepsOneRowTheSecond()
        {
            using (TestSite site = new TestSite("Lots"))
            {
                foreach (string name in new[] { "Old name", "New name" })
                {
                    // A fresh store is made for each name, so the second save finds the first row
                    // already in export.db.
                    using (PatientStore store = new PatientStore(site.Config.VFPConnectionString, site.Config.DataExportFolder))
                    {
                        store.Save(new List<Patient> { new Patient { PatientId = 7, LastName = name } });
                    }
                }

                Assert.Equal(new[] { new[] { "7", "New name" } }, site.Rows("export.db", "select patientid, lastname from patient"));
            }
        }

        [Fact]
        public void AScriptRowCarriesThePppDrugCodeOfItsDrugCode()
        {
            using (TestSite site = new TestSite("Lots"))
            {
                site.Execute("ppp.db", "INSERT INTO pppdrug VALUES ('P-501', '501', 'Metformin')");
                List<Script> scripts = new List<Script>
                {
                    new Script { ScriptNumber = 1, DrugCode = "501", Drug = new Drug { DrugName = "Metformin 500mg" } },
                    new Script { ScriptNumber = 2, DrugCode = "999" }
                };
                using (ScriptStore store = new ScriptStore(site.Config.VFPConnectionString, site.Config.DataExportFolder))
                {
                    store.Save(scripts, site.Config.PPPSQLConnectionString);
                }

                // Script 2's drug code 999 has no pppdrug row, and the script has no Drug. Both
                // columns therefore read back as empty strings, because Rows turns a NULL into ""
                // as well.
                Assert.Equal(new[] { new[] { "1", "Metformin 500mg", "P-501" }, new[] { "2", "", "" } },
                    site.Rows("export.db", "select scriptnumber, drugname, pppdrugcode from script order by scriptnumber"));
            }
        }

        [Fact]
        public void GetAllNotCeasedScriptsLeavesCeasedTrackersOut()
        {
            using (TestSite site = new TestSite("Lots"))
            {
                // The second value is the ceased flag. Tracker 2 has it set, so only 1 and 3 come
                // back, and Assert.Equal also checks that order.
                site.Execute("ppp.db", "INSERT INTO scripttracker VALUES (1, 0); INSERT INTO scripttracker VALUES (2, 1); INSERT INTO scripttracker VALUES (3, 0);");

                List<PPPScriptTracker> trackers = new PPPScriptTrackerStore(site.Config.PPPSQLConnectionString, site.Config.DataExportFolder).GetAllNotCeasedScripts();

                Assert.Equal(new[] { 1, 3 }, trackers.Select(t => t.ScriptNumber));
            }
        }
    }
}
