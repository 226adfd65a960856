/*
 * Declares contact lookup and upkeep for an address connection. Each call is scoped by client id,
 * address type, profile id and the connection configuration, and the two events report duplicate
 * addresses and inserted or updated addresses.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.CaptureThis.Common.Addresses;

namespace valreza.Learning.Core.IServices
{
    public interface IContactService : IService
    {
        /// <summary>
        /// GetContact and ContactExists select by supplier number, while GetContacts searches by
        /// number, name, street, zip and city.
        /// </summary>
        ContactContainer GetContact(int clientId, AddressType addressType, int profileId,
            IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber);

        bool ContactExists(int clientId, AddressType addressType, int profileId,
            IAddressConnectionConfiguration addressConnectionConfiguration, string supplierNumber);

        /// <summary>
        /// Insert and update return a bool and can skip the duplicate search through
        /// ignoreDuplicateSearch.
        /// </summary>
        bool UpdateContact(int clientId, AddressType addressType, int profileId,
            IAddressConnectionConfiguration addressConnectionConfiguration, ContactContainer contactContainer,
            bool ignoreDuplicateSearch);

        List<ContactContainer> GetContacts(int clientId, AddressType addressType, int profileId,
            IAddressConnectionConfiguration addressConnectionConfiguration, string number, string name,
            string street, string zip, string city);

        bool InsertContact(int clientId, AddressType addressType, int profileId,
            IAddressConnectionConfiguration addressConnectionConfiguration, ContactContainer contactContainer,
            bool ignoreDuplicateSearch);

        event DuplicateAddressesFoundEventHandler DuplicateAddressesFound;
        event AddressInsertedOrUpdatedEventHandler AddressInsertedOrUpdated;
    }
}
