/*
 * Admin tab that edits one profile's custom settings through its child controls. Initialize binds
 * every child that implements ICustomSettingControl to the given Profile and then loads each
 * child's value. When save is clicked, each child writes its value back and the profile service
 * persists the whole profile. Refresh and cancel both reload the values without saving. Save hands
 * _profile to the service, and _profile stays null until Initialize has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using Ninject;

namespace Torderel.Configuration
{
    [Programmability("Torderel Konfiguration", 999999)]
    public class ProfileConfigurationControl
        : CustomAdminTabBase
    {
        #region private fields
        /// <summary>
        /// Holds Initializing while Initialize binds and loads the children, and Initialized once
        /// that finishes; before the first call it keeps the enum's default.
        /// </summary>
        private InitializationState _initializationState;

        private Profile _profile = null;
        private ContentManagementControl contentManagementControl1;
        private CustomSettingTextControl customSettingControl1;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl1;
        private Label label3;
        private CustomSettingTextControl customSettingTextControl2;
        private CustomSettingTextControl customSettingTextControl5;
        private CustomSettingTextControl customSettingTextControl6;
        private CustomSettingCheckBoxControl removeSpacesFromInvoiceNumberCheckBoxControl;
        private CustomSettingCheckBoxControl useServiceDate4BookinkPeriodCheckBoxControl;
        private CustomSettingCheckBoxControl activeDuplicateSearchCheckBoyCOntrol;
        private Label label4;
        private CustomSettingTextControl customSettingTextControl8;
        private CustomSettingTextControl customSettingTextControl9;
        private CustomSettingTextControl customSettingTextControl10;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl2;
        private CustomSettingTextControl customSettingTextControl11;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl3;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl4;
        /// <summary>
        /// Default caption for the tab; the TabPageName property can replace it.
        /// </summary>
        private string _tabPageName = "Torderel";
        #endregion

        #region construction
        public ProfileConfigurationControl()
        {
            InitializeComponent();
            // Skipped when hosted by the designer or Visual Studio; otherwise only the save,
            // cancel and refresh buttons are enabled, passed as one combined flag value.
            if (!DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                contentManagementControl1.ViewButtons(valreza.AF.Presentation.ContentManagementControl.Action.save | 
                                                      valreza.AF.Presentation.ContentManagementControl.Action.cancel |
                                                      valreza.AF.Presentation.ContentManagementControl.Action.refresh);

                
                this.Translate();
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Empty override; the constructor still calls it outside the designer.
        /// </summary>
        public override void Translate()
        {
        }
        #endregion

        #region public properties
        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }

        public string TabPageName
        {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Order matters: every child is first given the profile, and only then is Load called, so
        /// each child reads from the profile it was bound to. A null profile throws before any
        /// state changes.
        /// </summary>
        public override void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            _initializationState = InitializationState.Initializing;
            _profile = profile;

            foreach (ICustomSettingControl control in valreza.AF.Presentation.ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                control.Initialize(_profile);
            }
            // Fills the controls with the profile's current values right after binding.
            Load();
            _initializationState = InitializationState.Initialized;
        }

        #endregion

        #region control event handler
        /// <summary>
        /// Save persists, while refresh and cancel share one branch that reloads from the profile
        /// and so drops unsaved edits. Any other button does nothing.
        /// </summary>
        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch (e.clickedButton)
            {
                case valreza.AF.Presentation.ContentManagementControl.Action.save:
                    this.Save();
                    break;
                case valreza.AF.Presentation.ContentManagementControl.Action.refresh:
                case valreza.AF.Presentation.ContentManagementControl.Action.cancel:
                    this.Load();
                    break;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Asks every custom-setting child to reread its value; it touches neither the profile
        /// service nor the state field.
        /// </summary>
        private void Load()
        {
            foreach (ICustomSettingControl control in valreza.AF.Presentation.ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                control.Load();
            }
        }

        /// <summary>
        /// Every child writes into _profile first, and then the profile is sent to the service in
        /// one Update call. Calling Update before the loop would store the old values.
        /// </summary>
        private void Save()
        {
            foreach (ICustomSettingControl control in valreza.AF.Presentation.ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                control.Save();
            }

            // The service is taken from the IoC kernel on each save rather than kept in a field.
            valreza.Learning.Core.IServices.IProfileService profileSvc = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IProfileService>();
            profileSvc.Update(_profile);

            
        }
        #endregion

        #region Windows-Forms-Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on an explicit dispose, then lets the base
            // class clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.activeDuplicateSearchCheckBoyCOntrol = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.useServiceDate4BookinkPeriodCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.removeSpacesFromInvoiceNumberCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl6 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl5 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl10 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl9 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl8 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl11 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl4 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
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
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(381, 30);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(3, 217);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(362, 23);
            this.label3.TabIndex = 11;
            this.label3.Text = "Buchungen                                                                                         ";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(3, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(362, 23);
            this.label4.TabIndex = 20;
            this.label4.Text = "Export                                                                                                  ";
            // 
            // activeDuplicateSearchCheckBoyCOntrol
            // 
            this.activeDuplicateSearchCheckBoyCOntrol.AutoSize = true;
            this.activeDuplicateSearchCheckBoyCOntrol.DefaultValue = false;
            this.activeDuplicateSearchCheckBoyCOntrol.Description = "Duplikatssuche aktivieren";
            this.activeDuplicateSearchCheckBoyCOntrol.KeyName = "ACTIVATE_DUPLICATE_CHECK";
            this.activeDuplicateSearchCheckBoyCOntrol.Location = new System.Drawing.Point(3, 420);
            this.activeDuplicateSearchCheckBoyCOntrol.Name = "activeDuplicateSearchCheckBoyCOntrol";
            this.activeDuplicateSearchCheckBoyCOntrol.Size = new System.Drawing.Size(359, 22);
            this.activeDuplicateSearchCheckBoyCOntrol.TabIndex = 19;
            // 
            // useServiceDate4BookinkPeriodCheckBoxControl
            // 
            this.useServiceDate4BookinkPeriodCheckBoxControl.AutoSize = true;
            this.useServiceDate4BookinkPeriodCheckBoxControl.DefaultValue = false;
            this.useServiceDate4BookinkPeriodCheckBoxControl.Description = "Leistungsdatum für die Buchungsperiode verwenden";
            this.useServiceDate4BookinkPeriodCheckBoxControl.KeyName = "ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Location = new System.Drawing.Point(3, 398);
            this.useServiceDate4BookinkPeriodCheckBoxControl.Name = "useServiceDate4BookinkPeriodCheckBoxControl";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Size = new System.Drawing.Size(359, 22);
            this.useServiceDate4BookinkPeriodCheckBoxControl.TabIndex = 18;
            // 
            // removeSpacesFromInvoiceNumberCheckBoxControl
            // 
            this.removeSpacesFromInvoiceNumberCheckBoxControl.AutoSize = true;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.DefaultValue = false;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Description = "Leerzeichen aus der Rechnungsnummer entfernen";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.KeyName = "REMOVE_SPACES_FROM_INVOICENUMBER";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Location = new System.Drawing.Point(3, 376);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Name = "removeSpacesFromInvoiceNumberCheckBoxControl";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Size = new System.Drawing.Size(359, 22);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.TabIndex = 17;
            // 
            // customSettingTextControl6
            // 
            this.customSettingTextControl6.AutoSize = true;
            this.customSettingTextControl6.DefaultValue = null;
            this.customSettingTextControl6.Description = "Standard Steuerschlüssel 0%";
            this.customSettingTextControl6.KeyName = "defaultkey_0,00";
            this.customSettingTextControl6.Location = new System.Drawing.Point(3, 353);
            this.customSettingTextControl6.Name = "customSettingTextControl6";
            this.customSettingTextControl6.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl6.TabIndex = 14;
            this.customSettingTextControl6.ValueTextboxWidth = 80;
            this.customSettingTextControl6.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl5
            // 
            this.customSettingTextControl5.AutoSize = true;
            this.customSettingTextControl5.DefaultValue = null;
            this.customSettingTextControl5.Description = "Standard Steuerschlüssel 7%";
            this.customSettingTextControl5.KeyName = "defaultkey_7,00";
            this.customSettingTextControl5.Location = new System.Drawing.Point(3, 330);
            this.customSettingTextControl5.Name = "customSettingTextControl5";
            this.customSettingTextControl5.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl5.TabIndex = 13;
            this.customSettingTextControl5.ValueTextboxWidth = 80;
            this.customSettingTextControl5.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.DefaultValue = null;
            this.customSettingTextControl2.Description = "Standard Steuerschlüssel 19%";
            this.customSettingTextControl2.KeyName = "defaultkey_19,00";
            this.customSettingTextControl2.Location = new System.Drawing.Point(3, 307);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl2.TabIndex = 12;
            this.customSettingTextControl2.ValueTextboxWidth = 80;
            this.customSettingTextControl2.UseSystemPasswordChar = false;
            // 
            // customSettingCheckBoxControl1
            // 
            this.customSettingCheckBoxControl1.AutoSize = true;
            this.customSettingCheckBoxControl1.DefaultValue = false;
            this.customSettingCheckBoxControl1.Description = "Zahlungsbedingungen aktiv";
            this.customSettingCheckBoxControl1.KeyName = "ACCOUNTING_EnablePaymentConditions";
            this.customSettingCheckBoxControl1.Location = new System.Drawing.Point(3, 285);
            this.customSettingCheckBoxControl1.Name = "customSettingCheckBoxControl1";
            this.customSettingCheckBoxControl1.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl1.TabIndex = 4;
            // 
            // customSettingCheckBoxControl2
            // 
            this.customSettingCheckBoxControl2.AutoSize = true;
            this.customSettingCheckBoxControl2.DefaultValue = false;
            this.customSettingCheckBoxControl2.Description = "Automatischer Export";
            this.customSettingCheckBoxControl2.KeyName = "AUTOMATIC_EXPORT_ENABLED";
            this.customSettingCheckBoxControl2.Location = new System.Drawing.Point(3, 150);
            this.customSettingCheckBoxControl2.Name = "customSettingCheckBoxControl2";
            this.customSettingCheckBoxControl2.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl2.TabIndex = 1;
            // 
            // customSettingTextControl10
            // 
            this.customSettingTextControl10.AutoSize = true;
            this.customSettingTextControl10.DefaultValue = null;
            this.customSettingTextControl10.Description = "Export Interval";
            this.customSettingTextControl10.KeyName = "TORDEREL_EXPORT_INTERVAL";
            this.customSettingTextControl10.Location = new System.Drawing.Point(3, 127);
            this.customSettingTextControl10.Name = "customSettingTextControl10";
            this.customSettingTextControl10.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl10.TabIndex = 1;
            this.customSettingTextControl10.ValueTextboxWidth = 100;
            this.customSettingTextControl10.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl9
            // 
            this.customSettingTextControl9.AutoSize = true;
            this.customSettingTextControl9.DefaultValue = null;
            this.customSettingTextControl9.Description = "Buchungstext";
            this.customSettingTextControl9.KeyName = "BOOKINGTEXT";
            this.customSettingTextControl9.Location = new System.Drawing.Point(3, 104);
            this.customSettingTextControl9.Name = "customSettingTextControl9";
            this.customSettingTextControl9.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl9.TabIndex = 1;
            this.customSettingTextControl9.ValueTextboxWidth = 100;
            this.customSettingTextControl9.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl8
            // 
            this.customSettingTextControl8.AutoSize = true;
            this.customSettingTextControl8.DefaultValue = null;
            this.customSettingTextControl8.Description = "Exportverzeichnis";
            this.customSettingTextControl8.KeyName = "BUCHUNGSEXPORTDIR";
            this.customSettingTextControl8.Location = new System.Drawing.Point(3, 81);
            this.customSettingTextControl8.Name = "customSettingTextControl8";
            this.customSettingTextControl8.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl8.TabIndex = 1;
            this.customSettingTextControl8.ValueTextboxWidth = 255;
            this.customSettingTextControl8.UseSystemPasswordChar = false;
            // 
            // customSettingControl1
            // 
            this.customSettingControl1.AutoSize = true;
            this.customSettingControl1.DefaultValue = null;
            this.customSettingControl1.Description = "Standard Sachkonto";
            this.customSettingControl1.KeyName = "jalretor_default_sachkonto";
            this.customSettingControl1.Location = new System.Drawing.Point(3, 262);
            this.customSettingControl1.Name = "customSettingControl1";
            this.customSettingControl1.Size = new System.Drawing.Size(359, 23);
            this.customSettingControl1.TabIndex = 1;
            this.customSettingControl1.ValueTextboxWidth = 80;
            this.customSettingControl1.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl11
            // 
            this.customSettingTextControl11.AutoSize = true;
            this.customSettingTextControl11.DefaultValue = null;
            this.customSettingTextControl11.Description = "Beraternummer";
            this.customSettingTextControl11.KeyName = "Torderel_TaxBerater";
            this.customSettingTextControl11.Location = new System.Drawing.Point(3, 172);
            this.customSettingTextControl11.Name = "customSettingTextControl11";
            this.customSettingTextControl11.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl11.TabIndex = 21;
            this.customSettingTextControl11.ValueTextboxWidth = 100;
            this.customSettingTextControl11.UseSystemPasswordChar = false;
            // 
            // customSettingCheckBoxControl3
            // 
            this.customSettingCheckBoxControl3.AutoSize = true;
            this.customSettingCheckBoxControl3.DefaultValue = false;
            this.customSettingCheckBoxControl3.Description = "Torderel Schnittstelle aktiv";
            this.customSettingCheckBoxControl3.KeyName = "CAN_USE_TORDEREL";
            this.customSettingCheckBoxControl3.Location = new System.Drawing.Point(3, 36);
            this.customSettingCheckBoxControl3.Name = "customSettingCheckBoxControl3";
            this.customSettingCheckBoxControl3.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl3.TabIndex = 1;
            // 
            // customSettingCheckBoxControl4
            // 
            this.customSettingCheckBoxControl4.AutoSize = true;
            this.customSettingCheckBoxControl4.DefaultValue = false;
            this.customSettingCheckBoxControl4.Description = "Projektnummer als Kostenstelle exportieren";
            this.customSettingCheckBoxControl4.KeyName = "Torderel_WriteProjectToCostCentre1";
            this.customSettingCheckBoxControl4.Location = new System.Drawing.Point(3, 195);
            this.customSettingCheckBoxControl4.Name = "customSettingCheckBoxControl4";
            this.customSettingCheckBoxControl4.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl4.TabIndex = 22;
            // 
            // ProfileConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customSettingCheckBoxControl4);
            this.Controls.Add(this.customSettingTextControl11);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.activeDuplicateSearchCheckBoyCOntrol);
            this.Controls.Add(this.useServiceDate4BookinkPeriodCheckBoxControl);
            this.Controls.Add(this.removeSpacesFromInvoiceNumberCheckBoxControl);
            this.Controls.Add(this.customSettingTextControl6);
            this.Controls.Add(this.customSettingTextControl5);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.customSettingCheckBoxControl1);
            this.Controls.Add(this.customSettingCheckBoxControl3);
            this.Controls.Add(this.customSettingCheckBoxControl2);
            this.Controls.Add(this.customSettingTextControl10);
            this.Controls.Add(this.customSettingTextControl9);
            this.Controls.Add(this.customSettingTextControl8);
            this.Controls.Add(this.customSettingControl1);
            this.Controls.Add(this.contentManagementControl1);
            this.Name = "ProfileConfigurationControl";
            this.Size = new System.Drawing.Size(381, 455);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
