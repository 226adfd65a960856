using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Data.IRepositories.Addresses
{
    /// <summary>
    /// Contract for addresses, their backups and mappings, address configurations and the mapping
    /// of configurations to clients and profiles. Insert, Update and Delete return a bool telling
    /// whether the operation succeeded.
    /// </summary>
    public interface IAddressRepository : IRepository, IDisposable
    {
        bool Insert(Address address);
        bool Update(Address address);
        bool Delete(Address address);
        Address GetById(int id);


        bool Insert(AddressBackup address);
        bool Update(AddressBackup address);
        bool Delete(AddressBackup address);

        bool Insert(AddressMapping mapping);
        bool Update(AddressMapping mapping);
        bool Delete(AddressMapping mapping);

        bool Insert(AddressConfig config);

        bool Update(AddressConfig config);

        bool Delete(AddressConfig config);
        AddressConfig GetAddressConfigById(int id);

        bool Insert(AddressConfigMapping mapping);
        bool Update(AddressConfigMapping mapping);
        bool Delete(AddressConfigMapping mapping);

        /// <summary>
        /// A configuration mapping is identified by client, profile and address type.
        /// </summary>
        AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType);
        AddressConfigMapping GetAddressConfigMapping(int id);

        /// <summary>
        /// liefert die Mandanten für die gewählte Konfiguration
        /// </summary>
        List<int> GetClientIdsForAddressConfig(int addressConfigId);

        List<AddressConfig> GetAddressConfigs();

        AddressBackup GetAddressBackupByMappingId(int mappingId);
        AddressMapping GetAddressMapping(int clientId, int addressConfigId, string externalNumber);
        /// <summary>
        /// Note the order of parameters: supplierId comes first and clientId last, unlike the
        /// overload above, so mixing them up still compiles.
        /// </summary>
        AddressMapping GetAddressMapping(int supplierId, string externalNumber, int clientId);

        /// <summary>
        /// return the addressMapping identified by <see cref="addressConfigId"/> and <see cref="externalNumber"/>
        /// </summary>
        AddressMapping GetAddressMapping(int addressConfigId, string externalNumber);

        /// <summary>
        /// return the addressMapping identified by <see cref="externalNumber"/>
        /// An Exception is thrown, if more than one mapping with this number exists.
        /// </summary>
        AddressMapping GetAddressMapping(string externalNumber);

        /// <summary>
        /// liefert eine Liste aller AddressMapping-Datensätze zu der entsprechenden Addressnummer
        /// </summary>
        List<AddressMapping> GetAddressMappingsByExternalNumber(string externalNumber, int addressConfigMappingId);


        /// <summary>
        /// liefert eine Liste aller AddressMapping-Datensätze, deren ExternalNumber mit <see cref="prefix"/> beginnt
        /// </summary>
        List<AddressMapping> GetAddressMappingsByExternalNumberPrefix(string prefix);

        /// <summary>
        /// liefert eine Liste aller Address-Datensätze, deren ExternalNumber mit <see cref="prefix"/> beginnt
        /// </summary>
        List<Address> GetAddressesByExternalNumberPrefix(string prefix);

        /// <summary>
        /// liefert alle Mappings für einen Mandanten und eine AddressConfig
        /// </summary>
        List<AddressMapping> GetAddressMappings(int clientId, int addressConfigId);
        /// <summary>
        /// Returns all mappings for a client across every address configuration.
        /// </summary>
        List<AddressMapping> GetAddressMappings(int clientId);

        /// <summary>
        /// Um Addressentries übergreifend auszuwerten (z.B. für die Lernablaufsteuerung um festzustellen, ob Lieferanten diesen Fehler verursachen)
        /// </summary>
        Dictionary<string, List<object>> GetAllAddressEntries(AddressConfig addressConfig, Profile profile,
            out Dictionary<string, ColumnDisplaySettings> columnDisplaySettings);


        List<Address> GetAllAddressEntries(int clientId);

        /// <summary>
        /// cacheCount is the number of entries the caller already holds; true means the cache must
        /// be read again.
        /// </summary>
        bool MustReloadAddressCache(AddressConfig config, int clientId, int cacheCount);

        /// <summary>
        /// Returns the highest external number as a string, so ordering follows the rules of the
        /// store rather than numeric value.
        /// </summary>
        string GetMaxNumber(AddressConnectionConfiguration addressConnectionConfiguration, int clientId);
        /// <summary>
        /// Checked within one client and one connection configuration only.
        /// </summary>
        bool ExternalNumberExists(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, int clientId);
        Dictionary<string, string> GetGeoCoordinates();

        List<AddressConfigMapping> GetAddressConfigMappings();
        List<AddressConfigMapping> GetAddressConfigMappings(int profileId, AddressType addressType);

        DateTime GetLastChangedOn();
        /// <summary>
        /// Links an address mapping to a supplier; the bool reports whether it was done.
        /// </summary>
        bool SetSupplierIdForMapping(int addressMappingId, int addressMappingSupplierId);

        /// <summary>
        /// Several mappings may match, so a list is returned even though client, configuration and
        /// number are all given.
        /// </summary>
        List<AddressMapping> GetAddressMappings(int clientId, int addressConfigId, string externalNumber);

        /// <summary>
        /// Lets callers skip UpdateManufacturerAndPartner when nothing has changed.
        /// </summary>
        bool ManufacturerOrPartnerDifferent(int addressId, string manufacturer, string partner);

        void UpdateManufacturerAndPartner(int addressId, string manufacturer, string partner, string type);
        string GetManufacturer(int addressId);

        string GetPartners(int addressId);

        List<string> GetCitiesForZipCode(string zipCode);

        bool IsCity(string city);

        string GetType(int addressId);

        /// <summary>
        /// Writes an address together with its mapping in one call.
        /// </summary>
        void InsertAddressAndMapping(Address address, AddressMapping addressMapping);

        List<AddressMapping> GetAddressMappingsBySupplierId(int supplierId);

        /// <summary>
        /// CopyData based on SqlBulkCopy. This strategy is based on <see cref="CaptureThisCopyDataForLearningParameters"/> and <see cref="OptmiziedCaptureThisCopyDataForLearningParameters"/>
        /// </summary>
        void CopyData(string query, Action<IDataReader> copyData);
    }
}
