/*
 * Declares the contract for reading and writing StatisticMonitorResult records. Records are looked
 * up by archive id, by customer supplier number, or by supplier id, and there are
 * insert-or-update, update and refresh calls and a delete by external number. Two list queries
 * take a profile and client ids and cap the result with a count.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface ISupplierStatisticService : IService
    {
        List<StatisticMonitorResult> GetSuppliersWithoutQs(Profile profile, List<int> clientIds, AddressType addressType, int count);

        StatisticMonitorResult GetSupplierFromArchiveId(string archiveId, int profileId);

        /// <summary>
        /// createHistoryEntry defaults to true, so a bare call passes true.
        /// </summary>
        void InsertOrUpdateSupplierMonitorResult(StatisticMonitorResult statisticMonitorResult, bool createHistoryEntry = true);

        StatisticMonitorResult  GetSupplierMonitorResult(int profileId, string customerSupplierNumber, int clientId);

        void Refresh(StatisticMonitorResult result);

        void UpdateMonitorResult(StatisticMonitorResult statisticMonitorResult);

        void DeleteTrainingMonitorStatistic(string externalNumber, int clientId, AddressType addressType, int profileId);

        StatisticMonitorResult GetSupplierMonitorResultBySupplierId(int supplierId);

        /// <summary>
        /// This visible variant takes a list of AddressType values, where GetSuppliersWithoutQs
        /// takes a single one.
        /// </summary>
        List<StatisticMonitorResult> GetVisibleSuppliersWithoutQs(Profile profile, List<int> clientIds, List<AddressType> addressTypes, int count);

        void UpdateVisibleInSupplierStatisticResult(Supplier supplier);

        bool SetVisibleInSupplierStatisticResult(Supplier supplier, StatisticMonitorResult statisticMonitorResult);
    }
}
