/*
 * Reads and writes DMS fingerprints through repositories, opening a fresh unit of work per call
 * and committing it before returning. Reads of the full list go through a shared entity cache.
 * That cache is refilled when the table's recorded last change is newer than the cache's, when the
 * cache is empty, or when the row counts differ. The name filter and the main-fingerprint lookup
 * both build on these reads. Every public method logs an exception and rethrows it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Fingerprints.DMS;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities.Recognition;
using System.Linq;
using valreza.CaptureThis.Common.Fingerprints;
using ServiceBase = valreza.Learning.Core.ServiceBase.ServiceBase;

namespace valreza.Fingerprints.DMS.Services
{
    /// <summary>
    /// Service für DMS-Fingerprints.
    /// </summary>
    public class DmsFingerprintService : ServiceBase, IDmsFingerprintService, IService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsFingerprintService));

        /// <summary>
        /// Aktualisiert einen DMS-Fingerprint.
        /// </summary>
        /// <param name="dmsFingerprint">Der zu aktualisierende DMS-Fingerprint.</param>
        public void Update(DmsFingerprint dmsFingerprint)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IDmsFingerprintRepository repo = RepositoryFactory.Get<IDmsFingerprintRepository>(unitOfWork);
                    // Inserts and updates stamp local time before writing; deletes do not.
                    dmsFingerprint.LastChangeOn = DateTime.Now;
                    repo.UpdateDmsFingerprint(dmsFingerprint);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Rethrowing with a bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Holt einen DMS-Fingerprint anhand der ID.
        /// </summary>
        /// <param name="id">Die ID des DMS-Fingerprints.</param>
        /// <returns>Der DMS-Fingerprint.</returns>
        public DmsFingerprint GetDmsFingerprint(int id)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IDmsFingerprintRepository repo = RepositoryFactory.Get<IDmsFingerprintRepository>(unitOfWork);
                    IFingerprintService serviceFp = ServiceFactory.Get<IFingerprintService>(unitOfWork);
                    var result = repo.GetDmsFingerprint(id);
                    // Committed even though this call only reads.
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fügt einen DMS-Fingerprint hinzu.
        /// </summary>
        /// <param name="dmsFingerprint">Der hinzuzufügende DMS-Fingerprint.</param>
        public void Insert(DmsFingerprint dmsFingerprint)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IDmsFingerprintRepository repo = RepositoryFactory.Get<IDmsFingerprintRepository>(unitOfWork);
                    dmsFingerprint.LastChangeOn = DateTime.Now;
                    repo.InsertDmsFingerprint(dmsFingerprint);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Löscht einen DMS-Fingerprint.
        /// </summary>
        /// <param name="dmsFingerprint">Der zu löschende DMS-Fingerprint.</param>
        public void Delete(DmsFingerprint dmsFingerprint)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    IDmsFingerprintRepository repo = RepositoryFactory.Get<IDmsFingerprintRepository>(unitOfWork);
                    // Delete sets no timestamp, so the cache notices a removal through the
                    // row-count comparison in GetDmsFingerprints: a cache of 5 against a table of
                    // 4 triggers a reload.
                    repo.DeleteDmsFingerprint(dmsFingerprint);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Holt alle DMS-Fingerprints.
        /// </summary>
        /// <returns>Liste aller DMS-Fingerprints.</returns>
        public List<DmsFingerprint> GetDmsFingerprints()
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    var update = false;
                    // Both the last-change time and the row count are read on every call, even
                    // when the cache ends up being used.
                    var lastChangeOn = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork).GetLastChangeOn("DmsFingerprints");
                    var lastCount = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork).GetRowCountOf("DmsFingerprints");
                    if (lastChangeOn > EntityCache.DmsFingerprints.LastChangeOn)
                    {
                        update = true;
                    }
                    // An empty cache is always reloaded, so with an empty table the repository is
                    // queried on every call.
                    if (EntityCache.DmsFingerprints.Count == 0)
                    {
                        update = true;
                    }
                    if (EntityCache.DmsFingerprints.Count != lastCount)
                    {
                        update = true;
                    }
                    if (update)
                    {
                        IDmsFingerprintRepository repository = RepositoryFactory.Get<IDmsFingerprintRepository>(unitOfWork);
                        IFingerprintService serviceFp = ServiceFactory.Get<IFingerprintService>(unitOfWork);
                        // Captured before the query, so a change stamped while loading is newer
                        // than the cache time and forces another reload later.
                        var dateTimeNow = DateTime.Now;
                        var dmsFingerprints = repository.GetDmsFingerprints();
                        foreach (var item in dmsFingerprints)
                        {
                            // Copies each entity's name into its Data object so the analyzer-side
                            // data carries the DMS name too.
                            item.Data.DmsName = item.DmsName;
                        }
                        // ToDictionary throws ArgumentException if two rows share an Id, which
                        // aborts the refill and is logged and rethrown.
                        EntityCache.DmsFingerprints.Fill(dmsFingerprints.ToDictionary(x => x.Id, y => y), dateTimeNow);
                        unitOfWork.Commit();
                        // After a reload the repository's own list is returned; otherwise callers
                        // get a new list built from the cached values.
                        return dmsFingerprints;
                    }
                    return EntityCache.DmsFingerprints.Values.ToList();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Holt DMS-Fingerprints nach DMS-Name.
        /// </summary>
        /// <param name="dmsName">Der DMS-Name.</param>
        /// <returns>Liste der DMS-Fingerprints.</returns>
        public List<DmsFingerprint> GetDmsFingerprints(string dmsName)
        {
            try
            {
                // Goes through the cached full list, comparing names with exact, case-sensitive
                // string equality.
                return GetDmsFingerprints().Where(c => c.DmsName == dmsName).ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Holt den Haupt-Fingerprint für einen DMS-Namen.
        /// </summary>
        /// <param name="dmsName">Der DMS-Name.</param>
        /// <param name="profileId">Die Profil-ID.</param>
        /// <returns>Der Fingerprint.</returns>
        public Fingerprint GetMainFingerprintForDms(string dmsName, int profileId)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    // Takes the first fingerprint with this DMS name whatever its profile, so
                    // profileId only matters when a new one is created.
                    Fingerprint fp = ServiceFactory.Get<IFingerprintService>().GetFingerprints().Where(c => c is Fingerprint).Cast<Fingerprint>().Where(c => c.DmsName == dmsName).FirstOrDefault();
                    if (fp != null)
                    {
                        return fp;
                    }

                    // When no fingerprint exists for the name, an active dummy is created with
                    // both name and DMS name set to it, so a later call finds and returns it.
                    fp = new Fingerprint();
                    fp.DmsName = dmsName;
                    fp.Name = dmsName;
                    fp.IsDummy = true;
                    fp.ProfileId = profileId;
                    fp.Active = true;
                    // The fingerprint service is fetched without passing this unit of work, which
                    // is still committed afterwards.
                    ServiceFactory.Get<IFingerprintService>().Insert(fp);
                    unitOfWork.Commit();
                    return fp;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
