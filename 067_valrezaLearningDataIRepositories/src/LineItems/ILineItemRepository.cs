/*
 * Defines storage for line item tables and their learning data per fingerprint. Tables are listed,
 * created and described by column. Header configuration, table cache, formats and bad formats are
 * kept per table name and fingerprint id and come back as dictionaries keyed by int. Payloads pass
 * as untyped object values, so caller and implementation must agree on their shape.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Recognition;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.LineItems
{
    /// <summary>
    /// Contract of LineItemRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILineItemRepository : IRepository, IDisposable
    {
        List<string> GetTableList();
        object GetTableConfiguration(string tableName);
        void CreateNewTable(string name);
        FieldType GetColumnType(string tableName, string columnName);
        List<string> GetColumnList(string tableName);
        /// <summary>
        /// The Update variants identify their target only by updateIndex, unlike the Write
        /// variants, which take a table name and a fingerprint id.
        /// </summary>
        void UpdateHeaderConfigurationFiles(object data, int updateIndex);
        void WriteLineItemFormats(string tableName, int fingerprintId, object formats);
        void UpdateLineItemFormats(object data, int updateIndex);
        void UpdateLineItemBadFormats(object data, int updateIndex);
        void WriteLineItemBadFormats(string tableName, int fingerprintId, object formats);
        Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, int fingerprintId);
        Dictionary<int, object> GetTableCacheFiles(string tableName, int fingerprintId);
        Dictionary<int, object> GetLineItemBadFormats(string tableName, int fingerprintId);
        Dictionary<int, object> GetLineItemFormats(string tableName, int fingerprintId);
        int GetCountOfTrainedLineItemsForFingerprintId(int fpId);
    }
}
