/*
 * Serves addresses and their links to clients. An AddressMapping ties a client's external number
 * to an address row under an AddressConfigMapping. The AddressConfigMapping in turn joins client,
 * profile and address type to an AddressConfig. Every database access goes through Run as one
 * committed unit of work, and lookups try the EntityCache before the repository. Imports build a
 * SynchronisationResult per row and client, let the ImportNeedsUserReaction subscribers settle
 * conflicts, and then store addresses and mappings together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Addresses.ImportExport;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses
{
    /// <summary>
    /// The addresses of senders, receivers and clients, their mappings to a client's external numbers, the address
    /// configurations per client, profile and address type, and the search caches over them.
    /// </summary>
    public class AddressService : ServiceBase.ServiceBase, IAddressService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressService));

        public event ImportNeedsUserReactionEventHandler ImportNeedsUserReaction;

        /// <summary>
        /// Opens a unit of work, runs the action on an address repository bound to it, and commits
        /// before returning. If the action throws, Commit is skipped and the unit of work is only
        /// disposed. Each call is its own unit, so two Run calls in a row are committed separately.
        /// </summary>
        private T Run<T>(Func<IAddressRepository, T> action)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var result = action(RepositoryFactory.Get<IAddressRepository>(uow));
                uow.Commit();
                return result;
            }
        }

        #region CreateGet

        public bool Insert(Address address)
        {
            // Session values are set with true on every insert path in this class and without it
            // on updates.
            SetEntityValuesByCurrentUserSession(address, true);
            return Run(rep => rep.Insert(address));
        }

        public bool Update(Address address)
        {
            SetEntityValuesByCurrentUserSession(address);
            return Run(rep => rep.Update(address));
        }

        public bool Delete(Address address) => Run(rep => rep.Delete(address));

        public Address GetById(int id)
        {
            // A cache hit returns the cached instance; a row read from the database is not added
            // to the cache here.
            if (EntityCache.Address.TryGetValue(id, out Address cached))
            {
                return cached;
            }

            return Run(rep => rep.GetById(id));
        }

        public Address GetByClient(string externalNumber, int clientId, int profileId, AddressType addressType)
        {
            var mapping = GetAddressMappingsByClientAndType(externalNumber, clientId, profileId, addressType);
            // The result is null in three cases: no configuration mapping exists for client,
            // profile and type, the number is empty, or no mapping matches the number.
            return mapping == null ? null : GetById(mapping.AddressId);
        }

        #endregion

        #region Cache

        public void InitAddressMappingCache(bool forceReload = false, int clientId = -1)
        {
            // Loads only when forced, when the cache is empty, or when the cache reports it is
            // due. The timestamp is taken before the read and stored with the loaded rows.
            // clientId is passed to the repository unchanged, -1 by default.
            if (forceReload || EntityCache.AddressMapping.IsEmpty || EntityCache.AddressMapping.ShouldReloadCache())
            {
                var cacheState = DateTime.Now;
                EntityCache.AddressMapping.Fill(Run(rep => rep.GetAddressMappings(clientId)), cacheState);
            }
        }

        public void InitAddressConfigMappingCache(bool forceReload = false)
        {
            // Same reload rule as the mapping cache, always loading all configuration mappings.
            if (forceReload || EntityCache.AddressConfigMapping.IsEmpty || EntityCache.AddressConfigMapping.ShouldReloadCache())
            {
                var cacheState = DateTime.Now;
                EntityCache.AddressConfigMapping.Fill(Run(rep => rep.GetAddressConfigMappings()), cacheState);
            }
        }

        public void InitAddressCache(bool forceReload = false, int clientId = -1)
        {
            // Same reload rule; when not forced and the cache is neither empty nor due, nothing is
            // read.
            if (forceReload || EntityCache.Address.IsEmpty || EntityCache.Address.ShouldReloadCache())
            {
                var cacheState = DateTime.Now;
                EntityCache.Address.Fill(Run(rep => rep.GetAllAddressEntries(clientId)), cacheState);
            }
        }

        #endregion

        #region Backup

        /// <summary>
        /// Backup rows go straight to the repository, without session values or cache.
        /// </summary>
        public bool Insert(AddressBackup address) => Run(rep => rep.Insert(address));

        public bool Update(AddressBackup address) => Run(rep => rep.Update(address));

        public bool Delete(AddressBackup address) => Run(rep => rep.Delete(address));

        #endregion

        #region AddressMapping

        public bool Insert(AddressMapping mapping) => Run(rep => rep.Insert(mapping));

        public bool Update(AddressMapping mapping) => Run(rep => rep.Update(mapping));

        public bool Delete(AddressMapping mapping) => Run(rep => rep.Delete(mapping));

        /// <summary>
        /// Always read from the database. Without a configuration mapping the result is an empty
        /// list rather than null.
        /// </summary>
        public List<AddressMapping> GetAddressMappingsByClientAndType(int clientId, int profileId, AddressType type)
        {
            var configMapping = GetAddressConfigMapping(clientId, profileId, type);
            if (configMapping == null)
            {
                return new List<AddressMapping>();
            }

            return Run(rep => rep.GetAddressMappings(clientId, configMapping.Id));
        }

        public AddressMapping GetAddressMappingsByClientAndType(string externalNumber, int clientId, int profileId, AddressType addressType)
        {
            var configMapping = GetAddressConfigMapping(clientId, profileId, addressType);
            if (configMapping == null || string.IsNullOrEmpty(externalNumber))
            {
                return null;
            }

            // The mapping cache is keyed by configuration mapping id and external number. A miss
            // reads the database without filling the cache.
            if (EntityCache.AddressMapping.TryGetValue(configMapping.Id, externalNumber, out AddressMapping cached))
            {
                return cached;
            }

            return Run(rep => rep.GetAddressMapping(clientId, configMapping.Id, externalNumber));
        }

        public AddressMapping GetAddressMapping(string externalNumber, int addressConfigMappingId)
            => Run(rep => rep.GetAddressMapping(addressConfigMappingId, externalNumber));

        public AddressMapping GetAddressMapping(string externalNumber) => Run(rep => rep.GetAddressMapping(externalNumber));

        public List<AddressMapping> GetAddressMappingsBySupplierId(int supplierId) => Run(rep => rep.GetAddressMappingsBySupplierId(supplierId));

        public AddressMapping GetAddressMapping(int supplierId, string externalNumber, int clientId)
            => Run(rep => rep.GetAddressMapping(supplierId, externalNumber, clientId));

        #endregion

        #region AddressConfig

        public bool Insert(AddressConfig config) => Run(rep => rep.Insert(config));

        public bool Update(AddressConfig config) => Run(rep => rep.Update(config));

        public bool Delete(AddressConfig config) => Run(rep => rep.Delete(config));

        /// <summary>
        /// The configuration of the client's first profile that has one for the address type.
        /// </summary>
        public AddressConfig GetAddressConfig(int clientId, AddressType addressType)
        {
            // All configuration mappings are read from the database on each call, and the first
            // for client and type wins, whatever its profile.
            var configMapping = Run(rep => rep.GetAddressConfigMappings())
                .FirstOrDefault(m => m.ClientId == clientId && m.AddressType == addressType);
            return configMapping == null ? null : GetAddressConfig(configMapping.AddressConfigId);
        }

        public AddressConfig GetAddressConfig(int addressConfigId)
        {
            // A found configuration is added to the cache. A missing id is not, so it is looked up
            // in the database again on every call.
            if (EntityCache.AddressConfigCache.TryGetValue(addressConfigId, out AddressConfig cached))
            {
                return cached;
            }

            var config = Run(rep => rep.GetAddressConfigById(addressConfigId));
            if (config != null)
            {
                EntityCache.AddressConfigCache.AddOrReplace(config);
            }

            return config;
        }

        public AddressConfig GetAddressConfig(int clientId, int profileId, AddressType addressType)
        {
            var configMapping = GetAddressConfigMapping(clientId, profileId, addressType);
            return configMapping == null ? null : GetAddressConfig(configMapping.AddressConfigId);
        }

        public AddressConnectionConfiguration GetAddressConnectionConfiguration(int clientId, int profileId, AddressType addressType)
        {
            // Null when there is no configuration, otherwise its connection data.
            return GetAddressConfig(clientId, profileId, addressType)?.Data;
        }

        public bool Insert(AddressConfigMapping mapping) => Run(rep => rep.Insert(mapping));

        public bool Update(AddressConfigMapping mapping) => Run(rep => rep.Update(mapping));

        public bool Delete(AddressConfigMapping mapping) => Run(rep => rep.Delete(mapping));

        public AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType)
        {
            // The cached mappings are scanned in full before the repository is asked. A database
            // result is not cached here, unlike in GetOrCreateAddressConfigMapping.
            var cached = EntityCache.AddressConfigMapping.Values
                .FirstOrDefault(m => m.ClientId == clientId && m.ProfileId == profileId && m.AddressType == addressType);
            return cached ?? Run(rep => rep.GetAddressConfigMapping(clientId, profileId, addressType));
        }

        public List<int> GetClientIdsForAddressConfig(int addressConfigId) => Run(rep => rep.GetClientIdsForAddressConfig(addressConfigId));

        public List<AddressConfig> GetAddressConfigs() => Run(rep => rep.GetAddressConfigs());

        #endregion

        #region Common

        public void InsertOrUpdateNewAddressAndMapping(Address address, string externalNumber, AddressMapping addressMapping, Client client,
            AddressConfigMapping addressConfigMapping, string coe2Key = null)
        {
            // Passes on the existing mapping's ExternalNumber2, so an update keeps it unchanged; a
            // null coe2Key keeps the stored CompanyOrganizationalUnit2.
            InsertOrUpdateNewAddressAndMapping(address, externalNumber, addressMapping?.ExternalNumber2, addressMapping, client, addressConfigMapping, coe2Key);
        }

        /// <summary>
        /// A known mapping keeps its address row, which gets the imported values; else the address and a new mapping of
        /// the client are stored together.
        /// </summary>
        public void InsertOrUpdateNewAddressAndMapping(Address address, string externalNumber, string externalNumber2, AddressMapping addressMapping, Client client,
            AddressConfigMapping addressConfigMapping, string coe2Key)
        {
            if (address == null) throw new ArgumentNullException(nameof(address));
            if (client == null) throw new ArgumentNullException(nameof(client));

            // Only a mapping with an AddressId above zero counts as known. Otherwise a new mapping
            // is built and addressMapping is not used further.
            if (addressMapping != null && addressMapping.AddressId > 0)
            {
                // The imported address takes over the mapped row's id so that Update overwrites
                // that row. Address and mapping are then updated in two separate units of work.
                address.Id = addressMapping.AddressId;
                Update(address);
                addressMapping.ExternalNumber2 = externalNumber2;
                addressMapping.CompanyOrganizationalUnit2 = coe2Key ?? addressMapping.CompanyOrganizationalUnit2;
                Update(addressMapping);
                return;
            }

            // On this path addressConfigMapping is read and must not be null.
            // InsertAddressAndMapping stores address and mapping together in one unit of work.
            var mapping = new AddressMapping(0, externalNumber, client.Id, addressConfigMapping.Id, 0)
            {
                ExternalNumber2 = externalNumber2,
                CompanyOrganizationalUnit2 = coe2Key
            };
            SetEntityValuesByCurrentUserSession(address, true);
            Run(rep =>
            {
                rep.InsertAddressAndMapping(address, mapping);
                return true;
            });
        }

        /// <summary>
        /// A number without a mapping is inserted; a mapped address that equals the imported one is ignored; a mapped
        /// address that differs is a conflict, which the user decides before the imported values are stored.
        /// </summary>
        public SynchronisationResult GetSynchronisationResult(Address address, string externalNumber, AddressConfigMapping mapping)
        {
            // Starts as an Insert with no mapping. ImportCustomerOrSupplierForProfile reads the
            // two CustomData entries back when the result is stored.
            var result = new SynchronisationResult { Imported = address, SynchronizationAction = SynchronizationAction.Insert };
            result.CustomData["ExternalNumber"] = externalNumber;
            result.CustomData["Mapping"] = null;

            // The mapping is read from the database, bypassing the mapping cache.
            var addressMapping = Run(rep => rep.GetAddressMapping(mapping.ClientId, mapping.Id, externalNumber));
            if (addressMapping == null)
            {
                return result;
            }

            result.CustomData["Mapping"] = addressMapping;
            var original = GetById(addressMapping.AddressId);
            result.Original = original;
            // An address that is equal per CompareTo means Ignore. Otherwise the action stays
            // Insert, and HasConflict is set only when the mapped address exists. A mapping whose
            // address cannot be found is therefore passed on without a conflict.
            if (original != null && original.CompareTo(address))
            {
                result.SynchronizationAction = SynchronizationAction.Ignore;
            }
            else
            {
                result.HasConflict = original != null;
            }

            return result;
        }

        public IDatabaseSearchCache GetDatabaseSearchCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, int profileId)
        {
            return GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, splitColumnValues, null, profileId);
        }

        /// <summary>
        /// One search cache per stored configuration; an unsaved configuration (id below 1) is read each time.
        /// </summary>
        public virtual IDatabaseSearchCache GetDatabaseSearchCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, AddressConfig addressConfig, int profileId)
        {
            // A cached entry is used only for a stored id and only while the search cache is not
            // due for reload. In every other case the cache for this id is rebuilt first.
            if (addressConfigId > 0 && EntityCache.AddressSearchCache.TryGetValue(addressConfigId, out IDatabaseSearchCache cached)
                && !EntityCache.AddressSearchCache.ShouldReloadCache())
            {
                return cached;
            }

            ReloadCacheForAddressConfig(addressConfigId, addressType, clientId, splitColumnValues, addressConfig, profileId);
            // If the rebuild found no configuration, this returns whatever the cache already held
            // under the id, or null.
            return EntityCache.AddressSearchCache.TryGetValue(addressConfigId, out IDatabaseSearchCache reloaded) ? reloaded : null;
        }

        public void ReloadCacheForAddressConfig(int addressConfigId, AddressType addressType, int clientId,
            bool splitColumnValues, AddressConfig addressConfig, int profileId)
        {
            // A passed configuration takes precedence over the lookup by id, which lets an unsaved
            // one be cached. It is stored under addressConfigId as given.
            var config = addressConfig ?? GetAddressConfig(addressConfigId);
            if (config == null)
            {
                _log.WarnFormat("Keine Adresskonfiguration {0} vorhanden", addressConfigId);
                return;
            }

            var profile = ServiceFactory.Get<IProfileService>().GetById(profileId);
            var data = config.Data;
            // The connection data is set up with the factory's last connection and a second one
            // from GetAlternativeConnection. This happens before the entries are read and before
            // its DBConnection is handed to the search cache.
            data.CreateValrezaContactSettings(addressType, IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().LastSetupDbConnection, GetAlternativeConnection());
            Dictionary<string, ColumnDisplaySettings> settings = null;
            // The repository also returns display settings per column. The search cache takes
            // these settings together with the values grouped per column under the contact number
            // column.
            var entries = Run(rep => rep.GetAllAddressEntries(config, profile, out settings));
            var values = new ValuesPerColumnList(config.Name, entries, data.ContactNumberColumn);
            var cache = new DatabaseSearchCache(config.Name).Initialize(values, settings, data.DBConnection, data.ContactTableName, true);
            // Replaces any earlier cache for the id, so a rebuild takes effect for later lookups.
            EntityCache.AddressSearchCache.AddOrReplace(addressConfigId, cache);
        }

        /// <summary>
        /// The next number after the highest stored one, at least the configured start, as wide as configured.
        /// </summary>
        public string CreateExternalNumber(AddressConnectionConfiguration addressConnectionConfiguration, int clientId)
        {
            // Example with AutoSupplierStart 1, AutoSupplierEnd 0 and length 6: the highest number
            // K00041 gives prefix K and number 41, so the next is 42, padded to K00042. With no
            // stored number the string is empty, parsing yields 0, and the result is the start
            // value, padded.
            var max = Run(rep => rep.GetMaxNumber(addressConnectionConfiguration, clientId)) ?? string.Empty;
            var prefix = new string(max.TakeWhile(c => !char.IsDigit(c)).ToArray());
            long.TryParse(max.Substring(prefix.Length), out long number);
            // The start is a lower bound: with start 50000 the same K00041 gives K50000.
            number = Math.Max(number + 1, addressConnectionConfiguration.AutoSupplierStart);
            // An end of zero or less means no upper limit.
            if (addressConnectionConfiguration.AutoSupplierEnd > 0 && number > addressConnectionConfiguration.AutoSupplierEnd)
            {
                throw new InvalidOperationException("Der Nummernkreis ist erschöpft: " + addressConnectionConfiguration.AutoSupplierEnd);
            }

            return prefix + number.ToString().PadLeft(addressConnectionConfiguration.AutoCreatedSupplierNumberLength - prefix.Length, '0');
        }

        public bool ExternalNumberExists(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, int clientId)
            => Run(rep => rep.ExternalNumberExists(externalNumber, addressConnectionConfiguration, clientId));

        /// <summary>
        /// Without a configured range every number is in it; else the digits after the creditor or debitor prefix
        /// must lie within the start and end of the range.
        /// </summary>
        public bool IsInAddressRange(string externalNumber, AddressConnectionConfiguration addressConnectionConfiguration, Profile profile, AddressType addressType)
        {
            // With neither start nor end above zero, every number is accepted, even a non-numeric
            // one.
            if (addressConnectionConfiguration.AutoSupplierStart <= 0 && addressConnectionConfiguration.AutoSupplierEnd <= 0)
            {
                return true;
            }

            // Customers use the debitor prefix, default D, and every other type uses the creditor
            // prefix, default K; both come from the profile's custom settings.
            var prefix = addressType == AddressType.Customer
                ? profile.GetCustomSettingValue(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D")
                : profile.GetCustomSettingValue(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K");
            var digits = externalNumber ?? string.Empty;
            // The prefix is removed only when the number starts with it. For example, with range
            // 10000 to 19999, K10500 yields 10500 and is in range, while K9000 and KX1 are not.
            if (!string.IsNullOrEmpty(prefix) && digits.StartsWith(prefix))
            {
                digits = digits.Substring(prefix.Length);
            }

            // Anything that is not a whole number after the prefix is out of range, including an
            // empty or null number.
            if (!long.TryParse(digits, out long number))
            {
                return false;
            }

            return number >= addressConnectionConfiguration.AutoSupplierStart
                   && (addressConnectionConfiguration.AutoSupplierEnd <= 0 || number <= addressConnectionConfiguration.AutoSupplierEnd);
        }

        public void ImportCustomerOrSupplierForProfile(AddressConfig addressConfig, AddressType type, Profile profile)
        {
            // The file is read from the configured folder and file name joined with a backslash,
            // then imported as a table.
            var fileSettings = addressConfig.Data.CsvImportExportSettings.FileSettings;
            var table = IoC_Kernel.Kernel.Instance.Get<IServices.CSVImportExport.ICSVImportExportService>()
                .ImportDataFromFile(addressConfig.Data.CsvImportExportSettings, fileSettings.Folder + "\\" + fileSettings.Filename);
            ImportCustomerOrSupplierForProfile(addressConfig, type, profile, table);
        }

        /// <summary>
        /// Imports the rows into every client of the profile; with a conflict the subscribers decide once, and a
        /// cancel imports nothing.
        /// </summary>
        public void ImportCustomerOrSupplierForProfile(AddressConfig addressConfig, AddressType type, Profile profile, DataTable table)
        {
            // A subscriber is required even when the import turns out to have no conflicts.
            if (ImportNeedsUserReaction == null)
            {
                throw new InvalidOperationException("Bitte abonieren Sie das ImportNeedsUserReaction-Ereignis");
            }

            var clientService = ServiceFactory.Get<IServices.Addresses.Clients.IClientService>();
            var results = new List<Tuple<Client, AddressConfigMapping, SynchronisationResult>>();
            // Every row is evaluated once per client of the profile, so 10 rows and 3 clients give
            // up to 30 results. A missing configuration mapping is created here, before the user
            // decides, so a cancel still leaves it stored.
            foreach (var client in clientService.GetClients().Where(c => c.ProfileId == profile.Id))
            {
                var configMapping = GetOrCreateAddressConfigMapping(client, profile.Id, type);
                foreach (DataRow row in table.Rows)
                {
                    // The table must have an ExternalNumber column. A DBNull value becomes an
                    // empty string, which is out of range whenever a range is configured.
                    var externalNumber = row["ExternalNumber"].ToString();
                    if (!IsInAddressRange(externalNumber, addressConfig.Data, profile, type))
                    {
                        continue;
                    }

                    results.Add(Tuple.Create(client, configMapping, GetSynchronisationResult(AddressFromRow(row), externalNumber, configMapping)));
                }
            }

            var conflicts = results.Select(r => r.Item3).Where(r => r.HasConflict).ToList();
            // All conflicts go to the subscribers in one event, and a cancel returns before
            // anything is written.
            if (conflicts.Any())
            {
                var args = new ImportNeedsUserReactionEventArgs(conflicts);
                ImportNeedsUserReaction(this, args);
                if (args.Cancel)
                {
                    return;
                }
            }

            // Rows marked Ignore are skipped. New numbers and confirmed conflicts are both still
            // Insert and are written, and a conflict overwrites the mapped address.
            foreach (var result in results.Where(r => r.Item3.SynchronizationAction == SynchronizationAction.Insert))
            {
                InsertOrUpdateNewAddressAndMapping((Address)result.Item3.Imported, result.Item3.CustomData["ExternalNumber"].ToString(),
                    result.Item3.CustomData["Mapping"] as AddressMapping, result.Item1, result.Item2);
            }
        }

        private static Address AddressFromRow(DataRow row)
        {
            // Absent columns give empty strings, HouseNo is always empty, and some source columns
            // have other names, such as Fax, Phone and AccountNo.
            string Value(string column) => row.Table.Columns.Contains(column) ? row[column].ToString() : string.Empty;
            return new Address
            {
                Name = Value("Name"), Street = Value("Street"), Zip = Value("Zip"), City = Value("City"), Accountno = Value("AccountNo"),
                BankCode = Value("BankCode"), EMail = Value("EMail"), FaxNo = Value("Fax"), HouseNo = "", Iban = Value("Iban"),
                PhoneNo = Value("Phone"), TaxNo = Value("TaxNo"), VatId = Value("VatId")
            };
        }

        /// <summary>
        /// A connection of its own to the learning database, so that the address views can be read beside the
        /// connection that the factory set up last.
        /// </summary>
        public IDBConnection GetAlternativeConnection()
        {
            var factory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            // Null while the factory is not set up.
            return factory.IsSetup ? factory.Create() : null;
        }

        public void InsertOrUpdate(AddressConfig addressConfig)
        {
            // An Id above zero updates the existing row; zero or less inserts a new one.
            if (addressConfig.Id > 0) Update(addressConfig);
            else Insert(addressConfig);
        }

        public void InsertOrUpdate(Address address)
        {
            if (address.Id > 0) Update(address);
            else Insert(address);
        }

        public void Insert(string externalNumber, Address address, int clientId, int profileId, AddressType addressType, int supplierId = 0)
        {
            // Unlike GetOrCreateAddressConfigMapping, this throws instead of creating a missing
            // configuration mapping.
            var configMapping = GetAddressConfigMapping(clientId, profileId, addressType);
            if (configMapping == null)
            {
                throw new InvalidOperationException(string.Format("Keine Adresskonfiguration für Mandant {0}, Profil {1}, {2}", clientId, profileId, addressType));
            }

            SetEntityValuesByCurrentUserSession(address, true);
            Run(rep =>
            {
                rep.InsertAddressAndMapping(address, new AddressMapping(0, externalNumber, clientId, configMapping.Id, supplierId));
                return true;
            });
        }

        /// <summary>
        /// The sender is read from the sender number, the receiver from the debitor number; SenderOrReceiver takes
        /// the sender first.
        /// </summary>
        public Address GetAddressByAddressTypeFromDocumentContainer(DocumentContainer container, AddressType addressType)
        {
            int clientId = container.Header.ClientId;
            int profileId = container.Header.AssignedProfileId;
            Address address = null;
            if (addressType == AddressType.Sender || addressType == AddressType.SenderOrReceiver)
            {
                address = GetByClient(container.SenderNumber, clientId, profileId, AddressType.Sender);
            }

            if (address == null && (addressType == AddressType.Receiver || addressType == AddressType.SenderOrReceiver))
            {
                var receiverNumber = container.GetResultByFieldName(InternalNameFieldMapper.ReceiverNumber);
                // The null-conditional keeps a missing receiver result from throwing, and
                // GetByClient returns null for a null or empty number.
                address = GetByClient(receiverNumber?.Text, clientId, profileId, AddressType.Receiver);
            }

            return address;
        }

        public Address GetAddressByExternalNumber(string externalNumber, AddressType addressType, DocumentInputType inputType, int clientId, int profileId)
        {
            return GetByClient(externalNumber, clientId, profileId, addressType);
        }

        /// <summary>
        /// The sender numbers of the client whose address carries the VAT ID, compared without spaces and case.
        /// </summary>
        public List<string> GetPossibleSupplierNumbersFromDatabase(string ustId, int clientId, int assignedProfileId)
        {
            // Spaces are removed and letters upper-cased, so de 12 34 and DE1234 match. An empty
            // or null VAT ID returns an empty list at once.
            string Normalize(string vatId) => (vatId ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
            var wanted = Normalize(ustId);
            if (wanted.Length == 0)
            {
                return new List<string>();
            }

            // Every sender mapping of the client loads its address through GetById, from the cache
            // where present, and duplicate numbers are dropped.
            return GetAddressMappingsByClientAndType(clientId, assignedProfileId, AddressType.Sender)
                .Where(m => Normalize(GetById(m.AddressId)?.VatId) == wanted)
                .Select(m => m.ExternalNumber).Distinct().ToList();
        }

        public List<Address> GetReceiverAddresses(int clientId) => GetAddressesOfType(clientId, AddressType.Receiver);

        public List<Address> GetSenderAddresses(int clientId) => GetAddressesOfType(clientId, AddressType.Sender);

        private List<Address> GetAddressesOfType(int clientId, AddressType addressType)
        {
            // Configuration mappings are filtered by client and type across all profiles, and
            // mappings whose address can no longer be found are dropped.
            var configMappingIds = Run(rep => rep.GetAddressConfigMappings())
                .Where(m => m.ClientId == clientId && m.AddressType == addressType).Select(m => m.Id).ToList();
            return Run(rep => rep.GetAddressMappings(clientId))
                .Where(m => configMappingIds.Contains(m.AddressConfigMappingId))
                .Select(m => GetById(m.AddressId)).Where(a => a != null).ToList();
        }

        public Dictionary<string, string> GetGeoCoordinates() => Run(rep => rep.GetGeoCoordinates());

        public bool SetSupplierIdForMapping(int addressMappingId, int addressMappingSupplierId)
            => Run(rep => rep.SetSupplierIdForMapping(addressMappingId, addressMappingSupplierId));

        public List<AddressMapping> GetAddressMappingsByExternalNumber(string externalNumber, int addressConfigMappingId)
            => Run(rep => rep.GetAddressMappingsByExternalNumber(externalNumber, addressConfigMappingId));

        public List<AddressMapping> GetAddressMappingsByExternalNumberPrefix(string prefix) => Run(rep => rep.GetAddressMappingsByExternalNumberPrefix(prefix));

        public List<Address> GetAddressesByExternalNumberPrefix(string prefix) => Run(rep => rep.GetAddressesByExternalNumberPrefix(prefix));

        public DateTime GetLastChangedOn() => Run(rep => rep.GetLastChangedOn());

        public bool ManufacturerOrPartnerDifferent(Address address, string manufacturer, string partnerName)
            => Run(rep => rep.ManufacturerOrPartnerDifferent(address.Id, manufacturer, partnerName));

        public void UpdateManufacturerAndPartner(int addressId, string manufacturer, string partner, string type)
        {
            Run(rep =>
            {
                rep.UpdateManufacturerAndPartner(addressId, manufacturer, partner, type);
                return true;
            });
        }

        public string GetManufacturer(int addressId) => Run(rep => rep.GetManufacturer(addressId));

        public string GetPartners(int addressId) => Run(rep => rep.GetPartners(addressId));

        public List<string> GetCitiesForZipCode(string zipCode) => Run(rep => rep.GetCitiesForZipCode(zipCode));

        public bool IsCity(string city) => Run(rep => rep.IsCity(city));

        public string GetType(int addressId) => Run(rep => rep.GetType(addressId));

        public object GetReceiverItemFinderByAddressData(DocumentContainer documentContainer) => new ReceiverItemFinderByAddressData();

        public object GetSenderItemFinderByAddressData(DocumentContainer documentContainer) => new SenderItemFinderByAddressData();

        /// <summary>
        /// The address becomes the client's sender under the client's external number: a known mapping gets the new
        /// values, else address and mapping are stored.
        /// </summary>
        public void CreateOrUpdateSender4Client(Profile profile, Address address, Client client)
        {
            // The client's own ExternalNumber is the mapping key, and the configuration mapping is
            // created when absent. Without a coe2Key the stored CompanyOrganizationalUnit2 stays.
            var configMapping = GetOrCreateAddressConfigMapping(client, profile.Id, AddressType.Sender);
            var mapping = Run(rep => rep.GetAddressMapping(client.Id, configMapping.Id, client.ExternalNumber));
            InsertOrUpdateNewAddressAndMapping(address, client.ExternalNumber, mapping, client, configMapping);
        }

        /// <summary>
        /// A missing mapping is created over the profile's default configuration of the type, or a new one.
        /// </summary>
        public AddressConfigMapping GetOrCreateAddressConfigMapping(Client client, int profileId, AddressType addressType)
        {
            var configMapping = GetAddressConfigMapping(client.Id, profileId, addressType);
            if (configMapping != null)
            {
                return configMapping;
            }

            // Falls back to the first existing configuration among the profile's mappings of this
            // type, whichever client they belong to.
            var config = Run(rep => rep.GetAddressConfigMappings(profileId, addressType))
                .Select(m => GetAddressConfig(m.AddressConfigId)).FirstOrDefault(c => c != null);
            if (config == null)
            {
                // A new default configuration, named after the type and given its default
                // connection data, is inserted before the mapping that refers to its Id.
                config = new AddressConfig { Name = addressType.ToString(), IsDefault = true };
                config.CreateDefaultAddressConnectionConfiguration();
                Insert(config);
            }

            configMapping = new AddressConfigMapping { AddressConfigId = config.Id, ClientId = client.Id, ProfileId = profileId, AddressType = addressType };
            Insert(configMapping);
            // Added to the cache so that the next GetAddressConfigMapping for this client, profile
            // and type finds it without a database read.
            EntityCache.AddressConfigMapping.AddOrReplace(configMapping);
            return configMapping;
        }

        public IList<AddressMapping> GetAddressMappingsByType(int profileId, AddressType sender)
        {
            // The sender parameter selects the address type and may be any type. All mappings are
            // read with -1 and kept only when their configuration mapping belongs to this profile
            // and type.
            var configMappingIds = Run(rep => rep.GetAddressConfigMappings(profileId, sender)).Select(m => m.Id).ToList();
            return Run(rep => rep.GetAddressMappings(-1)).Where(m => configMappingIds.Contains(m.AddressConfigMappingId)).ToList();
        }

        public void CopyData(string query, Action<IDataReader> copyData)
        {
            // The query and callback are handed to the repository within one committed unit of
            // work.
            Run(rep =>
            {
                rep.CopyData(query, copyData);
                return true;
            });
        }

        #endregion
    }
}
