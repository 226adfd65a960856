/*
 * Forwards each IWebConnection call to a WCF client for the WebConnectionService. Both
 * constructors resolve the endpoint through ServicePortHelper and build the one client in _proxy
 * that every later call uses. Most methods pack complex arguments with
 * PayloadHelper.ObjectToCompressedBytes, call the service, then unpack the returned bytes with
 * PayloadHelper.CompressedBytesToObject and cast them. Each insert that gets an int back writes it
 * onto the object passed in. Only CheckConnection catches exceptions, and a static cache shared by
 * all instances keeps database search caches per client and value list.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Workflow.Stations.WebConnectionProxy;
using valreza.CompletionV2.Common;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Release;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;

namespace valreza.Workflow.Stations
{
    /// <summary>
    /// Implements WebConnectionProxy's methods.
    /// </summary>
    public class WebConnectionProxyImpl : IWebConnection
    {
        /// <summary>
        /// The single service client of this instance, assigned by CreateProxy from either
        /// constructor; the forwarding methods dereference it without a null check, while State and
        /// Open test it first.
        /// </summary>
        private WebConnectionProxy.WebConnectionServiceClient _proxy;
        /// <summary>
        /// Shared by all instances; CheckConnection is the only method that writes to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WebConnectionProxyImpl));
        /// <summary>
        /// Static, so every instance of this class reads and fills the same entries, keyed by
        /// client id and value list id; only CreateDatabaseSearchCacheForWeb uses it, and a later
        /// call with the same pair is answered from here until the entry expires.
        /// </summary>
        private static readonly SimpleCacheV2<ValueListClientKeyPair, IDatabaseSearchCache> _databaseSearchCacheForWebCacheContainer = new SimpleCacheV2<ValueListClientKeyPair, IDatabaseSearchCache>(15 * 60);//15 Minuten

        /// <summary>
        /// Resolves the service address from the station's parsed arguments and builds the client;
        /// the channel is not opened here, so Open or the first service call comes afterwards.
        /// </summary>
        public WebConnectionProxyImpl(LearningArgumentParser parser)
        {
            Uri url = ServicePortHelper.CreateUri("WebConnectionService", parser);
            CreateProxy(url);
        }

        /// <summary>
        /// Same as the parser overload but with host and port given as strings; both constructors
        /// end in CreateProxy, so instances differ only in the address they talk to.
        /// </summary>
        public WebConnectionProxyImpl(string workFlowHost, string workFlowPort)
        {
            Uri url = ServicePortHelper.CreateUri("WebConnectionService", workFlowHost, workFlowPort, false);
            CreateProxy(url);
        }

        /// <summary>
        /// Reports the WCF communication state of the client; with no client it answers Faulted, so
        /// a missing client reads as a broken channel and never as Created or Opened.
        /// </summary>
        public CommunicationState State
        {
            get
            {
                if (_proxy != null)
                {
                    return _proxy.State;
                }
                return CommunicationState.Faulted;
            }
        }

        /// <summary>
        /// Opens the channel explicitly; without a client it throws OperationCanceledException
        /// instead of letting a NullReferenceException escape.
        /// </summary>
        public void Open()
        {
            if (_proxy == null)
                throw new OperationCanceledException("Proxy not SET!");
            _proxy.Open();
        }

        /// <summary>
        /// Combines an EndpointAddress from the URI with the binding from
        /// ServicePortHelper.CreateDefaultBinding and stores the new client in _proxy; it is called
        /// only from the constructors.
        /// </summary>
        private void CreateProxy(Uri url)
        {
            EndpointAddress endpointAdress = new EndpointAddress(url);
            Binding binding = ServicePortHelper.CreateDefaultBinding();

            _proxy = new WebConnectionServiceClient(binding, endpointAdress);
        }

        /// <summary>
        /// Every payload this class packs or unpacks goes through this engine, which is simply
        /// PayloadHelper.GetDefault(); the later methods that call GetDefault directly therefore
        /// use the same engine as those calling this helper.
        /// </summary>
        private static CompressionEngine GetCompressionType()
        {
            return PayloadHelper.GetDefault();
        }

        /// <summary>
        /// The one method that turns failures into a result: any exception from the channel, the
        /// service or a missing client is logged and reported as false, so callers can poll it
        /// without a try block.
        /// </summary>
        public bool CheckConnection()
        {
            try
            {
                return _proxy.CheckConnection();
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Typical reader: the reply bytes are unpacked with the default engine and cast to the
        /// list type; a payload holding another type throws InvalidCastException, while a null
        /// object passes the cast and reaches the caller as null.
        /// </summary>
        public List<Doctype> GetAllDoctypes()
        {
            var container = _proxy.GetAllDoctypes();
            var compressionEngine = GetCompressionType();
            List<Doctype> items = (List<Doctype>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Same unpack-and-cast path as GetAllDoctypes; no empty-list substitution, so a null
        /// payload result is returned as null.
        /// </summary>
        public List<FieldType> GetAllFieldTypes()
        {
            var container = _proxy.GetAllFieldTypes();
            var compressionEngine = GetCompressionType();
            List<FieldType> items = (List<FieldType>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// User name, password and the silent flag travel as plain service parameters; only the
        /// reply is a compressed payload, unpacked and cast to User.
        /// </summary>
        public valreza.Learning.Domain.Entities.Login.User GetUser(string userName, string password, bool silent)
        {
            var container = _proxy.GetUser(userName, password, silent);
            var compressionEngine = GetCompressionType();
            User item = (User)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        /// <summary>
        /// The content container is packed before sending while searchExact goes plain; the engine
        /// is fetched twice, but both calls return PayloadHelper.GetDefault(), so packing and
        /// unpacking agree.
        /// </summary>
        public List<CiRule> GetCiRules(CiDbContentContainer container, bool searchExact)
        {
            var payload = PayloadHelper.ObjectToCompressedBytes(container, GetCompressionType());
            var repItems = _proxy.GetCiRules(payload, searchExact);
            var compressionEngine = GetCompressionType();
            List<CiRule> items = (List<CiRule>)PayloadHelper.CompressedBytesToObject(repItems, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Unlike the other list readers, a null unpack result is replaced by an empty list, so
        /// callers can enumerate the doctype fields without checking for null.
        /// </summary>
        public List<DoctypeField> GetAllDoctypeFields()
        {
            var result = _proxy.GetAllDoctypeFields();
            var compressionEngine = GetCompressionType();
            List<DoctypeField> recognitionDocuments = (List<DoctypeField>)PayloadHelper.CompressedBytesToObject(result, compressionEngine, false);

            if (recognitionDocuments == null)
                recognitionDocuments = new List<DoctypeField>();

            return recognitionDocuments;
        }

        /// <summary>
        /// The profile name is forwarded as is; whatever the service packs for it, including null,
        /// passes through the cast unchecked.
        /// </summary>
        public Profile GetProfile(string profileName)
        {
            var container = _proxy.GetProfile(profileName);
            var compressionEngine = GetCompressionType();
            Profile item = (Profile)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        /// <summary>
        /// Cast to IList rather than List, so the concrete type inside the payload only has to
        /// implement IList&lt;Profile&gt; for the cast to succeed.
        /// </summary>
        public IList<Profile> LoadActiveProfiles()
        {
            var container = _proxy.LoadActiveProfiles();
            var compressionEngine = GetCompressionType();
            IList<Profile> items = (IList<Profile>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// guidOfDatabase is forwarded as a string without checks; the reply is unpacked and cast
        /// with no empty-list substitution.
        /// </summary>
        public List<FeatureData> GetAllFeatureData(string guidOfDatabase)
        {
            var result = _proxy.GetAllFeatureData(guidOfDatabase);
            var compressionEngine = GetCompressionType();
            List<FeatureData> recognitionDocuments = (List<FeatureData>)PayloadHelper.CompressedBytesToObject(result, compressionEngine, false);
            return recognitionDocuments;
        }

        /// <summary>
        /// No payload in either direction: the Guid goes plain and nothing comes back, so only an
        /// exception signals failure.
        /// </summary>
        public void CreateInitialFeatureValidationEntry(Guid dbGuid)
        {
            _proxy.CreateInitialFeatureValidationEntry(dbGuid);
        }

        /// <summary>
        /// The Guid comes straight from the service contract without unpacking.
        /// </summary>
        public Guid GetOrCreateDataBaseID()
        {
            return _proxy.GetOrCreateDataBaseID();
        }

        /// <summary>
        /// The Field is packed and sent whole; the reply is a plain int array copied into a new
        /// List by ToList, so no unpacking or cast is involved on the way back, and a null reply
        /// makes ToList throw ArgumentNullException.
        /// </summary>
        public List<int> GetFieldValueListIds(Field field)
        {
            var recognitionDocuments = _proxy.GetFieldValueListIds(PayloadHelper.ObjectToCompressedBytes(field, GetCompressionType())).ToList();
            return recognitionDocuments;
        }

        /// <summary>
        /// Same shape as GetFieldValueListIds: packed Field out, plain int array back, copied into
        /// a List.
        /// </summary>
        public List<int> GetFieldTypeRelations(Field field)
        {
            var recognitionDocuments = _proxy.GetFieldTypeRelations(PayloadHelper.ObjectToCompressedBytes(field, GetCompressionType())).ToList();
            return recognitionDocuments;
        }

        /// <summary>
        /// The nested dictionary is part of the service contract itself and is returned without
        /// PayloadHelper unpacking, so its shape is fixed by the contract.
        /// </summary>
        public Dictionary<int, Dictionary<int, string>> GetFixedValuesForAllFields()
        {
            Dictionary<int, Dictionary<int, string>> fixedValues = _proxy.GetFixedValuesForAllFields();
            return fixedValues;
        }

        /// <summary>
        /// After unpacking, each non-null field lacking CompletionAndTrainingsSettings receives a
        /// fresh CompletionAndTrainingSettingContainer, so callers can read those settings without
        /// null checks; null entries stay in the list, and a null list throws
        /// NullReferenceException at the foreach.
        /// </summary>
        public List<Field> GetFields()
        {
            var container = _proxy.GetFields();
            var compressionEngine = GetCompressionType();
            List<Field> fields = (List<Field>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);

            foreach (var field in fields)
            {
                if (field != null)
                {
                    if (field.CompletionAndTrainingsSettings == null)
                    {
                        field.CompletionAndTrainingsSettings = new CompletionAndTrainingSettingContainer();
                    }
                }
            }

            return fields;
        }

        /// <summary>
        /// Unpacks the doctype tables with the default engine and casts them; a null result is
        /// returned as null.
        /// </summary>
        public List<DoctypeTable> GetAllDoctypeTables()
        {
            var container = _proxy.GetAllDoctypeTables();
            var compressionEngine = GetCompressionType();
            List<DoctypeTable> items = (List<DoctypeTable>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Names arrive as a plain string array and are copied to a new List.
        /// </summary>
        public List<string> GetDoctypeNames()
        {
            var recognitionDocuments = _proxy.GetDoctypeNames().ToList();
            return recognitionDocuments;
        }

        /// <summary>
        /// Format ids for the given field type arrive as a plain int array and are copied to a
        /// List.
        /// </summary>
        public List<int> GetFieldTypeFormatIds(int fieldtypeId)
        {
            var recognitionDocuments = _proxy.GetFieldTypeFormatIds(fieldtypeId).ToList();
            return recognitionDocuments;
        }

        /// <summary>
        /// Unpacks the LineItemTable list; a null result is passed on unchanged.
        /// </summary>
        public List<LineItemTable> GetTables()
        {
            var container = _proxy.GetTables();
            var compressionEngine = GetCompressionType();
            List<LineItemTable> items = (List<LineItemTable>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Erstellt den Eintrag im CaptureIntelligence-Stamm
        /// </summary>
        /// <param name="obj">Entität mit den Daten und die in der Base abgelegt werden sollen</param>
        public void InsertCiObject(CiRule obj)
        {
            // Only the rule is sent and no id comes back, so obj keeps whatever Id it had, unlike
            // the inserts that copy the service's reply onto the object.
            var container = PayloadHelper.ObjectToCompressedBytes(obj, GetCompressionType());
            _proxy.InsertCiObject(container);
        }

        public List<CiRule> GetCaptureIntelligenceBase()
        {
            // Reads the whole rule base in one payload, without the container filter that
            // GetCiRules sends.
            var container = _proxy.GetCaptureIntelligenceBase();
            var compressionEngine = GetCompressionType();
            List<CiRule> items = (List<CiRule>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Unpacks and casts the culture list; nothing is cached here, so each call is a round
        /// trip.
        /// </summary>
        public List<Culture> GetCultures()
        {
            var container = _proxy.GetCultures();
            var compressionEngine = GetCompressionType();
            List<Culture> items = (List<Culture>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Same as GetFieldTypeFormatIds but for special formats: plain int array back, copied into
        /// a List.
        /// </summary>
        public List<int> GetFieldTypeSpecialFormatIds(int fieldtypeId)
        {
            var result = _proxy.GetFieldTypeSpecialFormatIds(fieldtypeId);
            return result.ToList();
        }

        /// <summary>
        /// Unpacks the display setting containers with the default engine and casts them.
        /// </summary>
        public List<DoctypeDisplaySettingContainer> GetSettingContainers()
        {
            var container = _proxy.GetSettingContainers();
            var compressionEngine = GetCompressionType();
            List<DoctypeDisplaySettingContainer> items = (List<DoctypeDisplaySettingContainer>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        /// <summary>
        /// Single doctype by id; an unknown id yields whatever the service packs, passed through
        /// the cast unchecked.
        /// </summary>
        public Doctype GetDoctype(int id)
        {
            var container = _proxy.GetDoctype(id);
            var compressionEngine = GetCompressionType();
            Doctype item = (Doctype)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        /// <summary>
        /// The table name goes as a plain string and the DateTime reply is returned without
        /// unpacking; GetRowCountOf works the same way with an int.
        /// </summary>
        public DateTime GetLastChangeOn(string tableName)
        {
            return _proxy.GetLastChangeOn(tableName);
        }

        public int GetRowCountOf(string tableName)
        {
            // Plain int from the service; no payload handling.
            return _proxy.GetRowCountOf(tableName);
        }

        /// <summary>
        /// Prüft ob Änderungen an den Profilen der Aktiven Profile vorgenommen wurden.
        /// </summary>
        /// <param name="lastChangeOn">Letzter Änderungszeitpunkt.</param>
        /// <param name="profileId">Profil das geprüft werden soll.</param>
        /// <returns>True falls Änderungen vorliegen sonst false.</returns>
        public bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId)
        {
            // The comparison of lastChangeOn with the profile's state happens in the service; the
            // bool it sends is returned unchanged.
            return _proxy.LastChangeOnChangedForProfileId(lastChangeOn, profileId);
        }

        public ValueList GetValueList(int valueListId)
        {
            // The value list id goes plain and the reply unpacks to a ValueList; the column and
            // row data are fetched separately through GetListColumns and GetListValues.
            var packedContainer = _proxy.GetValueList(valueListId);
            var valueList = (ValueList)(PayloadHelper.CompressedBytesToObject(packedContainer, GetCompressionType(), false));
            return valueList;
        }

        public List<ValueListColumn> GetListColumns(int listId)
        {
            // Columns of one list, unpacked and cast; a null result is not replaced.
            var packedValueListColumn = _proxy.GetListColumns(listId);
            var valueListColumns = (List<ValueListColumn>)(PayloadHelper.CompressedBytesToObject(packedValueListColumn, GetCompressionType(), false));
            return valueListColumns;
        }

        /// <summary>
        /// Only list.Id crosses the wire, so list must be non-null but its other members do not
        /// affect the answer.
        /// </summary>
        public bool ValueTableExists(ValueList list)
        {
            var result = _proxy.ValueTableExists(list.Id);
            return result;
        }

        /// <summary>
        /// Sends the list id together with the packed list.Columns, and unpacks the reply to rows;
        /// list and its Columns are read before any call, so a null list throws
        /// NullReferenceException first.
        /// </summary>
        public List<ValueListRow> GetListValues(ValueList list)
        {
            var valueListColumns = PayloadHelper.ObjectToCompressedBytes(list.Columns, GetCompressionType());
            byte[] listRows = _proxy.GetListValues(list.Id, valueListColumns);
            var rows = (List<ValueListRow>)(PayloadHelper.CompressedBytesToObject(listRows, GetCompressionType(), false));

            return rows;
        }

        /// <summary>
        /// Only the description is packed; the last change time, list id, cached row count and
        /// client id go plain and the decision is made by the service, so a caller holding 120
        /// cached rows passes rowsInCache = 120 and gets the service's bool back unchanged.
        /// </summary>
        public bool MustReloadValueList(DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowsInCache, int clientId)
        {
            var payloadBytes = PayloadHelper.ObjectToCompressedBytes(description, GetCompressionType());
            var result = _proxy.MustReloadValueList(lastChangeOn, valueListId, payloadBytes, rowsInCache, clientId);
            return result;
        }

        /// <summary>
        /// Uses the two-argument CompressedBytesToObject overload, unlike most readers here, which
        /// pass false as a third argument; GetAllSpecialFormats, GetRegexLists, GetClients,
        /// GetPermissionsForUser and several of the user and group readers do the same.
        /// </summary>
        public List<Format> GetFormats()
        {
            var packedContainer = _proxy.GetFormats();
            var compressionEngine = GetCompressionType();
            List<Format> items = (List<Format>)PayloadHelper.CompressedBytesToObject(packedContainer, compressionEngine);
            return items;
        }

        public List<SpecialFormat> GetAllSpecialFormats()
        {
            // Same two-argument unpack as GetFormats, cast to the special format list.
            var packedContainer = _proxy.GetAllSpecialFormats();
            var compressionEngine = GetCompressionType();
            List<SpecialFormat> items = (List<SpecialFormat>)PayloadHelper.CompressedBytesToObject(packedContainer, compressionEngine);
            return items;
        }

        public List<RegexList> GetRegexLists()
        {
            // Same two-argument unpack as GetFormats, cast to the regex list.
            var packedContainer = _proxy.GetRegexLists();
            var compressionEngine = GetCompressionType();
            List<RegexList> items = (List<RegexList>)PayloadHelper.CompressedBytesToObject(packedContainer, compressionEngine);
            return items;
        }

        [Obsolete]
        public List<ValueListRow> GetListValuesFromDatabase(ValueList list, ValueListDescription valueListDescription)
        {
            // Issues the same service call as GetListValues, with the list id and the packed
            // columns, and unpacks the rows the same way.
            var valueListColumns = PayloadHelper.ObjectToCompressedBytes(list.Columns, GetCompressionType());
            var packedValueListRow = _proxy.GetListValues(list.Id, valueListColumns);
            var valueListRow = (List<ValueListRow>)(PayloadHelper.CompressedBytesToObject(packedValueListRow, GetCompressionType(), false));
            return valueListRow;
        }

        public List<Client> GetClients()
        {
            // Two-argument unpack like GetFormats; the client list is cast directly.
            var packedContainer = _proxy.GetClients();
            var compressionEngine = GetCompressionType();
            List<Client> items = (List<Client>)PayloadHelper.CompressedBytesToObject(packedContainer, compressionEngine);
            return items;
        }

        public IList<LookupTable> GetLookupTables()
        {
            // Cast to IList<LookupTable>, so any list type implementing that interface passes.
            var container = _proxy.GetLookupTables();
            var compressionEngine = GetCompressionType();
            IList<LookupTable> items = (IList<LookupTable>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        public List<Permissions> GetPermissionsForUser(User user)
        {
            // Only user.Id is sent, to the service operation GetUserPermissions; the reply uses
            // the two-argument unpack.
            var packedContainer = _proxy.GetUserPermissions(user.Id);
            var compressionEngine = GetCompressionType();
            List<Permissions> items = (List<Permissions>)PayloadHelper.CompressedBytesToObject(packedContainer, compressionEngine);
            return items;
        }

        /// <summary>
        /// Null client ids and user name filters become empty lists so the service always receives
        /// arrays; profile and user must be non-null because their Id values are read, and the
        /// reply unpacks to a DataTable.
        /// </summary>
        public DataTable FillMonitor(Profile profile, User user, List<string> userNameFilter, DocumentMonitorFilter filter, List<int> clientIds)
        {
            var packedContainer = PayloadHelper.ObjectToCompressedBytes(filter, GetCompressionType());

            if (clientIds == null)
                clientIds = new List<int>();

            if (userNameFilter == null)
                userNameFilter = new List<string>();

            var resultContainer = _proxy.FillMonitor(profile.Id, user.Id, userNameFilter.ToArray(), packedContainer, clientIds.ToArray());
            var resultTable = (DataTable)PayloadHelper.CompressedBytesToObject(resultContainer, GetCompressionType(), false);
            return resultTable;
        }

        public int GetDocumentCount(int processingStep, List<int> clientIds)
        {
            // Unlike FillMonitor, clientIds is not defaulted: a null list throws
            // NullReferenceException at ToArray before the service is called.
            return _proxy.GetDocumentCount(processingStep, clientIds.ToArray());
        }

        public List<LookupRule> GetLookupRule()
        {
            // The parameterless overload reads every lookup rule in one payload;
            // GetLastChangeOnForLookupRule gives the matching change time.
            var result = _proxy.GetLookupRule();
            var lookupRules = (List<LookupRule>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lookupRules;
        }

        /// <summary>
        /// Zeitpunkt der letzten Änderung am LookupRule
        /// </summary>
        public DateTime GetLastChangeOnForLookupRule()
        {
            return _proxy.GetLastChangeOnForLookupRule();
        }

        public List<LookupRuleDummyForAdmin> GetLookupRulesForAdmin(LookupTable lookupTable)
        {
            // Only lookupTable.Id is sent; the reply unpacks to LookupRuleDummyForAdmin entries.
            var result = _proxy.GetLookupRulesForAdmin(lookupTable.Id);
            var lookupRulesForAdmin = (List<LookupRuleDummyForAdmin>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lookupRulesForAdmin;
        }

        public AddressConfig GetAddressConfigById(int id)
        {
            // Id out plain, AddressConfig back as a packed payload.
            var result = _proxy.GetAddressConfigById(id);
            var addressConfig = (AddressConfig)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addressConfig;
        }

        public AddressConfigMapping GetAddressConfigMapping(int clientId, int profileId, AddressType addressType)
        {
            // Client id, profile id and the AddressType enum all go plain; the single mapping
            // comes back packed.
            var result = _proxy.GetAddressConfigMapping(clientId, profileId, addressType);
            var addressConfigMapping = (AddressConfigMapping)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addressConfigMapping;
        }

        public List<AddressConfigMapping> GetAddressConfigMappings()
        {
            // All mappings in one payload, cast to a List.
            var result = _proxy.GetAddressConfigMappings();
            var addressConfigMapping = (List<AddressConfigMapping>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addressConfigMapping;
        }

        public Client GetClient(int id)
        {
            // Single client by id; the unpacked object passes through the cast without a null
            // check.
            var result = _proxy.GetClient(id);
            var client = (Client)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return client;
        }

        public List<ClientAddress> GetAddressesForClient(int clientId)
        {
            // Addresses of one client, unpacked and cast to ClientAddress entries.
            var result = _proxy.GetAddressesForClient(clientId);
            var clientAddresses = (List<ClientAddress>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return clientAddresses;
        }

        /// <summary>
        /// After unpacking, each setting's ValidityContainer is set from
        /// CiDbContentContainerForWeb, the member that carries the container across the service;
        /// InsertCustomSetting, UpdateCustomSetting and DeleteCustomSetting copy it the other way
        /// before sending, and the loop needs a non-null list.
        /// </summary>
        public List<CustomSetting> GetCustomSettings(CiDbContentContainer container, bool searchExact, int processingStep, string eventName)
        {
            var payload = PayloadHelper.ObjectToCompressedBytes(container, GetCompressionType());
            var repItems = _proxy.GetCustomSettings(payload, searchExact, processingStep, eventName);
            var compressionEngine = GetCompressionType();
            List<CustomSetting> customSettings = (List<CustomSetting>)PayloadHelper.CompressedBytesToObject(repItems, compressionEngine, false);

            foreach (var customSetting in customSettings)
            {
                customSetting.ValidityContainer = customSetting.CiDbContentContainerForWeb;
            }

            return customSettings;
        }

        public List<CustomSetting> GetCustomSettingsWithoutArchiveIdSet()
        {
            // Restores ValidityContainer exactly as GetCustomSettings does, so settings from both
            // readers carry the container in the same member.
            var repItems = _proxy.GetCustomSettingsWithoutArchiveIdSet();
            var compressionEngine = GetCompressionType();
            List<CustomSetting> customSettings = (List<CustomSetting>)PayloadHelper.CompressedBytesToObject(repItems, compressionEngine, false);

            foreach (var customSetting in customSettings)
            {
                customSetting.ValidityContainer = customSetting.CiDbContentContainerForWeb;
            }

            return customSettings;
        }

        public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
        {
            // The change check runs in the service; its bool is returned unchanged.
            return _proxy.LastChangeOnChangedForRegexList(lastChangeOn, regexListId);
        }

        public Document GetDocumentById(string docId)
        {
            // The archive id is a plain string; the reply unpacks to a Document.
            var result = _proxy.GetDocumentById(docId);
            var document = (Document)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return document;
        }

        public QALevel GetQaLevel(int fieldId, int profileId, int supplierId)
        {
            // Field, profile and supplier ids go plain; the QALevel comes back packed.
            var result = _proxy.GetQaLevel(fieldId, profileId, supplierId);
            var qaLevel = (QALevel)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return qaLevel;
        }

        public List<LineItemType> GetLineItemTypesByTableId(int tableId)
        {
            // Line item types of one table, unpacked and cast.
            var result = _proxy.GetLineItemTypesByTableId(tableId);
            var lineItems = (List<LineItemType>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lineItems;
        }

        public List<Tuple<string, int>> GetSuppliersWorkingInRecognition()
        {
            // The tuples come directly from the service contract rather than a payload and are
            // copied into a new List.
            var arr = _proxy.GetSuppliersWorkingInRecognition();
            return arr.ToList();
        }

        public List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck)
        {
            // Same as GetSuppliersWorkingInRecognition: contract tuples copied into a List, no
            // unpacking.
            var arr = _proxy.GetChangedSupplier(lastCheck);
            return arr.ToList();
        }

        public List<StatisticMonitorResult> GetSuppliersForQsMonitorByCache(int profileId, List<int> clientIds,
            AddressType addressType, int count)
        {
            // clientIds must be non-null for ToArray; addressType and count go plain and the reply
            // unpacks to monitor results.
            var result = _proxy.GetSuppliersForQsMonitorByCache(profileId, clientIds.ToArray(), addressType,
                count);
            var queueItems = (List<StatisticMonitorResult>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return queueItems;
        }

        [Obsolete]
        public void ReleaseLocks(string lockedBy)
        {
        }

        public List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId)
        {
            // Plain int array from the contract, copied into a List.
            var arr = _proxy.GetFieldIdsByLineItemTypeId(lineItemTypeId);
            return arr.ToList();
        }

        public List<string> GetAllFieldNames()
        {
            // Plain string array from the contract, copied into a List.
            var arr = _proxy.GetAllFieldNames();
            return arr.ToList();
        }

        /// <summary>
        /// The service returns the new key, which is written to field.Id so the caller holds the
        /// assigned id; each insert in this class that gets an int back writes it onto its argument
        /// the same way.
        /// </summary>
        public void InsertField(Field field)
        {
            var payload = PayloadHelper.ObjectToCompressedBytes(field, GetCompressionType());
            var intField = _proxy.InsertField(payload);
            field.Id = intField;
        }

        public void InsertFieldTypeRelation(int fieldId, int fieldTypeId)
        {
            // Only ids go plain and nothing comes back, so the relation has no id on the caller's
            // side.
            _proxy.InsertFieldTypeRelation(fieldId, fieldTypeId);
        }

        public AddressMapping GetAddressMapping(int addressConfigId, string externalNumber)
        {
            // Two overloads share this name: this one calls GetAddressMapping with config id and
            // number, while the one taking a client id calls GetAddressMappingByNumber.
            var result = _proxy.GetAddressMapping(addressConfigId, externalNumber);
            var addressMapping = (AddressMapping)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addressMapping;
        }

        public List<Supplier> GetAllSuppliers()
        {
            // All suppliers in one payload, unpacked and cast.
            var result = _proxy.GetAllSuppliers();
            var suppliers = (List<Supplier>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return suppliers;
        }

        public Supplier GetSupplier(int supplierId)
        {
            // One supplier by id; a null unpack result passes the cast as null.
            var result = _proxy.GetSupplier(supplierId);
            var supplier = (Supplier)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return supplier;
        }

        public string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId)
        {
            // All four values go plain and the name string is returned as the service sends it.
            return _proxy.GetSenderName(externalNumber, clientId, documentInputType, profileId);
        }

        public LookupRule GetLookupRule(int id)
        {
            // Overload of GetLookupRule that calls the service's GetLookupRuleById and unpacks one
            // rule.
            var result = _proxy.GetLookupRuleById(id);
            var lookupRule = (LookupRule)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lookupRule;
        }

        public Address GetAddressById(int id)
        {
            // Single address by id, unpacked and cast.
            var result = _proxy.GetAddressById(id);
            var address = (Address)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return address;
        }

        public AddressMapping GetAddressMapping(int clientId, int addressConfigId, string externalNumber)
        {
            // Adds the client id to the lookup and maps to the service's
            // GetAddressMappingByNumber.
            var result = _proxy.GetAddressMappingByNumber(clientId, addressConfigId, externalNumber);
            var addressMapping = (AddressMapping)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addressMapping;
        }

        public bool ContactExists(int clientId, string supplierNumber, int profileId, AddressType addressType)
        {
            // Plain bool from the service; nothing is packed in either direction.
            var result = _proxy.ContactExists(clientId, supplierNumber, profileId, addressType);
            return result;
        }

        public ContactContainer GetContactContainer(int clientId, string supplierNumber, int profileId, AddressType addressType)
        {
            // Same plain arguments as ContactExists, but the reply is a packed ContactContainer.
            var result = _proxy.GetContactContainer(clientId, supplierNumber, profileId, addressType);
            var contactContainer = (ContactContainer)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return contactContainer;
        }

        [Obsolete]
        public List<ContactContainer> GetContacts(int clientId, string supplierNumber, string supplierName, string supplierStreet,
            string supplierZip, string supplierCity, AddressType addressType, int profileId)
        {
            // All search values go plain; the reply unpacks to a list of ContactContainer.
            var result = _proxy.GetContacts(clientId, supplierNumber, supplierName, supplierStreet, supplierZip,
                supplierCity, addressType, profileId);
            var contactContainers = (List<ContactContainer>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return contactContainers;
        }

        public Dictionary<string, string> GetSupplierNames(List<string> supplierNumbers, List<int> clientIds, int profileId,
            AddressType addressType)
        {
            // Both lists must be non-null for ToArray; the dictionary comes straight from the
            // contract without unpacking.
            Dictionary<string, string> supplierNames = _proxy.GetSupplierNames(supplierNumbers.ToArray(), clientIds.ToArray(), profileId, addressType);
            return supplierNames;
        }

        public IDatabaseSearchCache CreateDatabaseSearchCacheForWeb(int valueListId, int clientId)
        {
            // Builds the shared-cache key from the client id and value list id.
            var clientKeyPair = new ValueListClientKeyPair(clientId, valueListId);
            // A non-null entry from the static cache is returned at once, with no service call.
            IDatabaseSearchCache cachedDatabaseSearchCacheForWeb = _databaseSearchCacheForWebCacheContainer.TryGet(clientKeyPair);
            if (cachedDatabaseSearchCacheForWeb != null)
                return cachedDatabaseSearchCacheForWeb;

            // On a miss the service builds the cache, which is unpacked, stored under the pair and
            // returned, so the next call with that pair skips the round trip until the entry
            // expires; because a null from TryGet counts as a miss, a stored null would lead to
            // another service call.
            var result = _proxy.CreateDatabaseSearchCacheForWeb(valueListId, clientId);
            var databaseSearchCacheForWeb = (IDatabaseSearchCache)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            _databaseSearchCacheForWebCacheContainer.Add(clientKeyPair, databaseSearchCacheForWeb);
            return databaseSearchCacheForWeb;
        }

        public ValuesPerColumnList GetValuesFromValueList(int valueListId, int clientId, string searchText)
        {
            // The search text goes plain; the matching values come back packed as a
            // ValuesPerColumnList.
            var result = _proxy.GetValuesFromValueList(valueListId, clientId, searchText);
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column)
        {
            // A null reply is passed through as null rather than turned into an empty list, so
            // null and no matches stay distinct for callers.
            var result = _proxy.CheckColumnForTextCompleteMatchFromValueList(valueListId, clientId, word, column);
            return result == null ? null : result.ToList();
        }

        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, string word, string column, string word2, string column2)
        {
            // Two-column variant: maps to the service operation
            // CheckColumnForTextCompleteMatchFromValueList2 and keeps the same null pass-through.
            var result = _proxy.CheckColumnForTextCompleteMatchFromValueList2(valueListId, clientId, word, column, word2, column2);
            return result == null ? null : result.ToList();
        }

        public List<int> CheckColumnForTextCompleteMatchFromValueList(int valueListId, int clientId, Dictionary<string, string> columnWordPairDictionary)
        {
            // Dictionary variant: the column-to-word pairs go through the contract unpacked, to
            // operation number 3, with the same null pass-through.
            var result = _proxy.CheckColumnForTextCompleteMatchFromValueList3(valueListId, clientId, columnWordPairDictionary);
            return result == null ? null : result.ToList();
        }

        public Dictionary<string, List<string>> GetValuesByKeysFromValueList(int valueListId, int clientId, List<string> keys)
        {
            // keys must be non-null; each array value in the reply is copied into a List under the
            // same key, the loop needs a non-null reply, and Dictionary.Add throws
            // ArgumentException should a key occur twice, so an entry K1 with values a and b
            // becomes list[K1] holding a and b.
            var result = _proxy.GetValuesByKeysFromValueList(valueListId, clientId, keys.ToArray());
            var list = new Dictionary<string, List<string>>();

            foreach (var item in result)
            {
                list.Add(item.Key, item.Value.ToList());
            }

            return list;
        }

        public bool ContainsKeyFromValueList(int valueListId, int clientId, string key)
        {
            // Plain bool from the service; the key lookup happens there.
            var result = _proxy.ContainsKeyFromValueList(valueListId, clientId, key);
            return result;
        }

        public List<string> GetColumnValuesFromValueList(int valueListId, int clientId, string columnName)
        {
            // Values of one column as a plain string array, copied into a List.
            var keys = _proxy.GetColumnValuesFromValueList(valueListId, clientId, columnName);
            return keys.ToList();
        }

        public ValueRow GetEntryByKeyFromValueList(int valueListId, int clientId, string key)
        {
            // One row by key, unpacked and cast to ValueRow; a null result passes through.
            var result = _proxy.GetEntryByKeyFromValueList(valueListId, clientId, key);
            var valuesPerColumnList = (ValueRow)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public List<int> CheckColumnForContainingWordFromValueList(int valueListId, int clientId, string word, string column)
        {
            // Row ids whose column contains the word, as a plain int array copied into a List;
            // unlike the complete-match methods there is no null pass-through.
            var lineIds = _proxy.CheckColumnForContainingWordFromValueList(valueListId, clientId, word, column);
            return lineIds.ToList();
        }

        public ValuesPerColumnList GetEntriesByKeysFromValueList(int valueListId, int clientId, List<string> keys)
        {
            // keys must be non-null; the matching entries come back packed.
            var result = _proxy.GetEntriesByKeysFromValueList(valueListId, clientId, keys.ToArray());
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public string GetValueFromValueList(int valueListId, int clientId, string column, int index)
        {
            // The index picks the entry on the service side; the string is returned as sent.
            var result = _proxy.GetValueFromValueList(valueListId, clientId, column, index);
            return result;
        }

        public List<string> GetValuesAsListFromValueList(int valueListId, int clientId, string column)
        {
            // Plain string array for one column, copied into a List.
            var result = _proxy.GetValuesAsListFromValueList(valueListId, clientId, column);
            return result.ToList();
        }

        public ValuesPerColumnList GetAllEntriesFromValueList(int valueListId, int clientId)
        {
            // The whole list's entries in one packed payload.
            var result = _proxy.GetAllEntriesFromValueList(valueListId, clientId);
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public bool ContainsKeyValueFromValueList(int valueListId, int clientId, string keyValue)
        {
            // Plain bool answer; the value check runs in the service.
            var result = _proxy.ContainsKeyValueFromValueList(valueListId, clientId, keyValue);
            return result;
        }

        /// <summary>
        /// The address methods that follow mirror the value-list ones, with the value list id
        /// replaced by address config id, address type, profile id and client id; this one unpacks
        /// the search result.
        /// </summary>
        public ValuesPerColumnList GetValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string searchText)
        {
            var result = _proxy.GetValuesFromAddresses(addressConfigId, addressType, profileId, clientId, searchText);
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string word, string column)
        {
            // Unlike the value-list variant, ToList is applied directly, so the service has to
            // return an array; a null reply throws ArgumentNullException instead of passing
            // through.
            var result = _proxy.CheckColumnForTextCompleteMatchFromAddresses(addressConfigId, addressType, profileId, clientId, word, column);
            return result.ToList();
        }

        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string word, string column, string word2, string column2)
        {
            // Two-column address variant, mapped to operation number 2, with ToList applied
            // directly.
            var result = _proxy.CheckColumnForTextCompleteMatchFromAddresses2(addressConfigId, addressType, profileId, clientId, word, column, word2, column2);
            return result.ToList();
        }

        public List<int> CheckColumnForTextCompleteMatchFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId, Dictionary<string, string> columnWordPairDictionary)
        {
            // Dictionary address variant, mapped to operation number 3; the pairs go unpacked
            // through the contract.
            var result = _proxy.CheckColumnForTextCompleteMatchFromAddresses3(addressConfigId, addressType, profileId, clientId, columnWordPairDictionary);
            return result.ToList();
        }

        public Dictionary<string, List<string>> GetValuesByKeysFromAddresses(int addressConfigId, AddressType addressType,
            int profileId, int clientId, List<string> keys)
        {
            // Copies each array value of the reply into a List under its key, as
            // GetValuesByKeysFromValueList does; keys and the reply must be non-null.
            var result = _proxy.GetValuesByKeysFromAddresses(addressConfigId, addressType, profileId, clientId, keys.ToArray());
            var list = new Dictionary<string, List<string>>();

            foreach (var item in result)
            {
                list.Add(item.Key, item.Value.ToList());
            }

            return list;
        }

        public bool ContainsKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId,
            string key)
        {
            // Plain bool answer for the key check.
            var result = _proxy.ContainsKeyFromAddresses(addressConfigId, addressType, profileId, clientId, key);
            return result;
        }

        public List<string> GetColumnValuesFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId,
            string columnName)
        {
            // Column values as a plain string array, copied into a List.
            var keys = _proxy.GetColumnValuesFromAddresses(addressConfigId, addressType, profileId, clientId, columnName);
            return keys.ToList();
        }

        public ValueRow GetEntryByKeyFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string key)
        {
            // One address row by key, unpacked and cast to ValueRow.
            var result = _proxy.GetEntryByKeyFromAddresses(addressConfigId, addressType, profileId, clientId, key);
            var valuesPerColumnList = (ValueRow)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public List<int> CheckColumnForContainingWordFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string word, string column)
        {
            // Row ids containing the word, as a plain int array copied into a List.
            var lineIds = _proxy.CheckColumnForContainingWordFromAddresses(addressConfigId, addressType, profileId, clientId, word, column);
            return lineIds.ToList();
        }

        public ValuesPerColumnList GetEntriesByKeysFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, List<string> keys)
        {
            // keys must be non-null; the matching entries come back packed.
            var result = _proxy.GetEntriesByKeysFromAddresses(addressConfigId, addressType, profileId, clientId, keys.ToArray());
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public string GetValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId,
            string column, int index)
        {
            // The index picks the entry on the service side; the string is returned unchanged.
            var result = _proxy.GetValueFromAddresses(addressConfigId, addressType, profileId, clientId, column, index);
            return result;
        }

        public List<string> GetValuesAsListFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId, string column)
        {
            // Plain string array for one column, copied into a List.
            var result = _proxy.GetValuesAsListFromAddresses(addressConfigId, addressType, profileId, clientId, column);
            return result.ToList();
        }

        public ValuesPerColumnList GetAllEntriesFromAddresses(int addressConfigId, AddressType addressType, int profileId,
            int clientId)
        {
            // All entries of the address source in one packed payload.
            var result = _proxy.GetAllEntriesFromAddresses(addressConfigId, addressType, profileId, clientId);
            var valuesPerColumnList = (ValuesPerColumnList)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valuesPerColumnList;
        }

        public bool ContainsKeyValueFromAddresses(int addressConfigId, AddressType addressType, int profileId, int clientId,
            string keyValue)
        {
            // Plain bool answer; the value check runs in the service.
            var result = _proxy.ContainsKeyValueFromAddresses(addressConfigId, addressType, profileId, clientId, keyValue);
            return result;
        }

        public IDatabaseSearchCache CreateDatabaseSearchCacheForAddresses(int addressConfigId, AddressType addressType,
            int clientId, bool splitColumnValues, int profileId)
        {
            // Unlike CreateDatabaseSearchCacheForWeb, the result is not kept in the static cache,
            // so each call asks the service anew.
            var result = _proxy.CreateDatabaseSearchCacheForAddresses(addressConfigId, addressType, clientId, splitColumnValues, profileId);
            var databaseSearchCache = (IDatabaseSearchCache)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return databaseSearchCache;
        }

        public LookupTable GetLookupTable(int id)
        {
            // Single lookup table by id, unpacked and cast.
            var result = _proxy.GetLookupTable(id);
            var lookuptable = (LookupTable)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lookuptable;
        }

        public Dictionary<string, Address> FilterAddresses(Address address, int clientId, int profileId, AddressType addressType,
            int addressConfigId)
        {
            // The address is packed and sent with plain ids; the reply unpacks to a dictionary
            // keyed by string.
            var payload = PayloadHelper.ObjectToCompressedBytes(address, GetCompressionType());
            var result = _proxy.FilterAddresses(payload, clientId, profileId, addressType, addressConfigId);
            var addresses = (Dictionary<string, Address>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return addresses;
        }

        public void InsertAddress(Address address)
        {
            // The id the service assigns is written straight onto address.
            var payload = PayloadHelper.ObjectToCompressedBytes(address, GetCompressionType());
            address.Id = _proxy.InsertAddress(payload);
        }

        public bool InsertAddressMapping(AddressMapping mapping)
        {
            // The returned key is written onto mapping and its sign decides the result: a reply of
            // 57 sets Id to 57 and returns true, while 0 or a negative reply still overwrites Id
            // and returns false.
            var payload = PayloadHelper.ObjectToCompressedBytes(mapping, GetCompressionType());
            mapping.Id = _proxy.InsertAddressMapping(payload);
            return mapping.Id > 0;
        }

        public bool UpdateAddressMapping(AddressMapping mapping)
        {
            // Unlike the insert, no id is written back; the service's bool is the result.
            var payload = PayloadHelper.ObjectToCompressedBytes(mapping, GetCompressionType());
            return _proxy.UpdateAddressMapping(payload);
        }

        public void SetCompletionValuesAndUpdateReferenceData(string archiveId, Dictionary<string, CompletionValue> completionValues, List<int> relevantFieldIds, int profileId, int clientId)
        {
            // The completion values go as one packed dictionary and the field ids as a plain int
            // array, so relevantFieldIds must be non-null.
            var payload = PayloadHelper.ObjectToCompressedBytes(completionValues, GetCompressionType());
            _proxy.SetCompletionValuesAndUpdateReferenceData(archiveId, payload, relevantFieldIds.ToArray(), profileId, clientId);
        }

        public void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber)
        {
            // Both strings go plain and nothing is returned.
            _proxy.UpdateSenderNumberFromCompletion(archiveId, senderNumber);
        }

        public void InsertStatisticServiceQueueDocument(StatisticServiceQueueDocument document)
        {
            // The packed document is sent and the new key written to document.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(document, GetCompressionType());
            var intDocument = _proxy.InsertStatisticServiceQueueDocument(payload);
            document.Id = intDocument;
        }

        public void InsertStatisticServiceQueue(StatisticServiceQueue queueEntry)
        {
            // The packed queue entry is sent and the new key written to queueEntry.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(queueEntry, GetCompressionType());
            var intQueue = _proxy.InsertStatisticServiceQueue(payload);
            queueEntry.Id = intQueue;
        }

        public StatisticServiceQueue GetNextActiveStatisticServiceQueue(int queueId)
        {
            // The queue id goes plain; which entry counts as next and active is decided by the
            // service, and its answer is unpacked and cast.
            var result = _proxy.GetNextActiveStatisticServiceQueue(queueId);
            var queue = (StatisticServiceQueue)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return queue;
        }

        public void InsertLogEntry(LogEntry logEntry)
        {
            // The log entry is packed and sent; no id comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(logEntry, GetCompressionType());
            _proxy.InsertLogEntry(payload);
        }

        public List<VariantFingerprint> GetActiveVariantFingerprintIds(int supplierId)
        {
            // Active variant fingerprints of one supplier, unpacked and cast.
            var result = _proxy.GetActiveVariantFingerprintIds(supplierId);
            var fingerprints = (List<VariantFingerprint>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprints;
        }

        public List<FileLoadFile> GetFileToTrain(int clientId, AddressType addressType, int profileId, string supplierNumber, int maxCount, bool loadProcessedDark)
        {
            // Maps to the service's GetFilesToTrain; maxCount and loadProcessedDark are forwarded
            // unchanged, so any limit is applied by the service.
            var container = _proxy.GetFilesToTrain(clientId, addressType, profileId, supplierNumber, maxCount, loadProcessedDark);
            var compressionEngine = GetCompressionType();
            List<FileLoadFile> item = (List<FileLoadFile>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        public void UpdateFile(Learning.Domain.Entities.Files.File file)
        {
            // The whole File entity is packed and sent; nothing returns, so only an exception
            // signals failure.
            var payload = PayloadHelper.ObjectToCompressedBytes(file, GetCompressionType());
            _proxy.UpdateFile(payload);
        }

        public Dictionary<int, FileFieldState> GetFileFieldStates(int fileId)
        {
            // The per-field states come back as one packed dictionary keyed by int.
            var container = _proxy.GetFileFieldStates(fileId);
            var compressionEngine = GetCompressionType();
            Dictionary<int, FileFieldState> items = (Dictionary<int, FileFieldState>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return items;
        }

        public SupplierOcrType GetSupplierOcrType(Supplier supplier)
        {
            // Only supplier.Id is sent; the OCR type comes back packed.
            var result = _proxy.GetSupplierOcrType(supplier.Id);
            var ocrType = (SupplierOcrType)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return ocrType;
        }

        public void UpdateSupplier(Supplier supplier)
        {
            // The full supplier is packed and sent; nothing is returned.
            var payload = PayloadHelper.ObjectToCompressedBytes(supplier, GetCompressionType());
            _proxy.UpdateSupplier(payload);
        }

        public Learning.Domain.Entities.Files.File GetFileByArchiveId(string archiveId)
        {
            // Looks the file up by archive id and unpacks it to the File entity.
            var result = _proxy.GetFileByArchiveId(archiveId);
            var file = (Learning.Domain.Entities.Files.File)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return file;
        }

        public List<LearningField> GetAllLearningFields(int fingerprintId, FieldtableType tableType)
        {
            // Learning fields of one fingerprint and table type, unpacked and cast.
            var result = _proxy.GetAllLearningFields(fingerprintId, tableType);
            var fields = (List<LearningField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fields;
        }

        public List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId)
        {
            // All variant fingerprints of a supplier, where GetActiveVariantFingerprintIds reads
            // only the active ones.
            var result = _proxy.GetAllVariantFingerprintIds(supplierId);
            var fingerprints = (List<VariantFingerprint>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprints;
        }

        //Fingerprints

        public IFingerprint GetFingerprint(int id)
        {
            // The payload is cast to the IFingerprint interface, so any concrete fingerprint type
            // the service packs passes the cast.
            var result = _proxy.GetFingerprint(id);
            var fingerprint = (IFingerprint)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprint;
        }

        public int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId)
        {
            // Plain int count; no payload handling.
            return _proxy.GetCountOfLearningFieldsForFile(tableType, fileId);
        }

        public RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source)
        {
            // The archive id and recognition source go plain; the document comes back packed.
            var result = _proxy.GetByArchiveId(archiveId, source);
            var recognitionDocument = (RecognitionDocument)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return recognitionDocument;
        }

        public CompletionValue GetCompletionValueFinal(string archiveId, int fieldId)
        {
            // One final completion value, unpacked and cast.
            var result = _proxy.GetCompletionValueFinal(archiveId, fieldId);
            var completionValue = (CompletionValue)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return completionValue;
        }

        public List<RecognitionResult> GetRecognitionResults(string archiveId)
        {
            // All recognition results of an archive id in one payload.
            var result = _proxy.GetRecognitionResults(archiveId);
            var recognitionResults = (List<RecognitionResult>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return recognitionResults;
        }

        public SenderFreeformProposal GetSenderFreeFormProposalById(string archiveId)
        {
            // The proposal for an archive id, unpacked and cast.
            var result = _proxy.GetSenderFreeFormProposalById(archiveId);
            var proposal = (SenderFreeformProposal)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return proposal;
        }

        public int GetCountOfSupplierFingerprintsForFile(int fileId)
        {
            // Plain int count from the service.
            return _proxy.GetCountOfSupplierFingerprintsForFile(fileId);
        }

        public List<FieldOverviewData> GetStatisticOverviewDatasForFields(string externalNumber, int profileId, int clientId, List<string> archiveIds,
            List<int> allFieldsForProfile, AddressType addressType, int supplierId, bool checkForIgnoredFields, bool useFreeFormAndTrainingInStat,
            bool groupFields, bool isDoctype, bool ignoreSender)
        {
            // archiveIds and allFieldsForProfile must be non-null for ToArray; the flags go plain
            // and the reply unpacks to the overview rows.
            var result = _proxy.GetStatisticOverviewDatasForFields(externalNumber, profileId, clientId, archiveIds.ToArray(),
                allFieldsForProfile.ToArray(), addressType, supplierId, checkForIgnoredFields, useFreeFormAndTrainingInStat, groupFields, isDoctype);
            var items = (List<FieldOverviewData>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public List<TablesStatisticConfiguration> GetAllTablesStatisticConfiguration()
        {
            // All table statistic configurations in one payload.
            var result = _proxy.GetAllTablesStatisticConfiguration();
            var irItems = (List<TablesStatisticConfiguration>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return irItems;
        }

        public List<CacheField> GetAllCacheFieldsForFile(int fileId)
        {
            // Cache fields of one file, unpacked and cast.
            var result = _proxy.GetAllCacheFieldsForFile(fileId);
            var cacheFields = (List<CacheField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return cacheFields;
        }

        public List<FieldOverviewData> GetStatisticOverviewDatasForTables(List<LineItemTable> tablesForStatistic, List<string> archiveIds)
        {
            // Only the table ids, projected from the LineItemTable objects, are sent together with
            // the archive ids; both lists must be non-null.
            var result = _proxy.GetStatisticOverviewDatasForTables(tablesForStatistic.Select(c => c.Id).ToArray(),
                archiveIds.ToArray());
            var items = (List<FieldOverviewData>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public LearningField GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            // One learning field selected by file, field and table type.
            var result = _proxy.GetLearningFieldByFile(fileId, fieldId, tableType);
            var field = (LearningField)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return field;
        }

        public List<LearningField> GetAllLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            // All learning fields of a file for one table type.
            var result = _proxy.GetAllLearningFieldsByFile(fileId, tableType);
            var field = (List<LearningField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return field;
        }

        public int GetLearningToolDoctype(string archiveId, TrainControlMode trainControlMode)
        {
            // Plain int doctype id from the service.
            return _proxy.GetLearningToolDoctype(archiveId, trainControlMode);
        }

        public TablesStatisticConfiguration GetTablesStatisticConfiguration(int tableId, int? supplierId)
        {
            // A null supplierId is forwarded as is, so the service decides what a missing supplier
            // means.
            var result = _proxy.GetTablesStatisticConfiguration(tableId, supplierId);
            var item = (TablesStatisticConfiguration)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return item;
        }

        public bool IgnoringFieldEnabled(int fieldId, int supplierId)
        {
            // Plain bool from the service.
            return _proxy.IgnoringFieldEnabled(fieldId, supplierId);
        }

        public List<string> GetDocumentsForSupplierStatistic(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId, int docCount)
        {
            // Archive ids as a plain string array, copied into a List.
            return _proxy.GetDocumentsForSupplierStatistic(externalNumber, clientId, documentInputType, profileId, docCount).ToList();
        }

        public List<string> MustRecognizeDocuments(List<string> archiveIds, int clientId, string senderNumber)
        {
            // archiveIds must be non-null; the reply is a plain string array copied into a List.
            return _proxy.MustRecognizeDocuments(archiveIds.ToArray(), clientId, senderNumber).ToList();
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId)
        {
            // Supplier fingerprints for one profile and client, unpacked and cast.
            var compressedBytes = _proxy.GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);
            var fingerprints = (List<SupplierFingerprint>)PayloadHelper.CompressedBytesToObject(compressedBytes, GetCompressionType(), false);
            return fingerprints;
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId)
        {
            // All supplier fingerprints of one supplier, unpacked and cast.
            var result = _proxy.GetAllSupplierFingerprintsForSupplier(supplierId);
            var fingerprints = (List<SupplierFingerprint>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprints;
        }

        public List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId, bool isProposal)
        {
            // isProposal goes plain and selects which trained line items the service returns.
            var result = _proxy.GetTrainedLineItemsForFile(fileId, isProposal);
            var items = (List<TrainedLineItem>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public DateTime ReleaseForLineItemsExist(int fingerprintId)
        {
            // The DateTime reply is returned without unpacking.
            return _proxy.ReleaseForLineItemsExist(fingerprintId);
        }

        public List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId)
        {
            // Plain int array of fingerprint ids, copied into a List.
            var ids = _proxy.GetAllFingerprintIdsForSupplier(supplierId, profileId);
            return ids.ToList();
        }

        public Dictionary<int, List<int>> GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType)
        {
            // fingerprintIds must be non-null; the reply is a packed dictionary of id lists.
            var container = _proxy.GetFingerprintAndFieldIdsForFP(fingerprintIds.ToArray(), tableType);
            var compressionEngine = GetCompressionType();
            Dictionary<int, List<int>> item = (Dictionary<int, List<int>>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        public Dictionary<int, List<DoctypeDataResult>> GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType)
        {
            // Same request as GetFingerprintAndFieldIdsForFP, but the packed reply holds
            // DoctypeDataResult lists.
            var container = _proxy.GetFingerprintAndFieldIdsForFPForDoctype(fingerprintIds.ToArray(), tableType);
            var compressionEngine = GetCompressionType();
            Dictionary<int, List<DoctypeDataResult>> item = (Dictionary<int, List<DoctypeDataResult>>)PayloadHelper.CompressedBytesToObject(container, compressionEngine, false);
            return item;
        }

        public FingerprintLock GetFingerprintLock(int fingerprintId)
        {
            // Reads the lock state of a fingerprint from a packed reply.
            var result = _proxy.GetFingerprintLock(fingerprintId);
            var fingerprint = (FingerprintLock)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprint;
        }

        public void InsertRelease(Release releaseToInsert)
        {
            // The packed release is sent and its new key written to releaseToInsert.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(releaseToInsert, GetCompressionType());
            var id = _proxy.InsertRelease(payload);
            releaseToInsert.Id = id;
        }

        public List<LogEntry> GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId)
        {
            // Log entries matching the string, unpacked with the default engine.
            var result = _proxy.GetLogEntriesByOtherInfoOrArchiveId(otherInfoOrArchiveId);
            var logentries = (List<LogEntry>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return logentries;
        }

        public List<string> GetArchiveIdsByOtherInfo(string otherInfo)
        {
            // Plain string array of archive ids, copied into a List.
            var result = _proxy.GetArchiveIdsByOtherInfo(otherInfo);
            return result.ToList();
        }

        [Obsolete]
        public FingerprintLock LockFingerprint(int fingerprintId, string lockedBy, DateTime lockedUntil)
        {
            // Lock owner and expiry go plain; the resulting lock comes back packed.
            var result = _proxy.LockFingerprint(fingerprintId, lockedBy, lockedUntil);
            var fingerprint = (FingerprintLock)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprint;
        }

        public LearningField GetLearningField(int learningFieldId, FieldtableType tableType)
        {
            // One learning field by its id and table type.
            var result = _proxy.GetLearningField(learningFieldId, tableType);
            var field = (LearningField)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return field;
        }

        public List<LineItemType> GetLineItemTypes()
        {
            // All line item types in one payload.
            var result = _proxy.GetLineItemTypes();
            var arr = (List<LineItemType>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return arr;
        }

        public RecognitionResult GetFinalResult(string archiveId, string fieldName, int fieldId)
        {
            // Archive id, field name and field id go plain; the final result comes back packed.
            var result = _proxy.GetFinalResult(archiveId, fieldName, fieldId);
            var item = (RecognitionResult)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return item;
        }

        public string GetKeyword(int learningFieldId, FieldtableType tableType)
        {
            // The keyword string comes straight from the service.
            var str = _proxy.GetKeyword(learningFieldId, tableType);
            return str;
        }

        public string GetFieldvalue(int learningFieldId, FieldtableType tableType)
        {
            // The field value string comes straight from the service.
            var str = _proxy.GetFieldvalue(learningFieldId, tableType);
            return str;
        }

        public IDatabaseSearchCache CreateDatabaseSearchCacheForAddresses(AddressType addressType,
            int clientId, bool splitColumnValues, int profileId, AddressConfig addressConfig)
        {
            // Second overload: sends the whole AddressConfig packed instead of its id and calls
            // operation number 2; the result is not cached either.
            var payload = PayloadHelper.ObjectToCompressedBytes(addressConfig, GetCompressionType());
            var result = _proxy.CreateDatabaseSearchCacheForAddresses2(payload, addressType, clientId, splitColumnValues, profileId);
            var databaseSearchCache = (IDatabaseSearchCache)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return databaseSearchCache;
        }

        public List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId)
        {
            // Trained line items of one supplier, unpacked and cast.
            var result = _proxy.GetTrainedLineItemsForSupplier(supplierId);
            var items = (List<TrainedLineItem>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public void DeleteFieldtableField(LearningField learningField, FieldtableType tableType)
        {
            // The learning field is packed and the table type sent plain to choose the table.
            var payload = PayloadHelper.ObjectToCompressedBytes(learningField, GetCompressionType());
            _proxy.DeleteFieldtableField(payload, tableType);
        }

        public void DeleteFieldResultsForLearningField(int learningFieldId, FieldtableType tableType)
        {
            // Plain ids only; nothing comes back.
            _proxy.DeleteFieldResultsForLearningField(learningFieldId, tableType);
        }

        public void DeleteCacheField(CacheField cacheField, FieldtableType tableType)
        {
            // The cache field is packed and the table type sent plain.
            var payload = PayloadHelper.ObjectToCompressedBytes(cacheField, GetCompressionType());
            _proxy.DeleteCacheField(payload, tableType);
        }

        public List<StatisticServiceQueueDocument> GetServiceQueueDocuments(int serviceQueueId)
        {
            // Documents of one service queue, unpacked and cast.
            var result = _proxy.GetServiceQueueDocuments(serviceQueueId);
            var queueDocumentItems = (List<StatisticServiceQueueDocument>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return queueDocumentItems;
        }

        public void UpdateStatisticServiceQueue(StatisticServiceQueue statEntry)
        {
            // The packed entry is sent; nothing is returned.
            var payload = PayloadHelper.ObjectToCompressedBytes(statEntry, GetCompressionType());
            _proxy.UpdateStatisticServiceQueue(payload);
        }

        public object ReleaseLineItemsByFingerprintId(int fingerprintId)
        {
            // The unpacked object is returned without a cast, so its type is left to the caller.
            var result = _proxy.ReleaseLineItemsByFingerprintId(fingerprintId);
            var d = PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return d;
        }

        public void UpdateFingerprint(IFingerprint fingerprint)
        {
            // The whole fingerprint is packed through its interface type and sent.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            _proxy.UpdateFingerprint(payload);
        }

        public void InsertFormat(FormatAttached formatAttached)
        {
            // The new key from the service is written to formatAttached.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(formatAttached, GetCompressionType());
            var intFormat = _proxy.InsertFormat(payload);
            formatAttached.Id = intFormat;
        }

        public void InsertCacheField(CacheField cacheField, FieldtableType tableType)
        {
            // The table type chooses the target table, and the returned key becomes cacheField.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(cacheField, GetCompressionType());
            var id = _proxy.InsertCacheField(payload, tableType);
            cacheField.Id = id;
        }

        public void InsertLearningField(LearningField learningField, FieldtableType tableType)
        {
            // The table type chooses the target table, and the returned key becomes
            // learningField.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(learningField, GetCompressionType());
            var id = _proxy.InsertLearningField(payload, tableType);
            learningField.Id = id;
        }

        public void RemoveIgnoringField(int fieldId, int supplierId)
        {
            // Plain ids; AddIgnoringField is its counterpart and IgnoringFieldEnabled reads the
            // state.
            _proxy.RemoveIgnoringField(fieldId, supplierId);
        }

        public void AddIgnoringField(int fieldId, int supplierId)
        {
            // Plain ids; nothing comes back.
            _proxy.AddIgnoringField(fieldId, supplierId);
        }

        public StatisticMonitorResult GetSupplierMonitorResult(int id)
        {
            // One monitor result by id, unpacked and cast.
            var result = _proxy.GetSupplierMonitorResult(id);
            var monitorResult = (StatisticMonitorResult)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return monitorResult;
        }

        public CacheField GetCacheField(int fileId, int fieldId)
        {
            // One cache field selected by file and field id.
            var result = _proxy.GetCacheField(fileId, fieldId);
            var field = (CacheField)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return field;
        }

        public void DeleteTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            // The packed line item and the plain isProposal flag go to the service.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItem, GetCompressionType());
            _proxy.DeleteTrainedLineItemData(payload, isProposal);
        }

        public void DeleteTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            // The packed set data is sent; nothing is returned.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSetLineItemData, GetCompressionType());
            _proxy.DeleteTrainedLineItemSetLineItemData(payload);
        }

        public List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId)
        {
            // Set data of one trained line item, unpacked and cast.
            var result = _proxy.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItemId);
            var trainedLineItemSetLineItemDatas = (List<TrainedLineItemSetLineItemData>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return trainedLineItemSetLineItemDatas;
        }

        public void DeleteLookupRule(LookupRule rule)
        {
            // The packed rule is sent; nothing is returned.
            var payload = PayloadHelper.ObjectToCompressedBytes(rule, GetCompressionType());
            _proxy.DeleteLookupRule(payload);
        }

        public void InsertLookupRule(LookupRule rule)
        {
            // The new key from the service becomes rule.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(rule, GetCompressionType());
            var id = _proxy.InsertLookupRule(payload);
            rule.Id = id;
        }

        public void InsertCustomSetting(CustomSetting obj)
        {
            // ValidityContainer is copied into CiDbContentContainerForWeb before packing, since
            // that member carries the container across the service; without the copy the packed
            // setting would hold whatever web container it had before.
            obj.CiDbContentContainerForWeb = obj.ValidityContainer;
            var payload = PayloadHelper.ObjectToCompressedBytes(obj, GetCompressionType());
            var id = _proxy.InsertCustomSetting(payload);
            obj.Id = id;
        }

        public void DeleteCustomSetting(CustomSetting obj)
        {
            // Same copy as InsertCustomSetting before packing, so the service receives the current
            // container.
            obj.CiDbContentContainerForWeb = obj.ValidityContainer;
            var bytes = PayloadHelper.ObjectToCompressedBytes(obj, GetCompressionType());
            _proxy.DeleteCustomSetting(bytes);
        }

        public void UpdateCustomSetting(CustomSetting obj)
        {
            // Same copy before packing; no id is written back on update.
            obj.CiDbContentContainerForWeb = obj.ValidityContainer;
            var bytes = PayloadHelper.ObjectToCompressedBytes(obj, GetCompressionType());
            _proxy.UpdateCustomSetting(bytes);
        }

        public List<LearningField> GetNotReleasedLearningFields()
        {
            // Learning fields not yet released, in one payload.
            var result = _proxy.GetNotReleasedLearningFields();
            var item = (List<LearningField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return item;
        }

        public int GetCustomSettingsCountWithoutArchiveIdSet()
        {
            // Plain int count from the service.
            return _proxy.GetCustomSettingsCountWithoutArchiveIdSet();
        }

        public bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn)
        {
            // Plain bool; the comparison runs in the service.
            return _proxy.LastChangeOnChangedForCustomSettings(lastChangeOn);
        }

        public void ReleaseLearningFields(List<LearningField> fields, bool active, int releaseId)
        {
            // The whole list is packed as one payload while active and releaseId go plain.
            var payload = PayloadHelper.ObjectToCompressedBytes(fields, GetCompressionType());
            _proxy.ReleaseLearningFields(payload, active, releaseId);
        }

        public SupplierFingerprint GetSupplierFingerprintById(int id)
        {
            // One supplier fingerprint by id.
            var result = _proxy.GetSupplierFingerprintById(id);
            var supplierFingerprint = (SupplierFingerprint)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return supplierFingerprint;
        }

        public void InsertSupplierFingerprint(SupplierFingerprint fingerprint)
        {
            // The returned key becomes fingerprint.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            fingerprint.Id = _proxy.InsertSupplierFingerprint(payload);
        }

        public void UpdateSupplierFingerprint(SupplierFingerprint fingerprint)
        {
            // The packed fingerprint is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            _proxy.UpdateSupplierFingerprint(payload);
        }

        public void DeleteSupplierFingerprint(SupplierFingerprint fingerprint)
        {
            // The packed fingerprint is sent for deletion; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            _proxy.DeleteSupplierFingerprint(payload);
        }

        public void InsertFingerprint(IFingerprint fingerprint)
        {
            // Packed through the interface type; the returned key becomes fingerprint.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            fingerprint.Id = _proxy.InsertFingerprint(payload);
        }

        public void DeleteFingerprint(IFingerprint fingerprint)
        {
            // The packed fingerprint is sent for deletion.
            var payload = PayloadHelper.ObjectToCompressedBytes(fingerprint, GetCompressionType());
            _proxy.DeleteFingerprint(payload);
        }

        public int GetNewPriority()
        {
            // Plain int from the service.
            return _proxy.GetNewPriority();
        }

        public void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber,
            int clientId, int profileId, int senderFieldId, int newPrio)
        {
            // All seven values go plain; nothing comes back.
            _proxy.ChangePriority(stepCompletion, stepRecognition, supplierNumber, clientId, profileId,
                senderFieldId, newPrio);
        }

        public void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config)
        {
            // The config object goes through the service contract as is, without PayloadHelper
            // packing.
            _proxy.MoveDocumentsToRecognition(config);
        }

        public List<CacheField> GetNotReleasedCacheFields()
        {
            // Cache fields not yet released, in one payload.
            var result = _proxy.GetNotReleasedCacheFields();
            var item = (List<CacheField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return item;
        }

        public void ReleaseCacheFields(List<CacheField> fields, bool active, int releaseId)
        {
            // The whole list is packed as one payload, with active and releaseId plain.
            var payload = PayloadHelper.ObjectToCompressedBytes(fields, GetCompressionType());
            _proxy.ReleaseCacheFields(payload, active, releaseId);
        }

        public void UpdateTrained(string archiveId, bool trained)
        {
            // Archive id and flag go plain.
            _proxy.UpdateTrained(archiveId, trained);
        }

        public List<LearningField> GetAllLearningFields(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            // Overload that narrows to one field and maps to
            // GetAllLearningFieldsByFingerprintAndField.
            var result = _proxy.GetAllLearningFieldsByFingerprintAndField(fingerprintId, fieldId, tableType);
            var items = (List<LearningField>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public void DeleteCacheField(int fileId, int fieldId)
        {
            // Overload with plain ids, mapped to DeleteCacheFieldByIds; the other overload sends
            // the packed cache field.
            _proxy.DeleteCacheFieldByIds(fileId, fieldId);
        }

        public void DeleteSupplierFingerprintsBySupplierId(int supplierId)
        {
            // Plain supplier id; nothing comes back.
            _proxy.DeleteSupplierFingerprintsBySupplierId(supplierId);
        }

        public List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId)
        {
            // Supplier fingerprints of one supplier, unpacked and cast.
            var result = _proxy.GetSupplierFingerprintsForSupplier(supplierId);
            var fingerprints = (List<SupplierFingerprint>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprints;
        }

        public List<VariantFingerprint> GetVariantFingerprintIds(int supplierId)
        {
            // Variant fingerprints of one supplier, unpacked and cast.
            var result = _proxy.GetVariantFingerprintIds(supplierId);
            var fingerprints = (List<VariantFingerprint>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return fingerprints;
        }

        public List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId)
        {
            // All trained line items of a fingerprint in one payload.
            var result = _proxy.GetAllTrainedLineItemsForFingerprint(fingerprintId);
            var lineItems = (List<TrainedLineItem>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return lineItems;
        }

        public void UpdateTrained(string supplierNumber, int clientId, Profile profile, DocumentInputType documentInputType)
        {
            // Only profile.Id is sent, so profile must be non-null; maps to
            // UpdateTrainedBySupplierNumber.
            _proxy.UpdateTrainedBySupplierNumber(supplierNumber, clientId, profile.Id, documentInputType);
        }

        public void UpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult)
        {
            // The packed monitor result is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(supplierMonitorResult, GetCompressionType());
            _proxy.UpdateSupplierMonitorResult(payload);
        }

        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId)
        {
            // Plain int count from the service.
            return _proxy.GetCountOfTrainedLineItemsForFingerprintAndFile(fingerprintId, fileId);
        }

        public void SetLastRecognizedForTrainingOn(string archiveId)
        {
            // Plain archive id; nothing comes back.
            _proxy.SetLastRecognizedForTrainingOn(archiveId);
        }

        /// <summary>
        /// Gibt die Liste aller FormatAttached zurück die nach einem bestimmten Datum geändert wurden
        /// </summary>
        /// <param name="lastChangeOn">letzer Zeitpunkt der Abfrage</param>
        public List<FormatAttached> GetAttachedFormats(DateTime lastChangeOn)
        {
            // The time goes plain; the changed formats come back packed.
            var result = _proxy.GetAttachedFormats(lastChangeOn);
            var item = (List<FormatAttached>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return item;
        }

        public int GetProfileIdByArchiveId(string archiveId)
        {
            // Plain int from the service.
            var result = _proxy.GetProfileIdByArchiveId(archiveId);
            return result;
        }

        public string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId)
        {
            // Plain string from the service.
            var result = _proxy.GetCustomerSupplierNumberForArchiveId(archiveId, profileId);
            return result;
        }

        public StatisticMonitorResult GetSupplierMonitorResult(string externalNumber, int clientId, AddressType addressType,
            int profileId)
        {
            // Overload keyed by number, client, address type and profile; maps to
            // GetSupplierMonitorResultByNumber.
            var result = _proxy.GetSupplierMonitorResultByNumber(externalNumber, clientId, addressType, profileId);
            var monitorResult = (StatisticMonitorResult)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return monitorResult;
        }

        public Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId,
            int tableId)
        {
            // The reply is a packed dictionary of trained line items grouped by int key.
            var result = _proxy.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);
            var items = (Dictionary<int, List<TrainedLineItem>>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return items;
        }

        public void InsertTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            // The returned key becomes trainedLineItemSet.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSet, GetCompressionType());
            trainedLineItemSet.Id = _proxy.InsertTrainedLineItemSet(payload);
        }

        public void DeleteTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            // The packed set is sent for deletion.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSet, GetCompressionType());
            _proxy.DeleteTrainedLineItemSet(payload);
        }

        public void UpdateTrainedLineItemSet(TrainedLineItemSet trainedLineItemSet)
        {
            // The packed set is sent; no id is written back.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSet, GetCompressionType());
            _proxy.UpdateTrainedLineItemSet(payload);
        }

        public void InsertTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            // isProposal goes plain, and the returned key becomes trainedLineItem.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItem, GetCompressionType());
            trainedLineItem.Id = _proxy.InsertTrainedLineItemData(payload, isProposal);
        }

        public void UpdateTrainedLineItemData(TrainedLineItem trainedLineItem, bool isProposal)
        {
            // The packed item and flag are sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItem, GetCompressionType());
            _proxy.UpdateTrainedLineItemData(payload, isProposal);
        }

        public void InsertTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            // The returned key becomes trainedLineItemSetLineItemData.Id.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSetLineItemData, GetCompressionType());
            trainedLineItemSetLineItemData.Id = _proxy.InsertTrainedLineItemSetLineItemData(payload);
        }

        public void UpdateTrainedLineItemSetLineItemData(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            // The packed data is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(trainedLineItemSetLineItemData, GetCompressionType());
            _proxy.UpdateTrainedLineItemSetLineItemData(payload);
        }

        public void DeleteAttachedFormat(FormatAttached format)
        {
            // The packed format is sent for deletion.
            var payload = PayloadHelper.ObjectToCompressedBytes(format, GetCompressionType());
            _proxy.DeleteAttachedFormat(payload);
        }

        public List<IValueList> GetValueLists()
        {
            // Cast to a list of the IValueList interface, so the concrete list types inside the
            // payload may vary.
            var result = _proxy.GetValueLists();
            var valueLists = (List<IValueList>)PayloadHelper.CompressedBytesToObject(result, GetCompressionType(), false);
            return valueLists;
        }

        /// <summary>
        /// From here many methods call PayloadHelper.GetDefault() directly instead of
        /// GetCompressionType; since that helper only returns GetDefault(), the engine is the same.
        /// </summary>
        public List<User> GetAllUsers()
        {
            var result = _proxy.GetAllUsers();
            var users = (List<User>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return users;
        }

        public void InsertPermission(Permissions permission)
        {
            // The packed permission is sent; no id is written back.
            var payload = PayloadHelper.ObjectToCompressedBytes(permission, PayloadHelper.GetDefault());
            _proxy.InsertPermission(payload);
        }

        public List<Permission> GetAllPermissions()
        {
            // All permissions, two-argument unpack.
            var result = _proxy.GetAllPermissions();
            var permissions = (List<Permission>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return permissions;
        }

        public int GetPermissionId(Permissions permission)
        {
            // The whole permission object is packed to ask for its id, which comes back as a plain
            // int.
            var payload = PayloadHelper.ObjectToCompressedBytes(permission, PayloadHelper.GetDefault());
            var result = _proxy.GetPermissionId(payload);
            return result;
        }

        public Permissions GetPermission(int permissionId)
        {
            // One permission set by id, two-argument unpack.
            var result = _proxy.GetPermission(permissionId);
            var fingerprint = (Permissions)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return fingerprint;
        }

        public List<UserGroup> GetAllGroups()
        {
            // All user groups, two-argument unpack.
            var result = _proxy.GetAllGroups();
            var userGroups = (List<UserGroup>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return userGroups;
        }

        public void GetUsersForGroup(UserGroup userGroup)
        {
            // Returns nothing: the group is sent packed, the service's filled copy is unpacked,
            // and each assigned user id is added to the caller's userGroup, so the argument is
            // what changes.
            var payload = PayloadHelper.ObjectToCompressedBytes(userGroup, PayloadHelper.GetDefault());
            var result = _proxy.GetUsersForGroup(payload);
            var group = (UserGroup)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());

            foreach (var id in group.GetAssignedUserIds())
            {
                userGroup.UnsaveAddRegisteredUser(id);
            }
        }

        public void GetPermissionsForGroup(UserGroup userGroup)
        {
            // Also fills the caller's object: client permissions from the returned copy are
            // granted first, then plain permissions, each with true as the second argument.
            var payload = PayloadHelper.ObjectToCompressedBytes(userGroup, PayloadHelper.GetDefault());
            var result = _proxy.GetPermissionsForGroup(payload);
            var group = (UserGroup)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());

            foreach (var clientPermission in group.GetClientPermissionsList())
            {
                userGroup.GrantGroupClientPermission(clientPermission, true);
            }

            foreach (var permission in group.GetPermissionsList())
            {
                userGroup.GrantGroupPermission(permission, true);
            }
        }

        public List<string> GetAllGroupNames()
        {
            // Plain string array copied into a List.
            var result = _proxy.GetAllGroupNames();
            return result.ToList();
        }

        public List<string> GetAllUserNames()
        {
            // Plain string array copied into a List.
            var result = _proxy.GetAllUserNames();
            return result.ToList();
        }

        public void UpdateStatisticServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument)
        {
            // The packed document is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(statisticServiceQueueDocument, PayloadHelper.GetDefault());
            _proxy.UpdateStatisticServiceQueueDocument(payload);
        }

        public void DeleteQueueEntry(StatisticServiceQueue queue)
        {
            // The packed queue entry is sent for deletion.
            var payload = PayloadHelper.ObjectToCompressedBytes(queue, PayloadHelper.GetDefault());
            _proxy.DeleteQueueEntry(payload);
        }

        public TrainedLineItem GetTrainedLineItem(int id)
        {
            // One trained line item by id, two-argument unpack.
            var result = _proxy.GetTrainedLineItem(id);
            var item = (TrainedLineItem)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return item;
        }

        public void DeleteTrainedLineItemDataForTable(int tableId)
        {
            // Plain table id; nothing comes back.
            _proxy.DeleteTrainedLineItemDataForTable(tableId);
        }

        public void GetGroupsForUser(User user)
        {
            // The packed user is sent and only UserGroups from the returned copy replaces the one
            // on the caller's user; other members stay as they were.
            var payload = PayloadHelper.ObjectToCompressedBytes(user, PayloadHelper.GetDefault());
            var result = _proxy.GetGroupsForUser(payload);
            var item = (User)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            user.UserGroups = item.UserGroups;
        }

        public string GetStoredPassword(string userName)
        {
            // The user name goes plain and the stored string comes back as is.
            return _proxy.GetStoredPassword(userName);
        }

        public List<int> GetGroupsForUser(int userId)
        {
            // Overload by id: a plain int array of group ids, copied into a List.
            return _proxy.GetGroupsForUserById(userId).ToList();
        }

        public List<int> GetPermissionsForGroups(List<int> userGroupIds)
        {
            // userGroupIds must be non-null; the permission ids come back as a plain array.
            return _proxy.GetPermissionsForGroups(userGroupIds.ToArray()).ToList();
        }

        public List<int> GetGroupClientPermissions(int userGroupId, int clientId)
        {
            // Plain ids out and a plain int array back, copied into a List.
            return _proxy.GetGroupClientPermissions(userGroupId, clientId).ToList();
        }

        public List<EmailAddress> GetAddressWhitelist()
        {
            // The whitelist comes back packed and uses the two-argument unpack.
            var result = _proxy.GetAddressWhitelist();
            var emailAddresses = (List<EmailAddress>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return emailAddresses;
        }

        public List<EmailAddress> GetAddressBlacklist()
        {
            // The blacklist comes back packed and uses the two-argument unpack.
            var result = _proxy.GetAddressBlacklist();
            var emailAddresses = (List<EmailAddress>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return emailAddresses;
        }

        public void InsertOrUpdateTablesStatisticConfiguration(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            // The service's returned id is written onto the configuration on both insert and
            // update, so the caller always holds the id the service reports.
            var payload = PayloadHelper.ObjectToCompressedBytes(tablesStatisticConfiguration, PayloadHelper.GetDefault());
            var id = _proxy.InsertOrUpdateTablesStatisticConfiguration(payload);
            tablesStatisticConfiguration.Id = id;
        }

        public void DeleteTablesStatisticConfiguration(TablesStatisticConfiguration tablesStatisticConfiguration)
        {
            // The packed configuration is sent for deletion.
            var payload = PayloadHelper.ObjectToCompressedBytes(tablesStatisticConfiguration, PayloadHelper.GetDefault());
            _proxy.DeleteTablesStatisticConfiguration(payload);
        }

        public List<FileLoadFile> GetTrainedFiles(int clientId, AddressType addressType, int profileId, string supplierNumber)
        {
            // Trained files for one supplier number, two-argument unpack.
            var container = _proxy.GetTrainedFiles(clientId, addressType, profileId, supplierNumber);
            var compressionEngine = PayloadHelper.GetDefault();
            List<FileLoadFile> item = (List<FileLoadFile>)PayloadHelper.CompressedBytesToObject(container, compressionEngine);
            return item;
        }

        public void UpdateLookupRulePriority(LookupRule rule)
        {
            // The whole rule is packed even though the operation concerns its priority.
            var payload = PayloadHelper.ObjectToCompressedBytes(rule, PayloadHelper.GetDefault());
            _proxy.UpdateLookupRulePriority(payload);
        }

        public void UpdateLookupRule(LookupRule rule)
        {
            // The packed rule is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(rule, PayloadHelper.GetDefault());
            _proxy.UpdateLookupRule(payload);
        }

        public void EnableAllSupplierWarnings()
        {
            // No arguments and no reply; only an exception signals failure.
            _proxy.EnableAllSupplierWarnings();
        }

        public List<LogEntry> GetLogEntriesByArchiveId(string archiveId, string stationName)
        {
            // Archive id and station name go plain; entries come back packed.
            var result = _proxy.GetLogEntriesByArchiveId(archiveId, stationName);
            var logentries = (List<LogEntry>)PayloadHelper.CompressedBytesToObject(result, PayloadHelper.GetDefault());
            return logentries;
        }

        public void UpdateDocument(Document document)
        {
            // The packed document is sent; nothing comes back.
            var payload = PayloadHelper.ObjectToCompressedBytes(document, GetCompressionType());
            _proxy.UpdateDocument(payload);
        }

        public void InsertDocument(Document document)
        {
            // The packed document is sent and, unlike most inserts, no id is written back.
            var payload = PayloadHelper.ObjectToCompressedBytes(document, GetCompressionType());
            _proxy.InsertDocument(payload);
        }

        // The web-connection service offers no calls for training folders and none for the check
        // without client and sender, so these cannot be carried out through it.
        public void InsertTrainingsFolder(valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            throw new NotSupportedException("InsertTrainingsFolder is not offered by the WebConnectionService.");
        }

        public void UpdateTrainingsFolder(valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            throw new NotSupportedException("UpdateTrainingsFolder is not offered by the WebConnectionService.");
        }

        public valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder GetTrainingsFolderById(int id)
        {
            throw new NotSupportedException("GetTrainingsFolderById is not offered by the WebConnectionService.");
        }

        public valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder GetTrainingsFolderByName(string name)
        {
            throw new NotSupportedException("GetTrainingsFolderByName is not offered by the WebConnectionService.");
        }

        /// <summary>
        /// Callers that need the check go through MustRecognizeDocuments, which passes client id
        /// and sender number to the service.
        /// </summary>
        public List<string> MustRecognize(List<string> archiveIds)
        {
            throw new NotSupportedException("MustRecognize without client and sender is not offered by the WebConnectionService.");
        }
    }
}
