/*
 * Chooses how the WebConnection host runs. With a debugger attached or an argument starting with
 * "/debugconsole", it opens a console and repeats the service's database, NHibernate and cache
 * setup itself. It then serves until a key is pressed and closes the host. Otherwise it hands a
 * WebConnectionHostService to the service control manager. Any exception is logged as fatal and
 * rethrown.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.AF.Data.NHibernate;
using valreza.Workflow.Admin.WebConnection;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using System.ServiceModel;
using log4net;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.Workflow.Services.WebConnection.Host
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                // Because the test uses StartsWith, "/debugconsole" followed by any suffix also
                // selects console mode.
                if (System.Diagnostics.Debugger.IsAttached || (args != null && args.Length > 0 && Array.Exists(args, x => x.StartsWith("/debugconsole"))))
                {
                    WinApi.AllocConsole();
                    InitLogger();

                    Console.Title = "WebConnection";

                    var knownArgs = new LearningArgumentParser(args);
                    // Console mode derives the connection string from the parsed arguments, while
                    // the service path uses GetConnectionString in OnStart.
                    string connString = ServiceStationBase.GetCaptureThisDatabaseConnectionString(knownArgs);
                    
                    WebConnectionServiceImpl.ManagerDbConnectionString = connString;
                    WebConnectionServiceImpl.DbConnectionString = connString;
                    WebConnectionServiceImpl.InitWebConnectionPerformanceLog();

                    // The order matches OnStart: the factory is set up before NHibernate reads its
                    // LastSetupDbConnection, and the cache loads before the host opens.
                    IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Setup(connString);
                    NHibernateHelper.SetupFromDBConnection(IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().LastSetupDbConnection);

                    WebConnectionCacheLoader.InitializeCache();

                    using (var host = ServicePortHelper.CreateHost(typeof(WebConnectionServiceImpl), "WebConnectionService", knownArgs))
                    {
                        host.Open();
                        Console.WriteLine("The WebConnection Service is available.");

                        // Blocks the main thread while the host serves requests, until a key is
                        // pressed.
                        ConsoleWaitForKey.WaitForKey();

                        host.Close();
                    }

                    WinApi.FreeConsole();
                }
                else
                {
                    InitLogger();
                    System.ServiceProcess.ServiceBase[] ServicesToRun;
                    ServicesToRun = new System.ServiceProcess.ServiceBase[] 
				{ 
					new AddressService.Host.WebConnectionHostService()
				};

                    // Run blocks until the service stops.
                    System.ServiceProcess.ServiceBase.Run(ServicesToRun);
                }
            }
            catch (Exception ex)
            {
                log4net.LogManager.GetLogger(typeof(Program)).Fatal(ex);

                // In an interactive session the error is printed and the program waits for a key,
                // so the message stays readable before the rethrow ends the process.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex.ToString());
                    Console.ReadKey(true);
                }

                throw;
            }
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("Workflow.WebConnection.log4net.config.xml");
        }

    }
}
