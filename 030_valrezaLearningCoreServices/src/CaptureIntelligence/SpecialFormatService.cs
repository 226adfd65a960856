/*
 * Keeps special formats in EntityCache.SpecialFormats, keyed by id, and writes them through
 * repositories. It links each format to a regex list and an allowed-values list, which are managed
 * by their own services obtained with the current unit of work. Loading the cache resolves those
 * linked lists through the services, so RegexListService's own cache and refresh logic runs during
 * the load. Insert, update and delete handle the linked lists and the format together, then adjust
 * the cache before committing. Reads go through InitCache, and the returned formats are taken from
 * the cache without a per-item database check.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class SpecialFormatService : valreza.Learning.Core.ServiceBase.ServiceBase, ISpecialFormatService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SpecialFormatService));

        #region Cache-Stuff


        /// <summary>
        /// Refreshes the Cache Dictionary "EntityCache.SpecialFormats" with all information from DB.
        /// </summary>
        private void LoadSpecialFormatsIntoCache()
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<ISpecialFormatRepository>(uow);
                    // Both list services are fetched with this unit of work and are used to attach
                    // the linked lists to each loaded format.
                    var regexListService = ServiceFactory.Get<IRegexListService>(uow);
                    var allowedValuesListService = ServiceFactory.Get<IAllowedValueListService>(uow);

                    var currentDateTime = DateTime.Now;

                    List<SpecialFormat> formats = repository.GetAll();

                    foreach (SpecialFormat format in formats)
                    {
                        // A foreign key of zero or less means no linked list, and the navigation
                        // property is left as the repository loaded it. For example, RegexListId 0
                        // skips the lookup, while RegexListId 12 calls GetRegexList(12).
                        if (format.RegexListId > 0)
                            format.RegexList = regexListService.GetRegexList(format.RegexListId);

                        if (format.AllowedValuesListId > 0)
                            format.AllowedValuesList = allowedValuesListService.GetAllowedValuesList(format.AllowedValuesListId);
                    }

                    // As with regex lists, duplicate Ids would make ToDictionary throw before the
                    // cache is filled.
                    EntityCache.SpecialFormats.Fill(formats.ToDictionary(v => v.Id), currentDateTime);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }
        #endregion


        #region ISpecialFormatService

        public void InsertSpecialFormat(SpecialFormat format)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<ISpecialFormatRepository>(uow);
                    var regexListService = ServiceFactory.Get<IRegexListService>(uow);
                    var allowedValuesListService = ServiceFactory.Get<IAllowedValueListService>(uow);

                    // A format arriving without a regex list gets a new one, carrying the format's
                    // InternalName, Revision 0 and the current time.
                    if (format.RegexList == null)
                    {
                        format.RegexList = new RegexList { Name = "Regexes", InternalName = format.InternalName, LastChangeOn = DateTime.Now, Revision = 0 };
                    }
                    // InsertRegexList runs whether the list was created above or passed in by the
                    // caller. The format's foreign key is then copied from the list's Id after the
                    // insert.
                    regexListService.InsertRegexList(format.RegexList);
                    format.RegexListId = format.RegexList.Id;

                    // Only an allowed-values list that is not yet stored (Id of zero or less) is
                    // inserted; its new id is then copied into the format's foreign key.
                    if (format.AllowedValuesList != null && format.AllowedValuesList.Id <= 0)
                    {
                        allowedValuesListService.InsertAllowedValuesList(format.AllowedValuesList);
                        format.AllowedValuesListId = format.AllowedValuesList.Id;
                    }

                    // The format row is written after its linked lists, so their ids are already
                    // set on it.
                    repository.Insert(format);

                    if (EntityCache.SpecialFormats != null)
                        EntityCache.SpecialFormats.AddOrReplace(format.Id, format);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public void UpdateSpecialFormat(SpecialFormat format)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<ISpecialFormatRepository>(uow);
                    var regexListService = ServiceFactory.Get<IRegexListService>(uow);
                    var allowedValuesListService = ServiceFactory.Get<IAllowedValueListService>(uow);

                    // A regex list with Id zero or less is inserted and any other is updated. A
                    // null list leaves format.RegexListId as it is for repository.Update.
                    if (format.RegexList != null)
                    {
                        if (format.RegexList.Id <= 0)
                            regexListService.InsertRegexList(format.RegexList);
                        else
                            regexListService.UpdateRegexList(format.RegexList);
                        format.RegexListId = format.RegexList.Id;
                    }

                    // The allowed-values list follows the same insert-or-update rule by Id, and
                    // its Id is copied back afterwards.
                    if (format.AllowedValuesList != null)
                    {
                        if (format.AllowedValuesList.Id <= 0)
                            allowedValuesListService.InsertAllowedValuesList(format.AllowedValuesList);
                        else
                            allowedValuesListService.UpdateAllowedValuesList(format.AllowedValuesList);
                        format.AllowedValuesListId = format.AllowedValuesList.Id;
                    }

                    repository.Update(format);

                    // The cache entry is replaced through the overload that takes only the format,
                    // unlike the id-keyed call in InsertSpecialFormat.
                    if (EntityCache.SpecialFormats != null)
                        EntityCache.SpecialFormats.AddOrReplace(format);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }


        public void DeleteSpecialFormat(SpecialFormat format)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<ISpecialFormatRepository>(uow);
                    var regexListService = ServiceFactory.Get<IRegexListService>(uow);
                    var allowedValuesListService = ServiceFactory.Get<IAllowedValueListService>(uow);

                    // The format row is deleted first. The linked lists are removed afterwards,
                    // and only when they carry an Id above zero.
                    repository.Delete(format);

                    if (format.RegexList != null && format.RegexList.Id > 0)
                        regexListService.DeleteRegexList(format.RegexList);

                    if (format.AllowedValuesList != null && format.AllowedValuesList.Id > 0)
                        allowedValuesListService.DeleteAllowedValuesList(format.AllowedValuesList);

                    if (EntityCache.SpecialFormats != null)
                        EntityCache.SpecialFormats.Remove(format.Id);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public SpecialFormat GetSpecialFormat(int formatId)
        {
            // Non-positive ids throw ArgumentOutOfRangeException with the offending value
            // attached; for example, formatId -1 is reported as -1.
            if (formatId <= 0)
            {
                throw new ArgumentOutOfRangeException("formatId", formatId, "formatId must be bigger than 0");
            }

            // A miss forces a full reload; otherwise ShouldReloadCache decides. Example:
            // requesting id 4 while only ids 1 and 2 are cached reloads all formats together with
            // their linked lists.
            InitCache(EntityCache.SpecialFormats != null && !EntityCache.SpecialFormats.ContainsKey(formatId));

            if (EntityCache.SpecialFormats != null && EntityCache.SpecialFormats.ContainsKey(formatId))
            {
                // The cached instance itself is returned, with no per-format timestamp check like
                // the one RegexListService performs.
                return EntityCache.SpecialFormats[formatId];
            }

            return null;
        }

        public SpecialFormat GetSpecialFormatByInternalName(string internalName)
        {
            if (string.IsNullOrWhiteSpace(internalName))
            {
                throw new ArgumentException("'internalName' must not be null or empty.", "internalName");
            }

            // With no argument, InitCache lets ShouldReloadCache decide whether the data is stale
            // before the name search.
            InitCache();

            if (EntityCache.SpecialFormats != null)
            {
                // The match is ordinal and case-sensitive, and the first format in dictionary
                // enumeration order wins when names repeat.
                return EntityCache.SpecialFormats.Values.FirstOrDefault(v => v.InternalName.Equals(internalName, StringComparison.Ordinal));
            }

            return null;
        }

        public List<SpecialFormat> GetAllSpecialFormats()
        {
            InitCache();

            if (EntityCache.SpecialFormats != null)
            {
                // ToList returns a new list, but it holds the cached format objects themselves.
                return EntityCache.SpecialFormats.Values.ToList();
            }

            return new List<SpecialFormat>();
        }

        public List<string> GetAllInternalNames()
        {
            InitCache();

            if (EntityCache.SpecialFormats != null)
            {
                return EntityCache.SpecialFormats.Values.Select(v => v.InternalName).ToList();
            }

            return new List<string>();
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Initializes the cache if it has no entries or if the cache is
        /// outdated.
        /// </summary>
        /// <param name="forceRefresh">set true to forece refreshing the cache</param>
        private void InitCache(bool forceRefresh = false)
        {
            // Without a cache object, readers receive null or an empty list, and no load happens.
            if (EntityCache.SpecialFormats == null)
            {
                return;
            }

            // Unlike RegexListService, there is no empty-dictionary check here. An empty cache
            // loads only when a reload is forced or ShouldReloadCache asks for it.
            if (forceRefresh || EntityCache.SpecialFormats.ShouldReloadCache(GetMaxLastChangeOnInDB))
            {
                LoadSpecialFormatsIntoCache();// Refresh Cache data.
            }
        }
        /// <summary>
        /// Returns when the table was last changed.
        /// </summary>
        /// <returns></returns>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);

                    // The table name passed here selects which last-change time the repository
                    // returns, feeding the staleness check in InitCache.
                    DateTime result = repository.GetLastChangeOn("SpecialFormats");

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }
        #endregion      
    }
}
