/*
 * Declares the contracts for the in-memory caches of the learning data layer, in keyed and unkeyed
 * forms, plus the aggregate IEntityCache that exposes one container or plain collection per cached
 * table or derived lookup. The non-generic ICacheContainer carries the bookkeeping every container
 * shares: counts, fill and check timestamps, a cool-down interval, and ShouldReloadCache
 * overloads. Those overloads get the database state either from caller-supplied delegates or from
 * an IShouldReloadCacheAdapter. The typed containers add Fill, AddOrReplace and Remove on top of
 * it. IEntityCacheContainer narrows the keyed form to int keys over IEntityBase values.
 */
#region Using Directives
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.SLA;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.LineItems;

#endregion
namespace valreza.Learning.Data.Cache.Cache
{
    /// <summary>
    /// Unkeyed container: AddOrReplace and Remove take the value itself rather than a separate key,
    /// and Fill takes the date of the data beside the values, as the keyed Fill does.
    /// </summary>
    public interface ICacheContainer<TValue> : IEnumerable<TValue>, ICacheContainer
    {
        void AddOrReplace(TValue value);
        bool Remove(TValue value);
        IEnumerable<TValue> GetValues();
        void Fill(IEnumerable<TValue> values, DateTime dateOfData);
    }
    /// <summary>
    /// Callback signatures for the ShouldReloadCache overloads, one returning the newest change
    /// time and one returning a row count, so the caller decides how these are read from the
    /// database.
    /// </summary>
    public delegate DateTime LastChangeOnInDB();
    public delegate int ValueCountInDB();
    /// <summary>
    /// Non-generic base shared by keyed and unkeyed containers, so reload checks, clearing and
    /// update bracketing can be called without knowing the value type.
    /// </summary>
    public interface ICacheContainer: 
        IEnumerable
    {
        int Count { get; }
        bool IsEmpty { get; }
        DateTime LastDbCheck { get; }
        DateTime LastFill { get;}
        DateTime LastChangeOn { get; }
        /// <summary>
        /// CoolDownInterval is settable while CoolDownExpired is read-only, so callers tune the
        /// interval and the container reports on it.
        /// </summary>
        TimeSpan CoolDownInterval { get; set; }
        bool CoolDownExpired { get; }
        bool LastShouldReloadCacheState { get; }

        /// <summary>
        /// The ShouldReloadCache overloads differ only in what database information they receive:
        /// none, the newest change time, the row count, both, or an adapter that can supply both.
        /// </summary>
        bool ShouldReloadCache();
        bool ShouldReloadCache(LastChangeOnInDB lastChangeOnInDB);
        bool ShouldReloadCacheWithValueCount(ValueCountInDB valueCountInDB);
        bool ShouldReloadCache(LastChangeOnInDB lastChangeOnInDB, ValueCountInDB valueCountInDB);
        bool ShouldReloadCache(IShouldReloadCacheAdapter adapter);
        void Clear();

        /// <summary>
        /// BeginUpdate and EndUpdate are declared as a pair around a batch of changes.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();

        bool DisableCacheReloading { get; set; }
        // NOTE:
        // ATTENTION!!!
        // for fields or other tables you might want to disable once they are filled
        // but be relaxed in the beginning
        // the cache container can init it to false, but when the cache is filled afterwards
        // you might want to set disable cache reloading to true
        // otherwise you'll have to set it to false from time to time again to re-enable the reloading
        // NOTE: this property can't be overwritten in setter, cause of generic Dictionary Container Classes
        bool DisableCacheReloadingIfNotEmpty { get; set; }

    }

    /// <summary>
    /// Reads the database state for one table. Initialize takes the table name and whether the
    /// table has change-time and deleted columns, and it returns an IShouldReloadCacheAdapter, so a
    /// configured adapter can go straight into ShouldReloadCache.
    /// </summary>
    public interface IShouldReloadCacheAdapter
    {
        System.DateTime GetMaxLastChangeOnInDB();
        int GetValueCountInDB();
        IShouldReloadCacheAdapter Initialize(string tableName, bool hasLastChangeOnColumn = false, bool hasDeletedColumn = false);
        
    }




    /// <summary>
    /// Keyed container: it offers plain and WithLock variants of Values and Keys side by side, and
    /// two TryGetValue forms, so callers choose the access style per call.
    /// </summary>
    public interface ICacheContainer<TKey, TValue> : 
    IEnumerable<KeyValuePair<TKey, TValue>>, ICacheContainer
    {
        void AddOrReplace(TKey key, TValue value);
        void AddOrReplace(TKey key, TValue value, DateTime dateOfData);

        bool ContainsKey(TKey key);

        bool Remove(TKey key);
        void Remove(IEnumerable<TKey> keys);
        bool TryGetValue(TKey key, out TValue value);

        TValue this[TKey key] { get; }

        System.Collections.Generic.ICollection<TValue> Values { get; }
        System.Collections.Generic.ICollection<TValue> ValuesWithLock { get; }
        System.Collections.Generic.IEnumerable<TKey> Keys { get; }
        System.Collections.Generic.IEnumerable<TKey> KeysWithLock { get; }

        /// <summary>
        /// This TryGetValue overload returns the value instead of a bool, so a miss can only show
        /// through the returned value itself.
        /// </summary>
        TValue TryGetValue(TKey key);

        void Fill(IDictionary<TKey, TValue> dictionary, DateTime dateOfData);
        /// <summary>
        /// dateOfDataIsLastFill defaults to false, so a caller passing only the dictionary and date
        /// gets false and must opt in explicitly.
        /// </summary>
        void InsertOrUpdate(IDictionary<TKey, TValue> dictionary, DateTime dateOfData, bool dateOfDataIsLastFill = false);
        /// <summary>
        /// Reverse lookup from a value to its key, the opposite direction to the indexer and
        /// TryGetValue.
        /// </summary>
        TKey GetKeyForValue(TValue value);
    }

    /// <summary>
    /// Int-keyed container over IEntityBase values, adding Fill and AddOrReplace overloads that
    /// take the entities alone, without separate keys.
    /// </summary>
    public interface IEntityCacheContainer<TValue> : 
    ICacheContainer<int, TValue>
    where TValue : IEntityBase
    {
        /// <summary>
        /// Obsolete with error set to true, so any call to this date-less Fill fails to compile and
        /// callers must pass dateOfData.
        /// </summary>
        [Obsolete("use: Fill(IEnumerable<TValue> entities, DateTime dateOfData)", true)]
        void Fill(IEnumerable<TValue> entities);
        void Fill(IEnumerable<TValue> entities, DateTime dateOfData);
        /// <summary>
        /// Obsolete with error set to false, so calls still compile but raise a warning pointing to
        /// the dated overload.
        /// </summary>
        [Obsolete("use: AddOrReplace(TValue value, DateTime dateOfData)", false)]
        void AddOrReplace(TValue value);
        void AddOrReplace(TValue value, DateTime dateOfData);
        void AddOrReplace(IEnumerable<TValue> entities, DateTime dateOfData);
        /// <summary>
        /// Takes the set of ids currently present in the database next to the entities to store; it
        /// is an int set, matching the container's int keys.
        /// </summary>
        void AddOrReplaceAndRemoveOldEntries(IEnumerable<TValue> entities, System.Collections.Generic.ISet<int> existingIdsInDatabase, DateTime dateOfData);
    }

    /// <summary>
    /// Aggregate of the learning layer's caches. Most members are typed containers, some are plain
    /// Dictionary or List instances, and a few, such as AddressMapping, LookupRules and
    /// SpellCheckDictionaryProvider, are dedicated cache types. Members with setters let a whole
    /// container be swapped; the others are get-only.
    /// </summary>
    public interface IEntityCache
    {
        ICacheContainer<int, Permissions> Permissions { get; }
        ICacheContainer<int, Permission> PermissionEntries { get; }
        IEntityCacheContainer<File> Files { get; }
        IEntityCacheContainer<Profile> Profiles { get; }
        ICacheContainer<string, string> StoragePath { get; }

        IEntityCacheContainer<MaintenanceEntry> MaintenanceEntries { get; }

        ICacheContainer<int, IFingerprint> Fingerprints { get; }

        IEntityCacheContainer<VariantFingerprint> VariantFingerprints { get; }

        IEntityCacheContainer<Field> Fields { get; }

        IEntityCacheContainer<TablesStatisticConfiguration> TablesStatisticConfigurations { get; }

        ICacheContainer<int, Culture> Cultures { get; }

        IEntityCacheContainer<FieldType> FieldTypes { get; }

        IEntityCacheContainer<IValueList> ValueLists { get; }

        IEntityCacheContainer<Doctype> Doctypes { get; }
        IEntityCacheContainer<DoctypeField> DoctypeFields { get; }
        IEntityCacheContainer<DoctypeTable> DoctypeTables { get; }

        IEntityCacheContainer<DoctypeOnProfile> DoctypesOnProfile { get; }

        ICacheContainer<int, List<Field>> RelevantFieldsForProfile { get; }

        ICacheContainer<int, FieldGroup> FieldGroups { get; set; }
        ICacheContainer<int, RegexList> RegexLists { get; set; }
        ICacheContainer<int, AllowedValuesList> AllowedValueList { get; set; }
        ICacheContainer<string, MultiPageResultReader> OcrResults { get; set; }
        IEntityCacheContainer<User> Users { get; }
        IEntityCacheContainer<Client> Clients { get; }
        IEntityCacheContainer<UserGroup> Groups { get; }

        IEntityCacheContainer<LineItemTable> LineItemTables { get; }
        IEntityCacheContainer<LineItemType> LineItemTypes { get; }

        ICacheContainer<int, List<LineItemType>> LineItemTypesByTableId { get; }

        IEntityCacheContainer<NormalizationContainer> Normalizations { get; }

        ICacheContainer<int, DateTime> RegexListsDates { get; set; }

        ICacheContainer<int, System.Text.RegularExpressions.Regex> RegexListsRegexes { get; set; }
        ICacheContainer<int, System.Text.RegularExpressions.Regex> RegexListsRegexesForIndexOf { get; set; }

        ICacheContainer<LookupRule, List<LookupRuleConflict>> LookupRuleConflictsForRules { get; set; }

        ICacheContainer<ProfileClientKeyPair, object> SupplierFingerprintAnalyzer { get; set; }
        ICacheContainer<int, IDatabaseSearchCache> AddressSearchCache { get; set; }

        IEntityCacheContainer<AddressConfig> AddressConfigCache { get; }
        AddressMappingCache AddressMapping { get; }
        IEntityCacheContainer<AddressConfigMapping> AddressConfigMapping { get; }
        IEntityCacheContainer<Address> Address { get; }
        ICacheContainer<int, List<ClientAddress>> ClientAddresses { get; }

        ICacheContainer<int, LinkedFieldsContainer> LinkedFieldsContainers { get; set; }
        ICacheContainer<int, IDatabaseSearchCache> ValueListSearchCache { get; set; }

        ICacheContainer<string, object> DocumentClassifiers { get; set; }

        IEntityCacheContainer<Format> BaseFormats { get; }

        IEntityCacheContainer<FormatAttached> AttachtedFormats { get; }
        IEntityCacheContainer<SpecialFormat> SpecialFormats { get; }
        ICacheContainer<FieldTableKeyPair, DoctypeDisplaySettingContainer> FieldBehaviourSettingsByFieldId { get; }

        IEntityCacheContainer<CustomSetting> CustomSettings { get; }
        DateTime LastCustomSettingDate { get; set; }
        valreza.Learning.Data.Cache.Cache.LearningFieldCache.ILearningFieldCacheManager LearningFieldCacheManager { get; }
        SpellCheckDictionaryProvider SpellCheckDictionaryProvider { get; }
       
        

        /// <summary>
        /// Two nested dictionaries, first by a string key and then by RecognitionSource, giving one
        /// LineItemDataTable per pair.
        /// </summary>
        Dictionary<string, Dictionary<valreza.CaptureThis.Common.Recognition.RecognitionSource, LineItemDataTable>> RecognizedDataTables { get; }

        Dictionary<string, string> BarcodeByArchiveId { get; }
        List<AutoCorrectionEntry> AutoCorrectionEntries { get; set; }
        List<AutoCorrectionEntry> ReplacementEntries { get; set; }
        void Clear();
        void ClearFromRecognition();

        LookupRuleCache LookupRules { get; }
        IEntityCacheContainer<LookupTable> LookupTables { get; }

        ICacheContainer<int, LookupRuleDummyForAdmin> AdminLookupRules { get; }
        ICacheContainer<int, DmsFingerprint> DmsFingerprints { get; }
        ICacheContainer<IgnoredFieldsForStatistic> IgnoredFieldsForStatistic { get; }

        void EndAllUpdates();

        /// <summary>
        /// BusinessDays and BankHolidays are plain dictionaries keyed by weekday and by date, so
        /// they have none of the container members such as ShouldReloadCache or Clear of their own.
        /// </summary>
        Dictionary<DayOfWeek, BusinessDay> BusinessDays { get; }
        Dictionary<DateTime, BankHoliday> BankHolidays { get; }

        /// <summary>
        /// LogEntries uses the unkeyed container form, so entries are added and removed by value.
        /// </summary>
        ICacheContainer<LogEntry> LogEntries { get; }

    }
}
