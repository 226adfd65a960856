/*
 * Combines receiver recognition results from several sources into one container of number results.
 * Learning-based recognition runs first. In Import mode, freeform results are added only when no
 * result comes from a learning source. The distinct recognized numbers, minus those with the
 * debitor prefix, are resolved to client ids, which a profile setting decides whether to pass on
 * to object recognition. Object results are then appended, or replace all earlier results when the
 * overwrite setting is on.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public class ReceiverMainRecognitionService : ServiceBase.ServiceBase, IReceiverMainRecognitionService
	{
		public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
		{
			AddressResultContainer result = new AddressResultContainer();

			// The receiver names are reordered on the shared container before any recognizer reads
			// it, so each later service sees the fixed order.
			ReceiverNameOrderFixLogic.FixOrderOfReceiverNames(recognitionContainer);

			var recognitionService = IoC_Kernel.Kernel.Instance.Get<IReceiverLearningRecognitionService>();
			var learningContainer = recognitionService.Recognize(recognitionContainer, recognitionAddressTypes);

			if (learningContainer != null)
			{
				result.NumberResults.AddRange(learningContainer.NumberResults);
			}

			if (recognitionContainer.Mode == CaptureThis.Common.ManagerMode.Import)
			{
				if (!result.NumberResults.Any(x => x.RecognitionSource.IsLearning()))
				{
					var freeform = IoC_Kernel.Kernel.Instance.Get<IReceiverFreeformRecognitionService>();
					var freeformContainer = freeform.Recognize(recognitionContainer, recognitionAddressTypes);

					if (freeformContainer != null)
						result.NumberResults.AddRange(freeformContainer.NumberResults);
				}
			}

			var objectRecognizer = new ReceiverObjectRecognitionService();
			var personRecNumbers = result.NumberResults.Select(x => x.Text).Distinct().ToList();
			List<int> personIds = new List<int>();

			if (personRecNumbers.Any())
			{
				// check debitor-option
				var debitorPrefix = recognitionContainer.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");

				var clientService = ServiceFactory.Get<IClientService>();
				foreach (var personNumber in personRecNumbers)
				{
					// Numbers that start with the debitor prefix (default "D") are skipped, so
					// they never become client ids.
					if (personNumber.StartsWith(debitorPrefix))
						continue;

					var client = clientService.GetByExternalNumber(personNumber);
					if (client != null)
					{
						personIds.Add(client.Id);
					}
				}
			}

			var behaviour = recognitionContainer.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.CLIENT_RECOGNITIONRESULT_USAGEBEHAVIOUR_IN_OBJECTRECOGNITION, "OFF");
			// With "OFF", or with "SINGLE" and two or more matched clients, object recognition
			// gets null instead of the ids. With "SINGLE" and zero or one id, or with any other
			// value, the list is passed as built.
			if (behaviour.Equals("OFF") || (behaviour.Equals("SINGLE") && personIds.Count > 1))
			{
				personIds = null;
			}

			var objectResult = objectRecognizer.Recognize(recognitionContainer, personIds, null);
			if (objectResult != null && objectResult.NumberResults.Any())
			{
				bool overwriteLearning = recognitionContainer.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.CLIENT_OVERWRITE_BY_OBJECTRECOGNITION, false);
				if (overwriteLearning)
				{
					// Clearing drops the learning and freeform results, so only the object results
					// remain.
					result.NumberResults.Clear();
				}
				result.NumberResults.AddRange(objectResult.NumberResults);
			}

			return result;
		}
	}
}
