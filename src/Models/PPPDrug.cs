/*
 * Holds a PPP drug as FindDrug reads it; its Code fills the script row's pppdrugcode column.
 */
namespace Agent.Models
{
    public class PPPDrug
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
