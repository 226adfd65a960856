/*
 * Defines persistence for document fingerprints and the records that tie them to other data: plain
 * IFingerprint entries, VariantFingerprint links keyed by supplier, DoctypeFingerprint links keyed
 * by variant, and SupplierFingerprint records tied to files, profiles and clients. Many reads come
 * in pairs, a Get form and a GetAll form with the same arguments, so callers pick which form to
 * query. Fingerprints also pass through a release step: unreleased ones are listed, handed over
 * with a release id, and fetched again by that id. The repository is reached as IRepository and is
 * disposable.
 */
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Fingerprints
{
    /// <summary>
    /// Contract of FingerprintRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IFingerprintRepository : IRepository, IDisposable
    {
        /// <summary>
        /// InsertFingerprint has three overloads, taking an IFingerprint, a SupplierFingerprint, or
        /// a supplier id with a fingerprint id; the argument types alone decide which overload a
        /// call binds to.
        /// </summary>
        void InsertFingerprint(IFingerprint fingerprint);
        void UpdateFingerprint(IFingerprint fingerprint);
        void DeleteFingerprint(IFingerprint fingerprint);
        int GetFingerprintId(string name);
        List<IFingerprint> GetFingerprints();
        List<IFingerprint> GetAllFingerprints();
        IFingerprint GetFingerprint(int id);
        void UnlinkField(int fieldId);
        void DeleteVariantFingerprint(VariantFingerprint variantFingerprint);
        void DeleteVariantFingerprints(int supplierId);
        void DeleteVariantFingerprintsByFingerprintId(int fingerprintId);
        /// <summary>
        /// Both arguments are ints, so a swapped supplierId and fingerprintId still compiles; pass
        /// them in the declared order.
        /// </summary>
        void InsertFingerprint(int supplierId, int fingerprintId);
        int GetVariantFingerprintId(int fingerprintId);
        void InsertDoctypeFingerprint(int fingerprintId, int doctypeId, int variantId);
        void DeleteDoctypeFingerprintsByFingerprintId(int fingerprintId);
        int GetVariantFPId(int fingerprintId);
        void DeleteDoctypeFingerprintsByVariantId(int variantId);
        void InsertVariantFingerprint(VariantFingerprint variantFingerprint);
        List<VariantFingerprint> GetAllActiveVariantFingerprints();
        List<VariantFingerprint> GetAllVariantFingerprints();
        List<VariantFingerprint> GetVariantFingerprintIds(int supplierId);
        List<VariantFingerprint> GetActiveVariantFingerprints(int supplierId);
        List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId);
        List<DoctypeFingerprint> GetDoctypeFingerprints();
        List<DoctypeFingerprint> GetAllDoctypeFingerprints();
        List<DoctypeFingerprint> GetDoctypeFingerprints(int variantId);
        List<DoctypeFingerprint> GetAllDoctypeFingerprints(int variantId);
        List<int> GetFingerprintIdsForSupplier(int supplierId, int profileId);
        List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId);
        int GetFingerprintIdForSupplierFingerprintId(int supplierFingerprintId);
        List<IFingerprint> GetNotReleasedFingerprints();
        /// <summary>
        /// Takes the whole fingerprint list and a single releaseId. It shares that list type with
        /// GetNotReleasedFingerprints and that id with GetFingerprintsForRelease.
        /// </summary>
        void ReleaseFingerprints(List<IFingerprint> fingerprints, int releaseId);
        List<IFingerprint> GetFingerprintsForRelease(int releaseId);
        List<SupplierFingerprint> GetSupplierFingerprints();
        List<SupplierFingerprint> GetAllSupplierFingerprints();
        List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId);
        List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId);
        List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId);
        void InsertFingerprint(SupplierFingerprint fingerprint);
        void UpdateSupplierFingerprint(SupplierFingerprint fingerprint);
        void DeleteSupplierFingerprint(SupplierFingerprint fingerprint);
        void DeleteSupplierFingerprintsBySupplierId(int supplierId);
        int DeleteSupplierFingerprintsForFileId(int fileId);
        VariantFingerprint GetVfpForFingerprint(int fingerprintId);
        IFingerprint GetScalingFingerprintForSupplier(int supplierId);
        int GetCountOfSupplierFingerprintsForFile(int fileId);
        /// <summary>
        /// Returns a plain DateTime rather than a nullable one, so callers have no null result to
        /// test.
        /// </summary>
        DateTime GetNewestUpdateTimeForFingerprints();
        int GetSuppierFingerprintCount();
        SupplierFingerprint GetSupplierFingerprint(int id);
        /// <summary>
        /// The parameter name asks for the fingerprint id as stored in the variant fingerprints
        /// table.
        /// </summary>
        int GetSupplierIdByFingerprintId(int fingerprintIdInVariantFingerprintsTable);
        SupplierFingerprint GetAllSupplierFingerprintForFile(int fileId);
    }
}
