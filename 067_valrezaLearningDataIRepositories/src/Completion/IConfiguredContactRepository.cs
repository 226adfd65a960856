/*
 * Declares lookup of configured contacts by client, supplier number, profile and address type. It
 * covers an existence check, a load, a supplier name map and contact searches. Unlike the other
 * repository contracts here it extends neither IRepository nor IDisposable.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Data.IRepositories.Completion
{
    /// <summary>
    /// Contract of ConfiguredContactRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IConfiguredContactRepository
    {
        bool ContactExists(int clientId, string supplierNumber, int profileId, AddressType addressType);
        ContactContainer Load(int clientId, string supplierNumber, int profileId, AddressType addressType);
        Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds, int profileId, AddressType addressType);
        Dictionary<string, string> GetContacts();
        /// <summary>
        /// The two search overloads differ only by the supplierCountry argument.
        /// </summary>
        List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, AddressType addressType, int profileId);
        List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet, string supplierZip, string supplierCity, string supplierCountry, AddressType addressType, int profileId);
    }
}
