/*
 * Writes each patient as one row of the patient export table through saveRow, keyed by PatientId,
 * so a patient saved again replaces its earlier row.
 */
using System.Collections.Generic;
using Agent.Models;

namespace Agent.DL
{
    public class PatientStore : ObjectStore
    {
        public PatientStore(string connectionString, string exportFolder)
            : base(connectionString, exportFolder)
        {
        }

        public void Save(List<Patient> patients)
        {
            foreach (Patient p in patients)
            {
                // Columns and values pair by position, so any change to one list must be made at
                // the same place in the other. A null DOB, or any null string, is stored as DBNull
                // by saveRow.
                saveRow("patient", new string[] { "patientid", "type", "title", "firstname", "lastname", "address",
                    "suburb", "postcode", "state", "phonenumer", "faxnumber", "worknumer", "dob", "gender",
                    "facilitycode", "ward", "medicarecardno", "concessionno", "safetynetno", "repatno",
                    "doctorcode", "status" },
                    p.PatientId, p.Type, p.Title, p.FirstName, p.LastName, p.Address,
                    p.Suburb, p.Postcode, p.State, p.PhoneNumer, p.FaxNumber, p.WorkNumer, p.DOB, p.Gender,
                    p.FacilityCode, p.Ward, p.MedicareCardNo, p.ConcessionNo, p.SafetyNetNo, p.RepatNo,
                    p.DoctorCode, p.Status);
            }
        }
    }
}
