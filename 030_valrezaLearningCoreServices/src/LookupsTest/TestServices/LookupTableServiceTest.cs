/*
 * Serves two fixed lookup tables for tests, Buchungskonto with id 1 and Glas-Kategorien with id 2,
 * created fresh on each call. Inserts, updates, deletes and refreshes do nothing, and InitCache
 * reports false. The name-based lookup and the activity and task members throw
 * NotImplementedException. The Buchungskonto name is what makes LookupRuleServiceTest return its
 * large rule set.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.LookupsTest.TestServices
{
    public class LookupTableServiceTest : valreza.AF.Core.Services.ServiceBase, ILookupTableService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(valreza.Learning.Core.Services.Lookups.LookupTableService));

        /// <summary>
        /// Only id 1 maps to Buchungskonto. Every other id, including 0, negatives and unknown ids,
        /// yields a table with Id 2, so the returned Id can differ from the one requested:
        /// GetLookupTable(7) returns Id 2.
        /// </summary>
        public LookupTable GetLookupTable(int id)
        {
            if (id == 1)
                return new LookupTable() { Id = 1, Name = "Buchungskonto" };
            else
                return new LookupTable() { Id = 2, Name = "Glas-Kategorien" };
        }

        public LookupTable GetLookupTable(string lookupTableInternalName)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Insert, update, delete and refresh accept any table and change nothing, so later reads
        /// still return the same two tables.
        /// </summary>
        public void InsertLookupTable(LookupTable profile)
        {
        }

        public void UpdateLookupTable(LookupTable lookupTable)
        {
        }

        public List<CustomConditionType> GetCustomSettingTypes(int tableIdId)
        {
            throw new System.NotImplementedException();
        }

        public bool IsBusinessRuleAreaActive(string lookupTableInternalName)
        {
            throw new System.NotImplementedException();
        }

        public void SetIsActiveForLookupTable(string lookupTableInternalName, bool isActive, bool keepActive = false)
        {
            throw new System.NotImplementedException();
        }

        public void HandleSelectedTasks(Profile profile, bool keepActive = false)
        {
            throw new System.NotImplementedException();
        }

        public void SetIsActiveForLookupTable(string lookupTableInternalName, bool isActive)
        {
            throw new System.NotImplementedException();
        }

        public void HandleSelectedTasks(Profile profile)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteLookupTable(LookupTable profile)
        {
        }

        public void RefreshLookupTable(LookupTable selectedProfile)
        {
        }

        /// <summary>
        /// Returns false whatever forceReload is; there is no cache behind it.
        /// </summary>
        public bool InitCache(bool forceReload = false)
        {
            return false;
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// ILookupTableService reference, not a LookupTableServiceTest variable. Each call returns
        /// a new list holding the same two tables, so callers may modify it freely.
        /// </summary>
        System.Collections.Generic.IList<LookupTable> ILookupTableService.GetLookupTables()
        {

            List<LookupTable> lookupTables = new List<LookupTable>();

            lookupTables.Add(new LookupTable() { Id = 1, Name = "Buchungskonto" });
            lookupTables.Add(new LookupTable() { Id = 2, Name = "Glas-Kategorien" });

            return lookupTables;
        }
    }
}
