/*
 * Provides further service operations on learning fields, cache fields, trained line items,
 * fingerprints, statistics and address search caches. Most methods open a timing scope, then an
 * ADO.NET unit of work, resolve one repository from RepositoryFactory and run one call. They
 * commit and return results as compressed byte arrays built with PayloadHelper and
 * GetCompressionType. Byte-array inputs are rebuilt into entities the same way, and the cast fails
 * if the payload holds another type. The address search cache path is the exception: it calls
 * IAddressService through ServiceFactory, opens no unit of work, and may reduce the cache to a
 * smaller web summary before compressing it. All failures pass through HandleException and are
 * rethrown.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Workflow.Core.Util;

#endregion

namespace valreza.Workflow.Admin.WebConnection
{
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        /// <summary>
        /// Loads one learning field from the given field table and returns it compressed. The
        /// usings are nested, so the unit of work is disposed before the stopwatch and its disposal
        /// is included in the timing.
        /// </summary>
        public Byte[] GetLearningField(Int32 learningFieldId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        LearningField learningField =
                            RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork).GetLearningField(learningFieldId, tableType);

                        // Serialization happens before Commit, so if compression throws, the
                        // commit is skipped.
                        Byte[] preProcResult = PayloadHelper.ObjectToCompressedBytes(learningField, GetCompressionType());

                        unitOfWork.Commit();
                        return preProcResult;
                    }
                }
            }
            catch (Exception exc)
            {
                // HandleException receives the exception first; the bare throw then rethrows it
                // with its original stack trace.
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns every line item type the repository holds, as a compressed
        /// List&lt;LineItemType&gt;.
        /// </summary>
        public Byte[] GetLineItemTypes()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        List<LineItemType> learningField =
                            RepositoryFactory.Get<ILineItemTypeRepository>(unitOfWork).GetLineItemTypes();

                        Byte[] preProcResult = PayloadHelper.ObjectToCompressedBytes(learningField, GetCompressionType());

                        unitOfWork.Commit();
                        return preProcResult;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Finds the final recognition result for one field of an archived document. All final
        /// results for archiveId are loaded, and the matching one is then picked in memory.
        /// </summary>
        public Byte[] GetFinalResult(String archiveId, String fieldName, Int32 fieldId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        // The first result whose FieldId and FieldName both match is taken, so if
                        // several match, the repository's order decides. Example: results (5, "A")
                        // and (5, "B") with fieldId 5 and fieldName "B" give the second. If
                        // nothing matches, the value is null and that null is what gets
                        // serialized.
                        RecognitionResult learningField =
                            RepositoryFactory.Get<IResultRepository>(unitOfWork).GetFinalResults(archiveId)
                                .FirstOrDefault(r => r.FieldId == fieldId && r.FieldName == fieldName);

                        Byte[] preProcResult = PayloadHelper.ObjectToCompressedBytes(learningField, GetCompressionType());

                        unitOfWork.Commit();
                        return preProcResult;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the keyword of a learning field as plain text. This method requests the concrete
        /// LearningFieldRepository class from RepositoryFactory, not the ILearningFieldRepository
        /// interface the other methods use.
        /// </summary>
        public String GetKeyword(Int32 learningFieldId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        String keyword =
                            RepositoryFactory.Get<LearningFieldRepository>(unitOfWork).GetKeyword(learningFieldId, tableType);

                        unitOfWork.Commit();
                        return keyword;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Same lookup as GetKeyword, but returns the stored field value instead of the keyword.
        /// </summary>
        public String GetFieldvalue(Int32 learningFieldId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        String fieldValue =
                            RepositoryFactory.Get<LearningFieldRepository>(unitOfWork).GetFieldvalue(learningFieldId, tableType);

                        unitOfWork.Commit();
                        return fieldValue;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Builds a search cache for an address configuration and returns it compressed. The cache
        /// comes from IAddressService rather than a repository, so no unit of work is opened and
        /// nothing is committed here.
        /// </summary>
        public Byte[] CreateDatabaseSearchCacheForAddresses2(Byte[] addressConfig, AddressType addressType, Int32 clientId,
                                                             Boolean splitColumnValues, Int32 profileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    // The payload must be an AddressConfig. Its Id later becomes AddressConfigId
                    // in the web summary.
                    var config = (AddressConfig) PayloadHelper.CompressedBytesToObject(addressConfig, GetCompressionType(),
                                                                                       false);

                    IAddressService addressService = ServiceFactory.Get<IAddressService>();
                    // dataInWebConnection is true on every call through this method.
                    Boolean dataInWebConnection = true;
                    IDatabaseSearchCache databaseSearchCache =
                        addressService.GetDatabaseSearchCacheForAddressConfig(-1, addressType, clientId,
                                                                              dataInWebConnection, config, profileId);

                    // LDAP caches are returned whole; every other address type is first reduced to
                    // a DatabaseSearchCacheForWeb summary. The caller therefore receives a
                    // different serialized type depending on addressType.
                    if (addressType == AddressType.Ldap)
                    {
                        Byte[] searchCacheCompressed =
                            PayloadHelper.ObjectToCompressedBytes(databaseSearchCache, GetCompressionType());

                        return searchCacheCompressed;
                    }

                    DatabaseSearchCacheForWeb databaseSearchCacheForWeb = ToDatabaseSearchCacheForWeb(config.Id,
                                                                                                      databaseSearchCache,
                                                                                                      profileId,
                                                                                                      addressType,
                                                                                                      clientId);
                    Byte[] searchCacheCompressed2 =
                        PayloadHelper.ObjectToCompressedBytes(databaseSearchCacheForWeb, GetCompressionType());
                    return searchCacheCompressed2;
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Copies the settings of a search cache into a DatabaseSearchCacheForWeb summary for one
        /// client. AddressMode is always true, and ClientIds holds only the given client.
        /// </summary>
        private static DatabaseSearchCacheForWeb ToDatabaseSearchCacheForWeb(Int32 addressConfigId,
                                                                             IDatabaseSearchCache
                                                                                 databaseSearchCache,
                                                                             Int32 profileId,
                                                                             AddressType addressType,
                                                                             Int32 clientId)
        {
            var result = new DatabaseSearchCacheForWeb();

            result.AddressMode = true;
            result.ProfileId = profileId;
            result.AddressType = addressType;
            result.AddressConfigId = addressConfigId;
            result.AreAllValuesBooleanLike = databaseSearchCache.AreAllValuesBooleanLike;
            // ClientIds must be filled before NumberOfValues is computed, because RowCount is
            // called with this list.
            result.ClientIds = new List<int> { clientId };
            result.ColumnDisplaySettings = databaseSearchCache.ColumnDisplaySettings;
            result.DateOfCache = databaseSearchCache.DateOfCache;
            result.DbCheckCoolDownInSeconds = databaseSearchCache.DbCheckCoolDownInSeconds;
            result.InternalNameOfValueList = databaseSearchCache.InternalNameOfValueList;
            result.KeyColumnName = databaseSearchCache.KeyColumnName;
            result.LastChangeOn = databaseSearchCache.LastChangeOn;
            // Takes the widest MaxColumnWidth over all column settings. DefaultIfEmpty supplies
            // the type's default value when there are no settings, so Max does not throw on an
            // empty sequence. Example: widths 12 and 40 give 40; no settings give the default.
            result.MaxColumnWidth = databaseSearchCache.ColumnDisplaySettings.Values.Select(c => c.MaxColumnWidth).DefaultIfEmpty().Max();
            // Counts the rows for the single client in ClientIds. RowCount is copied from
            // NumberOfValues, so the two fields always agree.
            result.NumberOfValues = databaseSearchCache.RowCount(result.ClientIds);
            result.RowCount = result.NumberOfValues;

            return result;
        }

        /// <summary>
        /// Returns all trained line items of one supplier as a compressed
        /// List&lt;TrainedLineItem&gt;.
        /// </summary>
        public Byte[] GetTrainedLineItemsForSupplier(Int32 supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        ITrainedLineItemRepository repo = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                        List<TrainedLineItem> trainedLineItems = repo.GetTrainedLineItemsForSupplier(supplierId);

                        Byte[] trainedLineItemsCompressed =
                            PayloadHelper.ObjectToCompressedBytes(trainedLineItems, GetCompressionType());

                        unitOfWork.Commit();
                        return trainedLineItemsCompressed;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Deletes a learning field from the chosen field table. The whole deserialized object goes
        /// to DeleteFieldtableField, the same repository call DeleteCacheField uses for cache
        /// fields.
        /// </summary>
        public void DeleteFieldtableField(Byte[] learningField, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var learningField_ =
                            (LearningField) PayloadHelper.CompressedBytesToObject(learningField, GetCompressionType(), false);

                        RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork).
                            DeleteFieldtableField(learningField_, tableType);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Deletes the recognition results stored for one learning field in the given table,
        /// working from the id alone with no payload.
        /// </summary>
        public void DeleteFieldResultsForLearningField(Int32 learningFieldId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        RepositoryFactory.Get<IResultRepository>(unitOfWork).
                            DeleteFieldResultsForLearningField(learningFieldId, tableType);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Deletes a cache field through the same DeleteFieldtableField call used for learning
        /// fields. The payload must deserialize to a CacheField.
        /// </summary>
        public void DeleteCacheField(Byte[] cacheField, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var cacheField_ =
                            (CacheField) PayloadHelper.CompressedBytesToObject(cacheField, GetCompressionType(), false);

                        ILearningFieldRepository repo = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                        repo.
                            DeleteFieldtableField(cacheField_, tableType);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the documents of one service queue as a compressed
        /// List&lt;StatisticServiceQueueDocument&gt;.
        /// </summary>
        public Byte[] GetServiceQueueDocuments(Int32 serviceQueueId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var statisticsRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                        List<StatisticServiceQueueDocument> queueDocuments =
                            statisticsRepository.GetServiceQueueDocuments(serviceQueueId);

                        Byte[] trainedLineItemsCompressed =
                            PayloadHelper.ObjectToCompressedBytes(queueDocuments, GetCompressionType());

                        unitOfWork.Commit();
                        return trainedLineItemsCompressed;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Writes back a statistic service queue entry sent as a compressed StatisticServiceQueue.
        /// </summary>
        public void UpdateStatisticServiceQueue(Byte[] statEntry)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var statEntry_ = (StatisticServiceQueue)
                                         PayloadHelper.CompressedBytesToObject(statEntry, GetCompressionType(), false);
                        IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                        statisticRepository.UpdateStatisticServiceQueue(statEntry_);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Releases the line items of one fingerprint and returns whatever the repository reports,
        /// compressed. Commit runs before the null check and before serialization, so the release
        /// stays committed even if compression later throws.
        /// </summary>
        public Byte[] ReleaseLineItemsByFingerprintId(Int32 fingerprintId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        ITrainedLineItemRepository trainedLineItemRepository =
                            RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                        var objectd = trainedLineItemRepository.ReleaseLineItemsByFingerprintId(fingerprintId);

                        unitOfWork.Commit();
                        // A null repository result is returned as a null array instead of being
                        // serialized, so callers must handle null.
                        if (objectd != null)
                        {
                            Byte[] trainedLineItemsCompressed = PayloadHelper.ObjectToCompressedBytes(
                                objectd, GetCompressionType());

                            return trainedLineItemsCompressed;
                        }
                        return null;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Updates a fingerprint of any IFingerprint type. The interface is written with its full
        /// namespace because the usings of this part do not import
        /// valreza.CaptureThis.Common.Fingerprints.
        /// </summary>
        public void UpdateFingerprint(Byte[] fingerprint)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var objectf = (
                                          valreza.CaptureThis.Common.Fingerprints.IFingerprint)
                                      PayloadHelper.CompressedBytesToObject(fingerprint, GetCompressionType(), false);

                        IFingerprintRepository fingerprintRepository =
                            RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);

                        fingerprintRepository.UpdateFingerprint(objectf);
                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Inserts a FormatAttached from its payload and returns the Id read from that object after
        /// the insert and commit.
        /// </summary>
        public Int32 InsertFormat(Byte[] formatAttached)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var obj = (FormatAttached)
                                  PayloadHelper.CompressedBytesToObject(formatAttached, GetCompressionType(), false);
                        IAttachedFormatRepository attachedFormatRepository =
                            RepositoryFactory.Get<IAttachedFormatRepository>(unitOfWork);

                        attachedFormatRepository.InsertFormat(obj);
                        unitOfWork.Commit();

                        return obj.Id;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Inserts a cache field into the chosen field table through InsertFieldtableField, the
        /// same call InsertLearningField uses. It returns the Id read from the object after commit.
        /// </summary>
        public Int32 InsertCacheField(Byte[] cacheField, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var obj = (CacheField)PayloadHelper.CompressedBytesToObject(cacheField, GetCompressionType(), false);
                        ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                        learningFieldRepository.InsertFieldtableField(obj, tableType);
                        unitOfWork.Commit();

                        return obj.Id;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Inserts a learning field into the given table. The returned value is the Id read from
        /// the deserialized object after commit.
        /// </summary>
        public Int32 InsertLearningField(Byte[] learningField, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var obj = (LearningField)PayloadHelper.CompressedBytesToObject(learningField, GetCompressionType(), false);
                        ILearningFieldRepository learningFieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                        Int32 insertFieldtableField = learningFieldRepository.InsertFieldtableField(obj, tableType);
                        unitOfWork.Commit();

                        return obj.Id;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Removes the ignoring-field entry for one field and supplier; AddIgnoringField creates
        /// such entries.
        /// </summary>
        public void RemoveIgnoringField(Int32 fieldId, Int32 supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var CS = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                        CS.RemoveIgnoringField(fieldId, supplierId);
                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Adds an ignoring-field entry for one field and supplier. Besides the two ids, the
        /// repository always receives -1 and true, so callers cannot choose those arguments.
        /// </summary>
        public void AddIgnoringField(Int32 fieldId, Int32 supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var CS = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                        CS.AddIgnoringField(fieldId, supplierId, -1, true);
                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Loads the supplier monitor result with the given id and returns it compressed.
        /// </summary>
        public Byte[] GetSupplierMonitorResult(Int32 id)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        ISupplierStatisticRepository supplierStatisticRepository =
                            RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);

                        StatisticMonitorResult receivedStatisticMonitorResult =
                            supplierStatisticRepository.GetSupplierMonitorResult(id);

                        Byte[] statisticMonitorResultCompressed = PayloadHelper.ObjectToCompressedBytes(
                            receivedStatisticMonitorResult, GetCompressionType());

                        unitOfWork.Commit();
                        return statisticMonitorResultCompressed;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Returns one cache field by file and field id, or null when the repository finds none. A
        /// new empty list is always passed as the third repository argument.
        /// </summary>
        public byte[] GetCacheField(int fileId, int fieldId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        ILearningFieldRepository learningFieldRepository =
                            RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

                        CacheField cachedField = learningFieldRepository.GetCacheField(fileId, fieldId, new List<int>());
                        // Commit runs before the null check and serialization, so the unit of work
                        // is committed even when no cache field is found.
                        unitOfWork.Commit();
                        if (cachedField != null)
                        {
                            byte[] compressedBytes = PayloadHelper.ObjectToCompressedBytes(
                                cachedField, GetCompressionType());

                            return compressedBytes;
                        }
                        return null;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Deletes trained line item data for the deserialized item. isProposal is passed through
        /// unchanged to the repository.
        /// </summary>
        public void DeleteTrainedLineItemData(byte[] trainedLineItem, Boolean isProposal)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var trainedLineItem_ =
                            (TrainedLineItem)PayloadHelper.CompressedBytesToObject(trainedLineItem, GetCompressionType(), false);

                        ITrainedLineItemRepository learningFieldRepository =
                            RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);

                        learningFieldRepository.
                            DeleteTrainedLineItemData(trainedLineItem_, isProposal);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }

        /// <summary>
        /// Deletes one line-item data entry of a trained line item set. The payload must
        /// deserialize to a TrainedLineItemSetLineItemData, or the cast throws.
        /// </summary>
        public void DeleteTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.AdoNet))
                    {
                        var trainedLineItemSetLineItemData_ =
                            (TrainedLineItemSetLineItemData)PayloadHelper.CompressedBytesToObject(trainedLineItemSetLineItemData, GetCompressionType(), false);

                        ITrainedLineItemSetRepository learningFieldRepository =
                            RepositoryFactory.Get<ITrainedLineItemSetRepository>(unitOfWork);

                        learningFieldRepository.
                            DeleteTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData_);

                        unitOfWork.Commit();
                    }
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw;
            }
        }
    }
}
