/*
 * Picks the variant fingerprint of a recognized supplier and assigns it to every page of the
 * document. The public RunVariantFingerprintRecognition resolves the analyzer into
 * _variantFpAnalyzer. When variant recognition is off but supplier learning is on, it calls the
 * private overload, which loads the supplier's variant fingerprints, keeps those of the profile
 * and lets the analyzer choose the best match across all pages. The public method must run first,
 * because the private one reads _variantFpAnalyzer.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public class VariantFingerprintRecognitionService : ServiceBase.ServiceBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(VariantFingerprintRecognitionService));
		/// <summary>
		/// Set on each public call and read by the private overload.
		/// </summary>
		private IFingerprintAnalyzerService _variantFpAnalyzer;

		public void RunVariantFingerprintRecognition(Supplier supplier, Profile profile, RecognitionDocument currentDocument, 
			RecognitionSettings recognitionSettings)
		{
			_variantFpAnalyzer = ServiceFactory.Get<IFingerprintAnalyzerService>();
			// With RecognizeSupplierByVariant set, this method only logs and leaves the page
			// fingerprints untouched.
			if (recognitionSettings.RecognizeSupplierByVariant)
			{
				_log.Debug("Variantenfingerprints sind aktiv");
			}
			else if (profile.EnableSupplierLearningRecognition)
			{
				_log.Debug("Variantenfingerprints sind NICHT aktiv -> Variante wird über Absender geladen!");
				bool processedAnyPageWithoutTraining = false;
				var variantFp = RunVariantFingerprintRecognition(supplier, profile, currentDocument.OcrResults, currentDocument.Mode, profile.VectorFingerprintConfig);
				if (variantFp == null)
				{
					_log.Info($"Kein Fingerprint wurde ermittelt!");
				}
				else
				{
                    _log.Info($"FingerprintId: {variantFp.Id} wurde ermittelt!");
                }
				foreach (var recognitionPage in currentDocument.Pages.Values)
				{
					// A page whose stored fingerprint differs from the new result counts as
					// changed, including a null stored value against a match.
					if (recognitionPage.FingerprintByVariantFingerprint?.Fingerprint != variantFp)
					{
						processedAnyPageWithoutTraining = true;
					}

					// Every page gets the same value, with Id and FingerprintId both set to the
					// fingerprint's id. When there is no match, the page's variant is cleared.
					recognitionPage.FingerprintByVariantFingerprint = variantFp == null ? null
						: new Learning.Domain.Entities.Recognition.VariantFingerprint { Id = variantFp.Id, FingerprintId = variantFp.Id, SupplierId = supplier.Id, Fingerprint = variantFp };
					if (_log.IsDebugEnabled)
					{
						var variantFpID = variantFp != null ? variantFp.Id : -1;
						_log.Debug($"Variante {variantFpID} Seite {recognitionPage.Page} "); 
					}
				}

				// If any page changed, the document's TrainingAlreadyExecuted flag is cleared.
				if (processedAnyPageWithoutTraining)
				{
					if (currentDocument.TrainingAlreadyExecuted)
					{
						currentDocument.TrainingAlreadyExecuted = false;
					}
				}
			}
			else
			{
				_log.Warn("Keine Absender Fingerprints aktiv!");
			}
		}

		/// <summary>
		/// Returns null unless the supplier is set with a positive id and the profile allows
		/// supplier learning. Training mode loads all variant fingerprints of the supplier, and
		/// other modes load only the active ones; the call in this class never passes variantFps,
		/// so that load always happens there. If the service returns none, a message is logged, as
		/// an error for sender groups and a warning otherwise. If only other profiles' fingerprints
		/// exist, null is returned without a log.
		/// </summary>
		private IFingerprint RunVariantFingerprintRecognition(Supplier supplier, Profile profile, MultiPageResultReader ocrResults, 
			ManagerMode mode, VectorFingerprintConfiguration config, List<IFingerprint> variantFps = null)
		{
			if (supplier != null && supplier.Id > 0 && profile.EnableSupplierLearningRecognition)
			{
				var fpService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
				if (variantFps == null)
				{
					bool requiresAllFingerprints = mode == ManagerMode.Training;
					if (requiresAllFingerprints)
					{
						variantFps = fpService.GetAllVariantFingerprintsForSupplier(supplier.Id);
					}
					else
					{
						variantFps = fpService.GetActiveVariantFingerprintsForSupplier(supplier.Id);
					}
				}
				if (variantFps != null && variantFps.Any())
				{
					variantFps = variantFps.Where(c => c.ProfileId == profile.Id).ToList();
					if (variantFps.Count > 0)
					{ 
						// The analyzer compares the OCR pages with the candidates, and the id of
						// the best match over all pages is loaded back through the fingerprint
						// service.
						IFingerprintDocumentResults result = _variantFpAnalyzer.Recognize(ocrResults, variantFps, config);
						IFingerprint variantMatchingFingerprintForDoc = fpService.GetFingerprint(result.BestMatchingFingerprintIdForAllPages);
						return variantMatchingFingerprintForDoc;
					}
				}
				else
				{
					string offFpText = string.Format("Es wurde der Absender " + supplier.FullName + " ohne Fingerprint erkannt");
					if (supplier.IsSenderGroup)
					{
						_log.Error(offFpText);	
					}
					else
					{
						_log.Warn(offFpText);
					}
				}
			}
			return null;
		}


	}
}
