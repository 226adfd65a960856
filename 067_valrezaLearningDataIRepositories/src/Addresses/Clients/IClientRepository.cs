/*
 * Declares a disposable repository contract for Client records. It offers boolean-returning
 * insert, delete and update, single lookups by id, name or external number, list queries, and
 * upkeep of the links between clients and addresses.
 */
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses.Clients;

namespace valreza.Learning.Data.IRepositories.Addresses.Clients
{
    public interface IClientRepository : IRepository, System.IDisposable
    {
        bool Insert(Client client);
        bool Delete(Client client);
        bool Update(Client client);

        Client GetById(int clientId);
        Client GetByName(string name);
        Client GetByExternalNumber(string number);

        List<Client> GetClients();

        void AddAddressToClient(int addressId, int clientId);
        List<ClientAddress> GetAddressesForClient(int clientId);
        List<Client> GetClientsByProfile(int profileId);
        /// <summary>
        /// Takes the client id under the name p; the next member takes the same argument for the
        /// address config mappings.
        /// </summary>
        void DeleteAddressMappingsForClient(int p);
        void DeleteAddressConfigMappingsForClient(int p);

        /// <returns>true, if supplier is an customer of the client identified by <see cref="clientId"/>, otherwise false</returns>
        bool IsSupplierAttachedToClient(int supplierId, int clientId);

        /// <summary>
        /// Marked obsolete, so each call raises a compiler warning; the result nests string-keyed
        /// dictionaries down to string lists.
        /// </summary>
        [System.Obsolete]
        Dictionary<string, Dictionary<string, List<string>>> GetClientMessages();

        [System.Obsolete]
        Dictionary<int, List<int>> GetFieldsToIgnoreForClients();
    }
}
