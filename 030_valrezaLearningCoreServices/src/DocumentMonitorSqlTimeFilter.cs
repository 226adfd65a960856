using System;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Adds the monitor filter's time span to a WHERE condition of the document monitor view as a
    /// range of CreationTime. "Any" (unlimited) and "Between", which carries no dates in the
    /// filter, add nothing.
    /// </summary>
    public class DocumentMonitorSqlTimeFilter
    {
        private const string TimeColumn = "CreationTime";

        public string CreateTimeFilter(DocumentMonitorFilter filter, DateTime now, string where)
        {
            if (filter == null) throw new ArgumentNullException("filter");

            // The condition goes on as text (also to the archive search) with no parameters of its own, so it
            // holds no values: the server reckons the span from its time, not from now (day 0, 1900-01-01, a Monday).
            string from = null;
            string to = null;
            switch (filter.TimeSpan)
            {
                case DocumentMonitorTimeFilter.Value.TwelfHours: from = "DATEADD(HOUR, -12, GETDATE())"; break;
                case DocumentMonitorTimeFilter.Value.Today: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()), 0)"; break;
                case DocumentMonitorTimeFilter.Value.Current_Week: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) / 7 * 7, 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_Week: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) / 7 * 7 - 7, 0)"; to = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) / 7 * 7, 0)"; break;
                case DocumentMonitorTimeFilter.Value.Current_Month: from = "DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()), 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_Month: from = "DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()) - 1, 0)"; to = "DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()), 0)"; break;
                case DocumentMonitorTimeFilter.Value.Current_Year: from = "DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()), 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_Year: from = "DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()) - 1, 0)"; to = "DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()), 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_30_Days: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) - 30, 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_90_Days: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) - 90, 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_180_Days: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) - 180, 0)"; break;
                case DocumentMonitorTimeFilter.Value.Last_365_Days: from = "DATEADD(DAY, DATEDIFF(DAY, 0, GETDATE()) - 365, 0)"; break;
            }

            if (from != null)
            {
                where += " AND " + TimeColumn + " >= " + from;
            }
            if (to != null)
            {
                where += " AND " + TimeColumn + " < " + to;
            }
            return where;
        }
    }
}
