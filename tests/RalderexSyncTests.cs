using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Agent.Tests
{
    public class RalderexSyncTests
    {
        /// <summary>
        /// Notes fields are fixed-width: notes_05 holds the doctor's seqnumb at 40-49, notes_07 the
        /// status at 0-1, care the facility's seqnumb at 0-9.
        /// </summary>
        private static TestSite ralderexSite()
        {
            TestSite site = new TestSite("Ralderex");
            // The doctor DRJONES and the facility MAPLE have seqnumb 10 and 20, the numbers that
            // customer 1's notes_05 and care fields hold. The form Tablet has seqnumb 30, which is
            // the rxform value in PRODUCT1.
            site.LegacyTable("RXPERS", "type,seqnumb,rcode,name,name2,street,street2",
                "2,10,DRJONES,Dr Sarah Jones,,12 Clinic Rd,",
                "4,20,MAPLE,Maple Court,,,",
                "8,30,TAB,Tablet,Tablets,tablet,tablets");
            site.LegacyTable("CUSTOMER", "phcode,cust_code,first_n,last_n,dob,care,notes_05,notes_07",
                string.Format("001,1,Alice,Walker,14/02/1941,{0},{1},{2}", "20".PadRight(50), "MRS".PadRight(40) + "10".PadRight(10), "00".PadRight(50)),
                string.Format("002,2,Other,Business,01/01/1950,{0},{1},{2}", "20".PadRight(50), "MR".PadRight(40) + "10".PadRight(10), "00".PadRight(50)));
            site.LegacyTable("PRODUCT1", "phcode,prod_no,prdbar,name,_generic,rxform,pm,qty1,dispset",
                "001,100,930001,Paracetamol 500mg tablet,GEN100,30,123456,100,YNS");
            // Only seqnumb 501 and 502 should come out: 500 is sold in 2025, before FromDate, and
            // 503 has no status.
            site.LegacyTable("RXDATA", "seqnumb,scriptno,sale_date,tdate,cust_code,prod_no,qty1,r_loct,status,namekey2,notes_01",
                "500,70,15/06/2025,10/06/2025,1,100,100,20,2,U,Taken before",
                "501,71,05/01/2026,02/01/2026,1,100,100,20,2,U,Take two tablets",
                "502,72,06/01/2026,02/01/2026,1,100,100,20,2,D,Deferred",
                "503,73,07/01/2026,02/01/2026,1,100,100,20,,U,No status");
            site.StartLegacyService();
            return site;
        }

        [Fact]
        public void RalderexSyncFillsTheExportTablesWithTheCodesThatRxpersGives()
        {
            using (TestSite site = ralderexSite())
            {
                Assert.Equal(0, site.Run());

                Assert.Equal(new[] { new[] { "MAPLE", "20" } }, site.Rows("export.db", "select code, id from facility"));
                Assert.Equal(new[] { new[] { "DRJONES", "10" } }, site.Rows("export.db", "select code, id from doctor"));
                // Only customer 1 becomes a patient, and its dob 14/02/1941 is read as day, month,
                // year.
                Assert.Equal(new[] { new[] { "1", "DRJONES", "MAPLE", "1941-02-14 00:00:00" } },
                    site.Rows("export.db", "select patientid, doctorcode, facilitycode, dob from patient"));
                // Rows come out under their seqnumb, not their scriptno, and the namekey2 value D
                // marks 502 as deferred.
                Assert.Equal(new[]
                {
                    new[] { "501", "Take two tablets", "0", "Paracetamol 500mg tablet", "Tablet" },
                    new[] { "502", "Deferred", "1", "Paracetamol 500mg tablet", "Tablet" }
                }, site.Rows("export.db", "select scriptnumber, direction1, isdeferred, drugname, form from script order by scriptnumber"));
            }
        }

        [Fact]
        public void AScriptWhoseRowsSpanAPageBoundaryIsImportedWhole()
        {
            using (TestSite site = ralderexSite())
            {
                // A page holds 5000 rows: the first 4999 have no status and are skipped, the 5000th
                // and the 5001st are two rows of script 70.
                List<string> rows = new List<string> { "seqnumb,scriptno,sale_date,cust_code,prod_no,status,namekey2" };
                rows.AddRange(Enumerable.Range(1, 4999).Select(i => string.Format("{0},{0},02/01/2026,1,100,,U", i)));
                rows.Add("6000,70,05/01/2026,1,100,2,U");
                rows.Add("6001,70,05/01/2026,1,100,2,U");
                // This replaces ralderexSite's RXDATA. The expected numbers are seqnumb values, so
                // both rows of script 70 must appear.
                site.LegacyTable("RXDATA", rows.ToArray());

                Assert.Equal(0, site.Run());

                Assert.Equal(new[] { new[] { "6000" }, new[] { "6001" } }, site.Rows("export.db", "select scriptnumber from script order by scriptnumber"));
            }
        }

        [Fact]
        public void TheProductListLandsInDrugsCsvWithTheFormDescription()
        {
            using (TestSite site = ralderexSite())
            {
                Assert.Equal(0, site.Run());

                // The path is relative to the current directory, which Run sets to the site's
                // folder.
                string[] lines = File.ReadAllLines(Path.Combine(site.Folder, "logs", "drugs.csv"));
                Assert.Equal("Code,Barcode,DrugName,GenericCode,Form,AUSTR,Schedule,PackSize,AltName,Strength", lines[0]);
                // prdbar gives Barcode, rxform 30 gives the form Tablet, and pm gives the AUSTR.
                Assert.Equal("100,930001,Paracetamol 500mg tablet,GEN100,Tablet,123456,S,100,,", lines[1]);
            }
        }

        [Fact]
        public void ATrackedScriptIsImportedByNumberUnlessItIsCeased()
        {
            using (TestSite site = ralderexSite())
            {
                // Both rows are dated 2025, before FromDate, so 400 can come in only through its
                // tracker, while 401's tracker is ceased.
                site.LegacyTable("RXDATA", "seqnumb,scriptno,sale_date,cust_code,prod_no,status,namekey2",
                    "400,60,15/06/2025,1,100,2,U",
                    "401,61,16/06/2025,1,100,2,U");
                site.Execute("ppp.db", "INSERT INTO scripttracker VALUES (400, 0); INSERT INTO scripttracker VALUES (401, 1);");

                Assert.Equal(0, site.Run());

                // With RXDATA replaced, 501 and 502 are gone as well.
                Assert.Equal(new[] { new[] { "400" } }, site.Rows("export.db", "select scriptnumber from script"));
            }
        }
    }
}
