/*
 * Holds one doctor's identity, contact and registration details, one property for each column that
 * DoctorStore writes.
 */
namespace Agent.Models
{
    public class Doctor
    {
        /// <summary>
        /// Id is written as an ordinary column; DoctorStore keys rows by Code.
        /// </summary>
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Suburb { get; set; }
        public string Postcode { get; set; }
        public string State { get; set; }
        public string PhoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string RegistrationNumber { get; set; }
    }
}
