/*
 * Wraps the address web service for reading and saving addresses. GetAll, GetByVendorKey and
 * GetByCustomerKey each build a search Address, which is empty or carries a vendor or customer
 * filter, and pass it to GetAddresses. GetAddresses asks LoadTab for a fixed field selection. Save
 * sends a single address and turns the result and the message texts into a JalretorResultMessage.
 * Every call builds its service proxy inside a lambda, so RetryLogic.Run can repeat the whole call
 * with a new proxy.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorAddress;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class AddressService
    {
        public static Address[] GetAll(string session)
        {
            // No filter field is set on this search object, so the search is not limited to vendor
            // or customer addresses.
            var searchObject = new Address();
            var addresses = GetAddresses(session, searchObject);
            return addresses;
        }

        public static Address[] GetByVendorKey(string session, string vendorAccountKey)
        {
            var searchObject = new Address
            {
                VendorAccAddress = true,
                VendorAccAddressSpecified = true,
                VendorAccount = vendorAccountKey
            };

            var addresses = GetAddresses(session, searchObject);
            return addresses;
        }

        public static Address[] GetByCustomerKey(string session, string customerAccountKey)
        {
            var searchObject = new Address
            {
                CustomerAccAddress = true,
                CustomerAccAddressSpecified = true,
                CustomerAccount = customerAccountKey
            };

            var addresses = GetAddresses(session, searchObject);
            return addresses;
        }

        private static Address[] GetAddresses(string session, Address searchObject)
        {
            // Builds the field selection passed to LoadTab: each field marked "Y" is requested
            // from the service.
            AddressUsedFields fields_to_load = new AddressUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.Street = "Y";
            fields_to_load.Town = "Y";
            fields_to_load.AddressNumber = "Y";
            fields_to_load.Country = "Y";
            fields_to_load.EMail = "Y";
            fields_to_load.Fax = "Y";
            fields_to_load.FirstName = "Y";
            fields_to_load.Homepage = "Y";
            fields_to_load.Name1 = "Y";
            fields_to_load.POBox = "Y";
            fields_to_load.POBoxPostcode = "Y";
            fields_to_load.POBoxTown = "Y";
            fields_to_load.Postcode = "Y";
            fields_to_load.Telephone = "Y";
            fields_to_load.VendorAccAddress = "Y";
            fields_to_load.VendorAccount = "Y";
            fields_to_load.AddressNumber = "Y";
            fields_to_load.CustomerAccount = "Y";
            fields_to_load.Addresstype = "Y";

            Func<Address[]> function = () =>
            {
                // The proxy is created and disposed inside the lambda, so every retry attempt
                // opens its own connection. The messages returned by the server are not examined
                // here.
                using (var service = new JalretorAddress.AddressService().CorrectURL())
                {
                    var result = service.LoadTab(session, searchObject, 0, fields_to_load, null, out var messages);
                    result.Print();
                    return result;
                }
            };

            return RetryLogic<Address[]>.Run(function);
        }

        public static JalretorResultMessage Save(string session, Address addressToSave)
        {
            Func<JalretorResultMessage> function = () =>
            {
                using (var service = new JalretorAddress.AddressService().CorrectURL())
                {
                    var result = service.Save(session, addressToSave, 0, null, out var resultString, out var messages);
                    // The raw save result is kept together with just the Text of each server
                    // message.
                    return new JalretorResultMessage(result, messages.Select(m => m.Text));
                }
            };

            return RetryLogic<JalretorResultMessage>.Run(function);
        }
    }
}
