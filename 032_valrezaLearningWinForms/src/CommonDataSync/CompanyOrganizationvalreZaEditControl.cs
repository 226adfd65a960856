/*
 * A base WinForms user control that gives derived controls two helpers to export and import the
 * value list of a named field as CSV. Each helper resolves its services from the static Ninject
 * kernel when called, looks up the field, takes its first value list and then shows a file dialog.
 * Export passes that value list and column-name replacements to the lookup CSV exporter. Import
 * builds a CSV import model that points at the chosen file and hands it to the external data
 * import service. Failures inside each helper's try block are shown in a translated message box,
 * not rethrown.
 */
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace valreza.Learning.WinForms.CommonDataSync
{
    /// <summary>
    /// Base User Control to display CompanyOrganizationvalreZa values.
    /// </summary>
    public class CompanyOrganizationvalreZaEditControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Only the export path passes this separator on; the import model is built without it.
        /// </summary>
        private const char SeperatorForImportExport = ';';

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="CompanyOrganizationvalreZaEditControl"/>.
        /// </summary>
        public CompanyOrganizationvalreZaEditControl()
        {
            // Only creates the components container and sets font-based scaling; no child controls
            // are added here.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, managed objects such as the container must not be touched,
            // so only the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #region Helpers

        /// <summary>
        /// Exports the company organizatinal data.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fileName">Name of the file.</param>
        protected void ExportCompanyOrganizationalData(string fieldName, string fileName)
        {
            // Both services are resolved before the try block, so a resolution failure reaches the
            // caller instead of the error message box.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            try
            {
                Field filterField = fieldService.GetField(fieldName);

                // Only the first value list of the field is exported; a field with none returns
                // silently, without opening a dialog.
                var valueList = filterField.ValueLists.FirstOrDefault();

                if (valueList == null)
                    return;
                // The first filter entry matches only the exact file name. For example, fileName
                // "Departments" gives the pattern "Departments.csv", so other CSV files stay
                // hidden unless "All Files" is chosen.
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    // Set filter options and filter index.
                    saveFileDialog.Filter = @"CSV File (*.csv)|" + fileName + ".csv|" + "All Files (*.*)|*.*";
                    saveFileDialog.DefaultExt = "csv";
                    // The suggested name has no extension, so DefaultExt supplies ".csv" when the
                    // user does not type one.
                    saveFileDialog.FileName = fileName;

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var exportService = IoC_Kernel.Kernel.Instance.Get<ILookupCsvImportExport>();
                        // Replacements are looked up by the field's internal name, not by the
                        // fieldName argument.
                        var columnNameReplacements = CsvExportColumnNameReplacements
                            .GetCompanyOrganizationvalreZaReplacementsByInternalFieldName(filterField.InternalName);

                        exportService.Export(saveFileDialog.FileName, SeperatorForImportExport, valueList,
                            columnNameReplacements);

                        // The success message has a null caption, unlike the error box below,
                        // which has a translated caption.
                        MessageBoxAdapter.Show(translationService.Translate(Translation.TranslationKeys.Export_erfolgreich, "Export erfolgreich!"), null,
                            MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
            }
            catch (Exception ex)
            {
                // Show a useful error message.
                MessageBoxAdapter.Show(this, ex.Message,
                    translationService.Translate(Translation.TranslationKeys.Fehler), MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Imports the company organizatinal data.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="importTable">The import table.</param>
        protected void ImportCompanyOrganizationalData(string fieldName, string importTable)
        {
            // As in export, these resolutions sit outside the try block, so their failures are not
            // caught here.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            var importService = IoC_Kernel.Kernel.Instance.Get<IExternalDataImportService>();

            try
            {
                Field filterField = fieldService.GetField(fieldName);

                var valueList = filterField.ValueLists.FirstOrDefault();

                // The value list is only checked here and is never passed to the import. Unlike
                // export, a missing list produces a hint instead of a silent return.
                if (valueList == null)
                {
                    var translation = translationService.Translate(
                        TranslationKeys.Keine_Liste_zum_Import, "Keine Liste, in die Importiert werden kann, ausgewählt!");
                    var caption = translationService.Translate(TranslationKeys.Hinweis, "Hinweis");
                    MessageBoxAdapter.Show(translation, caption, MessageBoxButtons.OK, MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    // Set filter options and filter index.
                    openFileDialog.Filter = @"CSV File (*.csv)|" + importTable + ".csv|" + "All Files (*.*)|*.*";
                    openFileDialog.DefaultExt = "csv";
                    // Here the suggested name already includes ".csv", unlike the export dialog.
                    openFileDialog.FileName = importTable + ".csv";

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The model takes a folder plus a source name for each table, so the
                        // chosen path is split into its directory and file name.
                        FileInfo fi = new FileInfo(openFileDialog.FileName);

                        var importModel = new CsvDatasourceImportModel
                        {
                            ImportPath = fi.DirectoryName
                        };

                        // A single row maps the caller's importTable to the chosen file, so the
                        // target table comes from the argument and not from the field.
                        importModel.Add(new BasicDatasourceRowImportModel
                        {
                            ImportTable = importTable,
                            SourceName = fi.Name
                        });

                        importService.ImportExternalData(importModel, null, false);

                        // The success message is shown only after ImportExternalData returns
                        // without throwing.
                        var caption = translationService.Translate(TranslationKeys.Hinweis, "Hinweis");
                        var translation =  translationService.Translate(
                            TranslationKeys.Import_erfolgreich, "Import erfolgreich!");
                        MessageBoxAdapter.Show(translation, caption, MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
            }
            catch (Exception ex)
            {
                // Same error reporting as export: the exception message is shown under a
                // translated caption, and the method returns normally.
                MessageBoxAdapter.Show(this, ex.Message,
                    translationService.Translate(Translation.TranslationKeys.Fehler), MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        #endregion

        #endregion
    }
}
