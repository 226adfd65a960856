/*
 * Exposes address, result, statistic, log, file and fingerprint operations of the web connection
 * service as byte-array endpoints. Every method follows one pattern: an AutoStopwatch from
 * _autoStopwatchFactory wraps the body, and incoming payloads are decoded with
 * PayloadHelper.CompressedBytesToObject using GetCompressionType(). The work then goes either to a
 * service from ServiceFactory or to repositories bound to a transactional unit of work, and
 * results are encoded back with ObjectToCompressedBytes under the same compression type. Any
 * exception is passed to HandleException and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core.Util;


namespace valreza.Workflow.Admin.WebConnection {
  public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService {



    #region ADDRESSES


    /// <summary>
    /// Gathers three inputs: the search cache for the given config, type, client and profile, the
    /// AddressConfig itself, and the decoded client Address. IDublicateAddressFinder then returns
    /// the filtered addresses, which are sent back compressed. This method opens no unit of work.
    /// </summary>
    public byte[] FilterAddresses(byte[] address, int clientId, int profileId, AddressType addressType, int addressConfigId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        IDatabaseSearchCache databaseSearchCache = ServiceFactory.Get<IAddressService>().GetDatabaseSearchCacheForAddressConfig(addressConfigId, addressType, clientId, true, profileId);

        AddressConfig addressConfig = ServiceFactory.Get<IAddressService>().GetAddressConfig(addressConfigId);

        // The cast throws InvalidCastException if the payload holds anything other than an
        // Address. That exception is then handled and rethrown like any other error.
        var clientAddress = (Learning.Domain.Entities.Addresses.Address)PayloadHelper.CompressedBytesToObject(address, GetCompressionType());

        var filteredAddresses = ServiceFactory.Get<IDublicateAddressFinder>().FilterAddresses(clientAddress, clientId, profileId, addressType, databaseSearchCache, addressConfig);

        byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(filteredAddresses, GetCompressionType());

        return returnValue;
      }
      catch (Exception exception) {
        // HandleException runs first. The bare throw then rethrows the same exception object,
        // which keeps its original stack trace, so the method never returns normally after an
        // error.
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Returns the Id read from the decoded object after Insert, so the caller receives whatever Id
    /// that instance carries once the insert is done.
    /// </summary>
    public int InsertAddress(byte[] address) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        var clientAddress = (Learning.Domain.Entities.Addresses.Address)PayloadHelper.CompressedBytesToObject(address, GetCompressionType());

        ServiceFactory.Get<IAddressService>().Insert(clientAddress);

        return clientAddress.Id;
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Follows the same flow as InsertAddress, but for an AddressMapping: decode, insert through
    /// IAddressService, then return the mapping's Id.
    /// </summary>
    public int InsertAddressMapping(byte[] mapping) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        var addressMapping = (Learning.Domain.Entities.Addresses.AddressMapping)PayloadHelper.CompressedBytesToObject(mapping, GetCompressionType());

        IAddressService addressService = ServiceFactory.Get<IAddressService>();

        addressService.Insert(addressMapping);

        return addressMapping.Id;
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Returns the boolean result of IAddressService.Update unchanged.
    /// </summary>
    public bool UpdateAddressMapping(byte[] mapping) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        var addressMapping = (Learning.Domain.Entities.Addresses.AddressMapping)PayloadHelper.CompressedBytesToObject(mapping, GetCompressionType());

        IAddressService addressService = ServiceFactory.Get<IAddressService>();

        return addressService.Update(addressMapping);
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    #endregion





    #region RESULTS


    /// <summary>
    /// Decodes a dictionary of CompletionValue keyed by string and stores it for the archive. Only
    /// after that is the archive marked completed, so if storing throws, SetCompleted is never
    /// reached.
    /// </summary>
    public void SetCompletionValuesAndUpdateReferenceData(string archiveId, byte[] completionValues, List<int> relevantFieldIds, int profileId, int clientId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        var completion = (Dictionary<string, CompletionValue>)PayloadHelper.CompressedBytesToObject(completionValues, GetCompressionType());

        IResultService resultService = ServiceFactory.Get<IResultService>();

        resultService.SetCompletionValues(archiveId, completion, profileId, clientId);
        resultService.SetCompleted(archiveId);
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public void UpdateSenderNumberFromCompletion(string archiveId, string senderNumber) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();

        // The supplier id is looked up in the same unit of work before the update, and Commit is
        // reached only when both calls succeed.
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
          documentRepository.UpdateSenderNumber(archiveId, senderNumber, documentRepository.GetSupplierIdByArchiveId(archiveId));
          unitOfWork.Commit();
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    #endregion





    #region STATISTICS



    public int InsertStatisticServiceQueueDocument(byte[] document) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        // Decoding happens inside the unit of work. The Id returned is read after Commit, from the
        // same queueEntry instance that was passed to the repository.
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          var queueEntry = (StatisticServiceQueueDocument)PayloadHelper.CompressedBytesToObject(document, GetCompressionType());

          RepositoryFactory.Get<IStatisticRepository>(unitOfWork).InsertStatisticServiceQueueDocument(queueEntry);

          unitOfWork.Commit();

          return queueEntry.Id;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Uses the same pattern as InsertStatisticServiceQueueDocument, but for a
    /// StatisticServiceQueue entry.
    /// </summary>
    public int InsertStatisticServiceQueue(byte[] queueEntry) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          var queue = (StatisticServiceQueue)PayloadHelper.CompressedBytesToObject(queueEntry, GetCompressionType());

          RepositoryFactory.Get<IStatisticRepository>(unitOfWork).InsertStatisticServiceQueue(queue);

          unitOfWork.Commit();

          return queue.Id;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetNextActiveStatisticServiceQueue(int queueId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          // Whatever the repository returns for queueId, including null, is handed to
          // ObjectToCompressedBytes before Commit runs.
          StatisticServiceQueue value = RepositoryFactory.Get<IStatisticRepository>(unitOfWork).GetNextActiveStatisticServiceQueue(queueId);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    #endregion





    #region LOG


    public void InsertLogEntry(byte[] logEntry) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          var entry = (LogEntry)PayloadHelper.CompressedBytesToObject(logEntry, GetCompressionType());

          ILogRepository LogRepository = RepositoryFactory.Get<ILogRepository>(unitOfWork);

          LogRepository.Insert(entry);

          unitOfWork.Commit();
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    #endregion





    #region FINGERPRINT


    /// <summary>
    /// The payload is the list of VariantFingerprint objects that the repository returns as active
    /// for the supplier.
    /// </summary>
    public byte[] GetActiveVariantFingerprintIds(int supplierId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IFingerprintRepository fingerprintRepository = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);

          List<VariantFingerprint> value = fingerprintRepository.GetActiveVariantFingerprints(supplierId);
          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    /// <summary>
    /// Resolves the supplier from the address number, profile, client and address type. When no
    /// supplier is found, an empty list is encoded without querying, so the caller always receives
    /// a list. Otherwise the supplier's statistic id and parent sender-group id are used, and
    /// maxCount, loadProcessedDark and clientId are passed through.
    /// </summary>
    public byte[] GetFilesToTrain(int clientId, AddressType addressType, int profileId, string addressNumber, int maxCount, bool loadProcessedDark) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(unitOfWork);

          Supplier supplier = ServiceFactory.Get<ISupplierService>().GetSupplier(addressNumber, profileId, clientId, addressType);
          List<FileLoadFile> queue = supplier == null ? new List<FileLoadFile>()
            : statisticRepository.GetFilesToTrain(supplier.GetSupplierIdForStatisticIfNotSenderGroup(), supplier.GetParentSenderGroupIdForStatistic(), maxCount, loadProcessedDark, clientId);
          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(queue, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    /// <summary>
    /// Decodes a File entity and hands it to the file repository for update inside a committed
    /// transaction.
    /// </summary>
    public void UpdateFile(byte[] file) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          var fileToUpdate = (Learning.Domain.Entities.Files.File)PayloadHelper.CompressedBytesToObject(file, GetCompressionType());

          IFileRepository fileRepository = RepositoryFactory.Get<IFileRepository>(unitOfWork);

          fileRepository.UpdateFile(fileToUpdate);

          unitOfWork.Commit();
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    /// <summary>
    /// Returns the encoded field states that the repository holds for the file id.
    /// </summary>
    public byte[] GetFileFieldStates(int fileId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IFileRepository fileRepository = RepositoryFactory.Get<IFileRepository>(unitOfWork);

          var value = fileRepository.GetFileFieldStates(fileId);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    /// <summary>
    /// Loads the supplier through an ISupplierService bound to the same unit of work, then asks the
    /// supplier repository for that supplier's OCR type.
    /// </summary>
    public byte[] GetSupplierOcrType(int supplierId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          ISupplierService supplierService = ServiceFactory.Get<ISupplierService>(unitOfWork);

          Supplier supplier = supplierService.GetSupplier(supplierId, true);

          ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(unitOfWork);

          SupplierOcrType supplierOcrType = supplierRepository.GetSupplierOcrType(supplier);

          unitOfWork.Commit();

          // Commit runs before this check, so a missing OCR type returns a null array instead of
          // encoded bytes, and callers must handle null.
          if (supplierOcrType == null) {
            return null;
          }

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(supplierOcrType, GetCompressionType());

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    public void UpdateSupplier(byte[] supplier) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          var supplierToUpdate = (Supplier)PayloadHelper.CompressedBytesToObject(supplier, GetCompressionType());

          ISupplierRepository supplierRepository = RepositoryFactory.Get<ISupplierRepository>(unitOfWork);

          supplierRepository.UpdateSupplier(supplierToUpdate);

          unitOfWork.Commit();
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    public byte[] GetFileByArchiveId(string archiveId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IFileRepository fileRepository = RepositoryFactory.Get<IFileRepository>(unitOfWork);

          // Takes only the first file for the archive id. With no file, FirstOrDefault yields
          // null, and that null is what gets encoded.
          var value = fileRepository.GetFilesByArchiveId(archiveId).FirstOrDefault();

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Returns every LearningField of the fingerprint for the given table type, encoded as a list.
    /// </summary>
    public byte[] GetAllLearningFields(int fingerprintId, FieldtableType tableType) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          ILearningFieldRepository fieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

          List<LearningField> value = fieldRepository.GetAllLearningFields(fingerprintId, tableType);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetAllVariantFingerprintIds(int supplierId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IFingerprintRepository fingerprintRepository = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);

          // Returns the VariantFingerprint list from GetAllVariantFingerprintIds, unfiltered by
          // active state here.
          List<VariantFingerprint> value = fingerprintRepository.GetAllVariantFingerprintIds(supplierId);
          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }

    }


    public byte[] GetFingerprint(int id) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IFingerprintRepository fingerprintRepository = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);

          IFingerprint value = fingerprintRepository.GetFingerprint(id);

          unitOfWork.Commit();

          // As in GetSupplierOcrType, a missing fingerprint yields a null array rather than an
          // encoded null.
          if (value == null) {
            return null;
          }

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    /// <summary>
    /// Returns the count directly as an int, without payload encoding.
    /// </summary>
    public int GetCountOfLearningFieldsForFile(FieldtableType tableType, int fileId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          ILearningFieldRepository fieldRepository = RepositoryFactory.Get<ILearningFieldRepository>(unitOfWork);

          int value = fieldRepository.GetCountOfLearningFieldsForFile(tableType, fileId);

          unitOfWork.Commit();

          return value;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetByArchiveId(string archiveId, RecognitionSource source) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IRecognitionDocumentRepository recognitionDocumentRepository = RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork);

          // Fetches the RecognitionDocument for the archive id and the given recognition source.
          RecognitionDocument value = recognitionDocumentRepository.GetByArchiveId(archiveId, source);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetCompletionValueFinal(string archiveId, int fieldId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IResultRepository resultRepository = RepositoryFactory.Get<IResultRepository>(unitOfWork);

          // Fetches the final CompletionValue of one field id within the archive.
          CompletionValue value = resultRepository.GetCompletionValueFinal(archiveId, fieldId);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetRecognitionResults(string archiveId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IResultRepository recognitionResultRepository = RepositoryFactory.Get<IResultRepository>(unitOfWork);

          // Returns all RecognitionResult field results stored for the archive, encoded as a list.
          List<RecognitionResult> value = recognitionResultRepository.GetRecognitionFieldResults(archiveId);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }


    public byte[] GetSenderFreeFormProposalById(string archiveId) {
      try {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction)) {
          IResultRepository resultRepository = RepositoryFactory.Get<IResultRepository>(unitOfWork);

          // GetById is called with the archive id, and its SenderFreeformProposal result is
          // encoded as is.
          SenderFreeformProposal value = resultRepository.GetById(archiveId);

          byte[] returnValue = PayloadHelper.ObjectToCompressedBytes(value, GetCompressionType());

          unitOfWork.Commit();

          return returnValue;
        }
      }
      catch (Exception exception) {
        HandleException(exception);

        throw;
      }
    }

    public int GetCountOfSupplierFingerprintsForFile(int fileId)
    {
      try
      {
        using AutoStopwatch autoStopwatch = _autoStopwatchFactory.Create();
        using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Transaction))
        {
          IFingerprintRepository repository = RepositoryFactory.Get<IFingerprintRepository>(unitOfWork);

          // Returns the repository's count for the file directly as an int.
          int value = repository.GetCountOfSupplierFingerprintsForFile(fileId);

          unitOfWork.Commit();

          return value;
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);

        throw;
      }
    }

    #endregion
  }
}
