using System;
using System.Data.Common;
using NLog;

namespace Agent.Utility
{
    /// <summary>
    /// Reads typed values from database readers by column position, in the manner of Utils: a
    /// null column or a value that will not convert gives the default instead of throwing.
    /// </summary>
    public static class Toolkit
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public static string ToZ(this DbDataReader rs, int index)
        {
            if (rs.IsDBNull(index))
            {
                return "";
            }
            return Convert.ToString(rs.GetValue(index));
        }

        public static int ToInt32(this DbDataReader rs, int index)
        {
            return read(rs, index, v => Convert.ToInt32(v));
        }

        public static short ToInt16(this DbDataReader rs, int index)
        {
            return read(rs, index, v => Convert.ToInt16(v));
        }

        public static double ToDouble(this DbDataReader rs, int index)
        {
            return read(rs, index, v => Convert.ToDouble(v));
        }

        public static DateTime? ToDateTime(this DbDataReader rs, int index)
        {
            return read(rs, index, v => (DateTime?)Convert.ToDateTime(v));
        }

        private static T read<T>(DbDataReader rs, int index, Func<object, T> convert)
        {
            if (rs.IsDBNull(index))
            {
                return default(T);
            }
            try
            {
                return convert(rs.GetValue(index));
            }
            catch (Exception ex)
            {
                logger.Warn("{0}; {1}", rs.GetName(index), ex.Message);
            }
            return default(T);
        }

        public static int ToInt32(object value)
        {
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                logger.Warn(ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// "" when s is null or shorter than minLength, so a bare "0" code goes.
        /// </summary>
        public static string SetEmptyIfTooShort(this string s, int minLength = 2)
        {
            if (s == null || s.Length < minLength)
            {
                return "";
            }
            return s;
        }

        /// <summary>
        /// "" when the text is no GUID, else the GUID in the same form as GuidToZ(Guid).
        /// </summary>
        public static string GuidToZ(this string text)
        {
            Guid guid;
            if (!Guid.TryParse(text, out guid))
            {
                return "";
            }
            return guid.GuidToZ();
        }

        public static string GuidToZ(this Guid guid)
        {
            return guid.ToString("D").ToUpperInvariant();
        }
    }
}
