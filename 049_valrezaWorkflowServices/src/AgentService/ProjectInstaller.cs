using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace valreza.Workflow.Services.AgentService
{
    /// <summary>
    /// Installer des Services...
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            // Registers the service under LocalSystem, so no user name or password is needed. It
            // starts automatically and depends on ValrezaWorkflowSupervisorHostService, which the
            // service control manager starts first.
            InitializeComponent();
        }
        
        /// <summary>
        /// Nach installation...
        /// </summary>
        /// <param name="savedState">Info</param>
        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
        }

        /// <summary>
        /// Nach deinstallation...
        /// </summary>
        /// <param name="savedState">Info</param>
        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstallerWorkflowRecognition = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstallerWorkflowRecognition = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstallerWorkflowRecognition
            // 
            this.serviceProcessInstallerWorkflowRecognition.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstallerWorkflowRecognition.Password = null;
            this.serviceProcessInstallerWorkflowRecognition.Username = null;
            // 
            // serviceInstallerWorkflowRecognition
            // 
            this.serviceInstallerWorkflowRecognition.Description = "Ermöglicht Erkennung von Kopf-, Fuß- und Positionsdaten eines Dokumentes innerhal" +
    "b Valreza Workflow System";
            this.serviceInstallerWorkflowRecognition.DisplayName = "VALREZA Workflow RECOGNITION";
            this.serviceInstallerWorkflowRecognition.ServiceName = "ValrezaWorkflowStationRecognitionService";
            this.serviceInstallerWorkflowRecognition.ServicesDependedOn = new string[] { 
        "ValrezaWorkflowSupervisorHostService"};
            this.serviceInstallerWorkflowRecognition.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstallerWorkflowRecognition,
            this.serviceInstallerWorkflowRecognition});

        }

        /// <summary>
        /// Service Installer
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstallerWorkflowRecognition;
        /// <summary>
        /// Service Installer
        /// </summary>
        private System.ServiceProcess.ServiceInstaller serviceInstallerWorkflowRecognition;

        /// <summary>
        /// Nothing in this installer assigns the container, which is why Dispose checks it for
        /// null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
    }
}
