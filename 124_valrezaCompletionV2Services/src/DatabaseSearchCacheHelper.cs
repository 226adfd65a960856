/*
 * Builds the search caches used for field completion, either from per-client address
 * configurations or from a field's value lists. The field-based overload picks the path, may first
 * add the global sender client to the client list, and then applies profile-driven options such as
 * the minimum identity key length and the client-filter bypass. The address path narrows client
 * ids to those the session user may view. When no positive id is given, it falls back to the
 * profile's clients. It then resolves one address config per client and loads a cache for each
 * config, optionally stopping at the first cache that has rows. Client ids are passed by ref and
 * rewritten along the way, so callers see the ids that were actually used.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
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
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CompletionV2.Services
{
    public class DatabaseSearchCacheHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSearchCacheHelper));

        public int MaxIdentityKeyLength;

        /// <summary>
        /// Takes the profile from the session's chosen profile and returns null when none is
        /// chosen, so callers must handle a null list.
        /// </summary>
        public IDatabaseSearchCacheList GetDatabaseSearchCache(Field field, ref List<int> clientIdsFromCompletionSession, int profileIdFromCOmpletionSession)
        {
           var completionSession = CompletionSession.Instance;
           if (completionSession.ChosenProfile == null) return null;
           var profileId = completionSession.ChosenProfile.Id;

           return GetDatabaseSearchCache(ref clientIdsFromCompletionSession, profileId, field);
        }


        /// <summary>
        /// Throws on a null field. Address fields go through the address overload. Other fields get
        /// a cache built from the field's value lists with fallback disabled, carrying the field's
        /// value list behavior.
        /// </summary>
        public IDatabaseSearchCacheList GetDatabaseSearchCache(ref List<int> clientIds, int profileId, Field field)
        {
            if (field == null) throw new ArgumentNullException("field");

            IDatabaseSearchCacheList databaseSearchCacheList;

            if (field.IsAddressType())
            {
                var addressType = field.GetAddressType();
                if (addressType == AddressType.Sender)
                {
                    // Runs before the address overload, so an empty sender list may already hold
                    // the global sender client for supplier fields, and the empty-list check in
                    // that overload then does not apply.
                    GlobalSenderDataHelper.CheckForGlobalSenderdata(ref clientIds, profileId, field);
                }
                databaseSearchCacheList = GetDatabaseSearchCache(ref clientIds, profileId, addressType);
            }
            else
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var useFallback = false;
                
                databaseSearchCacheList = valueListService.CreateDatabaseSearchCache(field.ValueLists, useFallback);
                databaseSearchCacheList.ValueListBehavior = field.CompletionAndTrainingsSettings.ValueListBehavior;
            }

            // CTWIN_365: Aktivierung von Teilstring-Identitätssuche im DatabaseSearchCacheList in Abhängigkeit von Profil-Eigenschaft setzen
            if (CompletionSession.Instance.ChosenProfile.GetCustomSettingValue<bool>("VALUELIST_SOFTIDENTITYSEARCH_ENABLED", false))
            {
                // For each cache, the shortest string in its Nummer column across the given
                // clients becomes MinIdentityKeyLength. Null entries count as empty strings,
                // giving length 0. Each cache with entries overwrites the value, so the last such
                // cache decides. Example: entries "12", "7" and "345" sort to "7" first, giving 1.
                foreach (var cacheKvp in databaseSearchCacheList.DatabaseSearchCaches)
                {
                    var column = cacheKvp.GetAllEntries(clientIds)["Nummer"];
                    var identList = column.Select(x => x?.ToString() ?? "").ToArray();

                    // Caches without entries are skipped, so indexing the first element below
                    // never hits an empty array.
                    if (!identList.Any())
                        continue;

                    Array.Sort(identList, (x, y) => x.Length.CompareTo(y.Length));

                    databaseSearchCacheList.MinIdentityKeyLength = identList[0].Length;
                }
            }

            // The client filter is bypassed only when the field asks for it and no real client is
            // involved: the list is null, empty, or holds only NonClientId entries. On the address
            // path this is the list as rewritten there.
            databaseSearchCacheList.IgnoreClientFilter = field.IgnoreClientFilter
                && (clientIds == null || !clientIds.Any() || clientIds.All(x => x == Client.NonClientId));

            return databaseSearchCacheList;
        }


        /// <summary>
        /// Returns the databasesearchCacheList for the given ClientIds
        /// </summary>
        /// <param name="clientIds"></param>
        /// <param name="profileId"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public IDatabaseSearchCacheList GetDatabaseSearchCache(ref List<int> clientIds, int profileId, AddressType addressType)
        {
            var userLoginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            var session = IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>();
            var userId = session.UserId;

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(profileId);
            // Vehicle profiles keep the incoming ids. All other profiles are narrowed to clients
            // the session user has view permission on.
            if (!profile.IsVehicleProfile())
            {
                clientIds = userLoginService.FilterClientIds(userId, clientIds, PermissionExtension.GetCanViewPermissions());
            }

            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

            var addressConfigs = new Dictionary<int, AddressConfig>();

            var isGlobalsenderdataeEnabledForProfile = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);

            // Global addresses use one synthetic config with Id -1 that reads V_AddressesClient,
            // keyed under Client.ValbeNorlientId. The given client ids are not used for the config
            // lookup.
            if (addressType == AddressType.Global)
            {
                var addressConfig = new AddressConfig();
                addressConfig.Id = -1;
                addressConfig.AddressConfigurationType = AddressConfigurationType.Global;
                addressConfig.Data = new AddressConnectionConfiguration
                {
                    ContactTableName = "V_AddressesClient"
                };

                addressConfigs.Add(Client.ValbeNorlientId, addressConfig);
            }
            else if (addressType == AddressType.Customer || addressType == AddressType.Sender)
            {
                // An empty sender list gets the global sender client when the profile enables
                // global sender data, so the fallback below is not taken.
                if (!clientIds.Any() && addressType == AddressType.Sender)
                {
                    if (isGlobalsenderdataeEnabledForProfile)
                    {
                        clientIds.Add(Client.ValbeNorlientId);
                    }
                }
                // Also true for an empty list, since All over no elements is true. With no
                // positive id, non-vehicle profiles fall back to all of the profile's clients that
                // the user may view; vehicle profiles keep the list as it is.
                if (clientIds.All(x => x <= 0))
                {
                    if (!profile.IsVehicleProfile())
                    {
                        var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var clientIdsAssignedByRegisterLogin = clientService.GetClientsByProfile(profileId).Select(x => x.Id).ToList();
                        clientIds = userLoginService.FilterClientIds(userId, clientIdsAssignedByRegisterLogin, PermissionExtension.GetCanViewPermissions());
                    }
                }



                GetAddressConfigs(clientIds, profileId, addressType, addressService, addressConfigs);
                
            }
            else
            {
                // Address types other than Global, Customer and Sender are rejected.
                throw new NotSupportedException(addressType.ToString());
            }

            var databaseSearchCacheList = new DatabaseSearchCacheList();

            var sw = new Stopwatch();
            sw.Start();

            // Profiles whose display name contains serviceplan, in any case, default to stopping
            // after the first address config with rows. The profile setting overrides this
            // default.
            var isServicePlanProfile = profile.DisplayName.ToLower().Contains("serviceplan");
            var breakAfterFirstAddress = profile.GetCustomSettingValue<bool>(
                ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL_AND_COUNT_EQUAL, isServicePlanProfile);

            // When stopping early, the ref list is rebuilt from only the configs visited. Example:
            // configs for clients 5, 7 and 9, with rows first found at 7, give clientIds [5, 7].
            // Otherwise, config keys missing from the list are appended.
            clientIds = breakAfterFirstAddress ? new List<int>() : clientIds;
            foreach (var addressConfigPair in addressConfigs)
            {
                var found = CreateDatabaseSearchCacheList(profile, addressType, databaseSearchCacheList, addressConfigPair, addressService, breakAfterFirstAddress);
                if (!clientIds.Contains(addressConfigPair.Key)) {
                    clientIds.Add(addressConfigPair.Key);
                }
                if (found)
                    break;
            }
            sw.Stop();

            _log.InfoFormat("Load of {0} DatabaseSearchCaches took {1}ms (BreakAfterFirstAddress={2})",
                databaseSearchCacheList.DatabaseSearchCaches.Count, sw.ElapsedMilliseconds, breakAfterFirstAddress);

            return databaseSearchCacheList;
        }

        /// <summary>
        /// Loads the cache for one client's address config and adds it to the shared list. Returns
        /// true only when early stopping is on and the cache has rows for that client, which ends
        /// the caller's loop.
        /// </summary>
        private static bool CreateDatabaseSearchCacheList(Profile profile, AddressType addressType, IDatabaseSearchCacheList databaseSearchCacheList, KeyValuePair<int, AddressConfig> addressConfigPair, IAddressService addressService, bool breakAfterFirstAddress)
        {
            var sw = new Stopwatch();
            sw.Start();
            var clientId = addressConfigPair.Key;
            _log.InfoFormat("GetDatabaseSearchCache {0} for ClientId: {1}", addressType, clientId);
            var addressConfig = addressConfigPair.Value;
            var databaseSearchCache = addressService.GetDatabaseSearchCacheForAddressConfig(addressConfig.Id, addressType, clientId, true, addressConfig, profile.Id);
            
            // Changes to the shared list are serialized on the list itself. Returning true from
            // inside the lock skips the per-client timing log below.
            lock (databaseSearchCacheList)
            {
                // Any config allowing the valreza connection or default-value fallback widens the
                // whole list to ValueListBehavior.All, and it is never set back.
                if (addressConfig.Data.UseValrezaConnection || addressConfig.Data.AccessRights.Has(AccessRights.UseValrezaConnection) || addressConfig.Data.AccessRights.Has(AccessRights.UseDefaultValueToFallback))
                {
                    databaseSearchCacheList.ValueListBehavior = ValueListBehavior.All;
                }

                // A null cache is not added, but its config may still have widened the list's
                // behavior above.
                if (databaseSearchCache != null)
                {
                    databaseSearchCacheList.Add(databaseSearchCache);

                    if (breakAfterFirstAddress && databaseSearchCache.RowCount(new List<int>{clientId}, null) > 0)
                        return true;
                }
            }
            sw.Stop();
            _log.InfoFormat("Load of DatabaseSearchCache for ClientId: '{0}' took {1}ms", clientId, sw.ElapsedMilliseconds);
            return false;
        }

        /// <summary>
        /// Fills addressConfigs in place. Duplicate ids are looked up once, and only positive ids
        /// and -1 are queried; other values are skipped. A missing config is logged, breaks into an
        /// attached debugger, and is left out, so that client gets no cache.
        /// </summary>
        private static void GetAddressConfigs(IEnumerable<int> clientIds, int profileId, AddressType addressType, IAddressService addressService, Dictionary<int, AddressConfig> addressConfigs)
        {
            var ids = clientIds.ToList();
            var distinctIds = ids.Distinct();
            foreach (var clientId in distinctIds)
            {
                if (clientId > 0 || clientId == -1)
                {
                    var addressConfig = addressService.GetAddressConfig(clientId, profileId, addressType);
                    if (addressConfig == null)
                    {
                        var msg = string.Format("AddressConfig not found for Client:{0} ProfileId:{1} AdressType:{2}!", clientId, profileId, addressType);
                        _log.Error(msg);
                        DebugCTTools.BreakIfDebuggerIsAttached(msg);
                        continue;
                    }
                    addressConfigs[clientId] = addressConfig;
                }
                
            }
        }

        /// <summary>
        /// Same as the ref-first address overload, with the arguments reordered.
        /// </summary>
        public IDatabaseSearchCacheList GetDatabaseSearchCache(int profileId, AddressType addressType, ref List<int> clientIds)
        {
            return GetDatabaseSearchCache(ref clientIds, profileId, addressType);
        }

        /// <summary>
        /// Reloads the service-side cache for one client's config. Global uses the same synthetic
        /// config as the load path; for other types a missing config throws.
        /// </summary>
        public void ReloadSearchCache(int clientId, int profileId, AddressType addressType)
        {
            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();

            var addressConfig = GetAddressConfig(clientId, profileId, addressType, addressService);
            if (addressConfig == null)
            {
                var msg = string.Format("AddressConfig not found for Client:{0} ProfileId:{1} AdressType:{2}!", clientId, profileId, addressType);
                throw new NullReferenceException(msg);
            }

            addressService.ReloadCacheForAddressConfig(addressConfig.Id, addressType, clientId, true, addressConfig, profileId);
        }

        /// <summary>
        /// Mirrors the load path's config choice for a single client: the synthetic Id -1 config
        /// for Global, and a service lookup for other types, which may return null.
        /// </summary>
        private static AddressConfig GetAddressConfig(int clientId, int profileId, AddressType addressType, IAddressService addressService)
        {

            AddressConfig addressConfig;
            if (addressType == AddressType.Global)
            {
                addressConfig = new AddressConfig();
                addressConfig.Id = -1;
                addressConfig.AddressConfigurationType = AddressConfigurationType.Global;
                addressConfig.Data = new AddressConnectionConfiguration
                {
                    ContactTableName = "V_AddressesClient"
                };
            }
            else
            {
                addressConfig = addressService.GetAddressConfig(clientId, profileId, addressType);
            }
            return addressConfig;
        }
    }
}
