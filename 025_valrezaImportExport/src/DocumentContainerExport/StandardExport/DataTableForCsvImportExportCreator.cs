/*
 * A table creator for CSV import and export that differs from its base only by returning false for
 * CreateValuesByType. Its two constructors pass straight through, and the second hands the given
 * ExportFieldHelperService to the base.
 */
using valreza.AF.Common.Logging;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class DataTableForCsvImportExportCreator : DataTableImportExportCreatorBase
    {

        public override bool CreateValuesByType => false;

        public DataTableForCsvImportExportCreator() : base()
        {
        }

        public DataTableForCsvImportExportCreator(ExportFieldHelperService exportFieldHelper) : base(exportFieldHelper)
        {
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableForCsvImportExportCreator));

    }
}
