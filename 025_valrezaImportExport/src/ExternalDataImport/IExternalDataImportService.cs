/*
 * Contract for importing external data from one source, several sources or a flat list of rows,
 * with each call returning a CommonDataExchangeReport.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport
{
    public interface IExternalDataImportService
    {
        /// <summary>
        /// In every overload the master data config defaults to null and deleteNonExistingRows
        /// defaults to false, so callers must opt in to deletion explicitly.
        /// </summary>
        CommonDataExchangeReport ImportExternalData(IDatasourceImportModel datasource, Learning.Domain.ValueObjects.CommonDataExchange.ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false);

        CommonDataExchangeReport ImportExternalData(IEnumerable<IDatasourceImportModel> datasources, Learning.Domain.ValueObjects.CommonDataExchange.ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false);

        CommonDataExchangeReport ImportExternalData(IList<BaseDatasourceRowImportModel> baseDatasourceRows, Learning.Domain.ValueObjects.CommonDataExchange.ImportMasterDataConfig importMasterDataConfig = null, bool deleteNonExistingRows = false);
    }
}
