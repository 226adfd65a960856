/*
 * Backs an administration panel of maintenance and diagnostic buttons. Most handlers ask for
 * confirmation in a Yes/No message box, resolve a service from Kernel.Instance, run one action on
 * the database, caches or the default profile, and report the outcome in another message box.
 * Exceptions are passed to the base class's HandleException(ex, false), so a failed action is
 * reported instead of leaving the click handler. The diagnostic reports are built as text and as
 * semicolon-separated CSV, then offered through a save dialog and opened with the associated
 * application. Long-running actions show LoadingSplashScreen and close it in a finally block.
 * After changing training data, some actions refresh the open training view through the
 * WorkingObject and TrainingSession singletons.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Security;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Dialogs;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.Data;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.Tax.Forms;
using valreza.CompletionV2.WinForm.Controls;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport.XML;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.FingerprintConflictReport;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.WinForms.CustomSettings;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.Jalretor.WebServiceClients.TransactionExchange;

namespace valreza.LearningTool.UI.Admin.Controls
{
    public partial class DeveloperControl : ControlBaseWithServices
    {
        /// <summary>
        /// Static so that the static helper methods below, which have no instance, can log through
        /// the same logger as the click handlers.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeveloperControl));

        /// <summary>
        /// The designer builds the button grid first. Translation and the statistics button's
        /// visibility are then set only when the control is neither in the designer nor running
        /// under Visual Studio according to DebugTools.
        /// </summary>
        public DeveloperControl()
        {
            InitializeComponent();
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
                // The designer leaves this button hidden, so it only appears when DebugTools
                // recognises the current machine as the listed workstation.
                refreshAllStatisticResultsButton.Visible = DebugTools.IsCurrentPc(DebugTools.CompanyPc.Workstation300);
            }
        }

        /// <summary>
        /// Replaces the designer's German captions of these six buttons with translated texts. All
        /// other buttons keep the captions set in InitializeComponent.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(btnDelDuplicates);
            TranslationService.Translate(btnDelLicenseInfo);
            TranslationService.Translate(btnEmptyFileCache);
            TranslationService.Translate(btnEmptyObjectCache);
            TranslationService.Translate(btnMoveAll);
            TranslationService.Translate(btnResetExportInfo);
        }

        /// <summary>
        /// Rewrites the default profile for a test run. A clone is changed so the untouched
        /// original can serve as the baseline for the difference report. The clone gets the mail,
        /// export path, storage and export-type settings, is compared with the original, and is
        /// saved. A text field's length is then raised, and the differences are shown.
        /// </summary>
        private void btnPrepareForTestrun_Click(object sender, EventArgs e)
        {
            try
            {
                // Only an explicit Yes continues. Any other answer returns before any service is
                // resolved, so nothing is changed.
                var result = MessageBoxAdapter.Show("Achtung dies ist nur für den Testserver relevant. Sind Sie sich sicher?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result != DialogResult.Yes)
                {
                    return;
                }
                var profileService = Kernel.Instance.Get<IProfileService>();
                var originalProfile = profileService.GetDefaultProfile();
                // Working on a clone keeps originalProfile unchanged for CompareToComparisonResult
                // below. If Clone does not yield a Profile, the cast gives null and the next line
                // throws into the catch before anything is saved.
                var prepared = originalProfile.Clone() as Profile;
                // The suffix check makes repeated runs idempotent: preparing an already prepared
                // profile keeps "Name-TEST" instead of producing "Name-TEST-TEST".
                if (!prepared.DisplayName.EndsWith("-TEST"))
                {
                    prepared.DisplayName += "-TEST";
                }
                Version version = VersionHelper.GetAssemblyFileVersion();
                // Stamps the local time and the assembly file version, so the saved profile shows
                // when and with which build it was prepared.
                prepared.Comment = "Prepared for Test on " + DateTime.Now + " " + version.ToStringByDefaultFormat();
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.HealthMonitor_Disabled, true);
                // Mail settings
                string mail = "qs@company.example";
                // All three receiver settings get the same single address, and mails stay enabled
                // through Disable_Mails = false. As a result, every mail from the test profile
                // goes to that one mailbox.
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverEnduser, mail);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverAdmin, mail);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_ReceiverGobal, mail);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Mail_UseValreza, true);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Disable_Mails, false);
                // Rule export settings
				prepared.SetCustomSettingValue(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, "Positionsdaten");
                // export settings
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.ExportHeaderData, true);
                // set pathes
                var customer = GetCustomerName(prepared);
                // Every prepared profile lives under this fixed root, in a subfolder named after
                // the customer that GetCustomerName derives from the database catalog.
                var rootPath = "C:\\Valreza\\Versionstests\\Instanzen";
                var version2 = version.Major + "." + version.Minor;
                var exportPath = $"{rootPath}\\{customer}\\Export\\{version2}";
                // The export path has no trailing backslash, while the input and backup paths
                // below end with one. The export path is reused unchanged as the document write
                // path further down.
                prepared.SetExportPath(exportPath);
                prepared.SetInputPath($"{rootPath}\\{customer}\\Input\\");
                prepared.SetBackupPath($"{rootPath}\\{customer}\\Backup\\");
                // The storage root is not a plain profile path but lives in the workflow's
                // "system" station settings, so a separate helper handles it.
                UpdateStoragePath(customer, rootPath, prepared);

                // diamond settings
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.NORNETIX_XTCON_MANUAL_EXPORT, true);
                // These three settings make export write a dummy file, disable the real export,
                // and place documents into the same export folder computed above.
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_WriteDummyFileForExport, true);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_DisableExport, true);
                prepared.SetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath, exportPath);
                // These two values are set by plain string keys rather than
                // ProfileCustomSettingConstants. They overwrite whatever connection data the
                // profile held.
                prepared.SetCustomSettingValue("JalretorURLRoot", "http://NULL/produktiv/rechnungswesen/services/");
                prepared.SetCustomSettingValue("JalretorLogin", "User=SUP;Password=<password>;CompanyId=1");

                // add pre export files
                string csvExport = typeof(StandardDatabaseExportLatestVersion).AssemblyQualifiedName;
                // Each export type is registered by its assembly-qualified name and added only
                // when missing. Running the preparation twice therefore never lists an exporter
                // twice.
                if (!prepared.PreExportFileTypeNames.Contains(csvExport))
                {
                    prepared.PreExportFileTypeNames.Add(csvExport);
                }
                string torderelExport = typeof(StandardCSVExportLatestVersion).AssemblyQualifiedName;
                if (!prepared.PreExportFileTypeNames.Contains(torderelExport))
                {
                    prepared.PreExportFileTypeNames.Add(torderelExport);
                }
                string xmlExport = typeof(StandardXmlExportV13).AssemblyQualifiedName;
                if (!prepared.PreExportFileTypeNames.Contains(xmlExport))
                {
                    prepared.PreExportFileTypeNames.Add(xmlExport);
                }
                string jalretorExport = typeof(JalretorExport).AssemblyQualifiedName;
                if (!prepared.PreExportFileTypeNames.Contains(jalretorExport))
                {
                    prepared.PreExportFileTypeNames.Add(jalretorExport);
                }

                // The comparison has to happen before Update, while originalProfile still holds
                // the stored state. Its difference text becomes the final message.
                var compareResult = originalProfile.CompareToComparisonResult(prepared);
                // Once this call succeeds the profile is saved. A failure in UpdateFieldsForTest
                // afterwards still lands in the catch, but it leaves the profile already changed.
                profileService.Update(prepared);

                UpdateFieldsForTest();

                string result2 = compareResult.GetDifferenceText();
                string title = "Profil wurde für Test vorbereitet.";
                // The title is passed as the format string, so it is logged as is; it contains no
                // format placeholders.
                _log.InfoFormat(title);
                MessageBoxAdapter.Show(result2, title, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Keeps an existing storage root if it names a directory that exists. Otherwise it points
        /// the root at &lt;rootPath&gt;\&lt;customer&gt;\Storage\. If the chosen folder is empty,
        /// it is created and opened in Explorer.
        /// </summary>
        private void UpdateStoragePath(string customer, string rootPath, Profile updatedProfile)
        {
            try
            {
                var path = "";
                // The indexer on StationSettings["system"] throws if the workflow config has no
                // "system" station. The catch below absorbs that case.
                if (updatedProfile.WorkflowConfig.StationSettings["system"].Settings.ContainsKey("StorageRootLocation"))
                {
                    path = updatedProfile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"];
                }
                // Either a missing or blank setting, or a setting naming a folder that does not
                // exist on this machine, triggers the fallback path.
                if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                {
                    path = $"{rootPath}\\{customer}\\Storage\\";
                    // Add is used only when the key is absent and the indexer when it exists, so
                    // the key is never added twice.
                    if (!updatedProfile.WorkflowConfig.StationSettings["system"].Settings.ContainsKey("StorageRootLocation"))
                    {
                        updatedProfile.WorkflowConfig.StationSettings["system"].Settings.Add("StorageRootLocation", path);
                    }
                    else
                    {
                        updatedProfile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"] = path;
                    }
                }
                // Directory.CreateDirectory does nothing for an existing folder, so this step only
                // makes sure the folder exists before Explorer opens it.
                if (DirectoryTools.IsDirectoryEmpty(path))
                {
                    Directory.CreateDirectory(path);
                    ExplorerController.OpenAndRememberExplorer(path);
                }
            }
            catch (Exception ex)
            {
                // Errors are handled here instead of being rethrown, so btnPrepareForTestrun still
                // saves the profile even if the storage root could not be set.
                HandleException(ex, false);
            }
        }


        /// <summary>
        /// Derives a short customer name from the catalog of the last database connection. The
        /// catalog is upper-cased, the prefix written in the code is removed, and the part before
        /// the first underscore is kept. For example, prefix + "ABC_PROD" becomes "ABC_PROD" and
        /// then "ABC". If any step throws, the profile's display name is returned instead.
        /// </summary>
        private string GetCustomerName(Profile updatedProfile)
        {
            string result = updatedProfile.DisplayName;
            try
            {
                IDBConnectionFactory factory = Kernel.Instance.Get<IDBConnectionFactory>();
                IDBConnection dB = factory.LastSetupDbConnection;
                // Replace runs after ToUpper, so the prefix matches in any original casing.
                // Replace removes every occurrence, not only a leading one.
                var catalog = dB.Catalog.ToUpper().Replace("CAPTURETHIS_", "");
                var split = catalog.Split('_');
                // Split always yields at least one element, so First never throws. A catalog
                // without underscores is returned whole.
                result = split.First();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return result;
        }

        /// <summary>
        /// Makes sure the field with internal name "UStG14_Text" accepts 1000 characters. The field
        /// is written back only when its length differed, so a second run does not update it again.
        /// </summary>
        private static void UpdateFieldsForTest()
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var changed = false;
            var field = fieldService.GetFieldByInternalName("UStG14_Text");
            if (field.MaxValueLength != 1000)
            {
                field.MaxValueLength = 1000;
                changed = true;
            }
            if (changed)
            {
                fieldService.Update(field);
            }
        }

        /// <summary>
        /// After confirmation, assigns the IEntityCache from the kernel to WorkingObject and clears
        /// it, then resets LookupControlCache. Any answer other than Yes only shows the
        /// cancellation text.
        /// </summary>
        private void btnEmptyObjectCache_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Objekt_Cache_leeren), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    // The assignment comes before Clear, so the instance that gets cleared is the
                    // one WorkingObject uses from now on.
                    WorkingObject.Instance.EntityCache = Kernel.Instance.Get<Learning.Data.Cache.Cache.IEntityCache>();
                    WorkingObject.Instance.EntityCache.Clear();
                    LookupControlCache.Reset();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Objekt_Cache_geleert));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Cache_leeren_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void btnEmptyFileCache_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Datei_Cache_leeren), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    // The file cache is cleared first and the temp directory second. If the first
                    // call throws, the temp directory stays untouched and the success message is
                    // not shown.
                    var service = Kernel.Instance.Get<ICleanupService>();
                    service.ClearFileCache();
                    service.ClearTempDirectory();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Datei_Cache_geleert));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Cache_leeren_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, hands every document to
        /// IDeveloperUtilsService.MoveAllDocsToRecognition. All messages come from translation
        /// keys.
        /// </summary>
        private void btnMoveAll_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Dokumente_in_Erkennung_verschieben), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDeveloperUtilsService>();
                    service.MoveAllDocsToRecognition();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Alle_Dokumente_in_Erkennung_verschoben));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Erkennung_verschieben_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, resets the export information of all documents through
        /// IDocumentExportStateService, then shows the translated result.
        /// </summary>
        private void btnResetExportInfo_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Exportinfos_in_Datenbank_zuruecksetzen), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDocumentExportStateService>();
                    service.ResetExportInfo();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Alle_Exportinformationen_zurückgesetzt));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Zurücksetzen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, removes every duplicate record through
        /// IDuplicateRecordService.RemoveAllDuplicates.
        /// </summary>
        private void btnDelDuplicates_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Duplikate_aus_Datenbank_loeschen), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDuplicateRecordService>();
                    service.RemoveAllDuplicates();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Alle_Duplikateintäge_gelöscht));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Duplikate_löschen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, deletes the stored license information through ILicensingService.
        /// </summary>
        private void btnDelLicenseInfo_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Lizenz_aus_Datenbank_loeschen), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<ILicensingService>();
                    service.DeleteLicenseInfo();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Alle_Lizenzinformationen_gelöscht));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void btnRemoveDeletedDataFromDB_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The question is a fixed German text while the result messages come from translation
        /// keys. The same pattern is used by the two reset handlers below.
        /// </summary>
        private void btnResetLookups_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show("Möchten Sie alle Wenn-Dann-Regeln löschen?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDeveloperUtilsService>();
                    service.ResetLookups();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_erfolgreich));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, deletes all training rules through
        /// IDeveloperUtilsService.ResetTraining.
        /// </summary>
        private void btnTrainingReset_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show("Möchten Sie alle Trainingsregeln löschen?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDeveloperUtilsService>();
                    service.ResetTraining();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_erfolgreich));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// After confirmation, deletes all rules for automatic export through
        /// IDeveloperUtilsService.ResetCustomSettings.
        /// </summary>
        private void btnResetCustomSettings_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show("Möchten Sie alle Regeln für den autom. Export löschen?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var service = Kernel.Instance.Get<IDeveloperUtilsService>();
                    service.ResetCustomSettings();
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_erfolgreich));
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Loeschen_abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Read-only, so it needs no confirmation. It lists machine, user, domain, OS version, the
        /// runtime version from Environment.Version, and the thread's formatting and UI cultures,
        /// one per line.
        /// </summary>
        private void btnInfoText_Click(object sender, EventArgs e)
        {
            StringBuilder info = new StringBuilder();
            info.AppendFormat("MachineName: {0}", Environment.MachineName);
            info.AppendLine();
            info.AppendFormat("UserName: {0}", Environment.UserName);
            info.AppendLine();
            info.AppendFormat("UserDomainName: {0}", Environment.UserDomainName);
            info.AppendLine();
            info.AppendFormat("OSVersion: {0}", Environment.OSVersion);
            info.AppendLine();
            info.AppendFormat("Version: {0}", Environment.Version);
            info.AppendLine();
            info.AppendFormat("CurrentCulture:   {0}", Thread.CurrentThread.CurrentCulture);
            info.AppendLine();
            info.AppendFormat("CurrentUICulture: {0}", Thread.CurrentThread.CurrentUICulture);
            info.AppendLine();
            InfoMessageBox.Show(info.ToString());

        }

        /// <summary>
        /// Removes duplicate training rules. The supplier id is asked for first, then the splash
        /// screen opens. Fingerprint cleanup and then learning-field cleanup both write into one
        /// shared report and send progress to the splash status. The report is shown as text, and
        /// the open training view is refreshed.
        /// </summary>
        private void cleanUpTrainingRules_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show("Sollen alle doppelten Regeln gelöscht werden? Wurde ein Backup erstellt?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    // This is asked before the splash screen appears. Non-numeric input makes
                    // int.Parse throw, so the handler jumps to the catch before any cleanup runs.
                    int supplierId = GetSupplierIdForDeletion();
                    LoadingSplashScreen.ShowSplashScreen();
                    ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();
                    string text = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment, "Bitte warten Sie einen Moment.");
                    LoadingSplashScreen.SetStatus(text);
                    LearningCleanupReport report = new LearningCleanupReport();
                    report.Start = DateTime.Now;
                    IFingerprintService service2 = ServiceFactory.Get<IFingerprintService>();
                    SupplierFingerprintCleanup fingerprintProcessing = new SupplierFingerprintCleanup();
                    // Both cleanup classes get the same report object, fingerprint service, status
                    // callback and supplier id. Their order matters: fingerprints are cleaned
                    // before learning fields.
                    fingerprintProcessing.CleanUpSupplierFingerprints(service2, report, LoadingSplashScreen.SetStatus, supplierId);
                    LearningFieldCleanup cleanup2 = new LearningFieldCleanup();
                    cleanup2.CleanUpDuplicates(service2, report, LoadingSplashScreen.SetStatus, supplierId);
                    // Start and End bracket both cleanups, so the printed report can show the
                    // total run time.
                    report.End = DateTime.Now;
                    LearningCleanupReportPrinter printer = new LearningCleanupReportPrinter();
                    String resultText = printer.CreateText(report);
                    InfoMessageBox.Show(resultText, "!");
                    try
                    {
                        // The view refresh is wrapped separately and only logged at debug level. A
                        // failure to redraw the training view therefore does not turn a finished
                        // cleanup into an error message.
                        if (TrainingSession.Instance.TrainControlMode != 0)
                        {
                            // Recognition states are reset only when the session allows
                            // recognition on training actions. The field overview is marked for
                            // reload and then refilled.
                            if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction) WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                            WorkingObject.Instance.MustLoadFieldOverview = true;
                            WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.Debug(exception);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                // Runs on every path, including a No answer. In that case CloseForm is called
                // although no splash screen was shown.
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// Moves training rules to the sender of each rule's document through
        /// MoveTrainingRulesToSenderOfFile.Run, with progress sent to the splash status. It then
        /// refreshes the training view in the same way as the duplicate cleanup.
        /// </summary>
        private void moveTrainingRulesToSenderOfFile_Click(object sender, EventArgs e)
        {
            try
            {
                var result = MessageBoxAdapter.Show("Sollen alle Regeln zu den jeweiligen Absendern des Dokuments verschoben werden?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    LoadingSplashScreen.ShowSplashScreen();
                    var translationService = Kernel.Instance.Get<ITranslationService>();
                    string text = translationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment, "Bitte warten Sie einen Moment.");
                    LoadingSplashScreen.SetStatus(text);
                    var moveService = new MoveTrainingRulesToSenderOfFile();
                    moveService.Run(LoadingSplashScreen.SetStatus);
                    // The splash screen is closed before "Finished!", so the message box is not
                    // covered by it. The finally block closes it again.
                    LoadingSplashScreen.CloseForm(false);
                    MessageBoxAdapter.Show("Finished!");
                    try
                    {
                        if (TrainingSession.Instance.TrainControlMode != 0)
                        {
                            if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction) WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                            WorkingObject.Instance.MustLoadFieldOverview = true;
                            WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.Debug(exception);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// Asks whether one supplier should be reset. No returns 0. Yes followed by a number
        /// returns that number, e.g. "42" gives 42. Yes followed by empty or blank input returns
        /// -1. Text that is not an integer makes int.Parse throw a FormatException to the caller.
        /// </summary>
        private static int GetSupplierIdForDeletion()
        {
            int supplierId = 0;
            if (MessageBoxAdapter.Show("Sollen ein einzelner Kreditor zurückgesetzt werden?", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
            {
                var idString = InputBox.Show("", "SupplierId (ggf. über Tabelle Suppliers ermitteln)");
                if (!String.IsNullOrWhiteSpace(idString))
                {
                    supplierId = int.Parse(idString);
                }
                else
                {
                    supplierId = -1;
                }
            }

            return supplierId;
        }

        /// <summary>
        /// Loads all archive ids first, so the question can name their count. It detaches each
        /// document's supplier, and its client when client recognition is on, through the workflow
        /// document manager. It then resets recognition data in one service call and reports the
        /// elapsed time.
        /// </summary>
        private void btnResetRecognition_Click(object sender, EventArgs e)
        {
            try
            {
                var documentService = Kernel.Instance.Get<IDocumentService>();
                var list = documentService.GetAllArchiveIds();
                var result = MessageBoxAdapter.Show($"Sollen die Erkennungsergebnisse für {list.Count} Dokumente gelöscht werden? (Dies kann ein paar Minuten dauern)", "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (result == DialogResult.Yes)
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    var developerUtilsService = Kernel.Instance.Get<IDeveloperUtilsService>();
                    // When the profile lacks the setting, false is used, and client assignments
                    // are left alone both in the loop and in ResetRecognition.
                    bool clientEnabled = WorkingObject.Instance.ChosenProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);
                    var docManager = WorkflowSession.Instance.WorkflowDocumentManager;
                    for (int i = 0; i < list.Count; i++)
                    {
                        var archiveId = list[i];
                        // The counter is zero-based: for 250 documents the log runs from "… 0/250"
                        // to "… 249/250".
                        _log.Info(archiveId + " " + i + "/" + list.Count);
                        // Each document's supplier is set to -1 one by one through the workflow
                        // before the bulk reset, so the per-document state is cleared first.
                        docManager.SetSupplierToDocument(archiveId, -1);
                        if (clientEnabled)
                        {
                            docManager.SetClientToDocument(archiveId, -1);
                        }
                    }
                    // Runs only after every document has been processed. The same clientEnabled
                    // flag decides whether client recognition data is reset as well.
                    developerUtilsService.ResetRecognition(clientEnabled);
                    sw.Stop();
                    MessageBoxAdapter.Show($"Reset für {list.Count} Dokumente erfolgreich ({HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)})");
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Abgebrochen));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void checkFingerprintsButton_Click(object sender, EventArgs e)
        {
            try
            {
                CheckFingerprintConflictsBetweenSuppliers();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Finds keywords shared by fingerprints of different senders within one client. First it
        /// maps each normalized keyword to one report item per non-deleted supplier fingerprint
        /// that contains it. Then, for each keyword held by two or more items and for each client,
        /// it groups those items by FingerprintId. Two or more groups count as one conflict.
        /// Conflicts are written as text and CSV.
        /// </summary>
        private static void CheckFingerprintConflictsBetweenSuppliers()
        {
            var fingerprintService = Kernel.Instance.Get<IFingerprintService>();
            var supplierService = Kernel.Instance.Get<ISupplierService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();
            // External numbers of every client form the outer loop of the conflict phase. Items
            // without any client number never match, so they never enter a conflict.
            var clientExternalNoList = clients.Select(x => x.ExternalNumber).ToList();
            List<SupplierFingerprint> supplierFingerprints = fingerprintService.GetAllSupplierFingerprints();
            Dictionary<string, List<FingerprintConflictReportItem>> keyWordFingerprintReportDict = new Dictionary<string, List<FingerprintConflictReportItem>>();
            var fingerprintAnalyzer = new SupplierFingerprintAnalyzer();

            foreach (SupplierFingerprint supplierFingerprint in supplierFingerprints)
            {
                // Keywords are compared only after NormalizeForTextCompare, so texts that
                // normalize to the same string count as the same keyword.
                var keywordsInFingerprint = supplierFingerprint.Data.Combinations.Select(x => fingerprintAnalyzer.NormalizeForTextCompare(x.RelatedItem.Text)).ToList();
                foreach (var keyword in keywordsInFingerprint)
                {
                    if (String.IsNullOrWhiteSpace(keyword))
                    {
                        continue;
                    }
                    try
                    {
                        // The dictionary entry is created before the deleted-supplier check. A
                        // keyword seen only on deleted suppliers ends with an empty list, which
                        // the Count > 1 filter drops.
                        if (!keyWordFingerprintReportDict.ContainsKey(keyword))
                        {
                            keyWordFingerprintReportDict[keyword] = new List<FingerprintConflictReportItem>();
                        }
                        // The supplier is looked up again for every keyword of the same
                        // fingerprint, so a fingerprint with n keywords costs n lookups.
                        var supplierId = fingerprintService.GetSupplierIdByFingerprintId(supplierFingerprint.FingerprintId);
                        var supplier = supplierService.GetSupplier(supplierId);
                        // The continue skips only this keyword. Later keywords of the same
                        // fingerprint look the supplier up again and are skipped the same way.
                        if (supplier.Deleted)
                        {
                            continue;
                        }
                        var allKeyWords = string.Join(", ", keywordsInFingerprint);
                        List<string> clientNumbers = new List<string>();
                        string clientNumber = "";
                        // A positive ClientId ties the supplier to one client. If Get returns
                        // null, the number becomes null and that null is still added to
                        // clientNumbers.
                        if (supplier.ClientId > 0)
                        {
                            var client = clientService.Get(supplier.ClientId);
                            clientNumber = client?.ExternalNumber;
                            clientNumbers.Add(clientNumber);
                        }

                        // For a sender group, the client numbers are replaced by those of all
                        // clients that member suppliers belong to. For example, members at clients
                        // with numbers "A" and "B" give ClientNo "A|B" and ClientNumbers
                        // ["A","B"].
                        if (supplier.IsSenderGroup)
                        {
                            var supplierList = supplierService.GetSuppliersBySenderGroup(supplier.Id);
                            var clientList = clients.Where(x => supplierList.Select(xy => xy.ClientId).Contains(x.Id)).ToList();
                            clientNumbers = clientList.Select(x => x.ExternalNumber).ToList();
                            clientNumber = String.Join("|", clientNumbers);
                        }
                        FingerprintConflictReportItem reportItem = new FingerprintConflictReportItem();
                        reportItem.FingerprintId = supplierFingerprint.FingerprintId;
                        reportItem.SupplierFingerprintId = supplierFingerprint.Id;
                        reportItem.SupplierFingerprintLastChangeOn = supplierFingerprint.LastChangeOn;
                        reportItem.SupplierId = supplier.Id;
                        reportItem.Supplier = supplier;
                        reportItem.SenderName = supplier.Name;
                        reportItem.SenderNo = supplier.CustomerSupplierNumber;
                        reportItem.ClientNo = clientNumber;
                        reportItem.ClientNumbers = clientNumbers;
                        reportItem.Keywords = allKeyWords;
                        // A separate item is added under every keyword of the fingerprint. The
                        // same supplier therefore appears in several keyword lists, each carrying
                        // the full keyword list.
                        List<FingerprintConflictReportItem> list = keyWordFingerprintReportDict[keyword];
                        list.Add(reportItem);
                    }
                    catch (Exception e2)
                    {
                        _log.Error(e2);
                    }
                }
            }
            
            StringBuilder mustLogMessages = new StringBuilder();
            StringBuilder csvExport = new StringBuilder();
            // Semicolon-separated with a trailing separator. Each row appended below fills the
            // seven columns in this order.
            csvExport.AppendLine("Conflictgroup;Sendertype;Sender;ClientNo;RuleId#;LastChangeOn;Keyword;");
            bool conflictFound = false;
            int conflictCount = 0;
            // Only keywords carried by at least two items can conflict. Sorting by keyword keeps
            // the conflict numbering stable between runs on the same data.
            var whereKeyWordFingerprintReportDictCountIsGT1list = keyWordFingerprintReportDict
                .Where(x => x.Value.Count > 1).OrderBy(x => x.Key).ToList();
            foreach (var kw in whereKeyWordFingerprintReportDictCountIsGT1list)
            {
                foreach (var clientNo in clientExternalNoList)
                {
                    // Grouping by FingerprintId makes items of one fingerprint count once. For
                    // example, keyword "x" on fingerprint 7 at client A and on fingerprint 9 of a
                    // group spanning A|B gives two groups for A, one conflict, and one group for
                    // B, no conflict.
                    var list2 = kw.Value.Where(x => x.ClientNumbers.Contains(clientNo)).GroupBy(x => x.FingerprintId).ToList();
                    var clientDifferenceCount = list2.Count();
                    if (clientDifferenceCount > 1)
                    {
                        // Conflicts are counted per keyword and client. The same pair of
                        // fingerprints can therefore get several conflict numbers, one for each
                        // shared client.
                        conflictCount++;
                        mustLogMessages.AppendLine($"#{conflictCount} Conflict between:");
                        conflictFound = true;
                        foreach (var l2 in list2)
                        {
                            foreach (var item in l2)
                            {
                                int spFId = item.SupplierFingerprintId;
                                string senderName = item.Supplier.FullName;
                                // Group senders are shown as their members' distinct supplier
                                // numbers joined by "|" and followed by the group name, e.g.
                                // "100|200 Groupname".
                                if (item.Supplier.IsSenderGroup)
                                {
                                    var supplierList = supplierService.GetSuppliersBySenderGroup(item.Supplier.Id);
                                    senderName = String.Join("|", supplierList.Select(x => x.CustomerSupplierNumber).Distinct()) + " "  +  item.Supplier.Name;
                                }
                                var problemKeyWord = kw.Key;
                                var keywordIds = item.Keywords;
                                var supplierType = item.Supplier.IsSenderGroup ? "Sendergroup" : "Sender";
                                var cNo = item.ClientNo;
                                // An empty or blank client number is printed as "GLOBAL" in both
                                // the text and the CSV.
                                if (String.IsNullOrWhiteSpace(cNo)) cNo="GLOBAL";
                                var lastChange = item.SupplierFingerprintLastChangeOn.ToString("yyyy-MM-dd HH:mm:ss");
                                mustLogMessages.AppendLine($"{supplierType}: '{senderName}' at Client: '{cNo}' FP: #{spFId} ({lastChange}) Problem: '{problemKeyWord}' All-Keywords: '{keywordIds}'");
                                csvExport.AppendLine($"{conflictCount};{supplierType};{senderName};{cNo};{spFId};{lastChange};{problemKeyWord};");
                            }
                        }
                    }
                }
            }

            // Without a conflict only "Alles OK" appears. With conflicts the count is appended and
            // a save dialog opens on the desktop. The CSV is written and opened only when a file
            // name was chosen, while the text report is shown either way.
            if (conflictFound)
            {
                mustLogMessages.AppendLine($"Found {conflictCount} conflicts");
                var defaultFileName = WorkingObject.Instance.ChosenProfile.DisplayName + "-FingerprintConflicts.csv";
                var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var fileName = FileDialogs.SaveFile("CSV Export", initialDirectory, "csv files (*.csv)|*.csv|All files (*.*)|*.*", defaultFileName);
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    // File.WriteAllText with Encoding.UTF8 writes a byte-order mark, which lets
                    // spreadsheet programs detect the umlauts in sender names.
                    File.WriteAllText(fileName, csvExport.ToString(), Encoding.UTF8);
                    Process.Start(fileName);
                }
                var text = mustLogMessages.ToString();
                InfoMessageBox.Show(text);
            }
            else
            {
                MessageBoxAdapter.Show("Alles OK");
            }
        }

        private void checkFingerprintsAgainstClientDataButton_Click(object sender, EventArgs e)
        {
            try
            {
                CheckFingerprintsAgainstClientData();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Reports fingerprint keywords that equal the client's own data. For every keyword of a
        /// non-deleted supplier fingerprint, each address of the supplier's clients is checked. Its
        /// name, five IBANs, VAT id and tax number are normalized the same way and compared for
        /// exact equality. Every matching address adds one numbered text line and CSV row.
        /// </summary>
        private static void CheckFingerprintsAgainstClientData()
        {
            var fingerprintService = Kernel.Instance.Get<IFingerprintService>();
            var supplierService = Kernel.Instance.Get<ISupplierService>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();
            StringBuilder mustLogMessages = new StringBuilder();
            StringBuilder csvExport = new StringBuilder();
            csvExport.AppendLine("ConflictNo;Sendertype;Sender;ClientNo;RuleId#;LastChangeOn;Keyword;ConflictWithClient;");
            bool conflictFound = false;
            var conflictCount = 0;
            List<SupplierFingerprint> listSpFs = fingerprintService.GetAllSupplierFingerprints();
            var fingerprintAnalyzer = new SupplierFingerprintAnalyzer();
            foreach (SupplierFingerprint supplierFingerprint in listSpFs)
            {
                // Both the joined string and the list come from the same normalization of the
                // fingerprint's combination texts. The joined form is only used for the
                // "All-Keywords" column.
                var keywordIds = string.Join(", ", supplierFingerprint.Data.Combinations.Select(x => fingerprintAnalyzer.NormalizeForTextCompare(x.RelatedItem.Text)));
                var keywordsInFingerprint = supplierFingerprint.Data.Combinations.Select(x => fingerprintAnalyzer.NormalizeForTextCompare(x.RelatedItem.Text)).ToList();
                foreach (var keyword in keywordsInFingerprint)
                {
                    if (String.IsNullOrWhiteSpace(keyword))
                    {
                        continue;
                    }
                    try
                    {
                        var supplierId = fingerprintService.GetSupplierIdByFingerprintId(supplierFingerprint.FingerprintId);
                        var supplier = supplierService.GetSupplier(supplierId);
                        if (supplier.Deleted)
                        {
                            continue;
                        }
                        List<Client> clientsForSupplier = new List<Client>();
                        var senderName = supplier.FullName;
                        // Sender groups are checked against the clients of all their member
                        // suppliers. A single sender is checked against its one client. A sender
                        // with no client has nothing to compare and is skipped.
                        if (supplier.IsSenderGroup)
                        {
                            var supplierList = supplierService.GetSuppliersBySenderGroup(supplier.Id);
                            clientsForSupplier = clients.Where(x => supplierList.Select(xy => xy.ClientId).Contains(x.Id)).ToList();
                            senderName = String.Join("|", supplierList.Select(x => x.CustomerSupplierNumber).Distinct()) + " " + supplier.Name;
                        }
                        else if (supplier.ClientId > 0)
                        {
                            var client = clientService.Get(supplier.ClientId);
                            clientsForSupplier.Add(client);
                        }
                        else
                        {
                            continue;
                        }

                        var clientNumbers = clientsForSupplier.Select(x => x.ExternalNumber).ToList();
                        var clientNumber = string.Join("|", clientNumbers);
                        foreach (var client in clientsForSupplier)
                        {
                            var addressesForClient = clientService.GetAddressesForClient(client.Id);
                            foreach (Address address in addressesForClient)
                            {
                                var name = fingerprintAnalyzer.NormalizeForTextCompare(address.Name);
                                var iban1 = fingerprintAnalyzer.NormalizeForTextCompare(address.Iban1);
                                var iban2 = fingerprintAnalyzer.NormalizeForTextCompare(address.Iban2);
                                var iban3 = fingerprintAnalyzer.NormalizeForTextCompare(address.Iban3);
                                var iban4 = fingerprintAnalyzer.NormalizeForTextCompare(address.Iban4);
                                var iban5 = fingerprintAnalyzer.NormalizeForTextCompare(address.Iban5);
                                var vatid = fingerprintAnalyzer.NormalizeForTextCompare(address.VatId);
                                var taxNo = fingerprintAnalyzer.NormalizeForTextCompare(address.TaxNo);
                                // Matching is exact string equality after normalization on both
                                // sides. A keyword that is only a substring of an IBAN or name
                                // does not match.
                                bool fits = iban1 == keyword || iban2 == keyword || iban3 == keyword || iban4 == keyword || iban5 == keyword || vatid == keyword || taxNo == keyword;
                                fits = fits || name == keyword;
                                if (fits)
                                {
                                    conflictFound = true;
                                    conflictCount++;
                                    var spFId = supplierFingerprint.FingerprintId;
                                    var allKeyWords = keywordIds;
                                    var supplierType = supplier.IsSenderGroup ? "Sendergroup" : "Sender";
                                    var lastChange = supplierFingerprint.LastChangeOn.ToString("yyyy-MM-dd HH:mm:ss");
                                    mustLogMessages.AppendLine(
                                        $"{supplierType}: '{senderName}' at Client: '{clientNumber}' FP: #{spFId} ({lastChange}) Problem: '{keyword}' All-Keywords: '{allKeyWords}'");
                                    // The last column names the client whose address matched. A
                                    // sender group can therefore produce rows for several clients
                                    // under one keyword.
                                    csvExport.AppendLine($"{conflictCount};{supplierType};{senderName};{clientNumber};{spFId};{lastChange};{keyword};{client.FullName};");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }
            }

            if (conflictFound)
            {
                mustLogMessages.AppendLine($"Found {conflictCount} conflicts");
                var defaultFileName = WorkingObject.Instance.ChosenProfile.DisplayName + "-FingerprintClientConflicts.csv";
                var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var fileName = FileDialogs.SaveFile("CSV Export", initialDirectory, "csv files (*.csv)|*.csv|All files (*.*)|*.*", defaultFileName);
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    File.WriteAllText(fileName, csvExport.ToString(), Encoding.UTF8);
                    Process.Start(fileName);
                }
                var text = mustLogMessages.ToString();
                InfoMessageBox.Show(text);
            }
            else
            {
                MessageBoxAdapter.Show("Alles OK");
            }
        }

        /// <summary>
        /// The save dialog comes first. Only after a file name is chosen does the Yes/No/Cancel
        /// question decide between all fields and used fields. Cancel there returns without
        /// writing, and the file is opened after FieldListExport writes it.
        /// </summary>
        private void exportFieldListButton_Click(object sender, EventArgs e)
        {
            try
            {
                var profile = WorkingObject.Instance.ChosenProfile;
                var label = profile.DisplayName;
                var defaultFileName = label + "-Felder.csv";
                var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var fileName = FileDialogs.SaveFile("CSV Export", initialDirectory, "csv files (*.csv)|*.csv|All files (*.*)|*.*", defaultFileName);
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    var export = new FieldListExport();
                    var onlyUsedResult = MessageBoxAdapter.Show("Nur verwendete Felder exportieren?", "?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    if (onlyUsedResult == DialogResult.Cancel)
                    {
                        return;
                    }
                    var onlyUsed = onlyUsedResult == DialogResult.Yes;
                    export.WriteFile(fileName, onlyUsed);
                    Process.Start(fileName);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Shows the row count of each chosen value list. An empty selection, whether from Cancel
        /// or from checking nothing, is reported as cancelled.
        /// </summary>
        private void analyseValueListRowsButton_Click(object sender, EventArgs e)
        {
            var list = SelectValueLists();
            if (list.Any())
            {
                var sb = new StringBuilder();
                foreach (var valueList in list)
                {
                    sb.AppendLine($"{valueList.Displayname}: {valueList.RowCount} Rows");
                }

                var title = TranslationService.Translate(TranslationKeys.Entwicklerinformationen);
                var text = sb.ToString();
                InfoMessageBox.Show(text,title);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Abgebrochen));
            }
        }

        /// <summary>
        /// Deletes the rows of each chosen value list one list at a time and lists the lists in the
        /// message. An empty selection deletes nothing.
        /// </summary>
        private void valueListRowResetButton_Click(object sender, EventArgs e)
        {
            var list = SelectValueLists();
            if (list.Any())
            {
                var sb = new StringBuilder();
                var service = Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in list)
                {
                    service.DeleteRowsForValueList(valueList);
                    sb.AppendLine($"{valueList.Displayname}: Deleted {valueList.RowCount} Rows");
                }

                var title = TranslationService.Translate(TranslationKeys.Entwicklerinformationen);
                var text = sb.ToString();
                InfoMessageBox.Show(text, title);
            }
            else
            {
                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Abgebrochen));
            }
        }

        /// <summary>
        /// Offers all value lists sorted by display name in ChooseItemForm. It returns the checked
        /// lists on OK and an empty list otherwise, never null, so callers cannot tell Cancel from
        /// an empty selection.
        /// </summary>
        private static IList<IValueList> SelectValueLists()
        {
            var result = Kernel.Instance.Get<IValueListService>().GetValueLists().OrderBy(x => x.Displayname).ToList();
            ChooseItemForm form = new ChooseItemForm();
            form.Items = result.Cast<object>().ToList();
            var formResult = form.ShowDialog();
            IList<IValueList> selectedValueLists;
            if (formResult == DialogResult.OK)
            {
                selectedValueLists = form.GetCheckedItems().Cast<IValueList>().ToList();
            }
            else
            {
                selectedValueLists = new List<IValueList>();
            }

            return selectedValueLists;
        }

        /// <summary>
        /// Shows the service's disk performance text, or a fixed German notice when the result is
        /// null, empty or blank.
        /// </summary>
        private void performanceDiskTestButton_Click(object sender, EventArgs e)
        {
            var service = Kernel.Instance.Get<IDeveloperUtilsService>();
            string str = service.CheckDiskPerformance();
            if (string.IsNullOrWhiteSpace(str))
            {
                str = "Kein Ergebnis ermittelt";
            }
            MessageBoxAdapter.Show(str);
        }

        /// <summary>
        /// Runs four timed connection checks in a row. Each timing covers fetching the document
        /// manager and CheckConnection(15), and each line shows the host, milliseconds to two
        /// decimals and the success flag, e.g. "Connection to host in 12.34ms True".
        /// </summary>
        private void testWorkflowPerformanceButton_Click(object sender, EventArgs e)
        {
            var resultBuilder = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                bool connectSuccessful = documentManager.CheckConnection(15);
                stopwatch.Stop();
                resultBuilder.AppendLine($"Connection to {WorkflowSession.Instance.WorkFlowHost} in {stopwatch.Elapsed.TotalMilliseconds:0.00}ms {connectSuccessful}");
            }
            var result = resultBuilder.ToString();
            MessageBoxAdapter.Show(result);
        }

        /// <summary>
        /// Shows the splash screen while IDataBaseMaintenanceService rebuilds indexes and
        /// statistics, then reports the run time in readable form. The finally block closes the
        /// splash even after an error.
        /// </summary>
        private void refeshIndicesButton_Click(object sender, EventArgs e)
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                LoadingSplashScreen.ShowSplashScreen();
                LoadingSplashScreen.SetStatus("RefreshIndexAndStatistics", 50);
                var dataBaseMaintenanceService = Kernel.Instance.Get<IDataBaseMaintenanceService>();
                dataBaseMaintenanceService.RefreshIndexAndStatistics();
                sw.Stop();
                MessageBoxAdapter.Show("Run RefreshIndexAndStatistics in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// Moves documents with no storage folder to the recycle bin. All archive ids are loaded,
        /// the workflow connection is checked, and each document's folder
        /// &lt;storage&gt;\&lt;StorageLocation&gt;\&lt;id&gt; is tested. Missing ids are collected
        /// first and then deleted one by one. If the storage root does not exist, nothing is
        /// deleted, but the completion message still appears.
        /// </summary>
        private void deleteMissingDocumentsButton_Click(object sender, EventArgs e)
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                LoadingSplashScreen.ShowSplashScreen();
                LoadingSplashScreen.SetStatus(deleteMissingDocumentsButton.Text, 50);
                var documentService = Kernel.Instance.Get<IDocumentService>();
                var list = documentService.GetAllArchiveIds();
                var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                bool connected = documentManager.CheckConnection();
                if (!connected)
                {
                    // Throwing here sends the failed connection to HandleException, and the
                    // finally block still closes the splash screen.
                    throw new OperationCanceledException("Connection to Supervisor failed!");
                }
                var healthMonitorService = Kernel.Instance.Get<IHealthMonitorService>();
                string storagePath = healthMonitorService.GetStoragePath("Workflow1");
                
                if (Directory.Exists(storagePath))
                {
                    // The capacity of half the id count is only a starting size. The list grows if
                    // more folders are missing.
                    List<string> missingArchiveIds = new List<string>(list.Count/2);
                    for (int i = 0; i < list.Count; i++)
                    {
                        string id = list[i];
                        var document = documentService.GetById(id);
                        // Path.Combine discards the earlier parts when a later part is rooted. A
                        // rooted StorageLocation therefore replaces storagePath. Otherwise
                        // "D:\Store", "A1" and "123" give "D:\Store\A1\123".
                        var path = Path.Combine(storagePath, document.StorageLocation, id);
                        if (!Directory.Exists(path))
                        {
                            missingArchiveIds.Add(id);
                        }
                    }
                    // Deletion starts only after the scan is finished, and each id goes to
                    // DocumentActionDelete in its own one-item list.
                    foreach (var archiveId in missingArchiveIds)
                    {
                        WorkflowSession.Instance.WorkflowMonitor.DocumentActionDelete(new List<string>(){archiveId});
                    }
                }

                sw.Stop();
                MessageBoxAdapter.Show(deleteMissingDocumentsButton.Text +" in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// Takes a plain-text SQL password from an input box prefilled with a default, encrypts it
        /// with SqlEncryption.EncryptPasswordForSql, and shows the result in a second input box so
        /// it can be copied.
        /// </summary>
        private void cryptPasswordButton_Click(object sender, EventArgs e)
        {
            try
            {
                var password = "<sql-password>";
                password = InputBox.Show(password, "SQL-Passwort im Klartext", true, true);
                var sqlEncryption = new SqlEncryption();
                var output = sqlEncryption.EncryptPasswordForSql(password);
                InputBox.Show(output, "Verschlüsseltes SQL-Passwort", true, true);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Chooses a customer-specific migration by a substring of the default profile's display
        /// name. Only one name is checked here. Without a match, a message names the profile and
        /// nothing runs. With a match, the migration runs under the splash screen and its duration
        /// is shown.
        /// </summary>
        private void customMigrationButton_Click(object sender, EventArgs e)
        {
            try
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetDefaultProfile();
                Action meth = null;
                
                // Contains is an ordinal, case-sensitive match, so the name must appear with
                // exactly this casing.
                if (profile.DisplayName.Contains("Velvilin"))
                {
                    meth = MigrateVelvilin;
                }

                if (meth != null)
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    LoadingSplashScreen.ShowSplashScreen();
                    LoadingSplashScreen.SetStatus(customMigrationButton.Text, 50);
                    meth();
                    sw.Stop();
                    MessageBoxAdapter.Show(customMigrationButton.Text +" in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
                }
                else
                {
                    MessageBoxAdapter.Show("Nichts für " + profile.DisplayName + " definiert");
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                LoadingSplashScreen.CloseForm(false);
            }
        }

        /// <summary>
        /// For lookup rules whose first condition on the OE3 or client-number field has check value
        /// 1, 2 or 5, ignoring leading zeros, this splits cost-centre outputs longer than four
        /// characters. The first two characters go to the OE4 location field, and the rest,
        /// right-padded with '0' to six characters, stays as cost centre. Only changed rules are
        /// saved, and the results are shown at the end.
        /// </summary>
        private void MigrateVelvilin()
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var kostenstellenFeld = fieldService.GetFieldByInternalName("CostCentre");
            var oe3Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            var mandantField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            var standortFeld = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4");

            var ruleService = Kernel.Instance.Get<ILookupRuleService>();
            var rules = ruleService.GetAllRules();
            var errors = new List<string>();
            var successMessages = new List<string>();
            foreach (var rule in rules)
            {
                // Only the first condition on either field is checked. A later condition with an
                // accepted value is never considered.
                var condition = rule.RuleConditions.FirstOrDefault(x =>x.FieldId == oe3Field.Id || x.FieldId == mandantField.Id);
                if (condition != null)
                {
                    // Leading zeros are ignored, so "0002" is read as "2" and accepted, while "10"
                    // and "02a" are rejected.
                    var mand = condition.CheckValue.TrimStart('0');
                    if (mand != "1" && mand != "2" && mand != "5")
                    {
                        DebugCTTools.WriteLine4Debug(mand + " -  Nur Mandant 1+2+5 werden auf Standorte umgestellt!", true);
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                bool changed = false;
                foreach (var group in rule.OutputMappingGroups)
                {
                    var costCentreMapping =
                        group.OutputMappings.FirstOrDefault(x => x.FieldId == kostenstellenFeld.Id);
                    if (costCentreMapping != null)
                    {
                        // Cost-centre values of four characters or fewer, and blank ones, stay
                        // unchanged, and no location mapping is created for them.
                        if (!String.IsNullOrWhiteSpace(costCentreMapping.OutputValue) && costCentreMapping.OutputValue.Length > 4)
                        {
                            var standortMapping = group.OutputMappings.FirstOrDefault(x => x.FieldId == standortFeld.Id);
                            if (standortMapping == null)
                            {
                                standortMapping = new OutputMapping();
                                standortMapping.FieldId = standortFeld.Id;
                                group.OutputMappings.Add(standortMapping);
                            }

                            // Activation happens before the check below, so an existing location
                            // mapping that already has a value is activated without being saved
                            // unless another group changes the rule.
                            standortMapping.IsActive = true;

                            // A location that already has a value is never overwritten. The
                            // continue moves on to the next mapping group of the same rule.
                            if (!String.IsNullOrWhiteSpace(standortMapping.OutputValue))
                            {
                                continue;
                            }

                            var kstellenVal = costCentreMapping.OutputValue;
                            // Five or six characters are split. "123456" becomes location "12" and
                            // cost centre "3456" padded to "345600". "12345" becomes "12" and
                            // "345000". Seven or more characters are recorded as an error and left
                            // unchanged.
                            if (kstellenVal.Length <= 6)
                            {
                                var newStandortValue = kstellenVal.Substring(0, 2);
                                var kostenstelle = kstellenVal.Substring(2);
                                standortMapping.OutputValue = newStandortValue;
                                costCentreMapping.OutputValue = kostenstelle.PadRight(6,'0');
                                changed = true;
                                var msg = $"Regel {rule.Id} aktualisiert: Von {kstellenVal} nach OE4: {standortMapping.OutputValue} und Kostenstelle: {costCentreMapping.OutputValue}";
                                DebugCTTools.WriteLine4Debug(msg, true);
                                successMessages.Add(msg);
                            }
                            else
                            {
                                var error = $"Bitte Regel {rule.Id} prüfen. Kostenstellenlänge {kstellenVal.Length} passt nicht";
                                DebugCTTools.WriteLine4Debug(error, true);
                                errors.Add(error);
                            }

                        }
                    }
                }

                // Search and display names are recomputed for the default profile before
                // UpdateRule writes the rule, so they are saved together with the new mappings.
                if (changed)
                {
                    ruleService.UpdateRuleSearchAndDisplayNames(rule, profile.Id);
                    ruleService.UpdateRule(rule);
                }
            }

            // Errors and successes are collected over all rules and shown in two separate message
            // boxes at the end, errors first.
            if (errors.Any())
            {
                var text = string.Join(Environment.NewLine, errors);
                _log.Error(text);
                MessageBoxAdapter.Show(text, "Fehler");
            }
            if (successMessages.Any())
            {
                var text = string.Join(Environment.NewLine, successMessages);
                _log.Error(text);
                MessageBoxAdapter.Show(text, "Erfolgreich");
            }
        }

        /// <summary>
        /// Writes two CSV files. The first lists the possible conditions for automatic-export rules
        /// of the chosen profile, with their field display names and translated category. The
        /// second lists every type implementing ICustomSettingCondition found in three assemblies,
        /// with translated descriptions.
        /// </summary>
        private void exportPossibleDarkProcessingConditionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                var conditionService = Kernel.Instance.Get<ICIService>();
                var profile = WorkingObject.Instance.ChosenProfile;
                // The flag is set on the in-memory profile before the conditions are requested, so
                // the service also returns unclear conditions. No save call follows here.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.ShowUnclearCustomSettingConditions, true);
                var conditions = conditionService.GetPossibleConditionsForCustomSettings(null, null, profile);
                Dictionary<int, string> fieldNameDict;
                // The field-name cache is filled from the profile's dictionary when one exists.
                // Otherwise it is reset, so names from another profile are not used.
                if (CiTypeManager.FieldNameDictByProfileId.TryGetValue(profile.Id, out fieldNameDict))
                {
                    FieldNameConditionCache.Init(fieldNameDict);
                }
                else
                {
                    FieldNameConditionCache.Reset();
                }
                var data = conditions.Select(customSettingsConditionMapper => new ConditionContainer(customSettingsConditionMapper)).ToList();
                var resolver = Kernel.Instance.Get<IDisplayNameForFieldIdLoader>();
                var comboBoxEntries = new List<CustomSettingComboBoxEntry>();
                foreach (var cond in data)
                {

                    try
                    {
                        string name = null;
                        // A numeric Settings value is treated as a field id and resolved to its
                        // display name, e.g. "42" becomes GetDisplayName(42). Non-numeric or empty
                        // values, or a null name, fall back to the condition's own text.
                        if (!String.IsNullOrEmpty(cond.CustomSettingAction.Settings))
                        {
                            var fieldId = 0;
                            if (int.TryParse(cond.CustomSettingAction.Settings, out fieldId))
                            {
                                name = resolver.GetDisplayName(fieldId);
                            }
                        }

                        name = name ?? cond.Text;
                        // The category name doubles as the fallback text, so an untranslated
                        // category keeps its original name.
                        var groupText = TranslationService.Translate(cond.RuleFieldCategory.Name, cond.RuleFieldCategory.Name);
                        var entry = new CustomSettingComboBoxEntry(groupText, cond, name);
                        comboBoxEntries.Add(entry);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                var profileDisplayName = profile.DisplayName;
                // Each CSV has its own save dialog. Cancelling the first still leads to the
                // second, because WriteAsCSV handles its own outcome.
                this.WriteAsCSV(comboBoxEntries, profileDisplayName + "-CustomSettingComboBoxEntryies.csv");

                var assemblies = new List<Assembly>();
                assemblies.Add(typeof(LineItemTaxCompletionControl).Assembly);
                assemblies.Add(typeof(LineItemCompletionControl).Assembly);
                assemblies.Add(typeof(FieldCondition).Assembly);
                var asService = Kernel.Instance.Get<IAssemblyService>();
                var programmabilityTypes =
                    asService.GetProgrammabilityTypes(
                        typeof(ICustomSettingCondition), assemblies);
                foreach (var programmabilityType in programmabilityTypes)
                {
                    // Descriptions are replaced only when the translation differs. This changes
                    // the objects the assembly service returned, before they are written.
                    var translatedDescription = TranslationService.Translate(programmabilityType.Description);
                    if (programmabilityType.Description != translatedDescription)
                    {
                        programmabilityType.Description = translatedDescription;
                    }
                }

                this.WriteAsCSV(programmabilityTypes, profileDisplayName + "-ICustomSettingCondition.csv");
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Converts any list to a DataTable through ObjectToDataTableWriter, asks for a file name
        /// on the desktop, exports it and opens the file. An empty list, empty table, cancelled
        /// dialog or missing output file each stop with a message. Exceptions go to
        /// HandleException, so callers carry on.
        /// </summary>
        private void WriteAsCSV<T>(List<T> list, string defaultFileName)
        {
            try
            {
                if (list.Count == 0)
                {
                    MessageBoxAdapter.Show("Keine Daten in Quelle vorhanden", "!");
                    return;
                }
                var dataTable = new ObjectToDataTableWriter().WriteToDataTable(list);
                if (dataTable.Rows.Count == 0)
                {
                    MessageBoxAdapter.Show("Keine Daten in der Tabelle vorhanden", "!");
                    return;
                }
                var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var fileName = FileDialogs.SaveFile("CSV Export", initialDirectory, "csv files (*.csv)|*.csv|All files (*.*)|*.*", defaultFileName);
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    MessageBoxAdapter.Show("Speichern abgebrochen", "!");
                    return;
                }
                DataTableToCSVHelper.ExportToCSV(dataTable, fileName);
                // Existence is checked after the export, so a helper that wrote nothing ends in a
                // message instead of in Process.Start failing on a missing file.
                if (File.Exists(fileName))
                {
                    Process.Start(fileName);
                }
                else
                {
                    MessageBoxAdapter.Show($"Datei {fileName} wurde nicht erstellt", "!");
                    return;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Times one call of RefreshAllStatisticResults with argument 0, resolved through
        /// ServiceFactory rather than Kernel.Instance, and shows the elapsed milliseconds.
        /// </summary>
        private void refreshAllStatisticResultsTestButton_Click(object sender, EventArgs e)
        {
            try
            {
                var sw = Stopwatch.StartNew();
                var service = ServiceFactory.Get<IStatisticService>();
                service.RefreshAllStatisticResults(0);
                sw.Stop();
                MessageBoxAdapter.Show($"RefreshAllStatisticResults in {sw.ElapsedMilliseconds}ms", "Erfolgreich");
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

    }
}
