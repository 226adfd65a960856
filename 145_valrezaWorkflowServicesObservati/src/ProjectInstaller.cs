using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace valreza.Workflow.Services.Observation.Host
{
    /// <summary>
    /// The ProjectInstaller is used as setup for the windows service.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {

        #region fields

        private ServiceProcessInstaller serviceProcessInstallerWorkflowObserver;
        private ServiceInstaller serviceInstallerWorkflowObserver;
        private IContainer components = null;

        #endregion fields

        /// <summary>
        /// The ProjectInstaller is used as setup for the windows service.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        #region events
        /// <summary>
        /// Performs the before install.
        /// </summary>
        /// <param name="savedState">State of the saved.</param>
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
        }

        /// <summary>
        /// The client has overridden this method to provide work that must be performed after the Installer. 
        /// Uninstall method.
        /// </summary>
        /// <param name="savedState">An IDictionary used to save information needed to perform a rollback operation.</param>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
        }

        #endregion events

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Runs as LocalSystem, so no username or password is stored. ServiceName must equal the
        /// one set in WorkflowObservationHostService. The dependency makes Windows start
        /// ValrezaWorkflowSupervisorHostService first and refuse to start this service if that one
        /// fails.
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstallerWorkflowObserver = new ServiceProcessInstaller();
            serviceInstallerWorkflowObserver = new ServiceInstaller();
            // 
            // serviceProcessInstallerWorkflowObserver
            // 
            serviceProcessInstallerWorkflowObserver.Account = ServiceAccount.LocalSystem;
            serviceProcessInstallerWorkflowObserver.Password = null;
            serviceProcessInstallerWorkflowObserver.Username = null;
            // 
            // serviceInstallerWorkflowObserver
            // 
            serviceInstallerWorkflowObserver.Description = "Ermöglicht Überwachen und Administrieren der Dokumentenbearbeitung im Valreza Workflow Stationen";
            serviceInstallerWorkflowObserver.DisplayName = "VALREZA Workflow ADMINISTRATION Host";
            serviceInstallerWorkflowObserver.ServiceName = "ValrezaWorkflowObservationHostService";
            serviceInstallerWorkflowObserver.ServicesDependedOn = new[] { "ValrezaWorkflowSupervisorHostService" };
            serviceInstallerWorkflowObserver.StartType = ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            Installers.AddRange(
            new Installer[]
                {
                    serviceProcessInstallerWorkflowObserver,
                    serviceInstallerWorkflowObserver
                });
        }
    }
}
