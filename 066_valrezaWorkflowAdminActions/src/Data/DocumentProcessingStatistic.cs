/*
 * Per-step document counts for one workflow, exchanged through DataContract serialization.
 * GetWorkflowRuntimeData fills one per step and keeps each count as decimal text, "0" when no
 * value came back.
 */
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    [DataContract]
    public class DocumentProcessingStatistic
    {
        [DataMember]
        public int CurrentStep { get; set; }

        [DataMember]
        public string DocumentCount { set; get; }

        [DataMember]
        public string ErrorDocumentCount { set; get; }

        [DataMember]
        public string HaltedDocumentCount { set; get; }

    }
}
