/*
 * Serves field definitions from a shared in-memory cache that is backed by the database, and also
 * handles field groups, per-field QA levels and turning trained line items into line item tables.
 * Most read paths call InitCache first. InitCache reloads every field, with its field types, fixed
 * values and value lists, when it is forced or when the cache decides the database has changed;
 * the answer then comes from EntityCache.Fields. A lookup that misses the cache falls back to
 * loading one field from the database through InitField, which also writes the result into the
 * cache. Write operations open their own unit of work, change repository rows in a fixed order,
 * update or clear the affected caches and commit at the end; any exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Implements IFieldService on top of ServiceBase, whose CreateUnitOfWork, RepositoryFactory,
    /// ServiceFactory and EntityCache members are used throughout. The static fields below are
    /// shared by every instance in the process, so a flag or list entry set through one instance is
    /// seen by all others.
    /// </summary>
    public class FieldService : Core.ServiceBase.ServiceBase, IFieldService
    {
        #region Fields

        /// <summary>
        /// One logger for the type. Nearly every public method logs caught exceptions here before
        /// rethrowing them.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldService));

        /// <summary>
        /// Names that GetField(string) searched for in the database without finding a row. It is
        /// consulted only after the cache has no field with that Name; a listed name then makes
        /// GetField(string) return null without a query. This class adds entries but never removes
        /// any, and the list is a plain List shared across threads.
        /// </summary>
        public static List<string> missingFieldsInDatabase = new List<string>();
        /// <summary>
        /// Read by InitCache. When false, a reload caches the bare field rows without field types,
        /// fixed values or value lists, and the per-field value list queries are skipped.
        /// </summary>
        public static bool LoadValueListsAndFieldTypes = true;

        /// <summary>
        /// Used only by ToTable, so that one table build runs at a time across all instances.
        /// </summary>
        private static volatile object _lock = new object();

        #endregion Fields

        #region Methods

        #region Public Methods

        /// <summary>
        /// Returns a new list after InitCache has had its chance to reload. The Field objects in it
        /// are the cached instances, so changing one changes what every other caller sees.
        /// </summary>
        public List<Field> GetFields()
        {
            InitCache();
            List<Field> ret = EntityCache.Fields.Values.ToList();
            return ret;
        }

        /// <summary>
        /// Ids missing from the cache are skipped silently, and input order is kept. For example,
        /// ids [3, 99, 5] with 99 unknown return the fields for 3 and 5. Unlike GetField(int),
        /// there is no database fallback for the missing ids.
        /// </summary>
        public List<Field> GetFields(IEnumerable<int> fieldIds)
        {
            if (fieldIds == null)
            {
                throw new ArgumentNullException(nameof(fieldIds));
            }
            InitCache();
            var ret = new List<Field>();
            foreach (var fieldId in fieldIds)
            {
                if (EntityCache.Fields.ContainsKey(fieldId))
                {
                    Field field = EntityCache.Fields[fieldId];
                    ret.Add(field);
                }
            }

            return ret;
        }

        /// <summary>
        /// Non-throwing wrapper. An id of zero or below returns null without any lookup. Any
        /// exception from GetField, including the one for an id that has no database row, is logged
        /// as an error and turned into null.
        /// </summary>
        public Field TryGetField(int fieldId)
        {
            if (fieldId <= 0)
            {
                return null;
            }
            try
            {
                return GetField(fieldId);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Resolves one field by id, from the cache first and the database second. A non-positive
        /// id throws ArgumentNullException. An id absent from the database throws
        /// InvalidDataException after it is logged, so this method never returns null.
        /// </summary>
        public Field GetField(int fieldId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            Field ret = null;
            
            // In updater mode, or when completion cache reloading is disabled, a cache hit is
            // returned before InitCache runs. Fields that are already cached therefore cost no
            // reload check and no query.
            if (Core.ServiceBase.ServiceBase.IsUpdater || Core.ServiceBase.ServiceBase.DisableOftenUsedCompletionCacheReloading)
            {
               if (EntityCache.Fields.ContainsKey(fieldId))
                {
                    ret = EntityCache.Fields[fieldId];
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }

            // On all other paths the cache may reload first, so the lookup below sees current
            // data.
            InitCache();

            // On a cache miss, the single row is loaded and InitField attaches fixed values, field
            // types and value lists and adds the field to the cache. The next call for this id is
            // then a cache hit.
            if (!EntityCache.Fields.ContainsKey(fieldId))
            {
                try
                {
                    using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                    Field field = fieldRepository.GetField(fieldId);
                    if (field != null)
                    {
                        ret = InitField(fieldRepository, uow, field, true);
                    }
                    else
                    {
                        // A missing row ends here. The catch below logs the InvalidDataException
                        // and rethrows it, and the unit of work is not committed.
                        string message = string.Format("Ein Feld mit der Id '{0}' existiert nicht", fieldId);
                        throw new InvalidDataException(message);
                    }
                    uow.Commit();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }

            }
            else
            {
                ret = EntityCache.Fields[fieldId];
            }

            // Guards against a null value stored under the id in the cache, which the ContainsKey
            // check alone does not exclude.
            if (ret == null)
                throw new ArgumentException("Zur Id " + fieldId + " konnte kein Feld gefunden werden.");

            return ret;
        }

        /// <summary>
        /// Public entry point. It wraps the four-argument InitField in its own AdoNet unit of work
        /// and always loads field types and value lists. The passed object itself is completed and
        /// becomes the cached instance.
        /// </summary>
        public void InitField(Field field)
        {
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                InitField(fieldRepository, uow, field, true);
                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Completes a field read from the repository and stores it in the cache under its id.
        /// Fixed values are always loaded; field types and value lists only when the flag is true.
        /// Field types are added to the existing FieldTypes collection rather than replacing it.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantArgumentDefaultValue")]
        public Field InitField(IFieldRepository fieldRepository, IUnitOfWork uow, Field field, bool loadFieldTypesAndValueLists)
        {
            ICIService ciService = ServiceFactory.Get<ICIService>(uow);

            Dictionary<int, string> fixedValues = fieldRepository.GetFixedValues(field.Id);
            field.SetFixedValue(fixedValues);
            if (loadFieldTypesAndValueLists)
            {
                // Relation rows supply field type ids, and each one is resolved through
                // IFieldTypeService. Ids it cannot resolve come back as null and are dropped
                // without logging, unlike in InitCache.
                List<int> fieldTypeRelations = fieldRepository.GetFieldTypeRelations(field);
                IFieldTypeService _fieldTypeService = ServiceFactory.Get<IFieldTypeService>(uow);
                foreach (var fieldTypeRelation in fieldTypeRelations)
                {
                    FieldType fieldType = _fieldTypeService.GetFieldtype(fieldTypeRelation);
                    if (fieldType != null)
                        field.FieldTypes.Add(fieldType);
                }

                InitializeValueListsOnField(field);
            }

            // The cache entry is written only after all loading has finished, so an exception
            // above leaves the cache unchanged.
            EntityCache.Fields.AddOrReplace(field.Id, field);
            return field;
        }

        /// <summary>
        /// Replaces field.ValueListIds and field.ValueLists with the database state and stamps
        /// LastValueListLoad. InitField, InitCache and GetFieldFromDatabase all route value list
        /// loading through here.
        /// </summary>
        public void InitializeValueListsOnField(Field field)
        {
            // Returns early when the field already has value lists that were loaded more than one
            // second ago. Example: loaded at 10:00:00 and called at 10:00:05, 10:00:01 is earlier
            // than now, so nothing is reloaded. A field with no lists, or with lists loaded within
            // the last second, goes on to reload.
            if (field.ValueLists != null && field.ValueLists.Any())
            {
                if (field.LastValueListLoad.AddSeconds(1) < DateTime.Now)
                {
                    return;
                }
            }
            using IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql);

            IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
            List<int> valueListIdList = fieldRepository.GetFieldValueListIds(field);
            field.ValueListIds = valueListIdList;
            // The list is replaced with a new one before loading. An id whose value list fails to
            // load stays in ValueListIds but gets no entry in ValueLists, so the two can differ in
            // length.
            field.ValueLists = new List<IValueList>();
            if (valueListIdList.Any())
            {
                IValueListService valueListService = ServiceFactory.Get<IValueListService>(uow);
                foreach (int valueListId in valueListIdList)
                {
                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    IValueList valueList = null;
                    // A failure on one value list is logged and skipped so that the others still
                    // load. Each list is requested as the non-import variant, including its max
                    // value.
                    try
                    {
                        const bool forImport = false;
                        const bool containsMaxValue = true;
                        valueList = valueListService.GetValueList(valueListId, forImport, containsMaxValue);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }

                    if (valueList != null)
                    {
                        field.ValueLists.Add(valueList);
                    }

                    sw.Stop();

                    // Per-list timing is written only when debug logging is on or on a developer
                    // machine, and then at info level.
                    if (_log.IsDebugEnabled || DebugTools.IsDeveloperPC())
                    {
                        _log.InfoFormat("Load ValueList #{0} for {1} in {2}ms", valueListId, field.Name, sw.Elapsed.TotalMilliseconds);
                    }
                }
            }
            uow.Commit();
            // Set after the commit. The early-return check at the top of this method compares
            // against this time.
            field.LastValueListLoad = DateTime.Now;
        }

        /// <summary>
        /// Chooses by id. Zero or below means the field is not stored yet and goes to Insert, with
        /// its duplicate-name checks; a positive id goes to Update.
        /// </summary>
        public void InsertOrUpdate(Field field)
        {
            if (field.ValueType.ValueType == FieldValueType.Value.ValueList)
            {
            }
            if (field.Id <= 0)
            {
                Insert(field);
            }
            else
            {
                Update(field);
            }
        }

        /// <summary>
        /// Non-throwing wrapper for the name lookup. Failures are logged as warnings, not errors as
        /// in TryGetField(int), and return null. A name absent from the database already returns
        /// null without any exception.
        /// </summary>
        public Field TryGetField(string fieldName)
        {
            try
            {
                return GetField(fieldName);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
                return null;

            }
        }

        /// <summary>
        /// Matches the name as an internal name first, ignoring case, and then against Name with
        /// ordinal, case-sensitive comparison. For example, 'Gross' finds a field whose
        /// InternalName is 'GROSS' before any field whose Name is 'Gross'. Unlike GetField(int), a
        /// name with no row returns null instead of throwing.
        /// </summary>
        public Field GetField(string fieldName)
        {
            // Null or empty names throw ArgumentNullException.
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException(nameof(fieldName));
            }

            Field ret = null;

            InitCache();
            
            ret = GetFieldByInternalName(fieldName);
            if (ret != null) return ret;

            if (!EntityCache.Fields.Values.Any(v => v.Name.Equals(fieldName, StringComparison.Ordinal)))
            {
                try
                {
                    // A name already known to be missing returns null at once, skipping the
                    // database round trip.
                    if (missingFieldsInDatabase.Contains(fieldName))
                    {
                        return null;
                    }

                    using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    Field field = fieldRepository.GetField(fieldName);

                    if (field != null)
                    {
                        const bool loadFieldTypesAndValueLists = true;
                        ret = InitField(fieldRepository, uow, field, loadFieldTypesAndValueLists);
                    }
                    else
                    {
                        // A name with no row is remembered so repeated lookups stay cheap. The
                        // unit of work is still committed.
                        missingFieldsInDatabase.Add(fieldName);
                    }

                    uow.Commit();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            else
            {
                // The Any check above found a match with the same comparison, so this returns the
                // first cached field with that Name. When two fields share a Name, the cache's
                // enumeration order decides which one is returned.
                ret = EntityCache.Fields.Values.First(v => v.Name.Equals(fieldName, StringComparison.Ordinal));
            }
            return ret;
        }

        /// <summary>
        /// Stores a new field with its fixed values, field type relations and value list links,
        /// caches it, creates its default display-setting container and raises OnFieldCreated. A
        /// Name already in use, in the cache or in the database, throws InvalidOperationException.
        /// </summary>
        public void Insert(Field field)
        {
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }
            // This comparison uses string.Equals, which is ordinal and case-sensitive. Insert does
            // not call InitCache, so the cache check alone could miss names; the database name
            // list is checked next for that reason.
            if (EntityCache.Fields.Values.Any(v => v.Name.Equals(field.Name)))
            {
                string message = string.Format("Ein Feld mit dem Namen '{0}' existiert bereits", field.Name);
                throw new InvalidOperationException(message);
            }
            if (GetAllFieldNames().Contains(field.Name))
            {
                string message = string.Format("Ein Feld mit dem Namen '{0}' existiert bereits", field.Name);
                throw new InvalidOperationException(message);
            }
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                // The calls that follow key on field.Id, so it must hold the stored id once
                // InsertField returns.
                fieldRepository.InsertField(field);
                fieldRepository.InsertFixedValues(field.Id, field.GetAllFixedValues());
                // Resets the field's added-values tracking after GetAllFixedValues has been
                // written, so those values are no longer pending.
                field.ResetFixedValuesAdded();

                foreach (FieldType fieldType in field.FieldTypes)
                {
                    fieldRepository.InsertFieldTypeRelation(field, fieldType);
                }
                // The loop variable is typed ValueList, so each IValueList in field.ValueLists is
                // cast. An entry of another implementation throws InvalidCastException.
                foreach (ValueList valueList in field.ValueLists)
                {
                    fieldRepository.InsertFieldValueList(field, valueList);
                }

                // The field is cached, given its container and announced through OnFieldCreated,
                // all before uow.Commit. Listeners can therefore see it while the unit of work is
                // still open.
                EntityCache.Fields.AddOrReplace(field.Id, field);

                var cfv = ServiceFactory.Get<ICompletionFieldBehaviorService>(uow);
                // Every new field gets an empty DoctypeDisplaySettingContainer keyed by its id.
                // Both GetDisplayName overloads later read this container per doctype.
                cfv.Insert(new DoctypeDisplaySettingContainer() { FieldId = field.Id });

                EventManager.OnFieldCreated(field);

                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads every field name straight from the database in its own unit of work. Insert uses
        /// it because that method does not refresh the cache.
        /// </summary>
        private List<string> GetAllFieldNames()
        {
            List<string> ret = new List<string>();
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                ret = fieldRepository.GetAllFieldNames();

                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Removes a field and everything that refers to it. The order is: field results, lookups,
        /// fixed values, file states, production quotas, CI objects, QA levels, profile settings,
        /// doctype links, field type and value list links, completion behaviour and learning table
        /// fields. The field row itself is deleted last, and the caches are cleared after that.
        /// </summary>
        public void DeleteField(Field field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);
                IResultService resultService = ServiceFactory.Get<IResultService>(uow);
                ICIService ciService = ServiceFactory.Get<ICIService>(uow);
                IValueListService valueListService = ServiceFactory.Get<IValueListService>(uow);
                ICompletionFieldBehaviorService cmfService = ServiceFactory.Get<ICompletionFieldBehaviorService>(uow);
                ILearningFieldService learningFieldService = ServiceFactory.Get<ILearningFieldService>(uow);
                IDoctypeService doctypeService = ServiceFactory.Get<IDoctypeService>(uow);

                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                IFileRepository fileRepository = RepositoryFactory.Get<IFileRepository>(uow);
                ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);
                resultService.DeleteFieldResultsForField(field.Id);
                resultService.SetFinalResultFieldNull(field.Id);
                fieldRepository.DeleteFieldFromLookups(field.Id);
                fieldRepository.DeleteFixedValuesByField(field.Id);
                fileRepository.DeleteFileFieldStateByField(field.Id);
                testsetRepository.DeleteProductionQuotas(field.Id);

                CiDbContentContainer container = new CiDbContentContainer { FieldId = field.Id };
                // CI objects are removed twice with the same container: once with the default call
                // and once with forValue set to false. This covers both kinds the service
                // separates by that flag.
                ciService.DeleteCiObjects(container);
                ciService.DeleteCiObjects(container, forValue: false);

                // UnsetQaLevel opens its own unit of work rather than using uow.
                UnsetQaLevel(field.Id);

                // Clears references to the field's InternalName from the default profile's custom
                // settings and saves that profile.
                UpdateCustomSettingsWithFieldReferences(field);

                doctypeService.DeleteDoctypeFieldsForField(field.Id);

                fieldRepository.DeleteFieldTypeRelations(field);
                // This field's own value list links are removed before the loop below. A count of
                // zero from GetFieldIdsByValueListId therefore means no other field still uses the
                // list, and only then is the list deleted.
                fieldRepository.DeleteFieldValueLists(field);
                //
                // Delete Valuelists only if they arent used my other fields
                //
                foreach (IValueList valueList in field.ValueLists)
                {
                    // Explicit cast to ValueList to reach its Id, so another IValueList
                    // implementation throws InvalidCastException. Only lists with a positive Id
                    // are checked and possibly deleted.
                    ValueList vl = (ValueList)valueList;
                    if (vl.Id > 0)
                    {
                        System.Collections.Generic.List<int> fieldIds = fieldRepository.GetFieldIdsByValueListId(vl.Id);
                        if (fieldIds.Count == 0)
                        {
                            valueListService.DeleteValueList(vl);
                        }
                    }
                }
                cmfService.DeleteAllForField(field.Id);
                learningFieldService.DeleteFieldTableFields(field.Id);
                fieldRepository.DeleteField(field);

                // Remove field from DoctypeFieldsCache
                EntityCache.DoctypeFields.Clear();
                // Remove field from DoctypesCache
                EntityCache.Doctypes.Clear();

                // The two doctype caches above are emptied entirely, not only for this field. The
                // field is then dropped from the field cache and OnFieldDeleted is raised, both
                // before the commit.
                EntityCache.Fields.Remove(field.Id);
                EventManager.OnFieldDeleted(field);

                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Works only on the default profile. The master-data global setting is a
        /// semicolon-separated list of internal names. The name is removed by plain substring
        /// replacement and the resulting double separator is collapsed, so 'A;B;C' without 'B'
        /// becomes 'A;;C' and then 'A;C'. Removing the first or last entry leaves a separator at
        /// that end: 'A;B' without 'A' gives ';B'.
        /// </summary>
        private void UpdateCustomSettingsWithFieldReferences(Field field)
        {
            IProfileService profileService = Ninject.ResolutionExtensions.Get<IProfileService>(Kernel.Instance);

            Profile profile = profileService.GetDefaultProfile();

            //
            // handle fields in StatusBox Settings
            //

            string fieldNamesToCheck = profile.GetCustomSettingText(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS);
            if (fieldNamesToCheck != null)
            {
                fieldNamesToCheck = fieldNamesToCheck.Replace(field.InternalName, string.Empty).Replace(";;",";");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, fieldNamesToCheck);
            }

            // Each of the ten document monitor slots that holds this field's internal name is
            // emptied.
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME);
            RemoveDocumentMonitorCustomFieldReference(field.InternalName, profile, ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME);


            // Runs after every slot has been cleared so it sees the final state. The profile is
            // then persisted once, with all changes together.
            DisableCustomFieldsIfNoCustomFieldIsSet(profile);

            // persist all changes
            profileService.Update(profile);
        }

        /// <summary>
        /// A setting that is null or names a different field is left unchanged. A match, compared
        /// ignoring case, is set to the empty string rather than removed.
        /// </summary>
        private static void RemoveDocumentMonitorCustomFieldReference(string internalNameOfFieldToRemove, Profile profile, string internalNameCustomSetting)
        {
            string fieldNameToCheck = profile.GetCustomSettingText(internalNameCustomSetting);
            if (fieldNameToCheck != null && fieldNameToCheck.Equals(internalNameOfFieldToRemove, StringComparison.OrdinalIgnoreCase))
            {
                profile.SetCustomSettingValue(internalNameCustomSetting, string.Empty);
            }

        }

        /// <summary>
        /// Turns the custom info field feature off when all ten slots are null or empty, for
        /// example after deleting the only configured field. It never switches the feature on, so a
        /// profile with at least one slot set keeps its current flag.
        /// </summary>
        private static void DisableCustomFieldsIfNoCustomFieldIsSet(Profile profile)
        {
            string internalNameCustomSetting1 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME);
            string internalNameCustomSetting2 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME);
            string internalNameCustomSetting3 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME);
            string internalNameCustomSetting4 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME);
            string internalNameCustomSetting5 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME);
            string internalNameCustomSetting6 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME);
            string internalNameCustomSetting7 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME);
            string internalNameCustomSetting8 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME);
            string internalNameCustomSetting9 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME);
            string internalNameCustomSetting10 = profile.GetCustomSettingText(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME);

            if (string.IsNullOrEmpty(internalNameCustomSetting1) &&
                string.IsNullOrEmpty(internalNameCustomSetting2) &&
                string.IsNullOrEmpty(internalNameCustomSetting3) &&
                string.IsNullOrEmpty(internalNameCustomSetting4) &&
                string.IsNullOrEmpty(internalNameCustomSetting5) &&
                string.IsNullOrEmpty(internalNameCustomSetting6) &&
                string.IsNullOrEmpty(internalNameCustomSetting7) &&
                string.IsNullOrEmpty(internalNameCustomSetting8) &&
                string.IsNullOrEmpty(internalNameCustomSetting9) &&
                string.IsNullOrEmpty(internalNameCustomSetting10))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_ENABLE_CUSTOMINFOFIELDS, false);
            }
        }

        /// <summary>
        /// Writes a changed field back. Value list links are diffed against the database, field
        /// type relations are rewritten only when they changed, and pending fixed-value changes are
        /// applied. The cache entry is then replaced with this instance, all in one AdoNet unit of
        /// work.
        /// </summary>
        public void Update(Field field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.AdoNet);

                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                const bool amendCIAIfFieldOptionsChanges = true;

                IValueListService valueListService = ServiceFactory.Get<IValueListService>(uow);
                List<int> currentValueListIds = fieldRepository.GetFieldValueListIds(field);
                // Diff example: database links [1, 2] and field.ValueListIds [2, 3]. Link 1 is
                // deleted, and value list 1 itself when no field still uses it; link 3 is
                // inserted; link 2 is untouched.
                foreach (int valueListId in currentValueListIds)
                {
                    if (!field.ValueListIds.Contains(valueListId))
                    {
                       
                        // The link must be removed before the usage count is taken, so the count
                        // no longer includes this field.
                        fieldRepository.DeleteFieldValueList(field.Id, valueListId);
                        //
                        // Delete Valuelists only if they arent used my other fields
                        //
                        System.Collections.Generic.List<int> fieldIds = fieldRepository.GetFieldIdsByValueListId(valueListId);
                        if (fieldIds.Count == 0)
                        {
                            valueListService.DeleteValueList(valueListId);
                        }
                    }
                }
                foreach (int valueListId in field.ValueListIds)
                {
                    if (!currentValueListIds.Contains(valueListId))
                        fieldRepository.InsertFieldValueList(field.Id, valueListId);
                }

                // UpdateField runs after the link changes and before the field type and
                // fixed-value steps, all inside the same unit of work.
                fieldRepository.UpdateField(field);

                // An empty FieldTypes collection is only logged as an error. It leaves the stored
                // relations as they are instead of deleting them all.
                if (field.FieldTypes.Any())
                {
                    List<int> currentFieldTypeList = fieldRepository.GetFieldTypeRelations(field);
                    List<int> newFieldTypeList = field.FieldTypes.Select(x => x.Id).ToList();
                    // Relations are rewritten only when ListOfIdsEqual reports a difference
                    // between the new ids and the stored ones. In that case all relations are
                    // deleted and reinserted from field.FieldTypes.
                    bool fieldTypesHaveChanged = !newFieldTypeList.ListOfIdsEqual(currentFieldTypeList);
                    if (fieldTypesHaveChanged)
                    {
                        fieldRepository.DeleteFieldTypeRelations(field);
                        foreach (FieldType fieldType in field.FieldTypes)
                        {
                            fieldRepository.InsertFieldTypeRelation(field, fieldType);
                        }
                    }
                }
                else
                {
                    _log.Error("No FieldTypeFields for " + field.InternalName + " set!");
                }

                // Pending fixed-value changes are applied in the order delete, update, insert. All
                // three trackers are then reset so the next Update starts with nothing pending.
                fieldRepository.DeleteFixedValues(field.Id, field.GetFixedValuesToDelete());
                fieldRepository.UpdateFixedValues(field.Id, field.GetFixedValuesToUpdate());
                fieldRepository.InsertFixedValues(field.Id, field.GetFixedValuesToAdd());

                field.ResetFixedValuesAdded();
                field.ResetFixedValuesDeleted();
                field.ResetFixedValuesUpdated();

                // Uses the single-argument AddOrReplace, unlike the (id, field) form used
                // elsewhere in this class.
                EntityCache.Fields.AddOrReplace(field);

                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes fixed values through the single-argument repository overload with the given id,
        /// in a LinqToSql unit of work. The field cache is not touched, so cached fields keep their
        /// fixed values until the next reload.
        /// </summary>
        public void DeleteFixedValues(int fingerprintId)
        {
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql);
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                fieldRepository.DeleteFixedValues(fingerprintId);
                uow.Commit();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Supplies the latest change time of the Fields table. InitCache passes this as a delegate
        /// to ShouldReloadCache.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql);
                ILastChangeOnRepository lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                DateTime ret = lastChangeOnRepository.GetLastChangeOn("Fields");
                uow.Commit();
                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Supplies the row count of the Fields table. It is passed to ShouldReloadCache as a
        /// delegate alongside the change time.
        /// </summary>
        private int GetValueCountInDB()
        {
            try
            {
                using var uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql);
                ILastChangeOnRepository lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                int ret = lastChangeOnRepository.GetRowCountOf("Fields");
                uow.Commit();

                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reloads the whole field cache when forced, or when ShouldReloadCache says so based on
        /// the Fields table's change time and row count. Most cached reads call this first;
        /// FieldExists and GetCompanyOrganizationvalreZaFields read the cache without it. A failed
        /// reload is logged and rethrown, and Fill is never reached.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            // In updater mode a non-empty cache is never reloaded unless forceRefresh is set. An
            // empty cache still goes through the normal check.
            if (!forceRefresh && Core.ServiceBase.ServiceBase.IsUpdater &&
                EntityCache.Fields.Count > 0)
            {
                return;
            }

            if (forceRefresh || EntityCache.Fields.ShouldReloadCache(
                    new LastChangeOnInDB(GetMaxLastChangeOnInDB),
                    new ValueCountInDB(GetValueCountInDB)))
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql))
                    {
                        IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                        // The time is taken before the query, so it is never later than the data
                        // actually read.
                        DateTime cacheTime = DateTime.Now;
                        List<Field> fields = fieldRepository.GetFields();

                        // When there are no rows, or LoadValueListsAndFieldTypes is off, the bare
                        // rows are cached as read.
                        if ((fields.Any() && LoadValueListsAndFieldTypes))
                        {
                            var fieldTypeService = ServiceFactory.Get<IFieldTypeService>(uow);
                            // All fixed values come from one query keyed by field id, instead of
                            // one query per field as in InitField.
                            Dictionary<int, Dictionary<int, string>> allFixedValues = fieldRepository.GetFixedValuesForAllFields();
                            foreach (Field field in fields)
                            {

                                // Every doctype field gets the internal name 'Doctype'. This is
                                // why GetFieldByInternalName does not warn about several matches
                                // for that name.
                                if (field.IsDoctypeField)
                                {
                                    field.InternalName = "Doctype";
                                }

                                List<int> fieldTypeRelations = fieldRepository.GetFieldTypeRelations(field);
                                foreach (var fieldTypeRelation in fieldTypeRelations)
                                {
                                    // Unlike InitField, an unresolvable field type id is logged
                                    // here.
                                    FieldType fieldType = fieldTypeService.GetFieldtype(fieldTypeRelation);
                                    if (fieldType != null)
                                        field.FieldTypes.Add(fieldType);
                                    else
                                    {
                                        _log.ErrorFormat("FieldTypeId {0} not found!", fieldTypeRelation);
                                    }
                                }

                                // A non-doctype field left without any field type is logged and,
                                // with a debugger attached, breaks once. Loading continues either
                                // way.
                                if (!field.IsDoctypeField && !field.FieldTypes.Any())
                                {
                                    string message = $"Fieldtype is missing for {field}";
                                    _log.ErrorFormat(message);
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                                }
                                if (allFixedValues.ContainsKey(field.Id))
                                    field.SetFixedValue(allFixedValues[field.Id]);

                                // Each field opens its own LinqToSql unit of work for its value
                                // lists, so the number of queries grows with the number of fields
                                // and lists.
                                InitializeValueListsOnField(field);
                            }
                        }
                        // Fill receives the new list and the timestamp taken before the query. It
                        // is reached only when all loading above succeeded.
                        EntityCache.Fields.Fill(fields, cacheTime);
                        uow.Commit();
                    }
                    // Completion and training processes set DisableCacheReloadingIfNotEmpty after
                    // a successful load.
                    if (Core.ServiceBase.ServiceBase.IsCompletionOrTraining)
                    {
                        EntityCache.Fields.DisableCacheReloadingIfNotEmpty = true;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores a new group and then its links. Linked fields whose Id is -1 go through Insert
        /// first, and every link goes through AddGroupLink; each of these opens its own unit of
        /// work. The group enters the FieldGroups cache only after the commit. A null group or a
        /// null or empty name is rejected up front.
        /// </summary>
        public void InsertGroup(FieldGroup fieldGroup)
        {
            if (fieldGroup == null)
            {
                throw new ArgumentNullException(nameof(fieldGroup));
            }

            if (string.IsNullOrEmpty(fieldGroup.Name))
            {
                throw new ArgumentException("Der Name der Gruppe darf nicht leer sein.");
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    fieldRepository.InsertGroup(fieldGroup);
                    foreach (Field field in fieldGroup.LinkedFields)
                    {
                        // Only exactly -1 marks an unsaved field here. Insert must leave a stored
                        // id on the field before AddGroupLink uses it.
                        if (field.Id == -1)
                        {
                            Insert(field);
                        }
                        AddGroupLink(fieldGroup.Id, field.Id);
                    }
                    uow.Commit();
                }
                EntityCache.FieldGroups.AddOrReplace(fieldGroup.Id, fieldGroup);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the link only when it does not exist yet, so repeated calls for the same pair still
        /// leave one link.
        /// </summary>
        private void AddGroupLink(int groupId, int fieldId)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
            {
                if (!RepositoryFactory.Get<IFieldRepository>(uow).IsFieldLinkedToGroup(groupId, fieldId))
                {
                    RepositoryFactory.Get<IFieldRepository>(uow).AddFieldGroupLink(groupId, fieldId);
                }
                uow.Commit();
            }
        }

        /// <summary>
        /// Runs the same insert-and-link pass as InsertGroup, then removes links stored for the
        /// group but absent from LinkedFields. Example: stored [4, 5, 6] and new [5, 7], with 7
        /// already saved: 7 is linked, 5 stays, and 4 and 6 are removed. The FieldGroups cache is
        /// not touched here.
        /// </summary>
        public void UpdateGroup(FieldGroup fieldGroup)
        {
            if (fieldGroup == null)
            {
                throw new ArgumentNullException(nameof(fieldGroup));
            }

            if (string.IsNullOrEmpty(fieldGroup.Name))
            {
                throw new ArgumentException("Der Name der Gruppe darf nicht leer sein.");
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    RepositoryFactory.Get<IFieldRepository>(uow).UpdateGroup(fieldGroup);
                    foreach (Field field in fieldGroup.LinkedFields)
                    {
                        if (field.Id == -1)
                        {
                            Insert(field);
                        }
                        AddGroupLink(fieldGroup.Id, field.Id);
                    }

                    // The stored ids are read after the linking loop, so they already include the
                    // new links, which are then found in the new list and kept.
                    List<int> currentLinkedFieldIds = RepositoryFactory.Get<IFieldRepository>(uow).GetLinkedFieldIds(fieldGroup.Id);
                    List<int> newLinkedFieldIds = fieldGroup.LinkedFields.Select(c => c.Id).ToList();
                    foreach (int linkedId in currentLinkedFieldIds)
                    {
                        if (!newLinkedFieldIds.Contains(linkedId))
                        {
                            RepositoryFactory.Get<IFieldRepository>(uow).RemoveLinkedFieldFromGroup(fieldGroup.Id, linkedId);
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The cache entry is dropped first, before any database work. Link rows are deleted before
        /// the group row itself.
        /// </summary>
        public void DeleteGroup(FieldGroup fieldGroup)
        {
            try
            {
                EntityCache.FieldGroups.Remove(fieldGroup.Id);
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    RepositoryFactory.Get<IFieldRepository>(uow).DeleteLinkedFieldsByGroup(fieldGroup.Id);
                    RepositoryFactory.Get<IFieldRepository>(uow).DeleteGroup(fieldGroup);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Despite the name, returns the linked fields themselves, each resolved through
        /// GetField(int). A linked id with no field row makes GetField throw; that exception is
        /// logged here and rethrown.
        /// </summary>
        public List<Field> GetLinkedFieldIds(int groupId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    var retVal = new List<Field>();

                    List<int> linkedIdsList = RepositoryFactory.Get<IFieldRepository>(uow).GetLinkedFieldIds(groupId);
                    foreach (int id in linkedIdsList)
                    {
                        retVal.Add(GetField(id));
                    }
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Each group's LinkedFields is filled by a separate GetLinkedFieldIds call that opens its
        /// own unit of work, so the query count grows with the number of groups. There is no catch
        /// here; failures propagate without being logged by this method.
        /// </summary>
        public List<FieldGroup> GetFieldGroups()
        {
            List<FieldGroup> retVal;
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
            {
                retVal = RepositoryFactory.Get<IFieldRepository>(uow).GetFieldGroups();
                foreach (FieldGroup fieldGroup in retVal)
                {
                    fieldGroup.LinkedFields = GetLinkedFieldIds(fieldGroup.Id);
                }
                uow.Commit();
            }
            return retVal;
        }

        /// <summary>
        /// Writes the link directly, without the existence check that AddGroupLink performs.
        /// </summary>
        public void InsertFieldIntoGroup(int fieldId, int groupId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    RepositoryFactory.Get<IFieldRepository>(uow).InsertFieldIntoGroup(fieldId, groupId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks only the current cache contents, comparing Name ordinally and case-sensitively.
        /// InitCache is not called, so an empty or stale cache returns false.
        /// </summary>
        public bool FieldExists(string name)
        {
            return EntityCache.Fields.Values.Any(v => v.Name.Equals(name, StringComparison.Ordinal));
        }

        /// <summary>
        /// Finds the effective QA level by falling back from the most specific scope to the most
        /// general. Here -1 stands for no profile or no supplier, and the order is (profile,
        /// supplier), (profile, -1), (-1, supplier), (-1, -1). When no scope has a row, a default
        /// is returned. A found level for the totals fields named in IsLevel2New is forced to 2.
        /// </summary>
        public QALevel GetQALevel(int fieldId, int profileId, int supplierId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    Field field = GetField(fieldId);

                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    QALevel qaLevel = fieldRepository.GetQALevel(fieldId, profileId, supplierId);
                    // Trace: with no row for field 7, profile 2, supplier 5, but one for (7, 2,
                    // -1), that row is taken here. The later null checks then fall into their else
                    // branches, each of which can only set Level to 2.
                    if (qaLevel == null)
                        qaLevel = fieldRepository.GetQALevel(fieldId, profileId, -1); 
                    else
                    {
                        if (IsLevel2New(fieldId, profileId, supplierId, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    if (qaLevel == null)
                        qaLevel = fieldRepository.GetQALevel(fieldId, -1, supplierId);
                    else
                    {
                        if (IsLevel2New(fieldId, profileId, -1, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    if (qaLevel == null)
                        qaLevel = fieldRepository.GetQALevel(fieldId, -1, -1);
                    else
                    {
                        if (IsLevel2New(fieldId, -1, supplierId, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    // Default when no scope has a row: Level 3 and MinPercent 97. This object is
                    // returned but not stored.
                    if (qaLevel == null)
                    {
                        qaLevel = new QALevel();
                        qaLevel.Level = 3;
                        qaLevel.MinPercent = 97;
                    }
                    else
                    {
                        if (IsLevel2New(fieldId, -1, -1, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    uow.Commit();

                    return qaLevel;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns only the global (-1, -1) row, or null, with no fallback and no default. GetField
        /// runs first, so an unknown field id throws even when no row exists.
        /// </summary>
        public QALevel GetQALevelExact(int fieldId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }

            try
            {
                Field field = GetField(fieldId);
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    QALevel qaLevel = fieldRepository.GetQALevel(fieldId, -1, -1);
                    if (qaLevel != null)
                    {
                        if (IsLevel2New(fieldId, -1, -1, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    uow.Commit();

                    return qaLevel;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Profile-only scope (profileId, -1). Returns null when there is no row; no fallback.
        /// </summary>
        public QALevel GetQALevelExactForProfile(int fieldId, int profileId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    Field field = GetField(fieldId);

                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    QALevel qaLevel = fieldRepository.GetQALevel(fieldId, profileId, -1);
                    if (qaLevel != null)
                    {
                        if (IsLevel2New(fieldId, profileId, -1, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    uow.Commit();

                    return qaLevel;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Supplier-only scope (-1, supplierId). Returns null when there is no row; no fallback.
        /// </summary>
        public QALevel GetQALevelExactForSupplier(int fieldId, int supplierId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (supplierId <= 0)
            {
                throw new ArgumentNullException(nameof(supplierId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    Field field = GetField(fieldId);

                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    QALevel qaLevel = fieldRepository.GetQALevel(fieldId, -1, supplierId);
                    if (qaLevel != null)
                    {
                        if (IsLevel2New(fieldId, -1, supplierId, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    uow.Commit();

                    return qaLevel;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the exact (profile, supplier) row or null. GetField is called only when a row
        /// exists, so an unknown field id without a row returns null instead of throwing.
        /// </summary>
        public QALevel GetQALevelExactForSupplierAndProfile(int fieldId, int supplierId, int profileId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (supplierId <= 0)
            {
                throw new ArgumentNullException(nameof(supplierId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    QALevel qaLevel = fieldRepository.GetQALevel(fieldId, profileId, supplierId);
                    if (qaLevel != null)
                    {
                        Field field = GetField(fieldId);

                        if (IsLevel2New(fieldId, profileId, supplierId, field.InternalName))
                            qaLevel.Level = 2;
                    }

                    uow.Commit();
                    return qaLevel;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Decides on the internal name alone. It returns true for Gross, Net, VAT, Net2, VAT2 and
        /// VAT3, compared case-sensitively. The id, profile and supplier arguments do not change
        /// the result. Callers use true to force the returned level to 2.
        /// </summary>
        public bool IsLevel2New(int fieldId, int profileId, int supplierId, string internalNameOfField)
        {
            if (internalNameOfField == "Gross" ||
                internalNameOfField == "Net" ||
                internalNameOfField == "VAT" ||
                internalNameOfField == "Net2" ||
                internalNameOfField == "VAT2"||
                internalNameOfField == "VAT3")

            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Clears the field's QA level rows in its own unit of work. DeleteField calls this during
        /// its cleanup.
        /// </summary>
        public void UnsetQaLevel(int fieldId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    RepositoryFactory.Get<IFieldRepository>(uow).UnsetQALevel(fieldId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Clears only the (profileId, -1) scope; supplier-scoped and global rows stay.
        /// </summary>
        public void UnsetQALevelForProfile(int fieldId, int profileId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    fieldRepository.UnsetQALevelForProfile(fieldId, profileId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Clears the (-1, supplierId) row for the field. Other scopes stay, so GetQALevel falls
        /// back to them afterwards.
        /// </summary>
        public void UnsetQALevelForSupplier(int fieldId, int supplierId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException(nameof(fieldId));

            if (supplierId <= 0)
                throw new ArgumentNullException(nameof(supplierId));

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    fieldRepository.UnsetQALevelForSupplier(fieldId, supplierId);
                    if (fieldRepository.IsQALevelSet(fieldId, -1, -1))
                    {
                        QALevel globvalreZa = GetQALevel(fieldId, -1, -1);
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Clears only the row for this exact profile and supplier pair.
        /// </summary>
        public void UnsetQALevelForSupplierAndProfile(int fieldId, int profileId, int supplierId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }
            if (supplierId <= 0)
            {
                throw new ArgumentNullException(nameof(supplierId));
            }

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    fieldRepository.UnsetQALevelForProfileAndSuplier(fieldId, profileId, supplierId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Upsert of the global (-1, -1) row: update when IsQALevelSet finds one, otherwise insert.
        /// Before updating, the previous level is read through GetQALevelExact, which opens its own
        /// unit of work and calls GetField.
        /// </summary>
        public void SetQALevel(int fieldId, QALevel level)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (level == null)
            {
                throw new ArgumentNullException(nameof(level));
            }

            try
            {
                bool deactivated = false;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    ITestsetService testsetService = ServiceFactory.Get<ITestsetService>(uow);

                    if (fieldRepository.IsQALevelSet(fieldId, -1, -1))
                    {
                        QALevel oldLevel = GetQALevelExact(fieldId);
                        if (oldLevel != null)
                        {
                            if (oldLevel.Level != level.Level || oldLevel.MinPercent != level.MinPercent ||
                                oldLevel.QACount != level.QACount || oldLevel.QACountLvl2 != level.QACountLvl2)
                                deactivated = true;
                        }

                        fieldRepository.UpdateQALevel(fieldId, -1, -1, level);
                    }
                    else
                    {
                        fieldRepository.Insert(fieldId, -1, -1, level);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same upsert, for the (profileId, -1) scope.
        /// </summary>
        public void SetQALevelForProfile(int fieldId, int profileId, QALevel level)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }
            if (level == null)
            {
                throw new ArgumentNullException(nameof(level));
            }

            try
            {
                bool deactivated = false;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    ITestsetService testsetService = ServiceFactory.Get<ITestsetService>(uow);

                    if (fieldRepository.IsQALevelSet(fieldId, profileId, -1))
                    {
                        QALevel oldLevel = GetQALevelExactForProfile(fieldId, profileId);
                        fieldRepository.UpdateQALevel(fieldId, profileId, -1, level);
                    }
                    else
                    {
                        fieldRepository.Insert(fieldId, profileId, -1, level);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same upsert, for the (-1, supplierId) scope, here in a LinqToSql unit of work.
        /// </summary>
        public void SetQALevelForSupplier(int fieldId, int supplierId, QALevel level)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (supplierId <= 0)
            {
                throw new ArgumentNullException(nameof(supplierId));
            }
            if (level == null)
            {
                throw new ArgumentNullException(nameof(level));
            }

            try
            {
                bool deactivated = false;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LinqToSql))
                {
                    ITestsetService testsetService = ServiceFactory.Get<ITestsetService>(uow);
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                    if (fieldRepository.IsQALevelSet(fieldId, -1, supplierId))
                    {
                        QALevel oldLevel = GetQALevelExactForSupplier(fieldId, supplierId);
                        if (oldLevel != null)
                        {
                            if (oldLevel.Level != level.Level || oldLevel.MinPercent != level.MinPercent)
                            {
                                deactivated = true;
                            }
                        }

                        fieldRepository.UpdateQALevel(fieldId, -1, supplierId, level);

                    }
                    else
                    {
                        fieldRepository.Insert(fieldId, -1, supplierId, level);
                    }

                    uow.Commit();

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same upsert, for the (profileId, supplierId) scope. The parameter order here is
        /// (supplier, profile), while the repository calls take (profile, supplier).
        /// </summary>
        public void SetQALevelForSupplierAndProfile(int fieldId, int supplierId, int profileId, QALevel level)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }
            if (profileId <= 0)
            {
                throw new ArgumentNullException(nameof(profileId));
            }
            if (supplierId <= 0)
            {
                throw new ArgumentNullException(nameof(supplierId));
            }
            if (level == null)
            {
                throw new ArgumentNullException(nameof(level));
            }

            try
            {
                bool deactivated = false;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                {
                    ITestsetService testsetService = ServiceFactory.Get<ITestsetService>(uow);
                    IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                    if (fieldRepository.IsQALevelSet(fieldId, profileId, supplierId))
                    {
                        QALevel oldLevel = GetQALevelExactForSupplierAndProfile(fieldId, supplierId, profileId);
                        if (oldLevel != null)
                        {
                            if (oldLevel.Level != level.Level || oldLevel.MinPercent != level.MinPercent)
                            {
                                deactivated = true;
                            }
                        }

                        fieldRepository.UpdateQALevel(fieldId, profileId, supplierId, level);
                    }
                    else
                    {
                        fieldRepository.Insert(fieldId, profileId, supplierId, level);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Converts active fields and all doctype fields, inactive ones included, for lookup use.
        /// Every conversion receives the translated 'Dokumenttyp' label, with that text as the
        /// fallback.
        /// </summary>
        public IList<FieldForLookup> GetFieldsForLookup()
        {
            List<Field> fields = GetFields().Where(x => x.IsActive || x.IsDoctypeField).ToList();
            List<FieldForLookup> retval = new List<FieldForLookup>();
            var translationService = Kernel.Instance.Get<Translation.Service.ITranslationService>();
            string fieldName = translationService.Translate(Translation.TranslationKeys.Dokumenttyp, "Dokumenttyp");
            foreach (Field field in fields)
            {
                FieldForLookup ofl = FieldForLookup.Convert(field, fieldName);
                retval.Add(ofl);
            }
            return retval;
        }

        /// <summary>
        /// Builds a line item table for a LineItemTable. It has an Id column, one column per
        /// distinct field of the table's types, one row per trained line, and then copies of the
        /// recommended rows. The static lock makes concurrent calls run one after another across
        /// all instances. A null trainedLines throws ArgumentNullException.
        /// </summary>
        public LineItemDataTable ToTable(List<TrainedLineItem> trainedLines, LineItemDataTable recommendedLineItemDataTable, LineItemTable table)
        {
            lock (_lock)
            {
                if (trainedLines == null)
                {
                    throw new ArgumentNullException(nameof(trainedLines));
                }

                LineItemDataTable retval = new LineItemDataTableFactory().CreateTable(table);
                // The Id column is added first so that AddRow finds it and writes each trained
                // line's id into it.
                retval.Columns.Add("Id");

                foreach (LineItemType type in table.Types)
                {
                    if (type.Fields.Count == 0)
                    {
                        // Types without fields get them loaded before the columns are collected. A
                        // type whose Fields is still null is skipped below.
                        this.ServiceFactory.Get<ILineItemService>().LoadFields(type);
                    }
                }

                // Fields are collected by id, so a field shared by several types produces one
                // column.
                Dictionary<int, Field> relevantFields = new Dictionary<int, Field>();
                foreach (LineItemType type in table.Types)
                {
                    if (type.Fields != null)
                    {
                        IEnumerable<Field> relevantFieldsPerType = type.Fields.Values;
                        foreach (Field f in relevantFieldsPerType)
                        {
                            System.Diagnostics.Debug.Assert(f != null, "Field is empty!");
                            if (!relevantFields.ContainsKey(f.Id))
                            {
                                relevantFields.Add(f.Id, f);
                            }
                        }
                    }
                }
                foreach (var f in relevantFields)
                {
                    // Columns are keyed by field Name. If two distinct fields share a Name, only
                    // the first gets a column and its metadata. A field whose FieldTypes is null
                    // throws NullReferenceException at this point.
                    if (retval.Columns[f.Value.Name] == null)
                    {
                        retval.Columns.Add(f.Value.Name);
                        retval.Columns[f.Value.Name].FieldId = f.Key;
                        if (f.Value.FieldTypes == null)
                            throw new NullReferenceException("FieldType is null");

                        retval.Columns[f.Value.Name].InternalNameOfField =
                            f.Value.InternalName;
                        retval.Columns[f.Value.Name].InternalNameOfFieldType.AddRange(
                            f.Value.FieldTypes.Select(x => x.InternalName));
                    }
                }

                // Trained rows are added with recommended set to false.
                foreach (TrainedLineItem trl in trainedLines)
                {
                    AddRow(trl, retval, false);
                }

                if (recommendedLineItemDataTable != null)
                {
                    foreach (LineItemDataRow row in recommendedLineItemDataTable.Rows)
                    {
                        // Recommended rows are rebuilt rather than moved. The ids are copied, the
                        // row is flagged for training, and each cell is cloned before it is added.
                        LineItemDataRow newRow = new LineItemDataRow();
                        newRow.TrainedLineItemId = row.TrainedLineItemId;
                        newRow.LineItemTypeId = row.LineItemTypeId;
                        newRow.InternalNameOfLineItemType = row.InternalNameOfLineItemType;
                        newRow.IsRecommendedForTraining = true;
                        retval.Rows.Add(newRow);
                        foreach (LineItemDataCell cell in row.LinkedDataCells)
                        {
                            // Static text and undefined text cells get their column created on
                            // demand. Afterwards every type that defines a column with the cell's
                            // name also receives a clone. One cell can therefore reach AddDataCell
                            // several times for the same column, for example once as static text
                            // and once per matching type.
                            if (cell.StaticTextId > 0)
                            {
                                if (retval.Columns[cell.ParentColumn.ColumnName] == null)
                                {
                                    retval.Columns.Add(cell.ParentColumn.ColumnName);
                                }
                                newRow.AddDataCell(cell.ParentColumn.ColumnName,
                                    (LineItemDataCell)cell.Clone(), true);
                            }


                            else if (cell.UndefinedTextId > 0 )
                            {
                                if (retval.Columns[cell.ParentColumn.ColumnName] == null)
                                {
                                    retval.Columns.Add(cell.ParentColumn.ColumnName);
                                }
                                newRow.AddDataCell(cell.ParentColumn.ColumnName,
                                (LineItemDataCell)cell.Clone(), true);
                            }


                            foreach (LineItemType type in table.Types)
                            {
                                    if (type.GetColumn(cell.ParentColumn.ColumnName) != null)
                                    {
                                    newRow.AddDataCell(cell.ParentColumn.ColumnName,
                                (LineItemDataCell)cell.Clone(), true);
                                }
                            }
                        }
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Appends one row built from a trained line item. The row is added to the table before it
        /// is filled, and the Id cell is written only when the table has an Id column. Trained
        /// cells are keyed by field id and placed in that field's Name column. Static and undefined
        /// text cells go into columns named by the item's data, and their text id is stamped on the
        /// cell afterwards. Columns are created on demand.
        /// </summary>
        public void AddRow(TrainedLineItem item, LineItemDataTable table, bool recommended)
        {
            LineItemDataRow row = new LineItemDataRow();
            table.Rows.Add(row);
            int page = 0;
            row.GoodRow = true;
            if (table.Columns["Id"] != null)
            {
                row.AddDataCell("Id", item.Id.ToString(), null, Rectangle.Empty, Rectangle.Empty,
                    new ValidityContainer(ValidityState.LineItemTrained,
                        ValiditySource.LineItemData, MatchingValidity.Valid), 0, true);
            }
            row.TrainedLineItemId = item.Id;
            row.IsRecommendedForTraining = recommended;
            foreach (KeyValuePair<int, TrainedLineItemCellData> p in item.Data.TrainedCells)
            {
                // GetField throws for an unknown or non-positive id. One bad key therefore aborts
                // the row, and with it the whole ToTable call.
                Field field = GetField(p.Key);
                if (field != null)
                {
                    if (table.Columns[field.Name] == null)
                    {
                        table.Columns.Add(field.Name);
                    }
                    page = p.Value.Page;
                    row.AddDataCell(field.Name, p.Value.Value, null, p.Value.Region, p.Value.OriginalRegion,
                        new ValidityContainer(ValidityState.LineItemTrained, ValiditySource.LineItemData,
                            MatchingValidity.Valid), p.Value.Page, true, table.RecognitionSource);
                }
            }
            foreach (TrainedLineItemCellData v in item.Data.StaticTexts)
            {
                page = v.Page;
                if (table.Columns[item.Data.GetStaticColumnText(v.StaticTextId)] == null)
                {
                    table.Columns.Add(item.Data.GetStaticColumnText(v.StaticTextId));
                }
                row.AddDataCell(item.Data.GetStaticColumnText(v.StaticTextId), v.Value, null, v.Region,
                    v.OriginalRegion, new ValidityContainer(
                        ValidityState.LineItemTrained, ValiditySource.LineItemData, MatchingValidity.Valid), v.Page, true, table.RecognitionSource);
                row[item.Data.GetStaticColumnText(v.StaticTextId)].StaticTextId = v.StaticTextId;
            }
            foreach (TrainedLineItemCellData v in item.Data.UndefinedCells)
            {
                page = v.Page;
                if (table.Columns[item.Data.GetUndefinedColumnText(v.UndefinedTextId)] == null)
                {
                    table.Columns.Add(item.Data.GetUndefinedColumnText(v.UndefinedTextId));
                }
                row.AddDataCell(item.Data.GetUndefinedColumnText(v.UndefinedTextId), v.Value, null, v.Region,
                    v.OriginalRegion, new ValidityContainer(
                        ValidityState.LineItemTrained, ValiditySource.LineItemData, MatchingValidity.Valid), v.Page, true, table.RecognitionSource);
                row[item.Data.GetUndefinedColumnText(v.UndefinedTextId)].UndefinedTextId = v.UndefinedTextId;
            }
        }

        /// <summary>
        /// Returns the doctype fields from the cache after a possible reload.
        /// </summary>
        public List<Field> GetDoctypeFields()
        {
            InitCache(false);
            return EntityCache.Fields.Values.Where(c => c.IsDoctypeField).ToList();
        }

        /// <summary>
        /// Returns doctype fields whose DoctypeId appears in profile.DoctypeIds.
        /// </summary>
        public List<Field> GetDoctypeFieldsForProfile(Profile profile)
        {
            InitCache(false);
            List<Field> allFields = EntityCache.Fields.Values.ToList();
            return allFields.Where(c => c.IsDoctypeField && profile.DoctypeIds.Contains(c.DoctypeId)).ToList();
        }


        /// <summary>
        /// Returns the first cached field with this DoctypeId, or null. The match does not check
        /// IsDoctypeField.
        /// </summary>
        public Field GetDoctypeField(int doctypeId)
        {
            InitCache(false);
            Field field = EntityCache.Fields.Values.FirstOrDefault(c => c.DoctypeId == doctypeId);
            if (field == null)
            {
                InitCache(false);
                field = EntityCache.Fields.Values.FirstOrDefault(c => c.DoctypeId == doctypeId);
            }
            return field;
        }

        /// <summary>
        /// Maps the given field ids to doctype ids, keeping only doctype fields. Ids of other
        /// fields and unknown ids contribute nothing, and the result follows cache order, not input
        /// order.
        /// </summary>
        public List<int> GetDoctypeIds(List<int> fieldIds)
        {
            InitCache(false);
            return EntityCache.Fields.Values.Where(x => x.IsDoctypeField && fieldIds.Contains(x.Id)).Select(x => x.DoctypeId).ToList();
        }

        /// <summary>
        /// Returns an existing field with that name unchanged; the name is matched as in
        /// GetField(string). Otherwise it creates a field with the single field type whose
        /// InternalName matches exactly, inserts it, and stores a fresh QALevel as its global
        /// level. First throws InvalidOperationException when no field type has that internal name.
        /// </summary>
        public Field CreateNewField(string fieldName, string internalNameOfFieldtype)
        {
            using IUnitOfWork uow = CreateUnitOfWork();
            Field field = GetField(fieldName);
            if (field != null)
            {
                return field;
            }
            field = new Field();
            field.Name = fieldName;
            IFieldTypeService fts = ServiceFactory.Get<IFieldTypeService>(uow);
            var fieldType = fts.GetFieldtypes().First(c => c.InternalName == internalNameOfFieldtype);
            field.FieldTypes.Add(fieldType);
            Insert(field);
            field.QaLevelForAdminTool = new QALevel();

            // Insert has set field.Id by now, and SetQALevel requires it to be positive.
            SetQALevel(field.Id, field.QaLevelForAdminTool);
            uow.Commit();

            return field;
        }

        /// <summary>
        /// Builds the per-profile mapping between line item columns and profile fields and caches
        /// it by profile id. Nothing in this class removes entries from that cache.
        /// </summary>
        public LinkedFieldsContainer GetLinkedFieldsContainer(int profileId)
        {
            if (EntityCache.LinkedFieldsContainers.ContainsKey(profileId))
            {
                return EntityCache.LinkedFieldsContainers[profileId];
            }

            LinkedFieldsContainer ret = new LinkedFieldsContainer();
            ret.LinkedColumnsToFields = new Dictionary<string, Field>();
            ret.LinkedFieldsToColumns = new Dictionary<string, Field>();
            
            ILineItemService lineItemService = Ninject.ResolutionExtensions.Get<ILineItemService>(Kernel.Instance);
            IProfileService ps = Ninject.ResolutionExtensions.Get<IProfileService>(Kernel.Instance);

            Profile profile = ps.GetById(profileId);
            List<Field> fields = ps.GetRelevantFieldsForProfile(profile);
            List<LineItemTable> lineItemTables = ps.GetRelevantTablesForProfile(profile, false);

            // A profile field attached to any of the profile's tables maps to itself in both
            // dictionaries. Dictionary.Add throws ArgumentException if two such fields share a
            // Name.
            foreach (Field f in fields)
            {
                foreach (LineItemTable lineItemTable in lineItemTables)
                {
                    if (lineItemService.IsAttachedToTable(f, lineItemTable))
                    {
                        ret.LinkedColumnsToFields.Add(f.Name, f);
                        ret.LinkedFieldsToColumns.Add(f.Name, f);
                        break;
                    }
                }
            }

            //
            // if columns couldnt be linked to fields by field definition we search for fields with the same internal name
            //
            var safeCultures = new List<string>() { "InvoiceNumber", "InvoiceDate", "OrderNo" };

            // Second pass, for the three internal names in safeCultures. When a table field T and
            // a profile field P share such an internal name but have different ids, T's Name maps
            // to P and P's Name maps to T, unless the key is already present. Entries from the
            // first pass are therefore never overwritten.
            foreach (LineItemTable lineItemTable in lineItemTables)
            {
                IList<Field> lineItemTableFields = lineItemTable.Types.SelectMany(c => c.Fields.Values).Distinct().ToList();
                foreach (var safeCulture in safeCultures)
                {
                    Field lineItemTableField = lineItemTableFields.FirstOrDefault(c => c.InternalName == safeCulture);
                    Field verfahrensdatensatzField = fields.FirstOrDefault(c => c.InternalName == safeCulture);
                    
                    if (verfahrensdatensatzField != null && lineItemTableField != null && verfahrensdatensatzField.Id != lineItemTableField.Id)
                    {
                        if (!ret.LinkedColumnsToFields.ContainsKey(lineItemTableField.Name))
                        {
                            ret.LinkedColumnsToFields.Add(lineItemTableField.Name, verfahrensdatensatzField);
                        }

                        if (!ret.LinkedFieldsToColumns.ContainsKey(verfahrensdatensatzField.Name))
                        {
                            ret.LinkedFieldsToColumns.Add(verfahrensdatensatzField.Name, lineItemTableField);
                        }
                    }
                }
            }

            EntityCache.LinkedFieldsContainers.AddOrReplace(profileId, ret);
            return ret;
        }

        /// <summary>
        /// Builds an in-memory result for a field from a learning-field hit. It carries
        /// learning-field validity, no linked OCR or keyword item, an empty keyword region and the
        /// current time as recognition date. It is valid before and after merge, not yet exported,
        /// and its OriginalText equals Text. Nothing is stored.
        /// </summary>
        public RecognitionResult CreateRecognitionResultForField(Field field, int clientId, string text, int page, Rectangle region, RecognitionSource source = RecognitionSource.Unknown, RecognitionType recognitionType = RecognitionType.OCR, int learningFieldId = -1, string keywordText = null)
        {
            RecognitionResult ret = new RecognitionResult();
            ret.Validity = new ValidityContainer(ValidityState.LearningField, ValiditySource.LearningField, MatchingValidity.Valid);
            ret.LinkedOcrItem = null;
            ret.Text = text;
            ret.Region = region;
            ret.RecognitionType = RecognitionType.OCR_lf;
            ret.Page = page;
            ret.ClientId = clientId;
            ret.LinkedKeywordItem = null;
            ret.RecognitionSource = source;

            ret.SetLearningRelatedId(learningFieldId);
            ret.FieldName = field.Name;
            ret.FieldId = field.Id;
            ret.OriginalText = text;
            ret.Keyword = keywordText;
            ret.KeywordRegion = Rectangle.Empty;
            ret.RecognitionDate = DateTime.Now;

            ret.ValidAfterMerge = true;
            ret.ValidBeforeMerge = true;
            ret.Exported = false;

            return ret;
        }

        /// <summary>
        /// Selects cached fields whose FieldTypeIds contain the type's id.
        /// </summary>
        public List<Field> GetFieldsForFieldtype(FieldType fieldType)
        {
            InitCache(false);
            return EntityCache.Fields.Values.Where(v => v.FieldTypeIds.Contains(fieldType.Id)).ToList();
        }

        /// <summary>
        /// Loads one field fresh from the database with field types and value lists but without
        /// fixed values. Unlike InitField, the result is not put into the cache.
        /// </summary>
        public Field GetFieldFromDatabase(int fieldId)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
            {
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);
                Field field = fieldRepository.GetField(fieldId);
                List<int> fieldTypeRelations = fieldRepository.GetFieldTypeRelations(field);
                IFieldTypeService _fieldTypeService = ServiceFactory.Get<IFieldTypeService>(uow);
                foreach (var fieldTypeRelation in fieldTypeRelations)
                {
                    FieldType fieldType = _fieldTypeService.GetFieldtype(fieldTypeRelation);
                    if (fieldType != null)
                        field.FieldTypes.Add(fieldType);
                }

                InitializeValueListsOnField(field);
                uow.Commit();
                return field;
            }
        }

        /// <summary>
        /// Matches InternalName ignoring case against the cache's locked value view and returns the
        /// first match or null. A blank name returns null without touching the cache.
        /// </summary>
        public Field GetFieldByInternalName(string internalName)
        {
            if (string.IsNullOrWhiteSpace(internalName))
            {
                return null;
            }

            InitCache(false);
            var values = EntityCache.Fields.ValuesWithLock.Where(v => string.Equals(v.InternalName, internalName, StringComparison.OrdinalIgnoreCase)).ToList();            

            // Several matches are expected for 'Doctype', which InitCache assigns to every doctype
            // field, and for 'Custom'. For any other name, several matches are logged and the
            // first one is used.
            if (values.Count > 1 && internalName!="Doctype" && internalName!="Custom")
            {
                if (internalName != "Doctype")
                {
                    string message = $"Feld kann über '{internalName}' nicht !EINDEUTIG! ermittelt werden: " + string.Join(",", values.Select(x => x.DisplayName));
                    _log.Warn(message);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                }
            }

            Field field = values.FirstOrDefault();

            // A miss is reported only when info logging is on and InternalNameFieldMapper knows
            // the name. The names listed below are allowed to be absent and stay silent.
            if (field == null && _log.IsInfoEnabled)
            {
                if (InternalNameFieldMapper.GetAllInternalNames().Contains(internalName))
                {
                    if (internalName == "OriginalFileName" ||
                        internalName == "ExternalClientNumber2" ||
                        internalName == "FullTextLastPage" || internalName == "SteuerSatzUstg14" ||
                        internalName == "SteuerBetragUstg14" || internalName == "DocumentPages" ||
                        internalName == "VAT3" ||
                        internalName == "SenderNumber2" ||
                        internalName == "TimeBase" ||
                        internalName == "TimeBasePaint" ||
                        internalName == "NFANetTotal" ||
                        internalName == "NFAVatTotal" ||
                        internalName == "NFAGross" ||
                        internalName == "UPE" ||
                        internalName == "CalculatedPaintMaterial" ||
                        internalName == "ReceiptDate" ||
                        internalName == "Dat-E-Code" ||
                        internalName == "LicensePlateNo" ||
                        internalName == "VIN" || internalName == "Mileage" || internalName == "ReleaseNumber" ||
                        internalName == "BookingCode" || internalName == "BezeichnungESK" ||
                        internalName == "AmountForPaymentGross" ||
                        internalName == "Comment" ||
                        internalName == "OwnerSE" ||
                        internalName == "Owner" ||
                        internalName == "JalretorWorkflowStep1User" ||
                        internalName == "JalretorWorkflowStep2User" || internalName == "JalretorWorkflowStep3User"
                    )
                    {
                        // ignore
                    }
                    else if (
                        internalName == "DocumentDeleted" ||
                        internalName == "DocumentDeletedComment" ||
                        internalName == "InvoiceNumber2" || internalName == "IsConfidential" ||
                        internalName == "ConfidentialityLevel" || internalName == "TotalDiscountRate")
                    {
                        //ignore
                    }

                    else if (
                        internalName == "PdfFilenames" ||
                        internalName == "TiffFilenames" ||
                        internalName == "XmlFileNames" ||
                        internalName == "ZugferdPdfFilename" ||
                        internalName == "ZugferdHumanReadableRepresentationFileName" ||
                        internalName == "ZugferdXmlFilename" ||
                        internalName == "ValrezaHumanReadableRepresentationFileName" ||
                        internalName == "XRechnungPdfFilename" ||
                        internalName == "XRechnungXmlFilename")
                    {
                        //ignore
                    }

                    else
                    {
                        string warnMessage = $"Feld kann über '{internalName}' nicht ermittelt werden";
                        // Other misses are logged as errors only on a developer machine with a
                        // debugger attached and a machine name other than the two listed.
                        // Everywhere else they are logged as warnings.
                        if (DebugTools.IsDeveloperPC() && System.Diagnostics.Debugger.IsAttached && Environment.MachineName != "devbox1.example" && Environment.MachineName != "devbox2.example" )
                        {
                            _log.Error(warnMessage);
                        }
                        else
                            _log.Warn(warnMessage);
                    }
                }
            }

            return field;
        }

        /// <summary>
        /// Keeps positions, so an unknown name adds null. For example, [A, X, B] with X unknown
        /// gives [fieldA, null, fieldB].
        /// </summary>
        public List<Field> GetFields(List<string> internalNames)
        {
            List<Field> ret = new List<Field>();
            foreach (string internalName in internalNames)
            {
                Field field = GetFieldByInternalName(internalName);
                ret.Add(field);
            }
            return ret;
        }

        /// <summary>
        /// Skips unknown names, so [A, X, B] gives [idA, idB], and positions no longer match the
        /// input.
        /// </summary>
        public List<int> GetFieldIds(List<string> internalNames)
        {
            List<int> ret = new List<int>();
            foreach (string internalName in internalNames)
            {
                Field field = GetFieldByInternalName(internalName);
                if (field == null)
                    continue;

                ret.Add(field.Id);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the cache is still empty after InitCache, or on any exception, which
        /// is swallowed without logging.
        /// </summary>
        public Field TryGetFieldByInternalName(string internalName)
        {
            try
            {
                InitCache(false);
                if (EntityCache.Fields.Any())
                {
                    Field ret = GetFieldByInternalName(internalName);
                    return ret;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns internal names in cache order, duplicates such as 'Doctype' included.
        /// </summary>
        public List<string> GetAllFieldInternalNames()
        {
            InitCache(false);
            return EntityCache.Fields.Values.Select(v => v.InternalName).ToList();
        }

        /// <summary>
        /// Same result as GetFields(): a new list of the cached instances after a possible reload.
        /// </summary>
        public List<Field> GetAllFields()
        {
            InitCache(false);
            return EntityCache.Fields.Values.ToList();
        }

        /// <summary>
        /// Reads the field ids linked to the line item type from the database and resolves them
        /// through GetFieldsByIds.
        /// </summary>
        public List<Field> GetFieldsByLineItemTypeId(int lineItemTypeId)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdoNet))
            {
                IFieldRepository fieldRepository = RepositoryFactory.Get<IFieldRepository>(uow);

                List<int> fieldIds = fieldRepository.GetFieldIdsByLineItemTypeId(lineItemTypeId);
                List<Field> fields = this.GetFieldsByIds(fieldIds);

                uow.Commit();

                return fields;
            }
        }

        /// <summary>
        /// Each id missing from the cache forces a full reload before the lookup, so n unknown ids
        /// cause n reloads.
        /// </summary>
        public List<Field> GetFieldsByIds(IEnumerable<int> fieldIds)
        {
            List<Field> retVal = new();
            foreach (int fieldId in fieldIds)
            {
                if (!EntityCache.Fields.ContainsKey(fieldId))
                {
                    this.InitCache(true);
                }
                Field field = EntityCache.Fields[fieldId];
                retVal.Add(field);
            }
            return retVal;
        }

        /// <summary>
        /// Only the per-doctype display name from the field's setting container is used here. A
        /// doctypeId of zero or below, a missing container or a missing entry for that doctype all
        /// return null. There is no fallback to the field's own names.
        /// </summary>
        public string GetDisplayName(int fieldId, int doctypeId)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }

            ICompletionFieldBehaviorService fbService = ServiceFactory.Get<ICompletionFieldBehaviorService>();
            if (doctypeId > 0)
            {
                DoctypeDisplaySettingContainer container = fbService.GetSettingContainer(fieldId, null);
                if (container != null)
                {
                    var dds = container[doctypeId];
                    if (dds != null)
                        return dds.DisplayName;
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// Doctypes are tried in the order GetDoctypesForProfile returns them. A profile without
        /// doctypes skips the settings and goes straight to the field's names. GetField at the end
        /// throws for an unknown field id.
        /// </summary>
        public string GetDisplayName(int fieldId, Profile profile)
        {
            if (fieldId <= 0)
            {
                throw new ArgumentNullException(nameof(fieldId));
            }

            var docTypeService = Kernel.Instance.Get<IDoctypeService>();
            List<Doctype> profileDocs = docTypeService.GetDoctypesForProfile(profile);

            string displayName = null;

            if (profileDocs.Count > 0)
            {
                ICompletionFieldBehaviorService fbService = ServiceFactory.Get<ICompletionFieldBehaviorService>();
                DoctypeDisplaySettingContainer container = fbService.GetSettingContainer(fieldId, null);
                if (container != null)
                {
                    // The setting of the first profile doctype that has a display name is used,
                    // and then falls back to the field's display name or name.
                    foreach (Doctype doc in profileDocs)
                    {
                        var dds = container[doc.Id];
                        if (dds != null && !string.IsNullOrWhiteSpace(dds.DisplayName))
                        {
                            displayName = dds.DisplayName;
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(displayName))
            {
                Field field = GetField(fieldId);
                displayName = !string.IsNullOrWhiteSpace(field.DisplayName) ? field.DisplayName : field.Name;
            }

            return displayName;
        }

        /// <summary>
        /// Reads the cache without InitCache and keeps the fields whose internal name
        /// InternalNameFieldMapper classifies as company organization fields.
        /// </summary>
        public IList<Field> GetCompanyOrganizationvalreZaFields()
        {
            return EntityCache.Fields.Values.Where(f => InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(f.InternalName)).ToList();
        }

        /// <summary>
        /// Resolves the five address fields for the target by fixed internal names; for example,
        /// ReceiverOfGoods gives ReceiverOfGoodsCompany, ReceiverOfGoodsCity and so on. Any other
        /// target value leaves all five null, as does any name with no matching field.
        /// </summary>
        public AddressDataFields GetAddressDataFields(OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            var addressDataFields = new AddressDataFields();

            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
            {
                addressDataFields.Company = this.GetFieldByInternalName("ReceiverCompany");
                addressDataFields.City = this.GetFieldByInternalName("ReceiverCity");
                addressDataFields.Zip = this.GetFieldByInternalName("ReceiverZip");
                addressDataFields.Street = this.GetFieldByInternalName("ReceiverStreet");
                addressDataFields.Country = this.GetFieldByInternalName("ReceiverCountry");
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfGoods)
            {
                addressDataFields.Company = this.GetFieldByInternalName("ReceiverOfGoodsCompany");
                addressDataFields.City = this.GetFieldByInternalName("ReceiverOfGoodsCity");
                addressDataFields.Zip = this.GetFieldByInternalName("ReceiverOfGoodsZip");
                addressDataFields.Street = this.GetFieldByInternalName("ReceiverOfGoodsStreet");
                addressDataFields.Country = this.GetFieldByInternalName("ReceiverOfGoodsCountry");
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderOfGoods)
            {
                addressDataFields.Company = this.GetFieldByInternalName("SenderOfGoodsCompany");
                addressDataFields.City = this.GetFieldByInternalName("SenderOfGoodsCity");
                addressDataFields.Zip = this.GetFieldByInternalName("SenderOfGoodsZip");
                addressDataFields.Street = this.GetFieldByInternalName("SenderOfGoodsStreet");
                addressDataFields.Country = this.GetFieldByInternalName("SenderOfGoodsCountry");
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice)
            {
                addressDataFields.Company = this.GetFieldByInternalName("ReceiverOfInvoiceCompany");
                addressDataFields.City = this.GetFieldByInternalName("ReceiverOfInvoiceCity");
                addressDataFields.Zip = this.GetFieldByInternalName("ReceiverOfInvoiceZip");
                addressDataFields.Street = this.GetFieldByInternalName("ReceiverOfInvoiceStreet");
                addressDataFields.Country = this.GetFieldByInternalName("ReceiverOfInvoiceCountry");
            }

            return addressDataFields;
        }

        #endregion Public Methods
        #endregion Methods
    }
}
