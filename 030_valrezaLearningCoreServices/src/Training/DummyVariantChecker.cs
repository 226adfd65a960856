/*
 * Ensures a supplier and profile pair has a dummy variant fingerprint, and points a learning file
 * at it. The first public overload passes through only when dummy handling is active and the mode
 * is Validation. The Supplier/Profile overload checks for nulls and reduces the objects to ids.
 * The id overload does the work: it reuses the first variant fingerprint the service returns for
 * the profile, marking it as dummy if needed, or else creates a new dummy fingerprint with a
 * variant link. It then writes the resulting id to every page of the file and to the ref argument.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using Ninject;
using valreza.CaptureThis.FormatProvider;
using valreza.AF.Common;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Files;
using Fingerprint = valreza.Learning.Domain.Entities.Recognition.Fingerprint;

namespace valreza.Learning.Core.Services.Training
{
	public class DummyVariantChecker
	{
		/// <summary>
		/// Returns false and leaves fingerprintId untouched whenever dummyActive is false or the
		/// mode is anything other than Validation.
		/// </summary>
		public bool CheckAndCreateDummyVariant( bool dummyActive, TrainControlMode trainControlMode, Supplier supplier, Profile profile, LearningFile learningFile, ref int fingerprintId)
		{
			if (dummyActive)
			{
				if (trainControlMode == TrainControlMode.Validation)
					return CheckAndCreateDummyVariant( profile, supplier, ref fingerprintId, learningFile);
			}
			return false;
		}

		private bool CheckAndCreateDummyVariant( Profile profile, Supplier supplier, ref int fingerprintId, LearningFile learningFile)
		{
			if (supplier == null) throw new ArgumentNullException(nameof(supplier));
			if (profile == null) throw new ArgumentNullException(nameof(profile));

			var supplierId = supplier.Id;

			var profileId = profile.Id;

			return CheckAndCreateDummyVariant( profileId, supplierId, ref fingerprintId, learningFile);
		}

		/// <summary>
		/// Returns true only when a nonzero fingerprint id was found or created; on false,
		/// fingerprintId and the pages stay unchanged. learningFile may be null, in which case only
		/// fingerprintId is set.
		/// </summary>
		public bool CheckAndCreateDummyVariant( int profileId, int supplierId, ref int fingerprintId, LearningFile learningFile = null)
		{
			var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

			var variantFingerprints = fingerprintService.GetVariantFingerprintsForSupplier( supplierId);

			var variantFingerprintForProfile = variantFingerprints.Where( c => c.ProfileId == profileId).ToList();

			var dummyVariantFingerprintId = 0;

			if (variantFingerprintForProfile.Any())
			{
				// Only the first matching variant is used: the loop breaks after one pass, so
				// later matches are neither marked nor considered.
				foreach (var variantFingerprint in variantFingerprintForProfile)
				{
					if (variantFingerprint.IsDummy == false)
					{
						variantFingerprint.IsDummy = true;
						DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ToDo Check: Update!?");
						fingerprintService.Insert( variantFingerprint);
					}
					
					if(dummyVariantFingerprintId == 0)
						dummyVariantFingerprintId = variantFingerprint.Id;
					break;
				}
			}
			else
			{
				var dummyFingerprint = CreateAndInsertVariantFingerprint( profileId, supplierId, true);
				dummyVariantFingerprintId = dummyFingerprint.Id;
			}

			var result = false;

			if (dummyVariantFingerprintId != 0)
			{
				if(learningFile != null)
				{
					foreach (var learningFilePage in learningFile.Pages.Values)
					{
						learningFilePage.FingerprintId = dummyVariantFingerprintId;
					}
				}

				fingerprintId = dummyVariantFingerprintId;
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Inserts the Fingerprint before building the VariantFingerprint, so the link reads
		/// fingerprint.Id as it stands after that insert. When activate is null, Active keeps its
		/// default.
		/// </summary>
		private Fingerprint CreateAndInsertVariantFingerprint( int profileId, int supplierId, bool? activate = null)
		{
			var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

			var fingerprint = new Fingerprint();
			fingerprint.IsDummy = true;
			fingerprint.Name = "";
			fingerprint.ProfileId = profileId;
			if(activate.HasValue)
			{
				fingerprint.Active = activate.Value;
			}
			fingerprintService.Insert( fingerprint);

			var variantFingerprint = new VariantFingerprint()
			                         {
				                         SupplierId = supplierId, Fingerprint = fingerprint, FingerprintId = fingerprint.Id
			                         };
			fingerprintService.Insert( variantFingerprint);

			return fingerprint;
		}
	}
}
