/*
 * Starts the statistic service in one of two ways. When a debugger is attached or an argument
 * begins with /debugconsole, it runs inside a console window until Escape is pressed. Otherwise it
 * runs as a Windows service. In both modes the logger is set up from the named log4net config
 * before the service object is created. Any exception that escapes start-up is printed and logged
 * as fatal.
 */
using System;
using System.ServiceProcess;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Workflow.Services.Statistic
{
    static class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Console mode is chosen by prefix, so an argument such as /debugconsole:x also
                // matches. A null or empty args array falls through to service mode unless a
                // debugger is attached.
                if (System.Diagnostics.Debugger.IsAttached || (args != null && args.Length > 0 && Array.Exists(args, x => x.StartsWith("/debugconsole"))))
                {
                    ConsoleTools.CreateConsole();
                    InitLogger();
                    Console.Title = "Statistic + Training";
                    // The title built from the arguments replaces the fixed title set on the line
                    // before.
                    Console.Title = ConsoleTools.GetConsoleTitleByArguments(args);

                    WorkflowStatisticService service = new WorkflowStatisticService();
                    service.StartAsConsole(args);
                    Console.WriteLine("The Statistic service is available.");

                    bool fromService = args != null && Array.Exists(args, x => x.StartsWith("/fromService"));
                    ConsoleWaitForKey.WaitForKey(ConsoleKey.Escape, fromService);

                    service.StopFromConsole();
                    ConsoleTools.FreeConsole();
                }
                else
                {
                    InitLogger();
                    ServiceBase[] services;
                    services = new ServiceBase[] { new WorkflowStatisticService() };
                    ServiceBase.Run(services);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // The key wait happens only in interactive sessions, so a console user can read
                // the error before the process ends.
                if (Environment.UserInteractive)
                {
                    Console.ReadKey(true);
                }
                log4net.LogManager.GetLogger(typeof(Program)).Fatal(e);
            }
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("Workflow.StatisticService.log4net.config.xml");
        }
    }
}
