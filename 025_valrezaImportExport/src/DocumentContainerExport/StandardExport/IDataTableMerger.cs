/*
 * Contract for merging a DataTable into a DataSet, or two tables' data and columns.
 */
using System.Data;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public interface IDataTableMerger
	{
		void MergeTableWithDataset(DataSet dataSet, DataTable dataTable);
		void MergeDataTablesWithDataAndColumns(DataTable firstDataTable, DataTable secondDataTable);
	}
}
