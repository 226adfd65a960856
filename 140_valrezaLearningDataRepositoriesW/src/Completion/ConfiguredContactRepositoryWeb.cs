/*
 * Looks up configured contacts and supplier names through IConfiguredContactRepository by
 * forwarding each proxy-backed query to WebConnection.Proxy with its arguments in order. A contact
 * is addressed by client id, supplier number, profile id and AddressType. ContactExists answers
 * yes or no for that key, and Load returns the matching ContactContainer. The constructor requires
 * an IAddressConnectionConfiguration and routes it through Setup, which code inside the assembly
 * can call again to replace the stored configuration.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Addresses;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Data.Repositories.Web.Completion
{
    public partial class ConfiguredContactRepositoryWeb : IConfiguredContactRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfiguredContactRepositoryWeb));

        /// <summary>
        /// Assigned only through Setup, which rejects null, so this field is never null once
        /// construction has completed.
        /// </summary>
        private IAddressConnectionConfiguration _addressConnectionConfiguration;

        /// <summary>
        /// Delegates to Setup so that construction and any later reconfiguration share one null
        /// check.
        /// </summary>
        public ConfiguredContactRepositoryWeb(IAddressConnectionConfiguration addressConnectionConfiguration)
        {
            Setup(addressConnectionConfiguration);
        }

        /// <summary>
        /// Throws ArgumentNullException before assigning, so a failed re-call leaves the previously
        /// stored configuration in place rather than clearing it.
        /// </summary>
        internal void Setup(IAddressConnectionConfiguration addressConnectionConfiguration)
        {
            if (addressConnectionConfiguration == null) throw new ArgumentNullException("addressConnectionConfiguration");
            _addressConnectionConfiguration = addressConnectionConfiguration;
        }

        public bool ContactExists(int clientId, string supplierNumber, int profileId, AddressType addressType)
        {
            return WebConnection.Proxy.ContactExists(clientId, supplierNumber, profileId, addressType);
        }

        /// <summary>
        /// Load maps to the proxy's GetContactContainer. Its four key arguments keep the same order
        /// as ContactExists.
        /// </summary>
        public ContactContainer Load(int clientId, string supplierNumber, int profileId, AddressType addressType)
        {
            return WebConnection.Proxy.GetContactContainer(clientId, supplierNumber, profileId, addressType);
        }


        /// <summary>
        /// In this signature, addressType comes before profileId and profileId is last, whereas
        /// ContactExists and Load take profileId third. The proxy call mirrors this signature's
        /// order exactly.
        /// </summary>
        public List<ContactContainer> GetContacts(int clientId, string supplierNumber,
            string supplierName, string supplierStreet, string supplierZip, string supplierCity, AddressType addressType, int profileId)
        {

            return WebConnection.Proxy.GetContacts(clientId, supplierNumber, supplierName, supplierStreet, supplierZip, supplierCity, addressType, profileId);
        }

        /// <summary>
        /// Passes both filter lists, the profile id and the address type to the proxy, and returns
        /// its string-to-string dictionary as received without merging anything here.
        /// </summary>
        public Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds,
                                                           int profileId, AddressType addressType)
        {
            return WebConnection.Proxy.GetSupplierNames(supplierNumbers, clientIds, profileId, addressType);
        }

        public Dictionary<string, string> GetContacts()
        {
            throw new NotImplementedException();
        }

        public List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, string supplierCountry, AddressType addressType, int profileId)
        {
            throw new NotImplementedException();
        }
    }
}
