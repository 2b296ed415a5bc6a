/*
 * Holds a shared default business code, as a static field that can be reassigned.
 */
namespace Ralderex.Agent
{
    public class Consts
    {

        public static string DEFAULT_BUSINESS_CODE = "001";
    }

}
