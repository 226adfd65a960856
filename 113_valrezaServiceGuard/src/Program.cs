/*
 * Runs the service guard as a Windows service or, when any argument begins with /debugconsole, in
 * the console until Enter is pressed. Logging is set up before the service is created, and the
 * service is disposed in both modes.
 */
using System;
using System.ServiceProcess;
using valreza.AF.Common.Logging;

namespace valreza.ServiceGuard
{
    /// <summary>
    /// /debugconsole: als Console-Anwendung starten (Ende mit Enter), sonst als Service.
    /// </summary>
    static class Program
    {
        private static void Main(string[] args)
        {
            LogHelper.InitLogger("ServiceGuard.log4net.config.xml");
            using (var service = new ServiceGuardService())
            {
                if (Array.Exists(args, x => x.StartsWith("/debugconsole")))
                {
                    service.StartAsConsole(args);
                    Console.ReadLine();
                    service.StopFromConsole();
                }
                else
                {
                    ServiceBase.Run(service);
                }
            }
        }
    }
}
