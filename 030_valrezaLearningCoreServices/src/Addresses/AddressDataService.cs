/*
 * Works out the receiver and the supplier of a document from a company number and a personal
 * account number. The value-row overload passes the rows' keys to the string overload. That
 * overload checks the input type and the company and finds the client by external number. It then
 * loads the receiver from a value-list search cache and the supplier through the supplier service.
 * Incoming documents treat the company as receiver and the personal account as supplier, and any
 * other known type swaps these roles. Failures are logged and give an empty AddressData or a null
 * Receiver or Supplier.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Core.Services.Addresses
{
    /// <summary>
    /// Service for find address informations written as imp. part of the content
    /// </summary>
    public class AddressDataService : IAddressDataService
    {
        private readonly ISupplierService _supplierService;
        private readonly IValueListService _valueListService;
        private readonly IClientService _clientService;

        public AddressDataService(ISupplierService supplierService, IValueListService valueListService, IClientService clientService)
        {
            _supplierService = supplierService;
            _valueListService = valueListService;
            _clientService = clientService;
        }

        /// <summary>
        /// Simplefied Data search without supplier with only given fields
        /// </summary>
        /// <returns>AddressData of supplier and receiver</returns>
        public AddressData GetAddressData(DocumentInputType documentInputType, IValueRow companyValueRow, IValueRow personalAccountValueRow)
        {
            // A null row gives a null key; a null company then ends in the blank-company check
            // below, which returns an empty AddressData.
            string company = companyValueRow?.Key;
            string personal = personalAccountValueRow?.Key;
            return GetAddressData(documentInputType, company, personal);
        }

        /// <summary>
        /// Simplefied Data search without supplier with only given fields
        /// </summary>
        /// <returns>AddressData of supplier and receiver</returns>
        public AddressData GetAddressData(DocumentInputType documentInputType, string companyNo, string personalAccount)
        {
            // define DocumentInputType
            if (documentInputType == DocumentInputType.Unknown)
            {
                _log.Warn($"No AddressData possible by DocumentInputType={documentInputType}");
                return new AddressData();
            }

            // company
            if (string.IsNullOrWhiteSpace(companyNo))
            {
                // The company is blank here, so the log can only name the personal account.
                _log.Warn("No Client set to search for " + personalAccount);
                return new AddressData();
            }

            // The client is looked up with the number as given; the prefixed form from
            // SetCompanyPrefix is used only for the receiver and supplier lookups.
            var client = _clientService.GetByExternalNumber(companyNo);
            if (client == null)
            {
                _log.Error("Client for '" + companyNo + "' not found");
                return new AddressData();
            }

            IValueRow receiver;
            Supplier supplier;
            // The prefixed number serves as the receiver key for incoming documents and as the
            // supplier number otherwise.
            string company = SetCompanyPrefix(companyNo);
            if (documentInputType == DocumentInputType.Incoming)
            {
                receiver = LoadReceiver(company, client);
                supplier = LoadSupplier(personalAccount, client);
            }
            else // Documentinput = Output => reverses
            {
                // Reached for every input type other than Unknown and Incoming, so the personal
                // account becomes the receiver key and the company the supplier number.
                receiver = LoadReceiver(personalAccount, client);
                supplier = LoadSupplier(company, client);
            }

            return new AddressData
            {
                Receiver = receiver,
                Supplier = supplier
            };
        }

        /// <summary>
        /// Prepends OrganizationvalreZaAddressType.Client unless IsClient accepts the number as it
        /// stands, in which case it is returned unchanged.
        /// </summary>
        private static string SetCompanyPrefix(string companyNo)
        {
            if (!OrganizationvalreZaAddressType.IsClient(companyNo))
                return OrganizationvalreZaAddressType.Client + companyNo;
            return companyNo;
        }

        /// <summary>
        /// Loads the supplier with the specified number.
        /// </summary>
        private Supplier LoadSupplier(string supplierNumber, Client client)
        {
            try
            {
                // The search is limited to the client's profile and id and to AddressType.Sender.
                var supplier = _supplierService.GetSupplier(supplierNumber, client.ProfileId, client.Id, AddressType.Sender);

                // A null result is passed back after only a warning; a missing entity reported by
                // exception is logged as an error and also gives null.
                if (supplier == null)
                    _log.Warn("LoadSupplier failed for Supplier:" + supplierNumber + " and Client:" + client.ExternalNumber);

                return supplier;
            }
            catch (EntityNotFoundException)
            {
                _log.Error("LoadSupplier failed for Supplier:" + supplierNumber + " and Client:" + client.ExternalNumber);
                return null;
            }
        }

        /// <summary>
        /// Loads the receiver of the invoice (a client)
        /// </summary>
        private IValueRow LoadReceiver(string company, Client client)
        {
            // The receiver is searched in the "ReceiverOrganizationvalreZa3" value list, limited
            // to the current client's entries.
            var valueList = _valueListService.TryGetValueListByName("ReceiverOrganizationvalreZa3");

            // The null-conditional call makes a null cache yield a null receiver, which then takes
            // the warning path below.
            var receiver = _valueListService.CreateDatabaseSearchCache(valueList, false)?.GetEntryByKey(company, client.Id, null, false);

            if (receiver == null)
            {
                _log.Warn("LoadReceiver failed for Company:" + company + " and Client:" + client.ExternalNumber);
            }

            return receiver;
        }

        /// <summary>
        /// One static logger is shared by all instances, including the static helper.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressDataService));
    }
}
