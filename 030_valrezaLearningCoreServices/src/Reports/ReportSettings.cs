/*
 * Holds a fixed date range for report generation: From and To are set only in the constructor, and
 * ToString formats both for the log line that CreateReport writes.
 */
using System;

namespace valreza.Learning.Core.Services.Reports
{
    public class ReportSettings
    {
        public ReportSettings(DateTime from, DateTime to)
        {
            _from = from;
            _to = to;
        }

        private readonly DateTime _from;
        public DateTime From
        {
            get { return _from; }
        }

        private readonly DateTime _to;
        public DateTime To
        {
            get { return _to; }
        }

        public override string ToString()
        {
            return String.Format("From: {0}, To: {1}", _from, _to);
        }
    }
}
