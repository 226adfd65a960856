/*
 * Concrete creator that passes no field helper to the base, so one is built on first use, and asks
 * for typed DataTable columns and typed values.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Logging;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
  public class DataTableForDatabaseImportExportCreator : DataTableImportExportCreatorBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableForDatabaseImportExportCreator));

    public DataTableForDatabaseImportExportCreator() : base(null)
    {
    }

    public override bool CreateValuesByType => true;
  }
}
