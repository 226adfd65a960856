/*
 *  Wird von jeder Anwendung statt von System.ServiceProcess.ServiceBase abgeleitet,
 *  um einheitlich spezielle Funktionen anbieten zu koennen
 */

using System;
using System.Diagnostics;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices.Converter;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// Common base for the Windows services. Its constructor rebinds the recognition-to-container
    /// converter in the shared kernel and hooks the developer exception logger, so each derived
    /// service has both before OnStart runs.
    /// </summary>
    public abstract class ServiceBase : System.ServiceProcess.ServiceBase
    {
        protected ServiceBase()
        {
            // Rebind replaces any earlier binding for this interface in the shared kernel, so a
            // binding registered before this constructor is overwritten.
            IoC_Kernel.Kernel.Instance.Rebind<IRecognitionDocumentToDocumentContainer>().To<RecognitionDocumentToDocumentContainer>();
            ExceptionLogHandlerForDeveloper.Instance.RegisterToLogManager();
        }

        protected string GetConnectionString()
        {
            var connectionString = IDBConnectionFactoryInitializer.GetConnectionString();
            return connectionString;
        }

        public static string GetCaptureThisDatabaseConnectionString(LearningArgumentParser parser)
        {
            var connectionString = IDBConnectionFactoryInitializer.GetCaptureThisDatabaseConnectionString(parser);
            return connectionString;
        }

        /// <summary>
        /// Because of Conditional, calls to this method and the evaluation of their arguments are
        /// removed unless DEBUG_SERVICE is defined in the calling build.
        /// </summary>
        [Conditional("DEBUG_SERVICE")]
        protected static void StepIntoDebugMode()
        {
            if (!Debugger.IsAttached)
            {
                Debugger.Launch();
            }
        }

        /// <summary>
        /// Runs the service as a console process. It waits for a debugger only when the process
        /// command line, not args, contains attachDebugger, then calls OnStart directly with args.
        /// </summary>
        public void StartAsConsole(string[] args)
        {
            Console.WriteLine("Start '" + ServiceName + "' as Console");

            if (Environment.GetCommandLineArgs().ArgumentExists("attachDebugger"))
            {
                // attaching debugger
                DebugCTTools.WaitForDebugger(false);
            }
            
            OnStart(args);
        }

        /// <summary>
        /// Calls the base first and then logs the version under ServiceName. ServiceStationBase
        /// calls this before doing its own startup.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            base.OnStart(args);
            LogVersion();
        }

        public void LogVersion()
        {
            StartupLog.LogVersion((ServiceName));
        }

        /// <summary>
        /// Console counterpart of StartAsConsole; it calls OnStop directly.
        /// </summary>
        public void StopFromConsole()
        {
            OnStop();
        }
    }
}
