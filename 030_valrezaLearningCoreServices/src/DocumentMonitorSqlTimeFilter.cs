using System;
using System.Globalization;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Adds the monitor filter's time span to a WHERE condition of the document monitor view as a
    /// range of CreationTime relative to a given now. "Any" (unlimited) and "Between", which
    /// carries no dates in the filter, add nothing.
    /// </summary>
    public class DocumentMonitorSqlTimeFilter
    {
        private const string TimeColumn = "CreationTime";

        public string CreateTimeFilter(DocumentMonitorFilter filter, DateTime now, string where)
        {
            if (filter == null) throw new ArgumentNullException("filter");

            DateTime? from = null;
            DateTime? to = null;
            DateTime today = now.Date;
            DateTime startOfWeek = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            DateTime startOfMonth = new DateTime(today.Year, today.Month, 1);
            DateTime startOfYear = new DateTime(today.Year, 1, 1);
            switch (filter.TimeSpan)
            {
                case DocumentMonitorTimeFilter.Value.TwelfHours: from = now.AddHours(-12); break;
                case DocumentMonitorTimeFilter.Value.Today: from = today; break;
                case DocumentMonitorTimeFilter.Value.Current_Week: from = startOfWeek; break;
                case DocumentMonitorTimeFilter.Value.Last_Week: from = startOfWeek.AddDays(-7); to = startOfWeek; break;
                case DocumentMonitorTimeFilter.Value.Current_Month: from = startOfMonth; break;
                case DocumentMonitorTimeFilter.Value.Last_Month: from = startOfMonth.AddMonths(-1); to = startOfMonth; break;
                case DocumentMonitorTimeFilter.Value.Current_Year: from = startOfYear; break;
                case DocumentMonitorTimeFilter.Value.Last_Year: from = startOfYear.AddYears(-1); to = startOfYear; break;
                case DocumentMonitorTimeFilter.Value.Last_30_Days: from = today.AddDays(-30); break;
                case DocumentMonitorTimeFilter.Value.Last_90_Days: from = today.AddDays(-90); break;
                case DocumentMonitorTimeFilter.Value.Last_180_Days: from = today.AddDays(-180); break;
                case DocumentMonitorTimeFilter.Value.Last_365_Days: from = today.AddDays(-365); break;
            }

            // The dates are computed here, never taken from user input; ISO 8601 literals read the
            // same under every server language.
            if (from != null)
            {
                where += " AND " + TimeColumn + " >= '" + from.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            if (to != null)
            {
                where += " AND " + TimeColumn + " < '" + to.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            return where;
        }
    }
}
