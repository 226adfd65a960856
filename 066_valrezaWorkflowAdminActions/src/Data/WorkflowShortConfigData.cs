using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    /// <summary>
    /// One row of the Workflows table, as GetWorkflows reads it.
    /// </summary>
    [DataContract]
    public class WorkflowShortConfigData
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Storage { get; set; }
    }
}
