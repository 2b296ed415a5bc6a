using System;

namespace Agent.Utility
{
    /// <summary>
    /// Makes a short doctor code from a name: the first four letters of the last name and the
    /// first letter of the first name, upper case, spaces dropped.
    /// </summary>
    public class ConvertGuidToCode
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string DoctorCode
        {
            get
            {
                string last = (LastName ?? "").Replace(" ", "");
                string first = (FirstName ?? "").Replace(" ", "");
                return (last.Substring(0, Math.Min(4, last.Length)) + first.Substring(0, Math.Min(1, first.Length))).ToUpper();
            }
        }
    }
}
