/*
 * Extension helpers for month boundaries and validity windows: month dates are rebuilt from the
 * input's year and month, and the nullable IsValidTimeSpanOk overload fills in defaults and
 * delegates to the flag-based one.
 */
namespace valreza.CaptureThis.Common.Extensions
{
	using System;
	using AF.Common.Logging;
	using Tools;
	public static class DateTimeTools
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(DateTimeTools));

		/// <summary>
		/// Gets the last day of month.
		/// </summary>
		/// <param name="dt">The dt.</param>
		/// <returns></returns>
		public static DateTime GetLastDayOfMonth(this DateTime dt)
		{
			int day;
			// Month is always 1 to 12, so the day comes from fixed month lengths; February follows
			// the leap-year rule, e.g. 2024 gives 29 and 2023 gives 28.
			switch (dt.Month)
			{
				case 1:
				case 3:
				case 5:
				case 7:
				case 8:
				case 10:
				case 12:
					day = 31;
					break;
				case 4:
				case 6:
				case 9:
				case 11:
					day = 30;
					break;
				case 2:
					if (DateTime.IsLeapYear(dt.Year))
					{
						day = 29;
					}
					else
					{
						day = 28;
					}
					break;
				default:
					day = 28;
					DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("GetLastDayOfMonth ist nicht korrekt gesetzt!");
					break;
			}

			// Years before 2011 or more than five years after today only log a warning; the date
			// is still built and returned.
			if (dt.Year < 2011 || dt.Year > DateTime.Today.Year + 5)
			{
				_log.Warn(string.Format("The current year is: {0} ", dt.Year));
			}

			var value = new DateTime(dt.Year, dt.Month, day);

			return value;
		}


		public static DateTime GetFirstDayOfMonth(this DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, 1);
		}


		public static bool IsValidTimeSpanOk(DateTime? currentDataTime, DateTime? argValidFrom, DateTime? argValidTo)
		{
			// A missing moment means now, and a missing bound is flagged as unspecified so it
			// never rejects.
			return IsValidTimeSpanOk(
				currentDataTime ?? DateTime.Now,
				argValidFrom.HasValue, argValidFrom ?? DateTime.MinValue,
				argValidTo.HasValue, argValidTo ?? DateTime.MinValue);
		}

		public static bool IsValidTimeSpanOk(DateTime currentDataTime, bool argValidFromSpecified,
			DateTime argValidFrom, bool argValidToSpecified, DateTime argValidTo)
		{
			if (argValidFromSpecified)
			{
				// Bounds are inclusive, and DateTime.MinValue counts as no bound even when flagged
				// as specified.
				if (argValidFrom > DateTime.MinValue && currentDataTime < argValidFrom)
					return false;
			}

			if (argValidToSpecified)
			{
				if (argValidTo > DateTime.MinValue && currentDataTime > argValidTo)
					return false;
			}

			return true;
		}

	}
}
