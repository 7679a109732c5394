using System;

namespace MileLio.Commons.Utils
{
    public static class StringUtils
    {
        public static String FormatString(String format, params object[] args)
        {
            return String.Format(format, args);
        }

        /// <summary>
        /// The value without leading and trailing blanks; null gives an empty string.
        /// </summary>
        public static String TrimOrEmpty(String value)
        {
            return value == null ? "" : value.Trim();
        }

        /// <summary>
        /// Serves both StringUtils.IsNullOrWhiteSpace(s) and s.IsNullOrWhiteSpace(), the latter
        /// also on a null string.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this String value)
        {
            return String.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// The text centred in a row of the given width, spaces on both sides; a text wider than
        /// the row is returned as it is.
        /// </summary>
        public static String CenterWithSpaces(String text, int width)
        {
            return text.PadLeft((width + text.Length) / 2).PadRight(width);
        }
    }
}
