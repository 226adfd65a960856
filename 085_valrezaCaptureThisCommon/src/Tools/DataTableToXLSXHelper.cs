/*
 * Writes a DataTable to an .xlsx file with ClosedXML. ExportToXLSX first gets a workbook, either
 * from the template file or a new blank one. It then gets a worksheet named "Daten": one already
 * in the template is cleared, and otherwise a new one is added. WriteTableToWorksheet puts the
 * column names in row 1 and the data from row 2 onward, and the workbook is then saved to
 * fileFullname.
 */
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace valreza.CaptureThis.Common.Tools
{
    public class DataTableToXLSXHelper
    {
        public static void ExportToXLSX(DataTable dataTable, string fileFullname, string templateFile = null, bool writeEmtpyFile = false, bool showHiddenColumns = false)
        {
            // With zero rows and writeEmtpyFile false, the method returns without creating or
            // overwriting the target file.
            if (dataTable.Rows.Count > 0 || writeEmtpyFile)
            {
                var workbook = LoadOrCreateWorkbook(templateFile);
                var worksheet = LoadOrCreateWorksheet(workbook);

                WriteTableToWorksheet(dataTable, worksheet, showHiddenColumns);

                // Package validation and formula evaluation are turned off for this save, while a
                // calculation chain is still generated.
                var saveOptions = new SaveOptions() { ValidatePackage = false, EvaluateFormulasBeforeSaving = false, GenerateCalculationChain = true };
                workbook.SaveAs(fileFullname, saveOptions);
            }
        }

        private static XLWorkbook LoadOrCreateWorkbook(string templateFile)
        {
            XLWorkbook workbook;

            // A blank or missing template path falls back silently to an empty workbook; any other
            // sheets in a template are saved unchanged.
            if (!string.IsNullOrWhiteSpace(templateFile) && File.Exists(templateFile))
            {
                workbook = new XLWorkbook(templateFile);
            }
            else
            {
                workbook = new XLWorkbook();
            }

            return workbook;
        }

        /// <summary>
        /// Columns mapped as hidden (MappingType.Hidden) are written only with showHiddenColumns.
        /// </summary>
        private static void WriteTableToWorksheet(DataTable dataTable, IXLWorksheet workSheet, bool showHiddenColumns)
        {
            // The same filtered list drives the header loop and the data loop, so headers and
            // values stay aligned: with columns A, B (hidden) and C, Excel column 1 gets A and
            // column 2 gets C, unless showHiddenColumns is set.
            var columns = dataTable.Columns.Cast<DataColumn>().Where(c => showHiddenColumns || c.ColumnMapping != MappingType.Hidden).ToList();
            for (int i = 0; i < columns.Count; i++)
            {
                var excelCell = workSheet.Cell(1, i + 1);
                var dtCell = columns[i];

                excelCell.Value = dtCell.ColumnName;
            }

            for (int row = 0; row < dataTable.Rows.Count; row++)
            {
                var dtRow = dataTable.Rows[row];
                for (int column = 0; column < columns.Count; column++)
                {
                    // Sheet indices are 1-based and row 1 holds headers, so table row 0 lands on
                    // sheet row 2.
                    var excelCell = workSheet.Cell(row + 2, column + 1);
                    var dtCell = columns[column];
                    var value = dtRow[dtCell];
                    excelCell.Value = XLCellValue.FromObject(value);
                }
            }
        }

        private static IXLWorksheet LoadOrCreateWorksheet(XLWorkbook workbook)
        {
            IXLWorksheet worksheet = null;
            const string worksheetName = "Daten";
            if (workbook.Worksheets.Contains(worksheetName))
            {
                var loaded = workbook.Worksheets.TryGetWorksheet(worksheetName, out worksheet);
                if (loaded)
                {
                    // Clearing drops the template sheet's old contents, so stale rows beyond the
                    // new data do not survive.
                    worksheet.Clear();
                }
            }

            // Still null when the workbook had no sheet of that name or the lookup failed.
            if (worksheet == null)
            {
                worksheet = workbook.Worksheets.Add(worksheetName);
            }
            return worksheet;
        }
    }
}
