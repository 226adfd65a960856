/*
 * Finds a supplier number from tax numbers on a recognition document. GetSupplierNoByTaxNo gathers
 * the document's tax-number OCR items and adds a freeform "TaxNo" supplier result. It narrows them
 * through blacklist sorting and IBAN filtering, then looks them up through the receiver address
 * configuration for the client and profile. A supplier number is returned only when exactly one
 * supplier remains after the debtor-disabled check; otherwise null comes back. Whatever the
 * outcome, the finally block records the collected tax numbers as numbered "TaxNo" results on the
 * document.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services
{
	public class TaxNoSupplierService : ServiceBase.ServiceBase, ITaxNoSupplierService, IService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(VatIdSupplierService));

		public string GetSupplierNoByTaxNo(MultiPageResultReader reader, Profile profile,
			RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes,
			int clientId, bool writeNumberToResults)
		{
			// The document's own list is used when present, so the freeform item added below lands
			// in document.DocumentValues.TaxNumbers itself.
			List<OcrItem> taxIds = document.DocumentValues.TaxNumbers;

			if (taxIds == null)
				taxIds = new List<OcrItem>();

			AddFreeformValueToList(document, taxIds);

			if (taxIds.Count == 0)
			{
				return null;
			}

			// This keeps the unfiltered list, freeform item included, so the finally block writes
			// every candidate, even those that SortOut or FilterByIbans drop later.
			var ocrItemsForFreeform = taxIds;

			try
			{
				// Extract tax numbers in desired order and ignore black listed strings
				var removedTaxNumbers = new List<string>();

				var clientService = ServiceFactory.Get<IClientService>();
				// Entries matching the profile's negative tax number setting are dropped, and
				// their strings come back in removedTaxNumbers for the final WriteFieldToDocument
				// call.
				taxIds = SupplierFinderTools.SortOut(
					profile,
					"TaxNo",
					taxIds, clientId,
					clientService,
					ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeTaxNos, out removedTaxNumbers);

				if (taxIds == null || taxIds.Count == 0)
				{
					return null;
				}

				taxIds = SupplierFinderTools.FilterByIbans(document, taxIds);

				if (taxIds == null || taxIds.Count == 0)
				{
					return null;
				}

				var addressService = ServiceFactory.Get<IAddressService>();
				// Without a receiver address configuration that names a tax number column there is
				// nothing to query, so the search ends.
				var config = addressService.GetAddressConfig(clientId, profile.Id, AddressType.Receiver);
				if (config == null)
				{
					return null;
				}

				if (string.IsNullOrEmpty(config.Data.TaxNoColumn))
				{
					return null;
				}

				// The setting defaults to true, so the search runs unless the profile turns it
				// off; the VAT ID search reads the same setting.
				if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.FIND_SUPPLIER_BY_VATID_OR_TAXNO,
					true))
				{
					_log.InfoFormat("Sender Search by TAXNO is disabled!");
					return null;
				}

				var finder = new SupplierFinderTools();
				finder.TryGetLocationFilter(profile, document, out var partLocation, out string filterModification);

				bool isUseNormalizeFields =
					profile.GetCustomSettingValue(
						ProfileCustomSettingConstants.NORMALIZE_TAXNO_IN_DB_ON_QUERY, false);

				// The result is keyed by supplier number, with the matching OCR items as values;
				// the queried column gets a "Normalized" prefix, so a column named TaxNo is
				// searched as NormalizedTaxNo.
				var possibleSuppliersByTaxNoDict
					= finder.GetPossibleSupplierNumbersFromDatabase(
						taxIds,
						config,
						clientId,
						filterModification,
						"Normalized" + config.Data.TaxNoColumn,
						false,
						DateTime.MinValue,
						document,
						recognitionAddressTypes,
						isUseNormalizeFields);

				if (possibleSuppliersByTaxNoDict == null || possibleSuppliersByTaxNoDict.Count == 0)
				{
					return null;
				}

				System.Collections.Generic.Dictionary<string, List<OcrItem>> possibleSuppliersDict =
					possibleSuppliersByTaxNoDict;
				taxIds = possibleSuppliersByTaxNoDict
					.SelectMany(ocrItem => ocrItem.Value)
					.ToList();
				// Proposals are written before WriteFinalNumbersToResult, so they remain even when
				// that step fails and the method returns null.
				SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(document,
					possibleSuppliersDict);

				if (writeNumberToResults)
				{
					if (!finder.WriteFinalNumbersToResult(possibleSuppliersByTaxNoDict,
						profile, document, clientId, config.Data, "TaxNo", null))
					{
						return null;
					}
				}

				if (possibleSuppliersByTaxNoDict.Count == 0)
				{
					// Nothing to do
					return null;
				}


				possibleSuppliersDict = SupplierFinderTools.CheckForDebitorDisabled(profile, possibleSuppliersDict);
				if (possibleSuppliersDict.Count == 0)
				{
					return null;
				}

				// Dictionary keys are unique, so the group count equals the entry count; more than
				// one supplier is treated as a conflict.
				var possibleSuppliersGroups = possibleSuppliersDict.GroupBy(x => x.Key).ToList();

				if (possibleSuppliersGroups.Count() > 1)
				{
					if (writeNumberToResults)
					{
						const string logMessageStart = "Conflict by TAXNO for: ";
						SupplierFinderTools.WriteSupplierConflictLog(document, logMessageStart,
							possibleSuppliersGroups.Select(x => x.Key));
					}

					return null; // Multiple suppliers
				}


				var possibleSupplier = possibleSuppliersDict.First();

				SupplierFinderTools.WriteFieldToDocument(possibleSupplier.Value, document, "TaxNo",
					removedTaxNumbers);

				return possibleSupplier.Key;
			}
			finally
			{
				// This runs on every exit, including the early null returns and exceptions.
				WriteTaxIdResults(document, clientId, ocrItemsForFreeform);
			}
		}

		/// <summary>
		/// If the document has a linked "TaxNo" supplier result, a clone of its OCR item is
		/// appended with ModifiedText set to Text without spaces, so "12 345 678" becomes
		/// "12345678".
		/// </summary>
		private static void AddFreeformValueToList(RecognitionDocument document, List<OcrItem> taxIds)
		{
			if (document.SupplierResults != null)
			{
				RecognitionResult taxNoResult = document.SupplierResults.GetResult("TaxNo");
				if (taxNoResult != null && taxNoResult.LinkedOcrItem != null)
				{
					if (taxIds == null)
						taxIds = new List<OcrItem>();

					OcrItem freeformTaxNo = taxNoResult.LinkedOcrItem.Clone();
					freeformTaxNo.ModifiedText = freeformTaxNo.Text.Replace(" ", "");
					taxIds.Add(freeformTaxNo);
				}
			}
		}

		/// <summary>
		/// Adds each qualifying item as a new result under the first free key from "TaxNo1" to
		/// "TaxNo20".
		/// </summary>
		private static void WriteTaxIdResults(RecognitionDocument document, int clientId, List<OcrItem> taxIdBySupplierNumberDict)
		{
			if (taxIdBySupplierNumberDict == null)
				return;

			// Any result key starting with "TaxNo" counts, including the plain "TaxNo" field and
			// earlier numbered results.
			var existingResults = document.Results.Where(x => x.Key.StartsWith("TaxNo")).Select(x => x.Value.Text).ToList();

			int resultIndex = 1;
			foreach (var ocrItem in taxIdBySupplierNumberDict)
			{
				// Only texts of 13 to 31 characters are written: a length of 12 is skipped, 13 is
				// kept and 32 is skipped.
				if (ocrItem.Text.Length <= 12 || ocrItem.Text.Length >= 32)
				{
					continue;
				}

				if (existingResults.Contains(ocrItem.Text) || existingResults.Contains(ocrItem.ModifiedText) || existingResults.Any(x => string.Equals(x, ocrItem.Text)))
				{
					continue;
				}

				// resultIndex is not reset between items, so each item resumes at the last slot
				// checked; once the index passes 20, the remaining items are not written.
				while (resultIndex <= 20)
				{
					string taxIdKey = "TaxNo" + resultIndex;

					if (!document.Results.ContainsKey(taxIdKey))
					{
						RecognitionResult taxIdResult = new RecognitionResult();
						taxIdResult.LinkedOcrItem = ocrItem;
						taxIdResult.Text = ocrItem.ModifiedText;
						taxIdResult.InternalValue = ocrItem.ModifiedText;
						taxIdResult.Page = ocrItem.Page;
						taxIdResult.Region = ocrItem.Region;
						taxIdResult.ClientId = clientId;
						taxIdResult.FieldName = taxIdKey;
						taxIdResult.RecognitionSource = RecognitionSource.Location_LeftRight;

						document.Results.Add(taxIdKey, taxIdResult);

						// Both forms are recorded so that a later duplicate in the list is
						// skipped.
						existingResults.Add(ocrItem.Text);
						existingResults.Add(ocrItem.ModifiedText);

						break;
					}

					resultIndex++;
				}
			}
		}
	}
}
