/*
 * Contract that loads datasource rows into one DataSet, or tests them and returns a list of
 * results.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport
{
	public interface IDataLoader
	{
		DataSet LoadData(IEnumerable<BaseDatasourceRowImportModel> datasourceRows);
		IList<ExternalDataImportTestResult> GetTestResult(IEnumerable<BaseDatasourceRowImportModel> datasourceRows);
	}
}
