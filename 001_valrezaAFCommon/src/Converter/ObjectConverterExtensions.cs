using System;

namespace valreza.AF.Common.Converter
{
    /// <summary>
    /// Reads a database value as a date (DateTime.MinValue when missing or unreadable) or a number (null then).
    /// </summary>
    public static class ObjectConverterExtensions
    {
        public static DateTime ToDateTime(this object obj)
        {
            return DateTimeConverter.ToDateTime(obj, DateTime.MinValue, true);
        }

        public static int? ToInt32(this object obj)
        {
            if (obj == null || obj is DBNull) return null;
            try
            {
                return Convert.ToInt32(obj);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return null;
            }
        }
    }
}
