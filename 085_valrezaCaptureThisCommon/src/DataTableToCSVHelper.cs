/*
 * Writes a DataTable to a CSV file through CSVWriter, either to a given path or to one the user
 * picks. ExportAsCSVWithFileDialog resolves the translation service from the Ninject kernel and
 * opens a save dialog on the desktop. It then calls ExportToCSV and reports success, cancellation
 * or an empty table in translated message boxes.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation.Service;
using valreza.Translation;
using Ninject;

namespace valreza.CaptureThis.Common
{
    public class DataTableToCSVHelper
    {
        public static void ExportAsCSVWithFileDialog(DataTable dataTable, string defaultFileName, CSVImportExportSettings csvSettings = null)
        {
            // The translation service is resolved on every call, so the Ninject kernel must
            // already have a binding for it.
            var transService = Kernel.Instance.Get<ITranslationService>();

            // An empty table never opens the dialog; the user only gets a translated error box.
            if(dataTable.Rows.Count > 0)
            {
                string note = transService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);

                string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // An empty or whitespace path from the dialog is treated as a cancelled export.
                string filePath = FileDialogs.SaveFile("CSV Export", path, "csv files (*.csv)|*.csv|All files (*.*)|*.*", defaultFileName);
                if(!string.IsNullOrWhiteSpace(filePath))
                {
                    ExportToCSV(dataTable, filePath, csvSettings: csvSettings);

                    // The translated success text is used as a format string with filePath as its
                    // argument.
                    string msgBoxDisplay = string.Format(transService.Translate(TranslationKeys.Erfogreich_exportiert, TranslationKeys.Erfogreich_exportiert), filePath);
                    MessageBoxAdapter.Show(msgBoxDisplay, note, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    // The exported file is opened with its associated program only under a
                    // debugger or on a developer PC.
                    if(Debugger.IsAttached || DebugTools.IsDeveloperPC()) Process.Start(filePath);
                }
                else
                {
                    string msgBoxDisplay = transService.Translate(TranslationKeys.Export_abgebrochen, TranslationKeys.Export_abgebrochen);
                    MessageBoxAdapter.Show(msgBoxDisplay, note, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            else
            {
                string msgBoxDisplay = transService.Translate(TranslationKeys.Keine_Daten_vorhanden, TranslationKeys.Keine_Daten_vorhanden);
                string caption = transService.Translate(TranslationKeys.Fehler, TranslationKeys.Fehler);
                MessageBoxAdapter.Show(msgBoxDisplay, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static void ExportToCSV(DataTable dataTable, string fileName, bool writeEmptyFile = false, CSVImportExportSettings csvSettings = null)
        {
            // With zero rows and writeEmptyFile false, nothing is written and no file is created.
            if(dataTable.Rows.Count > 0 | writeEmptyFile)
            {
                if(csvSettings == null)
                {
                    // Without explicit settings, the defaults are derived from the table itself.
                    csvSettings = CSVImportExportSettingsFactory.GetDefaultSettingsByDataTable(dataTable);
                }

                CSVWriter csvWriter = new CSVWriter();
                csvWriter.Initialize(csvSettings);
                csvWriter.WriteTableToFile(dataTable, fileName, false);
            }
        }
    }
}
