/*
 * Runs queued training recognitions one document at a time and builds statistic overview rows for
 * the training views. RunTrainingRecognition takes one queue entry, runs the caller's recognition
 * delegate per queued document, stores each result and its dark-processing flag, and then deletes
 * or re-marks the entry. The overview methods choose archive ids, either given by the caller or
 * fetched up to a per-profile quota and merged with training ids. They then choose field ids,
 * either header fields or doctype fields, and pass both to the statistic repository. Most public
 * methods open their own unit of work and commit it before returning, so nested calls open further
 * units of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Workflow.Core.Exceptions;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using Ninject;

namespace valreza.Learning.Core.Services
{
    public partial class StatisticService : ServiceBase.ServiceBase, IStatisticService
    {
        /// <summary>
        /// Handles one queue entry per call. All work shares one unit of work that is committed
        /// once at the end, including after the outer catch blocks have handled an exception.
        /// Because of this, per-document status updates made before an abort or a failure are still
        /// saved.
        /// </summary>
        public void RunTrainingRecognition(Recognize runRecognition, IArchiveConnection archiveConnection, ActionType actionType)
        {
            using (var uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository =
                    RepositoryFactory.Get<IStatisticRepository>(uow);
                IRecognitionDocumentService recService =
                    ServiceFactory.Get<IRecognitionDocumentService>(uow);
                // A null entry means nothing is queued for this action type, so the method only
                // commits and returns.
                StatisticServiceQueue statisticServiceQueue = statisticRepository.GetNextRecognitionForTrainingServiceQueue(actionType);

                if (statisticServiceQueue == null)
                {
                    uow.Commit();

                    return;
                }

                string actionName = statisticServiceQueue.ActionName;
                int clientId = statisticServiceQueue.ClientId;
                int profileId = statisticServiceQueue.ProfileId;
                // A queue entry without a positive profile id cannot be recognized, so it is
                // logged and deleted instead of being left to be picked up again on the next call.
                bool canRun = statisticServiceQueue.ProfileId > 0;

                if (canRun == false)
                {
                    _log.ErrorFormat("Can not Process QueueId:{0} -> DELETE!", statisticServiceQueue.Id);
                    statisticRepository.DeleteQueueEntry(statisticServiceQueue);
                    uow.Commit();
                    return;
                }

                // The entry is marked Running before its documents are loaded. Neither outer catch
                // block changes this status.
                statisticServiceQueue.Status = Status.Running;
                statisticRepository.UpdateStatisticServiceQueue(statisticServiceQueue);

                List<StatisticServiceQueueDocument> statisticServiceQueueDocuments =
                    statisticRepository.GetServiceQueueDocuments(statisticServiceQueue.Id);

                try
                {
                    AddressType addressType = AddressType.Sender;

                    // These three action types switch recognition to doctype addresses. Every
                    // other action type uses sender addresses.
                    if (statisticServiceQueue.ActionType == ActionType.CheckDiscovered ||
                        statisticServiceQueue.ActionType == ActionType.CheckDiscovered2 ||
                        statisticServiceQueue.ActionType == ActionType.StatRecognitionPerformanceClassificationByDoctype)
                    {
                        addressType = AddressType.Doctype;
                    }

                    // Doctype runs drop the queue's client id to 0. This forces the per-document
                    // client lookup below, and 0 is also the client id later passed to
                    // CreateStatisticMonitorResults. For example, an entry with ClientId 5 and
                    // action CheckDiscovered runs with clientId 0.
                    if (addressType == AddressType.Doctype)
                    {
                        clientId = 0;
                    }

                    foreach (var statisticServiceQueueDocument in statisticServiceQueueDocuments)
                    {
                        
                        // The client id is copied per document, so an id resolved for one document
                        // is not carried over to the next.
                        int localClientId = clientId;

                        _log.InfoFormat("Process: {0}", statisticServiceQueueDocument);

                        // The queue status is read again from the repository before each document.
                        // An Aborted status set while the loop runs therefore stops processing at
                        // the next document.
                        Status statusForStatisticServiceQueue = statisticRepository.GetStatusForStatisticServiceQueue(statisticServiceQueue.Id);

                        try
                        {
                            if (statusForStatisticServiceQueue == Status.Aborted)
                            {
                                // The inner catch rethrows this exception, so it leaves the loop
                                // and reaches the outer handler. That handler skips the monitor
                                // results and neither deletes nor re-marks the queue entry.
                                throw new StatisticServiceQueueAbortedException(statisticServiceQueue.Id);
                            }

                            #region Log
                            if (Environment.UserInteractive)
                            {

                                Console.WriteLine("Process: {0}", statisticServiceQueueDocument.ArchiveId);
                            }
#endregion

                            // The document's Running status is saved before recognition. Every
                            // outcome below then overwrites it with Done or Error.
                            statisticServiceQueueDocument.Status = Status.Running;
                            statisticRepository.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);

                            RecognitionDocument recDoc = null;

                            // A client id of zero or less is resolved per document through
                            // IDocumentService from the Ninject kernel, using the archive id and
                            // the profile id.
                            if(localClientId<=0)
                            {
                                var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                                localClientId = documentService.GetClientIdByArchiveId(statisticServiceQueueDocument.ArchiveId, profileId);
                            }

                            // The delegate receives the resolved client, archive id, profile,
                            // action name, archive connection, address type and the queue document
                            // itself.
                            recDoc = runRecognition(localClientId, statisticServiceQueueDocument.ArchiveId, profileId, actionName, archiveConnection, addressType, statisticServiceQueueDocument);
                            
                            // A null result counts as a failure: the document is marked Error and
                            // nothing is stored.
                            if (recDoc != null)
                            {
                                recService.InsertOrUpdate(recDoc, RecognitionSource.XmlTraining);

                                // The stored dark-processing flag is true only when AllSafe and
                                // CanProcessDark are both true. For example, AllSafe true with
                                // CanProcessDark false stores false.
                                bool cf = recDoc.AllSafe && recDoc.CanProcessDark;
                                statisticRepository.SetCanProcessDark(statisticServiceQueueDocument.ArchiveId, cf);
                                statisticRepository.SetLastRecognizedForTrainingOn(statisticServiceQueueDocument.ArchiveId);
                                _log.InfoFormat("Recognized: {0}", statisticServiceQueueDocument.ArchiveId);
                                statisticServiceQueueDocument.Status = Status.Done;
                            }
                            else
                            {
                                statisticServiceQueueDocument.Status = Status.Error;
                            }

                            // Progress is set to 100 on success and on every failure path, so a
                            // value of 100 means finished whatever the status.
                            statisticServiceQueueDocument.Progress = 100;
                            statisticRepository.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);
                        }
                        catch (StatisticServiceQueueAbortedException)
                        {
                            throw;
                        }
                        catch (DocumentException dnfexc)
                        {
                            // A DocumentException is logged as a warning and any other exception
                            // as an error. Both mark the document Error, and the loop continues
                            // with the next document.
                            _log.Warn(dnfexc);

                            statisticServiceQueueDocument.Status = Status.Error;
                            statisticServiceQueueDocument.Progress = 100;
                            statisticRepository.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);
                        }
                        catch (Exception exc)
                        {
                            _log.Error(exc);
                            statisticServiceQueueDocument.Status = Status.Error;
                            statisticServiceQueueDocument.Progress = 100;
                            statisticRepository.UpdateStatisticServiceQueueDocument(statisticServiceQueueDocument);
                        }
                    }

                    // Monitor results are created only when the entry has an action name, and they
                    // use the clientId that may have been set to 0 above.
                    if (!string.IsNullOrEmpty(actionName))
                    {
                        CreateStatisticMonitorResults(actionName, clientId, DocumentInputType.Data, profileId, actionType);
                    }

                    // FileStatistic and CheckDiscovered2 entries are kept and set to Error.
                    // Entries of all other action types are deleted after the loop.
                    if (actionType == ActionType.FileStatistic || actionType == ActionType.CheckDiscovered2)
                    {
                        statisticServiceQueue.Status = Status.Error;
                        statisticRepository.UpdateStatisticServiceQueue(statisticServiceQueue);
                    }
                    else
                    {
                        statisticRepository.DeleteQueueEntry(statisticServiceQueue);
                    }
                }
                catch (StatisticServiceQueueAbortedException saexc)
                {
                    #region Log
                    // On abort only logging happens, and the console message appears only in an
                    // interactive session. The commit below still runs.
                    _log.DebugFormat(saexc.Message);
                    #endregion

                    string message = "Statistic Queue Aborted!!!";
                    _log.Warn(message);

                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine(message);
                        Thread.Sleep(1);
                    }

                    
                }
                catch (Exception exc)
                {
                    #region Log
                    // Any other exception is logged as fatal and not rethrown, so the commit below
                    // still saves the work done so far.
                    _log.Fatal(exc);
                    #endregion
                }

                uow.Commit();
            }
        }

        /// <summary>
        /// Makes the same repository call that RunTrainingRecognition makes for each recognized
        /// document, but in its own committed unit of work.
        /// </summary>
        public void SetLastRecognizedForTrainingOn(string archiveId)
        {
            using (var uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository =
                    RepositoryFactory.Get<IStatisticRepository>(uow);

                statisticRepository.SetLastRecognizedForTrainingOn(archiveId);

                uow.Commit();
            }
        }

        public List<FileLoadFile> GetFilesToTrain(Supplier supplier, int clientId, int profileId, int maxCount)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);
                IProfileService profileService = ServiceFactory.Get<IProfileService>(uow);

                var profile = profileService.GetById(profileId);
                // The profile setting is read with false as the default argument and decides
                // whether processed-dark documents are included.
                bool loadProcessedDarkDocuments = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Training_LoadProcessedDarkDocuments, false);
                // Two ids are derived from the supplier. Together with maxCount, the dark-document
                // flag and clientId, they are passed to the repository, which selects the files.
                int supplierId = supplier.GetSupplierIdForStatisticIfNotSenderGroup();
                int parentSenderGroupId = supplier.GetParentSenderGroupIdForStatistic();

                List<FileLoadFile> files = statisticRepository.GetFilesToTrain(supplierId, parentSenderGroupId, maxCount, loadProcessedDarkDocuments, clientId);

                uow.Commit();

                return files;
            }
        }

        /// <summary>
        /// Builds a list of classification fields to exclude, derives the header field ids from the
        /// profile without them, and queries through GetStatisticData. That call opens a further
        /// unit of work.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDataForFields(
            Supplier supplier, int profileId, int clientId, AddressType addressType, List<string> archiveIds, bool removeIgnoredFields)
        {
            using (var uow = CreateUnitOfWork())
            {
                var fieldService = ServiceFactory.Get<IFieldService>(uow);
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                var profile = profileService.GetById(profileId);
                var classificationFields = new List<int>();

                // SupplierRefId is always excluded from the header fields.
                var senderNumberFieldId = fieldService.GetFieldByInternalName("SupplierRefId").Id;
                classificationFields.Add(senderNumberFieldId);

                // ExternalClientNumber is excluded only when this setting is on (default argument
                // true) and the field is flagged IgnoreForStatistic.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
                {
                    var externalClientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");
                    if (externalClientNumberField.IgnoreForStatistic)
                    {
                        classificationFields.Add(externalClientNumberField.Id);
                    }
                }

                var headerFields = GetStatisticHeaderFields(uow, profile, classificationFields).ToList();

                var statisticDatas = GetStatisticData(supplier, profileId, clientId, addressType, archiveIds, removeIgnoredFields, headerFields);
                uow.Commit();

                return statisticDatas;
            }
        }

        /// <summary>
        /// Copies the rows returned by the field-id overload into a new list, inside its own unit
        /// of work.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticData(Supplier supplier, int profileId, int clientId, AddressType addressType,
          List<string> archiveIds, bool removeIgnoredFields, IList<int> fieldsIds)
        {
            using (var uow = CreateUnitOfWork())
            {
                var statisticDatas = new List<StatisticOverviewData>();

                foreach (var baseStatisticOverviewData in GetStatisticOverviewDataForFields(supplier, profileId, clientId, addressType,
                    archiveIds, fieldsIds, removeIgnoredFields))
                {
                    statisticDatas.Add(baseStatisticOverviewData);
                }

                uow.Commit();

                return statisticDatas;
            }
        }

        /// <summary>
        /// Keeps a profile field only if all of these hold: it is not a doctype field, it is shown
        /// in training or is a company/organization field, its internal name is not ignored in
        /// statistics, and it is not a classification field. For example, a field hidden in
        /// training that is not a company/organization field is dropped.
        /// </summary>
        private IList<int> GetStatisticHeaderFields(IUnitOfWork uow, Profile profile, List<int> classificationFields)
        {
            var profileService = ServiceFactory.Get<IProfileService>(uow);
            var fields = profileService.GetRelevantFieldsForProfile(profile);

            var headerFields = fields
                .Where(c => c.IsDoctypeField == false &&
                            (c.DoNotShowInTraining == false || c.IsCompanyOrganizationvalreZaField()) &&
                            !(c.InternalName.IgnoreInStatistic()))
                .Where(f => !classificationFields.Contains(f.Id))
                .Select(c => c.Id);

            return headerFields.ToList();
        }

        public List<StatisticOverviewData> GetStatisticOverviewDataForFields(Supplier supplier, int profileId, int clientId, AddressType addressType, List<string> archiveIds,
            IEnumerable<int> fieldsIds, bool removeIgnoredFields)
        {
            using (var uow = CreateUnitOfWork())
            {
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                var profile = profileService.GetById(profileId);
                // Freeform values are included unless the profile setting turns them off (default
                // argument true).
                var showFreeform = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_FREEFORM_IN_TRAINING, true);
                var statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);

                // A null supplier is sent as id -1. The last two flags are false here, whereas the
                // doctype query passes groupFields and true.
                var statisticOverviewDatas = statisticRepository.GetStatisticOverviewDatasForFields(profileId, clientId, archiveIds, fieldsIds.ToList(),
                    addressType, supplier == null ? -1 : supplier.Id, removeIgnoredFields, showFreeform, false, false);
                UpdateFieldNamesInStatisticOverviewData(statisticOverviewDatas);

                uow.Commit();
                return statisticOverviewDatas;
            }
        }

        /// <summary>
        /// Get the statistic Overview Values for the profile fields, on sender level
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDataForFields(Supplier supplier, int profileId, int clientId, AddressType addressType, bool removeIgnoredFields, List<string> archiveIdsFromTraining)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);

                IProfileService profileService = ServiceFactory.Get<IProfileService>(uow);
                var profile = profileService.GetById(profileId);

                // The quota defaults to 20 when the profile has no value.
                int countForQuota = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA, 20);

                // Because this list starts empty, the archive ids are always fetched from the
                // repository by quota and then merged with the training ids.
                var archiveIds = new List<string>();
                archiveIds = GetArchiveIdsForTrainingOverview(supplier, archiveIds, archiveIdsFromTraining, statisticRepository, countForQuota);

                List<StatisticOverviewData> statisticOverviewDatas = GetStatisticOverviewDataForFields(supplier, profileId, clientId, addressType, archiveIds, removeIgnoredFields);

                uow.Commit();
                return statisticOverviewDatas;
            }
        }

        /// <summary>
        /// Get the statistic Overview Values for the header fields classification fields, in the sender Level
        /// </summary>
        private List<StatisticOverviewData> GetStatisticOverviewDataForSender(Supplier supplier, int profileId, int clientId, AddressType addressType,
          List<string> archiveIds)
        {
            // Only Sender and Doctype are accepted; any other address type throws
            // NotSupportedException with the type's name. The query removes ignored fields and
            // passes null training ids.
            if (addressType == AddressType.Sender || addressType == AddressType.Doctype)
            {
                return GetStatisticOverviewDatasForSupplier(supplier, profileId, clientId, addressType,
                    archiveIds, true, null);
            }

            throw new NotSupportedException((addressType).ToString());
        }

        /// <summary>
        /// Get the Statistic Overview Values for the profile fields on Doctype level, 
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDataForDoctype(Supplier supplier, int profileId, int clientId, AddressType addressType, bool checkIgnoredFields, List<string> archiveIdsFromTraining, bool groupFields = false)
        {
            // Forwards with archiveIds set to null, so the archive set always comes from the quota
            // fetch. checkIgnoredFields is passed on as removeIgnoredFields.
            return GetStatisticOverviewDataForDoctype(supplier, profileId, clientId, addressType, null, checkIgnoredFields, archiveIdsFromTraining, groupFields);
        }

        /// <summary>
        /// Get the Statistic Overview Values for the profile fields on Doctype level, 
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDataForDoctype(Supplier supplier, int profileId, int clientId, AddressType addressType, List<string> archiveIds, bool removeIgnoredFields, List<string> archiveIdsFromTraining, bool groupFields = false)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);

                IProfileService profileService = ServiceFactory.Get<IProfileService>(uow);
                var profile = profileService.GetById(profileId);

                int countForQuota = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STATISTIC_FILECOUNT_QUOTA, 20);

                archiveIds = GetArchiveIdsForTrainingOverview(supplier, archiveIds, archiveIdsFromTraining, statisticRepository, countForQuota);

                IFieldService fieldService = ServiceFactory.Get<IFieldService>(uow);
                // Only the profile's doctype fields are queried here, not the header fields.
                List<Field> doctypeFields = fieldService.GetDoctypeFieldsForProfile(profile);
                var doctypeFieldsIds = doctypeFields.Select(c => c.Id).ToList();

                bool showFreeform = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_FREEFORM_IN_TRAINING, true);
                var statisticOverviewDatas = new List<StatisticOverviewData>();

                // Only Sender, Doctype and SenderBundle run the query. Any other address type
                // returns an empty list.
                if (addressType == AddressType.Sender || addressType == AddressType.Doctype || addressType == AddressType.SenderBundle)
                {
                    List<StatisticOverviewData> tmp = statisticRepository.GetStatisticOverviewDatasForFields(profileId, clientId, archiveIds,
                        doctypeFieldsIds.ToList(), addressType, supplier == null ? -1 : supplier.Id, removeIgnoredFields, showFreeform, groupFields, true);
                    UpdateFieldNamesInStatisticOverviewData(tmp);
                    statisticOverviewDatas.AddRange(tmp);
                }

                if (statisticOverviewDatas.Any())
                {
                    // Every row gets the same fixed display name, and RecognizedCount is capped at
                    // DocumentCount. For example, 12 recognized over 10 documents gives 10.
                    foreach (var s in statisticOverviewDatas)
                    {
                        s.DisplayName = "Dokumenttyp";
                        s.RecognizedCount = Math.Min(s.RecognizedCount, s.DocumentCount);
                    }
                }

                uow.Commit();
                return statisticOverviewDatas;
            }
        }

        /// <summary>
        /// When archiveIds is null or empty, the ids are fetched by quota; otherwise the given list
        /// is used. Training ids are then appended and duplicates removed. For example, [A,B] plus
        /// [B,C] gives [A,B,C]. AddRange changes the caller's list before Distinct builds the new
        /// list that is returned.
        /// </summary>
        private List<string> GetArchiveIdsForTrainingOverview(Supplier supplier, List<string> archiveIds, List<string> archiveIdsFromTraining, IStatisticRepository statisticRepository, int countForQuota)
        {
            if (archiveIds == null || archiveIds.Any() == false)
            {
                archiveIds = GetArchiveIdsFieldIdsAndProfileForStatistic(supplier, statisticRepository, countForQuota);
            }
            if (archiveIdsFromTraining != null && archiveIdsFromTraining.Any())
            {
                archiveIds.AddRange(archiveIdsFromTraining);
                archiveIds = archiveIds.Distinct().ToList();
            }

            return archiveIds;
        }

        public List<StatisticOverviewData>
            GetStatisticOverviewDatasForSupplier(Supplier supplier, int profileId, int clientId,
            AddressType addressType, bool checkForIgnoredFields,
            List<string> archiveIdsFromTraining)
        {
            // Forwards with archive ids set to null, leaving their selection to the called
            // overload.
            return GetStatisticOverviewDatasForSupplier(supplier, profileId, clientId, addressType, null,
                checkForIgnoredFields, archiveIdsFromTraining);
        }

        public List<StatisticOverviewData> GetStatisticOverviewDataForTables(Supplier supplier, int profileId, int clientId, AddressType addressType,
           List<string> archiveIds, List<int> tableIds)
        {
            // Keeps only rows whose TableId is in tableIds, so an empty tableIds list gives an
            // empty result.
            var sod = GetStatisticOverviewDataForTables(supplier, profileId, clientId, addressType, archiveIds)
                .Where(x => tableIds.Contains(x.TableId)).ToList();
            return sod;
        }

        public DataTable GetDarkProcessingQuote(List<int> clientIds, DateTime checkDocumentsSince)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IStatisticRepository statisticRepository = RepositoryFactory.Get<IStatisticRepository>(uow);

                // Passes the client ids and start date straight to the repository, inside its own
                // committed unit of work.
                DataTable darkProcessingQuote = statisticRepository.GetDarkProcessingQuote(clientIds, checkDocumentsSince);

                uow.Commit();

                return darkProcessingQuote;
            }
        }

        public DataTable GetPossibleDarkProcessingByTrainingQuote(List<int> clientIds, DateTime checkDocumentsSince)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                DataTable retVal = new DataTable();

                var clientService = ServiceFactory.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>(uow);
                ISupplierService supplierService = ServiceFactory.Get<ISupplierService>(uow);
                var addressService = ServiceFactory.Get<valreza.Learning.Core.IServices.Addresses.IAddressService>(uow);
                IProfileService profileService = ServiceFactory.Get<IProfileService>(uow);

                // The default profile is read once, and its id is used for every client in
                // clientIds.
                var profileDefault = profileService.GetDefaultProfile();

                foreach (var clientId in clientIds)
                {
                    var profileId = profileDefault.Id;

                    var addressMappings = addressService.GetAddressMappingsByClientAndType(clientId, profileId, AddressType.Sender);

                    foreach (var addressMapping in addressMappings)
                    {
                        var supplier = supplierService.GetSupplier(addressMapping.ExternalNumber, profileId, clientId, AddressType.Sender);
                    }
                }
                uow.Commit();
                return retVal;
            }
        }

    }
}
