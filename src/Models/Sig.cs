/*
 * Holds a numeric Id, a Code and two text parts, Name1 and Name2.
 */
namespace Agent.Models
{
    public class Sig
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
    }
}
