using System.Data;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices.CSVImportExport
{
    /// <summary>
    /// Provides methods for import/export (CSV) data.
    /// </summary>
    public interface ICSVImportExportService: IService
    {
        /// <summary>
        /// Imports csv file into a DataTable.
        /// </summary>
        /// <param name="settings">The import settings.</param>
        /// <param name="filePath">The file path to be imported.</param>
        /// <returns>A DataTable.</returns>
        DataTable ImportDataFromFile(CSVImportExportSettings settings, string filePath);

        /// <summary>
        /// Imports csv data into a DataTable.
        /// </summary>
        /// <param name="settings">The import settings.</param>
        /// <param name="content">The to be imported content.</param>
        /// <returns>A DataTable.</returns>
        DataTable ImportDataFromContent(CSVImportExportSettings settings, string content);

        /// <summary>
        /// Imports into a DataTable using only the settings, with no separate file path or content
        /// argument.
        /// </summary>
        DataTable ImportDataBySettings(CSVImportExportSettings settings);

        /// <summary>
        /// Exports data from a DataTable to a csv file.
        /// </summary>
        /// <param name="settings">The export settings.</param>
        /// <param name="table">The DataTable to export from.</param>
        /// <param name="filePath">The target file path to export to.</param>
        void ExportDataToFile(CSVImportExportSettings settings, DataTable table, string filePath);

        /// <summary>
        /// Exports data from a DataTable to a csv string content.
        /// </summary>
        /// <param name="settings">The export settings.</param>
        /// <param name="table">The DataTable to export from.</param>
        /// <returns>A export result content as string.</returns>
        string ExportDataToContent(CSVImportExportSettings settings, DataTable table);
    }
}
