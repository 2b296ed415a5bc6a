/*
 * Writes each facility as one row of the facility export table through saveRow, keyed by Code, so
 * saving again replaces the earlier row.
 */
using System.Collections.Generic;
using Agent.Models;

namespace Agent.DL
{
    public class FacilityStore : ObjectStore
    {
        public FacilityStore(string connectionString, string exportFolder)
            : base(connectionString, exportFolder)
        {
        }

        public void Save(List<Facility> facilities)
        {
            foreach (Facility f in facilities)
            {
                // Guid.ToString() writes the lowercase hyphenated form, not the upper-case text
                // that Toolkit.GuidToZ produces.
                saveRow("facility", new string[] { "code", "id", "name", "guid" },
                    f.Code, f.Id, f.Name, f.Guid.ToString());
            }
        }
    }
}
