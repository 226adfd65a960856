/*
 * Builds the IDatabaseSearchCacheList that a field or an address type uses for value-list lookups.
 * For address types it narrows the caller's client ids to those the session user may view, and
 * falls back to the profile's clients when none remain. It then gathers one AddressConfig per
 * client and asks IAddressService for a cache per config, while other fields get caches built from
 * their own value lists. The client id list is passed by ref and is replaced or extended along the
 * way, so callers see the ids actually used. Profile custom settings switch on soft identity
 * search, turn off client filtering and set the stop-after-first-hit mode.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    public class DatabaseSearchCacheHelper : IDatabaseSearchCacheHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSearchCacheHelper));

        public int MaxIdentityKeyLength;

        /// <summary>
        /// Creates doctype DatabaseSearchCache.
        /// </summary>
        public IDatabaseSearchCacheList GetDatabaseSearchCache(Field field, ref List<int> clientIds, int profileId = 0)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile profile = null;
            // With no positive profileId the default profile is used, and its Id replaces
            // profileId so the address lookup below receives a real profile.
            if (profileId > 0)
            {
                profile = profileService.GetById(profileId);
            }
            else
            {
                profile = profileService.GetDefaultProfile();
                profileId = profile.Id;
            }

            IDatabaseSearchCacheList databaseSearchCacheList;
            if (field.IsAddressType())
            {
                AddressType addressType = field.GetAddressType();
                if (addressType == AddressType.Contact)
                {
                    // Only Contact fields run the global sender data check, which gets clientIds
                    // by ref and so can replace the list before it is filtered.
                    GlobalSenderDataHelper.CheckForGlobalSenderdata(ref clientIds, profileId, field);
                }
                databaseSearchCacheList = GetDatabaseSearchCacheForAddressType(ref clientIds, profileId, addressType);
            }
            else
            {
                IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
                bool isHierarchicalList = false;
                // Non-address fields get caches built from the field's own value lists as a flat,
                // non-hierarchical list, with the behavior taken from the field's completion
                // settings.
                databaseSearchCacheList = valueListService.CreateDatabaseSearchCache(field.ValueLists, isHierarchicalList);
                databaseSearchCacheList.ValueListBehavior = field.CompletionAndTrainingsSettings.ValueListBehavior;
            }

            if (profile.GetCustomSettingValue<bool>("VALUELIST_SOFTIDENTITYSEARCH_ENABLED", false))
            {
                foreach (IDatabaseSearchCache databaseSearchCache in databaseSearchCacheList.DatabaseSearchCaches)
                {
                    // Reads every entry of the "Nummer" column for the current clients, and null
                    // entries become empty strings so they count as length zero.
                    string[] identities = databaseSearchCache.GetAllEntries(clientIds, null)["Nummer"].Select(x => x?.ToString() ?? "").ToArray();
                    if (!identities.Any())
                        continue;

                    // Sorting by length puts the shortest identity first; for example "7", "123"
                    // and "45" give length 1. The value is written once per cache, so with several
                    // caches the last one that has entries decides.
                    Array.Sort(identities, (x, y) => x.Length.CompareTo(y.Length));
                    databaseSearchCacheList.MinIdentityKeyLength = identities[0].Length;
                }
            }

            // Without an explicit profile setting, client filtering is turned off when exactly one
            // client exists.
            bool ignoreClientFilter = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.VALUELIST_DISABLE_CLIENT_FILTER, Kernel.Instance.Get<IClientService>().GetClients().Count == 1);
            // The filter is ignored unless the setting is off, the field does not ignore it and
            // clientIds holds at least one id. It is also ignored when every id equals
            // Client.NonClientId. Example: setting false, field false and clientIds [5] means the
            // filter applies, provided 5 is not Client.NonClientId.
            databaseSearchCacheList.IgnoreClientFilter = !(!ignoreClientFilter && field.IgnoreClientFilter == false && clientIds != null && clientIds.Any()) || clientIds.All(x => x == Client.NonClientId);

            List<string> clientExternalNumbers = new List<string>();
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            if (clientIds != null)
            {
                foreach (int clientId in clientIds)
                {
                    // Ids of zero or less are not looked up and add no external number.
                    if (clientId <= 0)
                        continue;
                    var client = clientService.Get(clientId);
                    clientExternalNumbers.Add(client.ExternalNumber);
                }
            }
            databaseSearchCacheList.ClientExternalNumbers = clientExternalNumbers;

            return databaseSearchCacheList;
        }

        /// <summary>
        /// Builds a single non-grouped cache keyed by "Doctype" over the "V_Doctypes" view, using
        /// the connection set up last; values outside the list are not allowed. TranslationText is
        /// the only column whose two boolean display flags are set, and it sits at position 2 with
        /// the DocumentType column type.
        /// </summary>
        private IDatabaseSearchCacheList GetDatabaseSearchCacheForDoctype()
        {
            string NAME_DoctypeKeyColumn = "Doctype";

            DatabaseSearchCache databaseSearchCacheDoctype = new DatabaseSearchCache(NAME_DoctypeKeyColumn);
            databaseSearchCacheDoctype.AllowNonListValues = false;
            databaseSearchCacheDoctype.IsGroupedValueList = false;

            Dictionary<string, List<object>> valueViewColumns = new Dictionary<string, List<object>>();
            Dictionary<string, ColumnDisplaySettings> columnDisplaySettings = new Dictionary<string, ColumnDisplaySettings>();

            valueViewColumns["Id"] = new List<object>();
            valueViewColumns["FieldId"] = new List<object>();
            valueViewColumns["Name"] = new List<object>();
            valueViewColumns["TranslationText"] = new List<object>();

            columnDisplaySettings["Id"] = new ColumnDisplaySettings("Id", "Id", false, false, 0, ValueListColumnType.Number, null);
            columnDisplaySettings["FieldId"] = new ColumnDisplaySettings("FieldId", "FieldId", false, false, 0, ValueListColumnType.Number, null);
            columnDisplaySettings["Name"] = new ColumnDisplaySettings("Name", "Name", false, false, 1, ValueListColumnType.Text, null);
            columnDisplaySettings["TranslationText"] = new ColumnDisplaySettings("TranslationText", "Name", true, true, 2, ValueListColumnType.DocumentType, null);

            ValuesPerColumnList valuesPerColumnList = new ValuesPerColumnList(NAME_DoctypeKeyColumn, valueViewColumns, "Id", "Id");
            DateTime now = DateTime.Now;
            var dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
            IDBConnection dbConnection = dbConnectionFactory.LastSetupDbConnection;
            databaseSearchCacheDoctype.Initialize(valuesPerColumnList, columnDisplaySettings, dbConnection, "V_Doctypes", null);

            // The last database check is stamped with the time taken before Initialize ran.
            databaseSearchCacheDoctype.LastDBCacheCheck = now;

            IDatabaseSearchCacheList databaseSearchCacheList = new DatabaseSearchCacheList();
            databaseSearchCacheList.Add(databaseSearchCacheDoctype);

            return databaseSearchCacheList;
        }

        public IDatabaseSearchCacheList GetDatabaseSearchCacheForAddressType(ref List<int> clientIds, int profileId, AddressType addressType)
        {
            IUserLoginService userLoginService = Kernel.Instance.Get<IUserLoginService>();
            ILearningToolSession session = Kernel.Instance.Get<ILearningToolSession>();
            int userId = session.UserId;

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetById(profileId);

            // The caller's list is replaced with only the ids the session user may view.
            clientIds = userLoginService.FilterClientIds(userId, clientIds, PermissionExtension.GetCanViewPermissions());

            var addressService = Kernel.Instance.Get<IAddressService>();
            Dictionary<int, AddressConfig> addressConfigs = new Dictionary<int, AddressConfig>();
            bool resolveClientIdsTmp = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);

            // Global addresses use no per-client config. A synthetic config with Id -1, no
            // configuration type and the table "V_AddressesClient" is registered under
            // Client.ValbeNorlientId instead.
            if (addressType == AddressType.Global)
            {
                AddressConfig addressConfig = new AddressConfig();
                addressConfig.Id = -1;
                addressConfig.AddressConfigurationType = AddressConfigurationType.None;
                addressConfig.Data = new AddressConnectionConfiguration();
                addressConfig.Data.ContactTableName = "V_AddressesClient";
                addressConfigs.Add(Client.ValbeNorlientId, addressConfig);
            }
            else if (addressType == AddressType.Customer || addressType == AddressType.Contact)
            {
                // For Contact with no permitted clients, the MASTERDATA_SENDERNO_GLOBAL setting
                // adds Client.ValbeNorlientId as the only id.
                if (clientIds.Any() == false)
                {
                    if (addressType == AddressType.Contact)
                    {
                        if (resolveClientIdsTmp)
                        {
                            clientIds.Add(Client.ValbeNorlientId);
                        }
                    }
                }

                // All is true on an empty list, so an empty list or one holding only ids of zero
                // or less is replaced by the profile's clients, again filtered by view permission.
                if (clientIds.All(x => x <= 0))
                {
                    IClientService clientService = Kernel.Instance.Get<IClientService>();
                    var clientIdsFromProfile = clientService.GetClientsByProfile(profileId).Select(x => x.Id).ToList();
                    clientIds = userLoginService.FilterClientIds(userId, clientIdsFromProfile, PermissionExtension.GetCanViewPermissions());
                }
                GetAddressConfigs(clientIds, profileId, addressType, addressService, addressConfigs);
            }
            else
            {
                throw new NotSupportedException(addressType.ToString());
            }

            IDatabaseSearchCacheList databaseSearchCacheList = new DatabaseSearchCacheList();

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // In the stop-after-first-hit mode clientIds is emptied, and afterwards it holds only
            // the keys of the configs actually processed.
            bool resolveAllRegardingClientIdsTmp = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL_AND_COUNT_EQUAL, false);
            bool loadMetaInformationAsync = false;

            if (resolveAllRegardingClientIdsTmp)
            {
                clientIds = new List<int>();
            }

            foreach (var addressConfigKVP in addressConfigs)
            {
                // Each client id is added before the break check, so the client whose cache ended
                // the loop is included. Example: configs for 3, 7 and 9 where the cache for 7 has
                // rows give clientIds [3, 7].
                bool breakAllLoops = CreateDatabaseSearchCacheList(profile, addressType, databaseSearchCacheList, addressConfigKVP, addressService, resolveAllRegardingClientIdsTmp);

                if (!clientIds.Contains(addressConfigKVP.Key))
                {
                    clientIds.Add(addressConfigKVP.Key);
                }

                if (breakAllLoops)
                    break;

                if (!loadMetaInformationAsync && addressConfigs.Count > 1 && stopwatch.ElapsedMilliseconds > 1000)
                {
                    loadMetaInformationAsync = true;
                }
            }

            stopwatch.Stop();
            _log.InfoFormat("Load of {0} DatabaseSearchCaches took {1}ms (BreakAfterFirstAddress={2})", databaseSearchCacheList.DatabaseSearchCaches.Count, stopwatch.ElapsedMilliseconds, resolveAllRegardingClientIdsTmp);

            return databaseSearchCacheList;
        }

        /// <summary>
        /// Returns true only when breakAfterFirstAddress is set and the cache just added has at
        /// least one row for this client. A null cache is not added and never stops the loop.
        /// </summary>
        private static bool CreateDatabaseSearchCacheList(Profile profile, AddressType addressType, IDatabaseSearchCacheList databaseSearchCacheList, KeyValuePair<int, AddressConfig> addressConfigPair, IAddressService addressService, bool breakAfterFirstAddress)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            int clientId = addressConfigPair.Key;
            _log.InfoFormat("GetDatabaseSearchCache {0} for ClientId: {1}", addressType, clientId);
            AddressConfig addressConfig = addressConfigPair.Value;
            IDatabaseSearchCache databaseSearchCache = addressService.GetDatabaseSearchCacheForAddressConfig(
                addressConfig.Id, addressType, clientId, true, addressConfig, profile.Id);

            lock (databaseSearchCacheList)
            {
                // By De Morgan this sets Tablestructure when the config uses the valreza
                // connection, can write, or has the CanMasterData right. Nothing here resets it
                // for later configs.
                if (!(addressConfig.Data.UseValrezaConnection == false && addressConfig.Data.AccessRights.Has(AccessRights.CanWrite) == false) || addressConfig.Data.AccessRights.Has(AccessRights.CanMasterData))
                {
                    databaseSearchCacheList.ValueListBehavior = ValueListBehavior.Tablestructure;
                }

                if (databaseSearchCache != null)
                {
                    databaseSearchCacheList.Add(databaseSearchCache);

                    if (breakAfterFirstAddress && databaseSearchCache.RowCount(new List<int>() { clientId }, null) > 0)
                    {
                        return true;
                    }
                }
            }

            stopwatch.Stop();
            _log.InfoFormat("Load of DatabaseSearchCache for ClientId: '{0}' took {1}ms", clientId, stopwatch.ElapsedMilliseconds);

            return false;
        }

        /// <summary>
        /// Fills addressConfigs keyed by client id, looking up each distinct id once and skipping
        /// ids of zero or less except -1. Example: [0, -1, 3, 3] gives lookups for -1 and 3.
        /// </summary>
        private static void GetAddressConfigs(IEnumerable<int> clientIds, int profileId, AddressType addressType,
            IAddressService addressService, Dictionary<int, AddressConfig> addressConfigs)
        {
            var clientIdsList = clientIds.ToList();
            foreach (var clientId in clientIdsList.Distinct())
            {
                if (clientId <= 0 && clientId != -1)
                {
                    continue;
                }

                var addressConfig = addressService.GetAddressConfig(clientId, profileId, addressType);
                // A missing config is logged and breaks into an attached debugger, and that client
                // is then left out instead of failing the whole load.
                if (addressConfig == null)
                {
                    string message = string.Format("AddressConfig not found for Client:{0} ProfileId:{1} AdressType:{2}!", clientId, profileId, addressType);
                    _log.Error(message);
                    DebugCTTools.BreakIfDebuggerIsAttached(message);

                    continue;
                }
                addressConfigs[clientId] = addressConfig;
            }
        }

        public IDatabaseSearchCacheList GetDatabaseSearchCache(int profileId, AddressType addressType, ref List<int> clientIds)
        {
            return GetDatabaseSearchCacheForAddressType(ref clientIds, profileId, addressType);
        }

        /// <summary>
        /// Reloads the cache of one client's address config, and throws NullReferenceException
        /// naming the client, profile and type when no config is found.
        /// </summary>
        public void ReloadSearchCache(int clientId, int profileId, AddressType addressType)
        {
            var addressService = Kernel.Instance.Get<IAddressService>();
            AddressConfig addressConfig = GetAddressConfig(clientId, profileId, addressType, addressService);

            if (addressConfig == null)
            {
                string message = string.Format("AddressConfig not found for Client:{0} ProfileId:{1} AdressType:{2}!", clientId, profileId, addressType);
                throw new NullReferenceException(message);
            }
            addressService.ReloadCacheForAddressConfig(addressConfig.Id, addressType, clientId, true, addressConfig, profileId);
        }

        /// <summary>
        /// Builds the same synthetic Global config as GetDatabaseSearchCacheForAddressType, so
        /// reloading a Global cache uses the Id -1 config as well.
        /// </summary>
        private static AddressConfig GetAddressConfig(int clientId, int profileId, AddressType addressType, IAddressService addressService)
        {
            AddressConfig addressConfig;
            if (addressType == AddressType.Global)
            {
                addressConfig = new AddressConfig();
                addressConfig.Id = -1;
                addressConfig.AddressConfigurationType = AddressConfigurationType.None;
                addressConfig.Data = new AddressConnectionConfiguration();
                addressConfig.Data.ContactTableName = "V_AddressesClient";
            }
            else
            {
                addressConfig = addressService.GetAddressConfig(clientId, profileId, addressType);
            }

            return addressConfig;
        }
    }
}
