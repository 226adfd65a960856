/*
 * Finds a supplier number from VAT IDs on a recognition document, following the same sorting, IBAN
 * filtering, configuration check and normalized-column lookup as the tax number search, but under
 * the "SalesTaxNo" and VatId names. Unlike that search, it adds no freeform value and filters
 * before the try block. So the finally block writes only the VAT IDs that survived filtering, and
 * the early returns write nothing. For non-scanner input, candidates whose VAT ID belongs to one
 * of the client's own addresses are removed before the supplier is chosen, and such a value is
 * stored as the final "ReceiverVatId" result.
 */
using valreza.AF.Common.Extensions;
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
using valreza.CaptureThis.Common.Doctypes;
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;

namespace valreza.Learning.Core.Services
{
	public class VatIdSupplierService : ServiceBase.ServiceBase, IVatIdSupplierService, IService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(VatIdSupplierService));

		public string GetSupplierNoByVatId(MultiPageResultReader reader, Profile profile, RecognitionDocument document,
			List<OrganizationvalreZaAddressType> recognitionAddressTypes, int clientId, bool writeNumberToResults)
		{
			// Document extracted vat ids
			List<OcrItem> vatIds = document.DocumentValues.VatIds;

			if (vatIds == null || vatIds.Count == 0)
			{
				return null;
			}

			// Extract VatIds in desired order and ignore black listed strings
			var removedVatIds = new List<string>();

			var clientService = ServiceFactory.Get<IClientService>();
			// Entries matching the profile's negative VAT ID setting are dropped, and their
			// strings come back in removedVatIds for WriteFieldToDocument at the end.
			vatIds = SupplierFinderTools.SortOut(
				profile,
				"SalesTaxNo",
				vatIds, clientId,
				clientService,
				ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeVatIds, out removedVatIds);

			if (vatIds == null || vatIds.Count == 0)
			{
				return null;
			}

			vatIds = SupplierFinderTools.FilterByIbans(document, vatIds);

			if (vatIds == null || vatIds.Count == 0)
			{
				return null;
			}

			// This holds the filtered list, so WriteVatIdResults never writes entries removed by
			// SortOut or FilterByIbans.
			var foundVatIds = vatIds;

			try
			{
				// Load the configuration for recognition
				var addressService = ServiceFactory.Get<IAddressService>();
				var config = addressService.GetAddressConfig(clientId, profile.Id, AddressType.Receiver);

				if (config == null)
				{
					return null;
				}

				if (string.IsNullOrEmpty(config.Data.VatIdColumn))
				{
					return null;
				}

				// The setting defaults to true and is shared with the tax number search.
				if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.FIND_SUPPLIER_BY_VATID_OR_TAXNO,
					true))
				{
					_log.InfoFormat("Sender Search by VATID is disabled!");
					return null;
				}

				var finder = new SupplierFinderTools();
				finder.TryGetLocationFilter(profile, document, out var partLocation, out string filterModification);

				bool isUseNormalizeFields =
					profile.GetCustomSettingValue(
						ProfileCustomSettingConstants.NORMALIZE_VATID_IN_DB_ON_QUERY, false);

				// The queried column gets a "Normalized" prefix, so a column named VatId is
				// searched as NormalizedVatId; the result maps supplier numbers to matching OCR
				// items.
				var possibleSuppliersByVatIdDict = finder.GetPossibleSupplierNumbersFromDatabase(vatIds,
					config,
					clientId, filterModification,
					"Normalized" + config.Data.VatIdColumn,
					false,
					DateTime.MinValue,
					document,
					recognitionAddressTypes,
					isUseNormalizeFields);

				if (possibleSuppliersByVatIdDict == null || possibleSuppliersByVatIdDict.Count == 0)
				{
					return null;
				}

				System.Collections.Generic.Dictionary<string, List<OcrItem>> possibleSuppliersDict = possibleSuppliersByVatIdDict;

				// possibleSuppliersDict is the same dictionary object, so
				// RemoveVatIdFromClientResults shrinks what the proposal, result writing and count
				// check below all see.
				if (document.DocumentInputType != DocumentInputType.Scanner)
				{
					RemoveVatIdFromClientResults(clientId, possibleSuppliersDict, document);
				}

				vatIds = possibleSuppliersByVatIdDict
					.SelectMany(ocrItem => ocrItem.Value)
					.ToList();

				SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(document, possibleSuppliersDict);

				if (writeNumberToResults)
				{
					// Unlike the tax number search, the location part from TryGetLocationFilter is
					// passed on here.
					if (!finder.WriteFinalNumbersToResult(possibleSuppliersByVatIdDict,
						profile, document, clientId, config.Data, "VatId", partLocation))
					{
						return null;
					}
				}

				if (possibleSuppliersByVatIdDict.Count == 0)
				{
					// Nothing to do
					return null;
				}


				possibleSuppliersDict = SupplierFinderTools.CheckForDebitorDisabled(profile, possibleSuppliersDict);

				if (!possibleSuppliersDict.Any())
				{
					return null;
				}

				// Keys are unique, so more than one group means several distinct suppliers
				// matched; this counts as a conflict and yields null.
				var possibleSuppliersGroups = possibleSuppliersDict.GroupBy(x => x.Key).ToList();

				if (possibleSuppliersGroups.Count() > 1)
				{
					if (writeNumberToResults)
					{
						const string logMessageStart = "Conflict by VATID for: ";
						SupplierFinderTools.WriteSupplierConflictLog(document, logMessageStart,
							possibleSuppliersGroups.Select(x => x.Key));
					}

					return null; // Multiple suppliers
				}

				if (possibleSuppliersDict.Count > 0)
				{
					var possibleSupplier = possibleSuppliersDict.First();

					// The matched items are written as the "SalesTaxNo" field, along with the
					// strings SortOut removed.
					SupplierFinderTools.WriteFieldToDocument(possibleSupplier.Value, document, "SalesTaxNo", removedVatIds);

					return possibleSupplier.Key;
				}

				return null;
			}
			finally
			{
				WriteVatIdResults(document, clientId, foundVatIds);
			}
		}

		/// <summary>
		/// Works like the tax number writer but uses "SalesTaxNo1" to "SalesTaxNo20", sets
		/// ProfileId, and judges length on a normalized text.
		/// </summary>
		private static void WriteVatIdResults(RecognitionDocument document, int clientId, List<OcrItem> foundVatIds)
		{
			if (foundVatIds == null)
				return;

			var existingResults = document.Results.Where(x => x.Key.StartsWith("SalesTaxNo")).Select(x => x.Value.Text).ToList();

			int resultIndex = 1;
			foreach (var ocrItem in foundVatIds)
			{
				// Length is measured after RemoveSpecialChars, yet Text and ModifiedText are
				// stored unchanged; normalized lengths from 10 to 14 pass, so 9 is skipped, 14 is
				// kept and 15 is skipped.
				string normalizedText = ocrItem.Text.RemoveSpecialChars(true);
				if (normalizedText.Length < 10 || normalizedText.Length >= 15)
				{
					continue;
				}

				if (existingResults.Contains(ocrItem.Text) || existingResults.Contains(ocrItem.ModifiedText) || existingResults.Any(x => string.Equals(x, ocrItem.Text)))
				{
					continue;
				}

				// The slot index carries over between items; once it passes 20, the remaining VAT
				// IDs are not written.
				while (resultIndex <= 20)
				{
					string vatIdKey = "SalesTaxNo" + resultIndex;

					if (!document.Results.ContainsKey(vatIdKey))
					{
						RecognitionResult vatIdResult = new RecognitionResult();
						vatIdResult.LinkedOcrItem = ocrItem;
						vatIdResult.Text = ocrItem.ModifiedText;
						vatIdResult.InternalValue = ocrItem.ModifiedText;
						vatIdResult.Page = ocrItem.Page;
						vatIdResult.Region = ocrItem.Region;
						vatIdResult.ClientId = clientId;
						vatIdResult.ProfileId = document.ProfileId;
						vatIdResult.FieldName = vatIdKey;
						vatIdResult.RecognitionSource = RecognitionSource.Location_LeftRight;

						document.Results.Add(vatIdKey, vatIdResult);
						existingResults.Add(ocrItem.Text);
						existingResults.Add(ocrItem.ModifiedText);
						break;
					}

					resultIndex++;
				}
			}
		}

		/// <summary>
		/// Compares every supplier entry with each client address VAT ID, lower-cased and stripped
		/// of special characters and whitespace. It removes the entries that
		/// ContainsValueFromClient reports as matching, then stores the first OCR item of the last
		/// removed entry as the "ReceiverVatId" final result.
		/// </summary>
		private static void RemoveVatIdFromClientResults(int clientId,
			Dictionary<string, List<OcrItem>> vatIdsBySupplierNumberDict, RecognitionDocument document)
		{
			var clientService =
				valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();

			// Load all addresses for client
			var clientAddresses = clientService.GetAddressesForClient(clientId);

			// containing Value for ReceiverVatId
			OcrItem writableItem = null;

			// strip client vatIds
			foreach (var clientAddress in clientAddresses)
			{
				var clientAddressVatId =
					clientAddress.VatId.RemoveSpecialCharsAndWhitespaces().ToLower();

				// Addresses without a usable VAT ID are skipped, since an empty value has nothing
				// to compare.
				if (string.IsNullOrWhiteSpace(clientAddressVatId))
					continue;

				// The entries are iterated over a snapshot, because removing from a Dictionary
				// while enumerating it directly throws InvalidOperationException.
				foreach (var vatIdKeyPair in vatIdsBySupplierNumberDict.ToList())
				{
					if (RemoveByClientValueHelper.ContainsValueFromClient(vatIdKeyPair, clientAddressVatId))
					{
						// This is overwritten on every match, so the item from the last removed
						// entry is the one written.
						writableItem = vatIdKeyPair.Value.FirstOrDefault();
						vatIdsBySupplierNumberDict.Remove(vatIdKeyPair.Key);
					}
				}
			}

			if (writableItem != null)
			{
				var recResult = writableItem.ToRecognitionResult("ReceiverVatId", 100);
				document.AddFinalResult(recResult);
			}
		}
	}
}
