/*
 * Holds one immutable cleanup log line: its message, type, optional exception and the local time
 * at which it was created.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Cleanup
{
    public class ReportEntry
    {
        private readonly DateTime _dateTime;
        private readonly string _message;
        private readonly Exception _exception;
        private readonly ReportEntryType _entryType;

        public ReportEntry(string message, ReportEntryType entryType = ReportEntryType.Unknown, Exception exception = null)
        {
            // Empty and whitespace-only messages are rejected as well as null, all with
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }

            _message = message;
            _exception = exception;
            // The timestamp is taken at construction, so it records when the entry was built, not
            // when it was added to a report.
            _dateTime = DateTime.Now;
            _entryType = entryType;
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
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
        /// Renders the time, the type in square brackets and the message; the exception is not
        /// included.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} [{1}] {2}", DateTime, EntryType, Message);
        }
    }
}
