/*
 * Exposes administrative data operations as thin service methods, each doing one repository call
 * inside its own unit of work. Every method creates a timing scope and then a unit of work, and
 * resolves a repository from RepositoryFactory bound to that unit. It then runs a single read or
 * write, commits and returns. Entities travel as compressed byte arrays: inputs are rebuilt with
 * PayloadHelper.CompressedBytesToObject and results packed with ObjectToCompressedBytes, both
 * using GetCompressionType, so sender and receiver must use the same compression. Calls share no
 * state beyond the injected factories, and every failure is passed to HandleException and then
 * rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Learning.Core.ServiceBase;
using valreza.Workflow.Core.Util;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Workflow.Admin.WebConnection
{
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        /// <summary>
        /// Loads the line-item data rows of one trained line item and returns them compressed. The
        /// result is serialized before Commit, so if compression throws, the commit is skipped and
        /// the unit of work is disposed without it.
        /// </summary>
        public byte[] GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int trainedLineItemId)
        {
            try
            {
                // The two using statements dispose in reverse order: the unit of work first, then
                // the stopwatch. The timed span therefore covers the repository call,
                // serialization, commit and disposal of the unit.
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ITrainedLineItemSetRepository repo = RepositoryFactory.Get<ITrainedLineItemSetRepository>(iow);
                    var retValue = repo.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItemId);
                    var compressedObject = PayloadHelper.ObjectToCompressedBytes(retValue, GetCompressionType());
                    iow.Commit();
                    return compressedObject;
                }
            }
            catch (Exception ex)
            {
                // HandleException sees the exception first; the bare throw then rethrows the same
                // exception with its original stack trace, so the caller still receives the
                // failure.
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the lookup rule whose Id is carried in the payload. Like InsertLookupRule, it
        /// uses an NHibernate unit of work instead of the CreateUnitOfWork path used by the other
        /// methods.
        /// </summary>
        public void DeleteLookupRule(byte[] rule)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (INHUnitOfWork iow = CreateNHUnitOfWork())
                {
                    LookupRule lookupRule = (LookupRule)PayloadHelper.CompressedBytesToObject(rule, GetCompressionType(), false);
                    ILookupRuleNHRepository lookupRuleRep = RepositoryFactory.Get<ILookupRuleNHRepository>(iow);
                    // Only the Id of the deserialized rule is used here. The rule is fetched again
                    // through this unit of work, and the instance loaded there is the one deleted,
                    // so the payload's other values have no effect on the delete.
                    lookupRule = lookupRuleRep.GetById(lookupRule.Id);
                    lookupRuleRep.Delete(lookupRule);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a lookup rule from its compressed payload through the NHibernate unit of work
        /// and returns its id.
        /// </summary>
        public int InsertLookupRule(byte[] rule)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (INHUnitOfWork iow = CreateNHUnitOfWork())
                {
                    LookupRule lookupRule = (LookupRule)PayloadHelper.CompressedBytesToObject(rule, GetCompressionType(), false);
                    ILookupRuleNHRepository lookupRuleRep = RepositoryFactory.Get<ILookupRuleNHRepository>(iow);
                    lookupRuleRep.Insert(lookupRule);
                    iow.Commit();
                    // The id is read after Commit from the same object that was handed to Insert,
                    // so it reflects whatever id the insert and commit left on that instance.
                    return lookupRule.Id;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a custom setting from its payload and returns the Id read from that same object
        /// after the repository call and the commit.
        /// </summary>
        public int InsertCustomSetting(byte[] obj)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    CustomSetting csObj = (CustomSetting)PayloadHelper.CompressedBytesToObject(obj, GetCompressionType(), false);
                    ICiRepository ciRep = RepositoryFactory.Get<ICiRepository>(iow);
                    ciRep.InsertCustomSetting(csObj);
                    iow.Commit();
                    return csObj.Id;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the custom setting described by the payload. The whole deserialized object is
        /// passed on, and nothing is reloaded first, unlike DeleteLookupRule.
        /// </summary>
        public void DeleteCustomSetting(byte[] obj)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    CustomSetting csObj = (CustomSetting)PayloadHelper.CompressedBytesToObject(obj, GetCompressionType(), false);
                    ICiRepository ciRep = RepositoryFactory.Get<ICiRepository>(iow);
                    ciRep.DeleteCustomSetting(csObj);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Hands the deserialized setting straight to UpdateCustomSetting, so the payload itself
        /// decides which values are written.
        /// </summary>
        public void UpdateCustomSetting(byte[] obj)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    CustomSetting csObj = (CustomSetting)PayloadHelper.CompressedBytesToObject(obj, GetCompressionType(), false);
                    ICiRepository ciRep = RepositoryFactory.Get<ICiRepository>(iow);
                    ciRep.UpdateCustomSetting(csObj);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every learning field the repository reports as not yet released, as a compressed
        /// List&lt;LearningField&gt;. This is the same list type that ReleaseLearningFields expects
        /// back.
        /// </summary>
        public byte[] GetNotReleasedLearningFields()
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    List<LearningField> retValue = repo.GetNotReleasedLearningFields();
                    byte[] compressedObject = PayloadHelper.ObjectToCompressedBytes(retValue, GetCompressionType());
                    iow.Commit();
                    return compressedObject;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's count of custom settings with no archive id set. The count is a
        /// plain int and is not compressed.
        /// </summary>
        public int GetCustomSettingsCountWithoutArchiveIdSet()
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ICiRepository repo = RepositoryFactory.Get<ICiRepository>(iow);
                    int count = repo.GetCustomSettingsCountWithoutArchiveIdSet();
                    iow.Commit();
                    return count;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the repository whether custom settings changed relative to the given timestamp. The
        /// answer is a plain bool, so a caller holding a timestamp can test for changes without
        /// fetching the settings themselves.
        /// </summary>
        public bool LastChangeOnChangedForCustomSettings(DateTime lastChangeOn)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ICiRepository repo = RepositoryFactory.Get<ICiRepository>(iow);
                    bool changed = repo.LastChangeOnChangedForCustomSettings(lastChangeOn);
                    iow.Commit();
                    return changed;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Releases a list of learning fields under releaseId with the given active flag. The
        /// payload must deserialize to exactly List&lt;LearningField&gt;; any other type makes the
        /// cast throw, which goes through HandleException and is rethrown.
        /// </summary>
        public void ReleaseLearningFields(byte[] fields, bool active, int releaseId)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    List<LearningField> rFields = (List<LearningField>)PayloadHelper.CompressedBytesToObject(fields, GetCompressionType(), false);
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    repo.ReleaseLearningFields(rFields, active, releaseId);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches one supplier fingerprint by id and returns it compressed.
        /// </summary>
        public byte[] GetSupplierFingerprintById(int id)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IFingerprintRepository repo = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    SupplierFingerprint supplierFingerprint = repo.GetSupplierFingerprint(id);
                    byte[] retObj = PayloadHelper.ObjectToCompressedBytes(supplierFingerprint, GetCompressionType());
                    iow.Commit();
                    return retObj;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a supplier fingerprint through the repository's InsertFingerprint, the same call
        /// InsertFingerprint uses for any IFingerprint. It then returns the Id read from the
        /// instance after commit.
        /// </summary>
        public int InsertSupplierFingerprint(byte[] fingerprint)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    SupplierFingerprint fp = (SupplierFingerprint)PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);
                    IFingerprintRepository fpRep = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    fpRep.InsertFingerprint(fp);
                    iow.Commit();
                    return fp.Id;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a supplier fingerprint. The deserialized payload goes to the repository
        /// unchanged.
        /// </summary>
        public void UpdateSupplierFingerprint(byte[] fingerprint)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    SupplierFingerprint fp = (SupplierFingerprint)PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);
                    IFingerprintRepository fpRep = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    fpRep.UpdateSupplierFingerprint(fp);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one supplier fingerprint given as a payload object.
        /// DeleteSupplierFingerprintsBySupplierId removes a supplier's fingerprints by supplier id
        /// instead.
        /// </summary>
        public void DeleteSupplierFingerprint(byte[] fingerprint)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    SupplierFingerprint fp = (SupplierFingerprint)PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);
                    IFingerprintRepository fpRep = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    fpRep.DeleteSupplierFingerprint(fp);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a fingerprint of any kind: the payload is cast to the IFingerprint interface, so
        /// any implementing type the caller serialized is accepted. The method returns that
        /// object's Id after commit.
        /// </summary>
        public int InsertFingerprint(byte[] fingerprint)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IFingerprint fp = (IFingerprint)PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);
                    IFingerprintRepository fpRep = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    fpRep.InsertFingerprint(fp);
                    iow.Commit();
                    return fp.Id;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes a fingerprint of any IFingerprint type, using the object rebuilt from its
        /// payload.
        /// </summary>
        public void DeleteFingerprint(byte[] fingerprint)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IFingerprint fp = (IFingerprint)PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);
                    IFingerprintRepository fpRep = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    fpRep.DeleteFingerprint(fp);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the priority value the statistics repository computes. The value is a plain int
        /// and nothing is serialized.
        /// </summary>
        public int GetNewPriority()
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IStatisticRepository rep = RepositoryFactory.Get<IStatisticRepository>(iow);
                    int prio = rep.GetNewPriority();
                    iow.Commit();
                    return prio;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Sets newPrio for the entry identified by the step, supplier, client, profile and
        /// sender-field values. All of them are passed unchanged to the statistics repository.
        /// </summary>
        public void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId, int senderFieldId, int newPrio)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IStatisticRepository rep = RepositoryFactory.Get<IStatisticRepository>(iow);
                    rep.ChangePriority(stepCompletion, stepRecognition, supplierNumber, clientId, profileId, senderFieldId, newPrio);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Takes its settings as a typed MoveDocumentsToRecognitionConfig rather than a compressed
        /// payload and hands them to the statistics repository.
        /// </summary>
        public void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IStatisticRepository rep = RepositoryFactory.Get<IStatisticRepository>(iow);
                    rep.MoveDocumentsToRecognition(config);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Cache-field counterpart of GetNotReleasedLearningFields; returns a compressed
        /// List&lt;CacheField&gt;.
        /// </summary>
        public byte[] GetNotReleasedCacheFields()
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    List<CacheField> retValue = repo.GetNotReleasedCacheFields();
                    byte[] compressedObject = PayloadHelper.ObjectToCompressedBytes(retValue, GetCompressionType());
                    iow.Commit();
                    return compressedObject;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Cache-field counterpart of ReleaseLearningFields. The payload must deserialize to
        /// exactly List&lt;CacheField&gt;, or the cast throws.
        /// </summary>
        public void ReleaseCacheFields(byte[] fields, bool active, int releaseId)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    List<CacheField> rFields = (List<CacheField>)PayloadHelper.CompressedBytesToObject(fields, GetCompressionType(), false);
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    repo.ReleaseCacheFields(rFields, active, releaseId);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the trained flag on the document with the given archive id.
        /// </summary>
        public void UpdateTrained(string archiveId, bool trained)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IDocumentRepository docRepo = RepositoryFactory.Get<IDocumentRepository>(iow);
                    docRepo.UpdateTrained(archiveId, trained);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the learning fields of one fingerprint and field from the chosen field table,
        /// compressed as a List&lt;LearningField&gt;.
        /// </summary>
        public byte[] GetAllLearningFieldsByFingerprintAndField(int fingerprintId, int fieldId, FieldtableType tableType)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    List<LearningField> retValue = repo.GetAllLearningFields(fingerprintId, fieldId, tableType);
                    byte[] retObj = PayloadHelper.ObjectToCompressedBytes(retValue, GetCompressionType());
                    iow.Commit();
                    return retObj;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the cache field identified by fileId and fieldId, working from the ids alone
        /// with no payload.
        /// </summary>
        public void DeleteCacheFieldByIds(int fileId, int fieldId)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(iow);
                    repo.DeleteCacheField(fileId, fieldId);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes all supplier fingerprints of one supplier in a single repository call and
        /// commit.
        /// </summary>
        public void DeleteSupplierFingerprintsBySupplierId(int supplierId)
        {
            try
            {
                using (var autoStopwatch = _autoStopwatchFactory.Create("-"))
                using (IUnitOfWork iow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IFingerprintRepository repo = RepositoryFactory.Get<IFingerprintRepository>(iow);
                    repo.DeleteSupplierFingerprintsBySupplierId(supplierId);
                    iow.Commit();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }
    }
}
