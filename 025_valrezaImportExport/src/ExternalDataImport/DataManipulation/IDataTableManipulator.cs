/*
 * Contract for running manipulations on a loaded DataTable, given its DataSet and source row
 * model.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public interface IDataTableManipulator
    {
        void PerformManipulations(DataSet dataSet, DataTable dataTable, BaseDatasourceRowImportModel datasourceRow);
    }
}
