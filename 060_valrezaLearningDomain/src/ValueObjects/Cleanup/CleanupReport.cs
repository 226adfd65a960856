/*
 * Collects timestamped log entries for one cleanup run and renders them as numbered text or
 * semicolon-separated CSV. The entry list is created on first access and shared by every method.
 * The first Add on an empty report inserts a start entry, and Finished stamps the stop time and
 * appends the elapsed duration. Output methods filter entries by type, where an empty filter keeps
 * every entry, and they number only the entries they include.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common.Tools;

namespace valreza.Learning.Domain.ValueObjects.Cleanup
{
    public class CleanupReport
    {
        /// <summary>
        /// Created lazily through ReportEntries, so code inside the class goes through that
        /// property rather than this field.
        /// </summary>
        private List<ReportEntry> _errors;

        /// <summary>
        /// StartDate reads MinValue until Start runs, and StopDate reads MaxValue until Finished
        /// runs.
        /// </summary>
        private DateTime _startDate = DateTime.MinValue;
        private DateTime _stopDate = DateTime.MaxValue;

        public List<ReportEntry> ReportEntries
        {
            get { return _errors ?? (_errors = new List<ReportEntry>()); }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
        }

        public DateTime StopDate
        {
            get { return _stopDate; }
        }

        public bool HasErrors
        {
            // True when at least one Error or Fatal entry exists; Warning, Info and Unknown
            // entries do not count.
            get { return ReportEntries.Any(x => x.EntryType == ReportEntryType.Error || x.EntryType == ReportEntryType.Fatal); }
        }

        public void Start()
        {
            _startDate = DateTime.Now;
            string message = string.Format("Start {0:yyyy-MM-dd HH:mm:ss}", _startDate);
            
            ReportEntries.Add(new ReportEntry(message, ReportEntryType.Info));
        }

        /// <summary>
        /// ReportEntry throws ArgumentNullException for a null, empty or whitespace message.
        /// Entries left at the default Unknown type are excluded from GetErrorText and GetFullText,
        /// and they appear in GetAsCSV only when it is called with no types or with Unknown.
        /// </summary>
        public void Add(string message, ReportEntryType entryType = ReportEntryType.Unknown, Exception exception = null)
        {
            var reportEntry = new ReportEntry(message, entryType, exception);

            Add(reportEntry);
        }

        public void Add(ReportEntry reportEntry)
        {
            if (reportEntry == null) throw new ArgumentNullException("reportEntry");

            // When nothing has been logged yet, this writes a start entry so that it precedes the
            // first added entry. If Start was called explicitly, the list is no longer empty and
            // no second start entry is written.
            if (ReportEntries.Count == 0)
            {
                Start();
            }

            ReportEntries.Add(reportEntry);
        }

        public void Finished()
        {
            _stopDate = DateTime.Now;

            // This is the run's length only if Start has run, either directly or through the first
            // Add; otherwise _startDate is still MinValue.
            var duration = _stopDate - _startDate;

            string text = string.Format("Finished {0:yyyy-MM-dd HH:mm:ss} (Total: {1})", _stopDate, HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(duration));
            ReportEntries.Add(new ReportEntry(text, ReportEntryType.Info));
        }

        public string GetErrorText()
        {
            var result = this.GetText(ReportEntryType.Fatal, ReportEntryType.Error);

            return result;
        }

        private string GetText(params ReportEntryType[] reportEntryTypes)
        {
            var sb = new StringBuilder();

            // The output begins with an empty line. Each included entry becomes one line such as
            // "1 > time Error : Disk full", followed by " Details: " and the exception text when
            // an exception is present.
            sb.AppendLine();
            int counter = 0;
            foreach (ReportEntry reportEntry in ReportEntries)
            {
                // An empty type list selects every entry. The counter advances only for selected
                // entries, so numbers stay consecutive: entries Info, Error, Fatal filtered to
                // Fatal and Error are numbered 1 and 2.
                if (reportEntryTypes.Length == 0 || reportEntryTypes.Contains(reportEntry.EntryType))
                {
                    counter++;
                    sb.AppendFormat("{0} > ", counter);
                    sb.AppendFormat("{0} {1} : {2}", reportEntry.DateTime, reportEntry.EntryType, reportEntry.Message);
                    if (reportEntry.Exception != null)
                    {
                        sb.AppendFormat(" Details: {0}", reportEntry.Exception);
                    }
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        public string GetAsCSV(params ReportEntryType[] reportEntryTypes)
        {
            string delimiter = ";";
            var sb = new StringBuilder();

            // The header and every row end with a trailing delimiter. Each field is wrapped in
            // double quotes, and a missing exception gives an empty quoted field.
            sb.AppendLine("No" + delimiter + "Type" + delimiter + "DateTime" + delimiter + "Message" + delimiter + "Details" + delimiter);
            int counter = 0;
            foreach (ReportEntry reportEntry in ReportEntries)
            {
                if (reportEntryTypes.Length == 0 || reportEntryTypes.Contains(reportEntry.EntryType))
                {
                    counter++;
                    sb.AppendFormat("\"{0}\"{1}", counter, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.EntryType, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.DateTime, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.Message, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.Exception, delimiter);
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        public string GetFullText()
        {
            // The four types are listed explicitly, so entries of any other type, including
            // Unknown, are left out here even though an empty filter would include them.
            var result = this.GetText(ReportEntryType.Fatal, ReportEntryType.Error, ReportEntryType.Warning, ReportEntryType.Info);

            return result;
        }
    }
}
