/*
 * Models a log record tied to an archive entry, with a message that may carry ';'-separated format
 * parameters. It defines value equality over a fixed subset of its fields. Equals and GetHashCode
 * use the same seven fields, so entries equal by Equals always hash alike and can serve as
 * dictionary or set keys.
 */
using System;

namespace valreza.Learning.Domain.Entities.Log
{
    [Serializable]
    public class LogEntry : ILogEntry
    {
        /// <summary>
        /// The log types (LogEntryType) as the CI conditions (136) name them.
        /// </summary>
        public static class LogEntryLevel
        {
            /// <summary>
            /// These constants are the same strings as in LogEntryType, so a LogType value compares
            /// equal whichever class is used to name it.
            /// </summary>
            public const string Error = LogEntryType.Error;
            public const string Success = LogEntryType.Success;
            public const string Debug = LogEntryType.Debug;
        }

        public string ArchiveId { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Message { get; set; }

        public string MessagePrefix { get; set; }

        public string MessageParameter { get; set; }
        public string MessageWithFilledParameter
        {
            get
            {
                // With Message "Batch {0} / {1}" and MessageParameter "7;A12" the result is "Batch
                // 7 / A12"; a null or blank parameter returns Message unformatted. string.Format
                // throws FormatException when Message refers to more parameters than the split
                // yields.
                return !string.IsNullOrWhiteSpace(MessageParameter) ? string.Format(Message, MessageParameter.Split(';')) : Message;
            }
        }

        public string OtherInfo { get; set; }

        /// <summary>
        /// Barcode reads and writes OtherInfo, so both names share one value and setting either
        /// changes the other.
        /// </summary>
        public string Barcode
        {
            get { return OtherInfo; }
            set { OtherInfo = value; }
        }

        public string DocumentIssue { get; set; }

        public string DocumentIssueResolveAction { get; set; }

        public string LogType { get; set; }

        public string Stationname { get; set; }

        public string Username { get; set; }

        public int ProcessId { get; set; }

        public int Revision { get; set; }

        public long Id { get; set; }

        /// <summary>
        /// Compares ArchiveId, TimeStamp, Message, OtherInfo, LogType, Stationname and Username
        /// only. Id, Revision, MessagePrefix, MessageParameter, the DocumentIssue fields and
        /// ProcessId are ignored.
        /// </summary>
        public bool Equals(LogEntry other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other.ArchiveId, ArchiveId)
                && other.TimeStamp.Equals(TimeStamp)
                && Equals(other.Message, Message)
                && Equals(other.OtherInfo, OtherInfo)
                && Equals(other.LogType, LogType)
                && Equals(other.Stationname, Stationname)
                && Equals(other.Username, Username);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact-type check: an instance of a subclass never equals a LogEntry, even with
            // identical fields.
            if (obj.GetType() != typeof (LogEntry)) return false;
            return Equals((LogEntry) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiplication by 397 overflow and wrap instead of throwing;
                // a null field contributes 0.
                int result = (ArchiveId != null ? ArchiveId.GetHashCode() : 0);
                result = (result*397) ^ TimeStamp.GetHashCode();
                result = (result*397) ^ (Message != null ? Message.GetHashCode() : 0);
                result = (result*397) ^ (OtherInfo != null ? OtherInfo.GetHashCode() : 0);
                result = (result*397) ^ (LogType != null ? LogType.GetHashCode() : 0);
                result = (result*397) ^ (Stationname != null ? Stationname.GetHashCode() : 0);
                result = (result*397) ^ (Username != null ? Username.GetHashCode() : 0);
                return result;
            }
        }

        public override string ToString()
        {
            string toString = string.Format("[{0:HH:mm:ss,fff}] {1}-LogEntry: '{2}' | ArchiveId: {3}/{4} | {5}",
                TimeStamp, LogType, this.MessageWithFilledParameter, this.ArchiveId, this.Barcode, this.Stationname);
            return toString;
        }

        public string DisplayText => string.Format("{0} {1} : {2:yyyyMMdd_HHmmss} ({3})", MessagePrefix, MessageWithFilledParameter, TimeStamp, LogType);
    }
}
