/*
 * Entry point: with a "version" argument it prints the file version and exits; otherwise it loads
 * log4net settings from MoveLicIPConsole.log4net.xml, runs MoveLic, prints any exception instead
 * of crashing, and waits for a key.
 */
using System;

using valreza.AF.Common.Logging;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.MoveLicIPConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.ArgumentExists("version"))
            {
                Console.WriteLine(VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat());
                return;
            }

            Console.WriteLine("MoveLicIPConsole");

            try
            {
                InitLogger();

                MoveLicIp.MoveLic(args);                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Reached after success, early return or exception alike, so the console window stays
            // open.
            ConsoleTools.PressAnyKey();
        }

        private static void InitLogger()
        {
            LogHelper.InitLogger("MoveLicIPConsole.log4net.xml");
        }
    }
}
