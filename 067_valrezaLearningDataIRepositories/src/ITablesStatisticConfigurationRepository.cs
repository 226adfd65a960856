/*
 * Declares a repository contract for TablesStatisticConfiguration records. They are looked up by
 * table id with optional supplier and document type ids, and the contract adds insert-or-update,
 * delete, list-all and a per-table global ignore flag.
 */
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Statistic;

namespace valreza.Learning.Data.IRepositories
{
    public interface ITablesStatisticConfigurationRepository : IRepository
    {
        TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId, int? supplierId, int? doctypeId);
        void InsertOrUpdate(TablesStatisticConfiguration tablesStatisticConfiguration);
        void Delete(TablesStatisticConfiguration tablesStatisticConfiguration);
        List<TablesStatisticConfiguration> GetAll();
        void SetGlobalIgnoreForStatistic(int tableId, bool ignoreForStatistic);
    }
}
