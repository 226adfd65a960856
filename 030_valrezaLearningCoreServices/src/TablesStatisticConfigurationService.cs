/*
 * Keeps statistic configurations per table, optionally narrowed to a supplier and a doctype, in
 * the shared entity cache, with the database behind it. Lookups first make sure the cache is
 * current, then fall back to the repository for entries not found there. The cache is reloaded
 * when forced or when the cache decides so from the latest change time recorded for the
 * configuration table. Writes go to the repository and the cache in the same unit of work, and a
 * supplier-specific write also raises a statistic refresh for that supplier.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.AF.Common.Logging;
    using valreza.AF.Core.Services;
    using valreza.AF.Data.UnitOfWork;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.Cache.Cache;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.Entities.Statistic;
    using valreza.Learning.Domain.Entities.Suppliers;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TablesStatisticConfigurationService : Core.ServiceBase.ServiceBase, ITablesStatisticConfigurationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TablesStatisticConfigurationService));

        /// <summary>
        /// finds existing configuration for supplier and doctype or one for Default, if both don't exist the default one will be created
        /// </summary>
        public TablesStatisticConfiguration GetOrCreateTablesStatisticConfiguration(int tableId, int? supplierId, int? doctypeId)
        {
            // The exact key is tried first; a match is returned as stored, without merging any
            // fallback values.
            TablesStatisticConfiguration tablesStatisticConfiguration = this.GetTablesStatisticConfiguration(tableId, supplierId, doctypeId);
            if (tablesStatisticConfiguration == null) // no config found => get default
            {
                // Fetching the default may insert it when it does not exist yet, so this call can
                // write even though the caller only asked to read.
                TablesStatisticConfiguration defaultTablesStatisticConfiguration = this.GetDefaultTablesStatisticConfiguration(tableId);
                // With both ids null, the exact key and the default key are the same, so the
                // default is the answer.
                if (supplierId == null && doctypeId == null) // no config found and the default should be taken
                {
                    return defaultTablesStatisticConfiguration;
                }

                // prepare configuration for new Supplier
                // call of GetTablesStatisticConfiguration only for supplier
                TablesStatisticConfiguration supplierTablesStatisticConfiguration = null;
                // With supplier 7 and doctype 3 on table 5, (5,7,3) has already failed; (5,7,null)
                // is tried next, then (5,null,3), and the first hit supplies the copied values.
                if (supplierId != null)
                {
                    supplierTablesStatisticConfiguration = this.GetTablesStatisticConfiguration(tableId, supplierId, null);
                }

                if (supplierTablesStatisticConfiguration == null)
                {
                    // call of GetTablesStatisticConfiguration only for doctype
                    if (doctypeId != null)
                    {
                        supplierTablesStatisticConfiguration = this.GetTablesStatisticConfiguration(tableId, null, doctypeId);
                    }
                }

                // at this point either the supplier, the doctype or the default was found.
                tablesStatisticConfiguration = new TablesStatisticConfiguration(0);
                tablesStatisticConfiguration.TableId = tableId;
                tablesStatisticConfiguration.SupplierId = supplierId;
                tablesStatisticConfiguration.DoctypeId = doctypeId;
                // Values come from the supplier-only or doctype-only entry when one was found,
                // otherwise from the default; the composed entity has id 0 and is not stored or
                // cached here.
                tablesStatisticConfiguration.ReferenceSumColumnId = supplierTablesStatisticConfiguration != null ? supplierTablesStatisticConfiguration.ReferenceSumColumnId : defaultTablesStatisticConfiguration.ReferenceSumColumnId;
                tablesStatisticConfiguration.ReferenceSumFieldId = supplierTablesStatisticConfiguration != null ? supplierTablesStatisticConfiguration.ReferenceSumFieldId : defaultTablesStatisticConfiguration.ReferenceSumFieldId;
                tablesStatisticConfiguration.IgnoreForStatistic = supplierTablesStatisticConfiguration != null ? supplierTablesStatisticConfiguration.IgnoreForStatistic : defaultTablesStatisticConfiguration.IgnoreForStatistic;
            }

            return tablesStatisticConfiguration;
        }

        public TablesStatisticConfiguration GetDefaultTablesStatisticConfiguration(int tableId)
        {
            TablesStatisticConfiguration tablesStatisticConfiguration = this.GetTablesStatisticConfiguration(tableId, null, null);
            if (tablesStatisticConfiguration == null)
            {
                tablesStatisticConfiguration = new TablesStatisticConfiguration(0);
                tablesStatisticConfiguration.TableId = tableId;
                tablesStatisticConfiguration.SupplierId = null;
                tablesStatisticConfiguration.DoctypeId = null;
                // A configuration is ignored for statistics unless both its reference column id
                // and reference field id are positive.
                tablesStatisticConfiguration.IgnoreForStatistic =
                    tablesStatisticConfiguration.ReferenceSumColumnId
                    <= 0 //unconfigured => ignore
                    || !(tablesStatisticConfiguration.ReferenceSumFieldId > 0);
                // Stores the new default and puts it in the cache; with a null supplier no refresh
                // event is raised.
                this.InsertOrUpdate(tablesStatisticConfiguration);
            }

            return tablesStatisticConfiguration;
        }

        public TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId, int? supplierId, int? doctypeId)
        {
            this.InitCache();
            // Nullable ids compare null with null only, so (5,null,null) never matches an entry
            // that has a supplier or a doctype; the first match wins.
            var entity = this.EntityCache.TablesStatisticConfigurations.Values.FirstOrDefault(x => x.TableId == tableId && x.SupplierId == supplierId && x.DoctypeId == doctypeId);
            if (entity != null)
            {
                return entity;
            }

            // On a cache miss the repository is asked; a found entity is cached, but a null result
            // is not, so repeated misses query the database each time.
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                ITablesStatisticConfigurationRepository tablesStatisticConfigurationRepository = this.RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                TablesStatisticConfiguration tablesStatisticConfiguration = tablesStatisticConfigurationRepository.GetTablesStatisticConfiguration(tableId, supplierId, doctypeId);
                if (tablesStatisticConfiguration != null)
                {
                    this.EntityCache.TablesStatisticConfigurations.AddOrReplace(tablesStatisticConfiguration);
                }

                unitOfWork.Commit();
                return tablesStatisticConfiguration;
            }
        }

        public void InitCache(bool forceRefresh = false)
        {
            // The cache is handed the delegate rather than a value, so the database is only asked
            // for the last change time when the cache needs it.
            if (forceRefresh || this.EntityCache.TablesStatisticConfigurations.ShouldReloadCache(this.GetMaxLastChangeOnInDB))
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    ITablesStatisticConfigurationRepository tablesStatisticConfigurationRepository = this.RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);

                    // The load time is taken before reading, so the stamp is never later than the
                    // data it describes.
                    var loadDateTime = DateTime.Now;
                    var entities = tablesStatisticConfigurationRepository.GetAll();
                    this.EntityCache.TablesStatisticConfigurations.Fill(entities, loadDateTime);

                    unitOfWork.Commit();
                }
            }
        }

        /// <summary>
        /// Asks for the last change of the table named after the configuration type; errors are
        /// logged here and rethrown, so a failed check also fails the lookup that triggered it.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.NoTransactionFastReadOnly))
                {
                    var repos = this.RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                    var dateTime = repos.GetLastChangeOn(nameof(TablesStatisticConfiguration));
                    unitOfWork.Commit();
                    return dateTime;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The repository write, the cache update and the refresh event happen inside one unit of
        /// work, and the commit runs last.
        /// </summary>
        public void InsertOrUpdate(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                ITablesStatisticConfigurationRepository tablesStatisticConfigurationRepository = this.RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                tablesStatisticConfigurationRepository.InsertOrUpdate(tablesStatisticConfiguration);
                this.EntityCache.TablesStatisticConfigurations.AddOrReplace(tablesStatisticConfiguration);

                if (tablesStatisticConfiguration.SupplierId != null)
                {
                    ISupplierService supplierService = this.ServiceFactory.Get<ISupplierService>(unitOfWork);
                    // The supplier is loaded through a service bound to the same unit of work, so
                    // it shares the uncommitted write.
                    Supplier supplier = supplierService.GetSupplier(tablesStatisticConfiguration.SupplierId.Value, true);
                    this.EventManager.OnStatisticRefreshNeeded(supplier, -1, AddressType.Invoice);
                }

                unitOfWork.Commit();
            }
        }

        public void Delete(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                ITablesStatisticConfigurationRepository tablesStatisticConfigurationRepository = this.RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                tablesStatisticConfigurationRepository.Delete(tablesStatisticConfiguration);
                // The cache entry is removed by id, so the entity passed in must carry the stored
                // id.
                this.EntityCache.TablesStatisticConfigurations.Remove(tablesStatisticConfiguration.Id);

                unitOfWork.Commit();
            }
        }

        public List<TablesStatisticConfiguration> GetTablesStatisticConfigurationForSupplier(int supplierId)
        {
            this.InitCache();
            // Served only from the cache after the freshness check; yields an empty list when the
            // supplier has no entries.
            var values = this.EntityCache.TablesStatisticConfigurations.Values.Where(x => x.SupplierId == supplierId).ToList();
            return values;
        }

        public void SetGlobalIgnoreForStatistic(int tableId, bool ignoreForStatistic)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
            {
                ITablesStatisticConfigurationRepository tablesStatisticConfigurationRepository = this.RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                // This bulk update bypasses the cache, so cached entries are stale until the
                // reload below.
                tablesStatisticConfigurationRepository.SetGlobalIgnoreForStatistic(tableId, ignoreForStatistic);

                unitOfWork.Commit();
                // Runs after the commit so the forced reload reads the updated rows; InitCache
                // opens its own unit of work while this one is still being disposed.
                this.InitCache(true);
            }
        }

        public List<TablesStatisticConfiguration> GetTablesStatisticConfigurationForSupplierAndTable(int supplierId, int tableId)
        {
            this.InitCache();
            // Filters the cached entries by both supplier and table; an empty list means no
            // supplier-specific configuration for that table.
            var values = this.EntityCache.TablesStatisticConfigurations.Values.Where(x => x.SupplierId == supplierId && x.TableId == tableId).ToList();
            return values;
        }
    }
}
