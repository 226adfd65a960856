/*
 * Runs document splitting as a Windows service or, under a debugger or with /debugconsole, as a
 * console program that stops on Enter. OnStart starts a background worker thread. OnStop signals
 * the stop event and waits for the worker to finish its current run. The worker creates a fresh
 * DocumentProcessingCore for each run and then waits for the interval or the stop signal,
 * whichever comes first.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using valreza.BarcodeRecognition;
using valreza.SplitThis.DocumentProcessing;
using valreza.SplitThis.DocumentProcessing.Utilities;
using log4net;

namespace valreza.SplitThis.Service
{
    /// <summary>
    /// The SplitThis! service: splits the import folder of the standard profile every
    /// ServiceIntervalInSeconds of that profile. With "/debugconsole" it runs in the console.
    /// </summary>
    public class SplitThisService : ServiceBase
    {
        public const string Name = "SplitThis!";
        private static readonly ILog Log = LogManager.GetLogger(typeof(SplitThisService));
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private Thread _worker;

        public SplitThisService()
        {
            ServiceName = Name;
        }

        private static void Main(string[] args)
        {
            LogController.InitLogger();
            SplitThisStatics.ParseArguments(args);
            var service = new SplitThisService();
            // Any argument that begins with /debugconsole selects the console run.
            if (Debugger.IsAttached || args.Any(x => x.StartsWith("/debugconsole")))
            {
                // OnStart and OnStop are called directly, so the console run uses the same worker
                // as the service.
                service.OnStart(args);
                Console.WriteLine("SplitThis! läuft als Konsole. Enter beendet.");
                Console.ReadLine();
                service.OnStop();
            }
            else
            {
                Run(service);
            }
        }

        protected override void OnStart(string[] args)
        {
            // A background thread cannot keep the process alive on its own, and OnStart returns at
            // once instead of blocking on the work.
            _worker = new Thread(Work) { IsBackground = true };
            _worker.Start();
        }

        protected override void OnStop()
        {
            _stop.Set();
            // Join waits for a split in progress to finish. A worker that is only waiting wakes at
            // once, because the wait in Work ends when the event is set.
            _worker.Join();
        }

        private void Work()
        {
            int intervalInSeconds;
            do
            {
                // Each run starts from a new instance.
                var core = new DocumentProcessingCore();
                try
                {
                    core.RunService();
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop continues, so one failed run doesn't stop the
                    // service.
                    Log.Error(ex);
                }
                // The profile of this run sets the wait before the next one; without a profile the default applies.
                intervalInSeconds = core.Profile?.ServiceIntervalInSeconds ?? SplitThisStatics.ServiceIntervalInSeconds;
            } while (!_stop.WaitOne(TimeSpan.FromSeconds(intervalInSeconds)));
        }
    }
}
