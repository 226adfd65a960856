using valreza.Workflow.Core.Stations;
using valreza.Workflow.Services.Stations.Recognition;

namespace valreza.Workflow.Services.AgentService
{
    /// <summary>
    /// The recognition station's service "ValrezaWorkflowStationRecognitionService" (see
    /// ProjectInstaller): on start it sets the recognition station as its WorkStation; the base
    /// class joins it to the supervisor (SupervisorProxyImpl from /Workflow and /Port) and starts it.
    /// </summary>
    public class AgentService : ServiceStationBase
    {
        public AgentService()
        {
            ServiceName = "ValrezaWorkflowStationRecognitionService";
        }

        protected override void OnStart(string[] args)
        {
            WorkStation = new WorkstationRecognitionImpl();
            base.OnStart(args);
        }
    }
}
