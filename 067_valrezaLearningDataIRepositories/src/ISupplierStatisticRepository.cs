/*
 * Declares a disposable repository contract for StatisticMonitorResult records. It offers insert
 * and update, each with a flag for history, and a combined insert-or-update. Lookups go by id,
 * supplier id, or the key of external number, client, address type and profile, and cached queries
 * feed the QS monitor.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Data.IRepositories
{
	public interface ISupplierStatisticRepository : IRepository, IDisposable
	{
		void UpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult);
		void InsertSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool toHistoryTable);
	    StatisticMonitorResult GetSupplierMonitorResult(string externalNumber, int clientId, AddressType addressType, int profileId);
        List<StatisticMonitorResult> GetSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds, AddressType addressType, int maxResultCount, DateTime? lastChangeOn = null);
        void InsertOrUpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool createHistoryEntry);
	    StatisticMonitorResult GetSupplierMonitorResult(int id);
	    bool DeleteTrainingMonitorStatistic(string externalNumber, int clientId, AddressType addressType, int profileId);

	    StatisticMonitorResult GetSupplierMonitorResultBySupplierId(int supplierId);
		/// <summary>
		/// Unlike GetSuppliersForQsMonitorByCache, it takes a list of address types and a required
		/// nullable maxLastChangeOn, while that one takes one type and an optional lastChangeOn
		/// that defaults to null.
		/// </summary>
		List<StatisticMonitorResult> GetActiveSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds, List<AddressType> addressTypes, int count, DateTime? maxLastChangeOn);

    }
}
