/*
 * Lays out the export settings as rows in a top-down panel. Each file type gets a check box
 * followed by a text box for its file-name suffix, and two more text boxes hold the suffixes of
 * the CSV and XML data export. Initialize hands the profile to every row and shows its value;
 * ApplyChanges has each row write back into that profile. The control itself never stores the
 * profile and has no save button. Unlike CustomSettingsAdminTab, these German texts are not
 * translated here.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;

namespace valreza.Learning.WinForms.Import
{
    /// <summary>
    /// The profile tab "Dokument- und Datenexport": which files the standard export writes for a
    /// document and the suffix of each file name, with the defaults the export uses for unset
    /// keys. Initialize shows the profile's values; ApplyChanges writes the edits into that
    /// profile, which the caller stores.
    /// </summary>
    public class FileExportAdminControl : ControlBase
    {
        private readonly FlowLayoutPanel _pnlSettings = new FlowLayoutPanel { Name = "pnlSettings", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private Profile _profile;

        public FileExportAdminControl()
        {
            // The order of these calls is the order of the rows, with each check box directly
            // above its suffix box.
            AddFile("Pdf", ProfileCustomSettingConstants.Export_FileExport_ExportPdf, true, ProfileCustomSettingConstants.Export_FileExport_ExportPdf_FileNameSuffix, "");
            AddFile("Tiff", ProfileCustomSettingConstants.Export_FileExport_ExportTiff, true, ProfileCustomSettingConstants.Export_FileExport_ExportTiff_FileNameSuffix, "");
            AddFile("XML", ProfileCustomSettingConstants.Export_FileExport_ExportXml, true, ProfileCustomSettingConstants.Export_FileExport_ExportXml_FileNameSuffix, "");
            // The first seven file types are exported by default and have an empty default suffix.
            AddFile("ZUGFeRD-Pdf", ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf, true, ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf_FileNameSuffix, "");
            AddFile("ZUGFeRD-XML", ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml, true, ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml_FileNameSuffix, "");
            AddFile("XRechnung-XML", ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml, true, ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml_FileNameSuffix, "");
            AddFile("Elektronische Rechnung (XML)", ProfileCustomSettingConstants.Export_FileExport_ExportUnspecifiedElectronicInvoiceXml, true, ProfileCustomSettingConstants.Export_FileExport_ExportUnspecifiedElectronicInvoiceXml_FileNameSuffix, "");
            // The compact representation is off by default and also has an empty suffix.
            AddFile("Kompakte Darstellung", ProfileCustomSettingConstants.Export_FileExport_ExportCompactRepresentation, false, ProfileCustomSettingConstants.Export_FileExport_ExportCompactRepresentation_FileNameSuffix, "");
            // The last four file types are off by default. Eml, KSeF and ebInterface come with a
            // default suffix such as "eml".
            AddFile("E-Mail (eml)", ProfileCustomSettingConstants.Export_FileExport_ExportEml, false, ProfileCustomSettingConstants.Export_FileExport_ExportEml_FileNameSuffix, "eml");
            AddFile("KSeF-XML", ProfileCustomSettingConstants.Export_FileExport_ExportKSeFXml, false, ProfileCustomSettingConstants.Export_FileExport_ExportKSeFXml_FileNameSuffix, "KSeF.xml");
            AddFile("ebInterface-XML", ProfileCustomSettingConstants.Export_FileExport_ExportEbInterface, false, ProfileCustomSettingConstants.Export_FileExport_ExportEbinterface_FileNameSuffix, "EbInterface.xml");
            // The data-export suffixes have no check box, only a text row.
            AddSuffix("Dateiendung Datenexport CSV", ProfileCustomSettingConstants.Export_DataExport_ExportCsv_FileNameSuffix, "csv");
            AddSuffix("Dateiendung Datenexport XML", ProfileCustomSettingConstants.Export_DataExport_ExportXml_FileNameSuffix, "xml");
            Controls.Add(_pnlSettings);
        }

        public void Initialize(Profile profile)
        {
            // A null profile throws before any row is touched.
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            foreach (var control in SettingControls)
            {
                // Each row receives the profile before Load asks it to show that profile's value.
                control.Initialize(_profile);
                control.Load();
            }
        }

        public void ApplyChanges()
        {
            // Before Initialize there is no profile, so nothing is written.
            if (_profile == null) return;
            // Rows write into the in-memory profile in panel order; the caller stores the profile.
            foreach (var control in SettingControls) control.Save();
        }

        /// <summary>
        /// Both the check boxes and the text boxes are reached through ICustomSettingControl, in
        /// panel order, and are queried anew on each call.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ICustomSettingControl> SettingControls => _pnlSettings.Controls.OfType<ICustomSettingControl>();

        /// <summary>
        /// Example: AddFile("Pdf", key, true, suffixKey, "") adds a check box "Pdf exportieren"
        /// named "cs" plus key, then a text row "Dateiendung Pdf".
        /// </summary>
        private void AddFile(string fileType, string keyName, bool defaultValue, string suffixKeyName, string defaultSuffix)
        {
            _pnlSettings.Controls.Add(new CustomSettingCheckBoxControl { Name = "cs" + keyName, KeyName = keyName, DefaultValue = defaultValue, Description = fileType + " exportieren", Width = 540, Height = 24 });
            AddSuffix("Dateiendung " + fileType, suffixKeyName, defaultSuffix);
        }

        private void AddSuffix(string description, string keyName, string defaultValue)
        {
            // Suffix rows reserve 300 pixels for the label inside a 540-pixel row.
            _pnlSettings.Controls.Add(new CustomSettingTextControl { Name = "cs" + keyName, KeyName = keyName, DefaultValue = defaultValue, Description = description, DescriptionWidth = 300, Width = 540, Height = 24 });
        }
    }
}
