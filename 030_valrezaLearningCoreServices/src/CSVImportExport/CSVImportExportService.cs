using System;
using System.Data;
using System.IO;

using valreza.AF.Common.CSVImportExport;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.ServiceBase;

namespace valreza.Learning.Core.Services.CSVImportExport
{
    /// <summary>
    /// Dienst zum Import und Export von CSV Dateien
    /// </summary>
    public class CSVImportExportService : ServiceBase.ServiceBase, ICSVImportExportService
    {

        #region Importvorgänge

        /// <summary>
        /// Liest die Daten aus der in den Einstellungen angegebenen Datei ein, sofern eine bestimmte Datei verwendet werden soll
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public DataTable ImportDataBySettings(CSVImportExportSettings settings)
        {
            // The import only runs when a specific file is configured. Otherwise it returns null
            // instead of an empty table.
            if (settings.FileSettings.UseSpecificFile)
            {
                return ImportDataFromFile(settings, settings.FileSettings.Filename);
            }

            // Keine Vorgaben wurden gemacht, daher wird nichts importiert und daher wird null zurückgegeben
            return null;
        }

        /// <summary>
        /// Liest die Daten eine CSV-Datei ein
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public DataTable ImportDataFromFile(CSVImportExportSettings settings, string filePath)
        {
            // The arguments are checked in this order, so a missing file is reported before null
            // settings are.
            if (String.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Die zu importierende Datei wurde nicht gefunden", filePath);
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            CSVReader reader = new CSVReader();
            reader.InitializeFromFile(filePath, settings);
            return reader.ReadIntoDataTable();
        }
        public DataTable ImportDataFromContent(CSVImportExportSettings settings, string content)
        {
            if (String.IsNullOrEmpty(content))
            {
                throw new ArgumentNullException("content");
            }

          

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

           CSVReader reader = new CSVReader();
            // The content is split on Environment.NewLine, so with the usual Windows setting, text
            // that uses bare line feeds stays as a single line. Blank lines are dropped before
            // they reach the reader.
            string[] contents = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            reader.InitializeWithContent(contents, settings);
            return reader.ReadIntoDataTable();
        }

        #endregion Importvorgänge

        #region Exportvorgänge

        /// <summary>
        /// Schreibt die Daten in eine CSV Datei
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="table"></param>
        /// <param name="filePath"></param>
        public void ExportDataToFile(CSVImportExportSettings settings, DataTable table, string filePath)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

           

            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            CSVWriter writer = new CSVWriter();
            writer.Initialize(settings);
            // The append flag comes from the export file settings, so the same settings object
            // decides whether an existing file is extended.
            var appendContent = settings.FileSettingsForExport.AppendContent;
           writer.WriteTableToFile(table, filePath, appendContent);

        }
        /// <summary>
        /// Schreibt die Daten in einen String
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public string ExportDataToContent(CSVImportExportSettings settings, DataTable table)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }



            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

           CSVWriter writer = new CSVWriter();
            writer.Initialize(settings);
            throw new NotImplementedException("ToDo data = writer.WriteTableToString(table);");
        }

        #endregion Exportvorgänge




    }
}
