/*
 * Imports client records from a DataTable named "FIRMAORGANISATIONSEBENE3" and keeps each client's
 * first address and sender record in step with it. For each row, the factory builds a
 * FlatImportAddressRow. The client is looked up by its external number, or a new one is built if
 * none is found, and is then saved. Its first address, or a new one, is filled by FillAddress,
 * saved, linked to the client and used for the sender record. Any exception in a row is logged and
 * the loop moves on to the next row. FillAddress can also be called on its own, and by default it
 * leaves existing values alone when the incoming field is blank.
 */
using System;
using System.Linq;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using System.Data;

namespace valreza.ImportExport.ExternalDataImport
{
	public class ClientSynchronizer : IClientSynchronizer
	{
		/// <summary>
		/// The logger is shared by every instance and is also handed to
		/// NormalizeAddressForDatabase, so normalization messages go to the same log.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(ClientSynchronizer));
		private readonly IClientService _clientService;
		private readonly IAddressService _addressService;
		private readonly IProfileService _profileService;
		private readonly IFlatImportAddressRowFactory _flatImportAddressRowFactory;

		public ClientSynchronizer(IClientService clientService, IAddressService addressService, IProfileService profileService)
		{
			_clientService = clientService;
			_addressService = addressService;
			_profileService = profileService;
			// The row factory is created here rather than passed in, so every synchronizer uses
			// the same FlatImportAddressRowFactory type.
			_flatImportAddressRowFactory = new FlatImportAddressRowFactory();
		}

		public void ImportClients(DataTable loadedDataTable)
		{
			// A table with any other name is ignored without logging anything.
			if(loadedDataTable.TableName == "FIRMAORGANISATIONSEBENE3")
			{
				// The default profile is fetched once and reused for every row, both as the
				// ProfileId of new clients and for the sender record.
				var profile = _profileService.GetDefaultProfile();
				for(int i = 0; i < loadedDataTable.Rows.Count; i++)
				{
					try
					{
						FlatImportAddressRow flatImportAddressRow = _flatImportAddressRowFactory.CreateFlatAddressRow(loadedDataTable, i, profile);
						var clients = _clientService.GetByExternalNumber(flatImportAddressRow.Nummer);
						// Null means no client has this external number. An existing client keeps
						// its stored name and numbers, because the row values are copied only into
						// a new client.
						if(clients == null)
						{
							clients = new Client
							{
								Name = flatImportAddressRow.Name,
								ExternalNumber = flatImportAddressRow.Nummer,
								ExternalNumber2 = flatImportAddressRow.Nummer2,
								ProfileId = profile.Id,
								AdditionalInformation = string.Empty
							};
						}
						// The client is saved before clients.Id is read for the address lookup
						// below.
						_clientService.InsertOrUpdate(clients);
						var addresses = _clientService.GetAddressesForClient(clients.Id);
						// Only the first stored address is updated, so any further addresses of
						// the client are left unchanged. A client with no address gets a fresh
						// Address.
						var address = addresses.FirstOrDefault() ?? new Address();
						FillAddress(flatImportAddressRow, address);
						_addressService.InsertOrUpdate(address);
						// This runs for reused addresses as well as new ones, so the link is
						// requested again on every import.
						_clientService.AddAddressToClient(address, clients);
						_addressService.CreateOrUpdateSender4Client(profile, address, clients);
					}
					catch (Exception e)
					{
						// Logging and continuing means one bad row does not stop the rest. Steps
						// already done for the failing row, such as saving the client, are not
						// undone here.
						Log.Error(e);
					}
				}
			}
		}

		/// <summary>
		/// Every field follows the same pattern. With doNotOverrideExistingValuesWithNull true,
		/// which is the default, a null, empty or whitespace source leaves the target field as it
		/// is. With the flag false, every field is overwritten, even with null or blank values.
		/// </summary>
		public void FillAddress(FlatImportAddressRow addressToImport, Address addressToUpdate, bool doNotOverrideExistingValuesWithNull = true)
		{
			if (addressToImport == null)
			{
				throw new ArgumentNullException("addressToImport");
			}

			if (addressToUpdate == null)
			{
				throw new ArgumentNullException("addressToUpdate");
			}
			
			// Name
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Company))
				addressToUpdate.Name = addressToImport.Company;

			// Company takes priority, and Name is used only when Company is blank. For example,
			// Company "  " with Name "Meyer" gives "Meyer". With the flag false, the first
			// statement writes the blank Company and this one then replaces it with Name, even if
			// Name is null.
			if (string.IsNullOrWhiteSpace(addressToImport.Company) && (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Name)))
				addressToUpdate.Name = addressToImport.Name;

			// Account
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer))
				addressToUpdate.Accountno = addressToImport.Kontonummer;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer2))
				addressToUpdate.Accountno2 = addressToImport.Kontonummer2;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer3))
				addressToUpdate.Accountno3 = addressToImport.Kontonummer3;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer4))
				addressToUpdate.Accountno4 = addressToImport.Kontonummer4;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Kontonummer5))
				addressToUpdate.Accountno5 = addressToImport.Kontonummer5;

			// Each of the five account, bank code and IBAN slots maps one to one to the target
			// slot with the same index, so a value is never moved into a free slot.
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl))
				addressToUpdate.BankCode = addressToImport.Bankleitzahl;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl2))
				addressToUpdate.BankCode2 = addressToImport.Bankleitzahl2;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl3))
				addressToUpdate.BankCode3 = addressToImport.Bankleitzahl3;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl4))
				addressToUpdate.BankCode4 = addressToImport.Bankleitzahl4;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Bankleitzahl5))
				addressToUpdate.BankCode5 = addressToImport.Bankleitzahl5;

			// IDs
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.UmsatzsteuerId))
				addressToUpdate.VatId = addressToImport.UmsatzsteuerId;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Steuernummer))
				addressToUpdate.TaxNo = addressToImport.Steuernummer;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN))
				addressToUpdate.Iban = addressToImport.IBAN;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN2))
				addressToUpdate.Iban2 = addressToImport.IBAN2;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN3))
				addressToUpdate.Iban3 = addressToImport.IBAN3;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN4))
				addressToUpdate.Iban4 = addressToImport.IBAN4;
			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.IBAN5))
				addressToUpdate.Iban5 = addressToImport.IBAN5;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Straße))
			{
				addressToUpdate.Street = addressToImport.Straße;
			}

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Ort))
				addressToUpdate.City = addressToImport.Ort;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Land))
				addressToUpdate.Country = addressToImport.Land;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.PLZ))
				addressToUpdate.Zip = addressToImport.PLZ;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Email))
				addressToUpdate.EMail = addressToImport.Email;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Telefon))
				addressToUpdate.PhoneNo = addressToImport.Telefon;

			if (!doNotOverrideExistingValuesWithNull || !string.IsNullOrWhiteSpace(addressToImport.Fax))
				addressToUpdate.FaxNo = addressToImport.Fax;

			// Normalization runs only after all fields are assigned, so it sees the final merged
			// values.
			addressToUpdate.NormalizeAddressForDatabase(Log);
		}
	}
}
