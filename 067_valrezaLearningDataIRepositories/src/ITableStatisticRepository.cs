/*
 * Declares a repository contract for table statistics. It builds overview data for tables, archive
 * ids and a supplier, stores results that pair reference field sums with table column sums under a
 * decimal tolerance, and deletes a document's results by archive id, returning an int.
 */
using valreza.AF.Data.Repositories;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.UIClasses;

namespace valreza.Learning.Data.IRepositories
{
    public interface ITableStatisticRepository : IRepository
    {
        List<StatisticOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId, decimal tolerance);
        void InsertOrUpdateTableResult(string archiveId, int tableId, int referenceFieldId, decimal? referenceFieldSum, int refenceColumnId, decimal? tableColumnSum, decimal tolerance);
        int DeleteResultsForDocument(string archiveId);
    }
}
