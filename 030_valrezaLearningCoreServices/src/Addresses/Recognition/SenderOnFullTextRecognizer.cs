/*
 * Tries to find the document's sender from its full text when no supplier reference was
 * recognized. Recognize is gated by a profile setting and by an empty SupplierRefId final result.
 * It then runs WordFromDatabaseParser three times to fill the BillZipCode, BillStreet and
 * BillCompany fields from database columns, checking a profile time limit between runs. When all
 * three fields have a result, it loads the sender address config and search cache for the client
 * and profile and queries rows whose Name column matches the recognized company text.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public class SenderOnFullTextRecognizer : ServiceBase.ServiceBase, ISenderOnFullTextRecognizer
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SenderOnFullTextRecognizer));

		public SenderOnFullTextRecognizer()
		{
		}

		/// <summary>
		/// Any exception is logged and swallowed, so callers never see a failure. The finally block
		/// logs the finished message on every exit, including the early returns that happen before
		/// the started message.
		/// </summary>
		public void Recognize(RecognitionContainer recognitionContainer)
		{
			try
			{
				if (recognitionContainer == null) return;
				if (recognitionContainer.RecognitionDocument == null) return;
				if (recognitionContainer.RecognitionDocument.SupplierResults == null) return;

				var profile = recognitionContainer.Profile;
				// Recognition is opt-in: the setting defaults to false, so profiles without it
				// skip this step.
				if (!profile.GetCustomSettingValue(Recognition_UseSenderOnFullTextRecognition, false))
				{
					return;
				}

				var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
				var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
				// Without a SupplierRefId field definition there is no way to tell whether a
				// sender is already known, so the method stops.
				if (supplierRefIdField == null) return;
				var supplierRefIdFieldResult = recognitionContainer.RecognitionDocument.GetFinalResult(supplierRefIdField);
				// A final SupplierRefId result that already has a value stops recognition; a
				// missing or blank result lets it run.
				if (supplierRefIdFieldResult != null && !string.IsNullOrWhiteSpace(supplierRefIdFieldResult.Text))
				{
					return;
				}

				_log.InfoFormat("SenderOnFullTextRecognizer: Started");
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				// The time limit is in minutes, 5 when the profile does not set it. It is checked
				// only after the zip and street passes, so once those are done the company pass
				// always runs.
				var maxMinutes = profile.GetCustomSettingValue(Recognition_MaxAddressRecognitionTimeForDocumentInMinutes, 5);
				var parser = new WordFromDatabaseParser();

				const string zipCodeFieldInternalName = "BillZipCode";
				const string streetFieldInternalName = "BillStreet";
				const string companyFieldInternalName = "BillCompany";

				// Each call takes the container, a database column name and the internal name of
				// the field to fill. The order zip, street, company lets the time check cut off
				// the later passes.
				parser.Recognize(recognitionContainer, "Plz", zipCodeFieldInternalName);
				if (stopwatch.Elapsed.Minutes > maxMinutes)
				{
					_log.WarnFormat("Absendererkennung nach {0} abgebrochen", stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());
					return;
				}
				parser.Recognize(recognitionContainer, "Straße", streetFieldInternalName);
				if (stopwatch.Elapsed.Minutes > maxMinutes)
				{
					_log.WarnFormat("Absendererkennung nach {0} abgebrochen", stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());
					return;
				}
				parser.Recognize(recognitionContainer, "Name", companyFieldInternalName);

				if (recognitionContainer.RecognitionDocument != null)
				{
					var allResults = recognitionContainer.RecognitionDocument.SupplierResults;
					if (allResults != null)
					{
						// A result is taken from the supplier results first and from the final
						// results otherwise. All three must be present before the database search,
						// so a missing street alone skips it.
						var cityRecognitionResult = allResults.GetResult(zipCodeFieldInternalName) ?? recognitionContainer.RecognitionDocument.GetFinalResult(zipCodeFieldInternalName);
						var streetRecognitionResult = allResults.GetResult(streetFieldInternalName) ?? recognitionContainer.RecognitionDocument.GetFinalResult(streetFieldInternalName);
						var companyRecognitionResult = allResults.GetResult(companyFieldInternalName) ?? recognitionContainer.RecognitionDocument.GetFinalResult(companyFieldInternalName);
						if (cityRecognitionResult != null && streetRecognitionResult != null && companyRecognitionResult != null)
						{
							var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
							AddressConfig addressCfg = addressService.GetAddressConfig(recognitionContainer.ClientId, profile.Id, AddressType.Sender);
							// The cache is fetched for the config's id, the sender type, the
							// client and the profile, with false as the flag argument.
							IDatabaseSearchCache cache = addressService.GetDatabaseSearchCacheForAddressConfig(addressCfg.Id, AddressType.Sender, recognitionContainer.ClientId, false, profile.Id);
							var searchClientIds = new List<int>
							{
									recognitionContainer.ClientId
							};
							// The search is limited to the recognizing client's id and matches the
							// Name column against the company text.
							List<ValueRow> suppliers = cache.GetByColumnValue("Name", companyRecognitionResult.Text, searchClientIds, null);

							foreach (ValueRow supplier in suppliers)
							{

							}
						}
					}
				}

				stopwatch.Stop();
				_log.InfoFormat($"SenderOnFullTextRecognizer {stopwatch.ElapsedMilliseconds}ms");
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
			finally
			{
				_log.InfoFormat("SenderOnFullTextRecognizer: Finished");
			}
		}
	}
}
