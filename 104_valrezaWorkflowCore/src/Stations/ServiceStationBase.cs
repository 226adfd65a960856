/*
 * Runs a SharedAutoStationAsAService as a Windows service, with a derived class assigning
 * WorkStation. OnStart gives the workstation a supervisor proxy built from the start arguments,
 * initializes it with retries and starts it. It then points the kernel's workflow session at the
 * same document manager. Stop, pause, continue and shutdown are forwarded to the workstation, and
 * a failed initialization ends the whole process with exit code 42.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;

namespace valreza.Workflow.Core.Stations
{
    public abstract class ServiceStationBase : ServiceBase
    {
        protected SharedAutoStationAsAService _workstation = null;

        /// <summary>
        /// workstation istance
        /// </summary>
        public SharedAutoStationAsAService WorkStation
        {
            get { return _workstation; }
            protected set { _workstation = value; }
        }

        protected override void OnStart(string[] args)
        {
            base.OnStart(args);
            
            // WorkStation has to be set before OnStart runs. Otherwise the service only logs a
            // warning and keeps running without a station.
            if (_workstation != null)
            {
                // One parser supplies both the proxy and the session's host, port and HTTPS
                // setting.
                var parser = new CaptureThis.Common.LearningArgumentParser(args);
                // set documentmanager in workstation
                _workstation.DocumentManager = new valreza.Workflow.Stations.SupervisorProxyImpl(parser);

                if (_workstation.InitializeWithRetry())
                {
                    _workstation.Start();

                    // Called after Start with the proxy assigned just above, so the session and
                    // the station share one document manager.
                    InitWorkflowSession(_workstation.DocumentManager, parser);

                    if (_log.IsInfoEnabled) _log.Info("Station erfolgreich gestartet.");
                }
                else
                {
                    if (_log.IsFatalEnabled) { _log.Fatal("Station konnte nicht initialisiert und daher auch nicht gestartet werden."); }
                    // On failure the station is exited and the process terminates with code 42
                    // instead of returning from OnStart.
                    _workstation.Exit(0);
                    Environment.Exit(42);
                }
            }
            else
            {
                if (_log.IsWarnEnabled) _log.WarnFormat("WorkStation is not set");
            }
        }

        private void InitWorkflowSession(IDocumentManager documentManager, CaptureThis.Common.LearningArgumentParser parser = null)
        {
            if (documentManager == null) 
                throw new ArgumentNullException("documentManager");

            // TryGet yields null when no IWorkflowSession is bound, and that case only logs a
            // warning. With a null parser, only the document manager is set.
            var sessionProvider = IoC_Kernel.Kernel.Instance.TryGet<IWorkflowSession>();
            if (sessionProvider != null)
            {
                if (parser != null)
                {
                    sessionProvider.WorkFlowPort = parser.Port;
                    sessionProvider.UseHttps = parser.UseHttps;
                    sessionProvider.WorkFlowHost = parser.Workflow;
                }
                sessionProvider.WorkflowDocumentManager = documentManager;
            }
            else
            {
                _log.Warn("IWorkflowSession is not registerd in Kernel");
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceStationBase));
        
        /// <summary>
        /// Service wird beendet
        /// </summary>
        protected override void OnStop()
        {
            // The station stops before the base handler runs, whereas pause and continue call the
            // base handler first. Shutdown exits the station with code 0.
            _workstation.Stop();
            base.OnStop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _workstation.Pause();
        }

        protected override void OnContinue()
        {
            base.OnContinue();
            _workstation.Resume();
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();
            _workstation.Exit(0);
        }
    }
}
