/*
 * Holds one dispensed script with its dates, quantity, repeats, directions and flags, plus the
 * Drug details that ScriptStore joins into the same export row.
 */
using System;

namespace Agent.Models
{
    public class Script
    {
        public int ScriptNumber { get; set; }
        public DateTime? DateDispensed { get; set; }
        public DateTime? DateScripted { get; set; }
        public int PatientId { get; set; }
        public int PreviousScriptNumber { get; set; }
        public string DrugCode { get; set; }
        public string GenericCode { get; set; }
        /// <summary>
        /// Qty is a double, so a fractional quantity is written as is.
        /// </summary>
        public double Qty { get; set; }
        public int NumOfRepeats { get; set; }
        public int DispenseNo { get; set; }
        public string FacilityCode { get; set; }
        public string Direction1 { get; set; }
        public string Direction2 { get; set; }
        public string Direction3 { get; set; }
        public bool IsDeferred { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsOwing { get; set; }
        /// <summary>
        /// This may be null; ScriptStore then substitutes an empty Drug rather than failing.
        /// </summary>
        public Drug Drug { get; set; }
    }
}
