/*
 * Workflow-wide document counts, serialized through DataContract. GetWorkflowGlobalStatisticData
 * starts each count at "0" and overwrites it only when its count query returns a value.
 */
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    [DataContract]
    public class DocumentProcessingStatisticGlobal
    {
        [DataMember]
        public string DocumentCount { set; get; }

        [DataMember]
        public string ErrorDocumentCount { set; get; }

        [DataMember]
        public string HaltedDocumentCount { set; get; }

        [DataMember]
        public string DeletedDocumentCount { set; get; }
    }
}
