/*
 * Carries progress event data: Program prints Message and keeps the highest ids seen, so ids of 0
 * leave its counters unchanged.
 */
using System;

namespace Agent.Models
{
    public class PAgentEventArgs : EventArgs
    {
        public string Message { get; set; }
        public int LastPatientId { get; set; }
        public int LastDoctorId { get; set; }
    }
}
