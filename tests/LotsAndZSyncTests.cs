/*
 * Runs the whole program through TestSite.Run for the Lots and Z sources. Each test builds
 * source.db from a sample script's CREATE statements plus its own rows, then checks what lands in
 * export.db and in the saved config. The last test checks that an unknown source or a missing
 * config file makes the program exit with 1 and leave the export tables empty.
 */
using System.Collections.Generic;
using System.IO;
using Ralderex.Agent.Controllers;
using Xunit;

namespace Agent.Tests
{
    public class LotsAndZSyncTests
    {
        private static TestSite lotsSite()
        {
            TestSite site = new TestSite("Lots");
            site.CreateSourceTables("stubs/lots.sql");
            // Only person 40 and scripts 900 and 901 come out in the next test. Person 60 is left
            // out, and script 902 is dated 2025, before the site's FromDate of 2026-01-01.
            site.Execute("source.db", @"
INSERT INTO InstitutionNew VALUES (1, 'ROSE', 'Rosewood', '', '', '');
INSERT INTO doctor VALUES (50, 'Ann', 'Van Berg', '', '', '', '', '', '', 'P1');
INSERT INTO person VALUES (40, 'Mary', 'Smith', '1940-03-07 00:00:00', 'F', '', '', 'M1', '3052', 50, 1, NULL, 4);
INSERT INTO person VALUES (60, 'Carl', 'Staff', NULL, 'M', '', '', '', '', 0, NULL, NULL, 1);
INSERT INTO Sig VALUES ('1T', 'Take ONE tablet');
INSERT INTO Sig VALUES ('BD', 'twice a day');
INSERT INTO Drug VALUES (501, 'S4', 7001, 'Metformin', 901);
INSERT INTO MultiDrug VALUES (1, 501, '123456');
INSERT INTO Script VALUES (900, 501, NULL, '2026-02-03 10:00:00', 60, 5, 3, -1, 40, '1T BD', 'Metformin 500mg', 2);
INSERT INTO Script VALUES (901, 0, 1, '2026-02-04 10:00:00', 30, 0, 0, 0, 40, '**DELETED 1T', 'Metformin 500mg', 0);
INSERT INTO Script VALUES (902, 501, NULL, '2025-02-03 10:00:00', 60, 5, 3, 0, 40, '1T', 'Metformin 500mg', 0);");
            return site;
        }

        [Fact]
        public void LotsSyncFillsTheExportTablesWithSigCodesTurnedIntoInstructions()
        {
            using (TestSite site = lotsSite())
            {
                Assert.Equal(0, site.Run());

                Assert.Equal(new[] { new[] { "ROSE", "Rosewood" } }, site.Rows("export.db", "select code, name from facility"));
                // The doctor's name is the first and last names joined by a space, with the space
                // inside "Van Berg" turned into an underscore.
                Assert.Equal(new[] { new[] { "50", "Ann Van_Berg" } }, site.Rows("export.db", "select code, name from doctor"));
                Assert.Equal(new[] { new[] { "40", "50", "ROSE" } },
                    site.Rows("export.db", "select patientid, doctorcode, facilitycode from patient"));
                // Each sig code in a direction is replaced by its Sig text, so 1T BD gives "Take
                // ONE tablet twice a day", while the **DELETED mark stays in front.
                Assert.Equal(new[]
                {
                    new[] { "900", "Take ONE tablet twice a day", "3", "1", "0", "1", "501" },
                    new[] { "901", "**DELETED Take ONE tablet", "1", "0", "1", "0", "501" }
                }, site.Rows("export.db", "select scriptnumber, direction1, dispenseno, isdeferred, iscancelled, isowing, drugcode from script order by scriptnumber"));
            }
        }

        [Fact]
        public void TheHighestLastIdsAreWrittenBackToTheConfig()
        {
            using (TestSite site = lotsSite())
            {
                Assert.Equal(0, site.Run());

                ConnectionConfig written = ConnectionConfig.Load(site.ConfigFile);
                // The result is 40, not 60: person 60, which is not exported, does not count
                // toward the last patient id.
                Assert.Equal(40, written.LastPatientId);
                Assert.Equal(50, written.LastDoctorId);
            }
        }

        [Fact]
        public void ZSyncGivesEachPatientTheFacilityCodeMappedFromItsGuid()
        {
            using (TestSite site = new TestSite("Z"))
            {
                site.CreateSourceTables("stubs/z.sql");
                site.Execute("source.db", @"
INSERT INTO NursingHomes VALUES ('6f1c2a3b-0000-4000-8000-000000000101', '101', 'Banksia', '', '', '');
INSERT INTO Doctors VALUES ('a1b2c3d4-0000-4000-8000-000000000001', 'Grace', 'Hopper', '', '', '', '', '', '', 'P1', 1);
INSERT INTO Doctors VALUES ('LEGACY-17', 'Old', 'Record', '', '', '', '', '', '', '', 1);
INSERT INTO Clients VALUES (1, 201, 'Edith', 'Cowan', NULL, 'F', '', '', '', '', 'A1B2C3D4-0000-4000-8000-000000000001', '6f1c2a3b-0000-4000-8000-000000000101', 'A');
INSERT INTO Clients VALUES (2, 202, 'Nora', 'Home', NULL, 'F', '', '', '', '', NULL, NULL, 'A');
INSERT INTO stock VALUES ('c0ffee00-0000-4000-8000-000000000001', 'S4', NULL);
INSERT INTO Scripts VALUES (3001, 'c0ffee00-0000-4000-8000-000000000001', '2026-03-01 09:00:00', 30, 5, 0, 1, '', '', 0, -1);
INSERT INTO Scripts VALUES (3002, 'c0ffee00-0000-4000-8000-000000000001', '2026-03-02 09:00:00', 30, 5, 0, 1, '', '', 0, 0);");

                Assert.Equal(0, site.Run());

                List<string[]> doctors = site.Rows("export.db", "select code from doctor");
                // Only one doctor comes out. The next assert shows it is the doctor that Edith
                // Cowan's client row names, even though that row writes the GUID in upper case.
                Assert.Single(doctors);
                Assert.Equal(new[] { new[] { "201", doctors[0][0], "101" } },
                    site.Rows("export.db", "select patientid, doctorcode, facilitycode from patient"));
                // The two script rows differ only in their date and their last value, -1 and 0,
                // and come out with iscancelled 0 and 1 respectively.
                Assert.Equal(new[] { new[] { "3001", "0" }, new[] { "3002", "1" } },
                    site.Rows("export.db", "select scriptnumber, iscancelled from script order by scriptnumber"));
            }
        }

        [Fact]
        public void AnUnknownSourceOrAMissingConfigExitsWithOneAndWritesNothing()
        {
            using (TestSite site = lotsSite())
            {
                // The config text is read after this first failing run, so the last assert checks
                // only that the run given a missing config file leaves the file alone.
                site.Config.Source = "Elsewhere";
                Assert.Equal(1, site.Run());
                string config = File.ReadAllText(site.ConfigFile);

                Assert.Equal(1, Ralderex.Agent.Program.Main(new string[] { site.ConfigFile + ".missing" }));
                Assert.Empty(site.Rows("export.db", "select * from facility"));
                Assert.Empty(site.Rows("export.db", "select * from patient"));
                Assert.Equal(config, File.ReadAllText(site.ConfigFile));
            }
        }
    }
}
