/*
 * Declares a table statistic contract. It builds overview data for line-item tables over archive
 * ids and a supplier id, and stores a per-archive table result that pairs a reference field sum
 * with a table column sum. It also creates statistics for a supplier from a recognition document
 * and offers two helpers that return nullable decimals from a reference field or a reference
 * column.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Workflow.Core;
using System.Collections.Generic;
using System.Globalization;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;

namespace valreza.Learning.Core.IServices
{
    public interface ITableStatisticService : IService
    {
        List<StatisticOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic,
            List<string> archiveIds, int supplierId);

        /// <summary>
        /// Both sums are decimal?, so a result can be stored with either side absent. The column id
        /// parameter is spelled refenceColumnId.
        /// </summary>
        void InsertOrUpdateTableResult(string archiveId, int tableId, int referenceFieldId, decimal? referenceFieldSum, int refenceColumnId, decimal? tableColumnSum);

        void CreateStatistic4Tables(Supplier supplier, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument recognitionDocument);

        decimal? GetRelatedAmountFromRefField(TablesStatisticConfiguration conf, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument recognitionDocument);

        /// <summary>
        /// The caller supplies the CultureInfo used for the column amount, and a null result is
        /// possible because the return type is decimal?.
        /// </summary>
        decimal? GetCalculatedAmountFromRefColumn(TablesStatisticConfiguration conf, valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable recognizedTable, CultureInfo cultureInfo);
    }
}
