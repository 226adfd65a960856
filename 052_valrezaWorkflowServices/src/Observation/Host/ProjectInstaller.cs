/*
 * Registers the Windows service ValrezaWorkflowObservationHostService, which is the name
 * WebConnectionHostService gives itself, so installation tools can create it. The service runs as
 * LocalSystem, starts automatically and depends on ValrezaWorkflowSupervisorHostService, which the
 * service control manager therefore starts first.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Collections;

namespace valreza.Workflow.Services.Observation.Host
{
	/// <summary>
	/// RunInstaller(true) makes installation tools such as InstallUtil run this class when the
	/// assembly is installed.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private ServiceProcessInstaller serviceProcessInstallerWorkflowObserver;
		private ServiceInstaller serviceInstallerWorkflowObserver;
        private System.ComponentModel.IContainer components = null;

		public ProjectInstaller()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only forwards to the base class; no extra install or uninstall step is done here.
		/// </summary>
		protected override void OnBeforeInstall(IDictionary savedState)
		{
			base.OnBeforeInstall(savedState);
		}

		protected override void OnAfterUninstall(IDictionary savedState)
		{
			base.OnAfterUninstall(savedState);
		}

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen, andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung -
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstallerWorkflowObserver = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstallerWorkflowObserver = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstallerWorkflowObserver
            // 
            this.serviceProcessInstallerWorkflowObserver.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstallerWorkflowObserver.Password = null;
            this.serviceProcessInstallerWorkflowObserver.Username = null;
            // 
            // serviceInstallerWorkflowObserver
            // 
            this.serviceInstallerWorkflowObserver.Description = "Ermöglicht Überwachen und Administrieren der Dokumentenbearbeitung im Valreza Wor" +
            "kflow Stationen";
            this.serviceInstallerWorkflowObserver.DisplayName = "VALREZA Workflow ADMINISTRATION Host";
            this.serviceInstallerWorkflowObserver.ServiceName = "ValrezaWorkflowObservationHostService";
            this.serviceInstallerWorkflowObserver.ServicesDependedOn = new string[] {
            "ValrezaWorkflowSupervisorHostService"};
            this.serviceInstallerWorkflowObserver.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstallerWorkflowObserver,
            this.serviceInstallerWorkflowObserver});

        }

        #endregion
    }
}
