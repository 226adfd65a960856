/*
 * Configuration of an SQL datasource: connection string, table prefix and suffix, command timeout,
 * difference-sync settings in minutes, and the import rows.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public class SqlDatasourceImportModel : IDatasourceImportModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ConnectionString { get; set; }
        public string TablePrefix { get; set; }
        public string TableSuffix { get; set; }
        public int CommandTimeoutInSeconds { get; set; }
        public bool EnableDifferenceSync { get; set; }
        public int DifferenceSyncOffsetInMinutes { get; set; }
        public int DifferenceSyncAdjustmentInMinutes { get; set; }
        /// <summary>
        /// Getter-only, unlike in the CSV and LDAP models, so the list can be filled but the
        /// instance cannot be replaced.
        /// </summary>
        public IList<BaseDatasourceRowImportModel> DatasourceRows { get; } = new List<BaseDatasourceRowImportModel>();

        public void Add(BasicDatasourceRowImportModel row)
        {
            row.DataSource = this;
            DatasourceRows.Add(row);
        }
    }
    }
