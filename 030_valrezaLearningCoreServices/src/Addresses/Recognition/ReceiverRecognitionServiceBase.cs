/*
 * Supplies receiver-recognition subclasses with address configuration state and lookup helpers.
 * InitializeAddressConfiguration resolves the address service from the Ninject kernel, chooses the
 * client scope, and stores the matching AddressConfig and client id in fields. Initialize then
 * reads that stored config to fetch a database search cache, so it must run after a successful
 * InitializeAddressConfiguration. FillCompanyToRight widens a result's OCR match to the right.
 */
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public abstract class ReceiverRecognitionServiceBase : valreza.Learning.Core.ServiceBase.ServiceBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverRecognitionServiceBase));

		private AddressConfig _addressConfig;

		private int _clientId;

		public AddressConfig AddressConfig
		{
			get
			{
				return _addressConfig;
			}
		}

		public int ClientId
		{
			get
			{
				return _clientId;
			}
		}

		/// <summary>
		/// Returns true only when both a mapping and its config were found. On failure the config
		/// field is left null and an error is logged, which makes a later Initialize call return
		/// false.
		/// </summary>
		protected bool InitializeAddressConfiguration(Profile profile, AddressType addressType, Client client = null)
		{
			IAddressService service = IoC_Kernel.Kernel.Instance.Get<IAddressService>(new Ninject.Parameters.IParameter[0]);
			_clientId = 0;
			if (client != null)
			{
				_clientId = client.Id;
			}
			// The caller's type is captured before being overwritten because a Sender request
			// drops the client scope. For example, client 7 with Sender looks up the profile-level
			// mapping under client 0, while client 7 with Receiver looks up client 7.
			bool isAddressType_Sender = addressType == AddressType.Sender;
			// Both branches set Receiver, so the mapping lookup always uses the receiver type
			// whatever was passed in.
			if (_clientId > 0)
			{
				addressType = AddressType.Receiver;
			}
			else
			{
				addressType = AddressType.Receiver;
			}
			if (isAddressType_Sender)
			{
				_clientId = 0;
			}
			_addressConfig = null;
			AddressConfigMapping addressMapping = service.GetAddressConfigMapping(_clientId, profile.Id, addressType);
			if (addressMapping != null)
			{
				_addressConfig = service.GetAddressConfig(addressMapping.AddressConfigId);
			}
			else
			{
				if (_clientId > 0)
				{
					_log.ErrorFormat("AddressConfigMapping is missing for Profile: {0} and ClientId: {1} (Open and Save Client will fix this ERROR!)", (object)profile.Name, (object)_clientId);
				}
				else
				{
					_log.ErrorFormat("AddressConfigMapping is missing for Profile: {0} (Open and Save Profile will fix this ERROR!)", (object)profile.Name);
				}
			}
			return _addressConfig != null;
		}

		protected AddressType AddressTypeForReceiverRecognition(RecognitionContainer container)
		{
			AddressType addressType;
			// The profile setting defaults to false when absent, which yields Sender.
			if (container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, false))
			{
				addressType = AddressType.Receiver;
			}
			else
			{
				addressType = AddressType.Sender;
			}
			return addressType;
		}

		protected bool Initialize(Profile profile, int clientId, out IDatabaseSearchCache searchCache, AddressType addressType)
		{
			searchCache = null;
			if (_addressConfig == null)
			{
				_log.ErrorFormat("_addressConfig is null", new object[0]);
				return false;
			}
			else
			{
				IAddressService service = IoC_Kernel.Kernel.Instance.Get<IAddressService>(new Ninject.Parameters.IParameter[0]);
				// The cache is built from the config stored by InitializeAddressConfiguration, but
				// with the type and client id passed here rather than the stored client id.
				searchCache = service.GetDatabaseSearchCacheForAddressConfig(_addressConfig.Id, addressType, clientId, true, profile.Id);
				return true;
			}
		}

		public void FillCompanyToRight(RecognitionResult result, SinglePageResultReader reader)
		{
			OcrItem ocrItem = result.LinkedOcrItem;
			if (ocrItem != null)
			{
				// The limit passed to FillRight is twice the value from GetRightBorder, so 400
				// becomes 800.
				int rightBorder = ocrItem.GetRightBorder();
				OcrItem item = ocrItem.FillRight(reader, rightBorder * 2, true);
				// When FillRight finds nothing, the result keeps its original text, value and
				// region. Otherwise all four are replaced together so they stay consistent with
				// the new OCR item.
				if (item != null)
				{
					result.LinkedOcrItem = item;
					result.Text = item.Text;
					result.InternalValue = result.Text;
					result.Region = item.Region;
				}
			}
		}
	}
}
