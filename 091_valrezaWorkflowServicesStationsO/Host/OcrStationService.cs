using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Workflow.Core.Stations;

namespace valreza.Workflow.Services.Stations.Ocr.Host
{
    /// <summary>
    /// The OCR station's service "ValrezaWorkflowStationOcrService": on start it sets the OCR
    /// station as its WorkStation; the base class joins it to the supervisor (SupervisorProxyImpl
    /// from /Workflow and /Port) and starts it. "/debugconsole" runs it in the console.
    /// </summary>
    public class OcrStationService : ServiceStationBase
    {
        public OcrStationService()
        {
            ServiceName = "ValrezaWorkflowStationOcrService";
        }

        protected override void OnStart(string[] args)
        {
            WorkStation = new WorkstationOcrImpl();
            base.OnStart(args);
        }

        private static void Main(string[] args)
        {
            LogHelper.InitLogger("Workflow.Station.Ocr.log4net.config.xml");
            if (System.Diagnostics.Debugger.IsAttached ||
                (args != null && args.Length > 0 && Array.Exists(args, x => x.StartsWith("/debugconsole"))))
            {
                WinApi.CreateConsole(true);
                Console.Title = "Ocr";

                var service = new OcrStationService();
                service.StartAsConsole(args);

                Console.WriteLine("Ocr as Console is running.");
                ConsoleWaitForKey.WaitForKey();

                service.Stop();
                WinApi.FreeConsole();
            }
            else
            {
                Run(new OcrStationService());
            }
        }
    }
}
