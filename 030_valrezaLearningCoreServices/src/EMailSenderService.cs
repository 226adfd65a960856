/*
 * Looks up a sender number for an e-mail document by matching its sender address against the
 * configured e-mail column of the sender address data. The address is taken from the final result
 * of the EmailFrom field, or from the supplier results' BilleMail field if that result is missing
 * or blank. The lookup itself is delegated to SupplierFinderTools, which receives the address as a
 * single OCR item together with the profile's location filter. A sender counts as found only when
 * exactly one number matches, and that number can optionally be written into the document's
 * results.
 */
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services
{
	/// <summary>
	/// Service, das alle notwendigen Schritte zur Ermittlung des Absenders in der E-Mail abwickelt.
	/// </summary>
	public class EMailSenderService : ServiceBase.ServiceBase, IEmailSenderService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(EMailSenderService));


		#region Public Methods

		/// <summary>
		/// Versucht den Absender einer E-Mail Rechnung anhand der E-Mail ID(From oder ReplyTo) zu finden
		/// </summary>
		/// <param name="recognitionContainer"></param>
		/// <param name="recognitionAddressTypes"></param>
		/// <param name="fieldService"></param>
		/// <param name="writeNumberBySenderEmailToResults"></param>
		/// <returns></returns>
		public string GetSenderByEmail(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes, IFieldService fieldService, bool writeNumberBySenderEmailToResults)
		{
			// An empty string means no sender was found, while null is returned only when writing
			// a found number to the results fails.
			string senderByEmail = "";

			// If no EmailFrom field is defined, the method returns the empty string without any
			// lookup.
			Field fieldResultByEmail = fieldService.GetFieldByInternalName("EmailFrom");
			if (fieldResultByEmail != null)
			{
				var recognitionResultEmailFrom = recognitionContainer.RecognitionDocument.GetFinalResult(fieldResultByEmail);
				// The fallback is used for a missing result and also for one whose text is empty
				// or whitespace.
				if (recognitionResultEmailFrom == null || string.IsNullOrWhiteSpace(recognitionResultEmailFrom.Text))
				{
					RecognitionResultSetBase supplierResults = recognitionContainer.RecognitionDocument.SupplierResults;
					if (supplierResults != null && supplierResults.Fields.ContainsKey("BilleMail"))
						recognitionResultEmailFrom = supplierResults.Fields["BilleMail"];
				}

				if (recognitionResultEmailFrom != null && !string.IsNullOrWhiteSpace(recognitionResultEmailFrom.Text))
				{
					IAddressService addressService = ServiceFactory.Get<IAddressService>();

					AddressConfig addressConfig = addressService.GetAddressConfig(recognitionContainer.ClientId, recognitionContainer.Profile.Id, AddressType.Sender);
					// Without a configured e-mail column there is nothing to match against, so the
					// result stays empty.
					if (!string.IsNullOrWhiteSpace(addressConfig.Data.EmailColumn))
					{
						var supplierFinderTools = new SupplierFinderTools();
						// Wrapping the address as one OCR item, with identical text and modified
						// text, lets the database search built for recognized text be reused.
						var ocrItems = new List<OcrItem>
						{
							new OcrItem
							{
								Text = recognitionResultEmailFrom.Text,
								ModifiedText = recognitionResultEmailFrom.Text
							}
						};

						// Only the location filter is used here; the method's return value and
						// first out value are discarded.
						supplierFinderTools.TryGetLocationFilter(recognitionContainer.Profile, recognitionContainer.RecognitionDocument, out _, out var locationFilter);

						var possibleSupplierNumbersByEmail = supplierFinderTools.GetPossibleSupplierNumbersFromDatabase(ocrItems, addressConfig, recognitionContainer.ClientId, locationFilter, addressConfig.Data.EmailColumn, false, System.DateTime.MinValue, recognitionContainer.RecognitionDocument, recognitionAddressTypes);
						// Zero or several candidate numbers are treated as ambiguous and leave the
						// result empty.
						if (possibleSupplierNumbersByEmail != null && possibleSupplierNumbersByEmail.Count == 1)
						{
							senderByEmail = possibleSupplierNumbersByEmail.Keys.First();
							if (writeNumberBySenderEmailToResults)
							{
								// The found number is discarded if the write fails, so callers
								// cannot mistake an unwritten match for a success.
								if (!supplierFinderTools.WriteFinalNumbersToResult(possibleSupplierNumbersByEmail, recognitionContainer.Profile, recognitionContainer.RecognitionDocument, recognitionContainer.ClientId, addressConfig.Data, "Email"))
									return null;
							}
						}
					}
				}
			}

			return senderByEmail;
		}
		#endregion
	}
}
