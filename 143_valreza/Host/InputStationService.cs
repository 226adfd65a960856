using System;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Stations;

namespace valreza.Workflow.Services.Stations.Input.Host
{
    /// <summary>
    /// The input station's service "ValrezaWorkflowStationInputService": runs the input station
    /// against the supervisor of /Workflow and /Port (default 8732). "/debugconsole" runs it in the
    /// console until Enter.
    /// </summary>
    public class InputStationService : ServiceStationBase
    {
        public const string Name = "ValrezaWorkflowStationInputService";

        public InputStationService()
        {
            ServiceName = Name;
            WorkStation = new WorkstationImportImpl();
        }

        private static void Main(string[] args)
        {
            LogHelper.InitLogger("Workflow.StationInput.log4net.config.xml");
            var service = new InputStationService();
            if (Debugger.IsAttached || args.Any(x => x.StartsWith("/debugconsole")))
            {
                service.StartAsConsole(args);
                Console.WriteLine("Input station as Console is running.");
                Console.ReadLine();
                service.StopFromConsole();
            }
            else
            {
                Run(service);
            }
        }
    }
}
