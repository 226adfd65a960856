/*
 * Formats values as text for display and logging. ToStringByDefaultFormat picks a fixed format by
 * runtime type. ToStringByFormat applies the caller's format to numbers and dates and uses the
 * default formatting when the format is blank. Both return an IValueRow's DisplayValue and turn
 * null into an empty string.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Globalization;
using System.Threading;

namespace valreza.CaptureThis.Common.Extensions
{
	public static class ToDefaultString
	{
		public static string ToHumanReadableBoolean(this bool booleanValue)
		{
			string text = "";
			// Only a UI culture whose LCID is 1031 gets "ja"/"nein"; every other culture gets
			// "yes"/"no".
			text = (Thread.CurrentThread.CurrentUICulture.LCID == 1031) ? (booleanValue ? "ja" : "nein") : (booleanValue ? "yes" : "no");
			return text;
		}

		public static string ToStringByDefaultFormat(this object internalValue)
		{
			return internalValue.ToStringByDefaultFormat(false);
		}

		public static string ToStringByDefaultFormat(this object internalValue, bool useCurrentCulture)
		{
			string output;
			// Decimals and doubles get two fixed decimals with the current culture's decimal
			// separator and no thousands separator, so 1234.5 gives "1234.50" or "1234,50".
			if (internalValue is decimal)
			{
				decimal decimalValue = (decimal)internalValue;
				output = decimalValue.ToString("0.00");
			}
			else if (internalValue is double)
			{
				double doubleValue = (double)internalValue;
				output = doubleValue.ToString("0.00");
			}
			else if (internalValue is DateTime)
			{
				DateTime dateTime = (DateTime)internalValue;
				if (useCurrentCulture)
				{
					CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
					// The pattern comes from the UI culture but is applied with the invariant
					// culture, so a "/" in the pattern prints as "/" whatever the UI culture's own
					// date separator is.
					output = dateTime.ToString(currentUICulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
				}
				else
				{
					output = dateTime.ToString("dd.MM.yyyy");
				}
			}
			else
			{
				if (internalValue is IValueRow)
				{
					return ((IValueRow)internalValue).DisplayValue;
				}
				if (internalValue is bool)
				{
					bool boolValue = (bool)internalValue;
					// Booleans give "True" or "False".
					output = boolValue.ToString(CultureInfo.InvariantCulture);
				}
				else if (internalValue is Version)
				{
					Version version = (Version)internalValue;
					output = VersionHelper.Format(version, 4);
				}
				else
				{
					// Both null and a ToString override that returns null become "".
					output = ((internalValue != null) ? (internalValue.ToString() ?? "") : "");
				}
			}
			return output;
		}

		public static string ToStringByFormat(this object internalValue, string format)
		{
			string result;
			// A blank format falls back to the default formatting, so decimals still get two
			// decimals. A non-blank format is used only for decimal, double and DateTime; other
			// types ignore it, so true with "0.00" gives "True".
			if (string.IsNullOrWhiteSpace(format))
			{
				result = ToStringByDefaultFormat(internalValue);
			}
			else if (internalValue is decimal)
			{
				decimal decimalValue = (decimal)internalValue;
				result = decimalValue.ToString(format);
			}
			else if (internalValue is double)
			{
				double doubleValue = (double)internalValue;
				result = doubleValue.ToString(format);
			}
			else if (internalValue is DateTime)
			{
				DateTime dateTime = (DateTime)internalValue;
				result = dateTime.ToString(format);
			}
			else
			{
				if (internalValue is IValueRow)
				{
					return ((IValueRow)internalValue).DisplayValue;
				}
				result = ((internalValue != null) ? (internalValue.ToString() ?? "") : "");
			}
			return result;
		}

		public static string ToStringByDefaultLogFormat(this DateTime dateTime)
		{
			// Fixed-width year, month, day, an underscore and the 24-hour time with no separators,
			// so these strings sort in time order.
			string result = dateTime.ToString("yyyyMMdd_HHmmss");
			return result;
		}
	}
}
