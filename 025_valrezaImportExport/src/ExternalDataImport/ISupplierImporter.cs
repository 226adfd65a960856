/*
 * Contract for importing suppliers from a DataTable. A report, a delete flag and the source row
 * models are passed along with the table.
 */
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.ImportExport.ExternalDataImport.Model;
using System.Collections.Generic;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport
{
	public interface ISupplierImporter
	{
		void ImportSuppliers(DataTable dataTable, CommonDataExchangeReport report, bool deleteNonExistingRows,
			IList<BaseDatasourceRowImportModel> baseDatasourceRows);
	}
}
