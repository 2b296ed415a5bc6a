/*
 * Holds one facility, which FacilityStore saves with Code as its row key.
 */
using System;

namespace Agent.Models
{
    public class Facility
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
    }
}
