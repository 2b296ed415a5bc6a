/*
 * Holds a numeric Id, a Code and a Reason text.
 */
namespace Agent.Models
{
    public class Intervention
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Reason { get; set; }
    }
}
