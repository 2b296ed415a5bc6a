/*
 * Reads typed values from a Record's Fields by name, and slices fixed-position text. Every helper
 * catches exceptions, logs an NLog warning, and returns a neutral value ("", 0 or null) so that
 * one bad field doesn't stop processing.
 */
using System;
using System.Linq;
using Ralderex.Agent.DataAccessApi;
using NLog;

namespace Ralderex.Agent
{
    public static class Utils
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public static string ToZ(this Record record, string fldName)
        {
            try
            {
                // Single throws when the name is missing or appears twice. Both cases log and
                // return "". A field whose Value is null comes back as null, not "".
                return record.Fields.Single(f => f.Name == fldName).Value;
            }
            catch (Exception ex)
            {
                logger.Warn("{0}; {1}", fldName, ex.Message);
            }
            return "";
        }

        public static int ToInt(this Record record, string fldName)
        {
            try
            {
                // A null Value converts to 0 without throwing. Text like "12.5" or "abc" throws,
                // so the result is 0 after a logged warning.
                return Convert.ToInt32(record.Fields.Single(f => f.Name == fldName).Value);
            }
            catch (Exception ex)
            {
                logger.Warn("{0}; {1}", fldName, ex.Message);
            }
            return 0;
        }

        public static double ToDouble(this Record record, string fldName)
        {
            try
            {
                return Convert.ToDouble(record.Fields.Single(f => f.Name == fldName).Value);
            }
            catch (Exception ex)
            {
                logger.Warn("{0}; {1}", fldName, ex.Message);
            }
            return 0;
        }

        public static DateTime? ToDateTime(this Record record, string fldName)
        {
            string s;
            try
            {
                s = record.Fields.Single(f => f.Name == fldName).Value;
                if (s.Length > 0)
                {
                    // The parts are read as day/month/year. For "5/11/2020", day is 5 and month is
                    // 11. Parts after the third are ignored. Fewer than three parts gives null. A
                    // non-numeric part or an out-of-range month throws, which logs and gives null.
                    string[] date = s.Split(new char[] { '/' });
                    if (date.Length >= 3)
                    {
                        int day = Convert.ToInt32(date[0]);
                        int mon = Convert.ToInt32(date[1]);
                        int year = Convert.ToInt32(date[2]);
                        return new DateTime(year, mon, day);
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                logger.Warn("{0}; {1}", fldName, ex.Message);
            }
            return null;
        }




        internal static int ToInt(string text, int fromPos, int toPos)
        {
            // toPos is inclusive. For "AB1234" with fromPos 2 and toPos 5, Substring(2, 4) gives
            // "1234" and the result is 1234. Text of length 5 or less gives 0.
            if (text.Length <= toPos)
                return 0;
            try
            {                
                return Convert.ToInt32(text.Substring(fromPos, toPos - fromPos + 1));
            }
            catch (Exception ex)
            {
                logger.Warn(ex.Message);
            }
            return 0;
        }

        internal static string ToZ(string text, int fromPos, int toPos)
        {
            if (text.Length <= toPos)
                return "";
            try
            {                
                // Same inclusive bounds as ToInt. The slice is returned untrimmed, so padding
                // spaces stay.
                return text.Substring(fromPos, toPos - fromPos + 1);
            }
            catch (Exception ex)
            {
                logger.Warn(ex.Message);
            }
            return "";
        }

        internal static string Trim(string p)
        {
            if (p == null)
                return "";
            else
                return p.Trim();
        }
    }
}
