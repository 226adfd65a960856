/*
 * Keeps one in-memory cache container for each kind of learning-domain entity, lookup data, search
 * helper and recognition result, and exposes each through a property so callers load, read and
 * remove entries themselves. Field initializers build every container first, then the constructor
 * overrides the cool-down interval of selected containers according to which application
 * executable is running. EndAllUpdates calls EndUpdate on a long list of containers, and
 * Clear(bool) empties most of them, keeping a few filled when it is called from a recognition run.
 * The class loads no data itself; its creation time and random id serve only ToString, to tell
 * instances apart.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Data.Cache.Cache.LearningFieldCache;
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
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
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
using Regex = System.Text.RegularExpressions.Regex;

namespace valreza.Learning.Data.Cache.Cache
{
    /// <summary>
    /// Most containers sit in readonly fields fixed for the instance's life, while those exposed
    /// with setters can be swapped by callers, and Clear and EndAllUpdates then act on whatever
    /// object the field holds at that moment.
    /// </summary>
    public class EntityCache : IEntityCache
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor from local time, together with _id, and read only by
        /// ToString to tell instances apart in output.
        /// </summary>
        private readonly DateTime _createdOn;
        private readonly Guid _id;

        /// <summary>
        /// Stays null until it is assigned through AutoCorrectionEntries or until Clear replaces it
        /// with a new empty list, so before either happens the property returns null.
        /// </summary>
        private List<AutoCorrectionEntry> _autoCorrectionEntries;

        /// <summary>
        /// Each container's settings come from CacheConfigFactory.Create; the static property
        /// builds a fresh factory for every initializer, so no factory state is shared between
        /// containers.
        /// </summary>
        private readonly IEntityCacheContainer<Format> _baseFormats = new EntityCacheContainer<Format>(CacheConfigFactory.Create(10000, 1));
        /// <summary>
        /// Not readonly because Clear swaps in a new provider instead of emptying this one; a
        /// reference obtained earlier through SpellCheckDictionaryProvider keeps pointing at the
        /// old provider.
        /// </summary>
        private SpellCheckDictionaryProvider _spellCheckDictionaryProvider = new SpellCheckDictionaryProvider();
        private readonly IEntityCacheContainer<FormatAttached> _attachedFormats = new EntityCacheContainer<FormatAttached>(CacheConfigFactory.Create(10000, 0));

        private readonly ILearningFieldCacheManager _learningFieldCacheManager = new LearningFieldCacheManager();

        /// <summary>
        /// Starts as an empty list, and Clear empties it in place, so every holder of this list
        /// reference sees it emptied; assigning null through ReplacementEntries would make the next
        /// Clear throw.
        /// </summary>
        private List<AutoCorrectionEntry> _replacementEntries = new List<AutoCorrectionEntry>();

        private readonly SimpleCacheContainer<IgnoredFieldsForStatistic> _ignoredFieldsForStatistic = new SimpleCacheContainer<IgnoredFieldsForStatistic>(CacheConfigFactory.Create(10000, 0));
        private readonly ICacheContainer<int, LookupRuleDummyForAdmin> _adminlookupRules = new CacheContainer<int, LookupRuleDummyForAdmin>(CacheConfigFactory.Create(10000, 0));
        /// <summary>
        /// A dedicated LookupRuleCache rather than a generic container, yet it takes the same
        /// factory configuration and is cleared and ended together with the containers.
        /// </summary>
        private readonly LookupRuleCache _lookupRules = new LookupRuleCache(CacheConfigFactory.Create(10000, 5));
        private readonly IEntityCacheContainer<LookupTable> _lookupTables = new EntityCacheContainer<LookupTable>(CacheConfigFactory.Create(10, 60));
        private readonly IEntityCacheContainer<SpecialFormat> _specialFormats = new EntityCacheContainer<SpecialFormat>(CacheConfigFactory.Create(10000, 1));
        /// <summary>
        /// Keyed by a field and table pair; it is built with the parameterless constructor, so it
        /// keeps that constructor's defaults, and InitCoolDownInterval never changes it.
        /// </summary>
        private readonly ICacheContainer<FieldTableKeyPair, DoctypeDisplaySettingContainer> _fieldBehaviourSettingsByFieldId = new CacheContainer<FieldTableKeyPair, DoctypeDisplaySettingContainer>();

        /// <summary>
        /// Two-level lookup: the outer string key selects a set of tables and the inner key picks
        /// the recognition source; the initial capacity is one outer entry, and the dictionary
        /// grows as keys are added.
        /// </summary>
        private readonly Dictionary<string, Dictionary<RecognitionSource, LineItemDataTable>> _recognizedDataTables = new Dictionary<string, Dictionary<RecognitionSource, LineItemDataTable>>(1);

        /// <summary>
        /// Plain dictionary with no expiry; entries stay until Clear runs. Calling Add with an
        /// archive id that is already present throws, while the indexer overwrites it.
        /// </summary>
        private readonly Dictionary<string, string> _barcodeByArchiveId = new Dictionary<string, string>();

        private readonly IEntityCacheContainer<TablesStatisticConfiguration> _tablesStatisticConfigurations = new EntityCacheContainer<TablesStatisticConfiguration>(2);
        private readonly ICacheContainer<int, DmsFingerprint> _dmsFingerprints = new CacheContainer<int, DmsFingerprint>();
        
        /// <summary>
        /// Keyed by DayOfWeek, so it holds at most seven entries, one per weekday.
        /// </summary>
        private readonly Dictionary<DayOfWeek, BusinessDay> _businessDays = new Dictionary<DayOfWeek, BusinessDay>();
        /// <summary>
        /// Lookups must use the exact DateTime stored as the key, time part included: a key at
        /// midnight does not match the same day at noon. DateTime equality compares ticks only, so
        /// Kind is ignored.
        /// </summary>
        private readonly Dictionary<DateTime, BankHoliday> _bankHolidays = new Dictionary<DateTime, BankHoliday>();

        /// <summary>
        /// These are int-keyed like _regexLists and the two regex containers below; this class
        /// never relates their entries, it only clears all four and ends their updates together.
        /// </summary>
        private ICacheContainer<int, DateTime> _regexListsDates = new CacheContainer<int, DateTime>();

        private ICacheContainer<int, Regex> _regexListsRegexes = new CacheContainer<int, Regex>();
        private ICacheContainer<int, Regex> _regexListsRegexesForIndexOf = new CacheContainer<int, Regex>();
        
        private readonly ICacheContainer<int, Culture> _cultures = new CacheContainer<int, Culture>(60);

        private readonly IEntityCacheContainer<DoctypeField> _doctypeFields = new EntityCacheContainer<DoctypeField>(CacheConfigFactory.Create(1000, 0));

        private readonly IEntityCacheContainer<DoctypeTable> _doctypeTables = new EntityCacheContainer<DoctypeTable>(CacheConfigFactory.Create(50, 0));

        private readonly IEntityCacheContainer<DoctypeOnProfile> _doctypesOnProfile = new EntityCacheContainer<DoctypeOnProfile>(CacheConfigFactory.Create(25, 0));

        /// <summary>
        /// Every application branch of InitCoolDownInterval overrides its cool-down, from one
        /// minute down to five milliseconds for the updater, yet neither Clear nor EndAllUpdates
        /// touches it.
        /// </summary>
        private readonly ICacheContainer<int, List<Field>> _relevantFieldsForProfile = new CacheContainer<int, List<Field>>(CacheConfigFactory.Create(5, 5));
        private readonly IEntityCacheContainer<Doctype> _doctypes = new EntityCacheContainer<Doctype>(CacheConfigFactory.Create(25, 0));

        /// <remarks>This dictionary cannot be cached by using IEntityCacheContainer because the values from the database server and
        /// the performance server are different.
        /// </remarks>
        private ICacheContainer<int, FieldGroup> _fieldGroups = new CacheContainer<int, FieldGroup>();

        private readonly IEntityCacheContainer<FieldType> _fieldTypes = new EntityCacheContainer<FieldType>(CacheConfigFactory.Create(50, 60));

        private readonly IEntityCacheContainer<Field> _fields = new EntityCacheContainer<Field>(CacheConfigFactory.Create(500, 60));

        /// <summary>
        /// On completion or training it gets a sixty-minute cool-down and on a station one minute;
        /// both Clear and EndAllUpdates handle it together with _addressMapping and _address.
        /// </summary>
        private readonly IEntityCacheContainer<Domain.Entities.Addresses.AddressConnections.AddressConfigMapping> _addressConfigMapping = new EntityCacheContainer<AddressConfigMapping>(CacheConfigFactory.Create(250, 0));
        /// <summary>
        /// Built with no configuration, unlike the containers around it, but it offers the same
        /// Clear and EndUpdate calls.
        /// </summary>
        private readonly AddressMappingCache _addressMapping = new AddressMappingCache();

        /// <summary>
        /// Its cool-down drops from sixty minutes in completion or training to one minute on a
        /// station, and Clear empties it in both Clear modes.
        /// </summary>
        private readonly IEntityCacheContainer<Address> _address = new EntityCacheContainer<Address>(CacheConfigFactory.Create(250 * 1000, 1));

        /// <summary>
        /// Unlike _address, it is cleared only when Clear is not called from recognition.
        /// </summary>
        private readonly IEntityCacheContainer<AddressConfig> _addressConfigs = new EntityCacheContainer<AddressConfig>(CacheConfigFactory.Create(100, 60 * 5));

        /// <summary>
        /// Each entry caches a whole list of client addresses under one int key.
        /// </summary>
        private readonly ICacheContainer<int, List<Domain.Entities.Addresses.Clients.ClientAddress>> _clientAddresses = new CacheContainer<int, List<ClientAddress>>(CacheConfigFactory.Create(100, 60));

        private readonly IEntityCacheContainer<File> _files = new EntityCacheContainer<File>(CacheConfigFactory.Create(10000, 1));
        private readonly ICacheContainer<int, IFingerprint> _fingerprints = new CacheContainer<int, IFingerprint>(CacheConfigFactory.Create(10000, 1));
        private readonly IEntityCacheContainer<VariantFingerprint> _variantFingerprints = new EntityCacheContainer<VariantFingerprint>(CacheConfigFactory.Create(10000, 1));
        private readonly IEntityCacheContainer<UserGroup> _groups = new EntityCacheContainer<UserGroup>(5);
        private readonly IEntityCacheContainer<User> _users = new EntityCacheContainer<User>(CacheConfigFactory.Create(25, 5));
        private readonly IEntityCacheContainer<Client> _clients = new EntityCacheContainer<Client>(CacheConfigFactory.Create(250, 60));

        private readonly IEntityCacheContainer<LineItemTable> _lineItemTables = new EntityCacheContainer<LineItemTable>(CacheConfigFactory.Create(10, 5));
        private readonly IEntityCacheContainer<LineItemType> _lineItemTypes = new EntityCacheContainer<LineItemType>(CacheConfigFactory.Create(25, 5));
        
        /// <summary>
        /// Holds line item types grouped by table id, beside _lineItemTypes, which holds them
        /// singly; Clear and EndAllUpdates handle both, and a station gives both a one-minute
        /// cool-down.
        /// </summary>
        private readonly ICacheContainer<int, List<LineItemType>> _lineItemTypesByTableId = new CacheContainer<int, List<LineItemType>>(5);

        /// <summary>
        /// Cleared only outside recognition; see the guarded block at the end of Clear.
        /// </summary>
        private readonly IEntityCacheContainer<NormalizationContainer> _normalizations = new EntityCacheContainer<NormalizationContainer>(CacheConfigFactory.Create(50, 60));

        /// <summary>
        /// Keyed by a string; the setter can replace the container, and Clear and EndAllUpdates act
        /// on whichever container is current.
        /// </summary>
        private ICacheContainer<string, MultiPageResultReader> _ocrResults = new CacheContainer<string, MultiPageResultReader>(CacheConfigFactory.Create(100, 1));

        /// <summary>
        /// Permissions and PermissionEntries run in parallel, but only _permissions is cleared and
        /// ended; _permissionEntries keeps its entries through Clear and gets a sixty-minute
        /// cool-down on a station.
        /// </summary>
        private readonly ICacheContainer<int, Permissions> _permissions = new CacheContainer<int, Permissions>(CacheConfigFactory.Create(50, 300));
        private readonly ICacheContainer<int, Permission> _permissionEntries = new CacheContainer<int, Permission>(CacheConfigFactory.Create(50, 300));

        /// <summary>
        /// Profiles survive ClearFromRecognition and are emptied only by the public Clear.
        /// </summary>
        private readonly IEntityCacheContainer<Profile> _profiles = new EntityCacheContainer<Profile>(CacheConfigFactory.Create(5, 60));

        /// <summary>
        /// Neither Clear nor EndAllUpdates touches this container, so this class never removes its
        /// entries.
        /// </summary>
        private readonly ICacheContainer<string, string> _storagePaths = new CacheContainer<string, string>(CacheConfigFactory.Create(10, 5 * 60));

        private ICacheContainer<int, RegexList> _regexLists = new CacheContainer<int, RegexList>(CacheConfigFactory.Create(100, 1));
        /// <summary>
        /// Like _storagePaths, it is left alone by both Clear and EndAllUpdates, although the
        /// setter lets callers replace it.
        /// </summary>
        private ICacheContainer<int, AllowedValuesList> _allowedValueList = new CacheContainer<int, AllowedValuesList>(1);

        /// <summary>
        /// On a station it gets a one-minute cool-down; Clear empties it only when not called from
        /// recognition.
        /// </summary>
        private readonly IEntityCacheContainer<IValueList> _valueLists = new EntityCacheContainer<IValueList>(CacheConfigFactory.Create(150, 1));
        /// <summary>
        /// Keyed by LookupRule instances, so hits depend on how LookupRule defines equality and
        /// hashing.
        /// </summary>
        private ICacheContainer<LookupRule, List<LookupRuleConflict>> _lookupRuleConflictsForRules = new CacheContainer<LookupRule, List<LookupRuleConflict>>();

        /// <summary>
        /// Values are typed as object, so readers must cast them back to the type they stored.
        /// </summary>
        private ICacheContainer<ProfileClientKeyPair, object> _supplierFingerprintAnalyzer = new CacheContainer<ProfileClientKeyPair, object>();

        /// <summary>
        /// Both search caches get sixty minutes in completion or training and one minute on a
        /// station; the value-list cache is also forced to TimeSpan.MaxValue whenever it is read
        /// through ValueListSearchCache.
        /// </summary>
        private ICacheContainer<int, IDatabaseSearchCache> _addressSearchCache = new CacheContainer<int, IDatabaseSearchCache>(1);
        private ICacheContainer<int, IDatabaseSearchCache> _valueListSearchCache = new CacheContainer<int, IDatabaseSearchCache>(1);
        /// <summary>
        /// Cache Container for linked fields for a client
        /// </summary>
        private ICacheContainer<int, LinkedFieldsContainer> _linkedFieldsContainers = new CacheContainer<int, LinkedFieldsContainer>(1);

        /// <summary>
        /// Values are typed as object and keyed by string; callers cast entries back to the
        /// classifier type they stored.
        /// </summary>
        private ICacheContainer<string, object> _documentClassifiers = new CacheContainer<string, object>();

        private readonly IEntityCacheContainer<CustomSetting> _customSettings = new EntityCacheContainer<CustomSetting>(CacheConfigFactory.Create(100, 60));
        
        private readonly IEntityCacheContainer<MaintenanceEntry> _maintenanceEntries = new EntityCacheContainer<MaintenanceEntry>(CacheConfigFactory.Create(250, 60));

        /// <summary>
        /// A SimpleCacheContainer exposed through the single-type-parameter ICacheContainer
        /// interface, like _ignoredFieldsForStatistic.
        /// </summary>
        private readonly SimpleCacheContainer<LogEntry> _logEntries = new SimpleCacheContainer<LogEntry>(CacheConfigFactory.Create(1000, 0));
        /// <summary>
        /// Starts at DateTime.MinValue, so any real date compares later; this class only stores it,
        /// and Clear does not reset it.
        /// </summary>
        private DateTime _lastCustomSettingDate = DateTime.MinValue;

        /// <summary>
        /// Returns a new factory on every read, which lets each field initializer call Create
        /// without any shared factory instance.
        /// </summary>
        private static CacheConfigFactory CacheConfigFactory
        {
            get { return new CacheConfigFactory(); }
        }

        public SpellCheckDictionaryProvider SpellCheckDictionaryProvider
        {
            get
            {
                // Returns the current provider; after Clear this is a new instance, so a reference
                // kept from before Clear no longer matches what this property returns.
                return _spellCheckDictionaryProvider;
            }
        }

        public ICacheContainer<int, Permissions> Permissions
        {
            get { return _permissions; }
        }

        public ICacheContainer<int, Permission> PermissionEntries
        {
            get { return _permissionEntries; }
        }

        public IEntityCacheContainer<File> Files
        {
            get { return _files; }
        }

        public IEntityCacheContainer<Profile> Profiles
        {
            get { return _profiles; }
        }

        public ICacheContainer<string, string> StoragePath
        {
            get { return _storagePaths; }
        }
        
        public IEntityCacheContainer<MaintenanceEntry> MaintenanceEntries
        {
            get { return _maintenanceEntries; }
        }

        public ICacheContainer<int, IFingerprint> Fingerprints
        {
            get { return _fingerprints; }
        }

        public IEntityCacheContainer<VariantFingerprint> VariantFingerprints
        {
            get { return _variantFingerprints; }
        }

        public IEntityCacheContainer<Field> Fields
        {
            get { return _fields; }
        }
        
        public IEntityCacheContainer<TablesStatisticConfiguration> TablesStatisticConfigurations
        {
            get { return _tablesStatisticConfigurations; }
        }

        public ICacheContainer<int, Culture> Cultures
        {
            get { return _cultures; }
        }

        public IEntityCacheContainer<FieldType> FieldTypes
        {
            get { return _fieldTypes; }
        }

        public IEntityCacheContainer<IValueList> ValueLists
        {
            get { return _valueLists; }
        }
        #endregion

        public IEntityCacheContainer<Doctype> Doctypes
        {
            get { return _doctypes; }
        }

        public IEntityCacheContainer<DoctypeField> DoctypeFields
        {
            get { return _doctypeFields; }
        }

        public IEntityCacheContainer<DoctypeTable> DoctypeTables
        {
            get { return _doctypeTables; }
        }

        public IEntityCacheContainer<DoctypeOnProfile> DoctypesOnProfile
        {
            get { return _doctypesOnProfile; }
        }

        public ICacheContainer<int, List<Field>> RelevantFieldsForProfile
        {
            get { return _relevantFieldsForProfile; }
        }

        /// <summary>
        /// The setter replaces the container outright; Clear null-checks this field, so a null here
        /// is tolerated there, and EndAllUpdates never touches it.
        /// </summary>
        public ICacheContainer<int, FieldGroup> FieldGroups
        {
            get { return _fieldGroups; }
            set { _fieldGroups = value; }
        }

        /// <summary>
        /// Replacing RegexLists swaps the container that Clear and EndAllUpdates use; neither
        /// checks it for null.
        /// </summary>
        public ICacheContainer<int, RegexList> RegexLists
        {
            get { return _regexLists; }
            set { _regexLists = value; }
        }

        public ICacheContainer<int, AllowedValuesList> AllowedValueList
        {
            get { return _allowedValueList; }
            set { _allowedValueList = value; }
        }

        public ICacheContainer<string, MultiPageResultReader> OcrResults
        {
            get { return _ocrResults; }
            set { _ocrResults = value; }
        }

        public IEntityCacheContainer<User> Users
        {
            get { return _users; }
        }

        public IEntityCacheContainer<Client> Clients
        {
            get { return _clients; }
        }

        public IEntityCacheContainer<UserGroup> Groups
        {
            get { return _groups; }
        }

        public ILearningFieldCacheManager LearningFieldCacheManager
        {
            get { return _learningFieldCacheManager; }
        }

        public IEntityCacheContainer<LineItemType> LineItemTypes
        {
            get { return _lineItemTypes; }
        }

        public ICacheContainer<int, List<LineItemType>> LineItemTypesByTableId
        {
            get { return _lineItemTypesByTableId; }
        }

        public IEntityCacheContainer<NormalizationContainer> Normalizations
        {
            get { return _normalizations; }
        }

        public IEntityCacheContainer<LineItemTable> LineItemTables
        {
            get { return _lineItemTables; }
        }

        public ICacheContainer<int, DateTime> RegexListsDates
        {
            get { return _regexListsDates; }
            set { _regexListsDates = value; }
        }

        public ICacheContainer<int, Regex> RegexListsRegexes
        {
            get { return _regexListsRegexes; }
            set { _regexListsRegexes = value; }
        }

        public ICacheContainer<int, Regex> RegexListsRegexesForIndexOf
        {
            get { return _regexListsRegexesForIndexOf; }
            set { _regexListsRegexesForIndexOf = value; }
        }

        public ICacheContainer<LookupRule, List<LookupRuleConflict>> LookupRuleConflictsForRules
        {
            get { return _lookupRuleConflictsForRules; }
            set { _lookupRuleConflictsForRules = value; }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers add and remove tables directly and
        /// see the effect of Clear at once.
        /// </summary>
        public Dictionary<string, Dictionary<RecognitionSource, LineItemDataTable>> RecognizedDataTables
        {
            get { return _recognizedDataTables; }
        }

        public Dictionary<string, string> BarcodeByArchiveId
        {
            get { return _barcodeByArchiveId; }
        }

        public ICacheContainer<ProfileClientKeyPair, object> SupplierFingerprintAnalyzer
        {
            get { return _supplierFingerprintAnalyzer; }
            set { _supplierFingerprintAnalyzer = value; }
        }

        public IEntityCacheContainer<AddressConfig> AddressConfigCache
        {
            get { return _addressConfigs; }
        }

        public IEntityCacheContainer<AddressConfigMapping> AddressConfigMapping
        {
            get { return _addressConfigMapping; }
        }

        public AddressMappingCache AddressMapping
        {
            get { return _addressMapping; }
        }

        public IEntityCacheContainer<Address> Address
        {
            get { return _address; }
        }

        public ICacheContainer<int, IDatabaseSearchCache> AddressSearchCache
        {
            get { return _addressSearchCache; }
            set { _addressSearchCache = value; }
        }

        public ICacheContainer<int, IDatabaseSearchCache> ValueListSearchCache
        {
            get
            {
                // Every read resets the cool-down to TimeSpan.MaxValue, overriding the interval
                // InitCoolDownInterval set, and this also applies to any container assigned
                // through the setter; EndAllUpdates and Clear use the field directly and do not
                // trigger it.
                _valueListSearchCache.CoolDownInterval = TimeSpan.MaxValue;
                return _valueListSearchCache;
            }
            set { _valueListSearchCache = value; }
        }

        public ICacheContainer<int, LinkedFieldsContainer> LinkedFieldsContainers
        {
            get { return _linkedFieldsContainers; }
            set { _linkedFieldsContainers = value; }
        }

        public IEntityCacheContainer<CustomSetting> CustomSettings
        {
            get { return _customSettings; }
        }

        public DateTime LastCustomSettingDate
        {
            get { return _lastCustomSettingDate; }
            set { _lastCustomSettingDate = value; }
        }

        public ICacheContainer<string, object> DocumentClassifiers
        {
            get { return _documentClassifiers; }
            set { _documentClassifiers = value; }
        }

        public List<AutoCorrectionEntry> ReplacementEntries
        {
            get { return _replacementEntries; }
            set { _replacementEntries = value; }
        }

        public List<AutoCorrectionEntry> AutoCorrectionEntries
        {
            get { return _autoCorrectionEntries; }
            set { _autoCorrectionEntries = value; }
        }

        public IEntityCacheContainer<Format> BaseFormats
        {
            get { return _baseFormats; }
        }

        public IEntityCacheContainer<FormatAttached> AttachtedFormats
        {
            get { return _attachedFormats; }
        }

        public IEntityCacheContainer<SpecialFormat> SpecialFormats
        {
            get { return _specialFormats; }
        }

        public ICacheContainer<FieldTableKeyPair, DoctypeDisplaySettingContainer> FieldBehaviourSettingsByFieldId
        {
            get { return _fieldBehaviourSettingsByFieldId; }
        }

        public ICacheContainer<int, LookupRuleDummyForAdmin> AdminLookupRules
        {
            get { return _adminlookupRules; }
        }

        public LookupRuleCache LookupRules
        {
            get { return _lookupRules; }
        }

        public IEntityCacheContainer<LookupTable> LookupTables
        {
            get { return _lookupTables; }
        }

        public ICacheContainer<int, DmsFingerprint> DmsFingerprints
        {
            get { return _dmsFingerprints; }
        }

        public Dictionary<DayOfWeek, BusinessDay> BusinessDays
        {
            get { return _businessDays; }
        }

        public Dictionary<DateTime, BankHoliday> BankHolidays
        {
            get { return _bankHolidays; }
        }

        /// <summary>
        /// The concrete SimpleCacheContainer is exposed only through
        /// ICacheContainer&lt;IgnoredFieldsForStatistic&gt;; it is neither cleared nor ended by
        /// this class.
        /// </summary>
        public ICacheContainer<IgnoredFieldsForStatistic> IgnoredFieldsForStatistic
        {
            get { return _ignoredFieldsForStatistic; }
        }

        public ICacheContainer<int, List<ClientAddress>> ClientAddresses
        {
            get { return _clientAddresses; }
        }

        public ICacheContainer<LogEntry> LogEntries
        {
            get { return _logEntries; }
        }


        /// <summary>
        /// Field initializers have already built every container before this body runs, which is
        /// why InitCoolDownInterval can override their intervals here.
        /// </summary>
        public EntityCache()
        {
            _createdOn = DateTime.Now;
            _id = Guid.NewGuid();

            InitCoolDownInterval();
        }

        /// <summary>
        /// initializes the cool down interval of all containers depending on the type of application.
        /// </summary>
        private void InitCoolDownInterval()
        {
            // Shared interval values for the branches below; timeout is five milliseconds and is
            // used only in the updater branch.
            TimeSpan sixtyMinutes = TimeSpan.FromMinutes(60);
            TimeSpan oneMinute = TimeSpan.FromMinutes(1);
            TimeSpan fiveMinutes = TimeSpan.FromMinutes(5);
            TimeSpan oneSecond = TimeSpan.FromSeconds(1);
            TimeSpan timeout = TimeSpan.FromMilliseconds(5);

            // The branches are exclusive and checked in this order, so an executable that matches
            // several flags gets only the first matching set; if none match, every container keeps
            // the interval its constructor gave it.
            if (ApplicationExecutableHelper.IsCompletionOrTraining)
            {
                // Completion or training: search caches, addresses and address mappings get an
                // hour, relevant fields one minute and maintenance entries five minutes.
                TimeSpan interval = sixtyMinutes;
                _addressSearchCache.CoolDownInterval = interval;
                _valueListSearchCache.CoolDownInterval = interval;

                _address.CoolDownInterval = interval;
                _addressConfigMapping.CoolDownInterval = interval;

                _relevantFieldsForProfile.CoolDownInterval = oneMinute;

                _maintenanceEntries.CoolDownInterval = fiveMinutes;
            }
            else if (ApplicationExecutableHelper.IsStation)
            {
                // Station: most entity containers get one minute, users and permission entries
                // sixty minutes, and maintenance entries five minutes.
                TimeSpan aMinute = oneMinute;
                _clients.CoolDownInterval = aMinute;
                _doctypes.CoolDownInterval = aMinute;
                _doctypeTables.CoolDownInterval = aMinute;
                _fields.CoolDownInterval = aMinute;
                _doctypeFields.CoolDownInterval = aMinute;
                _relevantFieldsForProfile.CoolDownInterval = aMinute;
                _lineItemTables.CoolDownInterval = aMinute;
                _lineItemTypes.CoolDownInterval = aMinute;
                _lineItemTypesByTableId.CoolDownInterval = aMinute;
                _address.CoolDownInterval = aMinute;
                _addressConfigMapping.CoolDownInterval = aMinute;
                _addressSearchCache.CoolDownInterval = aMinute;
                _valueListSearchCache.CoolDownInterval = aMinute;
                _valueLists.CoolDownInterval = aMinute;
                _lookupTables.CoolDownInterval = aMinute;

                _users.CoolDownInterval = sixtyMinutes;
                _permissionEntries.CoolDownInterval = sixtyMinutes;

                _maintenanceEntries.CoolDownInterval = fiveMinutes;
            }
            else if (ApplicationExecutableHelper.IsUpdater)
            {
                // Updater: relevant fields get five milliseconds and maintenance entries one
                // second, the shortest intervals this method sets.
                _relevantFieldsForProfile.CoolDownInterval = timeout;
                _maintenanceEntries.CoolDownInterval = oneSecond;
            }
        }

        /// <summary>
        /// just like a call of IEntityCacheContainer.EndUpdate(bool cancelPostponedUpdate = false) for each EntityCacheContainer
        /// </summary>
        public void EndAllUpdates()
        {
            // Calls EndUpdate with no arguments on each listed container. Not every container is
            // listed; for example _fields, _doctypes, _cultures and _maintenanceEntries are left
            // as they are.
            _clients.EndUpdate();
            _lineItemTables.EndUpdate();
            _lineItemTypes.EndUpdate();
            _lineItemTypesByTableId.EndUpdate();
            _ocrResults.EndUpdate();
            _addressConfigMapping.EndUpdate();
            // _addressMapping is an AddressMappingCache rather than a container, but it takes the
            // same EndUpdate call.
            _addressMapping.EndUpdate();
            _address.EndUpdate();
            _permissions.EndUpdate();
            _profiles.EndUpdate();
            _regexLists.EndUpdate();
            _users.EndUpdate();
            _valueLists.EndUpdate();
            _lookupRuleConflictsForRules.EndUpdate();
            _doctypeTables.EndUpdate();
            _supplierFingerprintAnalyzer.EndUpdate();
            _addressSearchCache.EndUpdate();
            _linkedFieldsContainers.EndUpdate();
            _regexListsRegexesForIndexOf.EndUpdate();
            // Uses the field, so this call does not trigger the TimeSpan.MaxValue reset that the
            // ValueListSearchCache getter performs.
            _valueListSearchCache.EndUpdate();
            _documentClassifiers.EndUpdate();
            _regexListsDates.EndUpdate();
            _regexListsRegexes.EndUpdate();
            // These properties return the same fields, so mixing property and field access in this
            // list has the same effect.
            BaseFormats.EndUpdate();
            AttachtedFormats.EndUpdate();
            _lookupRules.EndUpdate();
            _lookupTables.EndUpdate();
            AdminLookupRules.EndUpdate();
            SpecialFormats.EndUpdate();
            TablesStatisticConfigurations.EndUpdate();
            FieldBehaviourSettingsByFieldId.EndUpdate();
            _normalizations.EndUpdate();
            _dmsFingerprints.EndUpdate();
            CustomSettings.EndUpdate();
            ClientAddresses.EndUpdate();
            AddressConfigCache.EndUpdate();
            LogEntries.EndUpdate();
        }

        /// <summary>
        /// Only delete Entities that can be modified in the CoI Servie or in other Adminapplications like the Layoutmanager f.e.
        /// This means in other words: do not clear Tables that can only be imported by the Tablemanager or have other constraints
        /// </summary>
        internal void Clear(bool fromRecognition)
        {
            // note: null checks added for safety, because these properties are sometimes permanently sets to null for testing purposes

            if (_cultures != null)
                _cultures.Clear();

            if (_doctypeFields != null)
                _doctypeFields.Clear();

            if (_doctypes != null)
                _doctypes.Clear();

            // _fieldGroups is the only container in this null-checked group that has a public
            // setter.
            if (_fieldGroups != null)
                _fieldGroups.Clear();

            if (_fieldTypes != null)
                _fieldTypes.Clear();

            if (_fields != null)
                _fields.Clear();

            if (_files != null)
                _files.Clear();

            if (_fingerprints != null)
                _fingerprints.Clear();

            if (_variantFingerprints != null)
                _variantFingerprints.Clear();

            if (_groups != null)
                _groups.Clear();

            if (_learningFieldCacheManager != null)
                _learningFieldCacheManager.Clear();

            #region cached containers that can always with no impact be cleared

            // From here on there are no null checks: containers with setters, such as _ocrResults,
            // _regexLists or _addressSearchCache, must hold an instance when Clear runs, or it
            // throws NullReferenceException.
            _clients.Clear();

            _lineItemTables.Clear();
            _lineItemTypes.Clear();
            _lineItemTypesByTableId.Clear();

            _ocrResults.Clear();

            _addressConfigMapping.Clear();
            _addressMapping.Clear();
            _address.Clear();

            _permissions.Clear();

            _regexLists.Clear();

            _users.Clear();

            _lookupRuleConflictsForRules.Clear();

            _doctypeTables.Clear();
            // Empties only the outer dictionary; the inner per-source dictionaries are dropped
            // with it, not cleared, so a caller still holding one keeps its tables.
            _recognizedDataTables.Clear();
            _supplierFingerprintAnalyzer.Clear();

            _addressSearchCache.Clear();
            _linkedFieldsContainers.Clear();
            _regexListsRegexesForIndexOf.Clear();
            _documentClassifiers.Clear();
            _regexListsDates.Clear();
            _regexListsRegexes.Clear();

            //note that the search is not part of these cached containers
            _spellCheckDictionaryProvider = new SpellCheckDictionaryProvider();
            // Replaced rather than cleared, so a list obtained earlier through
            // AutoCorrectionEntries stays intact, and the property is non-null from here on;
            // _replacementEntries is instead emptied in place.
            _autoCorrectionEntries = new List<AutoCorrectionEntry>();

            _replacementEntries.Clear();

            BaseFormats.Clear();
            AttachtedFormats.Clear();
            _lookupRules.Clear();
            _lookupTables.Clear();
            AdminLookupRules.Clear();
            SpecialFormats.Clear();
            TablesStatisticConfigurations.Clear();
            FieldBehaviourSettingsByFieldId.Clear();
            _dmsFingerprints.Clear();
            CustomSettings.Clear();
            // Business days and bank holidays are emptied here as well, so anything that reads
            // them must refill both after a Clear.
            _bankHolidays.Clear();
            _businessDays.Clear();
            ClientAddresses.Clear();
            LogEntries.Clear();
            _barcodeByArchiveId.Clear();

            #endregion

            // we are able to clear these caches when they are used from CoI Services BUT
            // NOT WHEN THEY ARE USED DEEP IN RECOGNITION JOB with running service engine
            // it will crash when accessed an none [existing] index
            // Error:Index was outside the bounds of the array. at Valreza.Learning.Recognition.Engine.ImageHelper.GetAreaByMask(Image image, MaskDescriptor mask)
            if (!fromRecognition)
            {
                // With fromRecognition true these five stay filled; ClearFromRecognition passes
                // true and the public Clear passes false.
                _normalizations.Clear();
                _addressConfigs.Clear();
                _profiles.Clear();
                _valueLists.Clear();
                _valueListSearchCache.Clear();
            }
        }

        /// <remarks> Only intended to be used from Run/Test </remarks>
        public void ClearFromRecognition()
        {
            Clear(true);
        }

        /// <remarks> Only intended to be used from CoIS </remarks>
        public void Clear()
        {
            Clear(false);
        }

        public override string ToString()
        {
            // string.Format renders _createdOn with the current culture's default DateTime format
            // and the Guid in its default hyphenated form, e.g. "CreatedOn: <local time>, Id: <32
            // hex digits in hyphenated groups>".
            return string.Format("CreatedOn: {0}, Id: {1}", _createdOn, _id);
        }
    }
}
