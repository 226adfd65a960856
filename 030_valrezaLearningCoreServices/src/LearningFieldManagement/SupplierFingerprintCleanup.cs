using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// Clean-up of the sender fingerprints: of the fingerprints of one sender and profile that hold
    /// the same keywords, only the newest stays; the others are deleted and written to the report.
    /// </summary>
    public class SupplierFingerprintCleanup
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierFingerprintCleanup));

        /// <summary>
        /// A supplierIdForDeletion of 0 or less cleans the fingerprints of all senders; a positive
        /// id limits the work to that sender, or to the group and its members when it is a sender
        /// group.
        /// </summary>
        public void CleanUpSupplierFingerprints(IFingerprintService fingerprintService, LearningCleanupReport learningCleanupReport, SetStatus setStatus, int supplierIdForDeletion = 0)
        {
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var analyzer = new SupplierFingerprintAnalyzer();
            List<SupplierFingerprint> supplierFingerprints;
            if (supplierIdForDeletion > 0)
            {
                var supplierIds = new List<int> { supplierIdForDeletion };
                var sender = supplierService.GetSupplier(supplierIdForDeletion, true);
                if (sender != null && sender.IsSenderGroup)
                    supplierIds.AddRange(supplierService.GetSuppliersInGroup(supplierIdForDeletion).Select(x => x.Id));
                supplierFingerprints = supplierIds.Distinct().SelectMany(fingerprintService.GetAllSupplierFingerprintsForSupplier).ToList();
            }
            else
            {
                supplierFingerprints = fingerprintService.GetAllSupplierFingerprints();
            }

            var entries = new List<(int SupplierId, SupplierFingerprint Fingerprint, string Keywords)>();
            for (var index = 0; index < supplierFingerprints.Count; index++)
            {
                var supplierFingerprint = supplierFingerprints[index];
                setStatus("", (int)(index / (double)supplierFingerprints.Count * 100));
                if (supplierFingerprint.Data?.Combinations == null)
                    continue;
                var keywords = supplierFingerprint.Data.Combinations
                    .Select(x => analyzer.NormalizeForTextCompare(x.RelatedItem?.Text))
                    .Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().OrderBy(x => x);
                var supplierId = fingerprintService.GetSupplierIdByFingerprintId(supplierFingerprint.FingerprintId);
                entries.Add((supplierId, supplierFingerprint, string.Join("\n", keywords)));
            }

            foreach (var duplicates in entries.Where(x => x.SupplierId > 0 && x.Keywords.Length > 0)
                         .GroupBy(x => new { x.SupplierId, x.Fingerprint.ProfileId, x.Keywords })
                         .Where(group => group.Count() > 1))
            {
                // The newest fingerprint of the group stays.
                foreach (var entry in duplicates.OrderByDescending(x => x.Fingerprint.LastChangeOn).ThenByDescending(x => x.Fingerprint.Id).Skip(1))
                {
                    _log.InfoFormat("Delete duplicate SupplierFingerprint {0} of supplier {1}", entry.Fingerprint.Id, entry.SupplierId);
                    fingerprintService.DeleteSupplierFingerprint(entry.Fingerprint);
                    learningCleanupReport.Add(entry.SupplierId, entry.Fingerprint);
                }
            }
        }
    }
}
