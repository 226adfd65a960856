using System;
using valreza.Workflow.Core.Supervisor;

namespace valreza.Workflow.Core.Domain
{
    /// <summary>
    /// Identity and settings of one station of a workflow, as the supervisor reads them from the station table.
    /// </summary>
    [Serializable]
    public class WorkstationConfigData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int ProcessingStep { get; set; }
        public string Description { get; set; }
        public string WorkflowId { get; set; }
        public string Computer { get; set; }
        public string Url { get; set; }
        public string Connection { get; set; }
        public string ServiceName { get; set; }
        public string StationType { get; set; }
        public StationType2 Type { get; set; }
        public string RoutingConfig { get; set; }
        public string CustomRouting { get; set; }
        public string User { get; set; }

        [NonSerialized]
        private IRoutingRules _routingObject;

        /// <summary>
        /// The routing module loaded from CustomRouting; it stays on the supervisor and is not serialized.
        /// </summary>
        public IRoutingRules RoutingObject
        {
            get { return _routingObject; }
            set { _routingObject = value; }
        }

        public int IdAsInt
        {
            get
            {
                int id;
                int.TryParse(Id, out id);
                return id;
            }
        }
    }
}
