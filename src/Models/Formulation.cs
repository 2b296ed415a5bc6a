/*
 * Holds a formulation with its singular and plural form text; ImportParameter keeps formulations
 * in a dictionary keyed by string.
 */
namespace Agent.Models
{
    public class Formulation
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string SingularForm { get; set; }
        public string PluralForm { get; set; }
    }
}
