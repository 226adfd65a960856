/*
 * Declares a disposable repository contract for Supplier records and the data tied to them. It
 * covers insert, update, delete by object or id, and activation, as well as sender groups with
 * their members and parent ids. It also covers routed suppliers found by route-from or route-to
 * within a profile, OCR type assignments, string tables and a BadCompany per profile, and bulk
 * maintenance jobs.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Supplier;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Data.IRepositories
{
    public interface ISupplierRepository : IRepository, IDisposable
    {
        List<string> GetCustomerSupplierNumbers(bool useWorkflow, int profileId);
        List<Supplier> GetSupplierWithRecognition(List<Supplier> suppliers, bool useWorkflow);
        DateTime GetFirstTrainingDate(string supplierStatId, int profileId);
        void Insert(Supplier supplier);
        void UpdateSupplier(Supplier supplier);
        void DeleteSupplier(Supplier supplier);
        void Delete(int supplierId);
        void ActivateSupplier(Supplier supplier);
        void DeactivateSupplier(Supplier supplier);
        /// <summary>
        /// onlyNonDeleted defaults to true, so callers must pass false to include deleted records;
        /// the sender group list and the lookup by id share that default.
        /// </summary>
        List<Supplier> GetAllSuppliers(bool onlyNonDeleted = true);
        List<Supplier> GetAllSenderGroups(bool onlyNonDeleted = true);
        Supplier GetSupplier(int supplierId, bool onlyNonDeleted = true);
        /// <summary>
        /// Returns void and takes a Supplier, so any result can reach the caller only through that
        /// object's state.
        /// </summary>
        void GetSupplier(Supplier supplier);
        Supplier GetSenderGroupSupplierByName(string supplierGroupName);
        Supplier GetSenderGroupSupplierByNumber(string supplierGroupNumber);
        /// <summary>
        /// Read and write are paired by profile id and SupplierTableType, and both carry the values
        /// as plain strings.
        /// </summary>
        List<string> ReadFromSupplierTable(int profileId, SupplierTableType tableType);
        void WriteInSupplierTable(int profileId, List<string> values, SupplierTableType tableType);
        void WriteBadCompany(int profileId, BadCompany company);
        BadCompany GetBadCompany(int profileId);
        List<RoutedSupplier> GetRoutedSuppliers(int profileId);
        void InsertRoutedSupplier(RoutedSupplier routedSupplier);
        void UpdateRoutedSupplier(RoutedSupplier routedSupplier);
        void DeleteRoutedSupplier(RoutedSupplier routedSupplier);
        List<RoutedSupplier> GetRoutedSuppliersByRouteTo(string routeTo, int profileId);
        /// <summary>
        /// Returns a single RoutedSupplier, while the route-to lookup above returns a list.
        /// </summary>
        RoutedSupplier GetActiveRoutedSupplierByRouteFrom(string routeFrom, int profileId);
        int GetSupplierIdFromArchiveId(string archiveId, int profileId);
        void InsertOcrType(SupplierOcrType supplierOcrType);
        void DeleteSupplierOcrType(SupplierOcrType supplierOcrType);
        void UpdateSupplierOcrType(SupplierOcrType supplierOcrType);
        SupplierOcrType GetSupplierOcrType(Supplier supplier);
        void EnableAllSupplierWarnings();
        void DeleteEmptySendergroups();
        bool SetParentSendergroupId(int supplierId, int parentSendergroupId);
        int DeleteSuppliersForClient(int clientId);
        List<Supplier> GetSuppliersBySenderGroup(int groupId);
        void CreateSenderGroups(int profileId);
        void CleanupSuppliers();
        /// <summary>
        /// useAddressTypesForSenderParameter defaults to true, so a call with only the type string
        /// keeps it enabled.
        /// </summary>
        void CreateSuppliersForAddressMappings(string addressTypesForSender, bool useAddressTypesForSenderParameter = true);
        void MoveRulesFromGroupMembersToSendergroup();
        Supplier GetSupplier(string supplierCustomerSupplierNumber, int supplierClientId);

        /// <summary>
        /// Liefert eine Liste von Supplier-Nummern bzw. -Buchstaben-Kombinationen zurück. Damit die zugehörigen Supplier-Datensätze direkt gelesen werden können
        /// </summary>
        IList<string> GetSupplierPrefixes();
    }
}
