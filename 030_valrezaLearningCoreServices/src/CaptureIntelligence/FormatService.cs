/*
 * Manages Format entities and the FormatAttached entries that point at them. Writes go through
 * repositories inside a unit of work, and each change is mirrored into the shared EntityCache
 * dictionaries keyed by Id. Reads come from those dictionaries, which are loaded from the
 * repositories when they are null, empty or missing the requested key. InitCache reloads attached
 * formats first and base formats second, using ShouldReloadCache together with per-table
 * last-change and row-count queries. Attached formats hold a RelatedFormat reference that is
 * resolved through GetFormat, which ties the two caches together; most methods log an exception
 * and rethrow it.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace valreza.Learning.Core.Services.CaptureIntelligence {
    public class FormatService : valreza.Learning.Core.ServiceBase.ServiceBase, IFormatService {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FormatService));
        /// <summary>
        /// When true, InitCache returns at once and UpdateFormat skips its cache reloads, so
        /// callers can run many updates without a reload after each one.
        /// </summary>
        public bool DisableCacheReload { get; set; }
        #region CRUD Formats

        /// <summary>
        /// Inserts a base format and then puts it into the cache. The cache is filled with a full
        /// load if it is null, or gets the single new entry if it already exists.
        /// </summary>
        public void InsertFormat(Format format) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IBaseFormatRepository baseFormatRepo = RepositoryFactory.Get<IBaseFormatRepository>(unitOfWork);
                    baseFormatRepo.Insert(format);
                    if (EntityCache.BaseFormats == null) {
                        LoadBaseFormatsIntoCache();
                    }
                    else {
                        // The entry is keyed by format.Id as it stands after the repository
                        // insert.
                        EntityCache.BaseFormats.AddOrReplace(format.Id, format);
                    }

                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Replaces the cached entry, then points every cached attached format with RelatedFormatId
        /// equal to format.Id at the new object, so none of them keeps the old instance.
        /// </summary>
        public void UpdateFormat(Format format) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IBaseFormatRepository baseFormatRepo = RepositoryFactory.Get<IBaseFormatRepository>(unitOfWork);
                    baseFormatRepo.Update(format);
                    EntityCache.BaseFormats.AddOrReplace(format.Id, format);
                    if (EntityCache.AttachtedFormats != null) {
                        IEnumerable<FormatAttached> attachtedFormats = EntityCache.AttachtedFormats.Values.Where(v => v.RelatedFormatId == format.Id);
                        foreach (FormatAttached attachtedFormat in attachtedFormats) {
                            if (attachtedFormat != null)
                                attachtedFormat.RelatedFormat = format;
                        }
                    }

                    // Unless reloads are disabled, the field service cache is force-reloaded and
                    // this service's caches are checked for reload before the commit.
                    if (!DisableCacheReload) {
                        IFieldService fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                        fieldService.InitCache(true);
                        InitCache();
                    }
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes dependents before the format itself: its attached formats, then its completion
        /// field behaviours and field types, then the base format row, and finally its cache entry.
        /// </summary>
        public void DeleteFormat(Format format) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    // Runs in its own unit of work, separate from the one created above.
                    DeleteAttachedFormats(format.Id);
                    ICompletionFieldBehaviorService completionFieldBehaviorService = ServiceFactory.Get<ICompletionFieldBehaviorService>(unitOfWork);
                    completionFieldBehaviorService.DeleteFormat(format);
                    IFieldTypeService fieldTypeService = ServiceFactory.Get<IFieldTypeService>(unitOfWork);
                    fieldTypeService.DeleteFormat(format);

                    IBaseFormatRepository baseFormatRepo = RepositoryFactory.Get<IBaseFormatRepository>(unitOfWork);
                    baseFormatRepo.Delete(format);
                    if (EntityCache.BaseFormats != null)
                        EntityCache.BaseFormats.Remove(format.Id);
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Löscht die Format Einträge, die nicht durch das CPT eingelesen wurden
        /// vorher muss aber DeleteAttachedFormats aufgerufen werden!!!
        /// </summary>
        public void DeleteUnusedFormats() {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IBaseFormatRepository baseFormatRepo = RepositoryFactory.Get<IBaseFormatRepository>(unitOfWork);
                    baseFormatRepo.DeleteUnusedFormats();
                    // Forces a reload of both caches, because the repository call gives no list of
                    // removed Ids.
                    InitCache(true);
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Rejects Ids of 0 or less. On a cache miss the whole base format table is reloaded once,
        /// and the method returns null if the Id is still absent. For example, a call with Id 7 on
        /// a cache without key 7 triggers one full load and then either returns entry 7 or null.
        /// Because of this, every lookup of an unknown Id costs a full reload.
        /// </summary>
        public Format GetFormat(int formatId) {
            if (formatId <= 0)
                throw new ArgumentOutOfRangeException("formatId", formatId, "formatId must be bigger 0");
            if (EntityCache.BaseFormats == null || !EntityCache.BaseFormats.ContainsKey(formatId)) {
                LoadBaseFormatsIntoCache();

            }
            if (EntityCache.BaseFormats != null && EntityCache.BaseFormats.ContainsKey(formatId)) {
                return EntityCache.BaseFormats[formatId];
            }
            return null;
        }
        /// <summary>
        /// return a Entitiy Format by the Name, or null
        /// </summary>
        public Format GetFormatByInternalName(string internalName) {
            // Reloads only when the cache is null or empty, not when the name is missing. The
            // match is ordinal, so it is case-sensitive: "Amount" does not match "amount".
            if (EntityCache.BaseFormats == null || EntityCache.BaseFormats.Count == 0) LoadBaseFormatsIntoCache();
            if (EntityCache.BaseFormats != null) return EntityCache.BaseFormats.Values.FirstOrDefault(v => v.InternalName.Equals(internalName, StringComparison.Ordinal));
            return null;
        }

        /// <summary>
        /// return a List of Fromat Entities
        /// </summary>
        public List<Format> GetFormats() {
            // Returns a new list copied from the cache values, or an empty list when the cache is
            // still null after the load attempt.
            if (EntityCache.BaseFormats == null || EntityCache.BaseFormats.Count == 0) LoadBaseFormatsIntoCache();
            if (EntityCache.BaseFormats != null) return EntityCache.BaseFormats.Values.ToList();
            return new List<Format>();
        }

        /// <summary>
        /// return a List of all Format Internal names
        /// </summary>
        public List<string> GetFormatInternalNames() {
            // Projects the cached formats to their InternalName values in a new list.
            if (EntityCache.BaseFormats == null || EntityCache.BaseFormats.Count == 0) LoadBaseFormatsIntoCache();
            if (EntityCache.BaseFormats != null) return EntityCache.BaseFormats.Values.Select(v => v.InternalName).ToList();
            return new List<string>();
        }

        /// <summary>
        /// Reads all base formats, initialises every AmountFormatProvider among them, and replaces
        /// the cache contents together with a timestamp. The forceReload parameter is not read.
        /// </summary>
        private void LoadBaseFormatsIntoCache(bool forceReload = false) {
            Stopwatch sw = Stopwatch.StartNew();
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Diverse)) {
                try {
                    IBaseFormatRepository formatRepo = RepositoryFactory.Get<IBaseFormatRepository>(unitOfWork);
                    // The timestamp is taken before the query runs, so it is no later than the
                    // moment the data was read.
                    DateTime timeStamp = DateTime.Now;
                    List<Format> formats = formatRepo.GetFormats();
                    // With a debugger attached the providers are initialised one after another.
                    // Otherwise they are initialised with Parallel.ForEach, which finishes all of
                    // them before Fill runs.
                    if (Debugger.IsAttached) {
                        foreach (var format in formats) {
                            AmountFormatProvider amf = format.FormatProvider as AmountFormatProvider;
                            amf?.Initialize();
                        }
                    }
                    else {
                        Parallel.ForEach(formats, format => {
                            AmountFormatProvider amf = format.FormatProvider as AmountFormatProvider;
                            amf?.Initialize();
                        });
                    }
                    // ToDictionary throws an ArgumentException if two formats share an Id, and the
                    // catch below logs that exception and rethrows it.
                    EntityCache.BaseFormats.Fill(formats.ToDictionary(v => v.Id), timeStamp);

                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }

            sw.Stop();
            Debug.Assert(EntityCache.BaseFormats != null, "Formate wurden nicht in den Cache geladen!!!");

            // The timing line is written only when debug logging is on or DebugTools reports a
            // developer machine.
            if (Log.IsDebugEnabled || DebugTools.IsDeveloperPC()) {
                Log.InfoFormatOrConsole($"LoadBaseFormatsIntoCache {EntityCache.BaseFormats?.Count:N0} Items in {sw.Elapsed.ConvertToHumanReadableTimeDuration()}");
            }
        }

        #endregion CRUD Formats

        #region CRUD AttachedFormats
        /// <summary>
        /// Accepts only new entries, which must have Id 0 or less, and they must reference a base
        /// format with RelatedFormatId greater than 0. The entry is cached under the Id it carries
        /// after the repository insert.
        /// </summary>
        public void InsertAttachedFormat(FormatAttached formatAttached) {
            if (formatAttached == null)
                throw new ArgumentNullException("formatAttached");
            if (formatAttached.Id > 0)
                throw new ArgumentOutOfRangeException("Is not 0");
            if (formatAttached.RelatedFormatId <= 0)
                throw new ArgumentOutOfRangeException("RelatedFormatId is not bigger 0");
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IAttachedFormatRepository attachedRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    attachedRepo.InsertFormat(formatAttached);
                    EntityCache.AttachtedFormats.AddOrReplace(formatAttached.Id, formatAttached);
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the row and its cache entry. If the cache has not been loaded, only the row is
        /// removed.
        /// </summary>
        public void DeleteAttachedFormat(FormatAttached formatAttached) {
            if (formatAttached == null)
                throw new ArgumentNullException("formatAttached");

            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IAttachedFormatRepository attachedRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    attachedRepo.DeleteFormat(formatAttached);
                    if (EntityCache.AttachtedFormats != null)
                        EntityCache.AttachtedFormats.Remove(formatAttached.Id);
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The repository deletes by container match, so the affected Ids are not known here.
        /// InitCache then decides whether to reload, rather than removing entries one by one.
        /// </summary>
        public void DeleteAttachedFormats(CiDbContentContainer ciContainer, bool searchExact) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IAttachedFormatRepository attachedRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    attachedRepo.DeleteFormats(ciContainer, searchExact);
                    InitCache();
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The matching entries are copied into a list with ToList before removal, so the loop does
        /// not change the collection it is enumerating.
        /// </summary>
        public void DeleteAttachedFormats(int relatedFormatId) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IAttachedFormatRepository attachedRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    attachedRepo.DeleteFormats(relatedFormatId);
                    if (EntityCache.AttachtedFormats != null) {
                        List<FormatAttached> attachedFormats = EntityCache.AttachtedFormats.Values.Where(v => v.RelatedFormatId == relatedFormatId).ToList();
                        foreach (FormatAttached attachedFormat in attachedFormats) EntityCache.AttachtedFormats.Remove(attachedFormat.Id);
                    }
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the row and overwrites the cached entry under the same Id. The RelatedFormat of
        /// other cached entries is left unchanged.
        /// </summary>
        public void UpdateAttachedFormat(FormatAttached formatAttached) {
            using (var unitOfWork = CreateUnitOfWork()) {
                try {
                    IAttachedFormatRepository attachedRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    attachedRepo.UpdateFormat(formatAttached);
                    EntityCache.AttachtedFormats.AddOrReplace(formatAttached.Id, formatAttached);
                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// If the cache is null or lacks the Id, InitCache runs. It reloads only if
        /// ShouldReloadCache or its other conditions say so, so a missing Id can still return null.
        /// On a hit, RelatedFormat is refreshed from the base format cache on every call.
        /// </summary>
        public FormatAttached GetAttachedFormat(int formatAttachedId) {
            if (EntityCache.AttachtedFormats == null || !EntityCache.AttachtedFormats.ContainsKey(formatAttachedId)) InitCache();
            if (EntityCache.AttachtedFormats != null && EntityCache.AttachtedFormats.ContainsKey(formatAttachedId)) {
                FormatAttached formatAttached = EntityCache.AttachtedFormats[formatAttachedId];
                formatAttached.RelatedFormat = GetFormat(formatAttached.RelatedFormatId);
                return formatAttached;
            }
            return null;
        }

        /// <summary>
        /// returns a Format attched entity or null u Name is not Found
        /// </summary>
        public FormatAttached GetAttachedFormatByFormatInternalName(string internalName) {
            InitCache();
            if (EntityCache.AttachtedFormats != null) {
                return EntityCache.AttachtedFormats.Values.FirstOrDefault(v => v.RelatedFormat != null && v.RelatedFormat.InternalName.Equals(internalName, StringComparison.Ordinal));
            }
            return null;
        }

        /// <summary>
        /// Attached formats are checked first. Loading them resolves RelatedFormat through
        /// GetFormat, which fills the base format cache on demand. The base format check then runs
        /// on its own conditions: a forced refresh, a null or empty cache, or ShouldReloadCache
        /// with the last-change and row-count queries for that table.
        /// </summary>
        public void InitCache(bool forceRefresh = false) {
            if (DisableCacheReload) return;
            if (forceRefresh || EntityCache.AttachtedFormats == null || EntityCache.AttachtedFormats.Count == 0 ||
                EntityCache.AttachtedFormats.ShouldReloadCache(GetLastChangedOnFromDBForFormatsAttached, GetValueCountInDBForFormatsAttached)) {
                LoadAttachedFormatsIntoCache();
            }

            if (forceRefresh || EntityCache.BaseFormats == null || EntityCache.BaseFormats.Count == 0 ||
                EntityCache.BaseFormats.ShouldReloadCache(GetLastChangedOnFromDBForBaseFormats, GetValueCountInDBForBaseFormats)) {
                LoadBaseFormatsIntoCache();
            }
        }

        /// <summary>
        /// Returns the row count from ILastChangeOnRepository for "BaseFormats". InitCache passes
        /// this method as a delegate to ShouldReloadCache.
        /// </summary>
        private int GetValueCountInDBForBaseFormats() {
            try {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Diverse)) {
                    ILastChangeOnRepository lastChangeOnRepos = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                    int changeCount = lastChangeOnRepos.GetRowCountOf("BaseFormats");
                    unitOfWork.Commit();
                    return changeCount;
                }
            }
            catch (Exception ex) {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the row count for "FormatsAttached". It is used as the count delegate for the
        /// attached format cache check.
        /// </summary>
        private int GetValueCountInDBForFormatsAttached() {
            try {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Diverse)) {
                    ILastChangeOnRepository lastChangeOnRepos = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                    int changeCount = lastChangeOnRepos.GetRowCountOf("FormatsAttached");
                    unitOfWork.Commit();
                    return changeCount;
                }
            }
            catch (Exception ex) {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the last change time recorded for "FormatsAttached". Unlike the count queries,
        /// it has no try block, so its exceptions reach the caller without being logged here.
        /// </summary>
        private DateTime GetLastChangedOnFromDBForFormatsAttached() {
            using (var unitOfWork = CreateUnitOfWork()) {
                ILastChangeOnRepository lastChangeOnRepos = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                DateTime lastChangeOn = lastChangeOnRepos.GetLastChangeOn("FormatsAttached");
                unitOfWork.Commit();
                return lastChangeOn;
            }
        }

        /// <summary>
        /// Returns the last change time recorded for "BaseFormats". It is passed to
        /// ShouldReloadCache for the base format cache.
        /// </summary>
        private DateTime GetLastChangedOnFromDBForBaseFormats() {
            using (var unitOfWork = CreateUnitOfWork()) {
                ILastChangeOnRepository lastChangeOnRepos = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork);
                DateTime lastChangeOn = lastChangeOnRepos.GetLastChangeOn("BaseFormats");
                unitOfWork.Commit();
                return lastChangeOn;
            }
        }

        /// <summary>
        /// returns all fromats as A FromatAttached List and warm up the Cache
        /// </summary>
        public List<FormatAttached> GetAttachedFormats(bool initCache) {
            // When initCache is false the cache is read as it is, with no load attempt.
            if (initCache) {
                InitCache();
            }
            return EntityCache.AttachtedFormats.Values.ToList();
        }

        /// <summary>
        /// Filters the cached entries with CiContentContainer.CompareTo, passing searchExact on. It
        /// returns a new list, which is empty when the cache is null or has no entries.
        /// </summary>
        public List<FormatAttached> GetAttachedFormats(CiDbContentContainer ciContainer, bool searchExact, bool checkToInitCache) {
            if (checkToInitCache) {
                InitCache();
            }
            if (EntityCache.AttachtedFormats != null && EntityCache.AttachtedFormats.Any()) {
                IEnumerable<FormatAttached> foundFormats = EntityCache.AttachtedFormats.Values.Where(v => v.CiContentContainer.CompareTo(ciContainer, searchExact));
                return foundFormats.ToList();
            }

            return new List<FormatAttached>();
        }

        /// <summary>
        /// Reads all attached formats, resolves each RelatedFormat from the base format cache, and
        /// replaces the cache contents together with a timestamp. Entries with RelatedFormatId of 0
        /// or less are logged, keep no related format and are still cached.
        /// </summary>
        private void LoadAttachedFormatsIntoCache(bool forceReload = false) {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Diverse)) {
                try {
                    IAttachedFormatRepository attachedFormatRepo = RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);
                    DateTime timeStamp = DateTime.Now;
                    List<FormatAttached> attachedFormats = attachedFormatRepo.GetFormats();
                    // With a debugger attached the entries are resolved one after another, and the
                    // first GetFormat miss loads the base formats.
                    if (Debugger.IsAttached) {
                        foreach (var format in attachedFormats) {
                            if (format.RelatedFormatId > 0) {
                                format.RelatedFormat = GetFormat(format.RelatedFormatId);
                            }
                            else {
                                Log.ErrorFormat("Für das FormatAttached ist keine RelatedFormatId vergeben!", format.Id);
                            }
                        }
                    }
                    else {
                        // Base formats are loaded up front, so that the parallel GetFormat calls
                        // find their entries instead of each triggering a reload on a miss.
                        LoadBaseFormatsIntoCache();
                        Parallel.ForEach(attachedFormats, format => {
                            if (format.RelatedFormatId > 0) {
                                format.RelatedFormat = GetFormat(format.RelatedFormatId);
                            }
                            else {
                                Log.ErrorFormat("Für das FormatAttached ist keine RelatedFormatId vergeben!", format.Id);
                            }
                        });
                    }
                    // A duplicate Id makes ToDictionary throw, and the catch below logs the
                    // exception and rethrows it.
                    EntityCache.AttachtedFormats.Fill(attachedFormats.ToDictionary(v => v.Id), timeStamp);

                    unitOfWork.Commit();
                }
                catch (Exception ex) {
                    Log.Error(ex);
                    throw;
                }
            }
            sw.Stop();
            Debug.Assert(EntityCache.AttachtedFormats != null, "Formate wurden nicht in den Cache geladen!!!");

            // Timing is also logged when the CaptureThis performance check flag is active.
            if (Log.IsDebugEnabled || DebugTools.IsDeveloperPC() || DebugCTTools.IsPerformanceCheckActive) {
                Log.InfoFormatOrConsole($"LoadAttachedFormatsIntoCache {EntityCache.AttachtedFormats?.Count:N0} Items in {sw.Elapsed.ConvertToHumanReadableTimeDuration()}");
            }
        }

        #endregion CRUD AttachedFormats
    }
}
