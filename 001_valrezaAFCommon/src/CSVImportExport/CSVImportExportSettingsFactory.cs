/*
 * Builds default CSV import/export settings from a DataTable: no appending, a header row, a
 * semicolon separator, and one field per column that maps the column name to itself with the
 * column's type. DateTime columns take the shared DateFormat, or "yyyy.MM.dd" when it is unset.
 */
using System;
using System.Data;

namespace valreza.AF.Common.CSVImportExport
{
    public class CSVImportExportSettingsFactory
    {
        /// <summary>
        /// Static and shared by every call, so it must be set before building settings for it to
        /// affect DateTime fields.
        /// </summary>
        public static string DateFormat { get; set; }

        public static CSVImportExportSettings GetDefaultSettingsByDataTable(DataTable dt)
        {
            CSVImportExportSettings importExportSettings = new CSVImportExportSettings();
            importExportSettings.FileSettings.AppendContent = false;
            importExportSettings.StructureSettings.HasFieldHeader = true;
            importExportSettings.StructureSettings.FieldSeparator = ';';

            foreach (DataColumn column in dt.Columns)
            {
                CSVImportExportField field = new CSVImportExportField();
                field.SourceFieldname = column.ColumnName;
                field.DestinationFieldname = column.ColumnName;
                field.FieldType = column.DataType;
                // Only DateTime columns get a Format; other types keep the field's default.
                if (field.FieldType == typeof(DateTime))
                {
                    string format = DateFormat;
                    if (string.IsNullOrWhiteSpace(format))
                    {
                        format = "yyyy.MM.dd";
                    }
                    field.Format = format;
                }
                importExportSettings.FieldSettings.AddField(field);
            }

            return importExportSettings;
        }
    }
}
