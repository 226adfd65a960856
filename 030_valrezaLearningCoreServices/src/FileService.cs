/*
 * Manages the documents used for training. It picks which archive IDs go into a training
 * container, resolves their File rows through EntityCache (checked against the current document
 * revision), and fills each LearningFile with per-field recognition, completion and training data.
 * GetFiles drives loading: GetArchiveIds chooses the IDs, each ID becomes a LearningFile with its
 * Files, cache path, supplier and client, and the file communication then fetches them. Initialize
 * then runs FillStatisticData and FillLearningData for each loaded file, and FillStatisticData
 * ends by choosing the doctype field through SetDoctypeForLearningTool. Most other members wrap
 * one repository call in a committed unit of work, or report whether anything has been trained on
 * a file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.CompletionV2.Common;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using File = valreza.Learning.Domain.Entities.Files.File;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Every repository call here runs inside a unit of work from CreateUnitOfWork, which is
    /// committed before the method returns normally. Other services come either from
    /// ServiceFactory, which shares the unit of work when one is passed, or from the global IoC
    /// kernel, which does not. EntityCache.Files is the shared in-memory store that the File
    /// lookups, InsertFile, DeleteFile and ClearFileCache read and change.
    /// </summary>
    public class FileService : ServiceBase.ServiceBase, IFileService
    {
        /// <summary>
        /// Shared by all instances. Most catch blocks log here and rethrow; SetDoctype only logs a
        /// warning and continues.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileService));

        #region IFileService Members

        /// <summary>
        /// Löscht eine Datei aus dem Trainingslager und der Datenbank
        /// </summary>
        /// <param name="learingFileContainer"></param>
        /// <param name="learningFile"></param>
        /// <param name="profileId"></param>
        public void RemoveFile(LearingFileContainer learingFileContainer, LearningFile learningFile, int profileId)
        {
            // The archive ID is recorded as deleted first. InsertIntoDeletedDocs rethrows on
            // failure, so if that insert fails the file is not unloaded and stays in the
            // container.
            _log.InfoFormat("RemoveFile: {0}", learningFile.ArchiveId);

            //Datei in die Table DeletedDocuments einfügen
            InsertIntoDeletedDocs(learningFile.ArchiveId);

            //Trainingshistorie löschen wenn es die letzte ArchivId aus der Trainingshistorie war.
            UnloadFileFromTraining(learingFileContainer, learningFile, profileId);
        }

        /// <summary>
        /// Removes the file and learningdata of file from training pool. 
        /// The learningdata will be moved to DeletedDocuments.
        /// </summary>
        /// <param name="learingFileContainer"></param>
        /// <param name="learningFile"></param>
        /// <param name="profileId"></param>
        /// <param name="runStatistic">Wenn auf <c>false</c> gesetzt, wird keine Statistik geschrieben</param>
        public void UnloadFileFromTraining(LearingFileContainer learingFileContainer, LearningFile learningFile,
            int profileId, bool runStatistic = true)
        {
            // Contains and Remove use the container's equality for LearningFile. A file that is
            // not in the container is ignored, and no event or statistic entry is produced for it.
            if (learingFileContainer.Files.Contains(learningFile))
            {
                learingFileContainer.Files.Remove(learningFile);
                // Raised after the Remove, so Files no longer holds the file when handlers run.
                learingFileContainer.OnRemovedFile(learningFile);
                // A statistic entry is queued only when the file has a supplier and runStatistic
                // is true. UnloadFilesFromTrainingForSuppliers passes false, so bulk unloads queue
                // nothing.
                if (learningFile.Supplier != null && runStatistic)
                {
                    // The action type depends on whether the supplier is a sender group. The
                    // supplier's customer number, the file's client and the profile go into the
                    // queue entry.
                    ActionType actType = learningFile.Supplier.IsSenderGroup
                        ? ActionType.EarlyUnloadTrainingForSenderGroup
                        : ActionType.EarlyUnloadTraining;

                    // Resolved from the global kernel, so the statistic queue insert does not
                    // share a unit of work with this class.
                    var resolver = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    resolver.InsertStatisticServiceQueueForEarlyTraining(learningFile.Supplier.CustomerSupplierNumber,
                        learningFile.ClientId, profileId, actType);
                }
            }
        }

        /// <summary>
        /// Führt das Hinzufügen einer LearningFile zum Trainingspool durch und
        /// feuert das Event AddedFile
        /// </summary>
        /// <param name="learingFileContainer"></param>
        /// <param name="learningFile"></param>
        public void AddFile(LearingFileContainer learingFileContainer, LearningFile learningFile)
        {
            // Adding a file that is already in the container does nothing and raises no AddedFile
            // event, so handlers see each file at most once per stay.
            if (!learingFileContainer.Files.Contains(learningFile))
            {
                learingFileContainer.Files.Add(learningFile);
                learingFileContainer.OnAddedFile(learningFile);
            }
        }

        /// <summary>
        /// Sets Relevant on every FieldProcessingData already in learningFile.Fields. Entries added
        /// to Fields afterwards keep their own Relevant value.
        /// </summary>
        public void InitializeRelevantFields(LearningFile learningFile, Profile profile)
        {
            foreach (var fieldProcessingData in learningFile.Fields.Values)
            {
                fieldProcessingData.Relevant = true;
            }
        }

        /// <summary>
        /// Adds a FieldProcessingData for each doctype field of the profile that
        /// learningFile.Fields lacks, and fills its completion text from the final results for the
        /// archive ID. Existing entries are left as they are. Any failure after the profile check
        /// is only logged as a warning, so the caller continues with whatever entries were added
        /// before the error.
        /// </summary>
        public void SetDoctype(LearningFile learningFile, Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    // A profile without doctype IDs skips the lookup but still commits the unit of
                    // work.
                    if (profile.DoctypeIds.Any())
                    {
                        var resultService = ServiceFactory.Get<IResultService>(unitOfWork);
                        var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);
                        List<Field> possibleDoctypes = fieldService.GetDoctypeFieldsForProfile(profile);

                        foreach (var field in possibleDoctypes)
                        {
                            if (!learningFile.Fields.ContainsKey(field.Id))
                            {
                                var neu = new FieldProcessingData();
                                neu.FieldId = field.Id;
                                neu.FieldResultsSupplier = new List<RecognitionResult>();
                                // The entry goes into Fields before the completion lookup. If that
                                // lookup fails, the entry stays without a completion value and the
                                // warning path runs.
                                learningFile.Fields.Add(field.Id, neu);
                                CompletionValue completion = resultService.GetCompletionValueFromFinalResults(learningFile.ArchiveId, neu.FieldId);
                                neu.CompletionValue = completion.Text;
                            }
                        }
                    }
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        public LearningFileState GetFileState(LearningFile learningFile, LearningToolAction range,
            TrainControlMode trainControlMode)
        {
            // The state depends only on SomethingTrainedOnFile for the given mode. A true answer
            // gives Trained; anything else gives NewFile.
            return SomethingTrainedOnFile(learningFile, trainControlMode) ? LearningFileState.Trained : LearningFileState.NewFile;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="learningFile"></param>
        /// <param name="learningMode"></param>
        /// <returns><c>true</c> wenn eine der Dateien bereits trainiert wurde, ansonsten <c>false</c></returns>
        public bool SomethingTrainedOnFile(LearningFile learningFile, TrainControlMode learningMode)
        {
            // Checks each physical File of the learning file in turn. It returns true at the first
            // file that has any learning field in the table for the mode, any supplier
            // fingerprint, or any trained line item. An empty Files list gives false.
            if (learningFile == null) throw new ArgumentNullException("learningFile");

            foreach (var file in learningFile.Files)
            {
                int fileId = file.Id;

                // Resolved inside the loop. A mode other than Learning or LearningCloud throws
                // NotSupportedException on the first file, but not when Files is empty.
                FieldtableType type = GetFieldtableType(learningMode);

                var fieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                int count = fieldService.GetCountOfLearningFieldsForFile(type, fileId);

                if (count > 0)
                {
                    return true;
                }

                var fpService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                count = fpService.GetCountOfSupplierFingerprintsForFile(fileId);

                if (count > 0)
                {
                    return true;
                }

                var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                count = lineItemService.GetCountOfTrainedLineItemsForFile(fileId);

                if (count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the two learning modes to their field tables. Every other TrainControlMode value is
        /// rejected with NotSupportedException, carrying the mode's name as the message.
        /// </summary>
        private static FieldtableType GetFieldtableType(TrainControlMode learningMode)
        {
            FieldtableType type;
            if (learningMode == TrainControlMode.Learning)
            {
                type = FieldtableType.Learning;
            }
            else if (learningMode == TrainControlMode.LearningCloud)
            {
                type = FieldtableType.LearningCloud;
            }
            else
            {
                throw new NotSupportedException(learningMode.ToString() ?? "");
            }

            return type;
        }

        /// <summary>
        /// Rebuilds the three Existing* dictionaries on the File from the database.
        /// recFromLearningTool true selects the GetAll* repository variants, false the plain ones;
        /// both branches fill the dictionaries the same way. A saved file (Id &gt; 0) is required.
        /// </summary>
        public void FillLearningData(File file, Profile profile, bool recFromLearningTool)
        {
            if (file == null) throw new ArgumentNullException("file");
            if (file.Id <= 0) throw new ArgumentOutOfRangeException("file", file.Id, "FileId must be bigger than 0");

            DebugCTTools.WriteLine4Debug(
                "FillLearningData for " + file.ArchiveId + " - " + file.Originalfilename,
                evenInProduction: true);

            List<CacheField> existingCachFields;
            List<LearningField> existingLearningFields;
            List<LearningField> existingLearningFieldsCloud;

            using (var unitOfWork = CreateUnitOfWork())
            {
                var cacheFieldService = ServiceFactory.Get<ICacheFieldService>(unitOfWork);
                var learningFieldService = ServiceFactory.Get<ILearningFieldService>(unitOfWork);
                var fieldService = ServiceFactory.Get<IFieldService>(unitOfWork);

                var fieldInternalNames = InternalNameFieldMapper.GetMultiTrainingFieldNames();

                // Turns the multi-training internal names into field IDs. Membership in this list
                // decides whether AddExisting* keeps several entries per field ID or replaces the
                // stored list with the newest row.
                var multiFieldIds = fieldInternalNames
                    .Select(internalName => fieldService.GetFieldByInternalName(internalName)) //alle Felder, die mehrfach trainiert werden dürfen/können
                    .Select(f => f.Id).ToList();

                // New dictionaries replace any earlier contents, so repeated calls for the same
                // File do not pile up entries.
                file.ExistingCacheFields = new Dictionary<int, List<CacheField>>();
                file.ExistingLearningFields = new Dictionary<int, List<LearningField>>();
                file.ExistingLearningFieldsCloud = new Dictionary<int, LearningField>();

                if (recFromLearningTool)
                {
                    existingCachFields = cacheFieldService.GetAllCacheFields(file.Id);

                    foreach (var cacheField in existingCachFields)
                    {
                        AddExistingCacheField(file, multiFieldIds, cacheField);
                    }

                    existingLearningFields = learningFieldService.GetAllLearningFieldsByFile(file.Id, FieldtableType.Learning);
                   
                    foreach (var learningField in existingLearningFields)
                    {
                        AddExistingLearningFields(file, multiFieldIds, learningField);
                    }
                    
                    existingLearningFieldsCloud = learningFieldService.GetAllLearningFieldsByFile(file.Id, FieldtableType.LearningCloud);

                    foreach (var learningField in existingLearningFieldsCloud)
                    {
                        // Cloud learning fields keep one entry per field ID. A later row with the
                        // same FieldId overwrites the earlier one, whatever the multi-field list
                        // says.
                        file.ExistingLearningFieldsCloud[learningField.FieldId] = learningField;
                    }

                }
                else
                {
                    existingCachFields = cacheFieldService.GetCacheFields(file.Id);

                    foreach (var cacheField in existingCachFields)
                    {
                        AddExistingCacheField(file, multiFieldIds, cacheField);
                    }

                    existingLearningFields = learningFieldService.GetLearningFieldsByFile(file.Id, FieldtableType.Learning);
                   
                    foreach (var learningField in existingLearningFields)
                    {
                        AddExistingLearningFields(file, multiFieldIds, learningField);
                    }
                    
                    existingLearningFieldsCloud = learningFieldService.GetLearningFieldsByFile(file.Id, FieldtableType.LearningCloud);

                    foreach (var learningField in existingLearningFieldsCloud)
                    {
                        file.ExistingLearningFieldsCloud[learningField.FieldId] = learningField;
                    }
                }

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Groups learning fields by FieldId. For a multi-training field that already has a list,
        /// the row is appended unless an equal one is already there. In every other case, a
        /// one-element list replaces whatever was stored. Example: rows A then B with FieldId 7,
        /// where 7 is not a multi field, leave only [B]; if 7 is a multi field, they leave [A, B].
        /// </summary>
        private static void AddExistingLearningFields(File file, List<int> multiFieldIds, LearningField learningField)
        {
            //wenn es in darf es mehrmals vorkommen und es wurde das FieldTypeEnum bereits in der ExistingLearningFields Auflistung aufgenommen
            if (multiFieldIds.Contains(learningField.FieldId) &&
                file.ExistingLearningFields.ContainsKey(learningField.FieldId))
            {
                //Dann packe das LearningField dem bestehenden FieldTypeEnum hinzu
                var list = file.ExistingLearningFields[learningField.FieldId];

                if (!list.Any(x => x.Equals(learningField)))
                    list.Add(learningField);

                file.ExistingLearningFields[learningField.FieldId] = list;
            }
            else
            {
                //Ansonsten erstellt eine neue Liste an LearningFields anhand des FieldTypeEnum
                var list = new List<LearningField>();
                list.Add(learningField);
                file.ExistingLearningFields[learningField.FieldId] = list;
            }
        }

        /// <summary>
        /// Same grouping rule as AddExistingLearningFields, applied to cache fields and
        /// ExistingCacheFields.
        /// </summary>
        private static void AddExistingCacheField(File file, List<int> multiFieldIds, CacheField cacheField)
        {
            //wenn es in darf es mehrmals vorkommen und es wurde das FieldTypeEnum bereits in der ExistingCacheFields Auflistung aufgenommen
            if (multiFieldIds.Contains(cacheField.FieldId) && file.ExistingCacheFields.ContainsKey(cacheField.FieldId))
            {
                //Dann packe das LearningField dem bestehenden FieldTypeEnum hinzu
                var list = file.ExistingCacheFields[cacheField.FieldId];

                if (!list.Any(x => x.Equals(cacheField)))
                    list.Add(cacheField);

                file.ExistingCacheFields[cacheField.FieldId] = list;
            }
            else
            {
                //Ansonsten erstellt eine neue Liste an LearningFields anhand des FieldTypeEnum
                file.ExistingCacheFields[cacheField.FieldId] = new List<CacheField>() { cacheField };
            }
        }

        /// <summary>
        /// Records the archive ID in the deleted-documents table. A null or empty ID is rejected
        /// with ArgumentNullException, and database errors are logged and rethrown.
        /// </summary>
        public void InsertIntoDeletedDocs(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.InsertDeletedDocument(archiveId);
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
        /// Counterpart of InsertIntoDeletedDocs, with the same validation and error handling.
        /// RemoveFile does not call it.
        /// </summary>
        public void RemoveFromDeletedDocuments(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.RemoveDeletedDocument(archiveId);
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
        /// Liefert die ArchivId der einzuladenden/einzutragenden Dateien.
        /// </summary>
        /// <param name="fileFilterCollection"></param>
        /// <returns></returns>
        public List<FileLoadFile> GetArchiveIds(FileFilterCollection fileFilterCollection)
        {
            // Returns the archive IDs to load for training. Explicit IDs in the filter bypass
            // every other rule; otherwise the statistic service chooses, capped by the profile's
            // training file count.
            if (fileFilterCollection == null) throw new ArgumentNullException("fileFilterCollection");

            _log.DebugFormat("ClientId: {0} Adresstype: {1} MaxCountAll: {2}", fileFilterCollection.ClientId,
                fileFilterCollection.AddressType, fileFilterCollection.MaxCountAll);

            var fileLoadFiles = new List<FileLoadFile>();

            // Explicit archive IDs win. Each ID becomes a FileLoadFile stamped with the current
            // time and the filter's client, in the given order and including duplicates.
            // MaxCountAll is neither read nor overwritten on this path.
            if (fileFilterCollection.ArchiveIds != null && fileFilterCollection.ArchiveIds.Count > 0)
            {
                var files = new List<FileLoadFile>();
                foreach (var archiveId in fileFilterCollection.ArchiveIds)
                {
                    var neu = new FileLoadFile(archiveId, DateTime.Now, fileFilterCollection.ClientId);
                    files.Add(neu);
                }
                return files;
            }

            // The supplier stays null for address types other than Sender and SenderGroup, and
            // GetFilesToTrain receives that null. Both listed types look up the same SupplierId.
            Supplier supplier = null;
            var supplierService = ServiceFactory.Get<ISupplierService>();
            if (fileFilterCollection.AddressType == AddressType.SenderGroup)
            {
                supplier = supplierService.GetSupplier(fileFilterCollection.SupplierId);
            }
            else if (fileFilterCollection.AddressType == AddressType.Sender)
            {
                supplier = supplierService.GetSupplier(fileFilterCollection.SupplierId);
            }

            var profileService = ServiceFactory.Get<IProfileService>();
            Profile profile = profileService.GetById(fileFilterCollection.ProfileId);
            // Overwrites the caller's MaxCountAll with the profile's STATISTIC_FILECOUNT_TRAINING
            // setting, defaulting to 20. GetFiles reads this overwritten value on the same filter
            // object to cap how many learning files it builds.
            fileFilterCollection.MaxCountAll = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_TRAINING, 20);

            var statisticService = ServiceFactory.Get<IStatisticService>();
            fileLoadFiles = statisticService.GetFilesToTrain(supplier, fileFilterCollection.ClientId, fileFilterCollection.ProfileId, fileFilterCollection.MaxCountAll);

            return fileLoadFiles;
        }

        /// <summary>
        /// Raised by GetFiles when no new files are found. A handler can then allow reloading
        /// already trained files, or set Cancel to abort.
        /// </summary>
        public event FileLoadingNeedUserReactionEventHandler FileLoadingNeedUserReaction;

        /// <summary>
        /// Returns true only when a handler is attached and Cancel is still false after it runs.
        /// With no subscriber it returns false, which makes GetFiles throw
        /// TrainLoadingAbortedException.
        /// </summary>
        private bool OnFileLoadingNeedUserReaction()
        {
            if (FileLoadingNeedUserReaction != null)
            {
                FileLoadingNeedUserReactionEventArgs e = new FileLoadingNeedUserReactionEventArgs();
                FileLoadingNeedUserReaction(this, e);
                return !e.Cancel;
            }

            return false;
        }

        /// <summary>
        /// Gets the files.
        /// 
        /// </summary>
        /// <param name="filterCollection">The filter collection.</param>
        /// <param name="fileCommunication">The file communication.</param>
        /// <param name="archiveConnection"></param>
        /// <param name="ocrType">Type of the OCR.</param>
        /// <param name="fileRequestResult"></param>
        /// <returns>LearingFileContainer for the specific filters.</returns>
        /// <exception cref="ArgumentNullException">Values cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Values are out of range.</exception>
        public LearingFileContainer GetFiles(FileFilterCollection filterCollection, IFileCommunication fileCommunication,
            IArchiveConnection archiveConnection, OcrType ocrType, out FileRequestResult fileRequestResult)
        {
            if (filterCollection == null) throw new ArgumentNullException("filterCollection");
            if (fileCommunication == null) throw new ArgumentNullException("fileCommunication");

            try
            {
                // Uses an explicit MSSQL unit of work, which the supplier, profile and statistic
                // services share. Services resolved from the kernel below run outside it.
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Mssql, null))
                {
                    var supplierService = ServiceFactory.Get<ISupplierService>(unitOfWork);
                    var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);

                    List<FileLoadFile> filesToTrain = GetArchiveIds(filterCollection);

                    List<LearningFile> learningFiles = new List<LearningFile>();

                    _log.DebugFormat("Count of ArchiveIds to load: {0}", filesToTrain.Count);

                    // Looked up once for the whole batch, preferring the sender group when one
                    // exists. When it returns a supplier, every learning file gets it; otherwise
                    // the supplier is resolved per archive ID through the document service.
                    Supplier senderGroup = supplierService.GetSupplier(filterCollection.SupplierId, senderIsSenderGroupForFilesIfAvailable: true);

                    bool resetTankToTrained = false;
                    bool resetedTankToTrained = false;
                    // No new files: the user-reaction handler decides between the already trained
                    // files of this client and supplier (marking the result JustFromTraining) and
                    // aborting with a translated message.
                    if (filesToTrain.Count == 0)
                    {
                        if (OnFileLoadingNeedUserReaction())
                        {
                            //neues laden von trainierten Daten zulassen.
                            var statisticService = ServiceFactory.Get<IStatisticService>(unitOfWork);
                            filesToTrain = statisticService.GetTrainedFiles(filterCollection.ClientId, filterCollection.SupplierId);
                            resetTankToTrained = true;
                        }
                        else
                        {
                            var resolver = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                            throw new TrainLoadingAbortedException(
                                resolver.Translate(TranslationKeys.Abgebrochen), null,
                                AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.EnableLogExceptionForEventLog);
                        }
                    }

                    // Checked again because the trained-files fallback can also be empty.
                    // ThrowExNoFilesToTrain always throws, so the loop below never sees an empty
                    // list.
                    if (filesToTrain.Count == 0)
                    {
                        _log.Error("FileLoadFiles Result is empty!");
                        ThrowExNoFilesToTrain();
                    }

                    foreach (var fileToTrain in filesToTrain)
                    {
                        //was anderes als eine neue LearningFile ist sie sicher nicht mehr
                        var learningFile = new LearningFile()
                        {
                            ArchiveId = fileToTrain.ArchiveId,
                            ClientId = filterCollection.ClientId
                        };

                        // Reuses the stored File rows, which also refreshes EntityCache against
                        // the current revision. Only when none exist are File objects built from
                        // the document service's files; those are not written to the database
                        // here.
                        learningFile.Files = GetFilesByArchiveId(learningFile.ArchiveId);

                        if (!learningFile.Files.Any())
                        {//falls die ArchiveId komplett neu ist, erstelle dazu die Files anhand des DocumentService
                            learningFile.Files = CreateFiles(learningFile.ArchiveId, filterCollection.ProfileId);
                        }

                        // The path is built from ArchiveId and FilesRevision under the process
                        // cache directory, which is created if it is missing.
                        learningFile.Filepath = CreateFilePath(learningFile);

                        if (senderGroup != null)
                        {
                            learningFile.Supplier = senderGroup;
                        }
                        else
                        {
                            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                            learningFile.Supplier = documentService.GetSupplierByArchiveId(learningFile.ArchiveId, filterCollection.ProfileId);
                        }

                        // A negative ClientId here means the filter itself carried a negative
                        // client. The document service is asked next; if it also answers negative,
                        // the ID of the only client is used when exactly one exists, and otherwise
                        // the value stays negative.
                        if (learningFile.ClientId < 0)
                        {
                            learningFile.ClientId = filterCollection.ClientId;
                        }

                        if (learningFile.ClientId < 0)
                        {
                            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                            learningFile.ClientId = documentService.GetClientIdByArchiveId(learningFile.ArchiveId, filterCollection.ProfileId);

                            if (learningFile.ClientId < 0)
                            {//falls es nur eine Client gibt, die für alle Profile verwendet wird, einfach verwenden
                                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                                List<Client> clients = clientService.GetClients();
                                if (clients.Count == 1)
                                {
                                    learningFile.ClientId = clients.Single().Id;
                                }
                            }
                        }

                        learningFiles.Add(learningFile);

                        // A MaxCountAll of zero or less means no cap; otherwise the loop stops
                        // once that many files are built. Example: with the default setting of 20
                        // and 35 archive IDs, 20 learning files are built and the remaining 15 are
                        // never resolved.
                        if (filterCollection.MaxCountAll > 0 && learningFiles.Count >= filterCollection.MaxCountAll)
                        {
                            break;
                        }
                    }

                    if (learningFiles.Count == 0)
                    {
                        _log.Error("LearningFiles Result is empty!");
                        ThrowExNoFilesToTrain();
                    }

                    Profile profile = profileService.GetById(filterCollection.ProfileId);

                    // The file communication fetches the documents and fills fileRequestResult. An
                    // empty ArchiveIds list in its result is treated the same as having no files
                    // to train.
                    var result = fileCommunication.RequestLearningFiles(profile, learningFiles, archiveConnection, out fileRequestResult);

                    if (result.ArchiveIds.Any() == false)
                    {
                        _log.Error("RequestFiles Result is empty!");
                        ThrowExNoFilesToTrain();
                    }

                    // Tells callers whether the container came from the trained-files fallback
                    // rather than from new files.
                    result.JustFromTraining = resetTankToTrained;
                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (NoFilesToTrainExceptions)
            {
                // The two expected domain exceptions pass through without logging; every other
                // exception is logged before it is rethrown.
                throw;
            }
            catch (TrainLoadingAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Example: cache directory dir, ArchiveId A1 and FilesRevision 3 give dir/A1/3. Only the
        /// base directory is created; the archive and revision subfolders are not.
        /// </summary>
        public string CreateFilePath(LearningFile learningFile)
        {
            string dir = GetFileCacheDir();

            var filepath = Path.Combine(dir, learningFile.ArchiveId, learningFile.FilesRevision.ToString());
            return filepath;
        }

        /// <summary>
        /// Creates the process cache directory on demand, so callers can rely on it existing once
        /// the path is returned.
        /// </summary>
        private string GetFileCacheDir()
        {
            var pathToSave = CaptureThisPathHelper.GetFileCacheDirectoryForProcess();

            if (!Directory.Exists(pathToSave))
            {
                Directory.CreateDirectory(pathToSave);
            }
            return pathToSave;
        }

        /// <summary>
        /// Translates the message and throws NoFilesToTrainExceptions with event-log logging
        /// enabled. It does not return, so no code after a call to it runs.
        /// </summary>
        private static void ThrowExNoFilesToTrain()
        {
            var resolver = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            var message =
                resolver.Translate(
                    TranslationKeys.Keine_Dateien_zum_Trainieren );
            throw new NoFilesToTrainExceptions(message, null, AF.Common.Exceptionhandling.ExceptionHandlers.ExceptionHandlingDefaultActions.EnableLogExceptionForEventLog);
        }

        /// <summary>
        /// Builds one unsaved File per document file of the archive ID. Id stays at its default,
        /// and the document file name fills both Filename and Originalfilename.
        /// </summary>
        private static List<File> CreateFiles(string archiveId, int profileId)
        {
            var service = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var result = service.GetDocumentFiles(archiveId);

            var files = new List<File>();
            foreach (var documentFile in result)
            {
                var file = new File()
                {
                    ArchiveId = archiveId,
                    ProfileId = profileId,
                    EntryDate = DateTime.Now,
                    DocumentFileRowId = documentFile.RowId,
                    Filename = documentFile.DocumentFileName,
                    Originalfilename = documentFile.DocumentFileName
                };
                files.Add( file);
            }

            return files;
        }

        /// <summary>
        /// Reads the cache first, then the MSSQL repository. A found file is cached under its Id; a
        /// missing one returns null without caching anything. Unlike the archive-ID lookups, no
        /// revision check is done here.
        /// </summary>
        public File GetFile(int fileId)
        {
            if (fileId <= 0) throw new ArgumentOutOfRangeException("fileId");

            try
            {
                if (EntityCache.Files.ContainsKey(fileId))
                {
                    return EntityCache.Files[fileId];
                }

                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Mssql, null))
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    File file = repo.GetFile(fileId);

                    if (file == null)
                    {
                        unitOfWork.Commit();
                        return null;
                    }

                    EntityCache.Files.AddOrReplace( file.Id, file);

                    unitOfWork.Commit();
                    return file;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Liefert das File mit der angegebenen ArchiveId zurück oder <c>null</c>.
        /// Der Code holt sich die Dokumentenrevision ausserhalb des UOW um die SPs nicht unnötig zu blockieren.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="documentFileRowId"></param>
        /// <returns></returns>
        public File GetFileByArchiveId(string archiveId, Guid documentFileRowId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            // The revision is read before any unit of work opens. It is used both to validate a
            // cached entry and to stamp a freshly loaded one.
            int revision = documentService.GetRevision(archiveId);

            // A cached file that matches both the archive ID and the document file row is returned
            // only while its Revision equals the current document revision. Otherwise it is
            // evicted and reloaded below.
            if (EntityCache.Files.Any(c => c.Value.ArchiveId == archiveId && c.Value.DocumentFileRowId.Equals(documentFileRowId)))
            {
                var file = EntityCache.Files.FirstOrDefault(c => c.Value.ArchiveId == archiveId && c.Value.DocumentFileRowId.Equals(documentFileRowId)).Value;
                if (file.Revision == revision)
                {
                    return file;
                }

                //invalidate
                EntityCache.Files.Remove(file.Id);
            }

            try
            {
                // Uses the WorkflowPartner unit of work type rather than MSSQL for the file
                // lookup.
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.WorkflowPartner, null))
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    File file = repo.GetFileByArchiveId(archiveId, documentFileRowId);

                    if (file == null)
                    {
                        unitOfWork.Commit();
                        return null;
                    }
                    // Revision is set only in memory, so the next call can compare the cached
                    // entry against the document service.
                    file.Revision = revision;
                    EntityCache.Files.AddOrReplace(file);
                    unitOfWork.Commit();
                    return file;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Liefert alle Files mit der angegebenen ArchiveId zurück oder <c>null</c>.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <returns></returns>
        public List<File> GetFilesByArchiveId(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            int revision = documentService.GetRevision(archiveId);

            // The cached entries for an archive are taken as the whole set: they are returned when
            // every one carries the current revision. If any revision differs, all cached files of
            // that archive are evicted and the set is reloaded.
            if (EntityCache.Files.Any(c => c.Value.ArchiveId == archiveId))
            {
                var files = EntityCache.Files.Where(c => c.Value.ArchiveId == archiveId).Select(c => c.Value).ToList();

                if (files.All(f => f.Revision == revision))
                {
                    return files;
                }

                foreach (File file in files)
                {
                    //invalidate
                    EntityCache.Files.Remove(file.Id);
                }
            }

            try
            {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.WorkflowPartner, null))
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    List<File> files = repo.GetFilesByArchiveId(archiveId);

                    // A null repository result goes back to the caller as null. LoadFile handles
                    // that case by creating a placeholder File.
                    if (files == null)
                    {
                        unitOfWork.Commit();
                        return null;
                    }

                    // Every loaded file is stamped with the revision read earlier and then cached,
                    // so the revision check above can pass on the next call.
                    files.ForEach(f => f.Revision = revision);
                    files.ForEach(f => EntityCache.Files.AddOrReplace(f));
                    unitOfWork.Commit();

                    return files;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns all file rows from the repository. It neither reads nor fills EntityCache.
        /// </summary>
        public List<File> GetFiles()
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    var visuentSourceFiles = repo.GetFiles();
                    unitOfWork.Commit();
                    return visuentSourceFiles;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Only stored files (Id &gt; 0) can be updated; others get a translated
        /// InvalidOperationException. EntityCache is not updated here.
        /// </summary>
        public void UpdateFile(File file)
        {
            if (file == null) throw new ArgumentNullException("file");

            var resolver = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            if (file.Id <= 0)
                throw new
                    InvalidOperationException(
                resolver.Translate(TranslationKeys.Datei_bereits_vorhanden, "Datei bereits vorhanden"));

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.UpdateFile(file);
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
        /// A file with Id &gt; 0 is treated as already stored and rejected with
        /// OperationCanceledException. After the repository insert, the file is cached under its Id
        /// as it stands at that point.
        /// </summary>
        public void InsertFile(File file)
        {
            if (file == null) throw new ArgumentNullException("file");

            if (file.Id > 0)
            {
                var resolver = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                throw new OperationCanceledException(
                    resolver.Translate(TranslationKeys.Datei_bereits_in_DB_vorhanden,
                        "Die Datei ist bereits in der Datenbank vorhanden."));
            }

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.InsertFile(file);
                    EntityCache.Files.AddOrReplace(file.Id, file);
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
        /// Evicts the file from the cache before the deletes. The file's field state rows are
        /// removed before the file row. If a repository call fails, the entry stays evicted and the
        /// next lookup reloads it.
        /// </summary>
        public void DeleteFile(File file)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);

                    EntityCache.Files.Remove(file.Id);

                    repo.DeleteFileFieldStateByFile(file.Id);
                    repo.DeleteFile(file);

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
        /// Liefert die Anzahl der Dokumente zurück, die im ProfileExplorer angezeigt werden
        /// </summary>
        /// <param name="learningFieldIds"></param>
        /// <returns></returns>
        public int GetDocCount(List<int> learningFieldIds)
        {
            // An empty list is rejected like null, both with ArgumentNullException.
            if (learningFieldIds == null || learningFieldIds.Count <= 0)
                throw new ArgumentNullException("learningFieldIds");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    var count = repo.GetDocumentCount(learningFieldIds);
                    unitOfWork.Commit();
                    return count;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Drops every cached File, so the next GetFile and archive-ID lookups go to the database
        /// again.
        /// </summary>
        public void ClearFileCache()
        {
            EntityCache.Files.Clear();
        }

        /// <summary>
        /// An empty input list returns null, not an empty list, and makes no database call. A null
        /// list throws.
        /// </summary>
        public List<string> GetProcessedDocuments(List<string> list)
        {
            if (list == null) throw new ArgumentNullException("list");

            try
            {
                if (list.Count > 0)
                {
                    using (var unitOfWork = CreateUnitOfWork())
                    {
                        var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                        var result = repo.GetProcessedDocs(list);
                        unitOfWork.Commit();
                        return result;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fills the LearnFields data from each files. Also sets the DoctypeofFile for the LearningFile, which is needed for the STATE of a LearningFile 
        /// </summary>
        /// <param name="learingFileContainer"></param>
        /// <param name="profile"></param>
        /// <param name="useWorkflow"></param>
        /// <param name="fingerprintId">Die Fingerprint Id</param>
        /// <exception cref="ArgumentNullException">Values are null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Values are out of range.</exception>
        public void Initialize(LearingFileContainer learingFileContainer, Profile profile, bool useWorkflow, int fingerprintId)
        {
            // Does nothing when the header QS config is inactive or workflow mode is on. Otherwise
            // the header connection stays open for the whole loop and is closed in the finally
            // block.
            if (!profile.QsConfig.HeaderConfig.Active) return;
            if (useWorkflow) return; //DataTables wurden bereits von ExportService gekapselt

            profile.QsConfig.HeaderConfig.Connection.OpenConnection();

            var possibleDoctypesForProfile = new List<Doctype>();
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            // Doctype IDs that cannot be found are logged and skipped, so the list can be shorter
            // than profile.DoctypeIds.
            foreach (var doctypeId in profile.DoctypeIds)
            {
                try
                {
                    var doctype = doctypeService.GetDoctype(doctypeId);
                    possibleDoctypesForProfile.Add(doctype);
                }
                catch (EntityNotFoundException ex)
                {
                    _log.Error(ex);
                }
            }

            try
            {
                foreach (var learningFile in learingFileContainer.Files)
                {
                    // Statistic data is filled before learning data, with no recognition document.
                    // Tables keep their earlier values, and exported results come from the stored
                    // recognition results or completion-based fallbacks.
                    FillStatisticData(learningFile, profile, null, useWorkflow, possibleDoctypesForProfile, fingerprintId);
                    // recFromLearningTool is true here, so FillLearningData uses the GetAll*
                    // repository variants.
                    FillLearningData(learningFile.File, profile, true);
                }
            }
            finally
            {
                // This close is reached even if a file throws above.
                profile.QsConfig.HeaderConfig.Connection.Close();
            }
        }

        /// <summary>
        /// Lädt die Statistikdaten einer Datei und vereinigt sie in Form von FieldProcessingData eines LearningFile Objektes.
        /// </summary>
        /// <param name="learningFile"></param>
        /// <param name="profile"></param>
        /// <param name="recognitionDocument"></param>
        /// <param name="useWorkflow"></param>
        /// <param name="doctypesForProfile"></param>
        /// <param name="fingerprintId">FingerprintId.</param>
        /// <exception cref="ArgumentNullException">Values are null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Values are out of range.</exception>
        public void FillStatisticData(LearningFile learningFile, Profile profile, RecognitionDocument recognitionDocument,
            bool useWorkflow, List<Doctype> doctypesForProfile, int fingerprintId)
        {
            // Rebuilds learningFile.Fields with one FieldProcessingData per relevant profile
            // field. Each entry combines the recognition document's final and possible results
            // with stored recognition and completion values. The method then chooses the doctype
            // field.
            if (profile == null) throw new ArgumentNullException("profile");
            if (learningFile == null) throw new ArgumentNullException("learningFile");
            if (string.IsNullOrEmpty(learningFile.ArchiveId)) throw new ArgumentNullException("ArchiveId");

            var swZT = Stopwatch.StartNew();

            DebugCTTools.WriteLine4Debug(
                "FillStatisticData for " + learningFile.ArchiveId + " started",
                evenInProduction: true);

            if (recognitionDocument != null)
            {
                // Tables are sorted by recognition source into dictionaries keyed by TableId, and
                // the first table for an ID wins. The cloud, supplier, database and script
                // dictionaries are recreated here, while the XML default-mapping and XML training
                // dictionaries are used as they already exist on learningFile.
                learningFile.Tables = recognitionDocument.DataTables;
                learningFile.ValueRowsByInternalNameOfField = recognitionDocument.ValueRowsByInternalNameOfField;
                learningFile.CloudTables = new Dictionary<int, LineItemDataTable>();
                learningFile.SupplierTables = new Dictionary<int, LineItemDataTable>();
                learningFile.DatabaseTables = new Dictionary<int, LineItemDataTable>();
                learningFile.ScriptTables = new Dictionary<int, LineItemDataTable>();

                foreach (var table in recognitionDocument.DataTables)
                {
                    if (table.RecognitionSource == RecognitionSource.Supplier)
                    {
                        if (!learningFile.SupplierTables.ContainsKey(table.TableId))
                            learningFile.SupplierTables.Add(table.TableId, table);
                    }
                    else if (table.RecognitionSource == RecognitionSource.Script)
                    {
                        if (!learningFile.ScriptTables.ContainsKey(table.TableId))
                            learningFile.ScriptTables.Add(table.TableId, table);
                    }
                    else if (table.RecognitionSource == RecognitionSource.XmlDefaultMapping)
                    {
                        if (!learningFile.XmlDefaultMappingTables.ContainsKey(table.TableId))
                            learningFile.XmlDefaultMappingTables.Add(table.TableId, table);
                    }
                    else if (table.RecognitionSource == RecognitionSource.XmlTraining)
                    {
                        if (!learningFile.XmlTrainingTables.ContainsKey(table.TableId))
                            learningFile.XmlTrainingTables.Add(table.TableId, table);
                    }
                    else if (table.RecognitionSource.IsDatabase())
                    {
                        if (!learningFile.DatabaseTables.ContainsKey(table.TableId))
                            learningFile.DatabaseTables.Add(table.TableId, table);
                    }
                    else
                    {
                        // Tables from any other source are logged and not stored in any
                        // dictionary.
                        _log.ErrorFormatOrConsole($"Unknown Source {table.RecognitionSource} for Table: {table.TableName}");
                    }
                }
            }

            // Fields are replaced, not merged, so entries from an earlier call are dropped before
            // the profile's fields are loaded.
            learningFile.Fields = new Dictionary<int, FieldProcessingData>();
            learningFile.SupplierFreeFormCorrect = false;

            using (var unitOfWork = CreateUnitOfWork())
            {
                var resultService = ServiceFactory.Get<IResultService>(unitOfWork);
                var statisticService = ServiceFactory.Get<IStatisticService>(unitOfWork);
                var profileService = ServiceFactory.Get<IProfileService>(unitOfWork);
                List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);

                // Outside workflow mode, completion data is imported before the results and
                // completion values are read, so those reads see the import.
                if (!useWorkflow)
                    statisticService.ImportCompletionData(learningFile.ArchiveId, profile);

                var recognitionResults = resultService.GetRecognitionFieldResults(learningFile.ArchiveId);
                DebugCTTools.WriteLine4Debug(
                    $"GetRecognitionFieldResults({learningFile.ArchiveId}) -> {recognitionResults.Count} Results",
                    evenInProduction: true);
                // ToDictionary needs unique FieldIds; a duplicate FieldId among the final
                // completion values throws ArgumentException.
                var completionValues =
                    resultService.GetCompletionValuesFromFinalResults(learningFile.ArchiveId).ToDictionary(x => x.FieldId);

                for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++)
                {
                    Field field = fields[fieldIndex];
                    var fieldId = field.Id;

                    if (Debugger.IsAttached)
                    {
                        DebugCTTools.WriteLine4Debug(
                            $"Load FieldProcessingData for {field.DisplayName}/{field.InternalName} ({fieldIndex + 1}/{fields.Count})",
                            evenInProduction: true);
                    }

                    var fieldProcessingData = new FieldProcessingData()
                    {
                        FieldId = fieldId,
                        FieldResultsSupplier = new List<RecognitionResult>(),
                        FieldResultsCloud = new List<RecognitionResult>()
                    };

                    fieldProcessingData.FieldId = fieldId;

                    // Without a recognition document, final is null and possible is empty. The
                    // field then relies on the stored-result and cloud fallbacks below.
                    var final = recognitionDocument?.GetFinalResult(field);
                    var possible = recognitionDocument?.GetPossibleResults(field) ?? Enumerable.Empty<RecognitionResult>();

                    if (final != null)
                    {
                        // CloudInfoXml finals are accepted for virtual fields, company or
                        // organization fields, and fields that are not validated amounts.
                        // Validated amount fields accept them only when Validity.IsSafe() holds.
                        // Finals from any other source are accepted as they are.
                        if (final.RecognitionSource == RecognitionSource.CloudInfoXml)
                        {
                            if (field.IsVirtual)
                            {
                                fieldProcessingData.ExportedResult = final;
                            }
                            else if (InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(field.InternalName))
                            {
                                fieldProcessingData.ExportedResult = final;
                            }
                            else
                            {
                                if (field.IsAmountFieldAndSupportedByValidation())
                                {
                                    if (final.Validity.IsSafe())
                                    {
                                        fieldProcessingData.ExportedResult = final;
                                    }
                                }
                                else
                                {
                                    fieldProcessingData.ExportedResult = final;    
                                }
                            }
                        }
                        else
                        {
                            fieldProcessingData.ExportedResult = final;    
                        }
                    }

                    fieldProcessingData.FieldResultsSupplier = possible
                        .Where(v => v.RecognitionSource == RecognitionSource.Supplier).ToList();

                    // This fallback applies only when there was no final result: the first stored
                    // result for this field that was exported and has text. A final rejected by
                    // the amount check skips it and goes on to the cloud fallback.
                    if (fieldProcessingData.ExportedResult == null && final == null)
                    {
                        var res = recognitionResults.FirstOrDefault(c => c.FieldId == fieldId && c.Exported && !string.IsNullOrEmpty(c.Text));
                        fieldProcessingData.ExportedResult = res;
                    }

                    fieldProcessingData.FieldResultsCloud = possible
                        .Where(v => v.RecognitionSource == RecognitionSource.FormTraining).ToList();

                    // Last fallback: the first exported FormTraining result from the possible
                    // results whose source is not CloudInfoXml.
                    if (fieldProcessingData.ExportedResult == null)
                    {
                        fieldProcessingData.ExportedResult = fieldProcessingData.FieldResultsCloud
                            .FirstOrDefault(v => v.Exported && v.RecognitionSource != RecognitionSource.CloudInfoXml);
                    }

                    // ScriptResult is the first Script result for the field, and ScriptResults
                    // holds all of them in stored order.
                    fieldProcessingData.ScriptResult = recognitionResults
                        .FirstOrDefault(v => v.FieldId == fieldId && v.RecognitionSource == RecognitionSource.Script);
                    fieldProcessingData.ScriptResults = recognitionResults
                        .Where(v => v.FieldId == fieldId && v.RecognitionSource == RecognitionSource.Script).ToList();
                    fieldProcessingData.IsFormatField = field.IsFormatField();

                    if (fieldProcessingData.ExportedResult != null)
                    {
                        fieldProcessingData.ExportedResult.IsFormatField = fieldProcessingData.IsFormatField;
                    }

                    // The completion value for this field, when present, is copied to the field
                    // entry and to the exported result. The loops below then copy the same
                    // completion text, internal value and format flag to each supplier and cloud
                    // result.
                    CompletionValue completionValue;
                    completionValues.TryGetValue(fieldId, out completionValue);
                    if (completionValue != null)
                    {
                        fieldProcessingData.CompletionValue = completionValue.DisplayValue;
                        fieldProcessingData.InternalValueFromCompletion = completionValue.InternalValue;

                        if (fieldProcessingData.ExportedResult != null)
                        {
                            fieldProcessingData.ExportedResult.CompletionText =
                                completionValue.DisplayValue;
                            fieldProcessingData.ExportedResult.CompletionInternalValue =
                                completionValue.InternalValue;
                        }
                    }

                    foreach (var result in fieldProcessingData.FieldResultsSupplier)
                    {
                        result.CompletionText = fieldProcessingData.CompletionValue;
                        result.CompletionInternalValue = fieldProcessingData.InternalValueFromCompletion;
                        result.IsFormatField = fieldProcessingData.IsFormatField;
                    }

                    foreach (var result in fieldProcessingData.FieldResultsCloud)
                    {
                        result.CompletionText = fieldProcessingData.CompletionValue;
                        result.CompletionInternalValue = fieldProcessingData.InternalValueFromCompletion;
                        result.IsFormatField = fieldProcessingData.IsFormatField;
                    }

                    // Dictionary.Add throws if the relevant fields list the same field ID twice.
                    learningFile.Fields.Add(fieldProcessingData.FieldId, fieldProcessingData);
                }

                DebugCTTools.WriteLine4Debug(
                    $"{learningFile.Fields.Count} FieldProcessingDataResults for {learningFile.ArchiveId} loaded",
                    evenInProduction: true);

                // SetDoctype adds any doctype fields missing from the relevant list before the
                // doctype is chosen. It opens its own unit of work, and its errors are only
                // logged.
                SetDoctype(learningFile, profile);
                SetDoctypeForLearningTool(learningFile, doctypesForProfile, TrainControlMode.Learning, -1, fingerprintId);

                unitOfWork.Commit();
            }

            DebugCTTools.WriteLine4Debug(
                "FillStatisticData for " + learningFile.ArchiveId + " finished in " + swZT.Elapsed.ConvertToHumanReadableTimeDuration(),
                evenInProduction: true);
        }

        /// <summary>
        /// Inserts a new File for the archive and document-file pair, or, when one exists, updates
        /// only its OcrType. New rows start with empty Filename and Originalfilename.
        /// </summary>
        public void InsertFile(string archiveId, int profileId, OcrType ocrType, Guid documentFileRowId)
        {
            var resolver = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            if (profileId <= 0)
                throw new ArgumentOutOfRangeException("profileId", profileId,
                    resolver.Translate(TranslationKeys.Ungültige_ProfilID,
                        "Es wurde eine ungültige ProfileId angegeben!"));

            File file = GetFileByArchiveId(archiveId, documentFileRowId);

            if (file == null)
            {
                var neu = new File()
                {
                    ArchiveId = archiveId,
                    OcrType = ocrType,
                    EntryDate = DateTime.Now,
                    Originalfilename = "",
                    ProfileId = profileId,
                    Filename = "",
                    DocumentFileRowId = documentFileRowId
                };
                InsertFile(neu);
            }
            else
            {
                file.OcrType = ocrType;
                UpdateFile(file);
            }
        }

        /// <summary>
        /// Returns an already loaded learning file with the same archive ID when there is one.
        /// Otherwise it builds one from the stored Files and has the file communication load it
        /// from the archive. A null File list becomes a single unsaved File with just the archive
        /// ID. The new learning file is not added to loadedLearningFiles.
        /// </summary>
        public LearningFile LoadFile(string archiveId, Profile profile, IArchiveConnection workflowArchiveConnection,
            List<LearningFile> loadedLearningFiles)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            if (workflowArchiveConnection == null) throw new ArgumentNullException("workflowArchiveConnection");
            if (loadedLearningFiles == null) throw new ArgumentNullException("loadedLearningFiles");
            var learningFile = loadedLearningFiles.FirstOrDefault(c => c.ArchiveId == archiveId);
            if (learningFile == null)
            {
                // Resolved from the kernel rather than calling this instance, so the lookup goes
                // through whatever IFileService the kernel binds.
                var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                List<File> files = fileService.GetFilesByArchiveId(archiveId);
                if (files == null)
                {
                    files = new List<File>();
                    files.Add(new File() { ArchiveId = archiveId });
                }

                learningFile = new LearningFile() { Files = files, ArchiveId = archiveId };

                var fileComm = IoC_Kernel.Kernel.Instance.Get<IFileCommunication>();
                fileComm.LoadFileFromArchive(learningFile, profile, workflowArchiveConnection, false);
            }

            return learningFile;
        }
        #endregion

        /// <summary>
        /// Removes the archive ID from the processed-documents table, with the same validation and
        /// error handling as the deleted-documents methods.
        /// </summary>
        public void RemoveFromProcessedDocuments(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.RemoveFromProcessedDocuments(archiveId);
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
        /// The DMS counterpart of RemoveFromProcessedDocuments, with the same validation and error
        /// handling.
        /// </summary>
        public void RemoveFromProcessedDocumentsDms(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repo = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    repo.RemoveFromProcessedDocumentsDms(archiveId);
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
        /// An Id of zero or less means the file is not stored yet, so it is inserted; a positive Id
        /// is updated.
        /// </summary>
        public void InsertOrUpdate(File file)
        {
            if (file.Id <= 0)
            {
                InsertFile(file);
            }
            else if (file.Id > 0)
            {
                UpdateFile(file);
            }
        }

        /// <summary>
        /// Returns true as soon as any file in the list shows training. The checks run in order:
        /// the full fingerprint list by FileId, supplier fingerprint counts, Learning and
        /// LearningCloud field counts, then trained line items. A null or empty list gives false.
        /// </summary>
        public bool IsSomethingTrained(List<File> files)
        {
            if (files == null) return false;

            var fpService = ServiceFactory.Get<IFingerprintService>();

            List<IFingerprint> allFingerPrints = fpService.GetAllFingerprints();

            if (allFingerPrints != null)
            {
                // A match in the fingerprint list answers at once. Otherwise the checks below
                // still run.
                if (allFingerPrints.Any(fingerprint => files.Any(file => fingerprint.FileId == file.Id)))
                {
                    return true;
                }
            }

            if (files.Any(file => fpService.GetCountOfSupplierFingerprintsForFile(file.Id) > 0))
            {
                return true;
            }

            if (files.Any(file => fpService.GetCountOfSupplierFingerprintsForFile(file.Id) > 0))
            {
                return true;
            }

            var learningFieldService = ServiceFactory.Get<ILearningFieldService>();

            if (files.Any(file => learningFieldService.GetCountOfLearningFieldsForFile(FieldtableType.Learning, file.Id) > 0))
            {
                return true;
            }

            if (files.Any(file => learningFieldService.GetCountOfLearningFieldsForFile(FieldtableType.LearningCloud, file.Id) > 0))
            {
                return true;
            }

            var lineItemService = ServiceFactory.Get<ILineItemService>();

            if (files.Any(file => lineItemService.GetCountOfTrainedLineItemsForFile(file.Id) > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The single-file version of the same checks in the same order. A null file gives false.
        /// </summary>
        public bool IsSomethingTrained(File file)
        {
            if (file == null) return false;

            var fpService = ServiceFactory.Get<IFingerprintService>();

            List<IFingerprint> fingerprints = fpService.GetAllFingerprints();

            if (fingerprints != null)
            {
                if (fingerprints.Any(c => c.FileId == file.Id))
                {
                    return true;
                }
            }

            int count = fpService.GetCountOfSupplierFingerprintsForFile(file.Id);

            if (count > 0)
            {
                return true;
            }

            var learningFieldService = ServiceFactory.Get<ILearningFieldService>();

            count = learningFieldService.GetCountOfLearningFieldsForFile(FieldtableType.Learning, file.Id);

            if (count > 0)
            {
                return true;
            }

            count = learningFieldService.GetCountOfLearningFieldsForFile(FieldtableType.LearningCloud, file.Id);

            if (count > 0)
            {
                return true;
            }

            var lineItemService = ServiceFactory.Get<ILineItemService>();

            count += lineItemService.GetCountOfTrainedLineItemsForFile(file.Id);

            if (count > 0)
            {
                return true;
            }

            return false; //defaut
        }

        /// <summary>
        /// Resets all doctype state on the learning file, then tries in order: the doctype chosen
        /// by the user in the learning tool, a doctype with a fixed value or stored training for
        /// the fingerprint, and finally the completion value, a final-invoice doctype or the
        /// profile's single doctype. The method returns as soon as one of the first two steps sets
        /// FieldForDoctype. SetCompletionDoctype runs first, so CompletionDoctype is ready for the
        /// last step.
        /// </summary>
        public void SetDoctypeForLearningTool(LearningFile learningFile, List<Doctype> doctypesForProfile,
            TrainControlMode trainControlMode, int dmsFingerprintId, int fingerprintId)
        {
            DebugCTTools.WriteLine4Debug("SetDoctypeForLearningTool for " + learningFile.ArchiveId + " started", evenInProduction: true);

            learningFile.SetFixedValueForDoctype = false;
            learningFile.FieldProcessingDataForDoctype = null;
            learningFile.FieldForDoctype = null;
            learningFile.ExportedResultForDoctype = null;
            learningFile.LearningFieldForDoctype = null;

            FieldProcessingData fieldProcessingData = learningFile.FieldProcessingDataForDoctype;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

            SetCompletionDoctype(learningFile, doctypesForProfile, fieldService);
            SetLearningToolDoctypeIfChosenByUser(learningFile, doctypesForProfile, trainControlMode, fieldService,
                learningFieldService, fieldProcessingData, fingerprintId);

            if (learningFile.FieldForDoctype != null) return;

            SetLearningToolDoctypeIfTrained(learningFile, doctypesForProfile, trainControlMode, fieldService,
                learningFieldService, fingerprintId);

            if (learningFile.FieldForDoctype != null) return;

            SetLearningToolDoctypeByCompletionOrRecognition(learningFile, doctypesForProfile, fieldService,
                fieldProcessingData);

            DebugCTTools.WriteLine4Debug("SetDoctypeForLearningTool for " + learningFile.ArchiveId + " finished", evenInProduction: true);
        }

        /// <summary>
        /// A doctype field with a fixed value for the fingerprint wins, taking the first one in
        /// profile order. Otherwise the first stored learning field across the profile's doctypes
        /// and the file's physical files sets the field. A LearningFieldForDoctype belonging to a
        /// different fingerprint is logged and cleared.
        /// </summary>
        private static void SetLearningToolDoctypeIfTrained(LearningFile learningFile,
            List<Doctype> doctypesForProfile, TrainControlMode trainControlMode,
            IFieldService fieldService, ILearningFieldService learningFieldService, int fingerprintId)
        {
            foreach (Doctype doctypeForProfile in doctypesForProfile)
            {
                var field = fieldService.GetDoctypeField(doctypeForProfile.Id);

                int detailedTestId = fingerprintId;
                bool temp = field.HasFixedValue(detailedTestId);

                if (temp)
                {
                    learningFile.SetFixedValueForDoctype = true;
                    learningFile.FieldForDoctype = field;
                    break;
                }
            }

            if (!learningFile.SetFixedValueForDoctype)
            {
                var learningField = GetLearningFieldForDoctypeFromFile(learningFile, trainControlMode, learningFieldService,
                    fieldService, doctypesForProfile);

                if (learningField != null)
                {
                    learningFile.FieldForDoctype = fieldService.GetField(learningField.FieldId);
                }

                if (learningFile.LearningFieldForDoctype != null)
                {
                    if (learningFile.LearningFieldForDoctype.FingerprintId != fingerprintId)
                    {
                        _log.ErrorFormat("Dokumenttyp wurde auf einem anderen Absender trainiert!");
                        learningFile.LearningFieldForDoctype = null;
                    }
                }
            }

            // When no field was found, nothing else is set. Otherwise the field's
            // FieldProcessingData is linked if Fields contains it.
            if (learningFile.FieldForDoctype == null)
                return;

            if (learningFile.Fields.ContainsKey(learningFile.FieldForDoctype.Id))
            {
                learningFile.FieldProcessingDataForDoctype = learningFile.Fields[learningFile.FieldForDoctype.Id];
            }
        }

        /// <summary>
        /// Searches doctypes in profile order and, within each, the physical files. Learning mode
        /// reads the Learning table and every other mode reads LearningCloud. Returns the first
        /// learning field found, or null.
        /// </summary>
        private static LearningField GetLearningFieldForDoctypeFromFile(LearningFile learningFile, TrainControlMode trainControlMode,
            ILearningFieldService learningFieldService,
            IFieldService fieldService, List<Doctype> possibleDoctypes)
        {
            foreach (var possibleDoctype in possibleDoctypes)
            {
                var field = fieldService.GetDoctypeField(possibleDoctype.Id);

                foreach (var file in learningFile.Files)
                {
                    LearningField learningField;

                    if (trainControlMode == TrainControlMode.Learning)
                    {
                        learningField = learningFieldService.GetLearningFieldByFile(file.Id, field.Id, FieldtableType.Learning);
                    }
                    else
                    {
                        learningField = learningFieldService.GetLearningFieldByFile(file.Id, field.Id, FieldtableType.LearningCloud);
                    }

                    if (learningField != null)
                    {
                        return learningField;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses the doctype field from the completion doctype, or else from a final-invoice
        /// doctype. The doctype of ExportedResultForDoctype, or the only doctype when the profile
        /// has exactly one, then replaces that choice.
        /// </summary>
        private static void SetLearningToolDoctypeByCompletionOrRecognition(LearningFile learningFile, List<Doctype> doctypesForProfile,
            IFieldService fieldService, FieldProcessingData fieldProcessingData)
        {
            if (learningFile.FieldForDoctype == null)
            {
                if (learningFile.CompletionDoctype != null)
                {
                    foreach (var possibleDoctypeForProfile in doctypesForProfile)
                    {
                        if (possibleDoctypeForProfile == learningFile.CompletionDoctype)
                        {
                            var field = fieldService.GetDoctypeField(possibleDoctypeForProfile.Id);
                            learningFile.FieldForDoctype = field;
                        }
                    }
                }

                if (learningFile.FieldForDoctype == null)
                {
                    // The loop has no break, so the last final-invoice doctype in profile order is
                    // the one kept.
                    foreach (var doctypeForProfile in doctypesForProfile)
                    {
                        if (doctypeForProfile.StandardDoctype.IsFinalInvoice())
                        {
                            var field = fieldService.GetDoctypeField(doctypeForProfile.Id);
                            learningFile.FieldForDoctype = field;
                        }
                    }
                }
            }

            if (learningFile.FieldForDoctype != null)
            {
                if (learningFile.Fields.ContainsKey(learningFile.FieldForDoctype.Id))
                {
                    learningFile.FieldProcessingDataForDoctype = learningFile.Fields[learningFile.FieldForDoctype.Id];
                }
            }

            // A Fixed recognition type on the passed field data also marks the doctype as a fixed
            // value.
            if (fieldProcessingData?.ExportedResult != null && fieldProcessingData.ExportedResult.RecognitionType == RecognitionType.Fixed)
                learningFile.SetFixedValueForDoctype = true;

            Doctype doctype = null;

            // An exported doctype result first sets the field by its FieldId. That choice is then
            // replaced by the doctype field of the profile doctype whose ID matches the result's
            // DoctypeId, if there is one.
            if (learningFile.ExportedResultForDoctype != null)
            {
                learningFile.FieldForDoctype = fieldService.GetField(learningFile.ExportedResultForDoctype.FieldId);

                foreach (var doctypeforProfile in doctypesForProfile)
                {
                    if (learningFile.ExportedResultForDoctype.DoctypeId == doctypeforProfile.Id)
                    {
                        doctype = doctypeforProfile;
                    }
                }
            }
            else if (doctypesForProfile.Count == 1)
            {
                doctype = doctypesForProfile[0];
            }

            if (doctype != null)
            {
                learningFile.FieldForDoctype = fieldService.GetDoctypeField(doctype.Id);
            }
        }

        /// <summary>
        /// Uses the doctype saved by the learning tool for the archive ID, if it is one of the
        /// profile's doctypes. The fixed-value flag comes from the doctype field for the
        /// fingerprint, and without a fixed value the first stored learning field for any profile
        /// doctype is kept. When Fields holds the doctype field, its exported result with text
        /// becomes ExportedResultForDoctype if none is set yet or if its source is Supplier.
        /// </summary>
        private static void SetLearningToolDoctypeIfChosenByUser(LearningFile learningFile,
            List<Doctype> doctypesForProfile, TrainControlMode trainControlMode,
            IFieldService fieldService, ILearningFieldService learningFieldService, FieldProcessingData fieldProcessingData, int fingerprintId)
        {
            var learningToolDoctype = IoC_Kernel.Kernel.Instance.Get<IResultService>().GetLearningToolDoctype(learningFile.ArchiveId);

            if (learningToolDoctype != null)
            {
                var chosenDoctypeForProfile =
                     doctypesForProfile.FirstOrDefault(c => c.Id == learningToolDoctype.DoctypeId);

                if (chosenDoctypeForProfile != null)
                {
                    var field = fieldService.GetDoctypeField(chosenDoctypeForProfile.Id);
                    learningFile.FieldForDoctype = field;

                    learningFile.SetFixedValueForDoctype = field.HasFixedValue(fingerprintId);

                    if (!learningFile.SetFixedValueForDoctype)
                    {
                        var learningField = GetLearningFieldForDoctypeFromFile(learningFile, trainControlMode, learningFieldService,
                            fieldService, doctypesForProfile);

                        learningFile.LearningFieldForDoctype = learningField;
                    }

                    if (learningFile.Fields.ContainsKey(field.Id))
                    {
                        fieldProcessingData = learningFile.Fields[field.Id];
                        learningFile.FieldProcessingDataForDoctype = fieldProcessingData;

                        if (!string.IsNullOrEmpty(fieldProcessingData.ExportedResult?.Text))
                        {
                            if (learningFile.ExportedResultForDoctype == null ||
                                fieldProcessingData.ExportedResult.RecognitionSource == RecognitionSource.Supplier)
                            {
                                learningFile.ExportedResultForDoctype = fieldProcessingData.ExportedResult;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first profile doctype whose doctype field has a completion value in Fields,
        /// and parses that value as a doctype ID. A parsed ID that matches a profile doctype
        /// selects that doctype. A non-matching ID, or a parse error (which is logged), selects the
        /// doctype whose field carried the value. Example: if doctype 5's field holds 12 and the
        /// profile has doctype 12, CompletionDoctype becomes 12; a value of 99 leaves it at 5.
        /// </summary>
        private static void SetCompletionDoctype(LearningFile learningFile,
            List<Doctype> doctypesForProfile, IFieldService fieldService)
        {
            foreach (var doctypeForProfile in doctypesForProfile)
            {
                var docTypeField = fieldService.GetDoctypeField(doctypeForProfile.Id);

                if (learningFile.Fields.ContainsKey(docTypeField.Id))
                {
                    var tempResult = learningFile.Fields[docTypeField.Id];

                    if (!string.IsNullOrEmpty(tempResult.CompletionValue))
                    {
                        try
                        {
                            int doctypeId = int.Parse(tempResult.CompletionValue);
                            learningFile.CompletionDoctype = doctypesForProfile.FirstOrDefault(x => x.Id == doctypeId);

                            if (learningFile.CompletionDoctype != null)
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                        learningFile.CompletionDoctype = doctypeForProfile;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes both IDs to the repository inside one committed unit of work. Errors are logged
        /// and rethrown.
        /// </summary>
        public void MoveTrainingToNewSupplier(int destinationFingerprintId, int supplierIdForFiles)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var fileRepository = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    fileRepository.MoveTrainingToNewSupplier(destinationFingerprintId, supplierIdForFiles);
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
        /// Entfernt alle Dateien, die von einem der gezeichneten Tankstellen stammen aus dem Lernlager.
        /// </summary>
        /// <param name="learingFileContainer"></param>
        /// <param name="supplierForFilesToRemove">Die Tankstellen, die entfernt werden sollen, die anderen werden beibehalten</param>
        /// <param name="chosenProfileId"></param>
        public void UnloadFilesFromTrainingForSuppliers(LearingFileContainer learingFileContainer, int chosenProfileId,
            List<Supplier> supplierForFilesToRemove)
        {
            // Unloads each learning file whose archive ID maps, through the document service, to a
            // supplier ID in the given list. Files without an archive ID, or with a supplier ID of
            // zero or less, stay. Matches are collected first and unloaded in a second loop, so
            // Files is not changed while it is being enumerated. No statistic entries are queued
            // for these unloads.
            if (learingFileContainer == null) return;

            if (learingFileContainer.Files.Any())
            {
                List<LearningFile> learningFilesToRemove = new List<LearningFile>();
                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

                foreach (LearningFile learningFile in learingFileContainer.Files)
                {
                    var archiveId = learningFile.ArchiveId;

                    if (!string.IsNullOrEmpty(archiveId))
                    {
                        int supplierId = documentService.GetSupplierIdByArchiveId(archiveId);

                        if (supplierId > 0)
                        {
                            if (supplierForFilesToRemove.Any(c => c.Id == supplierId))
                            {
                                learningFilesToRemove.Add(learningFile);
                            }
                        }
                    }
                }

                if (learningFilesToRemove.Any())
                {
                    foreach (LearningFile learningFile in learningFilesToRemove)
                    {
                        UnloadFileFromTraining(learingFileContainer, learningFile, chosenProfileId, false);
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as MoveTrainingToNewSupplier, but for the training of a single archive ID.
        /// </summary>
        public void MoveTrainingForFileToSupplier(int destinationFingerprintId, string archiveId)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var fileRepository = RepositoryFactory.Get<IFileRepository>(unitOfWork);
                    fileRepository.MoveTrainingForFileToSupplier(destinationFingerprintId, archiveId);
                    unitOfWork.Commit();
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
