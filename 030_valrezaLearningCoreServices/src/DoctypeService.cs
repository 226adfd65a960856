/*
 * Serves doctypes, their links to fields and tables, and doctype synonyms, keeping three
 * EntityCache collections (doctypes, doctype-field links, doctype-table links) in step with the
 * database through IDoctypeRepository. Read methods first call InitCache, InitDoctypeFieldCache or
 * InitDoctypeTableCache, which reload a collection when forced or when its ShouldReloadCache check
 * asks for it. Rebuilding the doctype collection also refreshes both link collections and fills
 * each Doctype's ActiveFieldIds, ActiveTableIds and ActiveFields. Write methods open a unit of
 * work, call the repository, adjust the matching cache entry, sometimes raise an EventManager
 * event, and then commit; most catch blocks log and rethrow. In completion or training mode each
 * collection is flagged so it stops reloading once filled, and synonym calls bypass the cache
 * entirely.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services.Doctypes;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using valreza.Learning.Domain.Entities;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// EntityCache, RepositoryFactory, ServiceFactory, EventManager, CreateUnitOfWork and
    /// IsCompletionOrTraining are not declared here and come from the inherited base class; every
    /// method below depends on them.
    /// </summary>
    public class DoctypeService : valreza.Learning.Core.ServiceBase.ServiceBase, IDoctypeService
    {
        /// <summary>
        /// Resolved from the global kernel once per instance. Some Translate calls also pass
        /// fallback text as a second argument.
        /// </summary>
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// A single static logger shared by all instances, so every log entry from this class
        /// carries the DoctypeService type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeService));


        /// <summary>
        /// Only doctypes already in the cache are returned, with no database fallback as GetDoctype
        /// has, so ids the cache lacks are silently left out. The result follows cache enumeration
        /// order, not the order of doctypeIds, and a repeated id still yields one entry.
        /// </summary>
        public List<Doctype> GetDoctypes(List<int> doctypeIds)
        {
            InitCache();
            var doctypes = base.EntityCache.Doctypes.Values.Where(x => doctypeIds.Contains(x.Id)).Select(v => v).ToList();
            return doctypes;
        }

        /// <summary>
        /// ToList makes a new list, so callers can add or remove entries without affecting the
        /// cache; the Doctype objects themselves are still the cached instances.
        /// </summary>
        public List<Doctype> GetDoctypes()
        {
            InitCache();
            var doctypes = base.EntityCache.Doctypes.Values.ToList();
            return doctypes;
        }

      
        /// <summary>
        /// GetMaxLastChangeOnInDB is passed as a delegate rather than called, so ShouldReloadCache
        /// decides whether the database timestamp is read at all. With forceRefresh set, the check
        /// is skipped and every cache reloads.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            if (forceRefresh || base.EntityCache.Doctypes.ShouldReloadCache(this.GetMaxLastChangeOnInDB))
            {
                // Both link caches are refreshed whenever doctypes reload, each passing the same
                // forceRefresh flag. When that flag is false, each one still applies its own
                // ShouldReloadCache check.
                InitDoctypeFieldCache(forceRefresh);
                InitDoctypeTableCache(forceRefresh);

                LoadDoctypesIntoCache();

                if (IsCompletionOrTraining)
                {
                    // During completion everything is static and you don't need to reload the cache. 
                    // Disable cache reloading next time
                    base.EntityCache.Doctypes.DisableCacheReloadingIfNotEmpty = true;
                }
            }
        }

        /// <summary>
        /// A new ShouldReloadCacheAdapter keyed "DoctypeFields" is built on every call. Since most
        /// field reads call this method first, the reload check is paid on each read.
        /// </summary>
        public void InitDoctypeFieldCache(bool forceRefresh = false)
        {
            if (forceRefresh ||
                base.EntityCache.DoctypeFields.ShouldReloadCache(
                    new ShouldReloadCacheAdapter().Initialize("DoctypeFields", false, false)))
            {
                LoadDoctypeFieldsIntoCache();

                if (IsCompletionOrTraining)
                {
                    // During completion everything is static and you don't need to reload the cache. 
                    // Disable cache reloading next time
                    base.EntityCache.DoctypeFields.DisableCacheReloadingIfNotEmpty = true;
                }
            }
        }

        /// <summary>
        /// Mirrors InitDoctypeFieldCache for the link table, using an adapter keyed
        /// "DoctypeTables".
        /// </summary>
        public void InitDoctypeTableCache(bool forceRefresh = false)
        {
            if (forceRefresh ||
                base.EntityCache.DoctypeTables.ShouldReloadCache(
                    new ShouldReloadCacheAdapter().Initialize("DoctypeTables", false, false)))
            {
                LoadDoctypeTablesIntoCache();

                if (IsCompletionOrTraining)
                {
                    // During completion everything is static and you don't need to reload the cache. 
                    // Disable cache reloading next time
                    base.EntityCache.DoctypeTables.DisableCacheReloadingIfNotEmpty = true;
                }
            }
        }


        /// <summary>
        /// Supplies the change stamp that InitCache compares against; it reads the entry stored
        /// under "Doctypes" through a LearningDB unit of work, while the other methods use the
        /// default CreateUnitOfWork().
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.LearningDB))
                {
                    var lastChangeOnRepo = RepositoryFactory.Get<ILastChangeOnRepository>(uow);

                    var lastChangeOnInDB = lastChangeOnRepo.GetLastChangeOn("Doctypes");

                    uow.Commit();

                    return lastChangeOnInDB;
                }
            }
            catch (Exception e)
            {
                // An exception here propagates out of ShouldReloadCache, so InitCache and every
                // read that calls it fail with the same error.
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Checks the name against every doctype name in the database before inserting, then caches
        /// the new doctype, raises the created event and commits.
        /// </summary>
        public void Insert(Doctype doctype)
        {
            if (doctype == null) throw new ArgumentNullException("doctype");

            // The names come from the database in a separate unit of work, not from the cache, so
            // doctypes inserted by other processes are also checked.
            var doctypeNames = this.GetAllDoctypeNames();

            // List<string>.Contains compares ordinally and is case-sensitive. With "Invoice"
            // stored, inserting "Invoice" throws, while "invoice" passes.
            if (doctypeNames.Contains(doctype.Name)) {
                _log.Error(doctype.Name + " already exits");
                throw new InvalidOperationException(this._translationService.Translate(TranslationKeys.Dokumenttyp_existiert_bereits, "Der Dokumenttyp existiert bereits"));
            }

            try {
                using (IUnitOfWork uow = this.CreateUnitOfWork()) {
                    var doctypeDao = this.RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.InsertDoctype(doctype);

                    // The cache key is doctype.Id as it stands after InsertDoctype. The cache
                    // entry and the created event both come before Commit, so a failing commit
                    // still leaves them in place.
                    base.EntityCache.Doctypes.AddOrReplace(doctype.Id, doctype);

                    this.EventManager.OnDoctypeCreated(doctype);
                    uow.Commit();
                }
            }
            catch (Exception e) {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only the database row changes; EntityCache.Doctypes is not touched. A cached copy shows
        /// the change only if the caller edited that same instance or a later reload replaces it.
        /// </summary>
        public void Update(Doctype doctype)
        {
            if (doctype == null) throw new ArgumentNullException(nameof(doctype));

            try {
                using (var uow = CreateUnitOfWork()) {
      
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.UpdateDoctype(doctype);

                    uow.Commit();
                }
            }
            catch (Exception e) {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Order of work: detach the doctype from active profiles, delete its field links, delete
        /// its own doctype field, delete the doctype row, evict it from the cache, raise the
        /// deleted event, and commit.
        /// </summary>
        public void DeleteDoctype(Doctype doctype)
        {
            if (doctype == null) throw new ArgumentNullException(nameof(doctype));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    // This field service is bound to the same unit of work as the doctype deletion
                    // below.
                    var fieldService = ServiceFactory.Get<IFieldService>(uow);

                    // remove Doctype from Profile (if necessary)
                    RemoveUsageFromProfile(doctype, uow);

                    // Felder löschen VOR dem Löschen des DoctypeFields
                    DeleteAllDoctypeFieldsForDoctype(doctype.Id);


                    // DocTypeField löschen (is done automatically on sql level, but some entities still 
                    // remain in the cache, so remove it explicitly
                    var doctypeField = fieldService.GetDoctypeField(doctype.Id);

                    // GetDoctypeField returns null when the doctype has no doctype field, and in
                    // that case no field deletion is attempted.
                    if (doctypeField != null)
                    {
                        fieldService.DeleteField(doctypeField);
                    }

                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteDoctype(doctype);


                    // The eviction happens before Commit, so if Commit fails the cache lacks a
                    // doctype that the database still has until the next reload.
                    base.EntityCache.Doctypes.Remove(doctype.Id);

                    this.EventManager.OnDoctypeDeleted(doctype);

                    uow.Commit();
                }
            }

            catch (SqlException e)
            {
                _log.Error(e);

                // Only this SQL error number gets the more specific "in use" message; every other
                // SqlException maps to the general cannot-delete message. The original exception
                // is logged but not attached to the new one.
                if (e.Number == 547)
                {
                    // 547: The statement conflicted with a FOREIGN KEY constraint
                    string message = string.Format(_translationService.Translate(TranslationKeys.Dokumenttyp_nicht_gelöscht_da_verwendet));
                    throw new InvalidOperationException(message);
                }

                string message2 = string.Format(_translationService.Translate(TranslationKeys.Dokumenttyp_kann_nicht_gelöscht_werden));
                throw new InvalidOperationException(message2);
            }
            catch (Exception e)
            {
                // Any non-SQL failure inside the try, including one from profile updates or field
                // deletion, reaches callers only as an InvalidOperationException with the generic
                // message.
                _log.Error(e);

                string message = string.Format(_translationService.Translate(TranslationKeys.Dokumenttyp_kann_nicht_gelöscht_werden));
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Only profiles returned by GetAllActiveProfiles are checked, so inactive profiles keep
        /// the doctype id. Profiles whose DoctypeIds is null are skipped.
        /// </summary>
        private void RemoveUsageFromProfile(Doctype doctype, IUnitOfWork uow)
        {
            var profileService = ServiceFactory.Get<IProfileService>(uow);
            var profilesWithUnusedDoctype = profileService.GetAllActiveProfiles();

            var changedProfiles = new List<Profile>();

            // Ids are removed in memory during the loop, while Update calls are deferred to the
            // second loop, so the profile list is not written to while it is being enumerated.
            foreach (var p in profilesWithUnusedDoctype)
            {
                bool changed = false;

                // profile dTypeList
                if (p.DoctypeIds != null && p.DoctypeIds.Contains(doctype.Id))
                {
                    p.RemoveDoctypeId(doctype.Id);
                    changed = true;
                }

                if (changed)
                {
                    changedProfiles.Add(p);
                }
            }

            foreach (var p in changedProfiles)
            {
                profileService.Update(p);
            }
        }


        /// <summary>
        /// An id of zero or less is rejected before the cache is touched. On a cache miss the
        /// doctype is loaded from the database and cached: for id 5, the first call reads the
        /// database and later calls are served from the cache.
        /// </summary>
        public Doctype GetDoctype(int doctypeId)
        {
            if (doctypeId <= 0) throw new ArgumentOutOfRangeException("doctypeId", doctypeId, _translationService.Translate(TranslationKeys.Doctype_id_groesser_0, "Die Doctype Id muss größer 0 sein!"));

            InitCache();

            Doctype doctype = null;

            if (base.EntityCache.Doctypes.ContainsKey(doctypeId) == false)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);

                        // A doctype loaded here is cached as the repository returns it. This path
                        // does not fill ActiveFieldIds, ActiveTableIds or ActiveFields the way
                        // LoadDoctypesIntoCache does.
                        Doctype doctypeInDb = doctypeDao.GetDoctype(doctypeId);

                        if (doctypeInDb == null)
                            throw new EntityNotFoundException(string.Format(_translationService.Translate(TranslationKeys.Dokumenttyp_existiert_nicht, "Ein Dokumenttyp mit dieser Id {0} existiert nicht"), doctypeId));

                        // Put the doctype into the cache.
                        base.EntityCache.Doctypes.AddOrReplace(doctypeInDb.Id, doctypeInDb);
                        doctype = doctypeInDb;

                        uow.Commit();
                    }
                }
                catch (Exception e)
                {
                    // The EntityNotFoundException thrown above is also caught here, logged, and
                    // rethrown unchanged.
                    _log.Error(e);
                    throw;
                }
            }
            else // read from cache
            {
                doctype = base.EntityCache.Doctypes[doctypeId];
            }

            return doctype;
        }

        /// <summary>
        /// A null doctype fails when doctype.Id is read.
        /// </summary>
        public List<int> GetFieldIdsForDoctype(Doctype doctype)
        {
            return this.GetFieldIdsForDoctype(doctype.Id);
        }

        /// <summary>
        /// Ids are sorted by ascending Priority, and OrderBy is stable, so ties keep cache order.
        /// Links to fields 10, 11 and 12 with priorities 2, 0 and 1 give [11, 12, 10].
        /// </summary>
        public List<int> GetFieldIdsForDoctype(int doctypeId)
        {
            InitDoctypeFieldCache();
            return base.EntityCache.DoctypeFields.Values.Where(c=>c.DoctypeId == doctypeId).OrderBy(x=>x.Priority).Select(c => c.FieldId).ToList();
        }

        /// <summary>
        /// Each id becomes one IFieldService.GetField call, keeping the priority order. The service
        /// comes from ServiceFactory without a unit of work.
        /// </summary>
        public List<Field> GetFieldsForDoctype(int doctypeId)
        {
            IFieldService fieldService = this.ServiceFactory.Get<IFieldService>();
            return this.GetFieldIdsForDoctype(doctypeId).Select(x => fieldService.GetField(x)).ToList();
        }

        /// <summary>
        /// Scans every field linked to the doctype and keeps those whose InternalName equals the
        /// argument exactly. Several matches are all returned, and no match gives an empty list.
        /// </summary>
        public List<Field> GetFieldsByInternalName(string internalNameOfField, Doctype doctype)
        {
            if (internalNameOfField == null) throw new ArgumentNullException("internalNameOfField");
            if (doctype == null) throw new ArgumentNullException(nameof(doctype));

            var foundFields = new List<Field>();
            // This method resolves the field service from the global kernel, unlike
            // GetFieldsForDoctype, which uses ServiceFactory.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var availableFieldIds = this.GetFieldIdsForDoctype(doctype.Id);

            if (availableFieldIds != null && availableFieldIds.Count > 0)
            {
                foreach (var fieldId in availableFieldIds)
                {
                    Field field = fieldService.GetField(fieldId);
                    if (field.InternalName == internalNameOfField)
                    {
                        foundFields.Add(field);
                    }
                }
            }

            return foundFields;
        }

        /// <summary>
        /// Collects the table ids linked to any of the profile's doctypes, each id listed once. If
        /// doctypes 1 and 2 in the profile both link to table 7, the result holds 7 a single time.
        /// </summary>
        public IList<int> GetAllDocTypeTableIdsForProfile(Profile currentProfile)
        {
            InitDoctypeTableCache();

            var tableIdList = base.EntityCache.DoctypeTables.Values.Where(c=> currentProfile.DoctypeIds.Contains(c.DoctypeId)).Select(c => c.TableId).Distinct().ToList();
            return tableIdList;
        }


        /// <summary>
        /// Unlike GetFieldIdsForDoctype, the links are returned unsorted, in cache order.
        /// </summary>
        public List<DoctypeField> GetDoctypeFields(int doctypeId)
        {
            InitDoctypeFieldCache();
            var doctypeFields = base.EntityCache.DoctypeFields.Values.Where(c => c.DoctypeId == doctypeId).ToList();
            return doctypeFields;
        }

        /// <summary>
        /// Returns true both when the link is missing and when it was deleted, so the result does
        /// not show whether anything was removed.
        /// </summary>
        public bool RemoveFieldFromDoctype(int fieldId, int doctypeId)
        {
            var doctypeField = this.GetDoctypeField(fieldId, doctypeId);
            if (doctypeField == null)
            {
                return true;
            }

            this.DeleteDoctypeField(doctypeField);
            return true;
        }

        /// <summary>
        /// An existing link is left as is and yields false, even if a different priority is passed.
        /// Otherwise a new link is inserted and true is returned.
        /// </summary>
        public bool AddFieldToDoctype(int fieldId, int doctypeId, int priority = 0)
        {
            var doctypeField = this.GetDoctypeField(fieldId, doctypeId);
            if (doctypeField != null)
            {
                return false;
            }

            doctypeField = new DoctypeField { DoctypeId = doctypeId, FieldId = fieldId, Priority = priority };
            this.InsertDoctypeField(doctypeField);
            return true;
        }

        /// <summary>
        /// Looks up the link in the cache only and returns the first match, or null when none
        /// exists.
        /// </summary>
        public DoctypeField GetDoctypeField(int fieldId, int doctypeId)
        {
            DoctypeField doctypeField;
            try
            {
                InitDoctypeFieldCache();
                doctypeField = base.EntityCache.DoctypeFields.Values.FirstOrDefault(item => item.FieldId == fieldId && item.DoctypeId == doctypeId);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return doctypeField;
        }

        /// <summary>
        /// Cache entries are dropped before the database delete, which runs in its own unit of
        /// work. If the delete fails, the cache lacks these links until the next reload.
        /// </summary>
        public void DeleteAllDoctypeFieldsForDoctype(int doctypeId)
        {
            try
            {
                // Cache
                InitDoctypeFieldCache();
                // ToList takes a snapshot first, so the loop removes entries without enumerating
                // the collection it is changing.
                var list = base.EntityCache.DoctypeFields.Values.Where(c => c.DoctypeId == doctypeId).ToList();
                foreach (var doctypeField in list)
                {
                    base.EntityCache.DoctypeFields.Remove(doctypeField.Id);
                }

                // Database
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteAllDoctypeFieldsForDoctype(doctypeId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The matching link ids are gathered and passed to the list overload of Remove in a single
        /// call; the database delete then runs in its own unit of work.
        /// </summary>
        public void DeleteAllDoctypeFieldsForField(int fieldId)
        {
            try
            {
                // Cache
                InitDoctypeFieldCache();
                List<int> list = base.EntityCache.DoctypeFields.Values.Where(c => c.FieldId == fieldId).Select(x=>x.Id).ToList();
                base.EntityCache.DoctypeFields.Remove(list);

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteAllDoctypeFieldsForField(fieldId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Inserts the link, caches it, makes sure the field's display-setting container has an
        /// entry for this doctype, commits, and then forces a full reload of the link cache.
        /// </summary>
        public void InsertDoctypeField(DoctypeField doctypeField)
        {
            if (doctypeField == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = this.CreateUnitOfWork())
                {
                    var doctypeDao = this.RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.InsertDoctypeField(doctypeField);


                    base.EntityCache.DoctypeFields.AddOrReplace(doctypeField.Id, doctypeField);

                    var completionFieldManipulationService = base.ServiceFactory.Get<ICompletionFieldBehaviorService>(uow);

                    // When the field has no setting container, display settings are skipped. When
                    // the container has no entry for this doctype, a new one is inserted in the
                    // same unit of work.
                    DoctypeDisplaySettingContainer doctypeDisplaySettingContainer = completionFieldManipulationService.GetSettingContainer(doctypeField.FieldId);
                    if (doctypeDisplaySettingContainer != null)
                    {
                        DoctypeDisplaySetting displaySetting = doctypeDisplaySettingContainer[doctypeField.DoctypeId];
                        if (displaySetting == null)
                        {
                            completionFieldManipulationService.InsertDisplaySetting(doctypeDisplaySettingContainer, doctypeField.DoctypeId);
                        }
                    }

                    uow.Commit();
                }

                // This forced reload runs after Commit, so it reads the committed row and replaces
                // the whole link cache, including the entry added above.
                this.InitDoctypeFieldCache(true);
            }
            catch (Exception e)
            {
                DebugTools.BreakIfDebuggerIsAttached("insertdoctypefield");
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only the database row changes; the cached DoctypeField is not replaced here.
        /// </summary>
        public void UpdateDoctypeField(DoctypeField doctypeField)
        {
            if (doctypeField == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.UpdateDoctypeField(doctypeField);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The cache entry is removed by doctypeField.Id before Commit, so a failed commit still
        /// leaves it missing from the cache.
        /// </summary>
        public void DeleteDoctypeField(DoctypeField doctypeField)
        {
            if (doctypeField == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteDoctypeField(doctypeField);

                    base.EntityCache.DoctypeFields.Remove(doctypeField.Id);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Replaces the whole link cache with every doctype-field row from the repository.
        /// </summary>
        private void LoadDoctypeFieldsIntoCache()
        {
            try
            {
                // Get DataAccessObject
                using (IUnitOfWork uow = this.CreateUnitOfWork())
                {

                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    // The time is taken before the query runs and is passed to Fill together with
                    // the loaded rows.
                    var loadTime = DateTime.Now;

                    List<DoctypeField> doctypeFieldList = doctypeDao.GetAllDoctypeFields();

                    // Put doctype fields into cache
                    this.EntityCache.DoctypeFields.Fill(doctypeFieldList, loadTime);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Reads all doctypes, all field links and all table links in one unit of work, then
        /// attaches to each doctype its linked ids and resolved Field objects before filling the
        /// cache.
        /// </summary>
        private void LoadDoctypesIntoCache()
        {
            try
            {
                // Get DataAccessObject
                using (IUnitOfWork uow = this.CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var loadTime = DateTime.Now;

                    List<Doctype> doctypeList = doctypeDao.GetAllDoctypes();
                    List<DoctypeField> doctypeFields = doctypeDao.GetAllDoctypeFields();
                    List<DoctypeTable> doctypeTables = doctypeDao.GetAllDoctypeTables();
                    var fieldService = base.ServiceFactory.Get<IFieldService>(uow);

                    foreach (var currentDoctype in doctypeList)
                    {
                        // Ids follow repository order, not Priority. A doctype linked to fields 10
                        // and 11 and to table 7 gets ActiveFieldIds [10, 11] and ActiveTableIds
                        // [7].
                        currentDoctype.ActiveFieldIds.AddRange(doctypeFields.Where(x => x.DoctypeId == currentDoctype.Id).Select(x => x.FieldId).ToList());
                        currentDoctype.ActiveTableIds.AddRange(doctypeTables.Where(x => x.DoctypeId == currentDoctype.Id).Select(x => x.TableId).ToList()); ;

                        // This makes one GetField call per field link across all doctypes, using a
                        // field service bound to the same unit of work.
                        foreach (var fieldId in currentDoctype.ActiveFieldIds)
                        {
                            var fieldObject = fieldService.GetField(fieldId);
                            currentDoctype.ActiveFields.Add(fieldObject);
                        }
                    }

                    // Put doctypes into cache
                    this.EntityCache.Doctypes.Fill(doctypeList, loadTime);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Always queries the database, never the cache, so Insert's duplicate check sees names
        /// that were added elsewhere.
        /// </summary>
        private List<string> GetAllDoctypeNames()
        {
            List<string> doctypeNames;
            try
            {
                // Get DataAccessObject

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeNames = doctypeDao.GetDoctypeNames();

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return doctypeNames;
        }

        #region DoctypeTable

        /// <summary>
        /// Does nothing when the link already exists in the cache and gives no result either way,
        /// unlike AddFieldToDoctype.
        /// </summary>
        public void AddTableToDoctype(int tableId, int doctypeId)
        {
            var doctypeTable = this.GetDoctypeTable(tableId, doctypeId);
            if (doctypeTable == null)
            {
                doctypeTable = new DoctypeTable();
                doctypeTable.DoctypeId = doctypeId;
                doctypeTable.TableId = tableId;
                this.InsertDoctypeTable(doctypeTable);
            }
        }

        /// <summary>
        /// Same pattern as DeleteAllDoctypeFieldsForDoctype: cache entries are removed first, then
        /// the database rows in a separate unit of work.
        /// </summary>
        public void DeleteAllDoctypeTablesForDoctype(int doctypeId)
        {
            try
            {
                // Cache
                InitDoctypeTableCache();
                List<DoctypeTable> list = base.EntityCache.DoctypeTables.Values.Where(c => c.DoctypeId == doctypeId).ToList();
                foreach (var doctypeTable in list)
                {
                    base.EntityCache.DoctypeTables.Remove(doctypeTable.Id);
                }

                // Database
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteAllDoctypeTablesForDoctype(doctypeId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Removes every link to the table across all doctypes, first from the cache and then from
        /// the database.
        /// </summary>
        public void DeleteAllDoctypeTablesForTable(int tableId)
        {
            try
            {
                // Cache
                InitDoctypeTableCache();
                List<DoctypeTable> list = base.EntityCache.DoctypeTables.Values.Where(c => c.TableId == tableId).ToList();
                foreach (var doctypeTable in list)
                {
                    base.EntityCache.DoctypeTables.Remove(doctypeTable.Id);
                }

                // Database
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteAllDoctypeTablesForTable(tableId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// GetDoctypeTables returns a list from ToList, so the mapped ids are returned. The result
        /// is empty when the doctype has no tables.
        /// </summary>
        public List<int> GetTableIdsForDoctype(Doctype doctype)
        {
            List<int> tableIds = new List<int>();
            var doctypeTables = this.GetDoctypeTables(doctype.Id);

            if (doctypeTables != null)
            {
                return doctypeTables.Select(c => c.TableId).ToList();
            }

            return tableIds;
        }

        /// <summary>
        /// Links come back unsorted, in cache order.
        /// </summary>
        public List<DoctypeTable> GetDoctypeTables(int doctypeId)
        {
            InitDoctypeTableCache();
            var doctypeTables = base.EntityCache.DoctypeTables.Values.Where(c => c.DoctypeId == doctypeId).ToList();
            return doctypeTables;
        }

        /// <summary>
        /// When no cached link matches, a new DoctypeTable with only DoctypeId and TableId set is
        /// passed to DeleteDoctypeTable, so the repository delete still runs. Its Id keeps the
        /// default value, and that value is what the cache removal receives.
        /// </summary>
        public void RemoveTableFromDoctype(int tableId, int doctypeId)
        {
            var doctypeTable = this.GetDoctypeTable(tableId, doctypeId);
            if (doctypeTable == null)
            {
                doctypeTable = new DoctypeTable();
                doctypeTable.DoctypeId = doctypeId;
                doctypeTable.TableId = tableId;
                this.DeleteDoctypeTable(doctypeTable);
            }
            else
            {
                this.DeleteDoctypeTable(doctypeTable);
            }
        }

        /// <summary>
        /// Looks up the link in the cache only and returns the first match on both ids, or null.
        /// </summary>
        public DoctypeTable GetDoctypeTable(int tableId, int doctypeId)
        {
            DoctypeTable doctypeTable;
            try
            {
                InitDoctypeTableCache();
                doctypeTable = base.EntityCache.DoctypeTables.Values.FirstOrDefault(item => item.TableId == tableId && item.DoctypeId == doctypeId);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }

            return doctypeTable;
        }

        /// <summary>
        /// Unlike InsertDoctypeField, no forced cache reload follows; the cache relies only on
        /// AddOrReplace, keyed by Id as it stands after InsertDoctypeTable.
        /// </summary>
        public void InsertDoctypeTable(DoctypeTable doctypeTable)
        {
            if (doctypeTable == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.InsertDoctypeTable(doctypeTable);

                    base.EntityCache.DoctypeTables.AddOrReplace(doctypeTable.Id, doctypeTable);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Only the database row changes; the cached link is not updated.
        /// </summary>
        public void UpdateDoctypeTable(DoctypeTable doctypeTable)
        {
            if (doctypeTable == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.UpdateDoctypeTable(doctypeTable);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The cache entry is removed by doctypeTable.Id before Commit.
        /// </summary>
        public void DeleteDoctypeTable(DoctypeTable doctypeTable)
        {
            if (doctypeTable == null) throw new ArgumentNullException("doctype");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteDoctypeTable(doctypeTable);

                    base.EntityCache.DoctypeTables.Remove(doctypeTable.Id);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        

        /// <summary>
        /// Replaces the whole table-link cache with every row from the repository, stamped with the
        /// time taken before the query.
        /// </summary>
        private void LoadDoctypeTablesIntoCache()
        {
            try
            {
                // Get DataAccessObject
                using (IUnitOfWork uow = this.CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var loadTime = DateTime.Now;

                    List<DoctypeTable> doctypeTableList = doctypeDao.GetAllDoctypeTables();

                    // Put doctype tables into cache
                    this.EntityCache.DoctypeTables.Fill(doctypeTableList, loadTime);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        #endregion DoctypeTable


        /// <summary>
        /// Keeps the order of profile.DoctypeIds and goes through GetDoctype for each id, so an id
        /// of zero or less or an unknown id throws. A repeated id yields a repeated entry.
        /// </summary>
        public List<Doctype> GetDoctypesForProfile(Profile profile)
        {
            List<Doctype> doctypes = new List<Doctype>();

            foreach (var doctypeId in profile.DoctypeIds)
            {
                Doctype doctype = this.GetDoctype(doctypeId);
                doctypes.Add(doctype);
            }

            return doctypes;
        }
        /// <summary>
        /// A profile id that resolves to null falls back to all doctypes. Both paths go through the
        /// IDoctypeService resolved from the kernel rather than through this instance.
        /// </summary>
        public   List<Doctype> GetDoctypesForProfile(int profileId)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = profileService.GetById(profileId);
            var docTypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            List<Doctype> doctypes;
            if (profile != null)
            {
                doctypes = docTypeService.GetDoctypesForProfile(profile);
            }
            else
            {
                doctypes = docTypeService.GetDoctypes();
            }

            // Sorted by Name with the default string comparer, so doctypes named "B" and "A" come
            // back as "A", "B".
            var doctypesSorted = doctypes.OrderBy(c => c.Name).ToList();
            return doctypesSorted;
        }



        /// <summary>
        /// Synonyms are never cached; every synonym method opens a unit of work and calls the
        /// repository directly.
        /// </summary>
        public List<DoctypeSynonym> GetAllDoctypeSynonyms()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var result = repo.GetAllDoctypeSynonyms();
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// A null doctype fails when doctype.Id is read.
        /// </summary>
        public DoctypeSynonym GetDoctypeSynonym(Doctype doctype)
        {
            return this.GetDoctypeSynonym(doctype.Id);
        }
        public DoctypeSynonym GetDoctypeSynonym(int doctypeId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var result = repo.GetDoctypeSynonym(doctypeId);
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Returns whatever the repository insert returns and passes the argument through without a
        /// null check.
        /// </summary>
        public DoctypeSynonym InsertDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var result = repo.InsertDoctypeSynonym(doctypeSynonym);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// The repository decides whether to insert or update; this method only wraps the call in a
        /// unit of work and returns its result.
        /// </summary>
        public DoctypeSynonym InsertOrUpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    var result = repo.InsertOrUpdateDoctypeSynonym(doctypeSynonym);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// The repository update runs inside its own committed unit of work; errors are logged and
        /// rethrown.
        /// </summary>
        public void UpdateDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    repo.UpdateDoctypeSynonym(doctypeSynonym);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Removes the synonym through the repository only; no cache is involved.
        /// </summary>
        public void DeleteDoctypeSynonym(DoctypeSynonym doctypeSynonym)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    repo.DeleteDoctypeSynonym(doctypeSynonym);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        #region create and delete doctype and logical field for doctype

        /// <summary>
        /// For each standard type, it derives a unique name from type.GetName(), inserts the
        /// doctype and its doctype field, applies the standard configuration to every type except
        /// Sonstige_Dokumenttypen, and adds mandatory fields. reservedNames gains each new name, so
        /// later entries in the same call avoid it.
        /// </summary>
        public List<Doctype> CreateNewDoctypes(List<StandardDoctype> types, List<string> reservedNames)
        {
            List<Doctype> results = new List<Doctype>();

            var creator = new StandardDoctypeCreator();

            foreach (StandardDoctype type in types)
            {
                Doctype doctype = new Doctype();

                string prefix = type.GetName();

                // Both branches insert the same way; only the else branch then calls
                // ConfigureDoctype. That call works on the already inserted object, and no Update
                // call follows in this method.
                if (type == StandardDoctype.Sonstige_Dokumenttypen) // weil wir für das Standard-Default-Doctype keine Konfigurationsstrings haben
                {
                    this.InsertDoctypeAndCreateField(reservedNames, doctype, prefix, type);
                }
                else
                {
                    this.InsertDoctypeAndCreateField(reservedNames, doctype, prefix, type);
                    creator.ConfigureDoctype(type, doctype);
                }

                // Runs for every type, with an empty string array as the second argument.
                creator.AddMandatoryFields(doctype, new string[0]);

                results.Add(doctype);
            }

            return results;
        }

        /// <summary>
        /// Insert can still throw InvalidOperationException when the generated name already exists
        /// in the database but was missing from reservedNames. The doctype field is created only
        /// after Insert, because it needs doctype.Id.
        /// </summary>
        private void InsertDoctypeAndCreateField(List<string> reservedNames, Doctype doctype, string prefix, StandardDoctype standardDoctype)
        {
            doctype.Name = this.CreateNewName(reservedNames, prefix);
            doctype.StandardDoctype = standardDoctype;
            this.Insert(doctype);

            this.CreateDoctypeFieldForDoctype(doctype);
        }

        /// <summary>
        /// Creates the field that stands for the doctype itself: it shares the doctype's name, is
        /// marked IsDoctypeField and points back through DoctypeId. SetQALevel and the statistic
        /// call both use doctypefield.Id as it stands after Insert.
        /// </summary>
        public void CreateDoctypeFieldForDoctype(Doctype doctype)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var statistic = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

            Field doctypefield = new Field();
            doctypefield.Name = doctype.Name;
            doctypefield.IsDoctypeField = true;
            doctypefield.DoctypeId = doctype.Id;
            fieldService.Insert(doctypefield);

            fieldService.SetQALevel(doctypefield.Id, new QALevel() { Level = 2 });

            statistic.AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(doctypefield.Id);
        }

        /// <summary>
        /// Picks the name and appends it to reservedNames. With reserved {"Invoice", "Invoice (2)"}
        /// and prefix "Invoice", unique starts at 2, "Invoice (2)" is taken, and "Invoice (3)" is
        /// chosen. With an empty list, "Invoice" is returned unchanged.
        /// </summary>
        private string CreateNewName(List<string> reservedNames, string prefix)
        {
            bool searching = true;
            int unique = 0;

            // When the bare prefix is free, unique stays 0 and the loop tests "prefix (0)". If
            // that string is reserved, the result becomes "prefix (1)"; otherwise the bare prefix
            // is used.
            if (reservedNames.Contains(prefix))
            {
                unique = 2;
            }

            while (searching)
            {
                if (reservedNames.Contains(prefix + " (" + unique + ")"))
                    unique++;
                else
                    searching = false;
            }

            if (unique == 0)
                reservedNames.Add(prefix);
            else
                reservedNames.Add(prefix + " (" + unique + ")");

            // Last returns the entry appended just above, which is the name that was chosen.
            return reservedNames.Last();
        }

        #endregion create and delete doctype and logical field for doctype


        /// <summary>
        /// Does the same work as DeleteAllDoctypeFieldsForField, but removes the cache entries one
        /// by one instead of in one list call.
        /// </summary>
        public void DeleteDoctypeFieldsForField(int fieldId)
        {
            try
            {
                // Cache
                InitDoctypeFieldCache();

                var doctypes = base.EntityCache.DoctypeFields.Values.Where(c => c.FieldId == fieldId).ToList();

                foreach (var doctypeField in doctypes)
                {
                    base.EntityCache.DoctypeFields.Remove(doctypeField.Id);
                }

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);
                    doctypeDao.DeleteAllDoctypeFieldsForField(fieldId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Returns null instead of throwing when no doctype matches the name.
        /// </summary>
        public Doctype TryGetDoctypeByName(string name)
        {
            return this.GetDoctypeByName(name, true);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when neither the cache nor the database has a match.
        /// </summary>
        public Doctype GetDoctypeByName(string name)
        {
            return this.GetDoctypeByName(name, false);
        }

        /// <summary>
        /// The cache is searched on Name or ExportValue, while the database fallback goes through
        /// the repository's GetDoctypeByName. A doctype found in the database is cached, so the
        /// next call with the same name is served from the cache.
        /// </summary>
        public Doctype GetDoctypeByName(string name, bool silent)
        {
            Doctype doctype = null;

            InitCache();

            if (base.EntityCache.Doctypes.Values.Any(x => x.Name == name || x.ExportValue == name) == false)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        var doctypeDao = RepositoryFactory.Get<IDoctypeRepository>(uow);

                        Doctype doctypeInDb = doctypeDao.GetDoctypeByName(name);
                        if (doctypeInDb == null)
                        {
                            // In silent mode, null is returned inside the using block before
                            // Commit, so the unit of work is disposed without being committed.
                            if (silent)
                                return null; // ok
                            throw new ArgumentOutOfRangeException("name", name, _translationService.Translate(TranslationKeys.Dokumenttyp_mit_Namen_existiert_nicht, "Ein Dokumenttyp mit diesem Namen existiert nicht"));
                        }

                        // Put the doctype into the cache.
                        base.EntityCache.Doctypes.AddOrReplace(doctypeInDb.Id, doctypeInDb);
                        doctype = doctypeInDb;

                        uow.Commit();
                    }
                }
                catch (Exception e)
                {
                    // In non-silent mode, the not-found exception thrown above is also logged here
                    // before it is rethrown.
                    _log.Error(e);
                    throw;
                }
            }
            else // read from cache
            {
                // First returns the earliest match in cache order. If one doctype's Name equals
                // another's ExportValue, whichever is enumerated first wins.
                doctype = base.EntityCache.Doctypes.Values.First(x => x.Name == name || x.ExportValue == name);
            }

            return doctype;
        }


        /// <summary>
        /// Prüft, ob der Dokumenttyp im Profil verfügbar ist (Achtung: configXML wird nicht berücksichtigt).
        /// Wenn nicht: leer!
        /// </summary>
        public Doctype GetDefaultDoctype(Profile profile)
        {
            // Returns null whenever no default applies; the reasons are only logged at info or
            // debug level, never thrown.
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            Doctype result = null;

            // The second argument is the fallback name passed with the custom setting lookup.
            string defaultDoctypeName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.DEFAULT_DOCTYPE_NAME, "Rechnung");

            // A blank or whitespace setting value skips the lookup and yields null.
            if (!string.IsNullOrWhiteSpace(defaultDoctypeName))
            {
                // TryGetDoctypeByName is used so that a default name with no matching doctype
                // yields null rather than an exception.
                var defaultDoctype = this.TryGetDoctypeByName(defaultDoctypeName);
                if (defaultDoctype != null)
                {
                    // A doctype that exists but is not linked to this profile is rejected, so the
                    // method returns null.
                    if (profile.DoctypeIds.Contains(defaultDoctype.Id))
                    {
                        _log.InfoFormat("Verwende Standard Dokumenttyp aus dem Profil: {0}", defaultDoctype.Name);
                        result = defaultDoctype;
                    }
                    else
                    {
                        _log.InfoFormat("Standard Dokumenttyp '{0}' ist nicht mit dem Profil '{1}' verknüpft!", defaultDoctype.Name, profile.Name);
                    }
                }
                else
                {
                    _log.DebugFormat("Standard Dokumenttyp '{0}' nicht gefunden!", defaultDoctypeName);
                }
            }
            else
            {
                _log.DebugFormat("Kein Standard Dokumenttyp hinterlegt!");
            }

            return result;
        }

    }
}
