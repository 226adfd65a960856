using System;
using System.ServiceProcess;
using valreza.Workflow.Core;

namespace valreza.Workflow.Services.Observation.Host
{
    using valreza.CaptureThis.Common.Tools;
    using valreza.AF.Common.Logging;
    #region ClassDoc

    /// <summary>
    /// Startup Start als Service oder als Console Applikation: Parameter
    /// /fromService       : aktiver Service wurde im Task-Manager beendet
    /// /debugconsole      : als Console-Anwendung starten, ohne ServiceBase-Instanziierung
    /// --> Debugger.IsAttached == true: starten als ConsoleApplication (direkt aufgerufen in Visual Studio)
    /// /fromService   : solo eine kurze Meldung wird im Console-Fenster gezeigt
    /// </summary>
    #endregion
    static class Program
    {
        /// <summary>
        /// Runs as a console when a debugger is attached or any argument starts with
        /// "/debugconsole". This is a prefix match, so longer arguments also count. Otherwise the
        /// process runs under the service control manager.
        /// </summary>
        private static void Main(string[] args)
        {
            try
            {
                if (System.Diagnostics.Debugger.IsAttached ||
               (args != null && args.Length > 0 && Array.Exists<string>(args, x => x.StartsWith("/debugconsole"))))
                {
                    // AutoDetect ob wir in Release/Release Debug
                    // oder Debug (als Service beendet) laufen.
                    ConsoleTools.CreateConsole(true);
                    // The logger is set up after the console exists and before the service is
                    // created, in both branches.
                    InitLogger();
                    Console.Title = "Observation";
                    Console.Title = ConsoleTools.GetConsoleTitleByArguments(args);

                    using (var service = new WorkflowObservationHostService())
                    {
                        var stopWatch = System.Diagnostics.Stopwatch.StartNew();
                        service.StartAsConsole(args);

                        stopWatch.Stop();
                        Console.WriteLine("The Observer service is available. (" + valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch) + ")");

                        bool serviceEnded = (args != null && Array.Exists<string>(args, x => x.StartsWith("/fromService")));
                        // Blocks until Escape is pressed. The service is stopped and disposed only
                        // after this returns.
                        valreza.AF.Common.Tools.ConsoleWaitForKey.WaitForKey(ConsoleKey.Escape, serviceEnded);

                        service.StopFromConsole();
                    }
                    ConsoleTools.FreeConsole();
                }
                else
                {
                    InitLogger();

                    var servicesToRun = new ServiceBase[]
                    {
                        new WorkflowObservationHostService()
                    };

                    ServiceBase.Run(servicesToRun);
                }
            }
            catch (Exception ex)
            {
                // The fatal log entry is written first; a key is awaited only when running interactively.
                Console.WriteLine(ex.ToString());
                log4net.LogManager.GetLogger(typeof(Program)).Fatal(ex);
                if (Environment.UserInteractive)
                {
                    Console.ReadKey(true);
                }
            }
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("Workflow.ObservationHost.log4net.config.xml");
        }
    }
}
