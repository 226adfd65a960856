/*
 * Declares the supplier service contract on top of IService: creating, reading, updating and
 * deleting suppliers, sender groups, routed suppliers and supplier OCR types, plus profile-scoped
 * supplier tables and a bad-company record. Suppliers are looked up by id, by customer supplier
 * number with profile, client and AddressType, or by sender group. Lookups report a result in
 * different ways: most return a Supplier, while GetSupplierId returns an int. Variants named Try,
 * GetOrCreate and InsertWithExistenceCheck sit alongside the plain gets.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Supplier;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface ISupplierService : IService
    {
        /// <summary>
        /// Create returns void. InsertWithExistenceCheck returns a Supplier and also takes profile,
        /// client and address type, and a separate void InsertWithExistenceCheck overload exists
        /// for RoutedSupplier.
        /// </summary>
        void Create(Supplier supplier);
        Supplier InsertWithExistenceCheck(Supplier supplier,int profileId, int clientId, AddressType addressType);

        List<Supplier> GetSuppliersWithRecognition(List<Supplier> suppliers);

        System.DateTime GetFirstTrainDate(string supplierStatId, int profileId);

        /// <summary>
        /// Both flags default to true, so a bare call asks for non-deleted suppliers with address
        /// mappings.
        /// </summary>
        List<Supplier> GetSuppliers(bool onlyNonDeleted = true, bool withAddressMappings = true);

        List<Supplier> GetSuppliersInGroup(int parentSupplierId);

        Supplier GetSenderGroupSupplierByName(string supplierGroupName);
        Supplier GetSenderGroupSupplierByNumber(string supplierGroupNumber);

        /// <summary>
        /// Returns void, so anything it gathers can only reach the caller through the passed
        /// Supplier or other state.
        /// </summary>
        void GetSupplierData(Supplier supplier);

        void UpdateSupplier(Supplier supplier);

        /// <summary>
        /// There are two delete paths: DeleteSupplier takes the entity, while Delete takes only its
        /// id.
        /// </summary>
        void DeleteSupplier(Supplier supplier);

        void Delete(int supplierId);

        Supplier GetSupplier(int id, bool onlyNonDeleted = true);

        /// <summary>
        /// The parameter is spelled suplierIds, and onlyNonDeleted again defaults to true.
        /// </summary>
        List<Supplier> GetSuppliers(List<int> suplierIds, bool onlyNonDeleted = true);

        List<string> ReadFromSupplierTable(int profileId, SupplierTableType tableType);

        void WriteInSupplierTable(int profileId, List<string> values,  SupplierTableType tableType);

        void WriteBadCompany(int profileId, BadCompany company);

        BadCompany GetBadCompany(int profileId);

        List<RoutedSupplier> GetRoutedSuppliers(int profileId);

        RoutedSupplier GetActiveRoutedSupplierByRouteFrom(string routeFrom, int profileId);

        List<RoutedSupplier> GetRoutedSupplierByRouteTo(string routeTo, int profileId);

        void InsertWithExistenceCheck(RoutedSupplier routedSupplier);

        void UpdateRoutedSupplier(RoutedSupplier routedSupplier);

        void DeleteRoutedSupplier(RoutedSupplier routedSupplier);
             
        int GetSupplierIdFromArchiveId(string archiveId, int profileId);
        
        void InsertOcrType(SupplierOcrType supplierOcrType);

        void DeleteSupplierOcrType(SupplierOcrType supplierOcrType);

        void UpdateSupplierOcrType(SupplierOcrType supplierOcrType); 

        SupplierOcrType GetSupplierOcrType(Supplier supplier);

        void FillRoutedSuppliers(Supplier supplier, IEnumerable<Profile> profiles);

        void ValidateRoutedSupplier(RoutedSupplier routedSupplier, Profile profile);

        void FillRoutedSupplierNames(RoutedSupplier routedSupplier, Profile profile);

        string GetNameFromConfiguration(AddressConnectionConfiguration addressConnectionConfiguration, string customerSupplierNumber, AddressType addressType);

        bool SupplierExists(string customerSupplierNumber, int profileId, int clientId, AddressType addressType);

        Supplier GetSupplier(string customerSupplierNumber, int profileId, int clientId, AddressType addressType);

        List<Supplier> GetSuppliersByAddresses(List<int> adressIds, int clientId, AddressType addressType);

        Supplier TryGetSupplier(string customerSupplierNumber, int profileId, int clientId, AddressType addressType);

        /// <summary>
        /// This overload makes the choice explicit with createIfNotExists; the four-argument
        /// TryGetSupplier leaves it to the implementation.
        /// </summary>
        Supplier TryGetSupplier(string customerSupplierNumber, int profileId, int clientId, AddressType addressType, bool createIfNotExists);

        /// <summary>
        /// tries to find a supplier for the given combination of customerNumber, profileId, clientId and addressType.
        /// If no supplier exists null is returned!
        /// </summary>
        /// <returns>the corresponding supplierId</returns>
        Supplier GetSupplier(string customerSupplierNumber, int clientId, AddressType addressType);

        /// <summary>
        /// Has the same four parameters as the four-argument TryGetSupplier and GetSupplier.
        /// </summary>
        Supplier GetOrCreateSupplier(string customerSupplierNumber, int profileId, int clientId, AddressType addressType);

        /// <summary>
        /// tries to find a supplierId for the given combination of supplierRefId (=customerNumber), profileId, clientId and addressType.
        /// </summary>
        /// <returns>
        /// -1 if no supplier can be found, otherwise the matching supplierId!
        /// </returns>
        int GetSupplierId(string supplierRefId, int profileId, int clientId, AddressType addressType);

        /// <summary>
        /// Both members marked Obsolete raise a build warning at every call site. This one is
        /// spelled GetrOcrType, takes a profileName, and returns OcrType rather than
        /// SupplierOcrType.
        /// </summary>
        [System.Obsolete]
        OcrType GetrOcrType(string customerSupplierNumber, string profileName, int profileId, int clientId, AddressType addressType);
        [System.Obsolete]
        SupplierOcrType GetSupplierOcrType(string customerSupplierNumber, int profileId, int clientId, AddressType addressType);

        /// <summary>
        /// all those master data fields, that are marked with yellow color in the learning tool for non-mandatory fields, will be whitelisted.
        /// This means, that they will not be reset upon every recognition anymore. All changes of the master data must now be done by the learning tool!
        /// </summary>
        void EnableAllSupplierWarnings();

        void DeleteEmptySendergroups();
        /// <summary>
        /// Returns a bool, unlike DeleteEmptySendergroups and the other sender group mutators,
        /// which return void.
        /// </summary>
        bool SetParentSendergroupId(int supplierId, int parentSendergroupId);

        List<Supplier> GetSuppliersBySenderGroup(int groupId, bool withAddressMappings = true);

        string GetAdditionalSearchText(StatisticMonitorResult statisticMonitorResult, bool showSenderNo2);

        void CreateSenderGroups(int profileId);

        void CleanupSuppliers();

        /// <summary>
        /// senderAddressTypes is passed as a single string rather than a list, and
        /// useAddressTypesForSenderParameter defaults to true.
        /// </summary>
        void CreateSuppliersForAddressMappings(string senderAddressTypes, bool useAddressTypesForSenderParameter = true);

        void MergeDuplicateSendergroups();

        void MoveRulesFromGroupMembersToSendergroup();

        /// <summary>
        /// Returns IList&lt;string&gt;, while the other list-returning members use List.
        /// </summary>
        IList<string> GetSupplierPrefixes();
    }
}
