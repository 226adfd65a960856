/*
 * Hosts the workflow observation WCF service as a Windows service and runs a periodic background
 * job for health checks and stored lookup conflicts. OnStart builds the host, tests the database
 * connection, hands the connection string to static fields of WorkflowObservationServiceImpl and
 * to the IoC connection factory and NHibernate, loads the default profile, starts the timer, and
 * only then opens the host. The timer is static, and static flags and a lock keep its work to one
 * run at a time. OnStop closes the host and disposes the timer, falling back to Abort if closing
 * throws.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using valreza.AF.Common.Logging;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.SQL;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services;
using valreza.Workflow.Admin.ObservationLayer;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using Ninject;
using System.ComponentModel;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Learning.Domain.Entities.Profiles;
using Timer = System.Timers.Timer;

namespace valreza.Workflow.Services.Observation.Host
{
    public class WorkflowObservationHostService : valreza.Workflow.Core.Stations.ServiceHostBase
    {
        /// <summary>
        /// Static so that the static timer callbacks and InitProfile can log without an instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowObservationHostService));

        /// <summary>
        /// The core host.
        /// </summary>
        private ServiceHost _observationhost;
        /// <summary>
        /// Static and shared by every instance; created in InitBackgroundTimerAndStart and disposed
        /// in OnStop.
        /// </summary>
        private static Timer _periodicObservationTaskTimer;
        private static bool slaCheckRunning = false;
        /// <summary>
        /// Guards PeriodicObservationTask so that overlapping thread-pool Elapsed callbacks run it
        /// one after another.
        /// </summary>
        private static readonly object OnTimerActionLock = new object();
        /// <summary>
        /// Lets a callback return at once without queueing on the lock while a run is active; it is
        /// set and cleared inside the lock.
        /// </summary>
        private static bool isPeriodicObservationTaskRunning = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowObservationHostService"/> class.
        /// </summary>
        public WorkflowObservationHostService()
        {
            this.InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();
            base.OnStart(args);

            try
            {
                // The host is only created here and is opened after all setup below has finished,
                // so clients cannot reach the service before the database and IoC objects are
                // ready.
                _observationhost = ServicePortHelper.CreateHost(typeof(WorkflowObservationServiceImpl), "WorkflowObservationService", args);

                string connectionString = GetConnectionString();

                // Workaround, damit der distributedHook sicher eingehängt ist bzw. true zurückgibt
                // beheben die öffnenden TransactionScopes in den DbConnectionFactories im 
                // Learning-Server zu einer lockenden Abfrage führen, die auf den Distributed Hook wartet
                // Siehe Transaction.CreateBoundedEnlistment (private Methode in .NET Framework )
                SqlConnectionTest cst = new SqlConnectionTest();
                // Must run before the connection factory and NHibernate are set up, as the German
                // note above explains.
                cst.TestConnection(connectionString, 30); //Zeitüberschreitung des Tests auf 30 Sekunden (für zukünftige Änderungen beachten)

                //Datenbank Connectionstrings hinterlegen
                WorkflowObservationServiceImpl.ManagerDbConnectionString = connectionString;
                WorkflowObservationServiceImpl.DbConnectionString = connectionString;

                //Datenbankobjekte anlegen
                WorkflowObservationServiceImpl.WorkflowAdminObservervation = new WorkflowAdminObservervation();
                WorkflowObservationServiceImpl.WorkflowAdminObservervation.Initialize(connectionString);
                //Setup IDBConnectionFactory immer mit gültigen ConnectionString
                IDBConnectionFactory defaultConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                // Every later IoC resolution of the factory, including in the timer job, depends
                // on this Setup call.
                defaultConnectionFactory.Setup(connectionString);

                // Uses the connection that the factory just set up, so it must come after Setup.
                NHibernateHelper.SetupFromDBConnection(defaultConnectionFactory.LastSetupDbConnection);

                // May block for about 50 seconds (10 attempts with 5 seconds of sleep each) and
                // returns null if every attempt fails.
                Profile result = InitProfile();
                InitBackgroundTimerAndStart();

                //Environment-Informationen in app.config schreiben (wenn dort noch nicht vorhanden)
                bool writeEnvironmentInfosToAppSettings = result != null && result.GetCustomSettingValue<bool>("WriteEnvironmentInfosToAppSettings", true);
                // A null profile yields false, so environment information is written only when a
                // profile was loaded; with a profile and no setting the default is true.
                AppSettingInfoWriter.WriteEnvironmentInfosToAppSettings(writeEnvironmentInfosToAppSettings); //Default: true
            }
            catch (Exception ex)
            {
                _log.Error("'WorkflowObservationServiceImpl' konnte nicht erzeugt werden.", ex);
                // Rethrowing lets the service start fail; the host has not been opened at this
                // point, so nothing needs to be aborted.
                throw;
            }

            // Stays false for every exception caught below, so any failure to open reaches the
            // cleanup branch.
            bool success = false;
            try
            {
                _observationhost.Open();
                stopWatch.Stop();
                _log.InfoFormat("WorkflowObservationHostService auf {0} gestartet", ConnectionStringPasswordReplace.ReplacePassword(WorkflowObservationServiceImpl.DbConnectionString));
                _log.InfoFormatOrConsole("Startdauer: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch));
                success = true;
            }
            catch (AddressAccessDeniedException e)
            {
                // Opening the endpoint address needs elevated rights, for example a URL
                // reservation, which the machine's account does not have.
                _log.Fatal("Bitte hinterlegen Sie Administratorrechte für den Benuter " + Environment.MachineName, e);
            }
            catch (ObjectDisposedException e)
            {
                _log.Error(e);
            }
            catch (InvalidOperationException e)
            {
                _log.Error(e);
            }
            catch (CommunicationObjectFaultedException e)
            {
                _log.Error(e);
            }
            catch (System.TimeoutException e)
            {
                _log.Error("Timeout", e);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            if (!success)
            {
                _log.Error("Überwachungsdienst konnte nicht gestartet werden.");
                // Abort instead of Close, because a host that failed to open may be faulted, and
                // Close could throw again.
                _observationhost.Abort();
                // Stops the Windows service, so the process does not keep running with no endpoint
                // open.
                Stop();
            }
        }

        private static Profile InitProfile()
        {
            // Ten attempts in all; each failure is logged and followed by 5 seconds of sleep.
            int count = 0;
            int countMaxEnd = 10;
            while (count < countMaxEnd)
            {
                try
                {
                    IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                    // Called before the profile is read, on each attempt.
                    profileService.DisableDbCommunication();
                    Profile result = profileService.GetDefaultProfile();
                    return result;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    Thread.Sleep(5000);
                }

                count++;
            }

            return null;
        }

        /// <summary>
        /// Both checks for null let this run even when OnStart failed before the host or the timer
        /// was created.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                if (_observationhost != null)
                    _observationhost.Close();

                if (_periodicObservationTaskTimer != null)
                {
                    _periodicObservationTaskTimer.Stop();
                    _periodicObservationTaskTimer.Dispose();
                }

            }
            catch (ObjectDisposedException e)
            {
                _log.Error("Überwachungsdienst konnte nicht beendet werden.", e);
                // In this catch and the ones below, Abort is the fallback that releases the host's
                // resources when a graceful Close does not succeed.
                _observationhost.Abort();
            }
            catch (InvalidOperationException e)
            {
                _log.Error("Überwachungsdienst konnte nicht beendet werden.", e);
                _observationhost.Abort();
            }
            catch (CommunicationObjectFaultedException e)
            {
                _log.Error("Überwachungsdienst konnte nicht beendet werden.", e);
                _observationhost.Abort();
            }
            catch (System.TimeoutException e)
            {
                _log.Error("Überwachungsdienst konnte nicht beendet werden.", e);
                _observationhost.Abort();
            }
            catch (Exception e)
            {
                _log.Error("Überwachungsdienst konnte nicht beendet werden.", e);
                _observationhost.Abort();
            }
        }

        #region BackgroundJobs
        public static void InitBackgroundTimerAndStart()
        {
            // 5 minutes gives an interval of 300000 ms.
            TimeSpan slaCheckPeriod = new TimeSpan(0, 5, 0); //alle 5 Minuten

            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.Current))
            {
                // On the machine that DebugTools recognises, the interval becomes 30 s, which is
                // 30000 ms.
                slaCheckPeriod = new TimeSpan(0, 0, 30);
                _log.WarnFormat("Override ObservationTaskPeriod with {0} ", slaCheckPeriod);
            }

            _periodicObservationTaskTimer = new Timer(slaCheckPeriod.TotalMilliseconds);
            _periodicObservationTaskTimer.Elapsed += periodicObservationTaskTimer_Elapsed;
            _periodicObservationTaskTimer.Enabled = true;
            // System.Timers.Timer repeats by default, so the job keeps running every interval
            // until OnStop disposes the timer.
            _periodicObservationTaskTimer.Start();
        }

        private static void periodicObservationTaskTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A quick check without the lock that skips a tick while a run is still going, so that
            // late ticks do not pile up on the lock.
            if (isPeriodicObservationTaskRunning)
                return;

            lock (OnTimerActionLock)
            {
                try
                {
                    isPeriodicObservationTaskRunning = true;
                    PeriodicObservationTask();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                finally
                {
                    // Cleared in finally, so the flag cannot stay set after an exception and block
                    // all later runs.
                    isPeriodicObservationTaskRunning = false;
                }
            }
        }

        /// <summary>
        /// Public and static, so it can also be called directly outside the timer; the lock guards
        /// only runs that come through the timer.
        /// </summary>
        public static void PeriodicObservationTask()
        {
            try
            {
                Stopwatch sw = new Stopwatch(); //debug stopWatch
                sw.Start();

                IHealthMonitorService healthMonitorService = IoC_Kernel.Kernel.Instance.Get<IHealthMonitorService>();
                HealthMonitorSettings settings = GetHealthMonitorSettings(healthMonitorService);
                // The settings are read again on each run, so changes to the profile take effect
                // on the next tick without a restart.
                if(!settings.IsHealthCheckDisabled)
                {
                    healthMonitorService.CheckHealth(settings);
                }
                else
                {
                    _log.DebugFormat("HealthCheck is disabled!");
                }

                ILookupConflictService _lookupWriteConflictService = IoC_Kernel.Kernel.Instance.Get<ILookupConflictService>();
                // Runs even when the health check is disabled.
                _lookupWriteConflictService.ProcessStoredConflicts();

                sw.Stop();
                _log.DebugFormat("PeriodicObservationTask: {0}ms ", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed.TotalSeconds)); //debug stopWatch
            }
            catch (Exception ex)
            {
                // Catching here means an exception seldom reaches the catch in the Elapsed
                // handler.
                _log.Fatal(ex);
            }
        }

        private static HealthMonitorSettings GetHealthMonitorSettings(IHealthMonitorService healthMonitorService)
        {
            try
            {
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                Profile profile = profileService.GetDefaultProfile();
                // Reads the default profile on each call instead of using the one loaded at
                // startup.
                return healthMonitorService.GetHealthMonitorSettingsFromProfile(profile);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // On any failure a new HealthMonitorSettings object is used, so the job still
                // runs; whether the check is then disabled depends on that type's defaults.
                return new HealthMonitorSettings(); //Default
            }
        }
        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null unless a designer adds items, so usually only the base Dispose
            // runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This ServiceName must match the one set in ProjectInstaller, or the installed service
        /// cannot start this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "ValrezaWorkflowObservationHostService";
        }
    }
}
