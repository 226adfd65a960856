using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceProcess;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Supervisor;

namespace valreza.Workflow.TransportLayer.Host
{
    /// <summary>
    /// The supervisor's service "ValrezaWorkflowSupervisorHostService", on which the other workflow
    /// services depend: hosts the transport service on /Workflow and /Port (default 8732) for the
    /// database of /LearningDB (else the configured one). "/debugconsole" runs it in the console
    /// until Enter.
    /// </summary>
    public class WorkflowSupervisorHostService : ServiceBase
    {
        public const string Name = "ValrezaWorkflowSupervisorHostService";
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowSupervisorHostService));
        private ServiceHost _host;

        public WorkflowSupervisorHostService()
        {
            ServiceName = Name;
        }

        private static void Main(string[] args)
        {
            LogHelper.InitLogger("Workflow.SupervisorHost.log4net.config.xml");
            var service = new WorkflowSupervisorHostService();
            if (Debugger.IsAttached || args.Any(x => x.StartsWith("/debugconsole")))
            {
                service.OnStart(args);
                Console.WriteLine("The Supervisor service is available.");
                Console.ReadLine();
                service.OnStop();
            }
            else
            {
                Run(service);
            }
        }

        protected override void OnStart(string[] args)
        {
            var parser = new LearningArgumentParser(args);
            // The supervisor opens its database on the first call of a station.
            ((WorkflowSupervisorBase)WorkflowTransportServiceImpl.WorkflowSupervisor).LtDbConnectionString =
                IDBConnectionFactoryInitializer.GetCaptureThisDatabaseConnectionString(parser);

            _host = ServicePortHelper.CreateHost(typeof(WorkflowTransportServiceImpl), "WorkflowTransportService", parser);
            _host.AddServiceEndpoint(typeof(IWorkflowTransportService), ServicePortHelper.CreateDefaultBinding(_host.BaseAddresses[0]), "");
            _host.Open();
            _log.InfoFormat("WorkflowSupervisorHostService auf {0} gestartet", _host.BaseAddresses[0]);
        }

        protected override void OnStop()
        {
            _host?.Close();
        }
    }
}
