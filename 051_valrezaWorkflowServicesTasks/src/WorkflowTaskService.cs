/*
 * Runs stored tasks on their cron schedules in a background polling loop. OnStart prepares the
 * database connection, NHibernate and the workflow session, then Start launches Run on a delegate
 * thread and returns. Run calls RunWithErrorHandling over and over while Running is true and
 * Paused is false. Each pass runs the tasks that are due and saves their protocols. OnStop only
 * clears Running, and the background thread sees that between tasks or at the end of a pass.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Domain.Entities.Tasks;
using valreza.Recognition;
using valreza.Workflow.Core.Stations;
using Ninject;

namespace valreza.Workflow.Services.Tasks
{
    public class WorkflowTaskService : ServiceBase
    {
        private static readonly ILog _log =
            LogManager.GetLogger(typeof (WorkflowTaskService));

        private Action _run;

        private bool _paused;
        private bool _running;
        private IAsyncResult _asyncRunResult;

        private System.ComponentModel.IContainer components = null;

        public WorkflowTaskService()
        {
            InitializeComponent();
            // RunWithErrorHandling fetches ITaskRunner from this kernel, so the rebinding must
            // happen before Start.
            IoC_Kernel.Kernel.Instance.Rebind<ITaskRunner>().To<valreza.Learning.Core.Tasks.TaskRunner>();
        }

        /// <summary>
        /// Failures here are only logged, so the service still reports as started and its task loop
        /// runs.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            try
            {
                var connectionString = GetConnectionString();
                var dbConnectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
                dbConnectionFactory.Setup(connectionString);
                var dbConnection = dbConnectionFactory.LastSetupDbConnection;
                NHibernateHelper.SetupFromDBConnection(dbConnection);

                var argumentParser = new LearningArgumentParser(args);
                // Defaults are applied only when both values are empty; if just one was given, the
                // other is passed on as parsed.
                if (string.IsNullOrEmpty(argumentParser.Workflow) && string.IsNullOrEmpty(argumentParser.Port))
                {
                    argumentParser.Workflow = "localhost";
                    argumentParser.Port = LearningArgumentParser.DefaultPort;
                    _log.WarnFormat("Set WF-Host&Port by Default! {0}", String.Join(" ", args));
                }

                WorkflowSession.Instance.InitializeWorkflow(argumentParser.Workflow, argumentParser.Port, argumentParser.UseHttps);
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled) _log.Error("'WorkflowTaskService' konnte nicht erzeugt werden.", exception);
            }

            Start();
        }

        public virtual bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        public virtual bool Running
        {
            get { return _running; }
            set { _running = value; }
        }

        public virtual void Start()
        {
            Paused = false;
            Running = true;
            _run = Run;
            // BeginInvoke runs Run on a pool thread, so OnStart returns without waiting for the
            // loop.
            _asyncRunResult = _run.BeginInvoke(null, null);
        }

        public virtual void Run()
        {
            try
            {
                _log.InfoFormat("Start Run {0}", GetType());
                // The flags are read only between passes, and a finished pass ends with a
                // one-minute sleep, so a stop may take that long to be seen.
                while (Running && !Paused)
                {
                    try
                    {
                        RunWithErrorHandling();
                        Thread.Sleep(10);
                    }
                    catch (TimeoutException e)
                    {
                        _log.Error(e.Message);
                        Thread.Sleep(TimeSpan.FromSeconds(10));
                    }
                    catch (CommunicationException e)
                    {
                        _log.Error(e.Message);
                        Thread.Sleep(TimeSpan.FromMinutes(0.5));
                    }
                    catch (Exception e)
                    {
                        _log.Fatal(e.Message, e);
                        Thread.Sleep(TimeSpan.FromMinutes(1));
                    }
                }
                _log.InfoFormat("Stop Run {0}", GetType());
            }
            catch (Exception fatalException)
            {
                _log.Fatal(fatalException);
                Thread.Sleep(TimeSpan.FromMinutes(1));
                // After a minute's pause the loop is re-entered by calling Run again.
                Run();
            }
        }

        private void RunWithErrorHandling()
        {
            var taskService = IoC_Kernel.Kernel.Instance.Get<ITaskService>();
            var taskRunner = IoC_Kernel.Kernel.Instance.Get<ITaskRunner>();

            var tasks = taskService.GetAll();
            foreach (var task in tasks)
            {
                try
                {
                    var lastTaskProtokoll = taskService.GetLastTaskProtokoll(task.Id);
                    // Example: MaxDelay is 2 hours and there is no protocol, so the base is now
                    // minus 2 hours. An hourly cron then gives a next date within the last two
                    // hours, which is in the past but inside the window, so the task runs. A next
                    // date older than now minus MaxDelay is skipped. A null next date fails both
                    // comparisons, so the task does not run.
                    DateTime? dueDate = lastTaskProtokoll != null ? lastTaskProtokoll.StartDate : null;
                    if (!dueDate.HasValue)
                        dueDate = DateTime.Now.Subtract(task.MaxDelay);
                    DateTime? nextTaskDue = CronInterval.GetNextDate(task.Intervall, dueDate);
                    if (nextTaskDue < DateTime.Now)
                    {
                        if (nextTaskDue > DateTime.Now.Subtract(task.MaxDelay))
                        {
                            var taskProtokoll = taskRunner.RunTask(task);
                            taskService.InsertTaskProtokoll(taskProtokoll);
                        }
                    }
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }

                // Checking after each task lets a stop end the pass early and skip the one-minute
                // sleep.
                if (!Running)
                    return;
            }

            // Together with the 10 ms in Run, this means tasks are checked roughly once a minute.
            Thread.Sleep(TimeSpan.FromMinutes(1));

        }

        protected override void OnStop()
        {
            try
            {
                // The background loop is not waited for here.
                Running = false;
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled) _log.Error("'WorkflowTaskService' konnte nicht beendet werden.", exception);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called from the constructor; it sets the name the service is registered under.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // WorkflowTaskService
            // 
            this.ServiceName = "ValrezaWorkflowTaskService";
        }
    }
}
