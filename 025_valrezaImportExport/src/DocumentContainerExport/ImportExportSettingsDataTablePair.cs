/*
 * Pairs CSV import/export settings with a DataTable. Both are required and read-only: the
 * constructor throws ArgumentNullException if either is null, so the getters never return null and
 * neither can be replaced after construction.
 */
using System;
using System.Data;
using valreza.AF.Common.CSVImportExport;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class ImportExportSettingsDataTablePair
    {
        private readonly CSVImportExportSettings _csvImportExportSettings;
        private readonly DataTable _dataTable;

        public ImportExportSettingsDataTablePair(CSVImportExportSettings csvImportExportSettings, DataTable dataTable)
        {
            if (csvImportExportSettings == null) throw new ArgumentNullException("csvImportExportSettings");
            if (dataTable == null) throw new ArgumentNullException("dataTable");
            _csvImportExportSettings = csvImportExportSettings;
            _dataTable = dataTable;
        }

        public CSVImportExportSettings CSVImportExportSettings
        {
            get { return _csvImportExportSettings; }
        }

        public DataTable DataTable
        {
            get { return _dataTable; }
        }
    }
}
