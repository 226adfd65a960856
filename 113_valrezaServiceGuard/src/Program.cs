using System;
using System.ServiceProcess;

namespace valreza.ServiceGuard
{
    /// <summary>
    /// /debugconsole: als Console-Anwendung starten (Ende mit Enter), sonst als Service.
    /// </summary>
    static class Program
    {
        private static void Main(string[] args)
        {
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
