/*
 * Manages supplier (sender) records and their links to external address data. Almost every public
 * method opens its own unit of work, gets the supplier repository or another service from the
 * factories, commits, and logs and rethrows any failure. Suppliers are found by customer supplier
 * number through an address config mapping (client, profile, address type) and then an address
 * mapping that points to a supplier id. A supplier missing behind an existing mapping is created
 * on the spot as a dummy. Sender groups are suppliers with their own lookup path that skips
 * mappings and client checks. Routed supplier entries are checked against names read from a
 * customer contact table through a configured database connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Supplier;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using LearningEntities = valreza.Learning.Domain.Entities;
using LearningServices = valreza.Learning.Core.Services;
using LearningIServices = valreza.Learning.Core.IServices;



namespace valreza.Learning.Core.Services.Suppliers
{
    /// <summary>
    /// Holds no instance state; the only field is the shared static logger, so each call stands
    /// alone and relies only on the units of work and factories from the base class.
    /// </summary>
    public class SupplierService : Learning.Core.ServiceBase.ServiceBase, ISupplierService

    {
        /// <summary>
        /// Loads, inside one read-only unit of work, the suppliers the repository reports as having
        /// recognition data for the given list, then attaches each one's address mappings. Returns
        /// whatever the repository returned, including null.
        /// </summary>
        public List<Supplier> GetSuppliersWithRecognition(List<Supplier> suppliers)
        {
            if (suppliers == null) throw new ArgumentNullException("suppliers");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.READ_ONLY))
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    // The workflow setting is read at call time and passed to the repository, so
                    // the same input list can give different results when the setting changes.
                    bool useWorkflow = LearningSettings.UseWorkflow;
                    List<Supplier> returnVal = supplierRepository.GetSupplierWithRecognition(suppliers, useWorkflow);
                    if (returnVal != null)
                    {
                        IAddressService addressService = ServiceFactory.Get<IAddressService>();
                        foreach (var supplier in returnVal)
                        {
                            // Falls back to an empty list so callers can iterate AddressMappings
                            // without a null check; the same pattern recurs in every loader in
                            // this class.
                            supplier.AddressMappings = addressService.GetAddressMappingsBySupplierId(supplier.Id) ??
                                                       new List<AddressMapping>();
                        }
                    }
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's first training date for a supplier statistic id within a
        /// profile, in a read-only unit of work.
        /// </summary>
        public DateTime GetFirstTrainDate(string supplierStatId, int profileId)
        {
            // An empty statistic id or a profile id of zero or less returns a fixed sentinel date
            // without touching the database, so callers must compare against that value rather
            // than expect an exception.
            if (string.IsNullOrEmpty(supplierStatId) || !(profileId > 0))
                return new DateTime(1753, 1, 1);
            try 
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.READ_ONLY))
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    DateTime firstTrainDate = supplierRepository.GetFirstTrainingDate(supplierStatId, profileId);
                    uow.Commit();
                    return firstTrainDate;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads all suppliers, by default only the non-deleted ones, and optionally their address
        /// mappings. Pass withAddressMappings false to skip one address-service call per supplier
        /// on large lists.
        /// </summary>
        public List<Supplier> GetSuppliers(bool onlyNonDeleted = true,
                                           bool withAddressMappings = true)
        {
            List<Supplier> suppliers = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    // The logged time covers both the repository load and the per-supplier mapping
                    // loads, so it grows with the supplier count when mappings are requested.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    suppliers = supplierRepository.GetAllSuppliers(onlyNonDeleted);
                    // Both operands are plain booleans, so this is true only when the list exists
                    // and mappings were requested; a null list skips the loop and null is
                    // returned.
                    if (suppliers != null & withAddressMappings)
                    {
                        IAddressService addressService = ServiceFactory.Get<IAddressService>();
                        foreach (var supplier in suppliers)
                        {
                            supplier.AddressMappings = addressService.GetAddressMappingsBySupplierId(supplier.Id) ??
                                                       new List<AddressMapping>();
                        }
                    }
                    stopWatch.Stop();
                    _log.InfoFormat("Load Suppliers in {0}ms", stopWatch.ElapsedMilliseconds);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return suppliers;
        }

        /// <summary>
        /// Returns the members of a sender group, with address mappings, after rejecting ids of
        /// zero or less; the lookup itself is GetSuppliersBySenderGroup.
        /// </summary>
        public List<Supplier> GetSuppliersInGroup(int parentSupplierId)
        {
            if (!(parentSupplierId > 0))
                throw new ArgumentOutOfRangeException("parentSupplierId");

            List<Supplier> suppliers = GetSuppliersBySenderGroup(parentSupplierId);
            return suppliers;
        }

        /// <summary>
        /// Refreshes the passed supplier in place: the repository fills the object, then its
        /// address mappings are replaced with freshly loaded ones. Nothing is returned.
        /// </summary>
        public void GetSupplierData(Supplier supplier)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.GetSupplier(supplier);
                    // Checked only after the repository call, so the null case depends on how
                    // GetSupplier(Supplier) treats a null argument.
                    if (supplier != null)
                    {
                        IAddressService addressService = ServiceFactory.Get<IAddressService>();
                        supplier.AddressMappings = addressService.GetAddressMappingsBySupplierId(supplier.Id) ??
                                                   new List<AddressMapping>();
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Persists changes to an existing supplier and first pushes its visibility into the
        /// supplier statistics.
        /// </summary>
        public void UpdateSupplier(Supplier supplier)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    // The statistics update runs through its own service, which is not given this
                    // unit of work, so it happens outside the transaction committed below.
                    UpdateVisibleInSupplierStatisticResult(supplier);
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);

                    supplierRepository.UpdateSupplier(supplier);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Delegates to the supplier statistic service, which reads the supplier's current flags;
        /// callers set Deleted or similar flags before calling it, as DeleteSupplier does.
        /// </summary>
        public void UpdateVisibleInSupplierStatisticResult(Supplier supplier)
        {
            var service = this.ServiceFactory.Get<ISupplierStatisticService>();
            service.UpdateVisibleInSupplierStatisticResult(supplier);
        }

        /// <summary>
        /// Removes a supplier together with its supplier and variant fingerprints in one read-write
        /// unit of work, then marks the in-memory object as deleted and detached.
        /// </summary>
        public void DeleteSupplier(Supplier supplier)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");

            try
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.READ_WRITE))
                    {

                        // Fingerprints are removed before the supplier row, and the fingerprint
                        // service shares this unit of work, so both deletions commit or fail
                        // together.
                        IFingerprintService fingerprintService = ServiceFactory.Get<IFingerprintService>(uow);
                        fingerprintService.DeleteSupplierFingerprints(supplier.Id);
                        fingerprintService.DeleteVariantFingerprints(supplier.Id);

                        ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);

                        supplierRepository.DeleteSupplier(supplier);
                        // Set before the statistics update so the statistics see the supplier as
                        // deleted.
                        supplier.Deleted = true;
                        UpdateVisibleInSupplierStatisticResult(supplier);
                        // With the id reset to 0, the same object passes the "Id > 0" guards in
                        // Create and InsertWithExistenceCheck and can be inserted again.
                        supplier.Id = 0; //--> Supplier wird nun neu angelegt

                        uow.Commit();

                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Deletes by id through the repository only; unlike DeleteSupplier it removes no
        /// fingerprints and does not update the statistics.
        /// </summary>
        public void Delete(int id)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.READ_WRITE))
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);

                    supplierRepository.Delete(id);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The suppliers that the client's address mappings of the given type link to the addresses.
        /// </summary>
        public List<Supplier> GetSuppliersByAddresses(List<int> adressIds, int clientId, AddressType addressType)
        {
            // Opens a read-only unit of work only for the address queries; GetSuppliers below
            // loads each supplier in a unit of work of its own.
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.READ_ONLY))
            {
                var rep = RepositoryFactory.Get<IAddressRepository>(uow);
                // Collects the ids of every address config mapping of the requested type, across
                // all clients and profiles.
                var configMappingIds = rep.GetAddressConfigMappings().Where(m => m.AddressType == addressType).Select(m => m.Id).ToList();
                // Keeps the client's mappings whose address is in the list, whose supplier id is
                // positive and whose config mapping has the requested type, and removes duplicate
                // supplier ids. Example: addresses [5, 7] with mappings 5→12, 7→12 and 7→0 give
                // [12].
                var supplierIds = rep.GetAddressMappings(clientId)
                    .Where(m => adressIds.Contains(m.AddressId) && m.SupplierId > 0 && configMappingIds.Contains(m.AddressConfigMappingId))
                    .Select(m => m.SupplierId).Distinct().ToList();
                // Any of these ids that the repository does not find as a non-deleted supplier
                // appears as a null entry in the result.
                return GetSuppliers(supplierIds);
            }
        }

        /// <summary>
        /// Loads suppliers one by one in the order of the id list; supplierIds must not be null. An
        /// id of zero or less throws, and an id with no matching supplier adds null, so the result
        /// always has as many entries as the input.
        /// </summary>
        public List<Supplier> GetSuppliers(List<int> supplierIds, bool onlyNonDeleted = true)
        {
            List<Supplier> returnVal = new List<Supplier>();
            foreach (var supplierid in supplierIds)
            {
                // Each call opens its own unit of work, so n ids cost n separate repository and
                // mapping lookups.
                var supplier = GetSupplier(supplierid, onlyNonDeleted);
                returnVal.Add(supplier);
            }

            return returnVal;
        }

        /// <summary>
        /// Loads one supplier by id, by default ignoring deleted ones, and attaches its address
        /// mappings; returns null when the repository finds nothing.
        /// </summary>
        public Supplier GetSupplier(int id, bool onlyNonDeleted = true)
        {
            if (!(id > 0))
                throw new ArgumentOutOfRangeException("id", id, "must be greater than 0");

            Supplier supplier = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplier = supplierRepository.GetSupplier(id, onlyNonDeleted);
                    if (supplier != null)
                    {
                        // The address service is bound to this unit of work here, so the mapping
                        // read sees the same transaction as the supplier read.
                        IAddressService addressService = ServiceFactory.Get<IAddressService>(uow);
                        supplier.AddressMappings = addressService.GetAddressMappingsBySupplierId(supplier.Id) ?? new List<AddressMapping>();
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return supplier;
        }

        #region Supplier Table

        /// <summary>
        /// Reads the string values stored for a profile in the supplier table of the given type.
        /// </summary>
        public List<string> ReadFromSupplierTable(int profileId, SupplierTableType tableType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var list = supplierRepository.ReadFromSupplierTable(profileId, tableType);
                    uow.Commit();
                    return list;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the given strings into the profile's supplier table of the given type; how
        /// existing values are replaced is left to the repository.
        /// </summary>
        public void WriteInSupplierTable(int profileId, List<string> values, SupplierTableType tableType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.WriteInSupplierTable(profileId, values, tableType);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #region BadCompanyTable


        /// <summary>
        /// Stores the bad-company entry for a profile through the repository in a single committed
        /// unit of work.
        /// </summary>
        public void WriteBadCompany(int profileId, BadCompany company)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.WriteBadCompany(profileId, company);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the profile's bad-company entry as the repository returns it, null included.
        /// </summary>
        public BadCompany GetBadCompany(int profileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetBadCompany(profileId);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion

        #region RoutedSupplier

        /// <summary>
        /// Lists all routed supplier entries of a profile.
        /// </summary>
        public List<RoutedSupplier> GetRoutedSuppliers(int profileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetRoutedSuppliers(profileId);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns the active routed supplier entry whose source number matches routeFrom in the
        /// profile, as chosen by the repository.
        /// </summary>
        public RoutedSupplier GetActiveRoutedSupplierByRouteFrom(string routeFrom, int profileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetActiveRoutedSupplierByRouteFrom(routeFrom, profileId);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns the routed supplier entries pointing to the given target number in a profile;
        /// FillRoutedSuppliers uses this with a supplier's customer supplier number.
        /// </summary>
        public List<RoutedSupplier> GetRoutedSupplierByRouteTo(string routeTo, int profileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetRoutedSuppliersByRouteTo(routeTo, profileId);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }


        /// <summary>
        /// Inserts a routed supplier entry through the repository's InsertRoutedSupplier; any check
        /// for an existing entry lies there.
        /// </summary>
        public void InsertWithExistenceCheck(RoutedSupplier routedSupplier)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.InsertRoutedSupplier(routedSupplier);
                    uow.Commit();

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Saves changes to a routed supplier entry in one committed unit of work.
        /// </summary>
        public void UpdateRoutedSupplier(RoutedSupplier routedSupplier)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {

                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.UpdateRoutedSupplier(routedSupplier);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Removes a routed supplier entry in one committed unit of work.
        /// </summary>
        public void DeleteRoutedSupplier(RoutedSupplier routedSupplier)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.DeleteRoutedSupplier(routedSupplier);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Maps an archive id in a profile to a supplier id, returning the repository's value
        /// unchanged.
        /// </summary>
        public int GetSupplierIdFromArchiveId(string archiveId, int profileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetSupplierIdFromArchiveId(archiveId, profileId);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }  

        /// <summary>
        /// Inserts the OCR type setting of a supplier.
        /// </summary>
        public void InsertOcrType(SupplierOcrType supplierOcrType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.InsertOcrType(supplierOcrType);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        public void DeleteSupplierOcrType(SupplierOcrType supplierOcrType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.DeleteSupplierOcrType(supplierOcrType);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateSupplierOcrType(SupplierOcrType supplierOcrType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.UpdateSupplierOcrType(supplierOcrType);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the OCR type setting stored for a supplier; the obsolete overload below resolves
        /// the supplier by number first and then calls the same repository method.
        /// </summary>
        public SupplierOcrType GetSupplierOcrType(Supplier supplier)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var returnVal = supplierRepository.GetSupplierOcrType(supplier);
                    uow.Commit();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves a display name for an external number through the address service, using the
        /// type, client and profile of the config mapping. Returns the number itself when no
        /// address is found or the lookup throws, so it never returns null and never throws.
        /// </summary>
        private string GetNameFromConfiguration(AddressConfigMapping addressConfigMapping, string externalNumber)
        {
            try
            {
                var addressService = this.ServiceFactory.Get<IAddressService>();
                var addr = addressService.GetAddressByExternalNumber(externalNumber, addressConfigMapping.AddressType,
                                                                    DocumentInputType.CaptureThis,
                                                                    addressConfigMapping.ClientId,
                                                                    addressConfigMapping.ProfileId);
                if (addr != null)
                {
                    return addr.Name;
                }
                else
                {
                    _log.ErrorFormat("Kein Name für {0} bei ClientId: {1} vorhanden", externalNumber,
                                    addressConfigMapping.ClientId);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Fallback: the external number doubles as the name, which is what new dummy suppliers
            // in TryGetSupplier are named when no address exists.
            return externalNumber;
        }


        /// <summary>
        /// Reads a contact name straight from the customer contact table named in the connection
        /// configuration. Returns null when the configuration is null, when any of connection,
        /// table, name column or number column is missing, or when no row matches.
        /// </summary>
        public String GetNameFromConfiguration(AddressConnectionConfiguration addressConnectionConfiguration, string customerSupplierNumber, LearningEntities.Addresses.AddressConnections.AddressType addressType)
        {
            if (addressConnectionConfiguration != null)
            {
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

                // Builds the contact settings for the address type from a new default connection
                // and the address service's alternative connection; the checks that follow depend
                // on the properties this call fills in.
                addressConnectionConfiguration.CreateValrezaContactSettings(addressType, IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Create(), addressService.GetAlternativeConnection());
                if (addressConnectionConfiguration.DBConnection != null &&
                    !string.IsNullOrEmpty(addressConnectionConfiguration.ContactTableName) &&
                    !string.IsNullOrEmpty(addressConnectionConfiguration.ContactNameColumn) &&
                    !string.IsNullOrEmpty(addressConnectionConfiguration.ContactNumberColumn))
                {
                    addressConnectionConfiguration.DBConnection.OpenConnection();

                    var connection = addressConnectionConfiguration.DBConnection.Connection;
                    try
                    {
                        // Table and column names go into the statement as configured; the number
                        // is quoted, with single quotes doubled. Example: number O'Neil gives
                        // WHERE col='O''Neil'. A null number gives an empty quoted string.
                        var sqlCommandStr = "SELECT " +
                                            addressConnectionConfiguration.ContactNameColumn +
                                            " FROM " +
                                            addressConnectionConfiguration.ContactTableName +
                                            " WHERE " +
                                            addressConnectionConfiguration.ContactNumberColumn +
                                            "='" +
                                            customerSupplierNumber?.Replace("'", "''") +
                                            "'";
                        // Rewrites the statement to suit the connection's provider when that
                        // connection is Oracle.
                        sqlCommandStr = Database.AdjustSqlCommandForOracle(sqlCommandStr, connection);
                        using (var dbcommand = Statics.GetCommand(sqlCommandStr, connection))
                        {
                            // Only the first column of the first row is used; a matching row whose
                            // name is database null gives a non-null result whose string form the
                            // caller receives.
                            var result = dbcommand.ExecuteScalarWithRetry(null);

                            if (result != null)
                            {
                                return result.ToString();
                            }
                        }
                    }
                    finally
                    {
                        // Closes the connection in every case, including the early return with a
                        // found name and any exception from the command.
                        connection.Close();
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Fills supplier.RoutedSuppliersForProfiles with the routed entries that target this
        /// supplier, keyed by profile id. Only profiles whose client -1 sender connection
        /// configuration exists and is active get a key.
        /// </summary>
        public void FillRoutedSuppliers(Supplier supplier,
                                        IEnumerable<LearningEntities.Profiles.Profile> profiles)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            if (profiles == null) throw new ArgumentNullException("profiles");
            // The dictionary is replaced on every call, so entries from earlier calls never
            // survive.
            supplier.RoutedSuppliersForProfiles = new Dictionary<int, List<RoutedSupplier>>();
            foreach (var profile in profiles)
            {
                //Config per profile
                var addressService = this.ServiceFactory.Get<IAddressService>();
                //addressConfigMapping = ClientID -1
                AddressConnectionConfiguration addressConnectionConfiguration = addressService.GetAddressConnectionConfiguration(-1, profile.Id, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
                // Inactive or missing configurations are skipped silently, so a missing key means
                // no lookup was done, not that there are no routed entries.
                if (addressConnectionConfiguration != null && addressConnectionConfiguration.Active)
                {
                    var routedSuppliers = GetRoutedSupplierByRouteTo(supplier.CustomerSupplierNumber, profile.Id);
                    foreach (var routedSupplier in routedSuppliers)
                    {
                        try
                        {
                            // A name conflict only logs a warning; the entry keeps its Conflict
                            // flag and conflicted name and stays in the list.
                            ValidateRoutedSupplier(routedSupplier, profile);
                        }
                        catch (RoutedSupplierChangedException ex)
                        {
                            _log.Warn(ex);
                        }
                    }
                    // Dictionary.Add throws if the profiles sequence holds the same profile id
                    // twice.
                    supplier.RoutedSuppliersForProfiles.Add(profile.Id, routedSuppliers);
                }
            }

        }
        /// <summary>
        /// Compares the stored source and target names of a routed entry with the names now in the
        /// customer contact table. On the first difference it records the current name, sets
        /// Conflict and throws RoutedSupplierChangedException, so the target is not checked when
        /// the source already conflicts.
        /// </summary>
        public void ValidateRoutedSupplier(RoutedSupplier routedSupplier, LearningEntities.Profiles.Profile profile)
        {

            var addressService = this.ServiceFactory.Get<IAddressService>();
            //addressConfigMapping = ClientID -1
            AddressConnectionConfiguration addressConnectionConfiguration = addressService.GetAddressConnectionConfiguration(-1, profile.Id, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
            // Without a client -1 sender configuration there is nothing to compare against, and
            // the entry is treated as valid.
            if (addressConnectionConfiguration == null) return;

            string value = GetNameFromConfiguration(addressConnectionConfiguration, routedSupplier.RouteFrom, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
            // The public lookup returns null when no row matches, so an entry whose stored name is
            // set but whose number is gone from the contact table also counts as a conflict.
            if (routedSupplier.RouteFromName != value)
            {
                routedSupplier.RouteFromNameConflicted = value;
                routedSupplier.Conflict = true;
                throw new RoutedSupplierChangedException("Die Name des Ursprungs-Kreditors in der Kundendatenbank hat sich geändert.");
            }
            // The target name is looked up here for RouteToNameConflicted; the comparison below
            // queries the contact table again.
            value = GetNameFromConfiguration(addressConnectionConfiguration, routedSupplier.RouteTo, LearningEntities.Addresses.AddressConnections.AddressType.Sender);

            if (routedSupplier.RouteToName != GetNameFromConfiguration(addressConnectionConfiguration, routedSupplier.RouteTo, LearningEntities.Addresses.AddressConnections.AddressType.Sender))
            {
                routedSupplier.RouteToNameConflicted = value;
                routedSupplier.Conflict = true;
                throw new RoutedSupplierChangedException("Die Name des Ziel-Kreditors in der Kundendatenbank hat sich geändert.");
            }
        }
        /// <summary>
        /// Sets RouteFromName and RouteToName from the customer contact table using the client -1
        /// sender configuration. Leaves the entry unchanged when that configuration is missing;
        /// names become null when no row matches.
        /// </summary>
        public void FillRoutedSupplierNames(RoutedSupplier routedSupplier, LearningEntities.Profiles.Profile profile)
        {
            var addressService = this.ServiceFactory.Get<IAddressService>();
            int clientId = -1;
            AddressConnectionConfiguration addressConnectionConfiguration = addressService.GetAddressConnectionConfiguration(clientId, profile.Id, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
            if (addressConnectionConfiguration == null) return;

            routedSupplier.RouteFromName = GetNameFromConfiguration(addressConnectionConfiguration, routedSupplier.RouteFrom, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
            routedSupplier.RouteToName = GetNameFromConfiguration(addressConnectionConfiguration, routedSupplier.RouteTo, LearningEntities.Addresses.AddressConnections.AddressType.Sender);
        }

        /// <summary>
        /// Adds a supplier unless one with the same customer supplier number already exists for the
        /// client, profile and address type. Either way the passed object gets the resulting id.
        /// The return value is the newly stored supplier or, when one existed, the passed object.
        /// </summary>
        public Supplier InsertWithExistenceCheck(Supplier supplier, int profileId, int clientId, AddressType addressType)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            if (supplier.Id > 0) throw new InvalidOperationException("Supplier existiert bereits");
            // Sender groups are forced to this fixed client id and skip the client and number
            // checks below.
            if (addressType == AddressType.SenderGroup)
            {
                clientId = Client.ValbeNorlientId; // Keine Prüfung für Absendergruppen
            }
            else
            {
                // Every other type needs a positive client id and a non-blank customer supplier
                // number.
                if (!(clientId > 0))
                    throw new ArgumentOutOfRangeException("clientId");
                if (string.IsNullOrWhiteSpace(supplier.CustomerSupplierNumber))
                    throw new System.ArgumentOutOfRangeException("supplier", "CustomerSupplierNumber is emtpy");
            }

            supplier.ClientId = clientId;
            try
            {
                // The existence check goes through TryGetSupplier, which can itself create a dummy
                // supplier when an address mapping exists but its supplier does not; this then
                // reports true.
                bool exists = SupplierExists(supplier.CustomerSupplierNumber, profileId, clientId, addressType);


                if (!exists)
                {
                    // The returned object can differ from the argument when
                    // InsertWithoutExistanceCheck reactivates an existing supplier with the same
                    // number and client; only its id is copied back to the argument.
                    Supplier newSupplier = InsertWithoutExistanceCheck(supplier, profileId, clientId, addressType);
                    if (newSupplier != null)
                    {
                        Debug.Assert(newSupplier.Id != 0);
                        supplier.Id = newSupplier.Id;
                    }
                    return newSupplier;
                }
                else
                {
                    // Looks the supplier up again to get its id; the Debug.Assert below only fires
                    // in debug builds when that lookup failed.
                    Supplier newSupplier = TryGetSupplier(supplier.CustomerSupplierNumber, profileId, clientId, addressType);
                    if (newSupplier != null) supplier.Id = newSupplier.Id;
                    Debug.Assert(supplier.Id != 0);
                    return supplier;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a new supplier directly, with no existence check and no address mapping; ids
        /// above zero are rejected so a stored supplier is not inserted twice.
        /// </summary>
        public void Create(Supplier supplier)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            if (supplier.Id > 0) throw new InvalidOperationException("Supplier existiert bereits");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.Insert(supplier);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the console before it is rethrown.
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Stores a supplier and makes sure an address mapping links its customer supplier number
        /// to it, all in one unit of work committed at the end. Sender groups are inserted as
        /// given, with no mapping.
        /// </summary>
        private Supplier InsertWithoutExistanceCheck(Supplier supplier, int profileId, int clientId, AddressType addressType)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);

                // Wenn es AddressType SenderGroup ist, dann keine Table Addressmappings des Suppliers befüllen und Supplier anlegen
                if (addressType == AddressType.SenderGroup)
                {
                    // Sender groups are stored with the given client and a fixed comment and
                    // returned at once.
                    supplier.ClientId = clientId;
                    supplier.Comment = "From Code: InsertWithoutExistanceCheck";
                    supplierRepository.Insert(supplier);
                    uow.Commit();
                    return supplier;
                }

                // Looks for a supplier with the same number under supplier.ClientId, which callers
                // have already set to clientId, including deleted or inactive ones.
                Supplier existingSupplier = supplierRepository.GetSupplier(supplier.CustomerSupplierNumber, supplier.ClientId);

                // An existing record is reactivated and undeleted and returned in place of the
                // argument, so no second supplier with the same number and client is created.
                if (existingSupplier != null)
                {
                    existingSupplier.Active = true;
                    existingSupplier.Deleted = false;
                    supplierRepository.UpdateSupplier(existingSupplier);
                    supplier = existingSupplier;  // wegen der ID falls gelöscht wurde
                }
                else
                {
                    supplier.ClientId = clientId;
                    supplier.Comment = "From Code: InsertWithoutExistanceCheck";
                    supplierRepository.Insert(supplier);
                }
                if (addressType != AddressType.SenderGroup)
                {
                    IAddressService addressService = ServiceFactory.Get<IAddressService>(uow);
                    // The config mapping ties the client, profile and address type to the address
                    // mappings searched below.
                    AddressConfigMapping acm = addressService.GetAddressConfigMapping(clientId, profileId, addressType);
                    if (acm == null)
                    {
                        string errorMessage = $"Fehler in der Konfiguration. Der Client {clientId} hat kein zugehöriges AddressConfigMapping für den Typ: {addressType}";
                        _log.ErrorFormat(errorMessage);

                        // A missing config mapping is logged as a configuration error and then
                        // created, so the insert still completes.
                        acm = GetOrCreateAddressConfigMapping(clientId, profileId, addressType, addressService);
                    }

                    // Looks up the address mapping by the external number within this config
                    // mapping.
                    AddressMapping addressMapping = addressService.GetAddressMapping(supplier.CustomerSupplierNumber, acm.Id);
                    if (addressMapping != null)
                    {
                        // An existing mapping is repointed only when it names another supplier,
                        // which covers mappings left pointing at a deleted or replaced supplier.
                        if (addressMapping.SupplierId != supplier.Id)
                        {
                            addressMapping.SupplierId = supplier.Id;
                            addressService.SetSupplierIdForMapping(addressMapping.Id, addressMapping.SupplierId);
                        }
                    }
                    else
                    {
                        // A new mapping stores the number as ExternalNumber, with no second
                        // number, under the client and config mapping.
                        addressMapping = new AddressMapping();
                        addressMapping.ExternalNumber = supplier.CustomerSupplierNumber;
                        addressMapping.ExternalNumber2 = null;
                        addressMapping.ClientId = clientId;
                        addressMapping.SupplierId = supplier.Id;
                        addressMapping.AddressConfigMappingId = acm.Id;

                        addressService.Insert(addressMapping);
                    }

                    // The returned supplier carries only the mapping for this config mapping
                    // afterwards, whatever list it had before.
                    supplier.AddressMappings.Clear();
                    supplier.AddressMappings.Add(addressMapping);
                }
                // The supplier insert or update and the mapping changes commit together here.
                uow.Commit();
                return supplier;
            }
        }

        /// <summary>
        /// Returns the config mapping for the client, profile and type, creating it if absent. A
        /// missing address config is created too, and one without connection data gets it, with the
        /// built-in connection switched on and writable access, before the mapping is stored.
        /// </summary>
        private AddressConfigMapping GetOrCreateAddressConfigMapping(int clientId, int profileId, AddressType addressType, IAddressService addressService)
        {
            // Queried again even though the caller just got null, so a mapping created in between
            // is reused rather than duplicated.
            AddressConfigMapping connectionConfigMapping = addressService.GetAddressConfigMapping(clientId, profileId, addressType);
            if (connectionConfigMapping == null)
            {
                connectionConfigMapping = new AddressConfigMapping();
                connectionConfigMapping.AddressType = addressType;
                connectionConfigMapping.ClientId = clientId;
                connectionConfigMapping.ProfileId = profileId;

                // The address config is looked up by the same client, profile and type as the
                // mapping.
                AddressConfig config = addressService.GetAddressConfig(clientId, profileId, connectionConfigMapping.AddressType);
                if (config == null)
                {
                    config = new AddressConfig();
                    config.AddressConfigurationType = AddressConfigurationType.ValrezaADRESS;
                    config.Data = new AddressConnectionConfiguration();
                    config.Data.UseValrezaConnection = true;
                    config.Data.AccessRights = AccessRights.Writeable;
                    config.Name = "AddressConfig for ClientId=" + clientId;
                    addressService.InsertOrUpdate(config);
                }
                else
                {
                    // An existing config keeps its name and type; only missing connection data is
                    // filled in and saved.
                    if (config.Data == null)
                    {
                        config.Data = new AddressConnectionConfiguration();
                        config.Data.UseValrezaConnection = true;
                        config.Data.AccessRights = AccessRights.Writeable;
                        addressService.InsertOrUpdate(config);
                    }
                }

                // The mapping takes config.Id as it stands after InsertOrUpdate, which for a new
                // config comes from that call.
                connectionConfigMapping.AddressConfigId = config.Id;

                addressService.Insert(connectionConfigMapping);
            }

            return connectionConfigMapping;
        }

        /// <summary>
        /// Reports whether TryGetSupplier finds a supplier; the lookup's side effects, such as
        /// creating a dummy supplier for an orphaned mapping, also happen here.
        /// </summary>
        public bool SupplierExists(string customerSupplierNumber, int profileId, int clientId, AddressType addressType)
        {
            try
            {
                Supplier supplier = TryGetSupplier(customerSupplierNumber, profileId, clientId, addressType);
                if (supplier != null) return true;
                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Like TryGetSupplier, but throws EntityNotFoundException instead of returning null; the
        /// message includes the number, profile, client and type.
        /// </summary>
        public Supplier GetSupplier(string customerSupplierNumber, int profileId, int clientId,
                                    AddressType addressType)
        {
            Supplier supplier = TryGetSupplier(customerSupplierNumber, profileId, clientId, addressType);
            if (supplier == null)
            {
                String message = string.Format("Absender {0} wurde nicht in der Datenbank gefunden. (ProfileId:{1} ClientId:{2} AddressType:{3}) -> Absender(gruppe) gelöscht?",
                                               customerSupplierNumber, profileId, clientId, addressType);
                throw new EntityNotFoundException(message);
            }
            return supplier;
        }


        /// <summary>
        /// Lookup without the create flag and without a shared unit of work.
        /// </summary>
        public Supplier TryGetSupplier(string customerSupplierNumber, int profileId, int clientId,
                                       AddressType addressType)
        {
            return TryGetSupplier(customerSupplierNumber, profileId, clientId, addressType, false, null);
        }

        /// <summary>
        /// Passes the create flag through to the private lookup.
        /// </summary>
        public Supplier TryGetSupplier(string customerSupplierNumber, int profileId, int clientId,
                                       AddressType addressType, bool createIfNotExists)
        {
            return TryGetSupplier(customerSupplierNumber, profileId, clientId, addressType, createIfNotExists, null);
        }

        /// <summary>
        /// Same as TryGetSupplier with the create flag set.
        /// </summary>
        public Supplier GetOrCreateSupplier(string customerSupplierNumber, int profileId, int clientId,
                                           AddressType addressType)
        {
            return TryGetSupplier(customerSupplierNumber, profileId, clientId, addressType, true, null);
        }

        /// <summary>
        /// Resolves a supplier from a customer supplier number and returns null when none can be
        /// found or made. Every exception is logged and swallowed, so callers see failures only as
        /// null.
        /// </summary>
        private Supplier TryGetSupplier(string customerSupplierNumber, int profileId, int clientId,
                                       AddressType addressType, bool createIfNotExists, IUnitOfWork uow)
        {
            // A blank number returns null without logging or database access.
            if (string.IsNullOrWhiteSpace(customerSupplierNumber))
                return null;

            try
            {
                // Sender groups are found by number alone; profile, client and config mappings
                // play no part.
                if (addressType == AddressType.SenderGroup)
                {
                    var senderGroupSupplier = GetSenderGroupSupplierByNumber(customerSupplierNumber);
                    if (senderGroupSupplier == null)
                    {
                        _log.WarnFormat("Absendergruppe #{0} wurde nicht gefunden! Ggf. wurde diese gerade gelöscht?",
                                        customerSupplierNumber);
                    }
                    return senderGroupSupplier;
                }

                // The address service is bound to the given unit of work, which is null for every
                // public overload.
                var addressService = this.ServiceFactory.Get<IAddressService>(uow);
                AddressConfigMapping connectionConfigMapping = addressService.GetAddressConfigMapping(clientId, profileId, addressType);
                if (connectionConfigMapping != null)
                {
                    if (connectionConfigMapping.ClientId > 0 || clientId > 0)
                    {
                        // When either side has a real client id, the config mapping must belong to
                        // the requested client; this assert applies in debug builds only.
                        Debug.Assert(connectionConfigMapping.ClientId == clientId);
                    }
                    // Without an address mapping the code falls through to the direct lookup
                    // below.
                    AddressMapping addressMapping = addressService.GetAddressMapping(customerSupplierNumber, connectionConfigMapping.Id);
                    if (addressMapping != null)
                    {
                        Supplier newSupplier = null;
                        //DID 10902 SupplierID kann auf einen Sender mit der Falschen CustomerSupplierNumber zeigen --> in diesem Fall GetSupplier wiederholen
                        if (addressMapping.SupplierId > 0)
                        {
                            //DID 11258 deleted suppliers werden zurückgegeben (GetSupplier(addressMapping.SupplierId, false))
                            newSupplier = GetSupplier(addressMapping.SupplierId, false);
                            // The supplier was loaded including deleted ones, so a deleted
                            // supplier can be found and reactivated rather than replaced.
                            if (newSupplier != null)
                            {
                                // A mapping whose supplier has another number is ignored, and a
                                // dummy is created for the requested number below.
                                if (newSupplier.CustomerSupplierNumber != customerSupplierNumber)
                                {
                                    _log.Error($"SupplierId:{addressMapping.SupplierId} zeigt auf einen anderen Absender: {newSupplier.CustomerSupplierNumber} Erwartet:{customerSupplierNumber}");
                                    newSupplier = null;
                                }
                                else
                                {
                                    // Reactivation is saved right away through UpdateSupplier,
                                    // which also updates the statistics.
                                    if (newSupplier.Deleted)
                                    {
                                        _log.WarnFormat("Absender mit der Id {0} war als gelöscht markiert und wird wieder aktiviert!", addressMapping.SupplierId);
                                        newSupplier.Deleted = false;
                                        newSupplier.Active = true;
                                        UpdateSupplier(newSupplier);
                                    }
                                    // 10902 kein UpdateSupplier weil newSupplier eine exisitierende Id hat und damit denselben Absender zum zweiten mal angelegt wird
                                    newSupplier.ClientId = clientId;
                                }
                            }
                            else
                            {
                                _log.WarnFormat("Absender mit der Id {0} existiert nicht oder ist als gelöscht markiert!", addressMapping.SupplierId);
                            }
                        }

                        //DID 11809 Absender anlegen, wenn SupplierId im Mapping auf einen inzwischen gelöschten Supplier zeigt
                        if (newSupplier == null)
                        {
                            // Uses the address name when one exists, otherwise the number itself,
                            // so the new supplier always has a name.
                            string supplierName = GetNameFromConfiguration(connectionConfigMapping, customerSupplierNumber);

                            // Marked as a dummy because it exists only to back the mapping, not
                            // because it was trained or entered.
                            Supplier supplier = new Supplier() { CustomerSupplierNumber = customerSupplierNumber, Active = true, ClientId = clientId, Name = supplierName, IsDummy = true };

                            // This insert also repoints the address mapping to the new supplier
                            // id, so the next lookup finds it directly.
                            newSupplier = InsertWithoutExistanceCheck(supplier, profileId, clientId, addressType);
                        }
                        // Reached only when the insert returned null; the log service entry
                        // records the number under SupplierRefId.
                        if (newSupplier == null)
                        {
                            //DID 12503 be even more cautious
                            LearningIServices.Log.ILogService logService = IoC_Kernel.Kernel.Instance.Get<LearningIServices.Log.ILogService>();
                            logService.Insert("", TranslationKeys.KeinAbsender_p0p1_ermittelt, "", "Warning", Environment.UserName, "", new[] { "SupplierRefId", customerSupplierNumber });

                            newSupplier = null;
                        }
                        if (newSupplier != null)
                        {
                            return newSupplier;
                        }
                    }

                    // Fallback for a config mapping without an address mapping: a direct lookup by
                    // number and client, which finds only Sender-type suppliers.
                    var supplierFromDb = GetSupplier(customerSupplierNumber, clientId, addressType);

                    if (supplierFromDb != null)
                    {
                        return supplierFromDb;
                    }
                }

                // Reaching this point is logged at debug level only, since the message expects it
                // on first training.
                var noSuppMsg = $"Absender {customerSupplierNumber} wurde nicht in der Datenbank gefunden. (PId:{profileId} CId:{clientId} ADT:{addressType}) -> Supplier wurde ggf. noch nicht angelegt. Dies passiert beim ersten Trainieren.";
                _log.DebugFormat(noSuppMsg);
            }
            catch (Exception ex)
            {
                // Exceptions end here and the method returns null; the lookup never throws.
                _log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Finds a supplier by number and client through the repository and attaches its address
        /// mappings. Only the Sender type is searched; every other type returns null.
        /// </summary>
        public Supplier GetSupplier(string customerSupplierNumber, int clientId, AddressType addressType)
        {

            // Note that the unit of work is never committed on this path.
            if (addressType == AddressType.Sender)
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository rep = RepositoryFactory.Get<ISupplierRepository>(uow);
                    var supplier = rep.GetSupplier(customerSupplierNumber, clientId);
                    if (supplier != null)
                    {
                        IAddressService addressService = ServiceFactory.Get<IAddressService>();
                        supplier.AddressMappings = addressService.GetAddressMappingsBySupplierId(supplier.Id) ?? new List<AddressMapping>();
                        return supplier;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Marked obsolete as an error, so any call from code outside obsolete members fails to
        /// compile. It resolves the supplier by number and reads its OCR type in one unit of work.
        /// </summary>
        [Obsolete("obsol", true)]
        public SupplierOcrType GetSupplierOcrType(string customerSupplierNumber, int profileId, int clientId,
                                                  AddressType addressType)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplier = GetSupplier(customerSupplierNumber, profileId, clientId, addressType);
                    if (supplier != null)
                    {
                        var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                        var returnVal = supplierRepository.GetSupplierOcrType(supplier);
                        uow.Commit();
                        return returnVal;
                    }
                    uow.Commit();
                    return null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Also obsolete as an error; returns the supplier's OCR type.
        /// </summary>
        [Obsolete("obsol", true)]

        public OcrType GetrOcrType(string customerSupplierNumber, string profileName, int profileId, int clientId,
                                   AddressType addressType)
        {
            try
            {
                var supplierOcrType = GetSupplierOcrType(customerSupplierNumber, profileId, clientId, addressType);
                if (supplierOcrType != null)
                {
                    return supplierOcrType.OcrType;
                }
                // MachineOCR is the default when no OCR type setting is stored.
                return OcrType.MachineOCR;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the id of the supplier resolved by reference number, profile, client and type.
        /// Lookup errors, including the not-found exception from GetSupplier, are logged and
        /// rethrown.
        /// </summary>
        public int GetSupplierId(string supplierRefId, int profileId, int clientId, AddressType addressType)
        {
            try
            {
                var supplier = GetSupplier(supplierRefId, profileId, clientId, addressType);
                if (supplier != null)
                {
                    return supplier.Id;
                }
                return -1;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Switches all supplier warnings back on through the repository in a single committed unit
        /// of work.
        /// </summary>
        public void EnableAllSupplierWarnings()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.EnableAllSupplierWarnings();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public void DeleteEmptySendergroups()
        {
            // No try/catch here: repository errors propagate without being logged by this class.
            using (var uow = CreateUnitOfWork())
            {
                var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                supplierRepository.DeleteEmptySendergroups();
                uow.Commit();
            }
        }

        #region Sender-Gruppen

        /// <summary>
        /// Sets a supplier's parent sender group and returns the repository's success flag after
        /// committing.
        /// </summary>
        public bool SetParentSendergroupId(int supplierId, int parentSendergroupId)
        {
            using (var uow = CreateUnitOfWork())
            {
                var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                var success = supplierRepository.SetParentSendergroupId(supplierId, parentSendergroupId);
                uow.Commit();
                return success;
            }
        }

        /// <summary>
        /// Loads the members of a sender group, optionally with address mappings; returns the
        /// repository's list as is, null included.
        /// </summary>
        public List<Supplier> GetSuppliersBySenderGroup(int groupId, bool withAddressMappings = true)
        {
            List<Supplier> suppliers = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);

                    suppliers = supplierRepository.GetSuppliersBySenderGroup(groupId);
                    // Both operands are booleans, so mappings are loaded only for a non-null list
                    // when requested.
                    if (suppliers != null & withAddressMappings)
                    {
                        IAddressService addressService = ServiceFactory.Get<IAddressService>();
                        foreach (var supplier in suppliers)
                        {
                            supplier.AddressMappings =
                                addressService.GetAddressMappingsBySupplierId(supplier.Id) ??
                                new List<AddressMapping>();
                        }
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return suppliers;
        }

        /// <summary>
        /// Finds a sender group supplier by name; null when none matches.
        /// </summary>
        public Supplier GetSenderGroupSupplierByName(string supplierGroupName)
        {
            Supplier returnVal = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    returnVal = supplierRepository.GetSenderGroupSupplierByName(supplierGroupName);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return returnVal;
        }

        /// <summary>
        /// Finds a sender group supplier by number; TryGetSupplier uses this for the SenderGroup
        /// type.
        /// </summary>
        public Supplier GetSenderGroupSupplierByNumber(string supplierGroupNumber)
        {
            Supplier returnVal = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    returnVal = supplierRepository.GetSenderGroupSupplierByNumber(supplierGroupNumber);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return returnVal;
        }

        /// <summary>
        /// Builds extra search text for a statistic row that stands for a sender group, one line
        /// per member. Non-groups, rows without a supplier id and groups without members give an
        /// empty string.
        /// </summary>
        public string GetAdditionalSearchText(StatisticMonitorResult statisticMonitorResult, bool showSenderNo2)
        {
            string addSearchText = "";
            // GetSuppliersInGroup would throw for ids of zero or less, so this check also guards
            // that call.
            if (statisticMonitorResult.SupplierId > 0)
            {
                if (statisticMonitorResult.IsGroupContainer)
                {
                    var supplierGroupMembers = GetSuppliersInGroup(statisticMonitorResult.SupplierId);
                    if (supplierGroupMembers.Any())
                    {
                        if (showSenderNo2)
                        {
                            //Absendernummer 2 
                            StringBuilder builder = new StringBuilder();
                            ITranslationService translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                            foreach (var supplier in supplierGroupMembers)
                            {
                                var extNum2 = translator.Translate(TranslationKeys.Absendernummer2_nicht_gefunden);
                                // The mapping is looked up by customer supplier number alone, with
                                // no client or config mapping, so the address service picks one
                                // when several exist.
                                var mapping = addressService.GetAddressMapping(supplier.CustomerSupplierNumber.ToString());
                                if (mapping == null)
                                {
                                    _log.WarnFormat(translator.Translate(TranslationKeys.Adressdaten_nicht_vollstaendig));
                                    _log.WarnFormat(extNum2);
                                }
                                else
                                {
                                    // A found mapping's second number replaces the translated
                                    // placeholder, even when that number is null, which AppendLine
                                    // writes as an empty line.
                                    extNum2 = mapping.ExternalNumber2;
                                }

                                // Each member gets its own line with a trailing line break, so the
                                // text ends with a newline, unlike the name branch.
                                builder.AppendLine(extNum2);
                            }
                            addSearchText = builder.ToString();
                        }
                        else
                        {
                            // Duplicate full names collapse to one line. Example: members named A,
                            // A and B give "A", newline, "B", with no trailing newline.
                            addSearchText = string.Join(Environment.NewLine, supplierGroupMembers.Select(x => x.FullName).Distinct());
                        }
                    }
                }
            }
            return addSearchText;
        }


        /// <summary>
        /// Creates the sender groups of a profile through the repository in one committed unit of
        /// work.
        /// </summary>
        public void CreateSenderGroups(int profileId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.CreateSenderGroups(profileId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the repository cleanup of suppliers in one unit of work; errors propagate unlogged.
        /// </summary>
        public void CleanupSuppliers()
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                supplierRepository.CleanupSuppliers();
                uow.Commit();
            }
        }
        /// <inheritdoc />
        public void CreateSuppliersForAddressMappings(string addressTypesForSender, bool useAddressTypesForSenderParameter = true)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    // Both arguments go through unchanged; how the type list is parsed and what
                    // the flag does is decided by the repository.
                    supplierRepository.CreateSuppliersForAddressMappings(addressTypesForSender, useAddressTypesForSenderParameter);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Merges sender groups that share a customer supplier number into the one with the lowest
        /// id: rules move to it, members are reparented and the other groups are deleted. Progress
        /// and remaining time go to the log or console.
        /// </summary>
        public void MergeDuplicateSendergroups()
        {
            try
            {
                _log.InfoFormatOrConsole("Merge Sendergroups");
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var profileService = ServiceFactory.Get<IProfileService>(uow);
                    var defaultProfile = profileService.GetDefaultProfile();
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    // Every sender group is loaded at once, so the duplicate grouping below works
                    // on the whole set in memory.
                    List<Supplier> supplierGroups = supplierRepository.GetAllSenderGroups(true);
                    // Groups by customer supplier number and keeps only numbers used more than
                    // once. Example: groups #4, #9 and #12 share number X, so they form one
                    // duplicate set.
                    IGrouping<string, Supplier>[] duplicates = supplierGroups.GroupBy(x => x.CustomerSupplierNumber).Where(x => x.Count() > 1).ToArray();
                    int counter = 0;
                    int totalCount = duplicates.Count();
                    _log.InfoFormatOrConsole($"Merge {totalCount} Sendergroups");
                    var printer = new RemainingTimeCalculatorPrinter();
                    using (var calculator = new RemainingTimeCalculator(totalCount))
                    {
                        foreach (var duplicate in duplicates)
                        {
                            counter++;
                            calculator.NewTaskStarted();
                            // The lowest id wins; in the example #4 is the target and #9 and #12
                            // are merged into it.
                            var target = duplicate.OrderBy(x => x.Id).First();
                            _log.InfoFormatOrConsole($"Merge {duplicate.Key} into {target.FullName} #{target.Id} ({counter}/{totalCount})");
                            // The loop also visits the target itself, so rule moves and child
                            // checks run for it too; only the delete below skips it.
                            foreach (var sendergroupToMerge in duplicate)
                            {
                                var ruleMoveHelper = new RuleMoveHelper();
                                _log.InfoFormatOrConsole($">> Merge from {sendergroupToMerge.FullName} #{sendergroupToMerge.Id}");
                                // Rules are moved using the default profile loaded once above.
                                ruleMoveHelper.MoveAllRulesForSender(sendergroupToMerge, target
                                                                   ,defaultProfile);
                                // Reads the group's members through the same unit of work, so
                                // members already moved in this run are seen with their new
                                // parent.
                                var childs = supplierRepository.GetSuppliersBySenderGroup(sendergroupToMerge.Id);
                                foreach (var child in childs)
                                {
                                    if (child.ParentSendergroupId != target.Id)
                                    {
                                        _log.InfoFormatOrConsole($">>>> Move childs from #{sendergroupToMerge.Id} to #{target.Id}");
                                        child.ParentSendergroupId = target.Id;
                                        supplierRepository.UpdateSupplier(child);
                                    }
                                }
                                // Only groups other than the target are deleted, after their rules
                                // and members have been moved.
                                if (target.Id != sendergroupToMerge.Id)
                                {
                                    _log.InfoFormatOrConsole($">> Delete '{sendergroupToMerge.FullName}' #{sendergroupToMerge.Id}");
                                    supplierRepository.Delete(sendergroupToMerge.Id);
                                }
                            }
                            // Marks one duplicate set as done; the printer writes the remaining
                            // time only when its own interval is due.
                            calculator.TaskFinished();
                            printer.WriteIfRequired(calculator, _log, true);
                        }
                    }
                    // One commit covers all merges, so an exception in any set skips it and no
                    // merge is committed.
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Moves rules from group members to their sender groups through the repository in one
        /// committed unit of work.
        /// </summary>
        public void MoveRulesFromGroupMembersToSendergroup()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    supplierRepository.MoveRulesFromGroupMembersToSendergroup();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Returns the supplier prefixes listed by the repository.
        /// </summary>
        public IList<string> GetSupplierPrefixes()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(uow);
                    IList<string> supplierPrefixes = supplierRepository.GetSupplierPrefixes();
                    uow.Commit();
                    return supplierPrefixes;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// One static logger for the class, used by every method for error, warning and timing
        /// messages.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningServices.Suppliers.SupplierService));
    }
}
