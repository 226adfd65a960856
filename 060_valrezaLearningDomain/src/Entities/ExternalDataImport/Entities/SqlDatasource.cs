/*
 * Describes one SQL database that master data is imported from: its connection string, a table
 * name prefix and suffix, a command timeout and the difference sync settings. It also holds a list
 * of SqlDatasourceRow entries, which starts out empty.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// An SQL database that master data is imported from.
    /// </summary>
    public class SqlDatasource : IDatasource
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ConnectionString { get; set; }
        public string TablePrefix { get; set; }
        public string TableSuffix { get; set; }
        /// <summary>
        /// The units are part of the names: the timeout is in seconds, and the two difference sync
        /// values below are in minutes.
        /// </summary>
        public int CommandTimeoutInSeconds { get; set; }
        public bool EnableDifferenceSync { get; set; }
        public int DifferenceSyncOffsetInMinutes { get; set; }
        public int DifferenceSyncAdjustmentInMinutes { get; set; }
        public IList<SqlDatasourceRow> SqlDatasourceRows { get; set; } = new List<SqlDatasourceRow>();
    }
}
