using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    /// <summary>
    /// A station of a workflow with the process and computer it runs on.
    /// </summary>
    [DataContract]
    public class WorkstationRuntimeData
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string AppProcess { get; set; }

        [DataMember]
        public string AppComputerName { get; set; }

        [DataMember]
        public bool Running { get; set; }
    }
}
