/*
 * Hosts the statistic work as a service. Start-up wires the database connection, NHibernate, the
 * workflow session and the archive connection, warms several lookup caches, rebinds the
 * document-container converter and only then enables a 750 ms timer. Each timer tick first checks
 * for an active maintenance window; otherwise it calls StatisticServiceImpl.Run and refreshes the
 * debugger console title. Overlapping ticks are skipped through _inActionRun, and tick exceptions
 * are logged rather than rethrown so the timer keeps firing. Stopping disposes the timer, and on
 * system shutdown the file cache is cleaned.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Recognition;
using valreza.VersionUpdater;
using valreza.Workflow.ArchiveLink;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;

namespace valreza.Workflow.Services.Statistic
{
    public class WorkflowStatisticService : ServiceBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowStatisticService));

        /// <summary>
        /// Static, so the timer is shared by every instance of this class; OnStop sets it back to
        /// null.
        /// </summary>
        private static System.Timers.Timer actionTimer;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so without this flag a tick
        /// longer than 750 ms would run concurrently with the next one.
        /// </summary>
        private volatile bool _inActionRun = false;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds the time of the last cache warm-up, which InitCache compares against a 60-minute
        /// window when not forced.
        /// </summary>
        static DateTime _lastCacheInit = DateTime.MinValue;

        public WorkflowStatisticService()
        {
            this.InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                base.OnStart(args);

                // The handler is attached here, but the timer stays disabled until every later
                // setup step has completed.
                actionTimer = new System.Timers.Timer(750); //alle 0,75 s
                actionTimer.Elapsed += new System.Timers.ElapsedEventHandler(ActionTimerElapsed);

                // The connection string feeds the factory, and the factory's last set-up
                // connection then configures NHibernate. These calls must stay in this order and
                // come before any service that queries the database.
                string connString = base.GetConnectionString();

                IDBConnectionFactory connFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                connFactory.Setup(connString);

                IDBConnection dataAccessProvider = connFactory.LastSetupDbConnection;

                NHibernateHelper.SetupFromDBConnection(dataAccessProvider);

                LearningArgumentParser parser = new LearningArgumentParser(args);
                // Defaults apply only when both host and port are missing; if just one is given,
                // the other is passed on empty.
                if (string.IsNullOrEmpty(parser.Workflow) && string.IsNullOrEmpty(parser.Port))
                {
                    parser.Workflow = "localhost";
                    parser.Port = LearningArgumentParser.DefaultPort;
                    _log.WarnFormat("Set WF-Host&Port by Default!");
                }

                WorkflowSession.Instance.InitializeWorkflow(parser.Workflow, parser.Port, parser.UseHttps);

                // StatisticServiceImpl passes this connection to every recognition step, so it
                // must be assigned before the timer is enabled.
                StatisticServiceImpl.ArchiveConnection = new WorkflowArchiveConnection(WorkflowSession.Instance.WorkflowDocumentManager);

                // Forced, so the caches are filled at start-up regardless of the timestamp.
                InitCache(true);

                // Replaces any existing binding, so later resolutions of the interface yield
                // RecognitionDocumentToDocumentContainer.
                IoC_Kernel.Kernel.Instance.Rebind<IRecognitionDocumentToDocumentContainer>().To<RecognitionDocumentToDocumentContainer>();

                // Enabled last, only after every setup step succeeded. If a setup step throws, the
                // error is logged and rethrown so the service does not report itself as running.
                actionTimer.Enabled = true;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("'WorkflowStatisticServiceImpl' konnte nicht erzeugt werden.", e);
                throw;
            }
        }

        static void InitCache(bool force = false)
        {
            try
            {
                // Without force, the warm-up repeats only when the recorded time is more than 60
                // minutes in the past.
                if (force || _lastCacheInit.AddMinutes(60) < DateTime.Now)
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    var defaultProfile = profileService.GetDefaultProfile();
                    // With no default profile, the field and table lookups are skipped, but the
                    // value-list recognition is still initialised with null.
                    if (defaultProfile != null)
                    {
                        profileService.GetRelevantFieldsForProfile(defaultProfile);
                        profileService.GetRelevantTablesForProfile(defaultProfile);
                    }

                    _log.Info("Init IFormatService");
                    var formatService = IoC_Kernel.Kernel.Instance.Get<IFormatService>();
                    formatService.InitCache(true);

                    _log.Info("Init IFormatCacheService");
                    var formatCacheService = IoC_Kernel.Kernel.Instance.Get<IFormatCacheService>();
                    formatCacheService.Clear(); // force create

                    _log.Info("Init IValueListService");
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    valueListService.GetValueLists();

                    _log.Info("Init IValueListRecognitionService");
                    var valueListRecognitionService = IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();
                    valueListRecognitionService.Initialize(defaultProfile);

                    _log.Info("Init ILookupTableService");
                    var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
                    lookupTableService.GetLookupTables();

                    stopwatch.Stop();

                    var logLevel = stopwatch.GetLogLevelForElapsedMilliseconds(); //5min,60s,15s,1s
                    _log.LogFormat(logLevel, "Total Time for InitCaches: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed));

                    _lastCacheInit = DateTime.MinValue;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        protected override void OnStop()
        {
            try
            {
                // Disposing stops further ticks, but a tick already running is not waited for.
                if (actionTimer != null)
                {
                    actionTimer.Dispose();
                    actionTimer = null;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("Statistikdienst konnte nicht beendet werden.", ex);
            }
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();

            // The file cache is cleaned here on system shutdown, not in OnStop.
            CaptureThisPathHelper.CleanUpFileCache(true);
        }

        private void ActionTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick that fires while the previous one is still running returns immediately rather
            // than queueing.
            if (_inActionRun) return;

            _inActionRun = true;

            try
            {
                try
                {
                    var maintenanceService = IoC_Kernel.Kernel.Instance.Get<IMaintenanceService>();
                    var maintenance = maintenanceService.GetCurrentMaintenanceIfAny();
                    // During maintenance the timer is stopped and this tick sleeps 60 seconds. The
                    // timer is restarted in finally, so no statistic run starts until the window
                    // is checked again.
                    if (maintenance != null && maintenance.Active == true)
                    {
                        try
                        {
                            actionTimer.Stop();

                            // The retry time is formatted in the current culture; for example, a
                            // tick at 10:00:00 announces 10:01:00.
                            string msg = $"Wartungsmodus aktiv. Nächster Versuch um {DateTime.Now.AddSeconds(60).ToString(System.Globalization.CultureInfo.CurrentCulture)}";
                            if (Environment.UserInteractive)
                                Console.WriteLine(msg);
                            _log.Warn(msg);
                            Thread.Sleep(TimeSpan.FromSeconds(60)); //sleep 1 Minute
                        }
                        finally
                        {
                            actionTimer.Start();
                        }

                        return;
                    }

                    StatisticServiceImpl.Run();

                    valreza.CaptureThis.Common.Tools.ConsoleTools.UpdateTitleForDebugger();
                }
                catch (UpdateNeededException ex)
                {
                    Thread.Sleep(15000); // wichtig, falls kein error geworfen wird
                    _log.Warn(ex);
                }
                catch (SqlException ex)
                {
                    _log.Error(ex);
                }
                catch (Exception ex)
                {
                    _log.Fatal(ex);
                }
            }
            finally
            {
                // Cleared even after an exception, so later ticks are not blocked permanently.
                _inActionRun = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The component container is released only on explicit disposal, while base disposal
            // always runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "ValrezaWorkflowStatisticService";
        }
    }
}
