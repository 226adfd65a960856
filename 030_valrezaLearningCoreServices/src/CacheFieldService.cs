/*
 * Wraps the learning field repository for cache fields kept in the Learning field table, adding
 * argument checks and error logging around each repository call. Each public method other than
 * HasBeenTrained opens its own unit of work, gets ILearningFieldRepository from RepositoryFactory,
 * makes its repository calls, commits, and logs and rethrows any exception. HasBeenTrained answers
 * through the two-argument GetCacheField, and the two bulk deletes call Delete once per entity, so
 * each of those deletes runs in its own separate unit of work. CreateNewLearningFieldRelease
 * narrows the not-released cache fields to those the caller lists and hands only those to the
 * repository's release call. The only shared state is the static logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.ServiceBase;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The service for the <see cref="CacheFieldService"/>
    /// </summary>
    public class CacheFieldService : valreza.Learning.Core.ServiceBase.ServiceBase, ICacheFieldService
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CacheFieldService));

        /// <summary>
        /// Determines whether the specified cache field has been trained
        /// </summary>
        /// <param name="cacheField">The cache field.</param>
        /// <param name="oldCacheField"></param>
        /// <returns>
        ///   <c>true</c> if the specified cache field has been trained; otherwise, <c>false</c>
        /// </returns>
        public bool HasBeenTrained(CacheField cacheField, ref CacheField oldCacheField)
        {
            // Calls the two-argument overload, which checks both ids, so a non-positive FileId or
            // FieldId throws ArgumentOutOfRangeException instead of returning false; whatever the
            // caller passed in oldCacheField is overwritten either way.
            oldCacheField = GetCacheField(cacheField.FileId, cacheField.FieldId);

            // A null lookup result means no stored cache field exists for this file and field
            // pair; otherwise the caller gets the stored field back through oldCacheField.
            return oldCacheField != null;
        }

        /// <summary>
        /// Deletes the not released cache fields.
        /// </summary>
        public void DeleteNotReleasedCacheFields()
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    // Each Delete call in the loop below opens and commits its own unit of work
                    // rather than using this one; an exception from any Delete stops the loop and
                    // skips the Commit here.
                    var result = learningRepository.GetNotReleasedCacheFields();
                    foreach (var entity in result)
                    {
                        Delete(entity);
                    }
                    // Only the GetNotReleasedCacheFields read went through this unit of work; the
                    // deletes went through Delete's own units of work.
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                // The bare throw keeps the original stack trace after logging, and the same
                // log-then-rethrow pattern ends every method below.
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Gets the cache field.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public CacheField GetCacheField(int id)
        {
            // Zero and negative ids are rejected with ArgumentNullException before any repository
            // access, so id 0 fails here rather than reaching the lookup.
            if (id <= 0)
                throw new ArgumentNullException("id");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // The lookup is by the cache field's own Id in the Learning field table;
                    // returning inside the using block still disposes the unit of work, after
                    // Commit has run.
                    var result = learningRepository.GetCacheField(id, FieldtableType.Learning);
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Gets the cache field.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="usedTrainingRuleIds"></param>
        /// <returns></returns>
        public CacheField GetCacheField(int fileId, int fieldId, List<int> usedTrainingRuleIds = null)
        {
            #region input

            // Both ids must be positive: for example, fileId 5 with fieldId 0 passes the first
            // check and fails the second, with 0 reported as the actual value.
            if (fileId <= 0)
                throw new ArgumentOutOfRangeException("fileId", fileId, "Must be bigger than 0");
            if (fieldId <= 0)
                throw new ArgumentOutOfRangeException("fieldId", fieldId, "Must be bigger than 0");
            #endregion

            CacheField cacheField;
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // usedTrainingRuleIds is passed on unchanged, so a caller that names it but
                    // leaves it at its default sends null. A plain two-argument call binds to the
                    // overload without the optional parameter, which sends an empty list instead.
                    cacheField = learningRepository.GetCacheField(fileId, fieldId, usedTrainingRuleIds);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
            return cacheField;
        }

        /// <summary>
        /// Gets the cache field.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <returns>CacheField.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">fileId;Must be bigger than 0</exception>
        public CacheField GetCacheField(int fileId, int fieldId)
        {
            if (fileId <= 0)
                throw new ArgumentOutOfRangeException("fileId", fileId, "Must be bigger than 0");
            if (fieldId <= 0)
                throw new ArgumentOutOfRangeException("fieldId", fieldId, "Must be bigger than 0");

            CacheField cacheField;
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // An empty list is passed where the three-argument overload would pass null by
                    // default; this is the overload that HasBeenTrained and every other
                    // two-argument call reach.
                    cacheField = learningRepository.GetCacheField(fileId, fieldId, new List<int>());
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
            return cacheField;
        }

        /// <summary>
        /// Gets the cache field data.
        /// </summary>
        /// <param name="cacheField">The cache field.</param>
        public void GetCacheFieldData(CacheField cacheField)
        {
            // Only null is rejected; the ids inside cacheField are left for the repository to
            // handle.
            if (cacheField == null)
                throw new ArgumentNullException("cacheField");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Nothing is returned, so any data the repository loads can reach the caller
                    // only through the cacheField object that was passed in.
                    learningRepository.GetFieldtableFieldData(cacheField, FieldtableType.Learning);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Gets the cache fields.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <returns></returns>
        public List<CacheField> GetCacheFields(int fileId)
        {
            // A non-positive fileId throws ArgumentNullException, matching the single-id
            // GetCacheField rather than the out-of-range exceptions of the file/field overloads.
            if (fileId <= 0)
                throw new ArgumentNullException("fileId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Returning inside the using block commits first and then disposes the unit of
                    // work before the list reaches the caller.
                    var result = learningRepository.GetCacheFields(fileId);
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Gets the cache fields.
        /// </summary>
        /// <param name="fileId">The file id.</param>
        /// <returns>List&lt;CacheField&gt;.</returns>
        /// <exception cref="System.ArgumentNullException">fileId</exception>
        public List<CacheField> GetAllCacheFields(int fileId)
        {
            if (fileId <= 0)
                throw new ArgumentNullException("fileId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Follows the same steps as GetCacheFields, differing only in calling the
                    // repository's GetAllCacheFields; which rows each returns is decided in the
                    // repository.
                    var result = learningRepository.GetAllCacheFields(fileId);
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Inserts the field.
        /// </summary>
        /// <param name="cacheField"></param>
        public void InsertCacheField(CacheField cacheField)
        {
            #region input
            // A null field is rejected first, so the FieldId check below never dereferences null.
            if (cacheField == null)
                throw new ArgumentNullException("cacheField");
            // Only FieldId is range-checked here, not FileId, and the exception names "cacheField"
            // as the parameter while carrying the bad FieldId as its value.
            if (cacheField.FieldId <= 0)
                throw new ArgumentOutOfRangeException("cacheField", cacheField.FieldId, "FieldId must greater than 0");
            #endregion

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // The id returned by the repository is written to the caller's object before
                    // Commit, so cacheField.Id stays set even if Commit then throws.
                    cacheField.Id = learningRepository.InsertFieldtableField(cacheField, FieldtableType.Learning);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Updates the field.
        /// </summary>
        /// <param name="cacheField"></param>
        public void UpdateCacheField(CacheField cacheField)
        {
            // Only null is rejected; the field's ids are passed to the repository unchecked.
            if (cacheField == null)
                throw new ArgumentNullException("cacheField");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    learningRepository.UpdateFieldtableField(cacheField, FieldtableType.Learning);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Deletes the field.
        /// </summary>
        ///<param name="cacheField"></param> 
        public void Delete(CacheField cacheField)
        {
            if (cacheField == null)
                throw new ArgumentNullException("cacheField");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Removes the row matching the given entity from the Learning field table;
                    // both bulk delete methods in this class reach the repository through this
                    // call, one entity at a time.
                    learningRepository.DeleteFieldtableField(cacheField, FieldtableType.Learning);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Deletes the cache field.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <param name="fileId">The file id.</param>
        /// <exception cref="System.ArgumentNullException">
        /// fieldId
        /// or
        /// fileId
        /// </exception>
        public void Delete(int fieldId, int fileId)
        {
            // The parameter order is fieldId then fileId, the reverse of the repository call
            // below: Delete(7, 3) removes the cache field for file 3, field 7. Both ids must be
            // positive or ArgumentNullException is thrown.
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");
            if (fileId <= 0)
                throw new ArgumentNullException("fileId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    learningRepository.DeleteCacheField(fileId, fieldId);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Creates the new learning field release.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <param name="releasedFields">The released fields.</param>
        public void CreateNewLearningFieldRelease(int releaseId, List<LearningField> releasedFields)
        {
            // Only releaseId is checked. A null releasedFields throws ArgumentNullException from
            // Any inside the loop, but only if there are not-released cache fields to test; with
            // none, a null list passes unnoticed.
            if (releaseId <= 0)
                throw new ArgumentException("releaseId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // The starting set is every cache field not yet released, not the caller's
                    // list, so released fields with no not-released cache field behind them are
                    // ignored.
                    var cacheFields = learningRepository.GetNotReleasedCacheFields();
                    if (cacheFields.Count > 0)
                    {
                        var finalLearningFieldList = new List<CacheField>();
                        foreach (var item in cacheFields)
                        {
                            // Matching is on the (FileId, FieldId) pair. For example, not-released
                            // cache fields (1,2) and (1,3) with a released field (1,3) select only
                            // (1,3). Each cache field scans the whole released list, so the work
                            // grows with the product of the two counts.
                            if (releasedFields.Any(c => c.FileId == item.FileId && c.FieldId == item.FieldId))
                            {
                                finalLearningFieldList.Add(item);
                            }
                        }

                        if (finalLearningFieldList.Count > 0)
                        {
                            // The selected fields go to the repository with the flag true and the
                            // release id; when nothing matched, the repository is not called.
                            learningRepository.ReleaseCacheFields(finalLearningFieldList, true, releaseId);
                        }
                    }

                    // Runs whether or not anything was released, so an empty not-released set
                    // still ends with a normal commit.
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Gets the cache fields for release.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <returns></returns>
        public List<CacheField> GetCacheFieldsForRelease(int releaseId)
        {
            if (releaseId <= 0)
                throw new ArgumentNullException("releaseId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Reads the cache fields recorded under this release id;
                    // DeleteCacheFieldsForRelease relies on the same query to find what to remove.
                    var result = learningRepository.GetCacheFieldsForRelease(releaseId);
                    unitOfWork.Commit();

                    return result;
                }
            }
            catch (Exception exception)
            {

                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Deletes the cache fields for release.
        /// </summary>
        /// <param name="releaseId">The release id.</param>
        /// <exception cref="System.ArgumentNullException">releaseId</exception>
        public void DeleteCacheFieldsForRelease(int releaseId)
        {
            if (releaseId <= 0)
                throw new ArgumentNullException("releaseId");
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var learningRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                    // Each Delete call in the loop below opens and commits its own unit of work;
                    // if one fails, the fields already deleted stay deleted by those commits, and
                    // the rest are skipped.
                    var result = learningRepository.GetCacheFieldsForRelease(releaseId);
                    foreach (var item in result)
                    {
                        Delete(item);
                    }
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }
    }
}
