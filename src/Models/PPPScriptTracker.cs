/*
 * Holds the script number of a PPP tracker whose ceased flag is 0.
 */
namespace Agent.Models
{
    public class PPPScriptTracker
    {
        public int ScriptNumber { get; set; }
    }
}
