/*
 * A titled data source. DatasourceRows has no setter, but the returned IList itself may allow
 * edits.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public interface IDatasourceImportModel
    {
        string Title { get; set; }

        IList<BaseDatasourceRowImportModel> DatasourceRows { get; }
    }
}
