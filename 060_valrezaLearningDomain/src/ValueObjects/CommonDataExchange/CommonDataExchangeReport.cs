/*
 * Records a data exchange run as per-client log entries, together with the list of data kinds
 * being synchronised, and renders the entries as numbered text or semicolon-separated CSV. The
 * entry list is created on first access. The first Add on an empty report writes a start entry,
 * and Finished stamps the stop time and logs the elapsed duration. Start and finish entries carry
 * an empty client number, which the entry turns into "Global". Output methods filter by entry
 * type, and an empty filter keeps every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Tools;


namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public class CommonDataExchangeReport
    {
        private List<ReportEntry> _errors;
        /// <summary>
        /// Set only by the constructor and stored as given; the report only exposes it through
        /// DataToSync.
        /// </summary>
        private readonly DataToSyncList _dataToSync;
        private DateTime _startDate = DateTime.MinValue;
        private DateTime _stopDate = DateTime.MaxValue;

        public CommonDataExchangeReport(DataToSyncList dataToSync)
        {
            _dataToSync = dataToSync;
        }

        public List<ReportEntry> ReportEntries
        {
            // Created on first access, so a report with no entries returns an empty list rather
            // than null.
            get { return _errors ?? (_errors = new List<ReportEntry>()); }
        }

        public DataToSyncList DataToSync
        {
            get { return _dataToSync; }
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
            // True once any Error or Fatal entry exists; warnings alone leave it false.
            get { return ReportEntries.Any(x => x.EntryType == ReportEntryType.Error || x.EntryType == ReportEntryType.Fatal); }
        }

        public void Start()
        {
            _startDate = DateTime.Now;
            string message = string.Format("Start {0:yyyy-MM-dd HH:mm:ss}", _startDate);
            // ReportEntry turns the empty client number into "Global", which is how start and
            // finish lines appear in text, CSV and HTML output.
            ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
        }

        /// <summary>
        /// ReportEntry throws ArgumentNullException for a blank message and stores a null or blank
        /// clientNumber as "Global". Entries left at Unknown are skipped by GetErrorText and
        /// GetFullText.
        /// </summary>
        public void Add(string clientNumber, string message, ReportEntryType entryType = ReportEntryType.Unknown, Exception exception = null)
        {
            var reportEntry = new ReportEntry(clientNumber, message, entryType, exception);

            Add(reportEntry);
        }

        public void Add(ReportEntry reportEntry)
        {
            if (reportEntry == null) throw new ArgumentNullException("reportEntry");

            // The first entry of an empty report is preceded by an automatic start entry. An
            // explicit earlier Start leaves the list non-empty, so no second start entry is
            // written.
            if (ReportEntries.Count == 0)
            {
                Start();
            }

            ReportEntries.Add(reportEntry);
        }

        public void Finished()
        {
            _stopDate = DateTime.Now;

            // Measured from _startDate, which is still DateTime.MinValue if neither Start nor Add
            // ran before this call.
            var duration = _stopDate - _startDate;

            string message = string.Format("Finished {0:yyyy-MM-dd HH:mm:ss} (Total: {1})", _stopDate, HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(duration));
            ReportEntries.Add(new ReportEntry("", message, ReportEntryType.Info));
        }

        public string GetErrorText()
        {
            var result = this.GetText(ReportEntryType.Fatal, ReportEntryType.Error);

            return result;
        }

        private string GetText(params ReportEntryType[] reportEntryTypes)
        {
            var sb = new StringBuilder();

            // The output starts with a blank line. Each selected entry becomes a line such as "2 >
            // time Mandant: 1001 Error: message", with " Details: " and the exception text added
            // when an exception is attached.
            sb.AppendLine();
            int counter = 0;
            foreach (ReportEntry reportEntry in ReportEntries)
            {
                // An empty type list keeps every entry. The counter grows only for kept entries,
                // so filtered output is numbered 1, 2, 3 without gaps.
                if (reportEntryTypes.Length == 0 || reportEntryTypes.Contains(reportEntry.EntryType))
                {
                    counter++;
                    sb.AppendFormat("{0} > ", counter);
                    sb.AppendFormat("{0} Mandant: {1} {2}: {3}", reportEntry.DateTime, reportEntry.ClientNumber, reportEntry.EntryType.ToString(), reportEntry.Message);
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

            // ClientNo sits between DateTime and Message, matching the order of the per-row fields
            // below. Every field is quoted, and every line ends with the delimiter.
            sb.AppendLine("No" + delimiter + "Type" + delimiter + "DateTime" + delimiter + "ClientNo" + delimiter + "Message" + delimiter + "Details" + delimiter);
            int counter = 0;
            foreach (ReportEntry reportEntry in ReportEntries)
            {
                if (reportEntryTypes.Length == 0 || reportEntryTypes.Contains(reportEntry.EntryType))
                {
                    counter++;
                    sb.AppendFormat("\"{0}\"{1}", counter, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.EntryType, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.DateTime, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.ClientNumber, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.Message, delimiter);
                    sb.AppendFormat("\"{0}\"{1}", reportEntry.Exception, delimiter);
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        public string GetFullText()
        {
            // Unknown and any other unlisted types are omitted here, unlike GetAsCSV called with
            // no types.
            var result = this.GetText(ReportEntryType.Fatal, ReportEntryType.Error, ReportEntryType.Warning, ReportEntryType.Info);

            return result;
        }
    }
}
