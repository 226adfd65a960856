/*
 * Builds and caches, per lookup table Id, the doctype fields, ordinary fields, condition operators
 * and custom checks a lookup control works with. Init resolves services from the Ninject kernel,
 * reloads the table and profile, then fills one entry with doctype fields, then ordinary fields
 * with their display names, then custom condition types, and stores it. An entry younger than
 * thirty seconds is reused instead of rebuilt. Reset and Init both lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.WinForms.Lookups.V2 {
    public static class LookupControlCache {
        /// <summary>
        /// Keyed by lookup table Id; one entry per table, whatever profile built it.
        /// </summary>
        private static readonly Dictionary<int, LookupControlCacheEntry> _cache = new Dictionary<int, LookupControlCacheEntry>();
        public static Dictionary<int, LookupControlCacheEntry> Cache => _cache;

        private static ConditionFieldOperatorMapper _conditionFieldOperatorMapper = new ConditionFieldOperatorMapper();
        /// <summary>
        /// Thirty seconds: an entry built at 10:00:00 is reused by a call at 10:00:20 but rebuilt
        /// by a call at 10:00:31.
        /// </summary>
        private static readonly TimeSpan RefreshTimeout = new TimeSpan(0, 0, 0, 30);

        /// <summary>
        /// Empties every entry, so the next Init for any table rebuilds regardless of age.
        /// </summary>
        public static void Reset() {
            lock(_cache) {
                _cache.Clear();
            }
        }

        /// <summary>
        /// Only the Id of the passed table is used; the table itself is fetched again from the
        /// service.
        /// </summary>
        public static void Init(LookupTable lookupTable, int profileId) {
            lock (_cache) {
                if(_cache.ContainsKey(lookupTable.Id)) {
                    // A fresh entry ends the call early, so profileId is ignored and a different
                    // profile gets the entry built for the first one.
                    if(_cache[lookupTable.Id].LastInit >= DateTime.Now.Subtract(RefreshTimeout)) {
                        return;
                    }
                }
                var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
                lookupTable = lookupTableService.GetLookupTable(lookupTable.Id);
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetById(profileId);
                var docTypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var docTypes = docTypeService.GetDoctypesForProfile(profile);
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                var cacheEntry = new LookupControlCacheEntry();
                cacheEntry.DoctypeEntries.Fields.Clear();
                var docTypeFields = lookupTable.Fields.Where(x => x.IsDoctypeField);
                foreach (var f in docTypeFields) {
                    var field = fieldService.GetField(f.Id);
                    cacheEntry.DoctypeEntries.Fields.Add(field);
                }
                // Doctype operators are looked up only when the table has at least one doctype
                // field.
                if(cacheEntry.DoctypeEntries.Fields.Any()) {
                    cacheEntry.DoctypeEntries.ConditionOperators = _conditionFieldOperatorMapper.GetOperatorsByInternalName("Doctype", profile, true);
                }

                cacheEntry.FieldEntries.Clear();
                var fieldFields = lookupTable.Fields.Where(x => !x.IsDoctypeField).ToList();
                foreach (var f in fieldFields) {
                    var fe = new FieldEntry();
                    fe.Field = fieldService.GetField(f.Id);
                    fe.ConditionOperators = _conditionFieldOperatorMapper.GetOperators(fe.Field, profile);
                    if(string.IsNullOrWhiteSpace(fe.DisplayName) && docTypes.Any()) {
                        // Uses the first doctype of the profile; a profile with no doctypes skips
                        // this lookup.
                        fe.DisplayName = fieldService.GetDisplayName(fe.Field.Id, docTypes.First().Id);
                    }
                    // Falls back to the field's own Name when no display name came from the
                    // doctype lookup or it was blank.
                    if(string.IsNullOrWhiteSpace(fe.DisplayName)) {
                        fe.DisplayName = fe.Field.Name;
                    }
                    cacheEntry.FieldEntries.Add(fe);
                }

                cacheEntry.CustomCheckEntries.Clear();
                foreach (CustomConditionType c in lookupTable.CustomConditionTypes) {
                    // Custom checks get no setting condition and only the Equal operator.
                    var cce = new CustomCheckEntry() {
                        CustomSettingCondition = null,
                        DisplayName = c.DisplayName,
                        CustomSettingImpl = c.TypeName,
                        ConditionOperators = new List<CaptureThis.Common.Lookup.CheckType>() { CaptureThis.Common.Lookup.CheckType.Equal }
                    };
                    cacheEntry.CustomCheckEntries.Add(cce);
                }
                cacheEntry.LastInit = DateTime.Now;

                // The entry replaces any older one for the same Id.
                _cache[lookupTable.Id] = cacheEntry;
            }
        }
    }
}
