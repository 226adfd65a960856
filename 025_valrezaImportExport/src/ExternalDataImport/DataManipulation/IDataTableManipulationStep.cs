/*
 * One manipulation applied to an import table, given its data set and the source row model.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport.DataManipulation
{
    public interface IDataTableManipulationStep
    {
        void PerformManipulation(DataSet dataSet, DataTable importTable, BaseDatasourceRowImportModel datasourceRow);
    }
}
