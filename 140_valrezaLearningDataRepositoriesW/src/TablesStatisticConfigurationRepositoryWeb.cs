/*
 * Reads and writes TablesStatisticConfiguration records through the static Proxy from
 * WebConnection: lookup by table, insert-or-update, delete and listing all of them. Each method
 * maps to exactly one service call, and none of them pass the unit of work given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Statistic;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    public class TablesStatisticConfigurationRepositoryWeb : RepositoryBase, ITablesStatisticConfigurationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TablesStatisticConfigurationRepositoryWeb));

        public TablesStatisticConfigurationRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        
        }

        #region Methods

        public TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId, int? supplierId, int? doctypeId)
        {
            return Proxy.GetTablesStatisticConfiguration(tableId,supplierId);
        }

        /// <summary>
        /// Inserting and updating share one service call, so the caller sends the same object
        /// whether or not the configuration already exists.
        /// </summary>
        public void InsertOrUpdate(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            Proxy.InsertOrUpdateTablesStatisticConfiguration(tablesStatisticConfiguration);
        }

        public void Delete(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            Proxy.DeleteTablesStatisticConfiguration(tablesStatisticConfiguration);
        }

        public List<TablesStatisticConfiguration> GetAll()
        {
            return Proxy.GetAllTablesStatisticConfiguration();
        }

        #endregion

        /// <summary>
        /// This throws NotImplementedException, so a table's global ignore flag cannot be changed
        /// through this repository.
        /// </summary>
        public void SetGlobalIgnoreForStatistic(int tableId, bool ignoreForStatistic)
        {
            throw new NotImplementedException();
        }
    }
}
