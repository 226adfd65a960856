/*
 * Converts a loosely typed value, such as a cell value from a table view, into a requested type T,
 * with a fallback value. The shorter overloads fill in a null format provider and default(T) and
 * lead to the four-argument method. That method returns the fallback for null or DBNull and passes
 * through values already of type T. Otherwise it picks a conversion by comparing typeof(T) against
 * a fixed set of types. Char, int, bool and decimal go to separate parser classes, and any
 * exception thrown along the way is swallowed and turns into the fallback.
 */
namespace valreza.AF.Common.Parser;
using System.Text.RegularExpressions;
using System.Globalization;
using System;

public static class GenericParser
{
    /// <summary>
    /// parst internalValue in den Datentyp von T
    /// </summary>
    /// <param name="internalValue">value from app ( from table view check box cell etc</param>
    /// <returns> parsedwert vom typ T</returns>
    public static T? InternalValueParser<T>(this object? internalValue)
    {
        return InternalValueParser<T>(internalValue, null);
    }
public static T? InternalValueParser<T>(object? internalValue, IFormatProvider? formatProvider)
{
    // The fallback here is default(T), so a null or failed conversion yields 0, false or null
    // depending on T.
    return InternalValueParser<T>(internalValue, formatProvider, default(T));
}
    /// <summary>
    /// parst internalValue in den Datentyp von T
    /// </summary>
    /// <param name="internalValue">value from app ( from table view check box cell etc</param>
    /// <param name="defaultValue">wenn der Wert des Parsenden Objektes null ist</param>
    /// <returns> parsedwert vom typ T</returns>
    public static T? InternalValueParser<T>(object? internalValue, T? defaultValue)
    {
        return InternalValueParser<T>(internalValue, null, defaultValue);
    }
        /// <summary>
        /// parst internalValue in den Datentyp von T
        /// </summary>
        ///  <param name="formatProvider">kufturspezifisches formatProvider</param>
        /// <param name="internalValue">value from app ( from table view check box cell etc</param>
        /// <param name="defaultValue">wenn der Wert des Parsenden Objektes null ist</param>
        /// <returns> parsedwert vom typ T</returns>
        public static T? InternalValueParser<T>(object? internalValue, IFormatProvider? formatProvider, T? defaultValue)
    {
        // Null and DBNull short-circuit before any type test, so the fallback comes back even when
        // T is string.
        if (internalValue == null || internalValue == DBNull.Value || internalValue == Convert.DBNull)
        {
            return defaultValue;
        }
        try
        {
            object? parsedValue = null;
            // A value already of type T is returned unchanged, and the format provider is ignored.
            // For T int?, a boxed int also matches.
            if (internalValue is T)
            {
                parsedValue = (T)internalValue;
            }
            else if (typeof(T) == typeof(Guid) || typeof(T) == typeof(Guid?))
            {
                // The Guid is parsed from the value's text. Malformed text throws, and the catch
                // returns defaultValue.
                parsedValue = Guid.Parse((internalValue?.ToString()) ?? "");
            }

            else 
            if (typeof(T) == typeof(string))
            {
                // Only decimal, double and DateTime are formatted with formatProvider. Every other
                // type, such as float, uses its plain ToString.
                string dt;
                if (internalValue is decimal)
                {
                    dt = ((decimal)internalValue).ToString(formatProvider);
                }
                else if (internalValue is double)
                {
                    dt = ((double)internalValue).ToString(formatProvider);
                }
                else if (internalValue is DateTime)
                {
                    dt = ((DateTime)internalValue).ToString(formatProvider);
                }
                else
                {
                    dt = (internalValue?.ToString()) ?? "";
                }
                parsedValue = dt;
            }
            else if (typeof(T) == typeof(char))
            {
                parsedValue = CharParser.Parse(internalValue);
            }
            else if (typeof(T) == typeof(int?) || typeof(T) == typeof(int))
            {
                parsedValue = IntegerNullParser.Parse(internalValue);
            }
            else if (typeof(T) == typeof(bool?) || typeof(T) == typeof(bool))
            {
                // The bool parser gets null as its default rather than defaultValue. Int, bool and
                // char rules live in the called parser classes.
                parsedValue = BoolNullParser.Parse(internalValue, default(bool?));
            }
            else if (typeof(T) == typeof(decimal?) ||
                     typeof(T) == typeof(decimal))
            {
                decimal? defDec = null;
                // For non-nullable decimal T this check always passes, so default(T) becomes a
                // fallback of 0m handed to the converter.
                if (defaultValue != null)
                {
                    defDec = Convert.ToDecimal(defaultValue);
                }

                parsedValue = Converter.DecimalConverter.ToDecimal(internalValue, defDec, false);
            }
            else if (typeof(T) == typeof(double?) ||
                     typeof(T) == typeof(double))
            {
                if (internalValue.IsNumberType())
                {
                    parsedValue = Convert.ToDouble(internalValue);
                    return (T)parsedValue;
                }

                string v = (internalValue?.ToString()) ?? "";
                double d;
                // With a provider, NumberStyles.Any also accepts thousands separators, currency
                // symbols and parentheses. A failed parse yields defaultValue.
                if (formatProvider != null && double.TryParse(v,NumberStyles.Any, formatProvider, out d))
                {
                    parsedValue = d;
                }
                else if (formatProvider==null)
                {
                    // Without a provider, the text goes through FixDecimalSeparator and is then
                    // parsed with the current culture. If that fails, parsedValue stays null.
                    v = v.FixDecimalSeparator();
                    if (double.TryParse(v, out d))
                    {
                        parsedValue = d;
                    }
                }
                else
                {
                    parsedValue = defaultValue;
                }

            }

            else if (typeof(T) == typeof(DateTime?) ||
                     typeof(T) == typeof(DateTime))
            {
                if (internalValue is DateTime)
                {
                    parsedValue = (T)internalValue;
                }
                else if (internalValue == "")
                {
                    parsedValue = defaultValue;
                }
                else if (internalValue is string)
                {
                    string v = (internalValue?.ToString()) ?? "";
                    // Whitespace-only strings give defaultValue. Other text is parsed with the
                    // provider when one is given, otherwise with the current culture, and a bad
                    // date throws into the catch.
                    if (String.IsNullOrWhiteSpace(v))
                    {
                        parsedValue = defaultValue;
                    }
                    else if (formatProvider != null)
                    {
                        parsedValue = DateTime.Parse(v, formatProvider);
                    }
                    else
                    {
                        parsedValue = DateTime.Parse(v);
                    }
                }
            }
            else if (typeof(T) == typeof(TimeSpan?) ||
                     typeof(T) == typeof(TimeSpan))
            {
               
                if (internalValue == "")
                {
                    parsedValue = default(T);
                }
                else if (internalValue is string)
                {
                    string v = (internalValue?.ToString()) ?? "";
                    // Blank text yields default(T), not defaultValue: TimeSpan.Zero for TimeSpan
                    // and null for TimeSpan?.
                    if (String.IsNullOrWhiteSpace(v))
                    {
                        parsedValue = default(T);
                    }
                    else if (Regex.IsMatch(internalValue.ToString()!, @"^[0-9]{2}\:[0-9]{2}$"))
                    {
                        // Exactly two-digit hours and minutes are read as hh:mm, so "08:30"
                        // becomes 8 h 30 min. Text such as "8:30" or "08:30:15" goes to
                        // TimeSpan.Parse instead.
                        parsedValue = TimeSpan.ParseExact(internalValue.ToString()!, @"hh\:mm",
                            new CultureInfo("de-DE"));
                    }
                    else
                    {
                        parsedValue = TimeSpan.Parse(v);
                    }
                }
            }
            // A null parsedValue can come from an unparsable double or from a DateTime requested
            // from a non-string value. It casts to null for nullable T, but for non-nullable T the
            // cast throws, and the catch turns that into defaultValue.
            return (T)parsedValue;
        }
        catch (Exception)
        {
            // Every exception, including those from the delegated parsers and the final cast,
            // surfaces only as defaultValue, so callers cannot tell a failure from a stored
            // default.
            return defaultValue;
        }
    }
}
