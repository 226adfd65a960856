/*
 * Keeps display behaviour settings in a shared in-memory cache and turns field values into display
 * text. Each entry is a DoctypeDisplaySettingContainer keyed by field id and optional table id.
 * Most reads call InitCache first, which loads everything from the repository when forced or when
 * the cache's staleness check, fed by the table's row count and latest change time, asks for it.
 * Writes go to the repository inside a writable unit of work and are mirrored into the cache under
 * a FieldTableKeyPair. The format maintenance methods set stale format ids to -1 and persist each
 * changed container through Update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Data.Cache.Cache;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services
{
    public class CompletionFieldBehaviorService : valreza.Learning.Core.ServiceBase.ServiceBase, ICompletionFieldBehaviorService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CompletionFieldBehaviorService));

        #region Cache starts

        /// <summary>
        /// Returns the default value when no container exists or doctypeId is not positive. For a
        /// table whose internal name InternalNameTableMapper.IsGlobal accepts, the setting stored
        /// under Doctype.GlobalDoctypeId is used instead of the requested doctype. For example,
        /// with tableId 7 mapped to a global table, container[GlobalDoctypeId] is read and
        /// doctypeId only has to be positive.
        /// </summary>
        public virtual CompletionFieldBehavior Get(int fieldId, int doctypeId, int? tableId = null)
        {
            var completionFieldBehavior = default(CompletionFieldBehavior);

            var container = GetSettingContainer(fieldId, tableId);

            if (container != null)
                if (doctypeId > 0)
                {
                    var isGlobalTable = false;

                    if (tableId.HasValue)
                    {
                        // The line item service comes straight from the Ninject kernel, and no
                        // unit of work is passed to it, unlike the ServiceFactory calls elsewhere.
                        var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                        var tableInfo = lineItemService.GetTable(tableId.Value);
                        if (tableInfo != null)
                            isGlobalTable = InternalNameTableMapper.IsGlobal(tableInfo.InternalName);
                    }

                    DoctypeDisplaySetting settings;
                    if (isGlobalTable)
                    {
                        settings = container[Doctype.GlobalDoctypeId];
                    }
                    else
                    {
                        settings = container[doctypeId];
                    }



                    // A missing setting for the chosen doctype leaves the default result.
                    if (settings != null)
                        completionFieldBehavior = settings.DisplayBehaviour.DisplayBehaviour;


                }
            return completionFieldBehavior;
        }

        #region init cache

        /// <summary>
        /// Reloads when forced, or when ShouldReloadCache, given the two database callbacks below,
        /// reports the cache as stale. In completion or training mode a load also sets the cache's
        /// DisableCacheReloadingIfNotEmpty flag. How that flag is used is decided inside the
        /// cache's own reload check.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            if (forceRefresh || EntityCache.FieldBehaviourSettingsByFieldId.ShouldReloadCache(GetMaxLastChangeOnInDB, GetValueCountInDB))
            {
                LoadFieldBehaviourSettingsIntoCache();
                if (IsCompletionOrTraining)
                {
                    EntityCache.FieldBehaviourSettingsByFieldId.DisableCacheReloadingIfNotEmpty = true;
                }
            }
        }


        /// <summary>
        /// Row count of the settings table, used as one staleness signal. Errors are logged and
        /// rethrown, so a failed check propagates out of InitCache instead of triggering a reload.
        /// </summary>
        private int GetValueCountInDB()
        {
            var ret = 0;
            try
            {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.OpenRead))
                {
                    var lastChangeOnRepo = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                    ret = lastChangeOnRepo.GetRowCountOf("CompletionFieldBehaviourSettings");
                    unitOfWork.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return ret;

        }

        /// <summary>
        /// Latest change time recorded for the settings table, the second staleness signal.
        /// Failures are logged and rethrown, just as for the row count.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            var ret = new DateTime(2000, 1, 1);
            try
            {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.OpenRead))
                {
                    var lastChangeOnRepo = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                    ret = lastChangeOnRepo.GetLastChangeOn("CompletionFieldBehaviourSettings");
                    unitOfWork.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Reads every container, prunes unused doctype settings, attaches format and field
        /// objects, then replaces the cache contents in one Fill call.
        /// </summary>
        private void LoadFieldBehaviourSettingsIntoCache()
        {

            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);
                var formatService = ServiceFactory.Get<IFormatService>(unitOfWork);
                var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);

                var stopWatch = new Stopwatch();
                stopWatch.Start();
                // The timestamp is taken before the query, so a change committed while the read
                // runs carries a later time than the one stored with the cache.
                var now = DateTime.Now;
                var ret = repo.GetSettingContainers();

                if (ret != null)
                {
                    var profileService = ServiceFactory.Get<IProfileService>();
                    var profiles = profileService.GetAllActiveProfiles();

                    // Union of doctype ids across all active profiles; a setting whose doctype is
                    // in this set is never pruned.
                    var allDoctypeIds =
                        profiles.SelectMany(x => x.DoctypeIds).Distinct().ToList();

                    foreach (var status in ret)
                    {
                        // Collects settings with a positive doctype id that no active profile
                        // uses. They are removed only when some settings of the container remain.
                        // Example: doctypes 3, 9, 12 with only 3 active removes 9 and 12. With
                        // only 9 and 12 present, both stay. Non-positive doctype ids are never
                        // pruned.
                        var doubledoctypeSettings =
                            status.DoctypeSettings.Where(c => !allDoctypeIds.Contains(c.DoctypeId) && c.DoctypeId > 0)
                                .ToList();
                        if (doubledoctypeSettings.Count != status.DoctypeSettings.Count)
                            foreach (var setting in doubledoctypeSettings)
                            {
                                status.Remove(setting.DoctypeId);
                            }
                    }

                    foreach (var container in ret)
                    {

                        foreach (var doctypeId in container.DoctypeIds)
                        {
                            try
                            {
                                var setting = container[doctypeId];

                                // Ids of zero or below mean no format, so the Format property is
                                // left untouched.
                                if (setting.DisplayFormatId > 0)
                                {
                                    setting.DisplayFormat = formatService.GetFormat(setting.DisplayFormatId);
                                }
                                if (setting.ExportFormatId > 0)
                                {
                                    setting.ExportFormat = formatService.GetFormat(setting.ExportFormatId);
                                }
                                // Field id becomes the larger of setting and container ids and is
                                // written back to the container. Example: container 0 and first
                                // setting 42 make both 42, and a later setting with 0 also becomes
                                // 42. Because the cache key is built after this loop, it uses the
                                // adjusted id.
                                setting.FieldId = Math.Max(setting.FieldId, container.FieldId);
                                container.FieldId = setting.FieldId;
                                if (setting.FieldId > 0)
                                {
                                    setting.Field = fieldService.GetField(setting.FieldId);
                                }
                              
                                else
                                {
                                    _log.ErrorFormat("Die FieldId im DoctypeDisplaySetting ist <= 0");
                                }
                                // Table id always comes from the container, whatever the setting
                                // held.
                                setting.TableId = container.TableId;
                            }
                            catch (Exception e)
                            {
                                // Errors are logged per setting and swallowed, so one bad setting
                                // does not stop the rest of the load.
                                _log.Error(e);
                            }

                        }
                    }
                    // ToDictionary throws ArgumentException if two containers produce equal keys,
                    // so the whole load fails in that case.
                    EntityCache.FieldBehaviourSettingsByFieldId.Fill(ret.ToDictionary(
                        v => new FieldTableKeyPair(v.FieldId, v.TableId), v => v), now);
                }

                // Commit runs even when the repository returned null and nothing was filled.
                unitOfWork.Commit();
                stopWatch.Stop();
                _log.DebugFormat($"LoadFieldBehaviourSettingsIntoCache {stopWatch.ElapsedMilliseconds}ms");
            }
        }

        #endregion

        public List<DoctypeDisplaySettingContainer> GetAllSettingContainers()
        {
            // InitCache may reload first; the list is a snapshot of the cached containers, and
            // those containers are shared objects.
            InitCache();
            return EntityCache.FieldBehaviourSettingsByFieldId.Values.ToList();
        }

        public List<DoctypeDisplaySettingContainer> GetAllSettingContainersForHeadFields()
        {
            InitCache();
            // Head fields are containers without a table id.
            return EntityCache.FieldBehaviourSettingsByFieldId.Values.Where(x => !x.TableId.HasValue).ToList();
        }

        public List<DoctypeDisplaySettingContainer> GetAllSettingContainersForTableFields()
        {
            InitCache();
            // Table fields are containers with a table id.
            return EntityCache.FieldBehaviourSettingsByFieldId.Values.Where(x => x.TableId.HasValue).ToList();
        }

        /// <summary>
        /// The result is the single container whose field id and table id both equal the arguments.
        /// A null tableId matches only containers with a null table id. It is null when nothing
        /// matches, and SingleOrDefault throws InvalidOperationException when several match.
        /// </summary>
        public DoctypeDisplaySettingContainer GetSettingContainer(int fieldId, int? tableId = null)
        {
            // When reloading is disabled, the cache is read as it stands, without the database
            // staleness check.
            if (DisableOftenUsedCompletionCacheReloading == false)
                InitCache();

            var containers = EntityCache.FieldBehaviourSettingsByFieldId.Values
                .Where(v => v.FieldId == fieldId && v.TableId == tableId).ToArray();

            var ret = tableId.HasValue
                ? containers.SingleOrDefault(v => v.TableId == tableId)
                : null;

            if (ret == null)
            {
                ret = containers.SingleOrDefault();
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Inserts into the repository, then puts the container into the cache before Commit. The
        /// cache therefore already holds it if Commit throws.
        /// </summary>
        public void Insert(DoctypeDisplaySettingContainer container)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);

                repo.InsertSettingContainer(container);
                // AddOrReplace means an existing entry for the same field and table pair is
                // overwritten.
                EntityCache.FieldBehaviourSettingsByFieldId.AddOrReplace(new FieldTableKeyPair(container.FieldId, container.TableId), container);

                unitOfWork.Commit();
            }

            _log.InfoFormatOrConsole($"Insert DoctypeDisplaySettingContainer {container}");
        }

        /// <summary>
        /// Same pattern as Insert: the repository is updated and the cache entry replaced before
        /// Commit.
        /// </summary>
        public void Update(DoctypeDisplaySettingContainer doctypeDisplaySettingContainer)
        {
            if (doctypeDisplaySettingContainer == null) throw new ArgumentNullException(nameof(doctypeDisplaySettingContainer));

            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);

                repo.UpdateSettingContainer(doctypeDisplaySettingContainer);
                EntityCache.FieldBehaviourSettingsByFieldId.AddOrReplace(
                    new FieldTableKeyPair(doctypeDisplaySettingContainer.FieldId, doctypeDisplaySettingContainer.TableId),
                    doctypeDisplaySettingContainer);

                unitOfWork.Commit();
            }

            _log.InfoFormatOrConsole($"Update DoctypeDisplaySettingContainer {doctypeDisplaySettingContainer}");
        }


        /// <summary>
        /// Narrows cached containers to those whose field id is in the list returned by
        /// GetFieldsForFieldtype. Any export or display format id not in possibleFormats is reset
        /// to -1 with a null format. A setting already at -1 also fails that test, unless a format
        /// has id -1. Such containers are marked for update on every call.
        /// </summary>
        public void UpdateFormatsForFieldtype(IList<Format> possibleFormats, FieldType fieldType)
        {
            if (possibleFormats == null) throw new ArgumentNullException(nameof(possibleFormats));
            if (fieldType == null) throw new ArgumentNullException(nameof(fieldType));

            InitCache();
            // This unit of work only serves the field service; each Update call below opens and
            // commits its own unit of work.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {

                var completionFieldBehaviorSettingContainers = EntityCache.FieldBehaviourSettingsByFieldId.Values.ToList();
                var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                var formats = fieldService.GetFieldsForFieldtype(fieldType);
                // An empty field list for the type leaves every container unchanged.
                if (formats.Count > 0)
                {

                    var containers = completionFieldBehaviorSettingContainers
                        .Where(v => formats.Select(x => x.Id).Contains(v.FieldId)).ToList();

                    foreach (var container in containers)
                    {
                        var mustUpdate = false;
                        foreach (var doctypeId in container.DoctypeIds)
                        {
                            var setting = container[doctypeId];

                            if (!possibleFormats.Select(v => v.Id).Contains(setting.ExportFormatId))
                            {
                                setting.ExportFormat = null;
                                setting.ExportFormatId = -1;
                                mustUpdate = true;
                            }
                            if (!possibleFormats.Select(v => v.Id).Contains(setting.DisplayFormatId))
                            {
                                setting.DisplayFormat = null;
                                setting.DisplayFormatId = -1;
                                mustUpdate = true;
                            }
                        }

                        // Only containers with at least one reset setting are written, each in a
                        // separate transaction.
                        if (mustUpdate) Update(container);
                    }

                }
            }
        }

        /// <summary>
        /// Like UpdateFormatsForFieldtype, but only clears ids equal to format.Id. Example: format
        /// 5 resets export id 5 and display id 5 to -1 and leaves display id 8 alone.
        /// </summary>
        public void DeleteFormatForFieldtype(Format format, FieldType fieldType)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));
            if (fieldType == null) throw new ArgumentNullException(nameof(fieldType));

            InitCache();

            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var completionFieldBehaviorSettingContainers = EntityCache.FieldBehaviourSettingsByFieldId.Values.ToList();
                var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                var formats = fieldService.GetFieldsForFieldtype(fieldType);
                if (formats.Count > 0)
                {

                    var containers = completionFieldBehaviorSettingContainers
                        .Where(v => formats.Select(x => x.Id).Contains(v.FieldId)).ToList();

                    foreach (var container in containers)
                    {
                        var mustUpdate = false;
                        foreach (var doctypeId in container.DoctypeIds)
                        {
                            var setting = container[doctypeId];

                            if (setting.ExportFormatId == format.Id)
                            {
                                setting.ExportFormat = null;
                                setting.ExportFormatId = -1;
                                mustUpdate = true;
                            }
                            if (setting.DisplayFormatId == format.Id)
                            {
                                setting.DisplayFormat = null;
                                setting.DisplayFormatId = -1;
                                mustUpdate = true;
                            }
                        }
                        if (mustUpdate) Update(container);
                    }

                }
            }
        }

        /// <summary>
        /// Clears format.Id from every cached container, regardless of field type. No unit of work
        /// is opened here beyond those that Update opens.
        /// </summary>
        public void DeleteFormat(Format format)
        {
            if (format == null) throw new ArgumentNullException(nameof(format));

            InitCache();

            var completionFieldBehaviorSettingContainers = EntityCache.FieldBehaviourSettingsByFieldId.Values.ToList();


            var containers = completionFieldBehaviorSettingContainers.ToList();

            foreach (var container in containers)
            {
                var mustUpdate = false;
                foreach (var doctypeId in container.DoctypeIds)
                {
                    var setting = container[doctypeId];

                    if (setting.ExportFormatId == format.Id)
                    {
                        setting.ExportFormat = null;
                        setting.ExportFormatId = -1;
                        mustUpdate = true;
                    }
                    if (setting.DisplayFormatId == format.Id)
                    {
                        setting.DisplayFormat = null;
                        setting.DisplayFormatId = -1;
                        mustUpdate = true;
                    }
                }
                if (mustUpdate) Update(container);
            }

        }


        /// <summary>
        /// Unlike Insert and Update, the cache entry is removed only after Commit succeeds.
        /// </summary>
        public void Delete(DoctypeDisplaySettingContainer container)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);
                repo.DeleteSettingContainer(container);

                unitOfWork.Commit();

                EntityCache.FieldBehaviourSettingsByFieldId.Remove(new FieldTableKeyPair(container.FieldId, container.TableId));
            }
        }

        /// <summary>
        /// Removes the cached container for the given field and table pair, matching what is
        /// deleted in the repository.
        /// </summary>
        public void Delete(int fieldId, int? tableId)
        {
            // Deletes by field and table in the repository, then removes the matching cache keys
            // after Commit.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);
                repo.DeleteSettingContainer(fieldId, tableId);
                unitOfWork.Commit();

                // The keys are collected into a list first, so removing them does not change the
                // collection being enumerated.
                var keys = EntityCache.FieldBehaviourSettingsByFieldId.Keys.Where(x =>
                    x.Equals(new FieldTableKeyPair(fieldId, tableId))).ToList();
                foreach (var key in keys)
                {
                    EntityCache.FieldBehaviourSettingsByFieldId.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes every container of the field, for the head and all tables, from the repository
        /// and then from the cache.
        /// </summary>
        public void DeleteAllForField(int fieldId)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var repo = RepositoryFactory.Get<ICompletionFieldBehaviorRepository>(unitOfWork);
                repo.DeleteAllSettingContainerForField(fieldId);
                unitOfWork.Commit();

                var keys = EntityCache.FieldBehaviourSettingsByFieldId.Keys.Where(x =>
                    x.FieldId == fieldId).ToList();
                foreach (var key in keys)
                {
                    EntityCache.FieldBehaviourSettingsByFieldId.Remove(key);
                }
            }
        }



        /// <summary>
        /// An id of zero or below counts as new. A null container throws NullReferenceException
        /// here, before Update's own null check.
        /// </summary>
        public void InsertOrUpdate(DoctypeDisplaySettingContainer doctypeDisplaySettingContainer)
        {
            if (doctypeDisplaySettingContainer.Id <= 0)
                Insert(doctypeDisplaySettingContainer);
            else
                Update(doctypeDisplaySettingContainer);
        }

        /// <summary>
        /// The concrete FieldService is taken from the kernel. Both overloads take a non-null
        /// tableId, so containers with no table id never match. For those fields the result is null
        /// rather than formatted text.
        /// </summary>
        public string GetFormatedText(int fieldId, int tableId, int doctypeId, object internalValue)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<FieldService>();
            var f = fieldService.GetField(fieldId);
            return GetFormatedText(f, tableId, doctypeId, internalValue);
        }

        /// <summary>
        /// Fields that are not format fields, or that have value lists, return the raw string or ""
        /// for null. Otherwise the doctype's setting is tried, then the container's first setting.
        /// A display format, if present, does the conversion.
        /// </summary>
        public string GetFormatedText(Field field, int tableId, int doctypeId, object internalValue)
        {
            string ret = null;

            if (!field.IsFormatField() || field.ValueListIds.Any())
                ret = internalValue?.ToString() ?? "";
            else
            {
                try
                {
                    var container = GetSettingContainer(field.Id,
                        tableId);

                    if (container != null && container.DoctypeSettings != null)
                    {
                        DoctypeDisplaySetting doctypeSetting = null;
                        // A non-positive doctypeId skips the lookup and goes straight to the first
                        // setting.
                        if (doctypeId > 0)
                            doctypeSetting = container.DoctypeSettings.FirstOrDefault(x => x.DoctypeId == doctypeId);

                        if (doctypeSetting == null)
                            doctypeSetting = container.DoctypeSettings.FirstOrDefault();

                        if (doctypeSetting?.DisplayFormat != null)
                        {
                            ret = doctypeSetting.DisplayFormat.FormatProvider.ToString(internalValue);
                        }
                        else
                        {
                            _log.WarnFormat("No Formats for {0}", field.InternalName);

                            // Fallback without a display format: 0.5m gives ".50" and 1234.5m
                            // gives "1234.50". Dates use the current culture's short date.
                            if (internalValue is decimal d)
                                ret = d.ToString("##.00");
                            else if (internalValue is DateTime time)
                                ret = time.ToShortDateString();
                            else
                                ret = internalValue?.ToString() ?? "";
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed, so the method returns null instead of
                    // throwing.
                    _log.Error(e);
                }

            }

            return ret;
        }

        /// <summary>
        /// Adds a new setting for doctypeId with the container's field id, attaches the Field
        /// object, and saves the whole container. InsertOrUpdate opens its own unit of work; the
        /// outer one is committed afterwards.
        /// </summary>
        public void InsertDisplaySetting(DoctypeDisplaySettingContainer container, int doctypeId)
        {
            var setting = new DoctypeDisplaySetting(doctypeId) {FieldId = container.FieldId};
            container.Set(setting);

            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Writable))
            {
                var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                container[doctypeId].Field = fieldService.GetField(container.FieldId);
                InsertOrUpdate(container);
                unitOfWork.Commit();
            }
        }
    }
}
