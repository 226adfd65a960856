/*
 * Chooses how the recognition station process runs. With a debugger attached or a "/debugconsole"
 * argument, it opens a console, starts AgentService through StartAsConsole and stops it once
 * ConsoleWaitForKey.WaitForKey returns. Otherwise it hands a new AgentService to the Windows
 * service control manager. Logging is initialised first on both paths.
 */
using System;
using valreza.AF.Common.Tools;
using valreza.Workflow.Services.AgentService;

namespace valreza.Workflow.Services.Stations.Recognition
{
    class Program
    {
        /// <summary>
        /// Service starten...
        /// </summary>
        /// <param name="args">Parameter</param>
        static void Main(string[] args)
        {
            // The null and length checks come first because Array.Exists throws on a null array;
            // StartsWith also accepts longer arguments such as "/debugconsoleX".
            if ( System.Diagnostics.Debugger.IsAttached ||
                 (args != null && args.Length > 0 && Array.Exists(args, x => x.StartsWith("/debugconsole"))))
            {
                // start as debug console
                WinApi.CreateConsole(true);
                InitLogger();

                Console.Title = "Agent";

                var service = new AgentService.AgentService();
                service.StartAsConsole(args);

                Console.WriteLine("Agent as Console is running.");
                ConsoleWaitForKey.WaitForKey();

                // Stop runs only after the wait above returns, so the agent keeps working until
                // then.
                service.Stop();
                WinApi.FreeConsole();
            }
            else
            {
                // start as normal service
                InitLogger();

                System.ServiceProcess.ServiceBase[] servicesToRun = new System.ServiceProcess.ServiceBase[] { new AgentService.AgentService() };
                // ServiceBase.Run blocks until the service control manager stops the service.
                System.ServiceProcess.ServiceBase.Run(servicesToRun);
            }
        }


        /// <summary>
        /// Logger initialisieren
        /// </summary>
        private static void InitLogger()
        {
            valreza.AF.Common.Logging.LogHelper.InitLogger("Workflow.Station.Recognition.log4net.config.xml");
        }
    }
}
