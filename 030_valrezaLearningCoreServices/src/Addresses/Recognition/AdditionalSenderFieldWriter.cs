/*
 * Copies sender master data onto a recognized document once a supplier is known.
 * WriteAdditionalSenderFieldsToDocument reads the final SupplierRefId result, loads the client's
 * sender address config, fetches the matching contact through the contact service and hands each
 * non-empty address value to CreateFinalResult. CreateFinalResult resolves the target field
 * definition and adds a final result to the container's recognition document, so each written
 * value sits alongside the results produced by recognition. Services are resolved from the Ninject
 * kernel on each call rather than held in fields.
 */
using System;

using valreza.Learning.Domain.ValueObjects.Recognition;

using valreza.CaptureThis.Common.Recognition;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{

	public class AdditionalSenderFieldWriter
	{
		private static ILog _log = LogManager.GetLogger(typeof(AdditionalSenderFieldWriter));

		/// <summary>
		/// Does nothing unless container.Supplier is set; a null container throws
		/// ArgumentNullException. After that, every exit is silent except a missing address config,
		/// which is logged as an error.
		/// </summary>
		public void WriteAdditionalSenderFieldsToDocument(RecognitionContainer container)
		{
			if (container == null) throw new ArgumentNullException("container");
			if (container.Supplier != null)
			{
				IAddressService addressService = (IAddressService)IoC_Kernel.Kernel.Instance.Get<IAddressService>();
				IFieldService fieldService = (IFieldService)IoC_Kernel.Kernel.Instance.Get<IFieldService>();
				Domain.Entities.Recognition.Field senderIdField = fieldService.GetFieldByInternalName("SupplierRefId");
				// The contact lookup key is the text of the final SupplierRefId result; without
				// such a result there is nothing to look up, so the method ends.
				RecognitionResult supplierRefIdResultFinal = container.RecognitionDocument.GetFinalResult(senderIdField);
				if (supplierRefIdResultFinal == null) return;
				AddressConfig addressCfg = addressService.GetAddressConfig(container.ClientId, AddressType.Sender);
				if (addressCfg == null)
				{
					_log.Error($"Für die clientId {container.ClientId} ist keine AddressConfig vorhanden");
					return;
				}
				IContactService contactService = (IContactService)IoC_Kernel.Kernel.Instance.Get<IContactService>();
				// The contact is resolved by client, sender address type, profile id, the config's
				// Data and the supplier reference text. A null contact, or a contact without an
				// address, ends the method with no fields written.
				ContactContainer contact = contactService.GetContact(container.ClientId, AddressType.Sender, container.Profile.Id, addressCfg.Data, supplierRefIdResultFinal.Text);
				if (contact == null) return;
				if (contact.Address == null) return;

				// Only non-empty values are written. Each numbered address property maps to a
				// field name whose suffix is one lower: Iban2 goes to SenderIbanFromDatabase1 and
				// Iban5 to SenderIbanFromDatabase4. The first value uses the name without a
				// suffix.
				if (!String.IsNullOrEmpty(contact.Address.Iban)) CreateFinalResult(container, "SenderIbanFromDatabase", contact.Address.Iban);
				if (!String.IsNullOrEmpty(contact.Address.Iban2)) CreateFinalResult(container, "SenderIbanFromDatabase1", contact.Address.Iban2);
				if (!String.IsNullOrEmpty(contact.Address.Iban3)) CreateFinalResult(container, "SenderIbanFromDatabase2", contact.Address.Iban3);
				if (!String.IsNullOrEmpty(contact.Address.Iban4)) CreateFinalResult(container, "SenderIbanFromDatabase3", contact.Address.Iban4);
				if (!String.IsNullOrEmpty(contact.Address.Iban5)) CreateFinalResult(container, "SenderIbanFromDatabase4", contact.Address.Iban5);

				if (!String.IsNullOrEmpty(contact.Address.Accountno)) CreateFinalResult(container, "SenderBankAccountFromDatabase", contact.Address.Accountno);
				if (!String.IsNullOrEmpty(contact.Address.Accountno2)) CreateFinalResult(container, "SenderBankAccountFromDatabase1", contact.Address.Accountno2);
				if (!String.IsNullOrEmpty(contact.Address.Accountno3)) CreateFinalResult(container, "SenderBankAccountFromDatabase2", contact.Address.Accountno3);
				if (!String.IsNullOrEmpty(contact.Address.Accountno4)) CreateFinalResult(container, "SenderBankAccountFromDatabase3", contact.Address.Accountno4);
				if (!String.IsNullOrEmpty(contact.Address.Accountno5)) CreateFinalResult(container, "SenderBankAccountFromDatabase4", contact.Address.Accountno5);

				if (!String.IsNullOrEmpty(contact.Address.BankCode)) CreateFinalResult(container, "SenderBankCodeFromDatabase", contact.Address.BankCode);
				if (!String.IsNullOrEmpty(contact.Address.BankCode2)) CreateFinalResult(container, "SenderBankCodeFromDatabase1", contact.Address.BankCode2);
				if (!String.IsNullOrEmpty(contact.Address.BankCode3)) CreateFinalResult(container, "SenderBankCodeFromDatabase2", contact.Address.BankCode3);
				if (!String.IsNullOrEmpty(contact.Address.BankCode4)) CreateFinalResult(container, "SenderBankCodeFromDatabase3", contact.Address.BankCode4);
				if (!String.IsNullOrEmpty(contact.Address.BankCode5)) CreateFinalResult(container, "SenderBankCodeFromDatabase4", contact.Address.BankCode5);

				if (!String.IsNullOrEmpty(contact.Address.TaxNo)) CreateFinalResult(container, "SenderTaxIdFromDatabase", contact.Address.TaxNo);
				if (!String.IsNullOrEmpty(contact.Address.VatId)) CreateFinalResult(container, "SenderVatIdFromDatabase", contact.Address.VatId);

				// Name, street, zip and city go to the plain Sender* fields rather than the
				// FromDatabase ones.
				if (!String.IsNullOrEmpty(contact.Address.Name)) CreateFinalResult(container, "SenderName", contact.Address.Name);
				if (!String.IsNullOrEmpty(contact.Address.Street)) CreateFinalResult(container, "SenderStreet", contact.Address.Street);
				if (!String.IsNullOrEmpty(contact.Address.Zip)) CreateFinalResult(container, "SenderZip", contact.Address.Zip);
				if (!String.IsNullOrEmpty(contact.Address.City)) CreateFinalResult(container, "SenderCity", contact.Address.City);
			}
		}

		/// <summary>
		/// Builds one field-sourced RecognitionResult holding value and adds it as a final result.
		/// The field is looked up first by internal name and then through GetField with the same
		/// string. If both return null, the result carries only the raw fieldName, with no id or
		/// internal name.
		/// </summary>
		private static void CreateFinalResult(RecognitionContainer container, string fieldName, string value)
		{
			RecognitionResult result = new RecognitionResult(RecognitionSource.Field);
			
			IFieldService fieldService = (IFieldService)IoC_Kernel.Kernel.Instance.Get<IFieldService>();
			Domain.Entities.Recognition.Field field = fieldService.GetFieldByInternalName(fieldName);
			if (field == null)
			{
				field = fieldService.GetField(fieldName);
			}
			if (field != null)
			{
				result.FieldName = field.Name;
				result.FieldId = field.Id;
				result.InternalNameOfField = field.InternalName;
			}
			else
			{
				result.FieldName= fieldName;
			}

			result.ClientId = container.ClientId;
			result.Set(value);
			// The final result is keyed by result.FieldName. That is the field's Name when a
			// definition was found, not the internal name passed in, so a field found for
			// SenderCity is stored under whatever its Name holds.
			container.RecognitionDocument.AddFinalResult(result.FieldName, result);
		}
	}
}
