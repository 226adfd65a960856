using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories.Web.Fingerprints {
    public partial class FingerprintRepositoryWeb : RepositoryBase, IFingerprintRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintRepositoryWeb));

        #region Constructor

        public FingerprintRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        #endregion

        #region Connector methods

        /// <summary>
        /// Every fingerprint operation forwards directly to the shared web service proxy, so
        /// nothing is cached or kept locally and each call is a separate remote request.
        /// </summary>
        public void InsertFingerprint(IFingerprint fingerprint) {
            WebConnection.Proxy.InsertFingerprint(fingerprint);
        }

        public void UpdateFingerprint(IFingerprint fingerprint) {
            WebConnection.Proxy.UpdateFingerprint(fingerprint);
        }

        public void DeleteFingerprint(IFingerprint fingerprint) {
            WebConnection.Proxy.DeleteFingerprint(fingerprint);
        }

        public IFingerprint GetFingerprint(int id) {
            return WebConnection.Proxy.GetFingerprint(id);
        }

        /// <summary>
        /// The supplier id is passed to the service unchanged; any filtering of the variants is
        /// done by the service.
        /// </summary>
        public List<VariantFingerprint> GetVariantFingerprintIds(int supplierId) {
            return WebConnection.Proxy.GetVariantFingerprintIds(supplierId);
        }

        public List<VariantFingerprint> GetActiveVariantFingerprints(int supplierId) {
            return WebConnection.Proxy.GetActiveVariantFingerprintIds(supplierId);
        }

        public List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId) {
            return WebConnection.Proxy.GetAllVariantFingerprintIds(supplierId);
        }

        /// <summary>
        /// Both ids are sent to the service, which returns the matching fingerprint ids as plain
        /// integers rather than full fingerprint records.
        /// </summary>
        public List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId) {
            return WebConnection.Proxy.GetAllFingerprintIdsForSupplier(supplierId, profileId);
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId) {
            return WebConnection.Proxy.GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);
        }

        public List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId) {
            return WebConnection.Proxy.GetSupplierFingerprintsForSupplier(supplierId);
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId) {
            return WebConnection.Proxy.GetAllSupplierFingerprintsForSupplier(supplierId);
        }

        /// <summary>
        /// This overload takes a SupplierFingerprint, so the compiler picks it over the
        /// IFingerprint overload for supplier records, and it goes to the supplier-specific service
        /// call.
        /// </summary>
        public void InsertFingerprint(SupplierFingerprint fingerprint) {
            WebConnection.Proxy.InsertSupplierFingerprint(fingerprint);
        }

        public void UpdateSupplierFingerprint(SupplierFingerprint fingerprint) {
            WebConnection.Proxy.UpdateSupplierFingerprint(fingerprint);
        }

        public void DeleteSupplierFingerprint(SupplierFingerprint fingerprint) {
            WebConnection.Proxy.DeleteSupplierFingerprint(fingerprint);
        }

        /// <summary>
        /// Removes every supplier fingerprint for the given supplier in one service call, instead
        /// of one call per record.
        /// </summary>
        public void DeleteSupplierFingerprintsBySupplierId(int supplierId) {
            WebConnection.Proxy.DeleteSupplierFingerprintsBySupplierId(supplierId);
        }

        /// <summary>
        /// The count is computed by the service, so callers can check for fingerprints tied to a
        /// file without downloading them.
        /// </summary>
        public int GetCountOfSupplierFingerprintsForFile(int fileId) {
            return WebConnection.Proxy.GetCountOfSupplierFingerprintsForFile(fileId);
        }

        #endregion

        public SupplierFingerprint GetSupplierFingerprint(int id) {
            return WebConnection.Proxy.GetSupplierFingerprintById(id);
        }
    }
}
