/*
 * Contract that syncs a loaded DataTable into value lists. A report, a delete flag and the source
 * row models are passed alongside the table.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport
{
    public interface IValueListImporter
    {
        void SyncDataTable(DataTable loadedDataTable, CommonDataExchangeReport report, bool deleteNonExistingRows, IList<BaseDatasourceRowImportModel> baseDatasourceRows);
    }
}
