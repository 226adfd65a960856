/*
 * A WinForms admin tab that edits Jalretor-related custom settings stored on a profile. Initialize
 * stores the profile, hands it to each ICustomSettingControl that ControlTools.GetListOfControls
 * finds on this control, and then has them load their values. The toolbar's save button has those
 * controls save and persists the profile through IProfileService, while refresh and cancel reload
 * the controls instead. The Check button saves, then opens and closes a Jalretor session to report
 * the connected user, and the Website button opens the URL in a browser. The shared _profile field
 * is set only by Initialize, so Save and the connection check both work on the profile it last
 * received.
 */
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using Ninject;
using System;
using System.Windows.Forms;

namespace valreza.Jalretor.WebServiceClients.Configuration
{
    [Programmability("Jalretor Konfiguration", 999999)]
    public class ProfileConfigurationControl : CustomAdminTabBase
    {
        /// <summary>
        /// Holds Initializing while Initialize runs and Initialized once Load has returned; if a
        /// child control throws during Initialize, it stays Initializing.
        /// </summary>
        private CaptureThis.Common.InitializationState _initializationState;
        /// <summary>
        /// Null until Initialize runs; after that it is the profile that Save passes to
        /// IProfileService.Update and that the connection check uses to create a session.
        /// </summary>
        private valreza.Learning.Domain.Entities.Profiles.Profile _profile;

        public ProfileConfigurationControl()
        {
            InitializeComponent();
            // The toolbar buttons are set up only outside the designer and when
            // DebugTools.IsVisualStudio is false; the toolbar shows save, refresh and cancel.
            if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                this.contentManagementControl1.ViewButtons(
                    ContentManagementControl.Action.save
                    | ContentManagementControl.Action.refresh
                    | ContentManagementControl.Action.cancel
                    );
            }
        }

        /// <summary>
        /// The tab name defaults to "Jalretor" and can be replaced through TabPageName.
        /// </summary>
        private string _tabPageName = "Jalretor";

        /// <summary>
        /// This does nothing, so every text stays as InitializeComponent sets it.
        /// </summary>
        public override void Translate()
        {
        }

        public valreza.CaptureThis.Common.InitializationState InitializationState
        {
            get { return this._initializationState; }
        }

        public string TabPageName
        {
            get { return this._tabPageName; }
            set { this._tabPageName = value; }
        }

        /// <summary>
        /// A null profile throws before any state changes. Each control receives the profile before
        /// Load asks it to read its value, and the state is marked Initialized only after Load
        /// returns.
        /// </summary>
        public override void Initialize(Profile profile)
        {
            if(profile == null)
                throw new ArgumentNullException(nameof(profile));

            this._initializationState = CaptureThis.Common.InitializationState.Initializing;
            this._profile = profile;
            foreach (var c in ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                c.Initialize(this._profile);
            }
            Load();
            this._initializationState = CaptureThis.Common.InitializationState.Initialized;
        }

        /// <summary>
        /// Refresh and cancel both reload the controls, which discards unsaved edits. Any other
        /// action is ignored.
        /// </summary>
        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch (e.clickedButton)
            {
                case ContentManagementControl.Action.save:
                    Save();
                    break;
                case ContentManagementControl.Action.refresh:
                case ContentManagementControl.Action.cancel:
                   Load();
                    break;
            }
        }

        /// <summary>
        /// This asks each setting control to load its value again and persists nothing.
        /// </summary>
        private void Load()
        {
            foreach (var c in ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                c.Load();
            }
        }

        /// <summary>
        /// The controls save before the profile goes to IProfileService.Update, so the update comes
        /// after their writes. The service is resolved from the IoC kernel on every call.
        /// </summary>
        private void Save()
        {
            foreach (var c in ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                c.Save();
            }
            AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().Update(this._profile);
        }

        private void checkConnectionButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The URL is read from the text box rather than the profile, so the text currently
                // shown is what gets checked.
                var webServiceUrl = webServiceCustomSettingTextControl.Value;

                if (!string.IsNullOrWhiteSpace(webServiceUrl))
                {
                    // Clicking Check commits every edit on the tab before the session is created,
                    // even if the connection then fails.
                    this.Save();
                    var session = JalretorSessionManager.Instance.CreateSession(this._profile, 0);

                    MessageBoxAdapter.Show("Verbindung als " + session.User + " erfolgreich (" + session.SessionId + ") nach: " + webServiceUrl, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    // This is reached only after the message box is dismissed. An exception from
                    // saving, creating the session or showing the box skips it.
                    JalretorSessionManager.Instance.CloseSession(session);
                }
                else
                {
                    MessageBoxAdapter.Show("WebServiceUrl ist leer", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the handler goes to the inherited HandleException instead of
                // escaping the click event.
                HandleException(ex, false);
            }
        }

        private void openWebsiteButton_Click(object sender, EventArgs e)
        {
            try
            {
                var webServiceUrl = webServiceCustomSettingTextControl.Value;

                if (!string.IsNullOrWhiteSpace(webServiceUrl))
                {
                    webServiceUrl = webServiceUrl.ToLower().Replace("/services", "");
                    // The URL is handed to Process.Start, which opens it with the system's
                    // registered handler.
                    System.Diagnostics.Process.Start(webServiceUrl);
                }
                else
                {
                    MessageBoxAdapter.Show("WebServiceUrl ist leer", null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// This holds designer components that are not child controls, and Dispose releases it when
        /// disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileConfigurationControl));
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.customSettingCheckBoxControl6 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl5 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.exportPath = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl4 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl15 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl14 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl13 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl12 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl11 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl10 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl9 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl8 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl16 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.geschäftskennzeichenControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.UseBarcodeAsInternalTransNoCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.webServiceCustomSettingTextControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControlLogin = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControlWorkflowTemplate = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this._groupPostingAccountsControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl7 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.checkConnectionButton = new DevExpress.XtraEditors.SimpleButton();
            this.openWebsiteButton = new DevExpress.XtraEditors.SimpleButton();
            this.customSettingTextControl17 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl18 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl5 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl6 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl7 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl19 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl20 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.SuspendLayout();
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = false;
            this.contentManagementControl1.CopyEnabled = false;
            this.contentManagementControl1.DeleteEnabled = false;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = false;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(950, 30);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(359, 25);
            this.label1.TabIndex = 9;
            this.label1.Text = "Verbindung                                                                   ";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(3, 161);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(359, 25);
            this.label3.TabIndex = 11;
            this.label3.Text = "Buchungen                                                                   ";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(379, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(362, 23);
            this.label4.TabIndex = 24;
            this.label4.Text = "Genehmigungsworkflow                                                                                               ";
            // 
            // customSettingCheckBoxControl6
            // 
            this.customSettingCheckBoxControl6.AutoSize = true;
            this.customSettingCheckBoxControl6.DefaultValue = false;
            this.customSettingCheckBoxControl6.Description = "Keine WF Kommentare schreiben";
            this.customSettingCheckBoxControl6.KeyName = "Jalretor_Approval_Workflow_Disable_Comments";
            this.customSettingCheckBoxControl6.Location = new System.Drawing.Point(379, 97);
            this.customSettingCheckBoxControl6.Name = "customSettingCheckBoxControl6";
            this.customSettingCheckBoxControl6.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl6.TabIndex = 28;
            this.customSettingCheckBoxControl6.ToolTip = "";
            // 
            // customSettingCheckBoxControl5
            // 
            this.customSettingCheckBoxControl5.AutoSize = true;
            this.customSettingCheckBoxControl5.DefaultValue = false;
            this.customSettingCheckBoxControl5.Description = "Belege nicht in Umlauf geben";
            this.customSettingCheckBoxControl5.KeyName = "Jalretor_Approval_Workflow_InCirculation_Disabled";
            this.customSettingCheckBoxControl5.Location = new System.Drawing.Point(379, 122);
            this.customSettingCheckBoxControl5.Name = "customSettingCheckBoxControl5";
            this.customSettingCheckBoxControl5.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl5.TabIndex = 28;
            this.customSettingCheckBoxControl5.ToolTip = "Belege nicht in Umlauf geben";
            // 
            // exportPath
            // 
            this.exportPath.AutoSize = true;
            this.exportPath.DefaultValue = null;
            this.exportPath.Description = "Exportpfad";
            this.exportPath.KeyName = "Jalretor_WriteDocumentToPath";
            this.exportPath.Location = new System.Drawing.Point(3, 334);
            this.exportPath.Name = "exportPath";
            this.exportPath.Size = new System.Drawing.Size(359, 26);
            this.exportPath.TabIndex = 27;
            this.exportPath.DescriptionWidth = new int?(80);
            this.exportPath.ValueTextboxWidth = 220;
            this.exportPath.ToolTip = "";
            this.exportPath.UseSystemPasswordChar = false;
            this.exportPath.Value = "";
            // 
            // customSettingCheckBoxControl4
            // 
            this.customSettingCheckBoxControl4.AutoSize = true;
            this.customSettingCheckBoxControl4.DefaultValue = false;
            this.customSettingCheckBoxControl4.Description = "Dokumente im Umlauf nicht mehr bearbeiten";
            this.customSettingCheckBoxControl4.KeyName = "Jalretor_Approval_Workflow_DoNotEditInCirculationDocuments";
            this.customSettingCheckBoxControl4.Location = new System.Drawing.Point(379, 72);
            this.customSettingCheckBoxControl4.Name = "customSettingCheckBoxControl4";
            this.customSettingCheckBoxControl4.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl4.TabIndex = 25;
            this.customSettingCheckBoxControl4.ToolTip = "Dokumente welche sich bereits im Umlauf befinden werden nicht mehr bearbeitet";
            // 
            // customSettingCheckBoxControl3
            // 
            this.customSettingCheckBoxControl3.AutoSize = true;
            this.customSettingCheckBoxControl3.DefaultValue = false;
            this.customSettingCheckBoxControl3.Description = "Stammdaten von CT an Jalretor exportieren? (Nur Kreditoren)";
            this.customSettingCheckBoxControl3.KeyName = "Jalretor_Import_Masterdata_From_CT";
            this.customSettingCheckBoxControl3.Location = new System.Drawing.Point(3, 284);
            this.customSettingCheckBoxControl3.Name = "customSettingCheckBoxControl3";
            this.customSettingCheckBoxControl3.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl3.TabIndex = 23;
            this.customSettingCheckBoxControl3.ToolTip = "";
            // 
            // customSettingTextControl15
            // 
            this.customSettingTextControl15.AutoSize = true;
            this.customSettingTextControl15.DefaultValue = null;
            this.customSettingTextControl15.Description = "Frist in Tagen für den dritten Schritt";
            this.customSettingTextControl15.KeyName = "Jalretor_Approval_Workflow_Days_For_3rdCheck";
            this.customSettingTextControl15.Location = new System.Drawing.Point(379, 322);
            this.customSettingTextControl15.Name = "customSettingTextControl15";
            this.customSettingTextControl15.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl15.TabIndex = 22;
            this.customSettingTextControl15.DescriptionWidth = new int?(220);
            this.customSettingTextControl15.ValueTextboxWidth = 80;
            this.customSettingTextControl15.ToolTip = "";
            this.customSettingTextControl15.UseSystemPasswordChar = false;
            this.customSettingTextControl15.Value = "";
            // 
            // customSettingTextControl14
            // 
            this.customSettingTextControl14.AutoSize = true;
            this.customSettingTextControl14.DefaultValue = null;
            this.customSettingTextControl14.Description = "Frist in Tagen für den zweiten Schritt";
            this.customSettingTextControl14.KeyName = "Jalretor_Approval_Workflow_Days_For_2ndCheck";
            this.customSettingTextControl14.Location = new System.Drawing.Point(379, 297);
            this.customSettingTextControl14.Name = "customSettingTextControl14";
            this.customSettingTextControl14.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl14.TabIndex = 22;
            this.customSettingTextControl14.DescriptionWidth = new int?(220);
            this.customSettingTextControl14.ValueTextboxWidth = 80;
            this.customSettingTextControl14.ToolTip = "";
            this.customSettingTextControl14.UseSystemPasswordChar = false;
            this.customSettingTextControl14.Value = "";
            // 
            // customSettingTextControl13
            // 
            this.customSettingTextControl13.AutoSize = true;
            this.customSettingTextControl13.DefaultValue = null;
            this.customSettingTextControl13.Description = "Frist in Tagen für den ersten Schritt";
            this.customSettingTextControl13.KeyName = "Jalretor_Approval_Workflow_Days_For_1stCheck";
            this.customSettingTextControl13.Location = new System.Drawing.Point(379, 272);
            this.customSettingTextControl13.Name = "customSettingTextControl13";
            this.customSettingTextControl13.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl13.TabIndex = 22;
            this.customSettingTextControl13.DescriptionWidth = new int?(220);
            this.customSettingTextControl13.ValueTextboxWidth = 80;
            this.customSettingTextControl13.ToolTip = "";
            this.customSettingTextControl13.UseSystemPasswordChar = false;
            this.customSettingTextControl13.Value = "";
            // 
            // customSettingTextControl12
            // 
            this.customSettingTextControl12.AutoSize = true;
            this.customSettingTextControl12.DefaultValue = null;
            this.customSettingTextControl12.Description = "Benutzer für den dritten Workflow Schritt";
            this.customSettingTextControl12.KeyName = "Jalretor_Approval_Workflow_User_For_3rdCheck";
            this.customSettingTextControl12.Location = new System.Drawing.Point(379, 222);
            this.customSettingTextControl12.Name = "customSettingTextControl12";
            this.customSettingTextControl12.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl12.TabIndex = 22;
            this.customSettingTextControl12.DescriptionWidth = new int?(220);
            this.customSettingTextControl12.ValueTextboxWidth = 80;
            this.customSettingTextControl12.ToolTip = "";
            this.customSettingTextControl12.UseSystemPasswordChar = false;
            this.customSettingTextControl12.Value = "";
            // 
            // customSettingTextControl11
            // 
            this.customSettingTextControl11.AutoSize = true;
            this.customSettingTextControl11.DefaultValue = null;
            this.customSettingTextControl11.Description = "Benutzer für den zweiten Workflow Schritt";
            this.customSettingTextControl11.KeyName = "Jalretor_Approval_Workflow_User_For_2ndCheck";
            this.customSettingTextControl11.Location = new System.Drawing.Point(379, 197);
            this.customSettingTextControl11.Name = "customSettingTextControl11";
            this.customSettingTextControl11.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl11.TabIndex = 22;
            this.customSettingTextControl11.DescriptionWidth = new int?(220);
            this.customSettingTextControl11.ValueTextboxWidth = 80;
            this.customSettingTextControl11.ToolTip = "";
            this.customSettingTextControl11.UseSystemPasswordChar = false;
            this.customSettingTextControl11.Value = "";
            // 
            // customSettingTextControl10
            // 
            this.customSettingTextControl10.AutoSize = true;
            this.customSettingTextControl10.DefaultValue = null;
            this.customSettingTextControl10.Description = "Benutzer für den ersten Workflow Schritt";
            this.customSettingTextControl10.KeyName = "Jalretor_Approval_Workflow_User_For_1stCheck";
            this.customSettingTextControl10.Location = new System.Drawing.Point(379, 172);
            this.customSettingTextControl10.Name = "customSettingTextControl10";
            this.customSettingTextControl10.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl10.TabIndex = 22;
            this.customSettingTextControl10.DescriptionWidth = new int?(220);
            this.customSettingTextControl10.ValueTextboxWidth = 80;
            this.customSettingTextControl10.ToolTip = "";
            this.customSettingTextControl10.UseSystemPasswordChar = false;
            this.customSettingTextControl10.Value = "";
            // 
            // customSettingTextControl9
            // 
            this.customSettingTextControl9.AutoSize = true;
            this.customSettingTextControl9.DefaultValue = null;
            this.customSettingTextControl9.Description = "Sachkonto für unbekannte Buchungssätze";
            this.customSettingTextControl9.KeyName = "Jalretor_Unknown_Account";
            this.customSettingTextControl9.Location = new System.Drawing.Point(3, 459);
            this.customSettingTextControl9.Name = "customSettingTextControl9";
            this.customSettingTextControl9.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl9.TabIndex = 22;
            this.customSettingTextControl9.DescriptionWidth = new int?(220);
            this.customSettingTextControl9.ValueTextboxWidth = 80;
            this.customSettingTextControl9.ToolTip = "";
            this.customSettingTextControl9.UseSystemPasswordChar = false;
            this.customSettingTextControl9.Value = "";
            // 
            // customSettingTextControl8
            // 
            this.customSettingTextControl8.AutoSize = true;
            this.customSettingTextControl8.DefaultValue = null;
            this.customSettingTextControl8.Description = "PersonenKonto für unbekannte Buchungssätze";
            this.customSettingTextControl8.KeyName = "Jalretor_Unknown_PersAccount";
            this.customSettingTextControl8.Location = new System.Drawing.Point(3, 434);
            this.customSettingTextControl8.Name = "customSettingTextControl8";
            this.customSettingTextControl8.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl8.TabIndex = 22;
            this.customSettingTextControl8.DescriptionWidth = new int?(220);
            this.customSettingTextControl8.ValueTextboxWidth = 80;
            this.customSettingTextControl8.ToolTip = "";
            this.customSettingTextControl8.UseSystemPasswordChar = false;
            this.customSettingTextControl8.Value = "";
            // 
            // customSettingTextControl16
            // 
            this.customSettingTextControl16.AutoSize = true;
            this.customSettingTextControl16.DefaultValue = "EGA";
            this.customSettingTextControl16.Description = "Belegart Gutschrift";
            this.customSettingTextControl16.KeyName = "JALRETOR_BELEGART_GUTSCHRIFT";
            this.customSettingTextControl16.Location = new System.Drawing.Point(3, 409);
            this.customSettingTextControl16.Name = "customSettingTextControl16";
            this.customSettingTextControl16.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl16.TabIndex = 21;
            this.customSettingTextControl16.DescriptionWidth = new int?(220);
            this.customSettingTextControl16.ValueTextboxWidth = 80;
            this.customSettingTextControl16.ToolTip = "";
            this.customSettingTextControl16.UseSystemPasswordChar = false;
            this.customSettingTextControl16.Value = "";
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.DefaultValue = "ERA";
            this.customSettingTextControl1.Description = "Belegart Rechnung";
            this.customSettingTextControl1.KeyName = "JALRETOR_BELEGART_RECHNUNG";
            this.customSettingTextControl1.Location = new System.Drawing.Point(3, 384);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl1.TabIndex = 21;
            this.customSettingTextControl1.DescriptionWidth = new int?(220);
            this.customSettingTextControl1.ValueTextboxWidth = 80;
            this.customSettingTextControl1.ToolTip = "";
            this.customSettingTextControl1.UseSystemPasswordChar = false;
            this.customSettingTextControl1.Value = "";
            // 
            // geschäftskennzeichenControl
            // 
            this.geschäftskennzeichenControl.AutoSize = true;
            this.geschäftskennzeichenControl.DefaultValue = null;
            this.geschäftskennzeichenControl.Description = "Geschäftskennzeichen (4 Zeichen)";
            this.geschäftskennzeichenControl.KeyName = "Jalretor_Geschaeftskennzeichen";
            this.geschäftskennzeichenControl.Location = new System.Drawing.Point(3, 359);
            this.geschäftskennzeichenControl.Name = "geschäftskennzeichenControl";
            this.geschäftskennzeichenControl.Size = new System.Drawing.Size(359, 26);
            this.geschäftskennzeichenControl.TabIndex = 21;
            this.geschäftskennzeichenControl.DescriptionWidth = new int?(220);
            this.geschäftskennzeichenControl.ValueTextboxWidth = 80;
            this.geschäftskennzeichenControl.ToolTip = "z.B. ABCD";
            this.geschäftskennzeichenControl.UseSystemPasswordChar = false;
            this.geschäftskennzeichenControl.Value = "";
            // 
            // UseBarcodeAsInternalTransNoCheckBoxControl
            // 
            this.UseBarcodeAsInternalTransNoCheckBoxControl.AutoSize = true;
            this.UseBarcodeAsInternalTransNoCheckBoxControl.DefaultValue = false;
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Description = "Barcode als interne Transaktionsnummer verwenden";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.KeyName = "Jalretor_UseBarcodeAsInternalTransNo";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Location = new System.Drawing.Point(3, 259);
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Name = "UseBarcodeAsInternalTransNoCheckBoxControl";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Size = new System.Drawing.Size(359, 27);
            this.UseBarcodeAsInternalTransNoCheckBoxControl.TabIndex = 16;
            this.UseBarcodeAsInternalTransNoCheckBoxControl.ToolTip = "";
            // 
            // webServiceCustomSettingTextControl
            // 
            this.webServiceCustomSettingTextControl.AutoSize = true;
            this.webServiceCustomSettingTextControl.DefaultValue = null;
            this.webServiceCustomSettingTextControl.Description = "URL";
            this.webServiceCustomSettingTextControl.KeyName = "JalretorURLRoot";
            this.webServiceCustomSettingTextControl.Location = new System.Drawing.Point(3, 47);
            this.webServiceCustomSettingTextControl.Name = "customSettingTextControl4";
            this.webServiceCustomSettingTextControl.Size = new System.Drawing.Size(359, 26);
            this.webServiceCustomSettingTextControl.TabIndex = 8;
            this.webServiceCustomSettingTextControl.DescriptionWidth = new int?(80);
            this.webServiceCustomSettingTextControl.ValueTextboxWidth = 220;
            this.webServiceCustomSettingTextControl.ToolTip = "\"http://jalretorserver/Produktiv/Rechnungswesen/services/\"";
            this.webServiceCustomSettingTextControl.UseSystemPasswordChar = false;
            this.webServiceCustomSettingTextControl.Value = "";
            // 
            // customSettingTextControl3
            // 
            this.customSettingTextControl3.AutoSize = true;
            this.customSettingTextControl3.DefaultValue = null;
            this.customSettingTextControl3.Description = "Windows Login";
            this.customSettingTextControl3.KeyName = "JalretorURLCredentials";
            this.customSettingTextControl3.Location = new System.Drawing.Point(3, 96);
            this.customSettingTextControl3.Name = "customSettingTextControl3";
            this.customSettingTextControl3.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl3.TabIndex = 7;
            this.customSettingTextControl3.DescriptionWidth = new int?(80);
            this.customSettingTextControl3.ValueTextboxWidth = 220;
            this.customSettingTextControl3.ToolTip = "e.x. \"username password\"";
            this.customSettingTextControl3.UseSystemPasswordChar = true;
            this.customSettingTextControl3.Value = "";
            // 
            // customSettingTextControlLogin
            // 
            this.customSettingTextControlLogin.AutoSize = true;
            this.customSettingTextControlLogin.DefaultValue = null;
            this.customSettingTextControlLogin.Description = "Jalretor Login";
            this.customSettingTextControlLogin.KeyName = "JalretorLogin";
            this.customSettingTextControlLogin.Location = new System.Drawing.Point(3, 73);
            this.customSettingTextControlLogin.Name = "customSettingTextControlLogin";
            this.customSettingTextControlLogin.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControlLogin.TabIndex = 6;
            this.customSettingTextControlLogin.DescriptionWidth = new int?(80);
            this.customSettingTextControlLogin.ValueTextboxWidth = 220;
            this.customSettingTextControlLogin.ToolTip = "e.x. \"User=sup;Password=secret;CompanyId=123\"";
            this.customSettingTextControlLogin.UseSystemPasswordChar = true;
            this.customSettingTextControlLogin.Value = "";
            // 
            // customSettingCheckBoxControl2
            // 
            this.customSettingCheckBoxControl2.AutoSize = true;
            this.customSettingCheckBoxControl2.DefaultValue = false;
            this.customSettingCheckBoxControl2.Description = "Ist der Genehmigungsworkflow aktiv?";
            this.customSettingCheckBoxControl2.KeyName = "Jalretor_Approval_Workflow_Feature_Enabled";
            this.customSettingCheckBoxControl2.Location = new System.Drawing.Point(379, 47);
            this.customSettingCheckBoxControl2.Name = "customSettingCheckBoxControl2";
            this.customSettingCheckBoxControl2.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl2.TabIndex = 4;
            this.customSettingCheckBoxControl2.ToolTip = "";
            // 
            // customSettingTextControlWorkflowTemplate
            // 
            this.customSettingTextControlWorkflowTemplate.AutoSize = true;
            this.customSettingTextControlWorkflowTemplate.DefaultValue = null;
            this.customSettingTextControlWorkflowTemplate.Description = "Workflow Template";
            this.customSettingTextControlWorkflowTemplate.KeyName = "Jalretor_WorkflowTemplate";
            this.customSettingTextControlWorkflowTemplate.Location = new System.Drawing.Point(3, 234);
            this.customSettingTextControlWorkflowTemplate.Name = "customSettingTextControlWorkflowTemplate";
            this.customSettingTextControlWorkflowTemplate.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControlWorkflowTemplate.TabIndex = 3;
            this.customSettingTextControlWorkflowTemplate.DescriptionWidth = new int?(220);
            this.customSettingTextControlWorkflowTemplate.ValueTextboxWidth = 80;
            this.customSettingTextControlWorkflowTemplate.ToolTip = "";
            this.customSettingTextControlWorkflowTemplate.UseSystemPasswordChar = false;
            this.customSettingTextControlWorkflowTemplate.Value = "";
            // 
            // _groupPostingAccountsControl
            // 
            this._groupPostingAccountsControl.AutoSize = true;
            this._groupPostingAccountsControl.DefaultValue = false;
            this._groupPostingAccountsControl.Description = "Buchungen pro Sachkonto zusammenfassen";
            this._groupPostingAccountsControl.KeyName = "Jalretor_Group_BookingLines";
            this._groupPostingAccountsControl.Location = new System.Drawing.Point(3, 184);
            this._groupPostingAccountsControl.Name = "_groupPostingAccountsControl";
            this._groupPostingAccountsControl.Size = new System.Drawing.Size(359, 27);
            this._groupPostingAccountsControl.TabIndex = 1;
            this._groupPostingAccountsControl.ToolTip = "";
            // 
            // customSettingControl1
            // 
            this.customSettingControl1.AutoSize = true;
            this.customSettingControl1.DefaultValue = null;
            this.customSettingControl1.Description = "Standard Sachkonto";
            this.customSettingControl1.KeyName = "jalretor_default_sachkonto";
            this.customSettingControl1.Location = new System.Drawing.Point(3, 209);
            this.customSettingControl1.Name = "customSettingControl1";
            this.customSettingControl1.Size = new System.Drawing.Size(359, 26);
            this.customSettingControl1.TabIndex = 1;
            this.customSettingControl1.DescriptionWidth = new int?(220);
            this.customSettingControl1.ValueTextboxWidth = 80;
            this.customSettingControl1.ToolTip = "";
            this.customSettingControl1.UseSystemPasswordChar = false;
            this.customSettingControl1.Value = "";
            // 
            // customSettingCheckBoxControl7
            // 
            this.customSettingCheckBoxControl7.AutoSize = true;
            this.customSettingCheckBoxControl7.DefaultValue = false;
            this.customSettingCheckBoxControl7.Description = "Doppelte Barcodes in Jalretor erlauben";
            this.customSettingCheckBoxControl7.KeyName = "Jalretor_AllowDuplicateBarcode";
            this.customSettingCheckBoxControl7.Location = new System.Drawing.Point(3, 309);
            this.customSettingCheckBoxControl7.Name = "customSettingCheckBoxControl7";
            this.customSettingCheckBoxControl7.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl7.TabIndex = 19;
            this.customSettingCheckBoxControl7.ToolTip = "";
            // 
            // checkConnectionButton
            // 
            this.checkConnectionButton.Location = new System.Drawing.Point(90, 125);
            this.checkConnectionButton.Name = "checkConnectionButton";
            this.checkConnectionButton.Size = new System.Drawing.Size(75, 23);
            this.checkConnectionButton.TabIndex = 29;
            this.checkConnectionButton.Text = "Check";
            this.checkConnectionButton.Click += new System.EventHandler(this.checkConnectionButton_Click);
            // 
            // openWebsiteButton
            // 
            this.openWebsiteButton.Location = new System.Drawing.Point(171, 125);
            this.openWebsiteButton.Name = "openWebsiteButton";
            this.openWebsiteButton.Size = new System.Drawing.Size(75, 23);
            this.openWebsiteButton.TabIndex = 30;
            this.openWebsiteButton.Text = "Website";
            this.openWebsiteButton.Click += new System.EventHandler(this.openWebsiteButton_Click);
            // 
            // customSettingTextControl17
            // 
            this.customSettingTextControl17.AutoSize = true;
            this.customSettingTextControl17.DefaultValue = null;
            this.customSettingTextControl17.Description = "Benutzer für den vierten Workflow Schritt";
            this.customSettingTextControl17.KeyName = "Jalretor_Approval_Workflow_User_For_4thCheck";
            this.customSettingTextControl17.Location = new System.Drawing.Point(379, 247);
            this.customSettingTextControl17.Name = "customSettingTextControl17";
            this.customSettingTextControl17.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl17.TabIndex = 31;
            this.customSettingTextControl17.DescriptionWidth = new int?(220);
            this.customSettingTextControl17.ValueTextboxWidth = 80;
            this.customSettingTextControl17.ToolTip = "";
            this.customSettingTextControl17.UseSystemPasswordChar = false;
            this.customSettingTextControl17.Value = "";
            // 
            // customSettingTextControl18
            // 
            this.customSettingTextControl18.AutoSize = true;
            this.customSettingTextControl18.DefaultValue = null;
            this.customSettingTextControl18.Description = "Frist in Tagen für den vierten Schritt";
            this.customSettingTextControl18.KeyName = "Jalretor_Approval_Workflow_Days_For_4thCheck";
            this.customSettingTextControl18.Location = new System.Drawing.Point(379, 347);
            this.customSettingTextControl18.Name = "customSettingTextControl18";
            this.customSettingTextControl18.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl18.TabIndex = 32;
            this.customSettingTextControl18.DescriptionWidth = new int?(220);
            this.customSettingTextControl18.ValueTextboxWidth = 80;
            this.customSettingTextControl18.ToolTip = "";
            this.customSettingTextControl18.UseSystemPasswordChar = false;
            this.customSettingTextControl18.Value = "";
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.DefaultValue = null;
            this.customSettingTextControl2.Description = "Anzahl Schritte";
            this.customSettingTextControl2.KeyName = "Jalretor_Approval_Workflow_StepsToUse";
            this.customSettingTextControl2.Location = new System.Drawing.Point(379, 147);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl2.TabIndex = 33;
            this.customSettingTextControl2.DescriptionWidth = new int?(220);
            this.customSettingTextControl2.ValueTextboxWidth = 80;
            this.customSettingTextControl2.ToolTip = "1-4 Schritte (4 Schritte ab Jalretor 2020 incl. Teams möglich)";
            this.customSettingTextControl2.UseSystemPasswordChar = false;
            this.customSettingTextControl2.Value = "";
            // 
            // customSettingTextControl5
            // 
            this.customSettingTextControl5.AutoSize = true;
            this.customSettingTextControl5.DefaultValue = null;
            this.customSettingTextControl5.Description = "Kürzel Schritt 1";
            this.customSettingTextControl5.KeyName = "ActivityAbbreviation4Step1";
            this.customSettingTextControl5.Location = new System.Drawing.Point(379, 372);
            this.customSettingTextControl5.Name = "customSettingTextControl5";
            this.customSettingTextControl5.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl5.TabIndex = 32;
            this.customSettingTextControl5.DescriptionWidth = new int?(220);
            this.customSettingTextControl5.ValueTextboxWidth = 80;
            this.customSettingTextControl5.ToolTip = "Erste Belegprüfung / Erste Genehmigung (PREB)";
            this.customSettingTextControl5.UseSystemPasswordChar = false;
            this.customSettingTextControl5.Value = "";
            // 
            // customSettingTextControl6
            // 
            this.customSettingTextControl6.AutoSize = true;
            this.customSettingTextControl6.DefaultValue = null;
            this.customSettingTextControl6.Description = "Kürzel Schritt 2";
            this.customSettingTextControl6.KeyName = "ActivityAbbreviation4Step2";
            this.customSettingTextControl6.Location = new System.Drawing.Point(379, 397);
            this.customSettingTextControl6.Name = "customSettingTextControl6";
            this.customSettingTextControl6.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl6.TabIndex = 32;
            this.customSettingTextControl6.DescriptionWidth = new int?(220);
            this.customSettingTextControl6.ValueTextboxWidth = 80;
            this.customSettingTextControl6.ToolTip = "Positionsprüfung / Sachliche Genehmigung (PRPO)";
            this.customSettingTextControl6.UseSystemPasswordChar = false;
            this.customSettingTextControl6.Value = "";
            // 
            // customSettingTextControl7
            // 
            this.customSettingTextControl7.AutoSize = true;
            this.customSettingTextControl7.DefaultValue = null;
            this.customSettingTextControl7.Description = "Kürzel Schritt 3";
            this.customSettingTextControl7.KeyName = "ActivityAbbreviation4Step3";
            this.customSettingTextControl7.Location = new System.Drawing.Point(379, 422);
            this.customSettingTextControl7.Name = "customSettingTextControl7";
            this.customSettingTextControl7.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl7.TabIndex = 32;
            this.customSettingTextControl7.DescriptionWidth = new int?(220);
            this.customSettingTextControl7.ValueTextboxWidth = 80;
            this.customSettingTextControl7.ToolTip = "Letzte Belegprüfung / Letzte Genehmigung (PRLB)";
            this.customSettingTextControl7.UseSystemPasswordChar = false;
            this.customSettingTextControl7.Value = "";
            // 
            // customSettingTextControl19
            // 
            this.customSettingTextControl19.AutoSize = true;
            this.customSettingTextControl19.DefaultValue = null;
            this.customSettingTextControl19.Description = "Kürzel Schritt 4";
            this.customSettingTextControl19.KeyName = "ActivityAbbreviation4Step4";
            this.customSettingTextControl19.Location = new System.Drawing.Point(379, 447);
            this.customSettingTextControl19.Name = "customSettingTextControl19";
            this.customSettingTextControl19.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl19.TabIndex = 32;
            this.customSettingTextControl19.DescriptionWidth = new int?(220);
            this.customSettingTextControl19.ValueTextboxWidth = 80;
            this.customSettingTextControl19.ToolTip = "Weitere Belegprüfung (PRWB)";
            this.customSettingTextControl19.UseSystemPasswordChar = false;
            this.customSettingTextControl19.Value = "";
            // 
            // customSettingTextControl20
            // 
            this.customSettingTextControl20.AutoSize = true;
            this.customSettingTextControl20.DefaultValue = null;
            this.customSettingTextControl20.Description = "Status für die Belegübergabe -1 bis 5";
            this.customSettingTextControl20.KeyName = "JALRETOR_EXPORT_GENERAL_STATUS";
            this.customSettingTextControl20.Location = new System.Drawing.Point(3, 491);
            this.customSettingTextControl20.Name = "customSettingTextControl20";
            this.customSettingTextControl20.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl20.TabIndex = 34;
            this.customSettingTextControl20.DescriptionWidth = new int?(220);
            this.customSettingTextControl20.ValueTextboxWidth = 80;
            this.customSettingTextControl20.ToolTip = resources.GetString("customSettingTextControl20.ToolTip");
            this.customSettingTextControl20.UseSystemPasswordChar = false;
            this.customSettingTextControl20.Value = "";
            // 
            // ProfileConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customSettingTextControl20);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.customSettingTextControl19);
            this.Controls.Add(this.customSettingTextControl7);
            this.Controls.Add(this.customSettingTextControl6);
            this.Controls.Add(this.customSettingTextControl5);
            this.Controls.Add(this.customSettingTextControl18);
            this.Controls.Add(this.customSettingTextControl17);
            this.Controls.Add(this.openWebsiteButton);
            this.Controls.Add(this.checkConnectionButton);
            this.Controls.Add(this.customSettingCheckBoxControl6);
            this.Controls.Add(this.customSettingCheckBoxControl5);
            this.Controls.Add(this.exportPath);
            this.Controls.Add(this.customSettingCheckBoxControl4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.customSettingCheckBoxControl3);
            this.Controls.Add(this.customSettingTextControl15);
            this.Controls.Add(this.customSettingTextControl14);
            this.Controls.Add(this.customSettingTextControl13);
            this.Controls.Add(this.customSettingTextControl12);
            this.Controls.Add(this.customSettingTextControl11);
            this.Controls.Add(this.customSettingTextControl10);
            this.Controls.Add(this.customSettingTextControl9);
            this.Controls.Add(this.customSettingTextControl8);
            this.Controls.Add(this.customSettingTextControl16);
            this.Controls.Add(this.customSettingTextControl1);
            this.Controls.Add(this.geschäftskennzeichenControl);
            this.Controls.Add(this.customSettingCheckBoxControl7);
            this.Controls.Add(this.UseBarcodeAsInternalTransNoCheckBoxControl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.webServiceCustomSettingTextControl);
            this.Controls.Add(this.customSettingTextControl3);
            this.Controls.Add(this.customSettingTextControlLogin);
            this.Controls.Add(this.customSettingCheckBoxControl2);
            this.Controls.Add(this.customSettingTextControlWorkflowTemplate);
            this.Controls.Add(this._groupPostingAccountsControl);
            this.Controls.Add(this.customSettingControl1);
            this.Controls.Add(this.contentManagementControl1);
            this.Name = "ProfileConfigurationControl";
            this.Size = new System.Drawing.Size(950, 650);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private AF.Presentation.ContentManagementControl contentManagementControl1;
        /// <summary>
        /// This check box is bound to the profile key "Jalretor_Group_BookingLines".
        /// </summary>
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl _groupPostingAccountsControl;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingControl1;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControlWorkflowTemplate;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControlLogin;
        /// <summary>
        /// This control is bound to the key "JalretorURLCredentials" and masks its input with the
        /// system password character.
        /// </summary>
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl3;
        /// <summary>
        /// Both button handlers read the URL from this control. Its designer Name is
        /// "customSettingTextControl4", so lookups by Name must use that value, while its setting
        /// key is "JalretorURLRoot".
        /// </summary>
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl webServiceCustomSettingTextControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl UseBarcodeAsInternalTransNoCheckBoxControl;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl geschäftskennzeichenControl;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl8;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl9;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl10;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl2;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl11;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl12;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl3;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl13;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl14;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl15;
        private System.Windows.Forms.Label label4;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl exportPath;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl5;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl6;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl1;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl16;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl7;
        private DevExpress.XtraEditors.SimpleButton checkConnectionButton;
        private DevExpress.XtraEditors.SimpleButton openWebsiteButton;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl17;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl18;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl2;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl5;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl6;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl7;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl19;
        /// <summary>
        /// This control is bound to "JALRETOR_EXPORT_GENERAL_STATUS", and its tooltip text comes
        /// from the resource file. The range of -1 to 5 appears only in its description, and
        /// nothing in this class checks it.
        /// </summary>
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl20;
    }
}
