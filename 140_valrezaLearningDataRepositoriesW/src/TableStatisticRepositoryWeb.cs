/*
 * Implements ITableStatisticRepository with a single service call: the table statistic overview
 * for a list of tables and archive ids, sent through the static Proxy from WebConnection. The
 * overload that also takes a decimal tolerance and returns StatisticOverviewData throws
 * NotImplementedException. So do deleting results for a document and inserting or updating a table
 * result.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// The unit of work goes to RepositoryBase only. The proxy call receives nothing from it.
    /// </summary>
    public class TableStatisticRepositoryWeb : RepositoryBase, ITableStatisticRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableStatisticRepositoryWeb));

        public TableStatisticRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region Methods

        public List<FieldOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId)
        {
            return Proxy.GetStatisticOverviewDatasForTables(tablesForStatistic, archiveIds);
        }

        #endregion

        public int DeleteResultsForDocument(string archiveId)
        {
            throw new NotImplementedException();
        }

        public List<StatisticOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId, decimal tolerance)
        {
            throw new NotImplementedException();
        }

        public void InsertOrUpdateTableResult(string archiveId, int tableId, int referenceFieldId, decimal? referenceFieldSum, int refenceColumnId, decimal? tableColumnSum, decimal tolerance)
        {
            throw new NotImplementedException();
        }
    }
}
