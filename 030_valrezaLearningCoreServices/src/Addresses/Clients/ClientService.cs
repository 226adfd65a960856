/*
 * Keeps clients in a shared entity cache and saves them through repositories that each run in
 * their own unit of work; it also links clients to addresses and address configurations, moves
 * supplier, customer and impersonal-account data between CSV files and the database, and sets the
 * client on an incoming document container. Reads call InitCache first, which reloads
 * EntityCache.Clients when its reload check reports a change in the table's last-change date or
 * row count. Single lookups fall back to the repository on a cache miss and add what they find.
 * Writes update the cache entry before committing. The customer and supplier import collects one
 * synchronisation result per row, raises ImportNeedsUserReaction when any result conflicts, and
 * writes nothing more if the handler cancels.
 */
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Exceptionhandling;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Addresses.ImportExport;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.CSVImportExport;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Addresses.Clients;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

namespace valreza.Learning.Core.Services.Addresses.Clients
{
    /// <summary>
    /// Shares client state with every other user of EntityCache.Clients, which is keyed by client
    /// id. EntityCache.ClientAddresses is keyed by client id and holds that client's address links.
    /// </summary>
    public class ClientService : ServiceBase.ServiceBase, IClientService
    {
        /// <summary>
        /// One static logger for the class; every catch block that logs through it also rethrows,
        /// except in GetMaxLastChangeOnInDB and the per-row export handler.
        /// </summary>
        static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof (ClientService));

        /// <summary>
        /// Raised by the customer and supplier import when at least one row conflicts with stored
        /// data. Both import paths throw InvalidOperationException when no handler is attached,
        /// even before any file is read.
        /// </summary>
        public event ImportNeedsUserReactionEventHandler ImportNeedsUserReaction;

        /// <summary>
        /// Pass forceRefresh true to reload regardless of the check. Otherwise ShouldReloadCache
        /// receives the two DB probes below as delegates and decides whether to call them; on
        /// reload the whole client list replaces the cache contents.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            // GetMaxLastChangeOnInDB and GetValueCountInDB are passed as method groups, so each
            // probe opens its own read-only unit of work and runs only when the cache invokes it.
            if (forceRefresh || EntityCache.Clients.ShouldReloadCache(GetMaxLastChangeOnInDB, GetValueCountInDB))
            {
                try
                {
                    using (IUnitOfWork uoW = CreateUnitOfWork())
                    {
                        IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                        // The cache state time is taken before the query runs, so it is never
                        // later than the moment the stored rows were read.
                        var cacheState = DateTime.Now;
                        List<Client> clients = repo.GetClients();
                        uoW.Commit();

                        // Fill runs after Commit, so a failed commit leaves the previous cache
                        // contents in place.
                        EntityCache.Clients.Fill(clients, cacheState);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the last-change timestamp recorded for the "Clients" table; the cache compares it
        /// with its own state time.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILastChangeOnRepository repo = RepositoryFactory.Get<ILastChangeOnRepository>(uoW);
                    DateTime result = repo.GetLastChangeOn("Clients");
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // On any failure the current time is returned instead of throwing, so a failed
                // probe does not stop InitCache; what that value causes is decided inside
                // ShouldReloadCache.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Row count of the "Clients" table, the second reload signal; unlike the timestamp probe,
        /// a failure here is rethrown and aborts InitCache.
        /// </summary>
        private int GetValueCountInDB()
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILastChangeOnRepository repo = RepositoryFactory.Get<ILastChangeOnRepository>(uoW);
                    int count = repo.GetRowCountOf("Clients");
                    uoW.Commit();
                    return count;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's result unchanged; the client is put into the cache whatever
        /// that result is.
        /// </summary>
        public bool Insert(Client client)
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    bool res = repo.Insert(client);
                    // The cache entry is written before Commit, inside the same using block, so
                    // readers of the cache can see the client while the unit of work is still
                    // open.
                    EntityCache.Clients.AddOrReplace(client);
                    uoW.Commit();
                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes everything tied to the client in one unit of work: value-list rows for the
        /// client, then its suppliers, then the client row, then the cache entry. The system log
        /// gets an "Info" entry before the work and a "Success" entry only after Commit.
        /// </summary>
        public bool Delete(Client client)
        {
            if (client == null) throw new ArgumentNullException("client");

            try
            {
                // Logged before the unit of work is created, so a failed delete still leaves this
                // "Info" entry.
                IoC_Kernel.Kernel.Instance.Get<ISystemLogService>().Insert("Admin", "Delete Client " + client.FullName, "Info");
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IValueListService valueListService = ServiceFactory.Get<IValueListService>(uoW);
                    List<IValueList> valueLists = valueListService.GetValueLists();

                    IValueListRepository listRepo = RepositoryFactory.Get<IValueListRepository>(uoW);
                    // Lists of the plain Value type are skipped; every other list type has its
                    // rows for this client deleted by list id and client id.
                    foreach (IValueList list in valueLists)
                    {
                        if (list.ListType != ValueListType.Value.Value)
                        {
                            listRepo.DeleteListValuesForClient(list.Id, client.Id);
                        }
                    }

                    // Suppliers are deleted before the client row so that no supplier still points
                    // at the client when it is removed.
                    ISupplierRepository supplierRepo = RepositoryFactory.Get<ISupplierRepository>(uoW);
                    supplierRepo.DeleteSuppliersForClient(client.Id);

                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    bool ret = repo.Delete(client);

                    // The cache entry is dropped before Commit; if Commit throws, the exception is
                    // logged and rethrown with the entry already gone.
                    EntityCache.Clients.Remove(client.Id);
                    uoW.Commit();
                    IoC_Kernel.Kernel.Instance.Get<ISystemLogService>()
                        .Insert("Admin", "Deleted Client " + client.FullName, "Success");
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public bool Update(Client client)
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    bool res = repo.Update(client);
                    EntityCache.Clients.AddOrReplace(client);
                    uoW.Commit();
                    return res;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns a new list sorted by ExternalNumber with the default string comparer, so "10"
        /// sorts before "9". Callers may change the list without touching the cache.
        /// </summary>
        public List<Client> GetClients()
        {
            InitCache();
            try
            {
                // ValuesWithLock is read here, while GetByName and GetByExternalNumber read
                // Values.
                return EntityCache.Clients.ValuesWithLock.OrderBy(x => x.ExternalNumber).ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Follows the order of GetClients, so the numbers come back sorted as strings.
        /// </summary>
        public List<string> GetExternalClientNumbers()
        {
            try
            {
                List<Client> clients = GetClients();
                List<string> result = new List<string>();
                foreach (Client client in clients)
                {
                    result.Add(client.ExternalNumber);
                }
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks in the cache first and falls back to the repository; a client found there is added
        /// to the cache so the next call hits it.
        /// </summary>
        public Client Get(int id)
        {
            // Id 0 returns null without touching the cache or the database; negative ids still go
            // through both lookups.
            if (id == 0)
                return null;

            try
            {
                InitCache(false);

                Client result = null;
                // ContainsKey and the indexer are two separate reads; a null entry there leads to
                // the database lookup below.
                if (EntityCache.Clients.ContainsKey(id))
                {
                    result = EntityCache.Clients[id];
                }

                // A cache miss opens a normal, not read-only, unit of work, and the client found
                // is cached before Commit.
                if (result == null)
                {
                    using (IUnitOfWork uoW = CreateUnitOfWork())
                    {
                        IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                        result = repo.GetById(id);
                        uoW.Commit();
                        if (result != null)
                        {
                            EntityCache.Clients.AddOrReplace(result);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Matches Name with case-sensitive ordinal equality, first in the cache and then through
        /// the repository; the first cache entry with that name wins if several share it.
        /// </summary>
        public Client GetByName(string name)
        {
            try
            {
                InitCache();
                // FirstOrDefault returns whichever matching client the cache enumerates first.
                var result = EntityCache.Clients.Values.FirstOrDefault(x => x.Name == name);

                if (result == null)
                {
                    using (IUnitOfWork uoW = CreateUnitOfWork())
                    {
                        IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                        result = repo.GetByName(name);
                        uoW.Commit();
                        if (result != null)
                            EntityCache.Clients.AddOrReplace(result);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Links an existing address to an existing client and does nothing if the link is already
        /// there, so calling it twice is harmless.
        /// </summary>
        public void AddAddressToClient(Address address, Client client)
        {
            if (address == null) throw new ArgumentNullException("address");
            if (client == null) throw new ArgumentNullException("client");
            // Non-positive ids are rejected with ArgumentNullException naming "address.Id" or
            // "client.Id", so both objects must already be stored.
            if (address.Id <= 0) throw new ArgumentNullException("address.Id");
            if (client.Id <= 0) throw new ArgumentNullException("client.Id");

            try
            {
                var addresses = GetAddressesForClient(client.Id);
                // The duplicate check goes through GetAddressesForClient, which loads every linked
                // address and so costs one address lookup per existing link.
                if (addresses.Any(c => c.Id == address.Id)) return;

                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    repo.AddAddressToClient(address.Id, client.Id);
                    uoW.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the addresses in the order of the stored client-address links, with one address
        /// lookup per link, all in one unit of work.
        /// </summary>
        public List<Address> GetAddressesForClient(int clientId)
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    List<ClientAddress> clientAddresses = null;
                    // The ClientAddresses cache is read only when IsRecognitionOrStatistic is
                    // true; in every other mode the links are reloaded from the repository on each
                    // call.
                    if (IsRecognitionOrStatistic)
                    {
                        if (EntityCache.ClientAddresses.ContainsKey(clientId))
                        {
                            clientAddresses = EntityCache.ClientAddresses[clientId];
                        }
                    }

                    // A fresh load replaces the cache entry for this client id, so non-recognition
                    // callers keep the cache current for recognition callers.
                    if (clientAddresses == null)
                    {
                        IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                        clientAddresses = repo.GetAddressesForClient(clientId);
                        EntityCache.ClientAddresses.AddOrReplace(clientId, clientAddresses);
                    }

                    List<Address> result = new List<Address>();

                    IAddressService addressService = ServiceFactory.Get<IAddressService>(uoW);
                    // GetById is called through a service bound to the same unit of work, so all
                    // address reads share it with the link query.
                    foreach (ClientAddress clientAddress in clientAddresses)
                    {
                        Address address = addressService.GetById(clientAddress.AddressId);
                        result.Add(address);
                    }

                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Filters the cached clients by exact ProfileId; a profile with no clients yields an empty
        /// list.
        /// </summary>
        public List<Client> GetClientsByProfile(int profileId)
        {
            InitCache();

            try
            {
                return EntityCache.Clients.ValuesWithLock.Where(x => x.ProfileId == profileId).ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Saves the client, its addresses and four address-config mappings: the client's own
        /// mapping with no config, then the supplier, debitor and account mappings. supplierConfig
        /// and debitorConfig must be non-null; accountConfig may be null, and its mapping then
        /// points to config id -1.
        /// </summary>
        public void InsertOrUpdateClientInformations(Client client, List<Address> clientAddresses, AddressConfig supplierConfig, AddressConfig debitorConfig, AddressConfig accountConfig)
        {
            // Ids of zero or less mean a new client; Insert must leave a positive Id on it,
            // because the mappings and address links below use client.Id.
            if (client.Id > 0)
            {
                Update(client);
            }
            else
            {
                Insert(client);
            }

            // The name checks come after the client is saved, so a missing config name throws with
            // the insert or update already committed.
            if (string.IsNullOrEmpty(supplierConfig.Name))
            {
                throw new ArgumentException("Bitte konfigurieren Sie den Namen der Kreditorenverbindung");
            }

            if (string.IsNullOrEmpty(debitorConfig.Name))
            {
                throw new ArgumentException("Bitte konfigurieren Sie den Namen der Debitorenverbindung");
            }

            // The Client-type mapping is written with a null config, giving AddressConfigId -1 in
            // a new mapping or overwriting an existing one with -1.
            AddAddressMapping(client, null, AddressType.Client);
            InsertOrUpdateClientAddress(client, clientAddresses);

            AddAddressMapping(client, supplierConfig, AddressType.Sender);
            AddAddressMapping(client, debitorConfig, AddressType.Customer);
            // An account config that is not null is activated and saved just like the supplier and
            // debitor configs.
            AddAddressMapping(client, accountConfig, AddressType.ImpersonalAccounts);
        }

        /// <summary>
        /// Saves each given address and links it to the client; a null list throws from Any and an
        /// empty list does nothing.
        /// </summary>
        public void InsertOrUpdateClientAddress(Client client, List<Address> clientAddresses)
        {
            // The address service here comes without a unit of work, so each insert, update and
            // link runs on its own.
            if (clientAddresses.Any())
            {
                IAddressService addressService = ServiceFactory.Get<IAddressService>();
                foreach (Address address in clientAddresses)
                {
                    if (address.Id > 0)
                    {
                        addressService.Update(address);
                    }
                    else
                    {
                        addressService.Insert(address);
                    }
                    // AddAddressToClient rejects address ids of zero or less, so this relies on
                    // Insert leaving a positive Id on a new address.
                    AddAddressToClient(address, client);
                }
            }
        }

        /// <summary>
        /// Makes sure one mapping exists for the client, its profile and the address type, pointing
        /// at the given config or at -1 when the config is null. A non-null config is marked active
        /// and saved first, and the saved or updated mapping is returned.
        /// </summary>
        AddressConfigMapping AddAddressMapping(Client client, AddressConfig addressConfig, AddressType addressType)
        {
            int profileid = client.ProfileId;

            IAddressService addressService = ServiceFactory.Get<IAddressService>();
            // The lookup uses the client's current ProfileId, and the mapping is rewritten with
            // that profile id in both branches below.
            AddressConfigMapping mapping = addressService.GetAddressConfigMapping(client.Id, profileid, addressType);
            if (addressConfig != null)
            {
                // Active is set on the config's data before saving, so a config handed in as
                // inactive becomes active.
                addressConfig.Data.Active = true;
                if (addressConfig.Id < 1)
                {
                    addressService.Insert(addressConfig);
                }
                else
                {
                    addressService.Update(addressConfig);
                }
            }

            // A new mapping reads addressConfig.Id after the insert above, so a freshly inserted
            // config must have received its Id by then.
            if (mapping == null)
            {
                mapping = new AddressConfigMapping
                {
                    AddressConfigId = (addressConfig != null ? addressConfig.Id : -1),
                    AddressType = addressType,
                    ClientId = client.Id,
                    ProfileId = profileid
                };

                addressService.Insert(mapping);
            }
            else
            {
                // An existing mapping is pointed at the new config, or at -1 when no config is
                // given.
                mapping.AddressConfigId = (addressConfig != null ? addressConfig.Id : -1);
                mapping.ProfileId = profileid;
                addressService.Update(mapping);
            }
            return mapping;
        }

        /// <summary>
        /// Compares the given config with its stored copy; when they differ, returns the other
        /// clients that use the same config, so that a caller can warn that saving it affects them.
        /// </summary>
        public List<Client> IsAttachedToOtherClientAndHasChanged(AddressConfig addressConfig, Client client)
        {
            try
            {
                IAddressService addressService = ServiceFactory.Get<IAddressService>();
                AddressConfig dbAddressConfig = addressService.GetAddressConfig(addressConfig.Id);
                
                if (dbAddressConfig.CompareTo(addressConfig))
                {
                    // Kein unterschied, keine Veränderung, also liefere ein leere Liste zurück.
                    return new List<Client>();
                }

                // The stored copy is loaded by addressConfig.Id, so the config must already exist
                // in the database.
                List<int> clientIds = addressService.GetClientIdsForAddressConfig(addressConfig.Id);
                List<Client> result = new List<Client>();
                foreach (int id in clientIds)
                {
                    // The passing client is left out; each other id goes through Get, which can
                    // return null for id 0 or an unknown id.
                    if (id != client.Id)
                        result.Add(Get(id));
                }
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds an empty table with one column per configured field, named by its destination
        /// name; fields without a FieldType get a string column, and two fields with the same
        /// destination name make Columns.Add throw.
        /// </summary>
        DataTable CreateDataTableFromSettings(CSVImportExportSettings settings)
        {
            DataTable result = new DataTable();
            foreach (CSVImportExportField field in settings.FieldSettings.Fields)
            {
                if (field.FieldType != null)
                {
                    result.Columns.Add(field.DestinationFieldname, field.FieldType);
                }
                else
                {
                    result.Columns.Add(field.DestinationFieldname);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes every mapping of the given type for the client into the configured CSV file. Each
        /// row gets the mapping's external number and, when the mapping has an address, that
        /// address's fields, filled only into columns the settings define.
        /// </summary>
        void ExportCustomerOrSupplierForClient(AddressConfig addressConfig, Client client, AddressType type)
        {
            if (addressConfig == null) throw new ArgumentNullException("addressConfig");
            if (addressConfig.Data == null) throw new ArgumentException("addressConfig.Data ist null");

            CSVImportExportSettings csvImportExportSettings = addressConfig.Data.CsvImportExportSettings;
            if (csvImportExportSettings == null) throw new ArgumentException("Die CSV Import/Export Settings sind nicht konfiguriert");

            ICSVImportExportService dbService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

            // A null client exports with profile id 0 and client id -1, whatever mappings the
            // service holds for that pair.
            int profileId = client != null ? client.ProfileId : 0;
            var addressMappings = addressService.GetAddressMappingsByClientAndType(client != null ? client.Id : -1, profileId, type);

            DataTable exportTable = CreateDataTableFromSettings(csvImportExportSettings);

            foreach (AddressMapping mapping in addressMappings)
            {
                try
                {
                    // Mappings without an external number are skipped entirely, even if they point
                    // at an address.
                    if (string.IsNullOrWhiteSpace(mapping.ExternalNumber)) continue;

                    var row = exportTable.NewRow();
                    // Each target column is filled only when the settings define a column of that
                    // exact name; other columns stay DBNull.
                    if (exportTable.Columns.Contains("ExternalNumber"))
                    {
                        row["ExternalNumber"] = mapping.ExternalNumber;
                    }

                    if (mapping.AddressId > 0)
                    {
                        Address address = addressService.GetById(mapping.AddressId);

                        if (address != null)
                        {
                            if (exportTable.Columns.Contains("Name")) row["Name"] = address.Name;
                            if (exportTable.Columns.Contains("Street")) row["Street"] = address.Street;
                            if (exportTable.Columns.Contains("Zip")) row["Zip"] = address.Zip;
                            if (exportTable.Columns.Contains("City")) row["City"] = address.City;
                            if (exportTable.Columns.Contains("Phone")) row["Phone"] = address.PhoneNo;
                            if (exportTable.Columns.Contains("Fax")) row["Fax"] = address.FaxNo;
                            if (exportTable.Columns.Contains("VatId")) row["VatId"] = address.VatId;
                            if (exportTable.Columns.Contains("TaxNo")) row["TaxNo"] = address.TaxNo;
                            if (exportTable.Columns.Contains("BankCode")) row["BankCode"] = address.BankCode;
                            if (exportTable.Columns.Contains("AccountNo")) row["AccountNo"] = address.Accountno;
                            if (exportTable.Columns.Contains("Iban")) row["Iban"] = address.Iban;
                            if (exportTable.Columns.Contains("EMail")) row["EMail"] = address.EMail;
                        }
                    }

                    // A row is added when it has an address or an ExternalNumber column; since
                    // blank numbers were skipped above, a row lacking both would hold no data.
                    if (mapping.AddressId > 0 || exportTable.Columns.Contains("ExternalNumber"))
                    {
                        exportTable.Rows.Add(row);
                    }
                }
                catch (Exception ex)
                {
                    // A failing mapping is logged and its row is not added; the export goes on
                    // with the next mapping.
                    _log.ErrorFormat("Fehler beim Export von {0}", ex);
                }
            }

            CSVImportExportFileSettings fileSettings = csvImportExportSettings.FileSettings;
            // The file settings are checked only after all rows are built; missing folder or file
            // name cancels with OperationCanceledException and nothing is written.
            if (fileSettings == null || string.IsNullOrWhiteSpace(fileSettings.Folder) || string.IsNullOrWhiteSpace(fileSettings.Filename)) throw new OperationCanceledException("CSVImportExportFileSettings are not set!");
            string filename = Path.Combine(fileSettings.Folder, fileSettings.Filename);

            // Columns are renamed from destination to source names just before writing, so the CSV
            // file uses the source field names.
            AdjustForExport(csvImportExportSettings, exportTable);
            dbService.ExportDataToFile(csvImportExportSettings, exportTable, filename);
        }

        /// <summary>
        /// Turns a table built on destination names into one that uses the source names of the CSV
        /// file, and swaps the source and destination names in the field settings. The settings
        /// object passed in is changed, not a copy, so its fields keep the swapped names
        /// afterwards.
        /// </summary>
        static void AdjustForExport(CSVImportExportSettings csvImportExportSettings, DataTable table)
        {
            foreach (DataColumn col in table.Columns)
            {
                CSVImportExportField field = csvImportExportSettings.FieldSettings.GetFieldByTargetname(col.ColumnName);
                // Each column is looked up by its current name, which CreateDataTableFromSettings
                // set to the destination name, then renamed to the source name.
                col.ColumnName = field.SourceFieldname;
            }

            // The swap happens after the renaming loop, because the loop looks fields up by their
            // destination names.
            csvImportExportSettings.FieldSettings.SwitchSourceDestinationNames(true);
        }

        /// <summary>
        /// Writes all rows of the "ImpersonalAccounts" value list for one client to CSV. Null
        /// settings fall back to the default Accounts settings, and a missing list throws
        /// CSVDataExportException.
        /// </summary>
        void ExportImpersonalAccountsForClient(CSVImportExportSettings csvImportExportSettings, Client client)
        {
            if (client == null || client.Id < 1) throw new ArgumentNullException("client");

            if (csvImportExportSettings == null)
            {
                // These defaults are used only here and are not stored back on any config.
                csvImportExportSettings = CSVImportExportSettingsByScopeFactory.GetDefaultSettings(DefaultSettingsScope.Accounts);
            }

            ICSVImportExportService dbService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();
            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            // The cast is a soft cast, so a list that is not a ValueList also ends in the
            // exception below.
            ValueList accountsValueList = valueListService.GetValueListByNameAndType("ImpersonalAccounts") as ValueList;
            if (accountsValueList == null)
            {
                throw new CSVDataExportException("Keine Daten für den Export vorhanden");
            }

            DataTable exportTable = CreateDataTableFromSettings(csvImportExportSettings);

            var searchCache = valueListService.CreateDatabaseSearchCache(accountsValueList, false);
            // GetAllEntries returns the data by column: each column name maps to the values of all
            // rows, and the same index means the same row in every column.
            ValuesPerColumnList dict = searchCache.GetAllEntries(new List<int> { client.Id });

            int i = 0;
            // The key column decides how many rows there are and i is the row index. For example,
            // key values "4000" and "4100" give rows 0 and 1, and row 1 takes index 1 from every
            // other column.
            foreach (object key in dict[searchCache.KeyColumnName])
            {
                DataRow dataRow = exportTable.NewRow();

                foreach (KeyValuePair<string, ColumnDisplaySettings> setting in searchCache.ColumnDisplaySettings)
                {
                    // Every display-setting key must also be a column of the export table,
                    // otherwise the DataRow indexer throws.
                    dataRow[setting.Key] = dict[setting.Key][i];
                }
                exportTable.Rows.Add(dataRow);

                i++;
            }

            // Unlike the customer and supplier export, the folder and file name are not checked
            // for blanks before use.
            string filename = Path.Combine(csvImportExportSettings.FileSettings.Folder, csvImportExportSettings.FileSettings.Filename);

            AdjustForExport(csvImportExportSettings, exportTable);
            dbService.ExportDataToFile(csvImportExportSettings, exportTable, filename);
        }

        /// <summary>
        /// Imports customer or supplier addresses for one client from the configured CSV file. The
        /// client is saved if new, its address-config mapping is refreshed, and each row becomes a
        /// synchronisation result; the results are written only after all rows are read and any
        /// conflict has been shown to the ImportNeedsUserReaction handler.
        /// </summary>
        void ImportCustomerOrSupplierForClient(AddressConfig addressConfig, Client client, AddressType type, Profile profile)
        {
            if (addressConfig == null) throw new ArgumentNullException("addressConfig");
            if (client == null) throw new ArgumentNullException("client");
            if (addressConfig.Data == null) throw new ArgumentException("addressConfig.Data ist null");
            if (addressConfig.Data.CsvImportExportSettings == null) throw new ArgumentException("Die CSV Import/Export Settings sind nicht konfiguriert");
            // Checked before any file access or save, because a conflict later on could not be
            // answered without a handler.
            if (ImportNeedsUserReaction == null)
            {
                throw new System.InvalidOperationException("Bitte abonieren Sie das ImportNeedsUserReaction-Ereignis");
            }

            ICSVImportExportService dbService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

            // A new client is inserted so that its id exists for the mapping and for the address
            // mappings written below.
            if (client.Id < 1)
            {
                Insert(client);
            }

            // Saving the mapping also marks the config active and saves it, before the file is
            // read.
            AddressConfigMapping mapping = AddAddressMapping(client, addressConfig, type);

            // The path is built with a plain backslash join, not Path.Combine.
            DataTable table = dbService.ImportDataFromFile(addressConfig.Data.CsvImportExportSettings, addressConfig.Data.CsvImportExportSettings.FileSettings.Folder + "\\" + addressConfig.Data.CsvImportExportSettings.FileSettings.Filename);

            List<SynchronisationResult> syncResults = new List<SynchronisationResult>();
            // Both prefixes come from the profile, per client or global, with "K" and "D" as
            // defaults; both are needed whatever the imported type.
            var gClientPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K", client.ExternalNumber);
            var gDebitorPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D", client.ExternalNumber);
            foreach (DataRow row in table.Rows)
            {
                // The file must provide an ExternalNumber column; without one the row indexer
                // throws and the import stops before any write.
                var gExternalNumber = row["ExternalNumber"].ToString();

                // Rows whose number starts with neither the creditor nor the debitor prefix get
                // the prefix of the imported type. For example, with defaults "K" and "D", "1000"
                // becomes "D1000" in a debitor import while "K1000" stays unchanged.
                if (!gExternalNumber.StartsWith(gClientPrefix) && !gExternalNumber.StartsWith(gDebitorPrefix))
                {
                    gExternalNumber = (type == AddressType.Customer ? gDebitorPrefix : gClientPrefix) + gExternalNumber;
                }

                // The range check applies only when the settings' scope is Debitor; rows outside
                // the range are dropped and get no result.
                if (addressConfig.Data.CsvImportExportSettings.Scope == DefaultSettingsScope.Debitor)
                {
                    if (!addressService.IsInAddressRange(gExternalNumber, addressConfig.Data, profile, type))
                    {
                        continue;
                    }
                }

                // Columns missing from the file become empty strings, and HouseNo is set empty for
                // every row.
                Address imported = new Address
                {
                    Name = row.Table.Columns.Contains("Name") ? row["Name"].ToString() : string.Empty,
                    Street = row.Table.Columns.Contains("Street") ? row["Street"].ToString() : string.Empty,
                    Zip = row.Table.Columns.Contains("Zip") ? row["Zip"].ToString() : string.Empty,
                    City = row.Table.Columns.Contains("City") ? row["City"].ToString() : string.Empty,
                    Accountno = row.Table.Columns.Contains("AccountNo") ? row["AccountNo"].ToString() : string.Empty,
                    BankCode = row.Table.Columns.Contains("BankCode") ? row["BankCode"].ToString() : string.Empty,
                    EMail = row.Table.Columns.Contains("EMail") ? row["EMail"].ToString() : string.Empty,
                    FaxNo = row.Table.Columns.Contains("Fax") ? row["Fax"].ToString() : string.Empty,
                    HouseNo = "",
                    Iban = row.Table.Columns.Contains("Iban") ? row["Iban"].ToString() : string.Empty,
                    PhoneNo = row.Table.Columns.Contains("Phone") ? row["Phone"].ToString() : string.Empty,
                    TaxNo = row.Table.Columns.Contains("TaxNo") ? row["TaxNo"].ToString() : string.Empty,
                    VatId = row.Table.Columns.Contains("VatId") ? row["VatId"].ToString() : string.Empty
                };

                // The service compares the imported address with stored data under the prefixed
                // number and this mapping; the result carries the action, conflict flag and custom
                // data used below.
                SynchronisationResult syncResult = addressService.GetSynchronisationResult(imported, gExternalNumber, mapping);
                
                syncResults.Add(syncResult);
            }

            // Where is lazy, so the conflict filter runs again wherever the sequence is
            // enumerated.
            var conflicting = syncResults.Where(c => c.HasConflict);
            if (conflicting.Any())
            {
                ImportNeedsUserReactionEventArgs args = new ImportNeedsUserReactionEventArgs(conflicting);
                OnImportNeedsUserReaction(args);

                // Cancel is read after the synchronous handler returns; cancelling skips all
                // writes, but the client insert, config save and mapping above are already
                // committed.
                if (args.Cancel)
                {
                    return;
                }
            }

            // With no conflicts, or after the handler leaves Cancel false, every result is applied
            // in file order.
            foreach (SynchronisationResult syncResult in syncResults)
            {
                switch (syncResult.SynchronizationAction)
                {
                    // CustomData must hold an "ExternalNumber" entry; its "Mapping" entry may be
                    // null, and a non-null entry that is not an AddressMapping also becomes null
                    // through the soft cast.
                    case SynchronizationAction.Insert:
                        addressService.InsertOrUpdateNewAddressAndMapping(syncResult.Imported as Address, syncResult.CustomData["ExternalNumber"].ToString(), syncResult.CustomData["Mapping"] != null ? syncResult.CustomData["Mapping"] as AddressMapping : null, client, mapping);
                        break;

                    case SynchronizationAction.Ignore:
                        continue;

                    // UpdateMapping results lead to no call in this method.
                    case SynchronizationAction.UpdateMapping:
                        break;

                    // Any action value not handled above throws ArgumentOutOfRangeException.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Replaces the client's rows in the "ImpersonalAccounts" value list with the rows of the
        /// CSV file, creating the list if missing. Null settings fall back to the default Accounts
        /// settings.
        /// </summary>
        void ImportImpersonalAccountsForClient(CSVImportExportSettings settings, Client client)
        {
            if (client == null) throw new ArgumentNullException("client");

            // The handler is required here as well, although this method never raises the event.
            if (ImportNeedsUserReaction == null)
            {
                throw new System.InvalidOperationException("Bitte abonieren Sie das ImportNeedsUserReaction-Ereignis");
            }

            if (settings == null)
            {
                settings = CSVImportExportSettingsByScopeFactory.GetDefaultSettings(DefaultSettingsScope.Accounts);
            }

            ICSVImportExportService dbService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();
            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

            // A new client is inserted first because the list rows are stored under client.Id.
            if (client.Id < 1)
            {
                Insert(client);
            }

            DataTable table = dbService.ImportDataFromFile(settings, settings.FileSettings.Folder + "\\" + settings.FileSettings.Filename);

            // The list is created in memory when missing; it is stored by the Insert call at the
            // end.
            ValueList accountsValueList = valueListService.GetValueListByNameAndType("ImpersonalAccounts") as ValueList ?? valueListService.CreateAccountsValueList();
            // Existing rows for this client are deleted before reading rows, so a file with zero
            // rows leaves the client with no account rows at all.
            valueListService.DeleteRowsForValueList(accountsValueList, client.Id);

            // For example, a file with three rows gives three AddValue calls under this client id.
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, string> rowData = new Dictionary<string, string>();

                    foreach (CSVImportExportField field in settings.FieldSettings.Fields)
                    {
                        // Keys are destination field names; DBNull converts to an empty string,
                        // and two fields sharing a destination name make Dictionary.Add throw.
                        rowData.Add(field.DestinationFieldname, Convert.ToString(row[field.DestinationFieldname]));
                    }

                    accountsValueList.AddValue(rowData, client.Id);
                }
            }

            // An Id of zero or less marks a list that was created above and has not been stored
            // yet.
            if (accountsValueList.Id <= 0)
            {
                valueListService.Insert(accountsValueList);
            }
            else
            {
                valueListService.Update(accountsValueList);
            }
        }

        /// <summary>
        /// Runs the handlers on the calling thread, so they may set Cancel on the args before
        /// control returns.
        /// </summary>
        private void OnImportNeedsUserReaction(ImportNeedsUserReactionEventArgs e)
        {
            if (ImportNeedsUserReaction != null)
            {
                ImportNeedsUserReaction(this, e);
            }
        }

        /// <summary>
        /// Sender and Customer use the CSV synchronisation import; ImpersonalAccounts imports the
        /// value list; any other type, Client included, throws InvalidEnumArgumentException.
        /// </summary>
        public void ImportForClient(AddressConfig addressConfig, Client client, AddressType type, Profile profile)
        {
            switch (type)
            {
                case AddressType.Sender:
                    ImportCustomerOrSupplierForClient(addressConfig, client, type, profile);
                    break;

                case AddressType.Customer:
                    ImportCustomerOrSupplierForClient(addressConfig, client, type, profile);
                    break;

                // addressConfig and its Data must be non-null even here, although null settings
                // then fall back to the defaults.
                case AddressType.ImpersonalAccounts:
                    ImportImpersonalAccountsForClient(addressConfig.Data.CsvImportExportSettings, client);
                    break;

                // The int cast passes the raw enum value to the exception for the message.
                default:
                    throw new InvalidEnumArgumentException("type", (int)type, typeof(AddressType));
            }
        }

        /// <summary>
        /// Same dispatch as ImportForClient: Sender and Customer export address mappings,
        /// ImpersonalAccounts exports the value list, and other types throw.
        /// </summary>
        public void ExportForClient(AddressConfig addressConfig, Client client, AddressType type)
        {
            switch (type)
            {
                case AddressType.Sender:
                    ExportCustomerOrSupplierForClient(addressConfig, client, type);
                    break;

                case AddressType.Customer:
                    ExportCustomerOrSupplierForClient(addressConfig, client, type);
                    break;

                case AddressType.ImpersonalAccounts:
                    // As with the import, addressConfig and its Data are dereferenced before the
                    // settings null fallback.
                    ExportImpersonalAccountsForClient(addressConfig.Data.CsvImportExportSettings, client);
                    break;

                default:
                    throw new InvalidEnumArgumentException("type", (int)type, typeof(AddressType));
            }
        }

        /// <summary>
        /// True when the profile's relevant fields include the ExternalClientNumber field or the
        /// organization-level-3 internal name checked below.
        /// </summary>
        public bool IsClientFieldActive(int profileId)
        {
            try
            {
                IProfileService profileService = ServiceFactory.Get<IProfileService>();
                Profile profile = profileService.GetById(profileId);

                List<Field> relevantFields = profileService.GetRelevantFieldsForProfile(profile);

                // Both names are compared case-sensitively against InternalName.
                return relevantFields.Any(c => c.InternalName == "ExternalClientNumber" || c.InternalName == "CompanyOrganizationvalreZa3");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the display name of the supplier-number field, or an empty string when the
        /// profile has none.
        /// </summary>
        public string GetSupplierNumberFieldName(int profileId)
        {
            var field = GetSupplierNumberField(profileId);

            if (field != null)
            {
                return field.Name;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the display name of the client-number field, or an empty string when the profile
        /// has none.
        /// </summary>
        public string GetClientNumberFieldName(int profileId)
        {
            var field = GetClientNumberField(profileId);

            if (field != null)
            {
                return field.Name;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the display name of the debitor-number field, or an empty string when the
        /// profile has none.
        /// </summary>
        public string GetDebitorNumberFieldName(int profileId)
        {
            var field = GetDebitorNumberField(profileId);

            if (field != null)
            {
                return field.Name;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Customers use the debitor-number field and senders the supplier-number field; impersonal
        /// accounts, clients and any other type throw NotSupportedException with the type name.
        /// </summary>
        public Field GetAddressField(AddressType addressType, int profileId)
        {
            switch (addressType)
            {
                case AddressType.Customer:
                    return GetDebitorNumberField(profileId);

                case AddressType.Sender:
                    return GetSupplierNumberField(profileId);

                case AddressType.ImpersonalAccounts :
                case AddressType.Client:
                default:
                    throw new NotSupportedException(addressType.ToString());
            }
        }

        /// <summary>
        /// Null, empty or unknown numbers all give Client.NonClientId, because
        /// GetIdsByExternalNumbers leaves them out of its list.
        /// </summary>
        public int GetIdByExternalNumber(string externalNumber)
        {
            List<int> list = GetIdsByExternalNumbers(new List<string> { externalNumber });
            return list.Any()
                ? list.FirstOrDefault()
                : Client.NonClientId;
        }

        /// <summary>
        /// Skips empty and unknown numbers, so the result can be shorter than the input and its
        /// positions need not match the input's.
        /// </summary>
        public List<int> GetIdsByExternalNumbers(List<string> externalNumbers)
        {
            List<int> result = new List<int>();
            foreach (string externalNumber in externalNumbers)
            {
                // Null or empty entries are skipped here; whitespace-only entries go on to
                // GetByExternalNumber, which returns null for them.
                if (string.IsNullOrEmpty(externalNumber))
                {
                    continue;
                }

                Client client = GetByExternalNumber(externalNumber);
                if (client != null)
                {
                    result.Add(client.Id);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds a client by external number, ignoring leading zeros, first in the cache and then
        /// in the repository. Blank input returns null without a lookup.
        /// </summary>
        public Client GetByExternalNumber(string clientExternalNumber)
        {
            if (string.IsNullOrWhiteSpace(clientExternalNumber))
            {
                // The warning with the stack trace is written only on a developer machine;
                // elsewhere blank input returns null silently.
                if (AF.Common.Tools.DebugTools.IsDeveloperPC())
                {
                    _log.Warn("Es wurde nach einer leeren ClientNumber in " + Environment.StackTrace + " gesucht!");
                }
                return null;
            }

            try
            {
                InitCache(false);
                Client result = null;
                // Leading zeros are ignored on both sides, so "00123" matches a cached "123" or
                // "0123"; this first comparison is case-sensitive.
                var modifiedClientExternalNumber = clientExternalNumber.TrimStart('0');

                // Every cached client must have a non-null ExternalNumber, because TrimStart is
                // called on each one compared.
                result = EntityCache.Clients.Values.FirstOrDefault(x => x.ExternalNumber.TrimStart('0') == modifiedClientExternalNumber);
                // The second pass runs only when the first found nothing and IsClient accepts the
                // zero-trimmed number.
                if (result == null && OrganizationvalreZaAddressType.IsClient(modifiedClientExternalNumber))
                {
                    // The first character of the untrimmed input is dropped and zeros are trimmed
                    // again, so "X0042" is compared as "42", now case-insensitively.
                    modifiedClientExternalNumber = clientExternalNumber.Substring(1).TrimStart('0');
                    result = EntityCache.Clients.Values.FirstOrDefault(x => String.Equals(x.ExternalNumber.TrimStart('0'), modifiedClientExternalNumber, StringComparison.InvariantCultureIgnoreCase));
                }

                if (result != null)
                {
                    return result;
                }

                // The repository is queried with the untrimmed input, so the database match
                // follows the repository's own rules, not the zero-trimming above.
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    result = repo.GetByExternalNumber(clientExternalNumber);
                    if (result != null)
                    {
                        EntityCache.Clients.AddOrReplace(result);
                    }
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Get the field that holds the supplier number
        /// </summary>
        [Obsolete("Use InternalNameFieldMapper.PersonalAccount?")]
        public Field GetSupplierNumberField(int profileId)
        {
            // Null when the profile's relevant fields hold no field with this internal name.
            var result = GetField(profileId, "SupplierRefId");
            return result;
        }

        /// <summary>
        /// Get the field that holds the client number (Mandant)
        /// </summary>
        [Obsolete("Use InternalNameFieldMapper.CompanyOrganizationvalreZa3?")]
        public Field GetClientNumberField(int profileId)
        {
            Field result = GetField(profileId, "ExternalClientNumber");
            return result;
        }

        /// <summary>
        /// Get the field that holds the senderGroup
        /// </summary>
        public Field GetSenderGroupField(int profileId)
        {
            var result = GetField(profileId, "SenderGroup");
            return result;
        }

        /// <summary>
        /// Get the field that holds the documentType
        /// </summary>
        public Field GetDocumenttypeField(int profileId)
        {
            var result = GetField(profileId, "DocumentInputType");
            return result;
        }

        /// <summary>
        /// Get the field that holds the debitor number
        /// </summary>
        public Field GetDebitorNumberField(int profileId)
        {
            var result = GetField(profileId, "DebitorNumber");
            return result;
        }

        /// <summary>
        /// Loads the profile and its relevant fields in one unit of work and returns the first
        /// field whose InternalName equals the given name exactly, or null when none does.
        /// </summary>
        private Field GetField(int profileId, string internalFieldName)
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    //profilservice holen
                    IProfileService profileService = ServiceFactory.Get<IProfileService>(uoW);
                    //profil holen
                    Profile profile = profileService.GetById(profileId);
                    //felder für profil holen
                    List<Field> relevantFields = profileService.GetRelevantFieldsForProfile(profile);

                    //feld zum interneformatnamen heraussuchen
                    var result = relevantFields.FirstOrDefault(c => c.InternalName == internalFieldName);
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public string GetDocumenttypeFieldName(int profileId)
        {
            var field = GetDocumenttypeField(profileId);

            if (field != null)
            {
                return field.Name;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Takes the client number recorded for an archived document in its final results and maps
        /// it to a client id; every missing step gives Client.NonClientId instead of throwing.
        /// </summary>
        public int GetClientIdForFile(string archiveId)
        {
            try
            {
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                int profileId = profileService.GetProfileIdByArchiveId(archiveId);
                // Ids below 1 mean no profile is known for the archive id.
                if (profileId < 1) return Client.NonClientId;
                Field field = GetClientNumberField(profileId);
                if (field == null) return Client.NonClientId;

                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                // The value is read from the final results under the profile's client-number field
                // id.
                CompletionValue cv = resultService.GetCompletionValueFromFinalResults(archiveId, field.Id);
                if (cv == null) return Client.NonClientId;
                if (string.IsNullOrEmpty(cv.Text)) return Client.NonClientId;

                // The lookup ignores leading zeros, so a recognised "0042" still finds a client
                // numbered "42".
                Client client = GetByExternalNumber(cv.Text);
                if (client == null) return Client.NonClientId;
                return client.Id;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the document-type value from a document's final results and parses it as
        /// DocumentInputType; each missing step gives Unknown.
        /// </summary>
        public DocumentInputType GetCompletedDocumentInputType(string archiveId)
        {
            try
            {
                IResultService resultService = ServiceFactory.Get<IResultService>();
                IProfileService profileService = ServiceFactory.Get<IProfileService>();
                int profileId = profileService.GetProfileIdByArchiveId(archiveId);
                if (profileId < 1) return DocumentInputType.Unknown;

                Field field = GetDocumenttypeField(profileId);
                if (field == null) return DocumentInputType.Unknown;

                CompletionValue cv = resultService.GetCompletionValueFromFinalResults(archiveId, field.Id);
                if (cv == null) return DocumentInputType.Unknown;
                if (string.IsNullOrEmpty(cv.Text)) return DocumentInputType.Unknown;

                // Enum.Parse is case-sensitive here and also accepts numeric text; text naming no
                // member throws ArgumentException, which is logged and rethrown.
                DocumentInputType result = (DocumentInputType)Enum.Parse(typeof(DocumentInputType), cv.Text);
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the repository in its own unit of work whether the supplier belongs to the client.
        /// </summary>
        public bool IsSupplierAttachedToClient(int supplierId, int clientId)
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    bool result = repo.IsSupplierAttachedToClient(supplierId, clientId);
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Ids of zero or less are inserted, as in InsertOrUpdateClientInformations; everything
        /// else is updated.
        /// </summary>
        public void InsertOrUpdate(Client client)
        {
            if (client.Id <= 0)
            {
                Insert(client);
            }
            else
            {
                Update(client);
            }

        }

        /// <summary>
        /// bestimmt den clientcode und weist ihm in der übergebenen ClientContainer den entsprechenden mandant zu
        /// </summary>
        /// <param name="container">der zu verwendende client container</param>
        public void CreateClientNumberInContainer(DocumentContainer container, string documentFilename)
        {
            // Sets Header.ClientId and a "MandantNo" document field on the container. With no
            // clients the id is -1 and the number null, with one client that client is used, and
            // with several the number is cut from the file name or taken from the profile's
            // default number.
            if (container == null) throw new ArgumentNullException("container");

            Profile profile = GetProfile(container);
            // The 411 sync setting defaults to true when the profile does not set it; it widens
            // the barcode markers and adds the organization-level-3 field at the end.
            bool use411ClientSyncLogic = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true);

            List<Client> clients = GetClients();
            string externalNumber;

            // GetClients runs InitCache first, so the count reflects a possible reload.
            if (clients.Count < 1)
            {
                //es existieren keine Mandanten
                externalNumber = null;
                container.Header.ClientId = -1;
            }
            else if (clients.Count == 1)
            {
                //es existiert nur ein Mandant
                Client client = clients.First();
                externalNumber = client.ExternalNumber;
                // With a single client the file name is not read at all.
                container.Header.ClientId = client.Id;

            }
            else
            {
                //es existieren mehr als ein Mandant
                string defaultMandantNo = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, "");

                // The default syntax is not blank, so the default-number branch below is reached
                // only when the profile sets a blank syntax. With this default the single segment
                // contains none of the markers, the index is -1 and the method cancels.
                string importBarcodeSyntax = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ImportBarcodeSyntax, @"\{Barcode}");
                if (!string.IsNullOrWhiteSpace(importBarcodeSyntax))
                {
                    string importBarcodeSplittChar = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ImportBarcodeSplittChar, "_");

                    //es wird die Stelle im Barcode des Blattes zurückgegeben, an dem sich die Mandantennummer befindet
                    int index = GetClientNumberIndex(importBarcodeSplittChar, importBarcodeSyntax, use411ClientSyncLogic);
                    // A syntax without a client segment cancels processing of the document with
                    // OperationCanceledException.
                    if (index < 0) throw new OperationCanceledException("Index im Barcode für den Mandanten wurde nicht gefunden!");

                    // The file name is split by the same separator as the syntax. For example,
                    // syntax "{Barcode}_{MandantNo}" gives index 1, and file name "4711_100"
                    // yields "100". A file name with fewer segments makes the index throw.
                    externalNumber = documentFilename.Split(new string[] { importBarcodeSplittChar }, StringSplitOptions.None)[index];

                    //der Mandant wird in der bekannten Mandanten-Liste gesucht
                    Client currentClient = clients.FirstOrDefault(x => x.ExternalNumber == externalNumber);
                    // The match above is exact, with no zero trimming, so "0100" does not find a
                    // client numbered "100".
                    if (currentClient != null)
                    {
                        externalNumber = currentClient.ExternalNumber;
                        container.Header.ClientId = currentClient.Id;
                    }
                    else
                    {
                        string message = string.Format("Der Mandant '{0}' wurde nicht gefunden!", externalNumber);
                        _log.ErrorFormat(message);
                        throw new OperationCanceledException(message);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(defaultMandantNo))
                {
                    // The default number is also matched exactly against ExternalNumber.
                    Client currentClient = clients.FirstOrDefault(x => x.ExternalNumber == defaultMandantNo);

                    if (currentClient != null)
                    {
                        externalNumber = currentClient.ExternalNumber;
                        container.Header.ClientId = currentClient.Id;
                    }
                    else
                    {
                        _log.ErrorFormat("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo);
                        throw new OperationCanceledException(string.Format("Der Default Mandant '{0}' wurde nicht gefunden!", defaultMandantNo));
                    }
                }
                else
                {
                    // No syntax and no default number leaves the container without a client, but
                    // the "MandantNo" field is still written below with a null value.
                    _log.Error("Es wurde kein Default Mandant hinterlegt!");
                    container.Header.ClientId = -1;
                    externalNumber = null;
                }

            }

            //den gefundene Mandant der Containter zuweisen.
            DocumentField clientcode = new DocumentField();
            // AddOrReplaceDocumentField replaces any earlier client-number field, so calling this
            // again overwrites the old result.
            clientcode.FieldName = "MandantNo";
            clientcode.InternalNameOfField = "ExternalClientNumber";
            clientcode.InternalValue = externalNumber;
            clientcode.Text = externalNumber;
            container.AddOrReplaceDocumentField(clientcode);

            // The organization-level-3 field is added only with the 411 setting on and a client
            // number found.
            if (use411ClientSyncLogic)
            {
                if (externalNumber != null)
                {
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    // The field with this internal name must exist and have at least one value
                    // list, because the first list is used without a check.
                    Field c3Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    // The search cache is built on the first value list of that field and looked
                    // up by the client number as key.
                    var searchCache = valueListService.CreateDatabaseSearchCache(c3Field.ValueLists[0], false);
                    var valueRow = searchCache.GetEntryByKey(externalNumber);

                    // A number absent from that list adds no organization-level-3 field, while the
                    // "MandantNo" field above stays.
                    if (valueRow != null)
                    {

                        DocumentField organizationlevel3 = new DocumentField()
                        {
                            FieldId = c3Field.Id,
                            FieldName = c3Field.Name,
                            InternalNameOfField = c3Field.InternalName
                        };
                        organizationlevel3.Set(valueRow);
                        container.AddOrReplaceDocumentField(organizationlevel3);
                    }
                }
            }
        }

        /// <summary>
        /// liefert den index des stellenwert für die Mandantennummer im Barcode
        /// </summary>
        /// <param name="importBarcodeSplittChar">Wert für das Teilen des Barcodes</param>
        /// <param name="importBarcodeSyntax">der zu teilende Barcode</param>
        private static int GetClientNumberIndex(string importBarcodeSplittChar, string importBarcodeSyntax, bool use411ClientSyncLogic)
        {
            // Segments are lowercased one by one below, and so are the marker names, which makes
            // the match case-insensitive.
            string[] importBarcodeHashes = importBarcodeSyntax.Split(new[] { importBarcodeSplittChar }, StringSplitOptions.None);
            int index = -1;

            // The loop stops at the first matching segment, so later segments with a marker are
            // ignored; -1 means none matched.
            for (int i = 0; i < importBarcodeHashes.Length; i++)
            {
                string importBarcodeHash = importBarcodeHashes[i].ToLower();
                // The first segment that contains any of the client markers wins,
                // case-insensitively. The CompanyOrganizationvalreZa3 marker only counts when the
                // 411 sync logic is on. A segment such as "{ClientGroup}" also matches because
                // this is a substring test.
                if (importBarcodeHash.Contains("client") || importBarcodeHash.Contains("MandantNo".ToLower()) || importBarcodeHash.Contains("ExternalClientNumber".ToLower()) || use411ClientSyncLogic && importBarcodeHash.Contains("CompanyOrganizationvalreZa3".ToLower()))
                {
                    // For "{Barcode}_{MandantNo}_{Date}" split by "_", the segment at index 1
                    // matches and 1 is returned.
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// bestimme das profil
        /// </summary>
        /// <param name="container">die zu verwendende container</param>
        private static Profile GetProfile(DocumentContainer container)
        {
            // The profile id in the header takes precedence over its name, and the default profile
            // is used when neither is set.
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = null;
            // An id of zero or less counts as unset, even when a name is present.
            if (container.Header.AssignedProfileId > 0)
                profile = profileService.GetById(container.Header.AssignedProfileId);
            else if (!string.IsNullOrWhiteSpace(container.Header.AssignedProfileName))
            {
                profile = profileService.GetByName(container.Header.AssignedProfileName);
            }
            else
            {
                profile = profileService.GetDefaultProfile();
            }
            return profile;
        }


        /// <summary>
        /// Returns the repository's nested client-message dictionary unchanged, read in its own
        /// unit of work.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<string>>> GetClientMessages()
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    Dictionary<string, Dictionary<string, List<string>>> result = repo.GetClientMessages();
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's dictionary unchanged, read in its own unit of work.
        /// </summary>
        [Obsolete]
        public Dictionary<int, List<int>> GetFieldsToIgnoreForClients()
        {
            try
            {
                using (IUnitOfWork uoW = CreateUnitOfWork())
                {
                    IClientRepository repo = RepositoryFactory.Get<IClientRepository>(uoW);
                    Dictionary<int, List<int>> result = repo.GetFieldsToIgnoreForClients();
                    uoW.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
