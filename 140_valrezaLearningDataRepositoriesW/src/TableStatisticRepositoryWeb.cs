using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Passes table statistic queries to the web service Proxy.
    /// </summary>
    public class TableStatisticRepositoryWeb : RepositoryBase, ITableStatisticRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableStatisticRepositoryWeb));

        public TableStatisticRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region Methods

        /// <summary>
        /// supplierId is not sent; the overview is computed only from the given tables and archive
        /// ids.
        /// </summary>
        public List<FieldOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds, int supplierId)
        {
            return Proxy.GetStatisticOverviewDatasForTables(tablesForStatistic, archiveIds);
        }

        #endregion
    }
}
