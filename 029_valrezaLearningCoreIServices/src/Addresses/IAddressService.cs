using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses.ImportExport;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using valreza.Data;


namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Provides methods for reading and maintaining adressess.
    /// </summary>
    public interface IAddressService : IService
    {
        #region CreateGet

        /// <summary>
        /// Creates an address via sql insert.
        /// </summary>
        /// <param name="address">Address to create in database.</param>
        /// <returns>Returns if the address has been created.</returns>
        bool Insert(Address address);

        /// <summary>
        /// Performs an sql update of an address and updates cache.
        /// </summary>
        /// <param name="address">Address to update in database.</param>
        /// <returns>Returns if the address has been updated.</returns>
        bool Update(Address address);

        /// <summary>
        /// Soft deletes an address via sql update and updates cache. ("Deleted" flag to true)
        /// </summary>
        /// <param name="address">Address to remove from database.</param>
        /// <returns>Returns if the address has been removed.</returns>
        bool Delete(Address address);

        /// <summary>
        /// Get an address by its id.
        /// </summary>
        /// <param name="id">ID of the address.</param>
        /// <returns>Returns the address.</returns>
        Address GetById(int id);

        /// <summary>
        /// Gets one address from archive link.
        /// </summary>
        /// <param name="externalNumber">Address id of archive link.</param>
        /// <param name="clientId">Client id of archive link.</param>
        /// <param name="profileId"></param>
        /// <param name="addressType">Address type of archive link.</param>
        /// <returns>Returns the address.</returns>
        Address GetByClient(string externalNumber, int clientId, int profileId, AddressType addressType);


        #endregion

        #region Cache

        #region address mapping cache
        /// <summary>
        /// Initializes the address mapping cache for a specific client.
        /// </summary>
        /// <param name="forceReload">If true, the cache will be reloaded</param>
        /// <param name="clientId">The id of the <see cref="Client"/> to initialize the address mapping cache for.</param>
        void InitAddressMappingCache(bool forceReload = false, int clientId = -1);

        /// <summary>
        /// Initializes the address config mapping cache
        /// </summary>
        /// <param name="forceReload">If true, the cache will be reloaded</param>
        void InitAddressConfigMappingCache(bool forceReload = false);
        #endregion

        #region address cache
        /// <summary>
        /// Initializes the address cache for a specific client.
        /// </summary>
        /// <param name="forceReload">If true, the cache will be reloaded</param>
        /// <param name="clientId">The id of the <see cref="Client"/> to initialize the address cache for.</param>
        void InitAddressCache(bool forceReload = false, int clientId = -1);
        #endregion

        #endregion

        #region Backup
        /// <summary>
        /// Creates an address backup via sql insert.
        /// </summary>
        /// <param name="address">Address to create in database.</param>
        /// <returns>Returns if the address has been created.</returns>
        bool Insert(AddressBackup address);
        /// <summary>
        /// Performs an sql update of an address backup.
        /// </summary>
        /// <param name="address">Address to update in database.</param>
        /// <returns>Returns if the address has been updated.</returns>
        bool Update(AddressBackup address);
        /// <summary>
        /// Soft deletes an address backup via sql update. ("Deleted" flag to true)
        /// </summary>
        /// <param name="address">Address backup to remove from database.</param>
        /// <returns>Returns if the address backup has been removed.</returns>
        bool Delete(AddressBackup address);
        #endregion

        #region AddressMapping
        /// <summary>
        /// Creates an address mapping via sql insert.
        /// </summary>
        /// <param name="mapping">Address mapping to create in database.</param>
        /// <returns>Returns if the address mapping has been created.</returns>
        bool Insert(AddressMapping mapping);
        /// <summary>
        /// Performs an sql update of an address mapping and updates cache.
        /// </summary>
        /// <param name="mapping">Address mapping to update in database.</param>
        /// <returns>Returns if the address mapping has been updated.</returns>
        bool Update(AddressMapping mapping);
        /// <summary>
        /// Soft deletes an address mapping via sql update and updates cache. ("Deleted" flag to true)
        /// </summary>
        /// <param name="mapping">Address mapping to remove from database.</param>
        /// <returns>Returns if the address mapping has been removed.</returns>
        bool Delete(AddressMapping mapping);
        /// <summary>
        /// Returns address mappings by client and address type.
        /// </summary>
        /// <param name="clientId">ClientId of the mappings.</param>
        /// <param name="profileId"></param>
        /// <param name="type">AddressType of the mappings.</param>
        /// <returns>Returns the address mappings of specified type and client.</returns>
        List<AddressMapping> GetAddressMappingsByClientAndType(int clientId, int profileId, AddressType type);
        /// <summary>
        /// Returns an address mapping by client and address type.
        /// </summary>
        /// <param name="externalNumber">ExternalNumber of the mapping.</param>
        /// <param name="clientId">ClientId of the mappings.</param>
        /// <param name="profileId"></param>
        /// <param name="addressType">AddressType of the mappings.</param>
        /// <returns>Returns the first address mapping of specified type and client.</returns>
        AddressMapping GetAddressMappingsByClientAndType(string externalNumber, int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Returns address mapping by the externalNumber and the addressConfigMapping.
        /// </summary>
        /// <param name="externalNumber">ExternalNumber of the address mapping.</param>
        /// <param name="addressConfigMappingId">Id of the addressConfigMapping.</param>
        /// <returns>Returns address mapping by specified arguments.</returns>
        AddressMapping GetAddressMapping(string externalNumber, int addressConfigMappingId);
        /// <summary>
        /// Returns address mapping by the externalNumber.
        /// </summary>
        /// <param name="externalNumber">ExternalNumber of the address mapping.</param>
        /// <returns>Returns address mapping by specified arguments.</returns>
        AddressMapping GetAddressMapping(string externalNumber);
        /// <summary>
        /// Returns all address mappings by the supplierId.
        /// </summary>
        /// <param name="supplierId">SupplierId of the address mapping.</param>
        /// <returns>Returns address mapping by specified arguments.</returns>
        List<AddressMapping> GetAddressMappingsBySupplierId(int supplierId);
        /// <summary>
        /// Looks up one address mapping by supplier id, external number and client together. Unlike
        /// the other lookups it takes no profile or address config mapping id.
        /// </summary>
        AddressMapping GetAddressMapping(int supplierId, string externalNumber, int clientId);
        #endregion

        #region AddressConfig
        /// <summary>
        /// Creates an address connection via sql insert.
        /// </summary>
        /// <param name="config">Address connection to create in database.</param>
        /// <returns>Returns if the address connection has been created.</returns>
        bool Insert(AddressConfig config);
        /// <summary>
        /// Performs an sql update of an address connection and updates cache.
        /// </summary>
        /// <param name="config">Address connection to update in database.</param>
        /// <returns>Returns if the address connection has been updated.</returns>
        bool Update(AddressConfig config);
        /// <summary>
        /// Soft deletes an address connection via sql update and updates cache. ("Deleted" flag to true)
        /// </summary>
        /// <param name="config">Address connection to remove from database.</param>
        /// <returns>Returns if the address connection has been removed.</returns>
        bool Delete(AddressConfig config);
        /// <summary>
        /// Returns an address connection by client and address type.
        /// </summary>
        /// <param name="clientId">ClientId of the address connection.</param>
        /// <param name="addressType">AddressType of the address connection.</param>
        /// <returns>Returns address connection of specified type and client.</returns>
        AddressConfig GetAddressConfig(int clientId, AddressType addressType);
        /// <summary>
        /// Returns the address connection specified by the id.
        /// </summary>
        /// <param name="addressConfigId">Id of the address connection, is NOT unique!</param>
        /// <returns>Returns address connection.</returns>
        AddressConfig GetAddressConfig(int addressConfigId);
        /// <summary>
        /// Get the address connection for client and type of profile
        /// from address config mapping.
        /// </summary>
        /// <param name="clientId">Client id.</param>
        /// <param name="profileId">Profile id</param>
        /// <param name="addressType">Address type.</param>
        /// <returns>Returns address connection.</returns>
        AddressConfig GetAddressConfig(int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Gets the addressConnection (+ source column) by client, profile and type
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="profileId"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        AddressConnectionConfiguration GetAddressConnectionConfiguration(int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Creates an address config mapping via sql insert.
        /// </summary>
        /// <param name="mapping">Address config mapping to create in database.</param>
        /// <returns>Returns if the address config mapping has been created.</returns>
        bool Insert(AddressConfigMapping mapping);
        /// <summary>
        /// Performs an sql update of an address config mapping and updates cache.
        /// </summary>
        /// <param name="mapping">Address config mapping to update in database.</param>
        /// <returns>Returns if the address config mapping has been updated.</returns>
        bool Update(AddressConfigMapping mapping);
        /// <summary>
        /// Soft deletes an address config mapping via sql update and updates cache. ("Deleted" flag to true)
        /// </summary>
        /// <param name="mapping">Address config mapping to remove from database.</param>
        /// <returns>Returns if the address config mapping has been removed.</returns>
        bool Delete(AddressConfigMapping mapping);
        /// <summary>
        /// Returns address config mapping by the clientId and AddressType.
        /// </summary>
        /// <param name="clientId">ClientId of the address config mapping.</param>
        /// <param name="profileId"></param>
        /// <param name="addressType">AddressType of the address config mapping.</param>
        /// <returns>Returns address config mapping of specified type and client.</returns>
        AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Returns the clientIds for the AddressConfig with a specific Id AND which are assigned to a profile.
        /// </summary>
        /// <param name="addressConfigId"></param>
        /// <returns></returns>
        List<int> GetClientIdsForAddressConfig(int addressConfigId);
        /// <summary>
        /// Gets all not deleted addressconfigs
        /// </summary>
        /// <returns></returns>
        List<AddressConfig> GetAddressConfigs();
        #endregion

        #region Common
        /// <summary>
        /// Inserts the address with the mapping using a transaction, if not already in database. If already in database, updates
        /// address and mapping.
        /// </summary>
        /// <param name="address">The address to insert/update.</param>
        /// <param name="externalNumber">The externalNumber of the mapping which should be inserted/updated.</param>
        /// <param name="addressMapping">The addressMapping which should be inserted/updated.</param>
        /// <param name="client">The client which the address and address mapping belongs to.</param>
        /// <param name="addressConfigMapping">The address config mapping which contains the addressconfig for the address..</param>
        /// <param name="coe2Key">The coe2key. Alwasy needed, because Login works at any time.</param>
        void InsertOrUpdateNewAddressAndMapping(Address address, string externalNumber, AddressMapping addressMapping, Client client,
            AddressConfigMapping addressConfigMapping, string coe2Key = null);

        /// <summary>
        /// Inserts the address with the mapping using a transaction, if not already in database. If already in database, updates
        /// address and mapping.
        /// </summary>
        /// <param name="address">The address to insert/update.</param>
        /// <param name="externalNumber">The externalNumber of the mapping which should be inserted/updated.</param>
        /// <param name="externalNumber2">The externalNumber2 of the mapping which should be inserted/updated.</param>
        /// <param name="addressMapping">The addressMapping which should be inserted/updated.</param>
        /// <param name="client">The client which the address and address mapping belongs to.</param>
        /// <param name="addressConfigMapping">The address config mapping which contains the addressconfig for the address..</param>
        /// <param name="coe2Key">The coe2key. Alwasy needed, because Login works at any time.</param>
        void InsertOrUpdateNewAddressAndMapping(Address address, string externalNumber, string externalNumber2, AddressMapping addressMapping, Client client,
            AddressConfigMapping addressConfigMapping, string coe2Key);

        /// <summary>
        /// Returns a synchronisationResult with the necessary settings already set for
        /// a specific address and externalNumber. Used for Mass/Single import insert/update.
        /// </summary>
        /// <param name="address">The address newly set or imported.</param>
        /// <param name="externalNumber">The externalNumber of the address imported/changed.</param>
        /// <param name="mapping">The addressConfigMapping of the address, so you can figure out whether it is a supplier or debitor number.</param>
        /// <returns></returns>
        SynchronisationResult GetSynchronisationResult(Address address, string externalNumber,
            AddressConfigMapping mapping);

        /// <summary>
        /// Returns the search cache built for one address config, address type, client and profile.
        /// splitColumnValues sets whether column values are split before they are searched.
        /// </summary>
        IDatabaseSearchCache GetDatabaseSearchCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId);

        /// <summary>
        /// Same lookup as the overload above, but takes an already loaded AddressConfig instead of
        /// resolving it from addressConfigId.
        /// </summary>
        IDatabaseSearchCache GetDatabaseSearchCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, AddressConfig addressConfig, int profileId);

        /// <summary>
        /// Rebuilds the search cache for the given address config, client and profile, so later
        /// GetDatabaseSearchCacheForAddressConfig calls return fresh data.
        /// </summary>
        void ReloadCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId,
            bool splitColumnValues, AddressConfig addressConfig, int profileId);

        /// <summary>
        /// Create an unused external number for the addressConfig.
        /// </summary>
        string CreateExternalNumber(AddressConnectionConfiguration addressConnectionConfiguration, int clientId);

        /// <summary>
        /// Check if the externalNumber is already in use in addressmapping.
        /// </summary>
        bool ExternalNumberExists(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, int clientId);

        /// <summary>
        /// Checks whether an external number is in an allowed range.
        /// </summary>
        /// <param name="externalNumber">External number to check.</param>
        /// <param name="addressConnectionConfiguration">Address Connection of the address of the external number.</param>
        /// <param name="profile"></param>
        /// <param name="addressType">The specific AddressType (Supplier/Client) of the external number.</param>
        /// <returns>True if external number is in range, false if not.</returns>
        bool IsInAddressRange(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, Profile profile, AddressType addressType);

        /// <summary>
        /// Tries to import the customerOrSupplier with acutal credentials to backup connection or address config's connection (always fallback! only used if backup connection is not set).
        /// Also adds the source (BackupConnection or connectionWithinAddressConfig) and contains a method to import with provided credentials or other connections (AddressConfig)
        /// This method is used, when no credentials are provided by the connections at all. Handles everything: Import,
        /// add to DC, setting sender...when name and place etc. are equal to supplier. 
        /// </summary>
        /// <param name="addressConfig">The table in database from which the fields for the address are taken. Bevore that, the
        /// wished action (new address or choosing customerOrSupplier address) should have taken place.</param>
        /// <param name="type">Supplier, Client, Account.</param>
        /// <param name="profile"></param>
        void ImportCustomerOrSupplierForProfile(AddressConfig addressConfig, AddressType type, Profile profile);

        /// <summary>
        /// Raised during a customer or supplier import when a decision from the user is needed
        /// before the import can go on.
        /// </summary>
        event ImportNeedsUserReactionEventHandler ImportNeedsUserReaction;


        /// <summary>
        /// Returns backup connection.
        /// </summary>
        /// <returns></returns>
        IDBConnection GetAlternativeConnection();

        /// <summary>
        /// Imports customerOrSupplier from with profilecredentials specified datatable (available in every event handler after container was recognized via datatable with according field name columns)
        /// This method is used, when profile credentials are provided, so only profile credentials will be used. SenderMail/Name/Zip will be deSchluesselt
        /// </summary>
        /// <param name="addressConfig">The table in database from which the fields for the address are taken. Bevore that, the
        /// wished action (new address or choosing customerOrSupplier address) should have taken place.</param>
        /// <param name="type">Supplier, Client, Account.</param>
        /// <param name="profile"></param>
        /// <param name="table">The datatable containing already the data</param>
        void ImportCustomerOrSupplierForProfile(AddressConfig addressConfig, AddressType type, Profile profile, DataTable table);

        /// <summary>
        /// Inserts or updates the AddressConfig if one exists, to inform the target event of an external finance software address interface
        /// of new/updated and changed addresses being importable.
        /// </summary>
        /// <param name="addressConfig">The addressConfig to insert or update.</param>
        void InsertOrUpdate(AddressConfig addressConfig);
        /// <summary>
        /// Insert/Updates addresses. Also works for address-backup-table!
        /// </summary>
        /// <param name="address">The address to insert/update.</param>
        void InsertOrUpdate(Address address);
        /// <summary>
        /// Add an entry to the mapping table. Also works for addressMapping-backup-table!
        /// </summary>
        /// <param name="externalNumber"></param>
        /// <param name="address"></param>
        /// <param name="clientId"></param>
        /// <param name="profileId"></param>
        /// <param name="addressType"></param>
        /// <param name="supplierId"></param>
        void Insert(string externalNumber, Address address, int clientId, int profileId, AddressType addressType, int supplierId = 0);

        /// <summary>
        /// Returns the address of the given type that belongs to the document container.
        /// </summary>
        Address GetAddressByAddressTypeFromDocumentContainer(DocumentContainer container, AddressType addressType);
        /// <summary>
        /// Resolves an address by its external number. The document input type, client and profile
        /// narrow which mapping applies.
        /// </summary>
        Address GetAddressByExternalNumber(string externalNumber, AddressType addressType, DocumentInputType inputType, int clientId, int profileId);
        /// <summary>
        /// Collects the supplier numbers stored for the given VAT id, client and assigned profile.
        /// The list can hold several numbers when one VAT id maps to more than one supplier.
        /// </summary>
        List<string> GetPossibleSupplierNumbersFromDatabase(string ustId, int clientId, int assignedProfileId);
        /// <summary>
        /// Returns the receiver addresses of one client.
        /// </summary>
        List<Address> GetReceiverAddresses(int clientId);
        /// <summary>
        /// Returns the sender addresses of one client.
        /// </summary>
        List<Address> GetSenderAddresses(int clientId);
        /// <summary>
        /// Returns geo coordinates as a string-to-string dictionary.
        /// </summary>
        Dictionary<string, string> GetGeoCoordinates();
        /// <summary>
        /// Sets the supplier id on one address mapping and returns whether the update took effect.
        /// </summary>
        bool SetSupplierIdForMapping(int addressMappingId, int addressMappingSupplierId);
        /// <summary>
        /// Returns every mapping for an external number within one address config mapping, not only
        /// the first match.
        /// </summary>
        List<AddressMapping> GetAddressMappingsByExternalNumber(string externalNumber, int addressConfigMappingId);
        /// <summary>
        /// Returns the mappings whose external number begins with the given prefix.
        /// </summary>
        List<AddressMapping> GetAddressMappingsByExternalNumberPrefix(string prefix);
        /// <summary>
        /// Returns the addresses whose external number begins with the given prefix.
        /// </summary>
        List<Address> GetAddressesByExternalNumberPrefix(string prefix);
        /// <summary>
        /// Returns the time of the last change to the address data.
        /// </summary>
        DateTime GetLastChangedOn();
        /// <summary>
        /// Reports whether the stored manufacturer or partner name differs from the given values,
        /// so callers can skip an update that changes nothing.
        /// </summary>
        bool ManufacturerOrPartnerDifferent(Address address, string manufacturer, string partnerName);
        /// <summary>
        /// Writes manufacturer, partner and type for one address id.
        /// </summary>
        void UpdateManufacturerAndPartner(int addressId, string manufacturer, string partner, string type);
        /// <summary>
        /// Returns the stored manufacturer of an address.
        /// </summary>
        string GetManufacturer(int addressId);
        /// <summary>
        /// Returns the stored partners of an address as one string.
        /// </summary>
        string GetPartners(int addressId);

        /// <summary>
        /// Returns the possible cities for a zip code.
        /// </summary>
        /// <param name="zipCode"></param>
        /// <returns>Returns a list of possible cities for provided zipcode</returns>
        List<string> GetCitiesForZipCode(string zipCode);

        /// <summary>
        /// Reports whether the given text is a known city name.
        /// </summary>
        bool IsCity(string city);

        /// <summary>
        /// Returns the stored type of an address as a string.
        /// </summary>
        string GetType(int addressId);

        /// <summary>
        /// Returns a finder for the receiver, built from the container's address data. The result
        /// is typed object, so callers must cast it.
        /// </summary>
        object GetReceiverItemFinderByAddressData(DocumentContainer documentContainer);

        /// <summary>
        /// Returns a finder for the sender, built from the container's address data. The result is
        /// typed object, so callers must cast it.
        /// </summary>
        object GetSenderItemFinderByAddressData(DocumentContainer documentContainer);

        /// <summary>
        /// Creates the client's sender address for the profile, or updates it if it already exists.
        /// </summary>
        void CreateOrUpdateSender4Client(Profile profile, Address address, Client client);
        /// <summary>
        /// Returns the config mapping for client, profile and type, and creates one when none
        /// exists.
        /// </summary>
        AddressConfigMapping GetOrCreateAddressConfigMapping(Client client, int profileId, AddressType addressType);
        /// <summary>
        /// Returns all mappings of the given address type for a profile.
        /// </summary>
        IList<AddressMapping> GetAddressMappingsByType(int profileId, AddressType sender);
        /// <summary>
        /// Runs the query and passes the resulting reader to copyData, which does the row copying.
        /// </summary>
        void CopyData(string query, Action<IDataReader> copyData);
        #endregion
    }
}
