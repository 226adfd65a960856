/*
 * Builds search caches for value lists and addresses when the host starts, before the service
 * accepts calls. InitializeCache resolves the client, profile, value-list and address services
 * from the IoC kernel. It loads all clients, active profiles and value lists once. It then calls
 * InitClient for every active profile paired with every client not named in the /ClientsToIgnore
 * argument. WriteLog sends progress and timings to the log and, in an interactive session, to the
 * console.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.AF.Common;
using Ninject;

namespace valreza.Workflow.Services.WebConnection.Host
{
    public static class WebConnectionCacheLoader
    {
        /// <summary>
        /// Caches the logger.
        /// The type indicates where the logs come from. 
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WebConnectionCacheLoader));

        /// <summary>
        /// Initializes the cache.
        /// Creates a DatabaseSearchCache for all ValueLists on all Clients.
        /// It expects that the DBProvider is already initialized.
        /// </summary>
        public static void InitializeCache()
        {
            WriteLog("InitializeCache");
          
            //get the value list services
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            List<Client> clients = clientService.GetClients();
            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            // Profiles form the outer loop, so each client is visited once per active profile.
            List<Profile> profiles = profileService.GetAllActiveProfiles();

            var clientsToIgnore = GetClientsToIgnore();

            // This stopwatch times only the value-list query; the second stopwatch measures cache
            // building.
            System.Diagnostics.Stopwatch performance = new System.Diagnostics.Stopwatch();
            performance.Start();

            WriteLog("Loading valuelists");
            List<IValueList> valueLists = valueListService.GetValueLists();
            WriteLog("Loaded valuelists");
            performance.Stop();
            WriteLog("Elapsed time for loading Valuelists: {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(performance.Elapsed));

            var performanceSearchCache = new System.Diagnostics.Stopwatch();
            performanceSearchCache.Start();
            foreach (Profile profile in profiles)
            {
                foreach (Client client in clients)
                {
                    // Matching is an exact string comparison of the external number against the
                    // split argument values.
                    if (clientsToIgnore.Contains(client.ExternalNumber))
                    {
                        _log.WarnFormat("Client {0} is ignored for Cache.", client.ExternalNumber);
                        continue;
                    }

                    // Worked count: 2 active profiles, 3 clients with 1 ignored, and 4 value lists
                    // give 4 InitClient calls, 16 CreateDatabaseSearchCache calls and 8
                    // address-config lookups.
                    InitClient(valueLists, client, valueListService, addressService, profile);
                }
        
            }

            performanceSearchCache.Stop();
            WriteLog("Elapsed time for loading Cache: {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(performanceSearchCache.Elapsed));
        }

        //If to many clients need a lot of memory too
        private static string[] GetClientsToIgnore()
        {
            string[] result;
            try
            {
                // GetCommandLineArgs returns the process command line, not the start parameters
                // passed to OnStart, so in service mode the argument has to be on the service's
                // registered command line.
                string[] args = Environment.GetCommandLineArgs();
                var value = args.GetValueForArgument("/ClientsToIgnore");
                // A value of "100;200" yields { "100", "200" }.
                result = value.Split(';');

                if (result.Any())
                {
                    _log.WarnFormat("Clients {0} are ignored for Cache.", String.Join(";", result)  );
                }
                else
                {
                    _log.WarnFormat("ClientsToIgnore not set");
                }
            }
            catch (Exception e)
            {
                // Any exception while reading or splitting leaves an empty list, so no client is
                // skipped.
                _log.Error(e);
                result = new string[] { };
            }
            
           
            return result;
        }

        /// <summary>
        /// Value-list caches are built per value list (the value-list service keeps no cache per
        /// client). Address caches are built per client and profile, and only for address types
        /// that have a config.
        /// </summary>
        private static void InitClient(List<IValueList> valueLists, Client client, IValueListService valuelistService, IAddressService addressService, Profile profile)
        {
            IDatabaseSearchCache res;
            foreach (IValueList valueList in valueLists)
            {
                WriteLog("Loading {0} {1} cache for client {2}", "valuelist", valueList.Name, client.Name);
                // The call takes only the value-list id and not the client or profile, so the same
                // value list is requested again for each client and profile pair.
                res = valuelistService.CreateDatabaseSearchCache(valueList.Id, false);
                WriteLog("Loaded {0} {1} cache for client {2}", "valuelist", valueList.Name, client.Name);
            }

            //load address caches
            AddressConfig addressCfg = addressService.GetAddressConfig(client.Id, profile.Id, AddressType.Sender);
            // Address caches are built only when a config exists for this client, profile and
            // address type; sender and receiver are checked separately.
            if (addressCfg != null)
            {
                WriteLog("Loading {0} {1} cache for client {2}", "address", "sender", client.Name);
                // This call passes true, while the value-list caches above are requested with
                // false.
                res = addressService.GetDatabaseSearchCacheForAddressConfig(addressCfg.Id, AddressType.Sender, client.Id, true, profile.Id);
                WriteLog("Loaded {0} {1} cache for client {2}", "address", "sender", client.Name);
            }

            addressCfg = addressService.GetAddressConfig(client.Id, profile.Id, AddressType.Receiver);
            if (addressCfg != null)
            {
                WriteLog("Loading {0} {1} cache for client {2}", "address", "receiver", client.Name);
                res = addressService.GetDatabaseSearchCacheForAddressConfig(addressCfg.Id, AddressType.Receiver, client.Id, true, profile.Id);
                WriteLog("Loaded {0} {1} cache for client {2}", "address", "receiver", client.Name);
            }
        }

        /// <summary>
        /// Arguments are strings only, so callers format values such as elapsed times before
        /// passing them.
        /// </summary>
        private static void WriteLog(string format, params string[] args)
        {
            if (_log.IsInfoEnabled)
            {
                _log.InfoFormat(format, args);
            }
            // The console echo does not depend on the log level, so interactive runs show progress
            // even when info logging is off.
            if (Environment.UserInteractive)
            {
                Console.WriteLine(format, args);
            }
        }
    }
}
