/*
 * Hosts the task service either in a console window or as a Windows service. The console is used
 * when a debugger is attached or any argument starts with "/debugconsole"; otherwise the process
 * hands the service to ServiceBase.Run. In both modes the logger is set up before the service is
 * created. Startup failures are printed, logged as fatal and rethrown.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using System.ServiceProcess;

namespace valreza.Workflow.Services.Tasks
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                if (Debugger.IsAttached || (args != null && args.Length > 0 && Array.Exists(args, x => x.StartsWith("/debugconsole"))))
                {
                    WinApi.CreateConsole(true);

                    InitLogger();

                    Console.Title = "Tasks";
                    // The fixed title is replaced right away by one built from the arguments.
                    Console.Title = ConsoleTools.GetConsoleTitleByArguments(args);

                    WorkflowTaskService task = new WorkflowTaskService();
                    task.StartAsConsole(args);
                    Console.WriteLine("CaptureThis! Task station as Console is running.");

                    // The service keeps working in the background until WaitForKey returns; only
                    // then is it stopped and the console released.
                    ConsoleWaitForKey.WaitForKey();

                    ((ServiceBase)task).Stop();

                    WinApi.FreeConsole();
                }
                else
                {
                    InitLogger();
                    ServiceBase[] ServicesToRun = { new WorkflowTaskService() };
                    // Run blocks until the service control manager stops the service.
                    ServiceBase.Run(ServicesToRun);
                }
            }
            catch (Exception exception)
            {
                // The exception is shown and logged, and a key is awaited when running interactively.
                // It is then rethrown so the process still ends with the failure.
                Console.WriteLine(exception.ToString());
                LogManager.GetLogger(typeof(Program)).Fatal(exception);
                if (Environment.UserInteractive)
                {
                    Console.ReadKey(true);
                }
                throw;
            }
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("Workflow.ServicesTasks.log4net.config.xml");
        }
    }
}
