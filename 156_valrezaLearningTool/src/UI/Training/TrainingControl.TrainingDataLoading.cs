/*
 * Loads a supplier's or DMS's training files into the shared training session, and later closes
 * that session again. LoadTrainingData resets the session, finds or creates the sender supplier
 * and locks it, picks the training mode and read-only flags, then fetches files through the file
 * service or reloads a given container's files from the archive, drops failed files and hands the
 * container to the learning form. LoadFileContainer refills the learning field cache and refreshes
 * recognition on the UI thread. CloseCurrentSupplier saves the supplier's OCR type, creates
 * automatic releases, starts a background worker that moves documents to recognition and queues
 * statistic entries, then clears viewer and caches. State is shared through the
 * TrainingSession.Instance and WorkingObject.Instance singletons, so these methods depend on and
 * change each other's results there.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.LearningTool.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Recognition;
using valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher;
using valreza.Translation;
using valreza.Workflow.ArchiveLink;
using valreza.Workflow.Core.Domain;

namespace valreza.LearningTool.UI.Training
{
  using AF.Common.Logging;
  using AF.Common;

  using valreza.AF.Presentation.Forms;
  using valreza.Workflow.Core.Data;

  using System;
  using System.Linq;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  
  /// <summary>
  /// Hauptsteuerelement und Einstiegspunkt in den Trainings GUI-Bereich des LearningTools  
  /// </summary>
  public partial class TrainingControl : CaptureThis.Common.Presentation.ControlBaseWithServices
  {
    #region Methoden

    /// <summary>
    /// Returns false with result set to null when the sender cannot be locked, or when no filter
    /// was given for an address type other than StorageLocation or DMS and no client is chosen.
    /// Otherwise it returns true, and result lists the files that failed to load; those files are
    /// already removed from the container. The unit of work is committed only on the true path.
    /// </summary>
    public bool LoadTrainingData(StatisticMonitorResult statisticMonitorResult,
                                 FileFilterCollection fileFilterCollection,
                                                           LearingFileContainer learingFileContainer,
                                               out FileRequestResult result)
    {
      // Precondition: every later step reads fields of statisticMonitorResult.
      if (statisticMonitorResult == null) throw new ArgumentNullException("statisticMonitorResult");

      // Clears what the previous supplier left in the session singleton; DmsName must be null here
      // because the DMS branch below tests it to decide on DmsSupplierTraining.
      TrainingSession.Instance.DmsFingerprint = null;
      TrainingSession.Instance.SomethingTrained = false;
      TrainingSession.Instance.TrainingsFolderId = -1;
      TrainingSession.Instance.DmsName = null;
      TrainingSession.Instance.TrainControlMode = TrainControlMode.None;
            
      using (IUnitOfWork uow = this.CreateUnitOfWork())
      {
        var supplierService = this.ServiceFactory.Get<ISupplierService>(uow);

        // Only Sender addresses resolve a supplier here; for other address types Supplier stays as
        // passed in.
        if (statisticMonitorResult.AddressType == AddressType.Sender)
        {
          statisticMonitorResult.Supplier = supplierService.TryGetSupplier(statisticMonitorResult.Number,
                                                                           statisticMonitorResult.ProfileId,
                                                                           statisticMonitorResult.ClientId,
                                                                           statisticMonitorResult.AddressType);
          // The lookup found nothing, so an unsaved supplier is built from the statistic's number
          // and name; its Id is not above zero, which sends it into the insert below.
          if (statisticMonitorResult.Supplier == null)
          {
            statisticMonitorResult.Supplier = new Supplier();
            statisticMonitorResult.Supplier.CustomerSupplierNumber = statisticMonitorResult.Number;
            statisticMonitorResult.Supplier.Name = statisticMonitorResult.Name;
          }

          // An Id of zero or less means the supplier is not yet stored. After
          // InsertWithExistenceCheck the Id can still be unset, so the supplier is read back by
          // its number.
          if (statisticMonitorResult.Supplier.Id <= 0)
          {
            supplierService.InsertWithExistenceCheck(statisticMonitorResult.Supplier,
                                           statisticMonitorResult.ProfileId,
                                           statisticMonitorResult.ClientId,
                                           statisticMonitorResult.AddressType);

            if (statisticMonitorResult.Supplier.Id <= 0)
            {
              var newSupplier = supplierService.TryGetSupplier(statisticMonitorResult.Supplier.CustomerSupplierNumber,
                                                               statisticMonitorResult.ProfileId,
                                                               statisticMonitorResult.ClientId,
                                                               statisticMonitorResult.AddressType);
              // If the read-back also finds nothing, the unsaved supplier object is kept.
              if (newSupplier != null)
                statisticMonitorResult.Supplier = newSupplier;
            }
          }
          // The sender is locked before any files are loaded; when LockSender returns false
          // nothing else is loaded.
          if (
           !
           TrainingSession.Instance.LockSender(statisticMonitorResult.Supplier)
           )
          {
            result = null;
            return false;
          }
        }

        ICacheContainer learnigFieldCache = 
                                            IoC_Kernel.Kernel.Instance.Get<IEntityCache>().OcrResults;
        // The OCR results cache is emptied so that results from a previously loaded supplier
        // cannot show up in this session.
        learnigFieldCache.Clear();
        
        // SupplierTraining is set before LoadBasicTrainingData so that the basic load sees the session in
        // single-supplier mode; the DMS branch below may switch it to DmsSupplierTraining.
        TrainingSession.Instance.TrainControlMode = TrainControlMode.SupplierTraining;
        LoadBasicTrainingData(statisticMonitorResult);
        
        // A ClientId of 0 means no client; ChosenClient is then null, which the filter check below
        // relies on.
        if (statisticMonitorResult.ClientId != 0)
        {
          IClientService clientService = this.ServiceFactory.Get<IClientService>(uow);
          Learning.Domain.Entities.Addresses.Clients.Client client = clientService.Get(statisticMonitorResult.ClientId);
          TrainingSession.Instance.ChosenClient = client;
        }
        else
        {
          TrainingSession.Instance.ChosenClient = null;
        }

        IFileService fileManager = this.ServiceFactory.Get<IFileService>(uow);

        // With no filter given, StorageLocation always gets a filter built from the statistic.
        // Other non-DMS types need a chosen client first. Example: Sender with ClientId 0 leaves
        // ChosenClient null and the method returns false. For DMS with no filter,
        // fileFilterCollection stays null and is passed to GetFiles as is.
        if (fileFilterCollection == null && statisticMonitorResult.AddressType == AddressType.StorageLocation)
        {
          fileFilterCollection = new FileFilterCollection(statisticMonitorResult.ProfileId,
                                                          statisticMonitorResult.ClientId,
                                                          statisticMonitorResult.SupplierId,
                                                          statisticMonitorResult.AddressType);

        }
        else if (fileFilterCollection == null && statisticMonitorResult.AddressType != AddressType.DMS)
        {
          

          if (TrainingSession.Instance.ChosenClient == null)
          {
            result = null;
            return false;
          }

          fileFilterCollection = new FileFilterCollection(statisticMonitorResult.ProfileId,
                                                          statisticMonitorResult.ClientId,
                                                          statisticMonitorResult.SupplierId,
                                                          statisticMonitorResult.AddressType);
        }

        if (statisticMonitorResult.AddressType == AddressType.DMS)
        {
          // DMS training shows existing field and table trainings read-only.
          TrainingSession.Instance.FieldTrainingsReadOnly = true;
          TrainingSession.Instance.TableTrainingsReadOnly = true;

          // DmsName was reset to null at the start of this method, so DmsSupplierTraining is set only if
          // LoadBasicTrainingData or a later step filled it in.
          if (!string.IsNullOrWhiteSpace(TrainingSession.Instance.DmsName))
            TrainingSession.Instance.TrainControlMode = TrainControlMode.DmsSupplierTraining;
        }
        else
        {
          TrainingSession.Instance.FieldTrainingsReadOnly = false;
          TrainingSession.Instance.TableTrainingsReadOnly = false;
        }

        if (TrainingSession.Instance.TrainControlMode == TrainControlMode.DmsSupplierTraining)
        {

          // The DMS main fingerprint is looked up only in DmsSupplierTraining mode; in all other modes
          // DmsFingerprint stays null from the reset above.
          IDmsFingerprintService dmsFingerprintService = IoC_Kernel.Kernel.Instance.Get<IDmsFingerprintService>();

          // Looks up the main fingerprint of the named DMS within the statistic's profile.
          TrainingSession.Instance.DmsFingerprint = dmsFingerprintService.GetMainFingerprintForDms(TrainingSession.Instance.DmsName, statisticMonitorResult.ProfileId);
        }


        // Runs after TrainControlMode and the read-only flags are final, so field training starts
        // in the mode chosen above.
        fieldTrainingControl.Initialize();
        this.SetLearningToolAction();
        IFileCommunication fileCommunication = TrainingSession.Instance.FileCommunication;

        // With no container given, files are fetched through the file service; otherwise the given
        // container's files are loaded again from the archive.
        if (learingFileContainer == null)
        {
          SupplierOcrType supplierOcrType;
          
          // DMS training has no supplier to ask, so a default SupplierOcrType is used; otherwise
          // the stored type is used, or a default one when none is stored.
          if (statisticMonitorResult.AddressType==AddressType.DMS)
          {
            supplierOcrType = new SupplierOcrType();
          }
          else
          {
            supplierOcrType = supplierService.GetSupplierOcrType(statisticMonitorResult.Supplier) ??
                            new SupplierOcrType();
          }

          // While files load, the file service can raise this event to ask the user whether to
          // continue.
          fileManager.FileLoadingNeedUserReaction
            += fileManager_FileLoadingNeedUserReaction;

          // An archive connection is only used when the UseWorkflow setting is on; otherwise null
          // is passed to GetFiles.
          var archiveConnection = Properties.Settings.Default.UseWorkflow ? WorkingObject.Instance.WorkflowArchiveConnection : null;
          var workflowArchiveConnection = archiveConnection 
            as WorkflowArchiveConnection;
          // Login again if logged out by DMS for WfDoClean/GetDocuments
          if (workflowArchiveConnection != null
            && workflowArchiveConnection.Corrupted)
          {
            WorkflowSession.Instance.InitializeWorkflow();
            WorkingObject.Instance.WorkflowArchiveConnection = 
              new WorkflowArchiveConnection(WorkflowSession.Instance.
              WorkflowDocumentManager);
            archiveConnection  = WorkingObject.Instance.WorkflowArchiveConnection;
          }
          // GetFiles fills result with per-file errors, which are handled after both branches.
          learingFileContainer = fileManager.GetFiles(fileFilterCollection, fileCommunication, archiveConnection,
                                                      supplierOcrType.OcrType, out result);
          learingFileContainer.SupplierOcrType = supplierOcrType;
        }
        else
        {
          // Each file is loaded separately, and a failure is stored in result for that file
          // instead of stopping the loop.
          result = new FileRequestResult();
          foreach (var file in learingFileContainer.Files)
          {
            try
            {
              

                // This branch uses WorkingObject's current workflow connection directly, without
                // the UseWorkflow check or re-login done in the other branch.
                fileCommunication.LoadFileFromArchive(file, WorkingObject.Instance.ChosenProfile, 
                                                      WorkingObject.Instance.WorkflowArchiveConnection,
                                                      false);
                

            }
            catch (Exception ex)
            {
              _log.Error("Datei konnte nicht abgeholt werden", ex);
              result.AddError(file, ex);
            }
          }
        }

        // Every file that failed in either branch is logged and taken out of the container before
        // the container is handed on.
        foreach (KeyValuePair<LearningFile, Exception> learningFileExceptionPair in result.Exceptions)
        {
          _log.WarnFormat("Remove File: {0} because of {1}", learningFileExceptionPair.Key, learningFileExceptionPair.Value.Message);
          fileManager.RemoveFile(learingFileContainer, learningFileExceptionPair.Key,
                                 WorkingObject.Instance.ChosenProfile.Id);
        }

        // The supplier and statistic are stored on the container so that closing and recognition
        // can read them from it later.
        learingFileContainer.Supplier = statisticMonitorResult.Supplier;
        learingFileContainer.StatResult = statisticMonitorResult;
        TrainingSession.Instance.LearningFileContainer = learingFileContainer;
        
        // The learning form loads the container only when a viewer control exists.
        if (WorkingObject.Instance.ViewerControl != null )
        {
          WorkingObject.Instance.LearningForm.LoadFileContainer(learingFileContainer);
        }

        // For table actions the overview is filled, called with an empty string argument.
        if (WorkingObject.Instance.LearningToolAction==LearningToolAction.Table ||
            WorkingObject.Instance.LearningToolAction == LearningToolAction.DmsTable)
        {
          this.FillOverviewData("");
        }
        
        // The lock timer restarts before the commit; the early returns above leave the unit of
        // work without a commit.
        TrainingSession.Instance.ResetAndStartLockTimer();
        uow.Commit();
      }

      return true;
    }

   
    /// <summary>
    /// Asks the user with a Yes/No message box shown on the default desktop; No sets e.Cancel so
    /// the file service stops loading.
    /// </summary>
    void fileManager_FileLoadingNeedUserReaction(object sender, FileLoadingNeedUserReactionEventArgs e)
    {
      DialogResult result =
        MessageBoxAdapter.Show(this.TranslationService.Translate(
        TranslationKeys.Keine_Daten_zu_trainieren),
        this.TranslationService.Translate(
        TranslationKeys.Frage), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

      e.Cancel = !(result == DialogResult.Yes);
    }

    /// <summary>
    /// Schliesst den aktuellen Supplier
    /// </summary>
    public void CloseCurrentSupplier(bool moveFilesForSupplierToRecognition = true)
    {
      // Settings are saved and the line item views cleared before the container is read, so this
      // runs even when no container is loaded.
      this.SaveTrainingUserSettings();
      ClearLineItemControl();
      lineItemControl.Reset();
      lineItemOverviewControl1.Clear();

      

      LearingFileContainer fileContainer = TrainingSession.Instance.LearningFileContainer;

      
      // Releases, OCR type handling and the document move happen only when a main manager and a
      // loaded container both exist.
      if (WorkingObject.Instance.MainManager != null && fileContainer != null)
      {
          if (fileContainer.Supplier != null)
          {
            // A ChosenProfileId of -1 returns here, which also skips closing the viewer image and
            // clearing caches below.
            if (WorkingObject.Instance.ChosenProfileId == -1)
              return;

            // The OCR type is only stored for profiles that allow more than one OCR source.
            if (WorkingObject.Instance.ChosenProfile.MultipleOcrSources)
            {
              if (fileContainer.SupplierOcrType != null)
              {
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                var ocrType = supplierService.GetSupplierOcrType(fileContainer.Supplier);
                // With no stored OCR type the container's type is inserted; with a different
                // stored type the user decides whether to overwrite it. An equal type needs
                // nothing.
                if (ocrType == null)
                {
                  ocrType = new SupplierOcrType
                  {
                    SupplierId = fileContainer.Supplier.Id,
                    OcrType = fileContainer.SupplierOcrType.OcrType,
                            
                  };
                  WorkingObject.Instance.MainManager.SupplierManagement.InsertOcrType(ocrType);
                }
                else if (ocrType.OcrType != fileContainer.SupplierOcrType.OcrType)
                {
                  var message = this.TranslationService.Translate(TranslationKeys.Lesewerkzeug_ändern);
                  var title = this.TranslationService.Translate(TranslationKeys.Frage);
                  var result =
                    MessageBoxAdapter.Show(message,
                    title, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                  if (result == DialogResult.Yes)
                  {
                    ocrType.OcrType = fileContainer.SupplierOcrType.OcrType;
                    ocrType.SupplierId = fileContainer.Supplier.Id;
                    WorkingObject.Instance.MainManager.SupplierManagement.UpdateSupplierOcrType(ocrType);
                  }
                }
              }
            }

            
              // The release title is the supplier number, name and the translated auto-release
              // text; -1 is passed as the fingerprint id.
              WorkingObject.Instance.MainManager.ReleaseManager.CreateNewRelease(
                fileContainer.Supplier.CustomerSupplierNumber + " " +
                fileContainer.Supplier.Name + " " + this.TranslationService.Translate(TranslationKeys.Auto_Release), fileContainer.Supplier.Id,-1);

            
            // The values are copied from the session on the UI thread before the worker starts, so
            // the worker does not read the container that is set to null further down.
            var movementInitialization = new SupplierMovementInitialization()
            {
              ClientId = TrainingSession.Instance.ClientId,
              Supplier = TrainingSession.Instance.CurrentSupplierInTraining,
              ProfileId = WorkingObject.Instance.ChosenProfile.Id,
              ArchiveIds = fileContainer.Files,
              SomethingTrained = TrainingSession.Instance.SomethingTrained
            };
            // The worker starts only for a current supplier in training and when the caller asked
            // for the move; CloseCurrentSupplier does not wait for it.
            if (TrainingSession.Instance.CurrentSupplierInTraining !=  null & moveFilesForSupplierToRecognition)
            {
              BackgroundWorker bg = new BackgroundWorker();
              bg.DoWork += bgmoveDocumentsToRecognition_DoWork;
              bg.RunWorkerAsync(movementInitialization);
            }

            if (TrainingSession.Instance.DmsFpsFromSupplierTrainingToRelease != null &&
                TrainingSession.Instance.DmsFpsFromSupplierTrainingToRelease.Count > 0)
            {
              // Each DMS fingerprint collected during supplier training gets its own release; the
              // list is then replaced with an empty one so a later close does not release them
              // again.
              foreach (int dmsFpId in TrainingSession.Instance.DmsFpsFromSupplierTrainingToRelease)
              {
                WorkingObject.Instance.MainManager.ReleaseManager.CreateNewRelease(this.TranslationService.Translate(TranslationKeys.DMS_Auto_Release), -1,dmsFpId);

              }
              TrainingSession.Instance.DmsFpsFromSupplierTrainingToRelease = new List<int>();
            }
          }
          else if (fileContainer.DmsStatResult != null)
          {

            // A container without a supplier but with a DMS statistic gets one release for that
            // DMS's fingerprint, with -1 as supplier id.
            WorkingObject.Instance.MainManager.ReleaseManager.CreateNewRelease(fileContainer.DmsStatResult.Dms.DmsName + " " +
                this.TranslationService.Translate(TranslationKeys.Auto_Release), -1, fileContainer.DmsStatResult.Dms.FingerprintId);
          }

          // Runs after the releases above in both the supplier and the DMS case.
          WorkingObject.Instance.RecognitionRunner.SetReleaseFromRecognitionManagerToNow();

      }

      // Viewer, caches and container are cleared last, after the release steps have read the
      // container.
      WorkingObject.Instance.Viewer.CloseImage();

      if (WorkingObject.Instance.MainManager != null)
      {
        ILearningFieldService learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
        learningFieldService.ClearLearningFieldCache();
      }

      if (WorkingObject.Instance.ViewerControl != null) WorkingObject.Instance.ViewerControl.ClearThumbNails();
      
      TrainingSession.Instance.LearningFileContainer = null;

      if (WorkingObject.Instance.MainManager != null)
      {
        WorkingObject.Instance.MainManager.MultipageManager.ClearCache();
        WorkingObject.Instance.MainManager.FileManager.ClearFileCache();
      }
    }

    /// <summary>
    /// Runs on a worker thread. The lock on _lock makes overlapping workers from quick successive
    /// closes run one after another. Any exception is only logged as a warning.
    /// </summary>
    void bgmoveDocumentsToRecognition_DoWork(object sender, DoWorkEventArgs e)
    {
      lock (_lock)
      {
        try
        {
          SupplierMovementInitialization initObj = e.Argument as SupplierMovementInitialization;

          // A null or wrongly typed argument ends the work with nothing done.
          if (initObj == null)
            return;

          IStatisticService statService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
          Profile profile = WorkingObject.Instance.ChosenProfile;

          // Documents go to recognition only when something was trained and the profile setting
          // allows it; the setting defaults to true.
          if (initObj.SomethingTrained)
          {
            bool moveDocumentToRecognition =
              profile.GetCustomSettingValue<bool>(
                ProfileCustomSettingConstants.MOVE_TO_RECOGNITION_AFTER_TRAINING,
              true);

            if (moveDocumentToRecognition)
            {
              WorkflowFullConfigData workflowConf =
                WorkflowSession.Instance.WorkflowMonitor.GetWorkflowConfigData(profile.WorkflowID);

              statService
                .MoveDocumentsToRecognition(initObj.Supplier, workflowConf, initObj.ClientId, initObj.ProfileId);
            }
          }

          // Trained flags and statistic queue entries need both the loaded files and a supplier.
          if (initObj.ArchiveIds != null && initObj.Supplier != null)
          {
            IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            IStatisticService localStatisticService = statService;

            // Each loaded file gets a trained flag based on whether anything was trained on it in
            // SupplierTraining mode.
            foreach (LearningFile lFile in initObj.ArchiveIds)
            {
              //Setzt Statistik Rec Learning Flag
              bool result = fileService.SomethingTrainedOnFile(lFile, TrainControlMode.SupplierTraining);
              // The trained flag stored for each document follows whether anything was trained on
              // that file in SupplierTraining mode.
              documentService.SetTrained(lFile.ArchiveId, result);
              localStatisticService.SetLastRecognizedForTrainingOn(lFile.ArchiveId);
            }

            foreach (LearningFile lFile in initObj.ArchiveIds)
            {
              localStatisticService.SetLastRecognizedForTrainingOn(lFile.ArchiveId);
            }

            // The number of files to train comes from the profile and defaults to 20.
            var fileCount =
              profile.GetCustomSettingValue<int>(
                ProfileCustomSettingConstants.STATISTIC_FILECOUNT_TRAINING, 20);

            var files = statService.GetFilesToTrain(initObj.Supplier, initObj.ClientId, initObj.ProfileId, fileCount);

            var fileIdsToAdd = new List<string>();

            // Only files not already loaded are added. Example: loaded files A and B,
            // GetFilesToTrain returns B, C and D, so fileIdsToAdd becomes C and D.
            foreach (var nextArchiveId in files)
            {
              if (initObj.ArchiveIds.All(c => c.ArchiveId!=nextArchiveId.ArchiveId))
              {
                fileIdsToAdd.Add(nextArchiveId.ArchiveId);
              }
            }

            if (fileIdsToAdd.Any())
            {
              //Bei AddressType DMS sollen die Daten benutzt werden...
              //Wären eigtl die Daten sonst unbrauchbar und würden wieder aus der selbsterstellten Statistik verschwinden
              if (TrainingSession.Instance.AddressType!= AddressType.DMS)
              {
                // These session values are read at this moment on the worker thread, not from the
                // copy in initObj. Sender queues RecognitionForTraining and StorageLocation queues
                // LocationRecognition; other address types queue nothing.
                if (TrainingSession.Instance.CurrentSupplierInTraining != null)
                {
                  if (TrainingSession.Instance.AddressType==AddressType.Sender)
                  localStatisticService.InsertStatisticQueueEntryForTrainingRecognition(fileIdsToAdd,
                                                                      initObj.Supplier.CustomerSupplierNumber,
                                                                      initObj.ClientId,
                                                                      profile.Id,
                                                                      ActionType.RecognitionForTraining);
                  else if (TrainingSession.Instance.AddressType == AddressType.StorageLocation) 
                    localStatisticService.InsertStatisticQueueEntryForTrainingRecognition(fileIdsToAdd,
                                                                      initObj.Supplier.CustomerSupplierNumber,
                                                                      initObj.ClientId,
                                                                      profile.Id,
                                                                      ActionType.LocationRecognition);
                }
              }
              else
              {
                // For DMS, entries are queued one id at a time, each with the supplier number and
                // client taken from the matching loaded file; the supplier number stays empty when
                // that file has no supplier.
                foreach (var archiveId in fileIdsToAdd)
                {
                  LearningFile f =
                    initObj.ArchiveIds.FirstOrDefault(c => c.ArchiveId == archiveId);
                  string supplier = "";
                  if (f != null)
                  {
                    if (f.Supplier != null)
                    {
                      supplier = f.Supplier.CustomerSupplierNumber;
                    }
                    localStatisticService.InsertStatisticQueueEntryForTrainingRecognition(new List<string> {archiveId},
                                                                                          supplier, f.ClientId,
                                                                                          profile.Id,
                                                                                          ActionType.RecognitionForTraining);
                  }
                }
              }
            }

            // The supplier statistic entry is queued whether or not files were added, with an
            // action type chosen by whether the supplier is a sender group.
            ActionType action = initObj.Supplier.IsSenderGroup
                                  ? ActionType.SenderGroupStatisticFromLearningTool
                                  : ActionType.SupplierStatisticFromLearningTool;
            localStatisticService.InsertStatisticServiceQueueForSupplierStatistic(initObj.Supplier.CustomerSupplierNumber,
                                                                                  initObj.ClientId,
                                                                                  initObj.ProfileId,
                                                                                  action);
          }
        }
        catch (Exception ex)
        {
          _log.Warn(ex);
        }
      }
    }

    /// <summary>
    /// Lädt den übergebenen LearingFileContainer in die Trainingssitzung.
    /// </summary>
    public void LoadFileContainer(LearingFileContainer learingFileContainer)
    {
      // Removing the handler before adding it keeps one subscription when the same container is
      // loaded more than once.
      if (learingFileContainer == null) throw new ArgumentNullException("learingFileContainer");
      learingFileContainer.RemovedFile -= this.FileContainer_RemovedFile;
      learingFileContainer.RemovedFile += this.FileContainer_RemovedFile;
      Profile profile = WorkingObject.Instance.ChosenProfile;

      if (learingFileContainer.Supplier != null)
      {
        // A supplier with Id -1 that still has files throws; an empty container passes.
        if (learingFileContainer.Supplier.Id == -1 && learingFileContainer.Files.Count > 0)
        {
          throw new AF.Common.Exceptionhandling.Exceptions.EntityNotFoundException(learingFileContainer.Supplier.Id.ToString());
        }
      }

      // The learning field cache is always emptied, and then filled only when the container has a
      // supplier.
      ILearningFieldService learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
      learningFieldService.ClearLearningFieldCache();
      if (learingFileContainer.Supplier != null)
      {
        learningFieldService.LoadLearningFieldCache(learingFileContainer.Supplier.Id);
      }


      TrainingSession trainingSession = TrainingSession.Instance;

      // Change markers from the previous container are reset so its edits are not treated as edits
      // of this one.
      trainingSession.ResetChangedInFieldElementControls();
      trainingSession.ResetChangedInLineItemControls();

      WorkingObject.Instance.ViewerControl.Initialize(WorkingObject.Instance);

      trainingSession.LearningFileContainer = learingFileContainer;
      // Lets pending window messages run after the viewer is set up and before recognition
      // refreshes the files.
      Application.DoEvents();

      Action action = () =>
        {
          try
          {
            int fpId = trainingSession.GetFingerprintId();

            WorkingObject.Instance.RecognitionRunner.RefreshFiles(trainingSession.LearningFileContainer, profile, ManagerMode.LearningPlugin,
                                                                  fpId);
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        };

      // Invoke runs the refresh on the control's UI thread and waits for it; an error in the
      // refresh is logged, not thrown.
      this.Invoke(action);
      trainingSession.ResetAndStartLockTimer();
    }

    /// <summary>
    /// The viewer is made read-only before the training closes; any exception goes to
    /// HandleException with false.
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
      try
      {
        WorkingObject.Instance.Viewer.IsReadOnly = true;
        TrainingSession.Instance.CloseTraining();
        LearningToolDocumentFlowWatcher.Instance.Reset();
      }
      catch (Exception exc)
      {
        this.HandleException(exc, false);
      }
    }


   

    #endregion


  }
}
