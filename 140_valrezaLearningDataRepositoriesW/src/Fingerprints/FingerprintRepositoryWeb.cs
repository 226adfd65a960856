/*
 * Serves fingerprint data for the web data layer by forwarding calls to WebConnection.Proxy rather
 * than running queries itself. Each forwarding method passes its arguments straight through and
 * returns the proxy's result unchanged. Nothing here checks for null, catches errors or caches
 * results, so these all come from the proxy side, and any exception it raises reaches the caller.
 * Apart from a static logger, the class keeps no state; the unit of work given to the constructor
 * is handed to RepositoryBase.
 */
using System;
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
        /// Sends a generic fingerprint to the proxy's InsertFingerprint. The SupplierFingerprint
        /// overload further down calls a different proxy method, InsertSupplierFingerprint, so the
        /// argument's declared type decides which call is made.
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

        /// <summary>
        /// Looks up one fingerprint by id and returns whatever the proxy returns for an unknown id.
        /// </summary>
        public IFingerprint GetFingerprint(int id) {
            return WebConnection.Proxy.GetFingerprint(id);
        }

        /// <summary>
        /// The three variant lookups below each call their own proxy method for the supplier. They
        /// differ only in which remote call answers, not in any filtering done here.
        /// </summary>
        public List<VariantFingerprint> GetVariantFingerprintIds(int supplierId) {
            return WebConnection.Proxy.GetVariantFingerprintIds(supplierId);
        }

        /// <summary>
        /// The proxy method's name ends in Ids, but its result is returned as the full
        /// VariantFingerprint list without conversion.
        /// </summary>
        public List<VariantFingerprint> GetActiveVariantFingerprints(int supplierId) {
            return WebConnection.Proxy.GetActiveVariantFingerprintIds(supplierId);
        }

        public List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId) {
            return WebConnection.Proxy.GetAllVariantFingerprintIds(supplierId);
        }

        /// <summary>
        /// Both parameters are int and are forwarded in the order supplierId, profileId. Swapping
        /// them at a call site still compiles, so keep the order when calling.
        /// </summary>
        public List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId) {
            return WebConnection.Proxy.GetAllFingerprintIdsForSupplier(supplierId, profileId);
        }

        /// <summary>
        /// The argument order here is profileId then clientId, again both int, so a swapped pair
        /// would not be caught at compile time.
        /// </summary>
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
        /// This overload of InsertFingerprint is for SupplierFingerprint and routes to
        /// InsertSupplierFingerprint on the proxy.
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
        /// Removes all supplier fingerprints of one supplier in a single proxy call instead of
        /// deleting them one at a time.
        /// </summary>
        public void DeleteSupplierFingerprintsBySupplierId(int supplierId) {
            WebConnection.Proxy.DeleteSupplierFingerprintsBySupplierId(supplierId);
        }

        /// <summary>
        /// The count comes straight from the proxy; no list is fetched and counted here.
        /// </summary>
        public int GetCountOfSupplierFingerprintsForFile(int fileId) {
            return WebConnection.Proxy.GetCountOfSupplierFingerprintsForFile(fileId);
        }

        #endregion

        /// <summary>
        /// This lookup sits outside the connector region but works the same way, calling the
        /// proxy's GetSupplierFingerprintById.
        /// </summary>
        public SupplierFingerprint GetSupplierFingerprint(int id) {
            return WebConnection.Proxy.GetSupplierFingerprintById(id);
        }

        public void DeleteDoctypeFingerprintsByFingerprintId(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public void DeleteDoctypeFingerprintsByVariantId(int variantId)
        {
            throw new NotImplementedException();
        }

        public int DeleteSupplierFingerprintsForFileId(int fileId)
        {
            throw new NotImplementedException();
        }

        public void DeleteVariantFingerprint(VariantFingerprint variantFingerprint)
        {
            throw new NotImplementedException();
        }

        public void DeleteVariantFingerprints(int supplierId)
        {
            throw new NotImplementedException();
        }

        public void DeleteVariantFingerprintsByFingerprintId(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public List<VariantFingerprint> GetAllActiveVariantFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<DoctypeFingerprint> GetAllDoctypeFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<DoctypeFingerprint> GetAllDoctypeFingerprints(int variantId)
        {
            throw new NotImplementedException();
        }

        public List<IFingerprint> GetAllFingerprints()
        {
            throw new NotImplementedException();
        }

        public SupplierFingerprint GetAllSupplierFingerprintForFile(int fileId)
        {
            throw new NotImplementedException();
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<VariantFingerprint> GetAllVariantFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<DoctypeFingerprint> GetDoctypeFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<DoctypeFingerprint> GetDoctypeFingerprints(int variantId)
        {
            throw new NotImplementedException();
        }

        public int GetFingerprintId(string name)
        {
            throw new NotImplementedException();
        }

        public int GetFingerprintIdForSupplierFingerprintId(int supplierFingerprintId)
        {
            throw new NotImplementedException();
        }

        public List<int> GetFingerprintIdsForSupplier(int supplierId, int profileId)
        {
            throw new NotImplementedException();
        }

        public List<IFingerprint> GetFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<IFingerprint> GetFingerprintsForRelease(int releaseId)
        {
            throw new NotImplementedException();
        }

        public DateTime GetNewestUpdateTimeForFingerprints()
        {
            throw new NotImplementedException();
        }

        public List<IFingerprint> GetNotReleasedFingerprints()
        {
            throw new NotImplementedException();
        }

        public IFingerprint GetScalingFingerprintForSupplier(int supplierId)
        {
            throw new NotImplementedException();
        }

        public int GetSuppierFingerprintCount()
        {
            throw new NotImplementedException();
        }

        public List<SupplierFingerprint> GetSupplierFingerprints()
        {
            throw new NotImplementedException();
        }

        public int GetSupplierIdByFingerprintId(int fingerprintIdInVariantFingerprintsTable)
        {
            throw new NotImplementedException();
        }

        public int GetVariantFPId(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public int GetVariantFingerprintId(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public VariantFingerprint GetVfpForFingerprint(int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public void InsertDoctypeFingerprint(int fingerprintId, int doctypeId, int variantId)
        {
            throw new NotImplementedException();
        }

        public void InsertFingerprint(int supplierId, int fingerprintId)
        {
            throw new NotImplementedException();
        }

        public void InsertVariantFingerprint(VariantFingerprint variantFingerprint)
        {
            throw new NotImplementedException();
        }

        public void ReleaseFingerprints(List<IFingerprint> fingerprints, int releaseId)
        {
            throw new NotImplementedException();
        }

        public void UnlinkField(int fieldId)
        {
            throw new NotImplementedException();
        }
    }
}
