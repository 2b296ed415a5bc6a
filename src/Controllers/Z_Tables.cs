/*
 * Holds the names of five z_ tables as static string fields, so callers can use one shared
 * spelling of each name.
 */
using System.Data.SqlClient;

using Agent.Utility;

using Agent.Models;

namespace Ralderex.Agent.Controllers
{
    public class Z_Tables
    {
        public static string TABLE_FACILITIES = "z_facilities";
        public static string TABLE_DOCTORS = "z_doctors";
        public static string TABLE_PATIENTS = "z_patients";
        public static string TABLE_DRUGS = "z_drugs";
        public static string TABLE_SCRIPTS = "z_scripts";
    }
}
