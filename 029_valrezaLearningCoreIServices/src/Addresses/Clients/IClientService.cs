using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses.ImportExport;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Addresses.Clients
{
    /// <summary>
    /// Provides methods for accessing clients.
    /// </summary>
    public interface IClientService : IService
    {
        #region CreateGet

        /// <summary>
        /// Creates an client via sql insert.
        /// </summary>
        /// <param name="client">Client to create in database.</param>
        /// <returns>Returns if the client has been created.</returns>
        bool Insert(Client client);

        /// <summary>
        /// Soft deletes an client via sql update and updates cache. ("Deleted" flag to true)
        /// </summary>
        /// <param name="client">Client to remove from database.</param>
        /// <returns>Returns if the client has been removed.</returns>
        bool Delete(Client client);

        /// <summary>
        /// Performs an sql update of an client and updates cache.
        /// </summary>
        /// <param name="client">Client to update in database.</param>
        /// <returns>Returns if the client has been updated.</returns>
        bool Update(Client client);

        /// <summary>
        /// Returns an client by its is.
        /// </summary>
        /// <param name="id">Id of the client.</param>
        /// <returns>Returns the client.</returns>
        Client Get(int id);

        /// <summary>
        /// Gets a client by its name. Not case-sensitive, but will also retrieve
        /// not deleted clients!
        /// </summary>
        /// <param name="name">Name of the client.</param>
        /// <returns>Returns the found client, otherwise null.</returns>
        Client GetByName(string name);

        /// <summary>
        /// Give external number to get a client.
        /// </summary>
        /// <param name="clientExternalNumber">External number to find client.</param>
        /// <returns>Client with the given external number.</returns>
        Client GetByExternalNumber(string clientExternalNumber);

        /// <summary>
        /// Maps a list of client external numbers to client ids.
        /// </summary>
        List<int> GetIdsByExternalNumbers(List<string> externalNumbers);

        /// <summary>
        /// Returns the client id for one external number.
        /// </summary>
        int GetIdByExternalNumber(string externalNumber);

        /// <summary>
        /// Gets all clients.
        /// </summary>
        /// <returns></returns>
        List<Client> GetClients();

        /// <summary>
        /// Returns the external numbers of all clients.
        /// </summary>
        List<string> GetExternalClientNumbers();

        /// <summary>
        /// Gets all clients with the specified profile id from the database and returns there relations i.e. the connected address.
        /// </summary>
        /// <param name="profileId">The id of the profile of which the clients should be loaded from the database.</param>
        List<Client> GetClientsByProfile(int profileId);

        /// <summary>
        /// Sets the address, with corresponding addressMapping, into the client securityTo to confederate the address to
        /// the correct client.
        /// </summary>
        /// <param name="address">The address to and into the client securityTo.</param>
        /// <param name="client">The client to add the address into.</param>
        void AddAddressToClient(Address address, Client client);

        /// <summary>
        /// Gets the addresses belonging to the client.
        /// </summary>
        /// <param name="clientId">The clientId of which the addresses are got.</param>
        /// <returns>The addresses belonging to the client.</returns>
        List<Address> GetAddressesForClient(int clientId);

        /// <summary>
        /// Inserts or updates the client, addressSender with addressMapping, as well as the coe2Profile functionality: Adding information
        /// about address connections for supplier, account, debitor for each profile, as well as a client number and the assigned address connections
        /// and external numbers.
        /// </summary>
        /// <param name="client">The client to insert or update.</param>
        /// <param name="clientAddresses">The addressSender AND addressMapping to insert or update. AddressMapping must be
        /// of type sender!</param>
        /// <param name="supplierConfig">The addressConnection for supplier the client should have. Has to be only ONE,
        /// since all profiles must have the same.</param>
        /// <param name="debitorConfig">The addressConnection for debitor the client should have. Has to be only ONE,
        /// since all profiles must have the same.</param>
        /// <param name="accountConfig">The addressConnection for account the client should have. Has to be only ONE,
        /// since all profiles must have the same.</param>
        void InsertOrUpdateClientInformations(Client client, List<Address> clientAddresses, AddressConfig supplierConfig,
            AddressConfig debitorConfig, AddressConfig accountConfig);

        /// <summary>
        /// Inserts or updates a client's address. AddressMapping is ignored here.
        /// </summary>
        /// <param name="client">The client of the client's address, which we want to store.</param>
        /// <param name="clientAddresses">Address (of client) + AddressMapping (of addressMapping belonging to address).</param>
        void InsertOrUpdateClientAddress(Client client, List<Address> clientAddresses);
        #endregion

        #region Cache
        /// <summary>
        /// Loads the client cache. When force is true, the cache is reloaded even if it is already
        /// filled.
        /// </summary>
        void InitCache(bool force);
        #endregion

        /// <summary>
        /// Checks whether the client is attached to the same addressConfig as other clients. If to other clients attached, returns list of those
        /// other clients to notify the user by doing something depending on the result. Can be used like a Precondition - if attached to other clients -> false.
        /// Also works for backup import checking for update.
        /// </summary>
        /// <param name="addressConfig">Address config to check for.</param>
        /// <param name="client">The client to check wheteher he uses the same addressConfigMapping or backupAddressConfigMapping</param>
        /// <returns>A list of clients the client is attached to, which all use either mapping or backupmapping from first given client.</returns>
        List<Client> IsAttachedToOtherClientAndHasChanged(AddressConfig addressConfig, Client client);

        /// <summary>
        /// Imports addressConfig-table depending on used type given by client with AddressConfigMapping to always import only for the client
        /// which uses the addressConfig (since multiple clients assign themselves to one addressConfig, to google from same table data - so we can assure importing
        /// only for the specified client). In case user chooses to import automatically - maybe new addressConfigMapping/and external number is set in database.
        /// Only available via client, because importing only suppliers/accounts.debitors is not possible, since everything is getting saved as receiver!
        /// </summary>
        /// <param name="addressConfig">The addressConfig to import from.</param>
        /// <param name="client">The client of the addressConfigMapping which uses the given addressConfig.</param>
        /// <param name="type">To decide which key should be the external number (supplierNumber for supplier, debitor,...). Via AddressMapping.</param>
        /// <param name="profile"></param>
        void ImportForClient(AddressConfig addressConfig, Client client, AddressType type, Profile profile);

        /// <summary>
        /// Exports the client's addresses of the given type through the address config.
        /// </summary>
        void ExportForClient(AddressConfig addressConfig, Client client, AddressType type);

        /// <summary>
        /// Raised during a client import when a decision from the user is needed before the import
        /// can go on.
        /// </summary>
        event ImportNeedsUserReactionEventHandler ImportNeedsUserReaction;

        /// <summary>
        /// Reports whether the client field is active for the profile.
        /// </summary>
        bool IsClientFieldActive(int profileId);

        /// <summary>
        /// Returns the field name, within the profile, that holds the supplier number.
        /// </summary>
        string GetSupplierNumberFieldName(int profileId);

        /// <summary>
        /// Returns the field name, within the profile, that holds the client number.
        /// </summary>
        string GetClientNumberFieldName(int profileId);

        /// <summary>
        /// Returns the field name, within the profile, that holds the debitor number.
        /// </summary>
        string GetDebitorNumberFieldName(int profileId);

        /// <summary>
        /// Returns the field name, within the profile, that holds the document type.
        /// </summary>
        string GetDocumenttypeFieldName(int profileId);

        /// <summary>
        /// Returns the profile's supplier number field as a Field object.
        /// </summary>
        Field GetSupplierNumberField(int profileId);

        /// <summary>
        /// Returns the profile's client number field as a Field object.
        /// </summary>
        Field GetClientNumberField(int profileId);

        /// <summary>
        /// Returns the profile's debitor number field as a Field object.
        /// </summary>
        Field GetDebitorNumberField(int profileId);

        /// <summary>
        /// Returns the profile's document type field as a Field object.
        /// </summary>
        Field GetDocumenttypeField(int profileId);

        /// <summary>
        /// Returns the profile's sender group field.
        /// </summary>
        Field GetSenderGroupField(int profileId);

        /// <summary>
        /// Resolves the client id of an archived file from its archive id.
        /// </summary>
        int GetClientIdForFile(string archiveId);

        /// <summary>
        /// Returns the document input type recorded for a completed archived file.
        /// </summary>
        DocumentInputType GetCompletedDocumentInputType(string archiveId);

        /// <summary>
        /// Returns the profile field that holds addresses of the given type.
        /// </summary>
        Field GetAddressField(AddressType addressType, int profileId);

        /// <summary>
        /// Reports whether the supplier is linked to the client.
        /// </summary>
        bool IsSupplierAttachedToClient(int supplierId, int clientId);
        /// <summary>
        /// Inserts the client, or updates it if it already exists.
        /// </summary>
        void InsertOrUpdate(Client client);

        /// <summary>
        /// Writes a client number into the container for the named document file.
        /// </summary>
        void CreateClientNumberInContainer(Workflow.Core.DocumentContainer container, string documentFilename);

        /// <summary>
        /// Get client messages as dictionary of strings
        /// </summary>
        /// <returns>{clientnumber : { language : messages}}</returns>
        Dictionary<string, Dictionary<string, List<string>>> GetClientMessages();

        /// <summary>
        /// Maps each client id to the field ids that are ignored for that client.
        /// </summary>
        Dictionary<int, List<int>> GetFieldsToIgnoreForClients();
    }
}
