/*
 * Reads and updates supplier monitoring statistics for the web data layer by forwarding calls to
 * WebConnection.Proxy. The class keeps no state besides a static logger. Results and exceptions
 * come back from the proxy unchanged.
 */
using valreza.CaptureThis.Common;
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class SupplierStatisticRepositoryWeb : RepositoryBase, ISupplierStatisticRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof (SupplierStatisticRepositoryWeb));

        public SupplierStatisticRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }
        #region ISupplierStatisticRepository Members

        public void UpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult)
        {
            WebConnection.Proxy.UpdateSupplierMonitorResult(supplierMonitorResult);
        }

        /// <summary>
        /// Finds one monitor result by the combination of external number, client, address type and
        /// profile. The arguments are forwarded in the same order.
        /// </summary>
        public StatisticMonitorResult GetSupplierMonitorResult(string externalNumber, int clientId, AddressType addressType, int profileId)
        {
            return WebConnection.Proxy.GetSupplierMonitorResult(externalNumber, clientId, addressType, profileId);
        }

        /// <summary>
        /// Only profile.Id is sent to the proxy, so a null profile throws NullReferenceException
        /// before any remote call is made. The clientIds list, address type and maxResultCount are
        /// passed through as given.
        /// </summary>
        public List<StatisticMonitorResult> GetSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds, AddressType addressType, int maxResultCount, DateTime? lastChangeOn = null)
        {

            return WebConnection.Proxy.GetSuppliersForQsMonitorByCache(profile.Id, clientIds, addressType, maxResultCount);
        }

        /// <summary>
        /// This overload looks a result up by its own int id, unlike the four-key overload above.
        /// </summary>
        public StatisticMonitorResult GetSupplierMonitorResult(int id)
        {
            return WebConnection.Proxy.GetSupplierMonitorResult(id);
        }

        #endregion

        public bool DeleteTrainingMonitorStatistic(string externalNumber, int clientId, AddressType addressType, int profileId)
        {
            throw new NotImplementedException();
        }

        public List<StatisticMonitorResult> GetActiveSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds, List<AddressType> addressTypes, int count, DateTime? maxLastChangeOn)
        {
            throw new NotImplementedException();
        }

        public StatisticMonitorResult GetSupplierMonitorResultBySupplierId(int supplierId)
        {
            throw new NotImplementedException();
        }

        public void InsertOrUpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool createHistoryEntry)
        {
            throw new NotImplementedException();
        }

        public void InsertSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool toHistoryTable)
        {
            throw new NotImplementedException();
        }
    }
}
