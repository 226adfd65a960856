/*
 * Serializable snapshot of one workflow: its id and status, the workstation data and document
 * counts keyed by processing step number, and the workflow-wide counts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    [DataContract]
    public class WorkflowRuntimeData
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Keys are processing step numbers, matching the keys of
        /// DocumentProcessingRuntimeStatisticByStep.
        /// </summary>
        [DataMember]
        public Dictionary<int, List<WorkstationRuntimeData>> ProcessingRuntimeDataByStep { get; set; }

        [DataMember]
        public Dictionary<int, DocumentProcessingStatistic> DocumentProcessingRuntimeStatisticByStep { get; set; }

        [DataMember]
        public DocumentProcessingStatisticGlobal DocumentProcessingRuntimeStatistic { get; set; }
    }
}
