/*
 * Provides a WinForms admin tab for editing a profile's ELO export settings, using text and
 * checkbox setting controls that are each bound by KeyName to a profile custom setting key.
 * Initialize hands the profile to every ICustomSettingControl found among this control's children
 * and then loads their values. Save writes each control back into that profile and, by default,
 * persists it through an IProfileService resolved from the Ninject kernel. A normally hidden Check
 * button saves without persisting and reports how many entries the configured mapping file yields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;

namespace valreza.ELO {
	[Programmability("ELO-Export Konfiguration", 999999)]
	public class ProfileConfigurationControl : CustomAdminTabBase {
		/// <summary>
		/// Is Initializing only while Initialize runs and Initialized after it finishes; an
		/// exception part-way leaves it at Initializing.
		/// </summary>
		private InitializationState _initializationState;
		private Profile _profile;
		private CustomSettingTextControl customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL;
		private Label headlineLabel;
		private CustomSettingCheckBoxControl customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath;
		private DevExpress.XtraEditors.SimpleButton checkButton;
		private string _tabPageName = "ELO-Export";
		private CustomSettingTextControl customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE;
		private CustomSettingTextControl customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout;
		private CustomSettingTextControl customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files;
		private CustomSettingTextControl customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files;
		private IContainer components = null;

		public ProfileConfigurationControl() {
			InitializeComponent();
			// KeyNames are reset from the shared constants only at runtime, outside the designer
			// and Visual Studio.
			if (!DesignMode && !DebugTools.IsVisualStudio) {
				customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.KeyName = ProfileCustomSettingConstants.ELO_Export_Path_for_OCR_Fulltext_Files;
				customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.KeyName = ProfileCustomSettingConstants.ELO_Export_Path_for_XML_Importer_Files;
				customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.KeyName = ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout;
				customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.KeyName = ProfileCustomSettingConstants.ELO_EXPORT_WORKFLOW_TEMPLATE;
				customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.KeyName = ProfileCustomSettingConstants.ELO_WriteExportCopyToLogPath;
				customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.KeyName = ProfileCustomSettingConstants.ELO_EXPORT_DOKINFOPROFIL;
				// Shown only when a debugger is attached on one specific machine; otherwise it
				// stays hidden as InitializeComponent set it.
				checkButton.Visible = Debugger.IsAttached && DebugTools.IsCurrentPc(DebugTools.CompanyPc.DraverioLaptopHome11);
			}
		}

		#region public

		public override void Translate() { }

		public InitializationState InitializationState
			=> _initializationState;

		public string TabPageName {
			get => _tabPageName;
			set => _tabPageName = value;
		}

		#endregion

		#region private

		public override void Initialize(Profile profile) {
			if (profile == null) {
				throw new ArgumentNullException(nameof(profile));
			}

			_initializationState = InitializationState.Initializing;
			_profile = profile;
			// Every control must receive the profile before Load runs, because Load reads values
			// from it.
			foreach (ICustomSettingControl settingControl in ControlTools.GetListOfControls<ICustomSettingControl>(this)) {
				settingControl.Initialize(_profile);
			}
			Load();

			_initializationState = InitializationState.Initialized;
		}

		private void Load() {
			foreach (ICustomSettingControl customSettingControl in ControlTools.GetListOfControls<ICustomSettingControl>(this)) {
				customSettingControl.Load();
			}
		}

		/// <summary>
		/// _profile is set only by Initialize, so Save needs Initialize to have run first; with
		/// saveToDB false, only the in-memory profile changes.
		/// </summary>
		private void Save(bool saveToDB = true) {
			foreach (ICustomSettingControl customSettingControl in ControlTools.GetListOfControls<ICustomSettingControl>(this)) {
				customSettingControl.Save();
			}
			if (saveToDB) {
				var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
				profileService.Update(_profile);
			}
		}

		#endregion

		private void checkButton_Click(object sender, EventArgs e) {
			try {
				// Pushes the currently typed values into the profile, without a database write, so
				// the lookup below sees unsaved edits.
				Save(false);
				// Falls back to a bare file name when the setting is absent, which File.Exists
				// resolves against the current working directory.
				string xmlImporterConfigFile = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout, "ELO-XML-Importer-Config.csv");

				if (!string.IsNullOrWhiteSpace(xmlImporterConfigFile)) {
					if (File.Exists(xmlImporterConfigFile)) {
						List<MappingList.Mapping> mapping = new List<MappingList.Mapping>();
						ExportMappingLoader mappingLoader = new ExportMappingLoader();
						// LoadMapping fills the passed list, so 12 loaded rows would show "Mapping
						// mit 12 Einträgen geladen".
						mappingLoader.LoadMapping(xmlImporterConfigFile, mapping);
						MessageBoxAdapter.Show(string.Format("Mapping mit {0} Einträgen geladen", mapping.Count), "!", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					}
					else {
						MessageBoxAdapter.Show("Mapping-Datei " + xmlImporterConfigFile + " nicht gefunden", "!", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
					}
				}

			}
			catch (Exception ex) {
				// Failures from saving, file access or parsing go to the base class handler
				// instead of escaping the click event.
				HandleException(ex, false);
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer stacks every setting at x=3, about 32 pixels apart, and sets literal
		/// KeyNames that the constructor overwrites at runtime.
		/// </summary>
		private void InitializeComponent() {
			this.headlineLabel = new System.Windows.Forms.Label();
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
			this.checkButton = new DevExpress.XtraEditors.SimpleButton();
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
			this.SuspendLayout();
			// 
			// headlineLabel
			// 
			this.headlineLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.headlineLabel.Location = new System.Drawing.Point(3, 9);
			this.headlineLabel.Name = "headlineLabel";
			this.headlineLabel.Size = new System.Drawing.Size(492, 25);
			this.headlineLabel.TabIndex = 9;
			this.headlineLabel.Text = "ELO-XML-Importer                                                                                                               ";
			// 
			// customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL
			// 
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.AutoSize = true;
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.DefaultValue = "CTVerbuchungEingangsRechnung";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Description = "ELO-Profil";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.DescriptionWidth = new System.Nullable<int>(120);
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.KeyName = "ELO_EXPORT_DOKINFOPROFIL";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Location = new System.Drawing.Point(3, 32);
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.MaximumSize = new System.Drawing.Size(99999, 27);
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Name = "customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Prefix = null;
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Size = new System.Drawing.Size(492, 27);
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.TabIndex = 8;
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.ToolTip = "Name des Profils in ELO: ELODOKINFOPROFIL z.B. CTVerbuchungEingangsRechnung";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.UseSystemPasswordChar = false;
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.Value = "";
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.ValueTextBoxAnchorLeftAndRight = true;
			this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL.ValueTextboxWidth = 342;
			// 
			// customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath
			// 
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.AutoSize = true;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.DefaultValue = false;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.Description = "Schreibt ein Backup der XML in den Log-Ordner des Servers";
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.DescriptionWidth = 100;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.KeyName = "ELO_WriteExportCopyToLogPath";
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.Location = new System.Drawing.Point(3, 193);
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.MaximumSize = new System.Drawing.Size(600, 27);
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.Name = "customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath";
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.Prefix = null;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.ReadOnly = false;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.Size = new System.Drawing.Size(492, 27);
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.TabIndex = 4;
			this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath.ToolTip = "Schreibt ein Backup der XML in den Log-Ordner des Servers - - Zur weitern Fehlerana" +
    "lyse da Dateien sonst schnell abgeräumt und gelöscht werden";
			// 
			// checkButton
			// 
			this.checkButton.Location = new System.Drawing.Point(501, 96);
			this.checkButton.Name = "checkButton";
			this.checkButton.Size = new System.Drawing.Size(55, 27);
			this.checkButton.TabIndex = 29;
			this.checkButton.Text = "Check";
			this.checkButton.Visible = false;
			this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
			// 
			// customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE
			// 
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.AutoSize = true;
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.DefaultValue = "sidestep.captureThis.output.base";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Description = "Template";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.DescriptionWidth = new System.Nullable<int>(120);
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.KeyName = "ELO_EXPORT_WORKFLOW_TEMPLATE";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Location = new System.Drawing.Point(3, 64);
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.MaximumSize = new System.Drawing.Size(99999, 27);
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Name = "customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Prefix = null;
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Size = new System.Drawing.Size(492, 27);
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.TabIndex = 30;
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.ToolTip = "z.B. sidestep.captureThis.output.base";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.UseSystemPasswordChar = false;
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.Value = "";
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.ValueTextBoxAnchorLeftAndRight = true;
			this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE.ValueTextboxWidth = 342;
			// 
			// customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout
			// 
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.AutoSize = true;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.DefaultValue = null;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Description = "Konfigurationsdatei";
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.DescriptionWidth = new System.Nullable<int>(120);
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.KeyName = "ELO_Export_Configfile_for_XML_Importer_Layout";
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Location = new System.Drawing.Point(3, 96);
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.MaximumSize = new System.Drawing.Size(99999, 27);
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Name = "customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout";
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Prefix = null;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Size = new System.Drawing.Size(492, 27);
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.TabIndex = 31;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.ToolTip = "Dateiname / Pfad zur Konfigurationsdatei (z.B. ELO-XML-Importer-Config.csv)";
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.UseSystemPasswordChar = false;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.Value = "";
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.ValueTextBoxAnchorLeftAndRight = true;
			this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout.ValueTextboxWidth = 342;
			// 
			// customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files
			// 
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.AutoSize = true;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.DefaultValue = null;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Description = "Export-Pfad-XML";
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.DescriptionWidth = new System.Nullable<int>(120);
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.KeyName = "ELO_Export_Path_for_XML_Importer_Files";
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Location = new System.Drawing.Point(3, 128);
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.MaximumSize = new System.Drawing.Size(99999, 27);
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Name = "customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files";
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Prefix = null;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Size = new System.Drawing.Size(492, 27);
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.TabIndex = 32;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.ToolTip = "Wenn abweichend zum Standard Exportpfad des Profils";
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.UseSystemPasswordChar = false;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.Value = "";
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.ValueTextBoxAnchorLeftAndRight = true;
			this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files.ValueTextboxWidth = 342;
			// 
			// customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files
			// 
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.AutoSize = true;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.DefaultValue = null;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Description = "Export-Pfad-OCR";
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.DescriptionWidth = new System.Nullable<int>(120);
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.KeyName = "ELO_Export_Path_for_OCR_Fulltext_Files";
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Location = new System.Drawing.Point(3, 161);
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.MaximumSize = new System.Drawing.Size(99999, 27);
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.MinimumSize = new System.Drawing.Size(100, 27);
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Name = "customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files";
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Prefix = null;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Size = new System.Drawing.Size(492, 27);
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.TabIndex = 33;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.ToolTip = "Export Pfad ELO-Volltext Dateien (Wenn leer dann kein Export)";
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.UseSystemPasswordChar = false;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.Value = "";
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.ValueTextBoxAnchorLeftAndRight = true;
			this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files.ValueTextboxWidth = 342;
			// 
			// ProfileConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.customSettingTextControl4ELO_Export_Path_for_OCR_Fulltext_Files);
			this.Controls.Add(this.customSettingTextControl4ELO_Export_Path_for_XML_Importer_Files);
			this.Controls.Add(this.customSettingTextControl4ELO_Export_Configfile_for_XML_Importer_Layout);
			this.Controls.Add(this.customSettingTextControl4ELO_EXPORT_WORKFLOW_TEMPLATE);
			this.Controls.Add(this.checkButton);
			this.Controls.Add(this.headlineLabel);
			this.Controls.Add(this.customSettingTextControl4ELO_EXPORT_DOKINFOPROFIL);
			this.Controls.Add(this.customSettingCheckBoxControl4ELO_WriteExportCopyToLogPath);
			this.Name = "ProfileConfigurationControl";
			this.Size = new System.Drawing.Size(641, 314);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
