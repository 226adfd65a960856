using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using System.Drawing;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    /// <summary>
    /// Central store for supplier, variant and doctype fingerprints, and for their release
    /// membership.
    /// </summary>
    public interface IFingerprintService : IService
    {
        /// <summary>
        /// Deletes fingerprints that were created, but not released.
        /// </summary>
        void DeleteNotReleasedFingerprints();

        /// <summary>
        /// Returns the fingerprints tied to one release id. DeleteFingerprintsForRelease removes
        /// the same set.
        /// </summary>
        List<IFingerprint> GetFingerprintsForRelease(int releaseId);

        /// <summary>
        /// Save only the fingerprints created in product learning for release version into the database.
        /// </summary>
        /// <param name="releaseId">The release identifier; after the release is finished, the Id could be copied into the releases.</param>
        /// <param name="releasedFields">The fields which are included in the release.</param>
        void CreateNewFingerprintRelease(int releaseId, List<LearningField> releasedFields);

        /// <summary>
        /// Check if the fingerprint to the given FingerprintId has already saved in the cache
        /// </summary>
        /// <param name="fingerprintId">The fingerprint ID on which the Fingerprint with defined RuntimeTypes will be loaded</param>
        bool FingerprintExistsInCache(int fingerprintId);

        /// <summary>
        /// Compare with FingerprintExistsInCache, which reports whether this id has already been
        /// loaded into the cache.
        /// </summary>
        IFingerprint GetFingerprint(int fingerprintId);

        /// <summary>
        /// The "Active" lists are a subset of the "All" lists. Keep both paired when adding
        /// filters.
        /// </summary>
        List<VariantFingerprint> GetAllActiveVariantFingerprints();

        /// <summary>
        /// Read from the database the deleted flag is false. (used for LP doc type recognition)
        /// </summary>
        /// <returns></returns>
        List<VariantFingerprint> GetAllVariantFingerprints();

        /// <summary>
        /// There are three supplier-scoped variant lists: active, the default, and All. They differ
        /// only in how they filter.
        /// </summary>
        List<IFingerprint> GetActiveVariantFingerprintsForSupplier(int supplierId);
        List<IFingerprint> GetVariantFingerprintsForSupplier(int supplierId);
        List<IFingerprint> GetAllVariantFingerprintsForSupplier(int supplierId);


        /// <summary>
        /// These return VariantFingerprint entities, whereas the methods above return the
        /// IFingerprint abstraction.
        /// </summary>
        List<VariantFingerprint> GetVfpsForSupplier(int supplierId);
        List<VariantFingerprint> GetAllVfpsForSupplier(int supplierId);

        List<IFingerprint> GetVariantFingerprintsForSupplier(Supplier supplier);
        List<IFingerprint> GetAllVariantFingerprintsForSupplier(Supplier supplier);

        List<IFingerprint> GetFingerprints();
        List<IFingerprint> GetAllFingerprints();

        /// <summary>
        /// Returns an int count for the rows deleted for the file.
        /// </summary>
        int DeleteSupplierFingerprintsForFileId(int fileId);

        SupplierFingerprint GetSupplierFingerprint(int supplierFingerprintId);

        List<SupplierFingerprint> GetSupplierFingerprints();

        List<SupplierFingerprint> GetAllSupplierFingerprints();

        List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId);

        List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId);

        /// <summary>
        /// This lookup is scoped by both profile and client, not by supplier.
        /// </summary>
        List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId);

        void DeleteSupplierFingerprints(int supplierId);
        void DeleteVariantFingerprints(int supplierId);
        void Insert(VariantFingerprint variantFingerprint);
        void Delete(VariantFingerprint variantFingerprint);
        List<IFingerprint> GetDoctypeFingerprints(int variantId);
        List<IFingerprint> GetAllDoctypeFingerprints(int variantId);
        /// <summary>
        /// Removes the link from fingerprints to a field without deleting the fingerprints
        /// themselves.
        /// </summary>
        void UnlinkField(int fieldId);

        List<DoctypeFingerprint> GetDoctypeFingerprints();
        List<DoctypeFingerprint> GetAllDoctypeFingerprints();

        List<DoctypeFingerprint> GetDtFingerprints(int variantId);
        List<DoctypeFingerprint> GetAllDtFingerprints(int variantId);
        void DeleteFingerprint(IFingerprint fingerprint);
        void Insert(IFingerprint fingerprint);
        void Update(IFingerprint fingerprint);

        int GetVariantFingerprintId(int fingerprintId);

        void InsertDoctypeFingerprint(DoctypeFingerprint dtFp);

        /// <summary>
        /// Compare with GetAllFingerprintIds, which also includes fingerprints created by Product
        /// Learning that are not yet in a release.
        /// </summary>
        List<int> GetFingerprintIds(int supplierId, int profileId);

        /// <summary>
        /// Returns all fingerprints for a given supplier and profile based on dynamic release. This also includes fingerprints that were
        /// created by Product Learning and dont belong to a release yet.
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        List<int> GetAllFingerprintIds(int supplierId, int profileId);

        void DeleteFingerprintsForRelease(int releaseId);
        void DeleteSupplierFingerprint(SupplierFingerprint supplierFingerprint);
        void Update(SupplierFingerprint supplierFingerprint);
        void Insert(SupplierFingerprint supplierFingerprint);
        VariantFingerprint GetVfpForFingerprint(int fingerprintId);
        /// <summary>
        /// Either inserts or updates depending on whether the entity already exists. The separate
        /// Insert and Update methods above do only one of these.
        /// </summary>
        void InsertOrUpdate(SupplierFingerprint supplierFingerprint);
        /// <summary>
        /// Produces a region in System.Drawing coordinates from an OCR item and the fingerprint it
        /// belongs to.
        /// </summary>
        Rectangle ComputeRegion(OcrItem item, Fingerprint fingerprint);

        /// <summary>
        /// Decides per archive id whether DMS fingerprint recognition runs for that document.
        /// </summary>
        bool DmsFingerprintRecognitionNeeded(string archiveId);

        IFingerprint GetScalingFingerprintForSupplier(int supplierId);

        int GetCountOfSupplierFingerprintsForFile(int fileId);

        int GetFingerprintIdForSupplierFingerprintId(int supplierFingerprintId);
        /// <summary>
        /// Returns a DateTime, so callers can compare it to detect fingerprint changes.
        /// </summary>
        DateTime GetMaxDateForFingerprints();
        int GetSuppierFingerprintCount();
        void DeleteVariantFingerprintsForSupplierId(int supplierId);
        /// <summary>
        /// The parameter name states that the id refers to the variant fingerprints table.
        /// </summary>
        int GetSupplierIdByFingerprintId(int fingerprintIdInVariantFingerprintsTable);
        /// <summary>
        /// Despite the "All" in its name, this returns a single SupplierFingerprint for the file.
        /// </summary>
        SupplierFingerprint GetAllSupplierFingerprintForFile(int fileId);
    }
}
