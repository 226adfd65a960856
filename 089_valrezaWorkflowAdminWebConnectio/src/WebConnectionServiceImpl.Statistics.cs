using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Release;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;

using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Data.Repositories;


namespace valreza.Workflow.Admin.WebConnection
{
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        #region IStatisticService

        public byte[] GetStatisticOverviewDatasForFields(string externalNumber, int profileId, int clientId, List<string> archiveIds, List<int> allFieldsForProfile, AddressType addressType, int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat, bool groupFields, bool isDoctype)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);

                    List<StatisticOverviewData> items; 
                    
                        items = repo.GetStatisticOverviewDatasForFields(profileId,
                                                                    clientId,
                                                                    archiveIds,
                                                                    allFieldsForProfile,
                                                                    addressType,
                                                                    supplierId,
                                                                    removeIgnoredFields,
                                                                    useFreeFormAndTrainingInStat,
                                                                    groupFields,
                                                                    isDoctype);

                    unitOfWork.Commit();

                    var compressedDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());
                    return compressedDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public byte[] GetAllTablesStatisticConfiguration()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                    var items = repo.GetAll();

                    var compressedDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ILearningFieldService

        public byte[] GetAllCacheFieldsForFile(int fileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var cacheService = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    var cacheFieldItems = cacheService.GetAllCacheFields(fileId);
                    var compressedCacheFieldItemDocument = PayloadHelper.ObjectToCompressedBytes(cacheFieldItems, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedCacheFieldItemDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ITableStatisticService

        public byte[] GetStatisticOverviewDatasForTables(List<int> tablesForStatisticIds, List<string> archiveIds)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var tableList = new List<LineItemTable>();
                    var lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                    foreach (int tableStatId in tablesForStatisticIds)
                    {
                        var table = lineItemService.GetTable(tableStatId);
                        tableList.Add(table);
                    }

                    var repo = RepositoryFactory.Get<ITableStatisticRepository>(unitOfWork);
                    var items = ServiceFactory.Get<ITableStatisticService>().GetStatisticOverviewDatasForTables(tableList, archiveIds, -1);

                    var compressedDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ISupplierService

        public byte[] GetLearningFieldByFile(int fileId, int fieldId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var fieldService = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    LearningField fieldItem = fieldService.GetLearningFieldByFile(fileId, fieldId, tableType);

                    unitOfWork.Commit();

                    if (fieldItem == null)
                        return null;

                    var compressedFieldItem = PayloadHelper.ObjectToCompressedBytes(fieldItem, GetCompressionType());
                    return compressedFieldItem;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public byte[] GetAllLearningFieldsByFile(int fileId, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var fieldService = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    var fieldItems = fieldService.GetAllLearningFieldsByFile(fileId, tableType);
                    var compressedFieldItems = PayloadHelper.ObjectToCompressedBytes(fieldItems, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedFieldItems;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ILearningToolDoctypeService

        public int GetLearningToolDoctype(string archiveId, TrainControlMode trainControlMode)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var resultRepo = RepositoryFactory.Get<IResultRepository>(unitOfWork);
                    LearningToolDoctype doctype = resultRepo.GetLearningToolDoctype(archiveId);

                    unitOfWork.Commit();

                    return -1;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ITablesStatisticConfigurationService

        public byte[] GetTablesStatisticConfiguration(int tableId, int? supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(unitOfWork);
                    TablesStatisticConfiguration config = repo.GetTablesStatisticConfiguration(tableId, supplierId, null);

                    unitOfWork.Commit();

                    if (config == null)
                        return null;

                    var compressedResult = PayloadHelper.ObjectToCompressedBytes(config, GetCompressionType());

                    return compressedResult;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IFieldStatisticService

        public bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    bool ignoringFieldEnabled = repo.IgnoringFieldEnabled(fieldId, supplierId, doctypeId);

                    unitOfWork.Commit();

                    return ignoringFieldEnabled;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IDocumentService

        public List<string> MustRecognizeDocuments(List<string> archiveIds, int clientId, string senderNumber)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                    List<string> ids = repo.MustRecognize(archiveIds, clientId, senderNumber);

                    unitOfWork.Commit();

                    return ids;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IFingerprintService

        public byte[] GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);
                    var items = repo.GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);

                    var compressedDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public byte[] GetAllSupplierFingerprintsForSupplier(int supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);
                    var items = repo.GetAllSupplierFingerprintsForSupplier(supplierId);

                    var compressedDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ITrainedLineItemService

        public byte[] GetTrainedLineItemsForFile(int fileId, bool isProposal)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                    var items = repo.GetTrainedLineItemsForFile(fileId, isProposal);

                    var compressedResultDocument = PayloadHelper.ObjectToCompressedBytes(items, GetCompressionType());
                    unitOfWork.Commit();

                    return compressedResultDocument;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public DateTime ReleaseForLineItemsExist(int fingerprintId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ITrainedLineItemRepository>(unitOfWork);
                    var release = repo.ReleaseForLineItemsExist(fingerprintId);

                    unitOfWork.Commit();

                    return release;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region ISupplierStatisticService

        public List<string> GetDocumentsForSupplierStatistic(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId, int docCount)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);
                    var supplier = ServiceFactory.Get<ISupplierService>().GetSupplier(externalNumber, profileId, clientId, AddressType.Sender);
                    List<string> archiveIds = supplier == null ? new List<string>()
                        : repo.GetDocumentsForSupplierStatistic(supplier.GetSupplierIdForStatisticIfNotSenderGroup(), supplier.GetParentSenderGroupIdForStatistic(), docCount);

                    unitOfWork.Commit();

                    return archiveIds;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IFingerprintLearningFieldService

        public List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);
                    var fingerprintIds = repo.GetAllFingerprintIdsForSupplier(supplierId, profileId);

                    unitOfWork.Commit();

                    return fingerprintIds;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public byte[] GetFingerprintAndFieldIdsForFP(List<int> fingerprintIds, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    var result = repo.GetFingerprintAndFieldIdsForFP(fingerprintIds, tableType);
                    var compressedResult = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedResult;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public byte[] GetFingerprintAndFieldIdsForFPForDoctype(List<int> fingerprintIds, FieldtableType tableType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);
                    var result = repo.GetFingerprintAndFieldIdsForFPForDoctype(fingerprintIds, tableType);
                    var compressedResult = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedResult;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IFingerprintLockService

        public byte[] GetFingerprintLock(int fingerprintId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IFingerprintLockRepository>(unitOfWork);
                    var fingerprintLock = repo.GetById(fingerprintId);

                    var compressedFingerprintLock = PayloadHelper.ObjectToCompressedBytes(fingerprintLock, GetCompressionType());
                    unitOfWork.Commit();

                    return compressedFingerprintLock;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IReleaseService

        public int InsertRelease(byte[] releaseToInsert)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var release = (Release)PayloadHelper.CompressedBytesToObject(releaseToInsert, GetCompressionType());
                    var repo = RepositoryFactory.Get<IReleaseRepository>(unitOfWork);
                    repo.InsertRelease(release);

                    unitOfWork.Commit();

                    return release.Id;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        #endregion

        #region ILogService

        public byte[] GetLogEntriesByOtherInfoOrArchiveId(string otherInfoOrArchiveId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                    var entries = repo.GetLogEntriesByOtherInfoOrArchiveId(otherInfoOrArchiveId);
                    var compressedEntries = PayloadHelper.ObjectToCompressedBytes(entries, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedEntries;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }

        public List<string> GetArchiveIdsByOtherInfo(string otherInfo)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<ILogRepository>(unitOfWork);
                    var entries = repo.GetArchiveIdsByOtherInfo(otherInfo);

                    unitOfWork.Commit();

                    return entries;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion

        #region IFingerprintLockService

        public byte[] LockFingerprint(int fingerprintId, string lockedBy, DateTime lockedUntil)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.RepositoryFactory))
                {
                    var repo = RepositoryFactory.Get<IFingerprintLockRepository>(unitOfWork);
                    var lockedFingerprint = repo.Lock(fingerprintId, lockedBy, lockedUntil);

                    var compressedFingerprint = PayloadHelper.ObjectToCompressedBytes(lockedFingerprint, GetCompressionType());

                    unitOfWork.Commit();

                    return compressedFingerprint;
                }
            }
#if DEBUG
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#else
            catch (Exception e)
            {
                HandleException(e);
                throw;
            }
#endif
        }
        #endregion
    }
}
