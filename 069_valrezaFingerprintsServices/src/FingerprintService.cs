/*
 * Reads and writes fingerprint data through units of work and an IFingerprintRepository, and keeps
 * two shared caches in EntityCache, Fingerprints and VariantFingerprints, in step with those
 * writes. Nearly every public method follows the same path: create a unit of work, get the
 * repository from it, call one or more repository methods, commit, and on failure log and rethrow.
 * GetFingerprint is the central read path. It answers from the fingerprint cache while its
 * cooldown lasts and otherwise reloads the row. Variant and doctype loaders call it once per row
 * to attach Fingerprint objects. Deletes remove doctype links and variant rows before fingerprint
 * rows, and supplier fingerprint deletes raise learning-rule-deleted events only after commit.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using IFingerprint = valreza.CaptureThis.Common.Fingerprints.IFingerprint;
using Fingerprint = valreza.Learning.Domain.Entities.Recognition.Fingerprint;

namespace valreza.Fingerprints.Services
{
    /// <summary>
    /// this is the main class to interact with the learning database and the fingerprints
    /// it also stores the fingerprints in a cache
    /// </summary>
    public class FingerprintService : ServiceBase, IFingerprintService
    {
        /// <summary>
        /// Single logger shared by all instances. Every catch block in the class logs the exception
        /// here and rethrows it with a bare throw, so callers still get the original exception and
        /// its stack trace.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintService));

        /// <summary>
        /// Builds a rectangle from the OCR item's region by passing the fingerprint's Height,
        /// Width, ImageHeight and ImageWidth to Region.Enlarge in that order. Height comes before
        /// Width, so swapping the arguments changes the result. Neither the cache nor the database
        /// is used.
        /// </summary>
        public Rectangle ComputeRegion(OcrItem item, Fingerprint fingerprint)
        {
            return item.Region.Enlarge(fingerprint.Height, fingerprint.Width, fingerprint.ImageHeight,
                fingerprint.ImageWidth);
        }

        /// <inheritdoc />
        public void DeleteNotReleasedFingerprints()
        {
            try
            {
                // This outer unit of work only serves the lookup of not-released fingerprints.
                // Each one then goes through DeleteFingerprint, which opens its own unit of work
                // and removes doctype links, variant rows, the cache entry and the fingerprint
                // row.
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var fingerprints = rep.GetNotReleasedFingerprints();
                    foreach (var fingerprint in fingerprints)
                    {
                        DeleteFingerprint(fingerprint);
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

        /// <inheritdoc />
        public List<IFingerprint> GetFingerprintsForRelease(int releaseId)
        {
            // A releaseId of zero or below is rejected with ArgumentNullException naming
            // releaseId. The same check shape guards the other id parameters in this class.
            if (releaseId <= 0) throw new ArgumentNullException(nameof(releaseId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // The list comes straight from the repository; the fingerprint cache is
                    // neither read nor written.
                    var fingerprints = rep.GetFingerprintsForRelease(releaseId);
                    uow.Commit();
                    return fingerprints;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }




        /// <inheritdoc />
        public void CreateNewFingerprintRelease(int releaseId, List<LearningField> releasedFields)
        {
            // Releases the pending fingerprints that some released field refers to, records the
            // release in the repository, and then brings the fingerprint cache up to date so
            // active reads see them.
            if (releaseId <= 0) throw new ArgumentNullException(nameof(releaseId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Only fingerprints not yet released are candidates; already released ones are
                    // left untouched.
                    var notReleased = rep.GetNotReleasedFingerprints();

                    if (notReleased.Count > 0)
                    {
                        var releasedFingerprints = new List<IFingerprint>();
                        foreach (var fingerprint in notReleased)
                        {
                            // A candidate is released only if some released field points at it
                            // through FingerprintId. Example: with not-released ids 4, 7 and 9 and
                            // released fields pointing at 7 and 12, only fingerprint 7 is
                            // released. Id 12 is ignored because it is not among the candidates.
                            if (releasedFields.Any(c => c.FingerprintId == fingerprint.Id))
                            {
                                releasedFingerprints.Add(fingerprint);
                            }
                        }

                        // When no candidate matches, the release call and cache update are
                        // skipped, but the unit of work below is still committed.
                        if (releasedFingerprints.Count > 0)
                        {
                            rep.ReleaseFingerprints(releasedFingerprints, releaseId);
                            foreach (var fingerprint in releasedFingerprints)
                            {
                                // A cached fingerprint is updated in place: Active becomes true
                                // and ReleaseId is set, so GetFingerprints, which filters on
                                // Active, starts returning it. An uncached one is added with its
                                // LastChangeOn as the cache timestamp.
                                if (EntityCache.Fingerprints.ContainsKey(fingerprint.Id))
                                {
                                    var inCache = EntityCache.Fingerprints[fingerprint.Id];
                                    inCache.Active = true;
                                    inCache.ReleaseId = releaseId;
                                }
                                else
                                {
                                    EntityCache.Fingerprints.AddOrReplace(fingerprint.Id, fingerprint,
                                        fingerprint.LastChangeOn);
                                }
                            }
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

        /// <inheritdoc />
        public bool FingerprintExistsInCache(int fingerprintId)
        {
            // Looks only at the cache keys, ignoring the cooldown and never touching the database.
            // It can therefore return true for an entry that GetFingerprint would reload.
            return EntityCache.Fingerprints.ContainsKey(fingerprintId);
        }

        /// <inheritdoc />
        public IFingerprint GetFingerprint(int fingerprintId)
        {
            // Ids below 1 count as invalid. With a debugger attached the call throws
            // ArgumentOutOfRangeException; otherwise it logs the id as an error and returns null.
            // Callers looping over ids can therefore receive null.
            if (fingerprintId < 1)
            {
                if (Debugger.IsAttached) throw new ArgumentOutOfRangeException(nameof(fingerprintId));
                _log.Error($"Can not load FingerprintId: {fingerprintId}");
                return null;
            }

            // Cache-first read: a hit is returned only while the fingerprint cache's cooldown has
            // not expired. After expiry, even a cached id falls through to the repository, and the
            // freshly read row replaces the cached one.
            if (EntityCache.Fingerprints.ContainsKey(fingerprintId))
            {
                if (!EntityCache.Fingerprints.CoolDownExpired)
                {
                    return EntityCache.Fingerprints[fingerprintId];
                }
            }
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var result = rep.GetFingerprint(fingerprintId);
                    if (result != null)
                    {
                        // Uses the two-argument AddOrReplace, without the LastChangeOn timestamp
                        // that CreateNewFingerprintRelease passes.
                        EntityCache.Fingerprints.AddOrReplace(result.Id, result);
                    }
                    else
                    {
                        // A missing row is only a warning. Null is returned and nothing is cached,
                        // so the next call for the same id queries the repository again.
                        _log.WarnFormat("Fingerprint for Id: {0} does not exist!",fingerprintId);
                    }
                    
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<VariantFingerprint> GetAllActiveVariantFingerprints()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Active variant rows come from the repository, bypassing the variant cache.
                    // Each row's Fingerprint is filled by GetFingerprint, which may answer from
                    // the fingerprint cache or open its own unit of work per row.
                    var result = rep.GetAllActiveVariantFingerprints();

                    foreach (var vfp in result)
                    {
                        vfp.Fingerprint = GetFingerprint(vfp.FingerprintId);
                    }

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void InitVariantFingerprintCache(bool forceRefresh = false)
        {
            try
            {
                // Returns early only when no refresh is forced, the variant cache already has
                // entries and its cooldown has not expired. A forced refresh, an empty cache (for
                // example after Insert(VariantFingerprint) clears it) or an expired cooldown each
                // lead to a full reload.
                if ((!forceRefresh && EntityCache.VariantFingerprints.Count > 0) &&
                    !EntityCache.VariantFingerprints.CoolDownExpired) return;

                using (var uow = CreateUnitOfWork())
                {
                    var watch = new Stopwatch();
                    watch.Start();
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // The refresh time is taken before the variant rows are queried, so the
                    // timestamp handed to Fill is never later than the data it describes.
                    var refreshTime = DateTime.Now;
                    // Loads every variant fingerprint, not only active ones, unlike
                    // GetAllActiveVariantFingerprints.
                    var result = rep.GetAllVariantFingerprints();

                    foreach (var vfp in result)
                    {
                        // GetFingerprint runs per row while this unit of work is still open; each
                        // call may open a further unit of work when the fingerprint cache cannot
                        // answer.
                        vfp.Fingerprint = GetFingerprint(vfp.FingerprintId);
                    }

                    uow.Commit();

                    // Fill comes after Commit, so the variant cache is refilled only when the
                    // commit did not throw.
                    EntityCache.VariantFingerprints.Fill(result, refreshTime);
                    watch.Stop();
                    _log.Info($"InitVariantFingerprintCache in {watch.ElapsedMilliseconds}ms");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<VariantFingerprint> GetAllVariantFingerprints()
        {
            // InitVariantFingerprintCache runs first and may reload the cache. ToList then builds
            // a new list, so adding or removing items in the returned list leaves the cache
            // unchanged.
            InitVariantFingerprintCache();
            return EntityCache.VariantFingerprints.Values.ToList();
        }

        /// <inheritdoc />
        public List<IFingerprint> GetActiveVariantFingerprintsForSupplier(int supplierId)
        {
            // Each active variant row is turned into its fingerprint through GetFingerprint, and
            // the variant data itself is dropped. Whatever GetFingerprint returns, null included,
            // is added to the list.
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                var fingerprints = new List<IFingerprint>();
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetActiveVariantFingerprints(supplierId);
                    foreach (var vfp in result)
                    {
                        var fp = GetFingerprint(vfp.FingerprintId);
                        fingerprints.Add(fp);
                    }

                    uow.Commit();
                    return fingerprints;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetVariantFingerprintsForSupplier(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                var fingerprints = new List<IFingerprint>();
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Same shape as GetActiveVariantFingerprintsForSupplier, but the rows come
                    // from GetVariantFingerprintIds. Nulls from GetFingerprint are kept in the
                    // list here too.
                    var result = rep.GetVariantFingerprintIds(supplierId);
                    foreach (var vfp in result)
                    {
                        var fp = GetFingerprint(vfp.FingerprintId);
                        fingerprints.Add(fp);
                    }

                    uow.Commit();
                    return fingerprints;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetAllVariantFingerprintsForSupplier(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                var fingerprints = new List<IFingerprint>();
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetAllVariantFingerprintIds(supplierId);
                    foreach (var vfp in result)
                    {
                        // Rows with a FingerprintId of zero or below are logged and skipped before
                        // GetFingerprint is called. Null fingerprints are also left out, so unlike
                        // the two methods above this list never holds null.
                        if (vfp.FingerprintId <= 0)
                        {
                            _log.Error($"FingerprintId is {vfp.FingerprintId} for SupplierId:{supplierId}");
                            continue;
                        }
                        var fp = GetFingerprint(vfp.FingerprintId);
                        if (fp != null)
                        {
                            fingerprints.Add(fp);
                        }
                    }

                    uow.Commit();
                    return fingerprints;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<VariantFingerprint> GetVfpsForSupplier(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Each active variant of the supplier gets its Fingerprint and its
                    // DoctypeFingerprints attached. GetDtFingerprints opens a further unit of work
                    // for every variant, so the cost grows with the number of variants.
                    var result = rep.GetActiveVariantFingerprints(supplierId);
                    foreach (var variant in result)
                    {
                        variant.Fingerprint = GetFingerprint(variant.FingerprintId);
                        variant.DoctypeFingerprints = GetDtFingerprints(variant.Id);
                    }

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<VariantFingerprint> GetAllVfpsForSupplier(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Same as GetVfpsForSupplier, but over all variant rows of the supplier, with
                    // doctype fingerprints taken from GetAllDtFingerprints. Rows are not filtered,
                    // so a non-positive FingerprintId reaches GetFingerprint's invalid-id path.
                    var result = rep.GetAllVariantFingerprintIds(supplierId);
                    foreach (var variant in result)
                    {
                        variant.Fingerprint = GetFingerprint(variant.FingerprintId);
                        variant.DoctypeFingerprints = GetAllDtFingerprints(variant.Id);
                    }

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetVariantFingerprintsForSupplier(Supplier supplier)
        {
            // The Supplier overload returns only active variants. The int overload with the same
            // name reads GetVariantFingerprintIds instead, so the two overloads can return
            // different lists.
            return GetActiveVariantFingerprintsForSupplier(supplier.Id);
        }

        /// <inheritdoc />
        public List<IFingerprint> GetAllVariantFingerprintsForSupplier(Supplier supplier)
        {
            // Delegates to the int overload, so its skipping of non-positive ids and null
            // fingerprints applies here too.
            return GetAllVariantFingerprintsForSupplier(supplier.Id);
        }

        /// <summary>
        /// method to load all the fingerprints into cache on startup
        /// </summary>
        private void LoadFingerprintsIntoCache()
        {
            try
            {
                // Replaces the fingerprint cache contents in a single Fill with every fingerprint,
                // keyed by Id. ToDictionary throws if two rows share an Id, and that exception is
                // logged and rethrown below.
                using (var uow = CreateUnitOfWork())
                {
                    // The refresh time is taken before the query, as in
                    // InitVariantFingerprintCache.
                    var refreshTime = DateTime.Now;
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var fingerprints = rep.GetAllFingerprints();
                    EntityCache.Fingerprints.Fill(fingerprints.ToDictionary(v => v.Id), refreshTime);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetFingerprints()
        {
            try
            {
                // InitCache loads the fingerprint cache only when it is null or empty; otherwise
                // the cached values are used as they are.
                InitCache();
                // Only fingerprints with Active set are returned. Not-released ones stay in the
                // cache but are filtered out here, whereas GetAllFingerprints returns them as
                // well.
                var result = EntityCache.Fingerprints.Values.Where(c => c.Active).ToList();
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// check if fingerprint cache is loaded, load it otherwise
        /// </summary>
        private void InitCache()
        {
            // Loads only when the cache is null or empty. A cache that already holds entries is
            // used regardless of its cooldown, so GetFingerprints and GetAllFingerprints do not
            // reload entries when the cooldown expires.
            if (EntityCache.Fingerprints == null || EntityCache.Fingerprints.Count <= 0)
            {
                LoadFingerprintsIntoCache();
            }
        }

        /// <inheritdoc />
        public int DeleteSupplierFingerprintsForFileId(int fileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Passes on the repository's integer result unchanged; the fingerprint cache
                    // is not touched.
                    var result = rep.DeleteSupplierFingerprintsForFileId(fileId);

                    uow.Commit();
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
        /// Asks for fingerprint knowledge
        /// </summary>
        /// <returns>Result of request, null of no success</returns>
        public List<IFingerprint> GetAllFingerprints()
        {
            try
            {
                InitCache();
                // Returns every cached fingerprint, released or not, as a new list.
                var result = EntityCache.Fingerprints.Values.ToList();
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<SupplierFingerprint> GetSupplierFingerprints()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Supplier fingerprints are never cached in this class. Every read of them,
                    // here and in the methods below, goes to the repository through a new unit of
                    // work.
                    var result = rep.GetSupplierFingerprints();
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<SupplierFingerprint> GetAllSupplierFingerprints()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var result = rep.GetAllSupplierFingerprints();
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var result = rep.GetSupplierFingerprintsForSupplier(supplierId);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetAllSupplierFingerprintsForSupplier(supplierId);


                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteSupplierFingerprints(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    // The supplier's fingerprints are read before the delete, through
                    // GetSupplierFingerprintsForSupplier with its own unit of work. Once the rows
                    // are gone, their ids could not be read back for the events raised below.
                    var deletedSuppliers = GetSupplierFingerprintsForSupplier(supplierId);
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    rep.DeleteSupplierFingerprintsBySupplierId(supplierId);
                    uow.Commit();

                    // Events are raised only after Commit returns, one per deleted supplier
                    // fingerprint, with null, that fingerprint's Id and -1 as arguments.
                    foreach (var sFp in deletedSuppliers)
                    {
                        EventManager.OnLearningRuleDeleted(null, sFp.Id, -1);
                    }

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteVariantFingerprints(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Doctype links are removed only for the supplier's active variants, and then
                    // the repository deletes the variant rows for the supplier. Fingerprint rows
                    // and the fingerprint cache are left in place, unlike
                    // DeleteVariantFingerprintsForSupplierId.
                    var variants = rep.GetActiveVariantFingerprints(supplierId);

                    // delete doctype fingerprints
                    foreach (var variant in variants)
                    {
                        // DeleteDoctypeFingerprint opens its own unit of work for each variant and
                        // throws for a non-positive variant Id.
                        DeleteDoctypeFingerprint(variant.Id);
                    }
                    rep.DeleteVariantFingerprints(supplierId);



                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void DeleteVariantFingerprintsForSupplierId(int supplierId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Works from GetVariantFingerprintIds and goes further than
                    // DeleteVariantFingerprints: for each variant it removes page results and
                    // doctype links, and afterwards it deletes the fingerprint itself.
                    var variants = rep.GetVariantFingerprintIds(supplierId);

                    var delFingerprints = new List<IFingerprint>();
                    // The result service is obtained with this unit of work passed in, unlike
                    // DmsFingerprintRecognitionNeeded, which resolves it from the kernel.
                    var resultService = ServiceFactory.Get<IResultService>(uow);

                    // delete doctype fingerprints
                    foreach (var variant in variants)
                    {
                        // Delete page results
                        resultService.DeletePageResultsForVariant(variant.FingerprintId);


                        // Doctype links are keyed by the variant's own Id, while the page results
                        // above are keyed by its FingerprintId.
                        DeleteDoctypeFingerprint(variant.Id);
                        // Fingerprints are collected while the variant rows still exist, and
                        // deleted only after those rows are gone. Missing fingerprints are skipped.
                        var delFingerprint = GetFingerprint(variant.FingerprintId);
                        if (delFingerprint != null) delFingerprints.Add(delFingerprint);
                    }

                    rep.DeleteVariantFingerprints(supplierId);

                    foreach (var delFp in delFingerprints)
                    {
                        // Each DeleteFingerprint call also removes any remaining variant and
                        // doctype rows for the fingerprint, drops it from the cache, and commits
                        // in its own unit of work.
                        this.DeleteFingerprint(delFp);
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
        /// Delete doctype fingerprints from database
        /// </summary>
        /// <param name="variantId">ID for find of doctype fingerprint</param>
        private void DeleteDoctypeFingerprint(int variantId)
        {
            // Guards against zero or negative variant ids, which would otherwise reach the
            // repository delete.
            if (variantId <= 0) throw new ArgumentNullException(nameof(variantId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    rep.DeleteDoctypeFingerprintsByVariantId(variantId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void Insert(VariantFingerprint variantFingerprint)
        {
            if (variantFingerprint == null) throw new ArgumentNullException(nameof(variantFingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // The new variant row is written through the repository; its fingerprint and
                    // doctype rows are not inserted here.
                    rep.InsertVariantFingerprint(variantFingerprint);

                    // The whole variant cache is cleared rather than updated. The next
                    // GetAllVariantFingerprints therefore finds it empty, and
                    // InitVariantFingerprintCache reloads every variant, including the new one.
                    EntityCache.VariantFingerprints.Clear();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void Delete(VariantFingerprint variantFingerprint)
        {
            if (variantFingerprint == null) throw new ArgumentNullException(nameof(variantFingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // The variant's doctype links are deleted before the variant row itself. Only
                    // this variant's entry is removed from the variant cache, and its fingerprint
                    // stays cached.
                    rep.DeleteDoctypeFingerprintsByVariantId(variantFingerprint.Id);
                    rep.DeleteVariantFingerprint(variantFingerprint);

                    EntityCache.VariantFingerprints.Remove(variantFingerprint.Id);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetDoctypeFingerprints(int variantId)
        {
            if (variantId <= 0) throw new ArgumentNullException(nameof(variantId));
            try
            {
                var fingerprints = new List<IFingerprint>();
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Returns the fingerprints linked to a variant's doctype rows, one
                    // GetFingerprint call per row. Nulls are added as returned, and the
                    // DoctypeFingerprint rows themselves are not part of the result.
                    var variants = rep.GetDoctypeFingerprints(variantId);
                    foreach (var variant in variants)
                    {
                        fingerprints.Add(GetFingerprint(variant.FingerprintId));
                    }

                    uow.Commit();
                }

                return fingerprints;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public List<IFingerprint> GetAllDoctypeFingerprints(int variantId)
        {
            if (variantId <= 0) throw new ArgumentNullException(nameof(variantId));
            try
            {
                var fingerprints = new List<IFingerprint>();
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Same as GetDoctypeFingerprints(int), but over the repository's
                    // GetAllDoctypeFingerprints rows for the variant.
                    var variants = rep.GetAllDoctypeFingerprints(variantId);
                    foreach (var variant in variants)
                    {
                        fingerprints.Add(GetFingerprint(variant.FingerprintId));
                    }
                    uow.Commit();
                }

                return fingerprints;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void UnlinkField(int fieldId)
        {
            if (fieldId <= 0) throw new ArgumentNullException(nameof(fieldId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Only the repository is called; no cache holds field links, so nothing else
                    // needs updating.
                    rep.UnlinkField(fieldId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<DoctypeFingerprint> GetDoctypeFingerprints()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Each doctype row gets its Fingerprint attached and InDatabase set to true,
                    // marking it as read from the repository. InsertDoctypeFingerprint sets the
                    // same flag after writing a row.
                    var result = rep.GetDoctypeFingerprints();
                    foreach (var dt in result)
                    {
                        dt.Fingerprint = GetFingerprint(dt.FingerprintId);
                        dt.InDatabase = true;
                    }

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public List<DoctypeFingerprint> GetAllDoctypeFingerprints()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Same as GetDoctypeFingerprints() but over the repository's
                    // GetAllDoctypeFingerprints rows.
                    var result = rep.GetAllDoctypeFingerprints();
                    foreach (var dt in result)
                    {
                        dt.Fingerprint = GetFingerprint(dt.FingerprintId);
                        dt.InDatabase = true;
                    }
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public List<DoctypeFingerprint> GetDtFingerprints(int variantId)
        {
            if (variantId <= 0) throw new ArgumentNullException(nameof(variantId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Per-variant form of GetDoctypeFingerprints(); GetVfpsForSupplier uses it to
                    // fill DoctypeFingerprints.
                    var result = rep.GetDoctypeFingerprints(variantId);

                    foreach (var dt in result)
                    {
                        dt.Fingerprint = GetFingerprint(dt.FingerprintId);
                        dt.InDatabase = true;
                    }

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public List<DoctypeFingerprint> GetAllDtFingerprints(int variantId)
        {
            if (variantId <= 0) throw new ArgumentNullException(nameof(variantId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // All-rows counterpart of GetDtFingerprints; GetAllVfpsForSupplier and
                    // GetVfpForFingerprint use it to fill DoctypeFingerprints.
                    var result = rep.GetAllDoctypeFingerprints(variantId);

                    foreach (var dt in result)
                    {
                        dt.Fingerprint = GetFingerprint(dt.FingerprintId);
                        dt.InDatabase = true;
                    }

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public void DeleteFingerprint(IFingerprint fingerprint)
        {
            if (fingerprint == null) throw new ArgumentNullException(nameof(fingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Rows that depend on the fingerprint are removed before the fingerprint row
                    // itself: doctype links first, then variant rows. The doctype deletes are
                    // keyed by the variant fingerprint id looked up here and by the fingerprint
                    // id.
                    var variantFpId = rep.GetVariantFPId(fingerprint.Id);
                    rep.DeleteDoctypeFingerprintsByVariantId(variantFpId);
                    rep.DeleteDoctypeFingerprintsByFingerprintId(fingerprint.Id);
                    rep.DeleteVariantFingerprintsByFingerprintId(fingerprint.Id);

                    // The cache entry is dropped before the row delete. If the delete then throws,
                    // the entry is already gone, and the next GetFingerprint for this id reads
                    // from the repository.
                    EntityCache.Fingerprints.Remove(fingerprint.Id);
                    rep.DeleteFingerprint(fingerprint);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void Insert(IFingerprint fingerprint)
        {
            if (fingerprint == null) throw new ArgumentNullException(nameof(fingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    rep.InsertFingerprint(fingerprint);

                    // The cache entry is keyed by fingerprint.Id as it stands after
                    // InsertFingerprint returns, and it is written before Commit.
                    EntityCache.Fingerprints.AddOrReplace(fingerprint.Id, fingerprint);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void Update(IFingerprint fingerprint)
        {
            if (fingerprint == null) throw new ArgumentNullException(nameof(fingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    rep.UpdateFingerprint(fingerprint);

                    // Writes through to the cache with AddOrReplace, so GetFingerprint calls
                    // within the cooldown return this fingerprint without reading the database.
                    EntityCache.Fingerprints.AddOrReplace(fingerprint.Id, fingerprint);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public int GetVariantFingerprintId(int fingerprintId)
        {
            if (fingerprintId <= 0) throw new ArgumentNullException(nameof(fingerprintId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Uses the repository's GetVariantFingerprintId, a separate call from the
                    // GetVariantFPId used inside DeleteFingerprint.
                    var result = rep.GetVariantFingerprintId(fingerprintId);

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void InsertDoctypeFingerprint(DoctypeFingerprint dtFp)
        {
            if (dtFp == null) throw new ArgumentNullException(nameof(dtFp));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Only the fingerprint, doctype and variant ids are passed to the repository.
                    // InDatabase is set before Commit, so it is already true if Commit then
                    // throws.
                    rep.InsertDoctypeFingerprint(dtFp.FingerprintId, dtFp.DoctypeId, dtFp.VariantId);
                    dtFp.InDatabase = true;

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<int> GetFingerprintIds(int supplierId, int profileId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));
            try
            {
                List<int> result;
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Both ids must be positive. GetAllFingerprintIds below has the same shape but
                    // calls GetAllFingerprintIdsForSupplier.
                    result = rep.GetFingerprintIdsForSupplier(supplierId, profileId);

                    uow.Commit();
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public int GetFingerprintIdForSupplierFingerprintId(int supplierFingerprintId)
        {
            if (supplierFingerprintId <= 0) throw new ArgumentNullException(nameof(supplierFingerprintId));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetFingerprintIdForSupplierFingerprintId(supplierFingerprintId);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public List<int> GetAllFingerprintIds(int supplierId, int profileId)
        {
            if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
            if (profileId <= 0) throw new ArgumentNullException(nameof(profileId));
            try
            {
                List<int> result;
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    result = rep.GetAllFingerprintIdsForSupplier(supplierId, profileId);

                    uow.Commit();
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public void DeleteFingerprintsForRelease(int releaseId)
        {
            if (releaseId <= 0) throw new ArgumentNullException(nameof(releaseId));
            try
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                        // Fingerprints of the release are deleted one at a time through
                        // DeleteFingerprint, each in its own unit of work, so their dependent
                        // doctype and variant rows and cache entries go with them.
                        var fingerprints = rep.GetFingerprintsForRelease(releaseId);
                        foreach (var fingerprint in fingerprints)
                        {
                            DeleteFingerprint(fingerprint);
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
            finally
            {
            }
        }

        /// <inheritdoc />
        public void DeleteSupplierFingerprint(SupplierFingerprint supplierFingerprint)
        {
            if (supplierFingerprint == null) throw new ArgumentNullException("fingerprint");
            try
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                        rep.DeleteSupplierFingerprint(supplierFingerprint);
                        uow.Commit();

                        // The learning-rule-deleted event is raised after Commit with the deleted
                        // supplier fingerprint's Id, matching the events from
                        // DeleteSupplierFingerprints.
                        EventManager.OnLearningRuleDeleted(null, supplierFingerprint.Id, -1);
                        
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public void Update(SupplierFingerprint supplierFingerprint)
        {
            if (supplierFingerprint == null) throw new ArgumentNullException(nameof(supplierFingerprint));
            try
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                        // Supplier fingerprint updates go only to the repository; no cache holds
                        // them.
                        rep.UpdateSupplierFingerprint(supplierFingerprint);
                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            finally
            {
            }
        }

        /// <inheritdoc />
        public void Insert(SupplierFingerprint supplierFingerprint)
        {
            if (supplierFingerprint == null) throw new ArgumentNullException(nameof(supplierFingerprint));
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Uses the repository's InsertFingerprint with a SupplierFingerprint. Unlike
                    // Insert(IFingerprint), nothing is added to the fingerprint cache.
                    rep.InsertFingerprint(supplierFingerprint);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public VariantFingerprint GetVfpForFingerprint(int fingerprintId)
        {
            try
            {
                // The id check sits inside the try, so an invalid id is logged before the
                // exception is rethrown. Most other guards in this class throw before any logging.
                if (fingerprintId <= 0) throw new ArgumentNullException(nameof(fingerprintId));
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    var result = rep.GetVfpForFingerprint(fingerprintId);
                    // A null result is returned as is. Otherwise the variant's fingerprint and all
                    // its doctype fingerprints are attached, each through a further unit of work.
                    if (result != null)
                    {
                        result.Fingerprint = GetFingerprint(result.FingerprintId);
                        result.DoctypeFingerprints = GetAllDtFingerprints(result.Id);
                    }

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void InsertOrUpdate(SupplierFingerprint supplierFingerprint)
        {
            // Chooses by Id: zero or below is treated as new and inserted, anything above as
            // existing and updated. For example, Id 0 goes to Insert and Id 15 goes to Update.
            if (supplierFingerprint.Id <= 0)
            {
                Insert(supplierFingerprint);
            }
            else
            {
                Update(supplierFingerprint);
            }
        }

        /// <inheritdoc />
        public bool DmsFingerprintRecognitionNeeded(string archiveId)
        {
            // The result service comes from the Ninject kernel, with no unit of work from this
            // class passed to it.
            var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
            // The earliest recognition time of the archive's page results is read first and used
            // only in the final comparison.
            var resultTime = resultService.GetMinRecognitionDateForPageResults(archiveId);
            // An archive with no page results at all needs recognition.
            if (!resultService.PageResultsExist(archiveId)) // für dieses Dokument wurden kein Results
            {

                return true;
            }

            // Page results that exist but whose fingerprint results are not filled also need
            // recognition.
            if (!resultService.IsIFingerprintResultsForPageFilled(archiveId)) // für dieses Dokument wurden  Results
            {
                return true;
            }

            var dmsFingerprintService = IoC_Kernel.Kernel.Instance.Get<IDmsFingerprintService>();
            var dmsFPs = dmsFingerprintService.GetDmsFingerprints();
            // With no DMS fingerprints there is no change to compare against, so recognition is
            // not needed.
            if (dmsFPs.Count == 0) return false;

            var maxTime = dmsFPs.Max(c => c.Data.LastChangeOn);
            // Recognition is needed when the oldest page result predates the newest DMS
            // fingerprint change. A result recognized before some DMS fingerprint was last changed
            // returns true; if every result is at least as new as every change, it returns false.
            if (resultTime < maxTime) return true;
            return false;
        }

        /// <inheritdoc />
        public IFingerprint GetScalingFingerprintForSupplier(int supplierId)
        {
            try
            {
                if (supplierId <= 0) throw new ArgumentNullException(nameof(supplierId));
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);

                    // Read straight from the repository; the scaling fingerprint is not placed in
                    // or taken from the fingerprint cache.
                    var result = rep.GetScalingFingerprintForSupplier(supplierId);
                    uow.Commit();

                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <inheritdoc />
        public int GetCountOfSupplierFingerprintsForFile(int fileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    var result = rep.GetCountOfSupplierFingerprintsForFile(fileId);

                    uow.Commit();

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
        /// returns the newest fingerprint in db
        /// </summary>
        /// <returns></returns>
        public DateTime GetMaxDateForFingerprints()
        {
            // Unlike most methods here, this one and the next few reads have no try/catch, so
            // their exceptions reach the caller without being logged by this class.
            using (var uow = CreateUnitOfWork())
            {
                var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                var result = rep.GetNewestUpdateTimeForFingerprints();
                uow.Commit();
                return result;
            }
        }

        /// <summary>
        /// counts all fingerprints for suppliers
        /// </summary>
        /// <returns></returns>
        public int GetSuppierFingerprintCount()
        {
            using (var uow = CreateUnitOfWork())
            {
                var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                var result = rep.GetSuppierFingerprintCount();
                uow.Commit();
                return result;
            }
        }

        /// <summary>
        /// Returns the SupplierFingerprint defined by the given supplierFingerprintId
        /// </summary>
        /// <param name="supplierFingerprintId"></param>
        /// <returns></returns>
        public SupplierFingerprint GetSupplierFingerprint(int supplierFingerprintId)
        {
            using (var uow = CreateUnitOfWork())
            {
                var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                var result = rep.GetSupplierFingerprint(supplierFingerprintId);
                uow.Commit();
                return result;
            }
        }

        /// <summary>
        /// Gets the SupplierId for a given fingerprintId in VariantFingerprintsTable
        /// </summary>
        /// <param name="fingerprintIdInVariantFingerprintsTable"></param>
        /// <returns></returns>
        public int GetSupplierIdByFingerprintId(int fingerprintIdInVariantFingerprintsTable)
        {
            using (var uow = CreateUnitOfWork())
            {
                var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                // Returns without calling Commit; the unit of work is only disposed when the using
                // block ends.
                return rep.GetSupplierIdByFingerprintId(fingerprintIdInVariantFingerprintsTable);
            }
        }

        /// <summary>
        /// Returns a fingerprint by a filId
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public SupplierFingerprint GetAllSupplierFingerprintForFile(int fileId)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                    // Returns the single supplier fingerprint the repository finds for the file,
                    // with no cache involved.
                    var result = rep.GetAllSupplierFingerprintForFile(fileId);

                    uow.Commit();

                    return result;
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
