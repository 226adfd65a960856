using System;
using System.Runtime.Serialization;

namespace valreza.Workflow.Core.Document
{
    /// <summary>
    /// What a station sends to the supervisor for a duplicate check (RunDuplicateCheck).
    /// </summary>
    [DataContract]
    [Serializable]
    public class DuplicateRecordDto
    {
        [DataMember]
        public string Barcode { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public bool IgnoreOwnArchiveId { get; set; }
    }
}
