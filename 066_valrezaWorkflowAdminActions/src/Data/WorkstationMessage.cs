using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    /// <summary>
    /// A station message from the event log; all values are the texts of the entry.
    /// </summary>
    [DataContract]
    public class WorkstationMessage
    {
        [DataMember]
        public string MessageId { get; set; }

        [DataMember]
        public string MessageTimestamp { get; set; }

        [DataMember]
        public string MessageType { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Result { get; set; }

        [DataMember]
        public string StationId { get; set; }

        [DataMember]
        public string DocumentId { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public string Step { get; set; }
    }
}
