/*
 * Holds one immutable data exchange log line: the client it concerns, the message, type, optional
 * exception and creation time. Entries without a client are labelled "Global", which is how the
 * report's start and finish lines are tagged.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public class ReportEntry
    {
        private readonly DateTime _dateTime;
        private readonly string _clientNumber;
        private readonly string _message;
        private readonly Exception _exception;
        private readonly ReportEntryType _entryType;

        /// <summary>
        /// Chains to the full constructor with a null client number, so the entry is stored under
        /// "Global".
        /// </summary>
        public ReportEntry(string message, ReportEntryType entryType = ReportEntryType.Unknown, Exception exception = null) : this(null, message, entryType, exception)
        {
        }

        public ReportEntry(string clientNumber, string message, ReportEntryType entryType = ReportEntryType.Unknown, Exception exception = null)
        {
            // Checked before the client fallback; empty or whitespace messages also throw
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }

            // Null, empty and whitespace client numbers all become "Global", so ClientNumber is
            // never blank.
            if (string.IsNullOrWhiteSpace(clientNumber))
            {
                clientNumber = "Global";
            }

            _clientNumber = clientNumber;
            _message = message;
            _exception = exception;
            // Local time taken at construction, not when the entry is added to a report.
            _dateTime = DateTime.Now;
            _entryType = entryType;
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
        }

        public string ClientNumber
        {
            get { return _clientNumber; }
        }

        public string Message
        {
            get { return _message; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public ReportEntryType EntryType
        {
            get { return _entryType; }
        }

        /// <summary>
        /// Leaves out the client number and the exception, giving the time, the type in square
        /// brackets and the message.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} [{1}] {2}", DateTime, EntryType, Message);
        }
    }
}
