/*
 * Writes a list of doctors into the doctor export table through the inherited saveRow, one row per
 * doctor. Each row is keyed by the doctor's Code, so saving a doctor again replaces its earlier
 * row.
 */
using System.Collections.Generic;
using Agent.Models;

namespace Agent.DL
{
    public class DoctorStore : ObjectStore
    {
        public DoctorStore(string connectionString, string exportFolder)
            : base(connectionString, exportFolder)
        {
        }

        public void Save(List<Doctor> doctors)
        {
            foreach (Doctor d in doctors)
            {
                // Column names and values pair up by position, with code first as the key. Two
                // doctors in the list that share a Code leave only the later one's row.
                saveRow("doctor", new string[] { "code", "id", "name", "address", "address2", "suburb", "postcode",
                    "state", "phonenumber", "faxnumber", "registrationnumber" },
                    d.Code, d.Id, d.Name, d.Address, d.Address2, d.Suburb, d.Postcode,
                    d.State, d.PhoneNumber, d.FaxNumber, d.RegistrationNumber);
            }
        }
    }
}
