/*
 * Handles what happens around a save in the document viewer, keeps a few display controls in step
 * with session flags, and starts a training session. Before a save, the save is cancelled unless
 * the viewer has changes and the current learning file maps to a stored document; for an already
 * trained document the user is asked first, unless they turned that question off. After a
 * successful save, the file replaces the stored document in the workflow, all rules for the file
 * are deleted, and by default the document is moved to the first OCR step and watched. Train loads
 * the data, reinitializes the custom tabs and, when loading worked, queues recognition on a
 * background worker. Most state is shared through the TrainingSession.Instance and
 * WorkingObject.Instance singletons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.CaptureThis.Common.Workflow;
using valreza.ImageViewer;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Recognition;
using valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Ninject;

namespace valreza.LearningTool.UI.Training
{
	public partial class TrainingControl : ControlBaseWithServices
	{
        #region eventHandling    
      
        /// <summary>
        /// Setting e.Cancel stops the viewer's save. The save is cancelled when the sender is not a
        /// ValrezaViewer, when the viewer has no changes, or when the archive id is missing or not
        /// a Guid. For example, an ArchiveId of "abc" leaves id at Guid.Empty, which cancels the
        /// save.
        /// </summary>
        private void OnViewerBeforeSave(Object sender, ValrezaViewerBeforeSaveEventArgs e)
        {

            var viewer = sender as ValrezaViewer;
            var id = Guid.Empty;
            // A null LearningFile or RecognitionDocument gives a null string, so TryParse fails
            // and id stays Guid.Empty, which leads to the cancel branch.
            Guid.TryParse(TrainingSession.Instance.LearningFile?.RecognitionDocument?.ArchiveId, out id);
            if (viewer == null || !viewer.HasChanges || id.Equals(Guid.Empty))
            {
                //Event schlucken
                e.Cancel = true;
                return;
            }    

            // The document is looked up by the parsed Guid's string form; if it is not stored, the
            // save is cancelled as well.
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var document = documentService.GetById(id.ToString());
            if (document == null)
            {
                e.Cancel =  true;
                return;
            }
          
            var showAgainService = IoC_Kernel.Kernel.Instance.Get<IShowInfoNeverAgainService>();
            // Only trained documents trigger the question; for an untrained document the save goes
            // ahead without any prompt.
            if (document.Trained)
            {
                var caption = TranslationService.Translate(TranslationKeys.SaveChanges);
                var yesText = TranslationService.Translate(TranslationKeys.Yes);
                var noText = TranslationService.Translate(TranslationKeys.No);
                // The message body is two translated lines about deleting training rules, followed
                // by the save question, separated by Environment.NewLine.
                var text = String.Join(Environment.NewLine, TranslationService.Translate(TranslationKeys.TrainingRules_Ask_DeleteAfterDocumentOrientaionChange_L1), TranslationService.Translate(TranslationKeys.TrainingRules_Ask_DeleteAfterDocumentOrientaionChange_L2), TranslationService.Translate(TranslationKeys.Frage_Aenderungen_speichern));

                // The same key is passed to ShowNeverAgain below. Once the user has suppressed the
                // question, this returns false and the save proceeds with no prompt and no cancel.
                var mustShow = showAgainService.MustShowMessage("DocOriantationChange_DeleteTrainigRules", EnvironmentTools.UserName);
                if (mustShow)
                {
                    var neverShowAgain = false;

                    // The Yes and No texts are passed in two of the button slots; the out flag
                    // reports whether the user ticked the never-show-again option.
                    var result = frmMessageBox.Show(text, caption,
                        CustomMessageBoxIcon.Confirm, string.Empty, yesText, out neverShowAgain,
                        string.Empty, string.Empty, noText, string.Empty);
                    // The suppression is stored whatever the answer was, so ticking the option and
                    // answering No still turns the question off for later saves.
                    if (neverShowAgain)
                    { 
                        showAgainService.ShowNeverAgain("DocOriantationChange_DeleteTrainigRules", EnvironmentTools.UserName);
                    }

                    // Only an explicit No cancels the save; any other result lets it go ahead.
                    if (result == CustomDialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Saves document if meta data has changed 
        /// and moves document to OCR
        /// </summary>
        private void OnViewerAfterSave(Object sender, ValrezaViewerAfterSaveEventArgs e)
        {
            
            // On a failed save, the translated failure text and the viewer's ErrorMsg are shown,
            // and nothing is written to storage.
            if (e.SaveFailed)
            {
                var message = TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen) + Environment.NewLine + e.ErrorMsg;
                MessageBoxAdapter.Show(this, message, TranslationService.Translate(TranslationKeys.Fehlermeldung), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // This is the same guard as in OnViewerBeforeSave, so the rest only runs while
            // viewer.HasChanges is still true after the save.
            var viewer = sender as ValrezaViewer;
            var id = Guid.Empty;
            Guid.TryParse(TrainingSession.Instance.LearningFile?.RecognitionDocument?.ArchiveId, out id);
            if (viewer == null || !viewer.HasChanges || id.Equals(Guid.Empty))
            {
                return;
            }

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var document = documentService.GetById(id.ToString());
            if (document == null)
            {
                return;
            }

            // Create DocumentContainer for replacing
            var chosenProfile = WorkingObject.Instance.ChosenProfile;

            //Dokument in Profile ablegen
            var viewerFileData = viewer.GetSelectedViewerFileData();
            // Without selected file data there is nothing to put into storage, so the stored
            // document is left unchanged.
            if (viewerFileData == null)
            {
                return;
            }

            // The container combines the stored document, the viewer's saved file data and the
            // chosen profile. It is the input for the storage replacement.
            var workflowDocumentContainer = new DocumentContainerCreator().CreateDocumentContainerForReplaceDocumentInStorage(document, viewerFileData, chosenProfile);

            // The document's NextStep is used as the processing step, and the user and machine
            // come from the environment.
            var workstationConfiguration = new WorkstationConfigData
            {
                User = Environment.UserName,
                ProcessingStep = document.NextStep,
                StationType = "I",
                Computer = Environment.MachineName
            };

            // If the replacement fails, the message is logged and shown, and the method stops
            // before any rules are deleted or the document is moved.
            var result = WorkflowSession.Instance.WorkflowDocumentManager.ReplaceDocumentInStorage(workflowDocumentContainer, workstationConfiguration);
            if (!result.Success)
            {
                var message = TranslationService.Translate(TranslationKeys.Speichern_ist_fehlgeschlagen) + Environment.NewLine + result.Message;
                _log.Error(result.Message);
                MessageBoxAdapter.Show(this, message, TranslationService.Translate(TranslationKeys.Fehlermeldung), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var observer = WorkflowSession.Instance.WorkflowMonitor;
            // This workflow configuration is read before the rules are deleted; it is used further
            // down to find the OCR step.
            var config = observer.GetWorkflowConfigData("1");

            var ruleDeleteHelper = new RuleDeleteHelper();
            // A false result only produces a warning. Processing continues, so the document can
            // still be moved even if some rules remain.
            var deleteAllRules = ruleDeleteHelper.DeleteAllRulesForFile(chosenProfile, id.ToString(), false);
            if (!deleteAllRules)
            {
                MessageBoxAdapter.Show( TranslationService.Translate(TranslationKeys.Nicht_alle_Regeln_geloescht), TranslationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Recognition states are reset only when the session does not disable recognition on
            // training actions.
            if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();

            // The default of true means the document is moved to OCR whenever the profile's custom
            // settings lack this key.
            if (DictionaryValueByKeyLoader.GetValueByKey<bool>(chosenProfile.CustomSettings, ProfileCustomSettingConstants.ValrezaViewer_Document_To_Ocr_After_Change, true))
            {
                // The first workflow step whose first station is of type Ocr is the OCR
                // target; if no step matches, the move is reported as failed below.
                var step = config.ProcessingConfigDataByStep.FirstOrDefault(cfg => cfg.Value.ElementAt(0).Type == StationType2.Ocr).Value;
                // When no OCR step was found, moveResult stays null and the else branch reports
                // the failure. Otherwise the document id is passed as a one-element list to the
                // step's ProcessingStep.
                var moveResult = step == null ? null : WorkflowSession.Instance.WorkflowMonitor.DocumentActionChangeProcessingStep(
                    new List<string>() { id.ToString() },
                    step[0].ProcessingStep);
                // The move counts as successful only when there is a result and its BoolValue is
                // true.
                if (moveResult != null && moveResult.BoolValue)
                {
                    WorkingObject.Instance.ViewerControl.Refresh(TrainingSession.Instance.LearningFile);
                    // Application.DoEvents processes pending window messages, so the viewer
                    // refresh is handled before the document is added to the flow watcher.
                    Application.DoEvents();
                    LearningToolDocumentFlowWatcher.Instance.AddDocumentToWatch(id);

                    var showInfoService = IoC_Kernel.Kernel.Instance.Get<IShowInfoNeverAgainService>();
                    // This notice has its own suppression key, separate from the question asked in
                    // OnViewerBeforeSave.
                    var mustShow = showInfoService.MustShowMessage("DocOriantationChange_MovedToOcr", EnvironmentTools.UserName);
                    if (mustShow)
                    {
                        var caption = TranslationService.Translate(TranslationKeys.SaveChanges);
                        var yesText = TranslationService.Translate(TranslationKeys.OK);
                        var text = TranslationService.Translate(TranslationKeys.Document_Moved_to_OCR);
                        var neverShowAgain = false;

                        // This is an information box with a single OK button; its result is
                        // ignored and only the never-show-again flag is used.
                        frmMessageBox.Show(text, caption,
                            CustomMessageBoxIcon.Information, string.Empty, string.Empty, out neverShowAgain,
                            string.Empty, string.Empty, yesText, string.Empty);
                        if (neverShowAgain)
                        {
                            showInfoService.ShowNeverAgain("DocOriantationChange_MovedToOcr", EnvironmentTools.UserName);
                        }
                    }
                }
                else
                {
                    // If no OCR step was found, moveResult is null, so the error text after the ":
                    // " separator is empty.
                    var moveResultError = moveResult?.StringValue;

                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Fehler_Dokumentverschiebung) + ": " + moveResultError, TranslationService.Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        } 

        /// <summary>
        /// Forwards the spinner toggle to trainedSupplierControl1.
        /// </summary>
        private void ctrl_ToggleStatsGraphSpinner(object sender, EventArgs e)
        {
            trainedSupplierControl1.ToogleStatsGraphSpinner();
        }

        /// <summary>
        /// Applies the current layout's colors. The headline navigation panel gets its own
        /// background and foreground colors, while the tab pages and the field overview share the
        /// default panel background.
        /// </summary>
        private void SetColors()
        {
            headlineNavigationPanel.BackColor = LayoutContainer.CurrentLayoutContainer.NavigationPanelBackgroud;
            headlineNavigationPanel.ForeColor = LayoutContainer.CurrentLayoutContainer.NavigationPanelForegroud;

            var defaultPanelBackgoundColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;

            xtraTabLearning.BackColor = defaultPanelBackgoundColor;
            // Both BackColor and Appearance.BackColor are set on the learning tab control.
            xtraTabLearning.Appearance.BackColor = defaultPanelBackgoundColor;
            lineItemOverviewXtraTabPage.BackColor = defaultPanelBackgoundColor;

            xtraTabPageClassification.BackColor = defaultPanelBackgoundColor;
            xtraTabPageDoctypeAndSupplierDetails.BackColor = defaultPanelBackgoundColor;
            xtraTabPageDoctypeAndSupplierTraining.BackColor = defaultPanelBackgoundColor;
            xtraTabPageFieldTraining.BackColor = defaultPanelBackgoundColor;
            xtraTabPageLineItems.BackColor = defaultPanelBackgoundColor;
            xtraTabPageTableFieldDetails.BackColor = defaultPanelBackgoundColor;
            xtraTabPageTraining.BackColor = defaultPanelBackgoundColor;

            fieldOverviewControl1.BackColor = defaultPanelBackgoundColor;
        }

        
        /// <summary>
        /// Copies the session flag to both the checkbox and the menu item. Because it reads the
        /// flag instead of toggling, repeated calls leave both controls in the same state.
        /// </summary>
        private void recognizeOnlyCurrentSelectedFileChangedEvent(Object sender, EventArgs e)
        {
            var recognizeOnlyCurrentSelectedFile = TrainingSession.Instance.RecognizeOnlyCurrentSelectedFile;

            runRecognitionOnlyOnCurrentDocumentCheckBox.Checked = recognizeOnlyCurrentSelectedFile;
            runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Checked = recognizeOnlyCurrentSelectedFile;
        }

        /// <summary>
        /// Mirrors DisableRecognitionOnTrainingAction onto both of its controls in the same way.
        /// </summary>
        private void disableRecognitionOnTrainingActionChangedEvent(Object sender, EventArgs e)
        {
            var disableRecognitionOnTrainingAction = TrainingSession.Instance.DisableRecognitionOnTrainingAction;

            disableAutoRecCheckBox.Checked = disableRecognitionOnTrainingAction;
            disableAutoRecToolStripMenuItem.Checked = disableRecognitionOnTrainingAction;
        }

        #endregion eventHandling

        #region ctor
		/// <summary>
		/// Runs these steps in order: arrange the splitter, load the data, log load errors,
		/// reinitialize the custom tabs, then set up the line-item tab and page visibility. The
		/// background recognition check starts only when loading worked, and the load result is
		/// returned.
		/// </summary>
		public bool Train(StatisticMonitorResult statisticMonitorResult, FileFilterCollection fileFilterCollection, LearingFileContainer learingFileContainer = null, bool trainFromDocumentMonitor = false)
        {
            ArrangeSplitterPosition();

            // Lade TrainingsDaten
            var trainingDataloaded = LoadTrainingData(statisticMonitorResult, fileFilterCollection, learingFileContainer, out var result);
            // LogErrors ignores a null result or one without exceptions.
            LogErrors(result);

            if (trainFromDocumentMonitor)
            {
                // Training started from the document monitor changes the close button's caption.
                btnClose.Text = TranslationService.Translate(TranslationKeys.Training_beenden);
            }

            // Tabs neu initialisieren
            ReinitializeTabControls();

            // Aktiven LineItemControl Tab initialisieren
            InitializeLineItemTabs(lineItemTrainingTabControl.SelectedTabPage);
            xtraTabPageClassification.PageVisible = true;

            // Trainingsansicht oder Properties, daher Daten und LineItems müssen jeder zeit änderbar sein
            fieldTrainingControl.ReadOnly = false;
            // Both controls stay editable regardless of the load result.
            lineItemControl.ReadOnly = false;

            if (trainingDataloaded)
            {
                // Clears the learning form's message before the background work starts.
                WorkingObject.Instance.LearningForm.ShowMessage("", false, false);

                var backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += bgCheckForFilesToRecognize_DoWork;
                // ToList gives the worker its own list of archive ids rather than the container's
                // collection.
                var archiveIds = TrainingSession.Instance.LearningFileContainer.ArchiveIds.ToList();

                backgroundWorker.RunWorkerAsync(archiveIds);
            }

            return trainingDataloaded;
        }


        /// <summary>
        /// Runs on a BackgroundWorker thread, and any exception is only logged as a warning. Work
        /// is done only for a non-empty List&lt;string&gt; argument, and the method returns early
        /// when no supplier is in training, whatever the address type.
        /// </summary>
        private void bgCheckForFilesToRecognize_DoWork(object  sender, DoWorkEventArgs e)
        {
            try
            {
                if (e.Argument is List<String> archiveIds && archiveIds.Any())
                {
                    var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

                    List<string> res = null;
                    var supplier = TrainingSession.Instance.CurrentSupplierInTraining;
                    if (supplier == null)
                    {
                        return;
                    }

                    // Non-customer address types ask the statistic service which archive ids must
                    // be recognized; the customer type starts with an empty list instead.
                    if (TrainingSession.Instance.AddressType != AddressType.Customer)
                    {
                        res = statisticService.MustRecognize (archiveIds, TrainingSession.Instance.ClientId, supplier.CustomerSupplierNumber);
                    }
                    else
                    {
                        res = new List<string>();
                    }

                    // A null or empty list queues nothing.
                    if (res != null && res.Any())
                    {
                        // The control may be closed while the worker runs, so no entries are
                        // queued once it is disposing or disposed.
                        if (Disposing || IsDisposed)
                        {
                            return;
                        }

                        if (TrainingSession.Instance.AddressType == AddressType.Customer)
                        {
                            // Each id is matched to its learning file. Ids without a file are
                            // skipped, and a file without a supplier is queued with an empty
                            // supplier number and the file's own ClientId.
                            foreach (var archiveId in res)
                            {
                                var learningFile = TrainingSession.Instance.LearningFileContainer.Files.FirstOrDefault(file => file.ArchiveId == archiveId);
                                var supplierNumber = "";
                                if (learningFile != null)
                                {
                                    if (learningFile.Supplier != null)
                                    {
                                        supplierNumber = learningFile.Supplier.CustomerSupplierNumber;
                                    }
                                    statisticService.InsertStatisticQueueEntryForTrainingRecognition(new List<string>() { archiveId }, supplierNumber, learningFile.ClientId, WorkingObject.Instance.ChosenProfile.Id, ActionType.RecognitionFromLearningTool);
                                }
                            }
                        }
                        else
                        {
                            // All ids go into one queue entry with the session's supplier and
                            // client.
                            statisticService.InsertStatisticQueueEntryForTrainingRecognition(res, supplier.CustomerSupplierNumber, TrainingSession.Instance.ClientId, WorkingObject.Instance.ChosenProfile.Id, ActionType.RecognitionFromLearningTool);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _log.Warn(exception);
            }
        }

        /// <summary>
        /// Builds a CiDbContentContainer from the session supplier, the chosen profile, the
        /// fingerprint and the chosen client. Any of these that is null leaves its fields unset,
        /// and the container and profile are then passed to every custom tab.
        /// </summary>
        private void ReinitializeTabControls()
        {
            // Initialisierungsdaten zusammensetzen
            var ciInitData = new CiDbContentContainer();
            TrainingSession trainingSession = TrainingSession.Instance;
            var supplier = trainingSession.CurrentSupplierInTraining;

            if (supplier != null)
            {
                ciInitData.SupplierExternalNumber = supplier.CustomerSupplierNumber;
                ciInitData.SupplierId = supplier.Id;
            }
            var profile = WorkingObject.Instance.ChosenProfile;
            if (profile != null)
            {
                ciInitData.ProfileId = profile.Id;
            }

            if (trainingSession.DmsFingerprint != null)
            {
                ciInitData.FingerprintId = trainingSession.DmsFingerprint.Id;
            }

            var clientData = trainingSession.ChosenClient;
            if (clientData != null)
            {
                ciInitData.ClientExternalNumber = clientData.ExternalNumber;
                ciInitData.ClientId = clientData.Id;
            }

            // A blank supplier number only breaks into an attached debugger, once; execution
            // continues either way.
            if (string.IsNullOrWhiteSpace( ciInitData.SupplierExternalNumber))
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absender nicht gesetzt!");
            }
            // Each tab gets its own try block, so a tab that throws is logged and the remaining
            // tabs are still reinitialized.
            foreach (ICustomTrainingTab customTrainingTab in _customTabControls)
            {
                try
                {
                    customTrainingTab.ReInitialize(ciInitData, profile);
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
            }
        }

        /// <summary>
        /// Passes the learning file to every custom tab, isolating each tab's failure in the same
        /// way as ReinitializeTabControls.
        /// </summary>
        public void ReloadFile(LearningFile learningFile)
        {
            foreach (ICustomTrainingTab customTrainingTab in _customTabControls)
            {
                try
                {
                    customTrainingTab.ReloadFile(learningFile);
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
            }
        }

        /// <summary>
        /// Informationen über aufgetretene Fehler extrahieren und loggen
        /// </summary>
        private void LogErrors(FileRequestResult result)
        {
            // Only a result that has at least one exception is passed on to the learning form.
            if (result != null && result.Exceptions != null && result.Exceptions.Count > 0)
            {
                // Ausnahmefehler in Logdatei hinterlegen
                WorkingObject.Instance.LearningForm.LogErrors(result);
            }
        }

        /// <summary>
        /// Load header informations and the tab-pages which do no need a learning-file
        /// </summary>
		private void LoadBasicTrainingData(StatisticMonitorResult statisticMonitorResult)
        {
            // The stopwatch times the method for the debug output at the end.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // A missing supplier is loaded from SupplierId and stored back into
            // statisticMonitorResult, so the code below and the session use the loaded one.
            if (statisticMonitorResult.Supplier == null)
            {
                ISupplierService supplierService = ServiceFactory.Get<ISupplierService>();
                statisticMonitorResult.Supplier = supplierService.GetSupplier(statisticMonitorResult.SupplierId);
            }
            if (statisticMonitorResult.Supplier != null)
            {
                DebugCTTools.WriteLine4Debug("TrainingControl.LoadBasicTrainingData for " + statisticMonitorResult.Supplier.FullName + " started");
                // The tab page is reset only when a supplier is known.
                this.ResetTabPageOnSupplierChange(statisticMonitorResult.Supplier.Id);
            }
            else
            {
                DebugCTTools.WriteLine4Debug("TrainingControl.LoadBasicTrainingData  started");
            }
            // Puts the supplier control into overview mode before it is initialized or refreshed
            // with the result.
            btnClose.Text = TranslationService.Translate(TranslationKeys.Zur_Trainingsübersicht);
            trainedSupplierControl1.IsOverViewControl = true;
			trainedSupplierControl1.InitializeOrRefresh(statisticMonitorResult);

            var mainWindowTitelStart = TranslationService.Translate(TranslationKeys.Valreza_Learning);

			// The title depends on the address type: Customer uses the prefix plus Name, and
			// Doctype uses Name without the prefix. Sender uses the prefix plus the supplier's
			// Name, or its CustomerSupplierNumber when the name is empty; for example, an empty
			// name and number "4711" give the prefix followed by "4711". Any other type throws
			// NotSupportedException.
			if (statisticMonitorResult.AddressType == AddressType.Customer)
            {
                Text = mainWindowTitelStart + statisticMonitorResult.Name;
            }
            else if (statisticMonitorResult.AddressType == AddressType.Sender)
            {
                var supplier = statisticMonitorResult.Supplier;
				Text = mainWindowTitelStart + ((!string.IsNullOrEmpty(supplier.Name) ? supplier.Name : supplier.CustomerSupplierNumber));
            }
            else if (statisticMonitorResult.AddressType == AddressType.Doctype)
            {
                Text = statisticMonitorResult.Name;
            }
            else
            {
                throw new NotSupportedException(statisticMonitorResult.AddressType.ToString());
            }

            // A dummy supplier has its data filled in by the supplier service before it is stored
            // in the session.
            if (statisticMonitorResult.Supplier != null && statisticMonitorResult.Supplier.IsDummy)
            {
                ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                supplierService.GetSupplierData(statisticMonitorResult.Supplier);
            }

            // The supplier is set before SetFingerprintIdForTraining is called, and the statistic
            // result is stored last.
            TrainingSession.Instance.CurrentSupplierInTraining = statisticMonitorResult.Supplier;
            TrainingSession.Instance.SetFingerprintIdForTraining();
            TrainingSession.Instance.CurrentStatisticMonitorResultInTraining = statisticMonitorResult;
            var settings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();

            // The line-items page is shown only when LearningSettings enables line items.
            xtraTabPageLineItems.PageVisible = settings.AreLineItemsEnabled;
            xtraTabPageTableFieldDetails.PageVisible = true;

			// The tab captions are changed in every mode except FingerprintOverview.
			if (TrainingSession.Instance.TrainControlMode != TrainControlMode.FingerprintOverview)
            {
                xtraTabPageTraining.Text = TranslationService.Translate(TranslationKeys.Felder);
			    xtraTabPageFieldTraining.Text = TranslationService.Translate(TranslationKeys.Trainieren);
            }
            sw.Stop();
            // Both finish messages report the elapsed milliseconds; the supplier's name is
            // included only when a supplier is known.
            if (statisticMonitorResult.Supplier != null)
            {
                DebugCTTools.WriteLine4Debug($"TrainingControl.LoadBasicTrainingData for {statisticMonitorResult.Supplier.FullName} finished in {sw.ElapsedMilliseconds}ms");
            }
            else
            {
                DebugCTTools.WriteLine4Debug($"TrainingControl.LoadBasicTrainingData finished in {sw.ElapsedMilliseconds}ms");
            }
        }

        #endregion ctor
    }
}
