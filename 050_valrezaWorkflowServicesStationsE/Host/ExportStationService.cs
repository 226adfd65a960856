using System;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Stations;

namespace valreza.Workflow.Services.Stations.Export.Host
{
    /// <summary>
    /// The export station's service "ValrezaWorkflowStationExportService": runs the export station
    /// against the supervisor of /Workflow and /Port (default 8732). "/debugconsole" runs it in the
    /// console until Enter.
    /// </summary>
    public class ExportStationService : ServiceStationBase
    {
        public const string Name = "ValrezaWorkflowStationExportService";

        public ExportStationService()
        {
            ServiceName = Name;
            WorkStation = new WorkStationExportImpl();
        }

        private static void Main(string[] args)
        {
            LogHelper.InitLogger("Workflow.StationExport.log4net.config.xml");
            var service = new ExportStationService();
            if (Debugger.IsAttached || args.Any(x => x.StartsWith("/debugconsole")))
            {
                service.StartAsConsole(args);
                Console.WriteLine("Export station as Console is running.");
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
