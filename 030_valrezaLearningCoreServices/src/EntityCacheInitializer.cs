/*
 * Warms caches for one profile inside a single unit of work. It collects the profile's relevant
 * fields plus every field of its relevant tables, then asks the value list service to build search
 * caches for value lists marked for caching. After that it initializes the format cache and, when
 * the lookup setting allows, the lookup rule cache. The elapsed time is measured around this work
 * and logged before and after the commit.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Needs CreateUnitOfWork and ServiceFactory from ServiceBase, so every service it uses shares
    /// one unit of work.
    /// </summary>
    public class EntityCacheInitializer : ServiceBase.ServiceBase, IEntityCacheInitializer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EntityCacheInitializer));

        /// <summary>
        /// Does nothing when profile is null; clientIdsToLoad is a local parameter that the steps
        /// below may replace.
        /// </summary>
        public void Initialize(Profile profile, List<int> clientIdsToLoad)
        {
            if (profile != null)
            {
                DebugCTTools.WriteLine4Debug("Initialize Cache (Start)", true);
                using (var uow = CreateUnitOfWork())
                {
                    var sw = new Stopwatch();
                    sw.Start();

                    var profileService = ServiceFactory.Get<IProfileService>(uow);
                    var clientService = ServiceFactory.Get<IClientService>(uow);
                    var valueListService = ServiceFactory.Get<IValueListService>(uow);

                    // The all-clients setting defaults to false when the profile does not define
                    // it.
                    var initEntityCacheOnLoginForAllCLients = profile.GetCustomSettingValue(ProfileCustomSettingConstants.InitEntityCacheOnLogin4AllClients, false);

                    var relFields = profileService.GetRelevantFieldsForProfile(profile);
                    // Adds table fields to relFields in place, so the value list loop below also
                    // covers them; relFields must be a list that accepts Add.
                    AddTableFields(profile, relFields, profileService);      

                    // When the setting is on, any ids passed in are discarded and replaced by the
                    // ids of every client of the profile.
                    if(initEntityCacheOnLoginForAllCLients)
                    {
                        var allClientIdsToLoad = clientService.GetClientsByProfile(profile.Id);
                        clientIdsToLoad = allClientIdsToLoad.Select(x => x.Id).ToList();
                    }

                    // Fallback for a null or empty list: with exactly one client (say id 7) the
                    // list becomes [7]; with zero or several clients it stays empty.
                    if (clientIdsToLoad == null || clientIdsToLoad.Count == 0)
                    {
                        var allClientIdsToLoad = clientService.GetClientsByProfile(profile.Id);
                        clientIdsToLoad = new List<int>();
                        if(allClientIdsToLoad.Count == 1)
                        {
                            var allClientIdsToLoadList = allClientIdsToLoad.Select(x => x.Id).ToList();
                            var firstId = allClientIdsToLoadList.FirstOrDefault();
                            clientIdsToLoad.Add(firstId);
                        }
                    }

                    Thread.Sleep(1);

                    //trigger caching of entities/valuelists for all relevant fields's rules in all relevant groups
                    foreach (var field in relFields)
                    {
                        LoadValueLists(valueListService, field, profile);
                    }

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);

                    // Unlike the all-clients setting, the lookup feature defaults to true when
                    // absent.
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true))
                    {
                        var lookupRuleService = ServiceFactory.Get<IServices.Lookup.ILookupRuleService>(uow);
                        lookupRuleService.InitCache(false);
                    }

                    // The stopwatch stops before the commit, so commit time is not part of the
                    // logged duration.
                    sw.Stop();

                    Logging(sw);

                    uow.Commit();

                    var logMessage = string.Format("Cache initialized in {0:N0}ms by EntityCacheInitializer", sw.ElapsedMilliseconds);
                    _log.Info(logMessage);
                    DebugCTTools.WriteLine4Debug(logMessage, true);
                }
            }
        }

        /// <summary>
        /// Merges fields by Id, so a field already present is not added twice. Example: allFields
        /// holds ids 1 and 2 and a table has fields 2 and 3; only field 3 is appended. Each check
        /// scans the whole list.
        /// </summary>
        private static void AddTableFields(Profile profile, IList<Field> allFields, IProfileService profileService)
        {
            var relTables = profileService.GetRelevantTablesForProfile(profile, false);
            foreach (var table in relTables)
            {
                foreach (var type in table.Types)
                {
                    foreach (var field in type.Fields.Values)
                    {
                        if(allFields.All(x => x.Id != field.Id))
                        {
                            allFields.Add(field);
                        }                        
                    }
                }                
            }
        }

        /// <summary>
        /// Writes at Debug level when that is enabled, otherwise at Info, so the timing is written
        /// at most once.
        /// </summary>
        private static void Logging(Stopwatch sw)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(string.Format("EntityCacheInitializer: {0:N0}ms", sw.ElapsedMilliseconds));
            }
            else if (_log.IsInfoEnabled)
            {
                _log.Info(string.Format("EntityCacheInitializer: {0:N0}ms", sw.ElapsedMilliseconds));
            }
        }

        private static void LoadValueLists(IValueListService valueListService, Field field, Profile profile)
        {
            if (field.ValueLists != null)
            {
                foreach (var valueList in field.ValueLists)
                {
                    // Only value lists whose description sets CacheData are cached;
                    // ValueListDescription is read without a null check.
                    if(valueList.ValueListDescription.CacheData)
                    {
                        //create cache - requests the underlying data
                        valueListService.CreateDatabaseSearchCache(valueList, false);
                        Thread.Sleep(1);
                    }                    
                }
            }
        }
    }
}
