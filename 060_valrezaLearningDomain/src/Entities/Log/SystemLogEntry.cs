/*
 * Models a log record that is not tied to an archive entry. It fills message placeholders from
 * ';'-separated parameters the same way LogEntry does and renders one display line.
 */
using System;

namespace valreza.Learning.Domain.Entities.Log
{
    public class SystemLogEntry : ILogEntry
    {
        public string MessagePrefix { get; set; }

        public string Message { get; set; }
        public string MessageParameter { get; set; }
        public string MessageWithFilledParameter
        {
            get
            {
                return !string.IsNullOrWhiteSpace(MessageParameter) ? string.Format(Message, MessageParameter.Split(';')) : Message;
            }
        }
        /// <summary>
        /// The timestamp is taken at construction in local time. LogType is Debug only after the
        /// parameterless constructor, because the message constructor defaults to Info.
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;

        public string LogType { get; set; } = LogEntryType.Debug;

        public string MachineName { get; set; }
        public string WindowsUser { get; set; }
        public string Application { get; set; }
        public string Username { get; set; }
        public int ProcessId { get; set; }

        public SystemLogEntry()
        { }

        public SystemLogEntry(string message, string logEntryType = LogEntryType.Info)
        {
            Message = message;
            LogType = logEntryType;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        public string DisplayText => string.Format("{0} {1} : {2:yyyyMMdd_HHmmss} ({3})", MessagePrefix, MessageWithFilledParameter, TimeStamp, LogType);
    }
}
