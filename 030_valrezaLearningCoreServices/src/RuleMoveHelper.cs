using System.Linq;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Moves the training rules (learning fields, trained line items, trained files) of a sender or
    /// of one file onto the variant fingerprint of the target sender. The target's first variant
    /// fingerprint receives them; a target without one gets a new (dummy) variant fingerprint.
    /// </summary>
    public class RuleMoveHelper
    {
        /// <summary>
        /// The source's variant fingerprints are emptied into the target's and deleted; with source
        /// and target the same sender, its variant fingerprints are joined into its first one.
        /// </summary>
        public void MoveAllRulesForSender(Supplier source, Supplier target, Profile profile)
        {
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();

            var destination = GetOrCreateDestinationFingerprint(target, profile, fingerprintService);
            foreach (IFingerprint fingerprint in fingerprintService.GetAllVariantFingerprintsForSupplier(source.Id).Where(x => x.Id != destination.Id))
            {
                learningFieldService.MoveFingerprintIdOnLearningFields(fingerprint.Id, destination.Id);
                lineItemService.MoveFingerprintIdOnTrainedLineItems(fingerprint.Id, destination.Id, target.Id);
                fingerprintService.DeleteFingerprint(fingerprint);
            }
            fileService.MoveTrainingToNewSupplier(destination.Id, source.Id);
        }

        /// <summary>
        /// Moves the training of one file (archive id) to the target sender.
        /// </summary>
        public bool MoveAllRulesForFile(string archiveId, Supplier target, Profile profile)
        {
            if (string.IsNullOrEmpty(archiveId) || target == null) return false;
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            var destination = GetOrCreateDestinationFingerprint(target, profile, fingerprintService);
            IoC_Kernel.Kernel.Instance.Get<IFileService>().MoveTrainingForFileToSupplier(destination.Id, archiveId);
            return true;
        }

        private static IFingerprint GetOrCreateDestinationFingerprint(Supplier target, Profile profile, IFingerprintService fingerprintService)
        {
            var destination = fingerprintService.GetAllVariantFingerprintsForSupplier(target.Id).OrderBy(x => x.Id).FirstOrDefault();
            if (destination != null) return destination;

            var fingerprint = new Fingerprint { IsDummy = true, Name = "", ProfileId = profile.Id };
            fingerprintService.Insert(fingerprint);
            fingerprintService.Insert(new VariantFingerprint { SupplierId = target.Id, Fingerprint = fingerprint, FingerprintId = fingerprint.Id });
            return fingerprint;
        }
    }
}
