/*
 * Sets up logging, resolves a test-run initializer service from the shared IoC kernel and passes
 * it the command-line arguments. Under a debugger on two named development machines, the arguments
 * are first replaced with a fixed database connection and instance path. Afterwards one machine
 * waits for a key press; any other pauses two seconds before exiting.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using Ninject;
using System;
using System.Reflection;
using System.Threading;

namespace valreza.CaptureThis.TestRunInitializer
{
    class Program
    {

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static void Main(string[] args)
        {
            // Logging is configured before the service runs so its work can be logged.
            InitLogger();

            if (System.Diagnostics.Debugger.IsAttached)
            {
                string machine = System.Environment.MachineName.ToLower();
                if (machine == "wksdev01")
                {
                    // Each argument is a /Name=value switch; here the values are wrapped in
                    // quotes, unlike the other machine's.
                    args = new string[]
                    {
                        @"/DB=""Data Source=WKSDEV01\MSSQL2016;Initial Catalog=CaptureThis_Sample_Customer;User ID=valreza;Password=<PASSWORD>""",
                        @"/InstancePath=""E:\CaptureThisInstalls\Instanzen\Sample_Customer"""
                    };
                }
                else if (machine == "wksdev02")
                {
                    args = new string[]
                    {
                        @"/InstancePath=" + @"C:\VALREZA\Versionstests\Instanzen\EW",
                        @"/DB=Data Source=(local)\MSSQL2017;Initial Catalog=CaptureThis_EW;Persist Security Info=True;User Id=valreza; Password=<PASSWORD>;"
                    };
                }
            }

            // The concrete service depends on the kernel's bindings.
            var service = AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ITestRunInitializerService>();

            service.Run(args);
            // Lower-casing matches the machine-name check above.
            if (Environment.MachineName.ToLower() == "wksdev01")
            {
                Console.WriteLine("To Close push key");
                Console.ReadKey();
            }
            else
            {
                Console.WriteLine("Closing in 2 Seconds");
                Thread.Sleep(2000);
            }
        }

        static void InitLogger()
        {
            LogHelper.InitLogger("TestRunInitializer.log4net.config.xml");
        }
    }
}
