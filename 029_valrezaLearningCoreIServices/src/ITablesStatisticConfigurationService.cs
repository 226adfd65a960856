/*
 * Manages TablesStatisticConfiguration records keyed by table, with an optional supplier and
 * doctype. It offers plain lookup, lookup-or-create, a per-table default, upsert, delete, listings
 * per supplier and a table-wide ignore flag.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Statistic;

namespace valreza.Learning.Core.IServices;

public interface ITablesStatisticConfigurationService : IService
{
    /// <summary>
    /// Unlike GetTablesStatisticConfiguration, this also creates a record; both take nullable
    /// supplier and doctype ids.
    /// </summary>
    TablesStatisticConfiguration GetOrCreateTablesStatisticConfiguration(int tableId,
        int? supplierId,
        int? doctypeId);
    TablesStatisticConfiguration GetDefaultTablesStatisticConfiguration(int tableId);
    TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId,
        int? supplierId,
        int? doctypeId);
    void InsertOrUpdate(TablesStatisticConfiguration tablesStatisticConfiguration);
    void Delete(TablesStatisticConfiguration tablesStatisticConfiguration);
    List<TablesStatisticConfiguration> GetTablesStatisticConfigurationForSupplier(int supplierId);
    void SetGlobalIgnoreForStatistic(int tableId, bool ignoreForStatistic);
    List<TablesStatisticConfiguration> GetTablesStatisticConfigurationForSupplierAndTable(int supplierId, int tableId);
}
