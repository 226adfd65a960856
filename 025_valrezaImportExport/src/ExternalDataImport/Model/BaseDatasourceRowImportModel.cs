/*
 * Common base for one configured import row: its ids, its source and target table names, and the
 * datasource it belongs to.
 */
using System;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public abstract class BaseDatasourceRowImportModel
    {
        public int Id { get; set; }
        public Guid ObjectId { get; set; }
        public string SourceName { get; set; }
        public string ImportTable { get; set; }
        public IDatasourceImportModel DataSource { get; set; }
    }
}
