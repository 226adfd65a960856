/*
 * Opens the document monitor window and handles its requests to load documents, either for
 * completion or for training a supplier. ShowDocumentMonitor checks that a profile and a logged-in
 * user exist, reads the workflow processing step once, and subscribes two handlers to the form's
 * load event. Each handler acts only for its own DocumentLoadMode and checks the user's
 * permission. It reports the outcome back through the event args' Result and Message. Training
 * goes through Train, which collects the archive ids, requires them all to resolve to one supplier
 * or one sender group, and passes a file filter to the learning form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.DocumentMonitor;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.Completion.DocumentMonitor.Forms;
using valreza.CompletionV2.Services;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.Services.Suppliers;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.WinForms;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Admin;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;

using Ninject;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Holds the workflow processing step between calls and keeps no other state besides the
    /// translation service, so all other data is read from the WorkingObject and
    /// CompletionSession/TrainingSession singletons on each call.
    /// </summary>
    public class DocumentMonitorHelper
    {
        #region constructors

        #region nonpublic constants

        /// <summary>
        /// One logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly ILog _log =
            LogManager.GetLogger(
                System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region nonpublic fields

        /// <summary>
        /// -1 means the processing step has not been read from the workflow yet. It is replaced
        /// with the completion station's step on the first successful ShowDocumentMonitor call and
        /// reused after that. If a call throws before the assignment, it stays -1 and the next call
        /// tries again.
        /// </summary>
        private int _processingStep = -1;

        /// <summary>
        /// Resolved from the Ninject kernel when the helper is constructed, so the kernel must be
        /// set up before any instance is created. Every user-facing text in this class goes through
        /// it.
        /// </summary>
        private readonly ITranslationService _translationService =
            IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Instantiates the form to show the document monitor and shows 
        /// the form 
        /// </summary>
        /// <returns>Returns false if the document monitor can not be 
        /// instantiated otherwise true.</returns>
        public bool ShowDocumentMonitor()
        {
            // Returns false without showing anything if there is no chosen profile or no logged-in
            // user. Throws a SimpleMessageException with a translated text when the workflow
            // cannot be reached.
            var workingObject = WorkingObject.Instance;

            if (workingObject.ChosenProfile == null)
            {
                // no profile -> no monitor
                return false;
            }

            if (workingObject.Login == null ||
                workingObject.Login.User == null)
            {
                return false;
            }

            // The workflow lookup only happens while the step is still unknown, so a later call
            // neither needs a connection nor notices one that was lost.
            if (_processingStep == -1)
            {
                IObservationManager observationManager =
                    WorkflowSession.Instance.WorkflowMonitor;
                // Checks the connection before asking for config data. The two failures throw
                // different translated messages, so the user can tell "no connection" apart from
                // "workflow not reachable".
                if (!observationManager.IsConnected())
                {
                    throw new SimpleMessageException(
                        _translationService.Translate(
                            TranslationKeys.
                                Workflow_keine_verbindung));
                }
                WorkflowFullConfigData configData =
                    observationManager.GetWorkflowConfigData("1");
                if (configData == null)
                {
                    throw new SimpleMessageException(
                        _translationService.Translate(
                            TranslationKeys.
                                Workflow_nicht_erreichbar));
                }

                // Only the completion station's settings are used. Their ProcessingStep becomes
                // the StationId passed to the monitor.
                WorkstationConfigData wsData =
                    configData.GetConfigData(StationType2.Completion);

                _processingStep = wsData.ProcessingStep;
            }

            // If either the client numbers or the client ids are empty, the client filter is
            // rebuilt from the working object before the monitor is initialised with both lists.
            if (!workingObject.SelectedClientNumbers.Any() ||
                !workingObject.SelectedClientIds.Any())
            {
                CurrentClientIdSelectionHelper.SetClientFilter(workingObject);
            }

            var stationInitialisationContainer =
                new StationInitializationContainer
                {
                    StationId = _processingStep
                };

            // Initialize runs on every call, including when the window is already open, so
            // profile, user and client selection are refreshed each time it is shown.
            frmStandardDocumentMonitor documentMonitor =
                frmStandardDocumentMonitor.GetOrCreate();
            documentMonitor.Initialize(
                workingObject.ChosenProfile,
                stationInitialisationContainer,
                workingObject.Login.User,
                workingObject.SelectedClientIds,
                canOpen:true,
                documentMonitorFilter:null,
                selectedClientNumbers:workingObject.SelectedClientNumbers);

            // Existing subscribers are removed first. If the same form instance comes back on a
            // later call, each handler then runs once per load request instead of once per earlier
            // ShowDocumentMonitor call.
            documentMonitor.ClearLoadDocumentFromMonitorDelegates();
            // Both handlers get every load request. Each returns at once unless the mode matches,
            // so the order of these two subscriptions does not change which one acts.
            documentMonitor.LoadDocumentFromMonitor +=
                LoadDocumentFromMonitorForTraining;
            documentMonitor.LoadDocumentFromMonitor +=
                LoadDocumentFromMonitorForCompletion;

            documentMonitor.Show();

            // Restores a minimised window before bringing it to the front; otherwise BringToFront
            // would leave it minimised.
            if (documentMonitor.WindowState ==
                FormWindowState.Minimized)
            {
                documentMonitor.WindowState =
                    FormWindowState.Normal;
            }
            documentMonitor.BringToFront();

            LogActivity();
            return true;
        }

        /// <summary>
        /// Records a login activity entry. Any failure is logged and swallowed, so activity logging
        /// never breaks the UI flow that calls it.
        /// </summary>
        private static void LogActivity()
        {
            try
            {
                IoC_Kernel.Kernel.Instance.Get<ILoginLogService>().LogActivity();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Handles completion-mode load requests. Without the CompleteDocument permission it shows
        /// a notice and returns, leaving e.Result unchanged and skipping LogActivity.
        /// </summary>
        private void LoadDocumentFromMonitorForCompletion(
            object sender,
            LoadDocumentFromMonitorEventArgs e)
        {
            if (e.DocumentLoadMode != DocumentLoadMode.Completion)
            {
                return;
            }

            var user = WorkingObject.Instance.Login.User;
            if (!HasPermission(Permissions.CompleteDocument))
            {
                var caption =
                    _translationService.Translate(
                        TranslationKeys.Hinweis);
                var text =
                    _translationService.Translate(
                        TranslationKeys.
                            Erfassen_keine_Berechtigung)
                        + Environment.NewLine +
                        _translationService.Translate(
                            TranslationKeys.
                                Bitte_wenden_sie_sich_an_einen__Administrator);

                MessageBoxAdapter.Show(
                    text,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.None,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                // Ok when the learning form accepted the document, None when it declined. On Ok
                // all forms are shown again, and the completion session is marked to reopen the
                // monitor when the document is closed.
                if (WorkingObject.Instance.LearningForm.LoadDocumentForCompletion(
                    e.DocumentToLoad))
                {
                    FormStatusHelper.ShowAllForms();
                    CompletionSession.Instance.OpenDocumentMonitorOnClose = true;
                    e.Result = LoadDocumentResult.Ok;
                }
                else
                {
                    e.Result = LoadDocumentResult.None;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The exception text is passed back to the monitor in e.Message. If it equals the
                // translated "close the document first" text, the result is None, meaning nothing
                // loaded but no failure. Any other text counts as Error.
                e.Message = ex.Message;

                var message =
                    _translationService.Translate(
                        TranslationKeys
                            .Dokument_zuerst_schließen);

                if (e.Message == message)
                {
                    e.Result = LoadDocumentResult.None;
                }
                else
                {
                    e.Result = LoadDocumentResult.Error;
                }
            }

            // Runs whether loading succeeded, declined or failed, but not after the permission
            // refusal above.
            LogActivity();
        }

        /// <summary>
        /// Handles training-mode load requests. The permission is checked here before the current
        /// training is closed, and Train checks the same permission again.
        /// </summary>
        private void LoadDocumentFromMonitorForTraining(
            object sender,
            LoadDocumentFromMonitorEventArgs e)
        {
            if (e.DocumentLoadMode != DocumentLoadMode.Training)
            {
                return;
            }

            bool hasPermission =
                HasPermission(Permissions.TrainSupplier);
            if (!hasPermission)
            {
                var text =
                    _translationService.Translate(
                        TranslationKeys.
                            Trainieren_keine_Berechtigung) +
                    Environment.NewLine +
                    _translationService.Translate(
                        TranslationKeys.
                            Bitte_wenden_sie_sich_an_einen__Administrator);

                var caption =
                    _translationService.Translate(
                        TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(
                    text,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            try
            {
                var workingObject = WorkingObject.Instance;

                // Closes any training in progress before the new one starts. An exception here
                // skips the inner block and reaches the outer catch.
                workingObject.LearningForm.CloseCurrentTraining();

                // The leading document's id as text. It is used for Train and as the {0} argument
                // in the message formats below.
                var leadingArchiveId =
                    e.DocumentToLoad.ToString() ?? "";

                // Errors from Train are handled inside this inner block and only show a message,
                // so e.Result keeps the value it had before. Only exceptions thrown before this
                // block, such as from CloseCurrentTraining, set None or Error through the
                // outer catch.
                try
                {
                    // All selected documents, converted to string archive ids. Train adds the
                    // leading id if it is missing and removes duplicates.
                    var docIds =
                        e.DocumentIdsToLoad.Select(x => x.ToString()).ToList();

                    bool canTrain = Train(leadingArchiveId, docIds);

                    if (canTrain)
                    {
                        e.Result = LoadDocumentResult.Ok;
                    }
                    else
                    {
                        // Train returns false after it has already shown its own notice, so here
                        // only Error is set and a debug line is written.
                        e.Result = LoadDocumentResult.Error;
                        DebugCTTools.WriteLine4Debug(
                            $@"Can not Load Document {leadingArchiveId}", true);
                    }
                }
                catch (EntityNotFoundException noSupplier)
                {
                    _log.Error(noSupplier);

                    // Reuses the "sender not set" text but swaps its barcode wording for id
                    // wording. The longer phrase is replaced first, so "dem Barcode" becomes "der
                    // Id" rather than "dem Id". The second text is then appended on a new line.
                    var text = _translationService.Translate(
                            TranslationKeys.Absender_Dokument_nicht_gesetzt)
                        .Replace(@"dem Barcode",@"der Id")
                        .Replace(@"Barcode", @"Id")
                        + Environment.NewLine +
	                    _translationService.Translate(TranslationKeys.
                            Absender_erfassen_um_Dokument_trainieren);

                    var formattedText = string.Format(text, leadingArchiveId);

                    var caption =
                        _translationService.Translate(
                            TranslationKeys.Hinweis);

                    MessageBoxAdapter.Show(
                        formattedText,
                        caption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
                catch (TrainLoadingAbortedException ex)
                {
                    // An aborted training load is treated as a normal outcome: logged at info
                    // level, with no message box.
                    _log.Info(ex);
                }
                catch (NoFilesToTrainExceptions emptyTrainingException)
                {
                    // Shows the exception's own message, since it already describes why there was
                    // nothing to train.
                    _log.Warn(emptyTrainingException);

                    var caption =
                        _translationService.Translate(
                            TranslationKeys.Hinweis);
                    MessageBoxAdapter.Show(
                        emptyTrainingException.Message,
                        caption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
                catch (SimpleMessageException pathTooLongEx)
                {
                    // Passed to the application's exception handler from the kernel instead of
                    // showing a message box here.
                    _log.Warn(pathTooLongEx);

                    HandleException(pathTooLongEx);
                }
                catch (NoActiveSupplierFound noActiveSupplierFoundExpt)
                {
                    // The translated text holds a {0} placeholder that receives the leading
                    // archive id, telling the user which document's sender is inactive.
                    var text =
                        _translationService.Translate(
                            TranslationKeys.Training_AbsenderNichtAktiv
                        ) + Environment.NewLine +
                        _translationService.Translate(
                            TranslationKeys.
                                Training_ErneutInErkennungGeben);

                    var formattedText = string.Format(
                        text,
                        leadingArchiveId);

                    _log.Warn(noActiveSupplierFoundExpt);

                    var caption =
                        _translationService.Translate(
                            TranslationKeys.Hinweis);
                    MessageBoxAdapter.Show(
                        formattedText,
                        caption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // Unexpected training errors are also reported through the learning form's
                    // error logging, in addition to the class logger.
                    workingObject.LearningForm.LogError(ex, ex.Message);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);

                // Same None/Error split as for completion, but against a different key. The
                // message is matched both against its translation and against the raw key, so it
                // counts whether the thrower used the translated text or the key itself.
                e.Message = ex.Message;

                var message = 
                    _translationService.Translate(
                        TranslationKeys.
                            Zuerst_geladenes_Dokument_schließen);

                if(e.Message == message ||
                   e.Message == TranslationKeys.
                                  Zuerst_geladenes_Dokument_schließen)
                {
                    e.Result = LoadDocumentResult.None;
                }
                else
                {
                    e.Result = LoadDocumentResult.Error;
                }
            }
            // Logged after every training request that passed the permission check, whatever the
            // outcome.
            LogActivity();
        }

        /// <summary>
        /// Forwards to the IExceptionHandler registered in the kernel. What it shows or logs is
        /// decided there.
        /// </summary>
        private void HandleException(
            SimpleMessageException ex)
        {
            var exceptionHandler =
                IoC_Kernel.Kernel.Instance.Get<AF.Common.Exceptionhandling.
                    ExceptionHandlers.IExceptionHandler>();

            exceptionHandler.HandleException(ex);
        }

        /// <summary>
        /// Reads the current login's user on every call. Callers rely on a login being present, as
        /// ShowDocumentMonitor checks before subscribing the handlers.
        /// </summary>
        private static bool HasPermission(Permissions permissionToCheck)
        {
            var user = WorkingObject.Instance.Login.User;
            var userLoginService =
                IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            var hasPermission =
                userLoginService.HasPermission(
                    user,
                    permissionToCheck);
            return hasPermission;
        }

        /// <summary>
        /// Returns true only after TrainSupplier was called. Every false return has already shown a
        /// notice (or, for a failing archive id, logged a warning), so callers need not tell the
        /// user again. Exceptions from the services or the learning form are passed to the caller.
        /// </summary>
        public bool Train(
            string leadingArchiveId,
            List<string> archiveIdsToLoad = null)
        {
            bool hasPermission = HasPermission(Permissions.TrainSupplier);
            if (!hasPermission)
            {
                var text =
                    _translationService.Translate(
                        TranslationKeys.
                            Trainieren_keine_Berechtigung) +
                    Environment.NewLine +
                    _translationService.Translate(
                        TranslationKeys.
                            Bitte_wenden_sie_sich_an_einen__Administrator);

                var caption =
                    _translationService.Translate(
                        TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(
                    text,
                    caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            // Builds the final id list. Example: leading "A" with ["B","A","B"] gives ["B","A"]
            // after Distinct, and "A" is not added again. A null list gives just ["A"], so the
            // list is never empty.
            if (archiveIdsToLoad == null)
                archiveIdsToLoad = new List<string>();
            else
                archiveIdsToLoad = 
                    archiveIdsToLoad.Distinct().ToList();

            if (!archiveIdsToLoad.Contains(leadingArchiveId))
                archiveIdsToLoad.Add(leadingArchiveId);

            var workingObject = WorkingObject.Instance;
            var profileId = workingObject.ChosenProfileId;

            var supplierStatisticService =
                IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();

            // Resolves each id's supplier statistic and requires that they all belong to the same
            // supplier or sender group. False means at least one id failed that check.
            if (!GetStatisticMonitorResult(
                archiveIdsToLoad,
                supplierStatisticService,
                profileId,
                out var statisticMonitorResult))
            {
                _log.Error("Can not GetStatisticMonitorResult");
                MessageBoxAdapter.Show(
                    _translationService.Translate(
                        TranslationKeys.Dokument_nicht_trainierbar_Absender),
                    _translationService.Translate(
                        TranslationKeys.Hinweis),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            if (statisticMonitorResult == null)
            {
                _log.Error("StatisticMonitorResult is null by GetStatisticMonitorResult");
                MessageBoxAdapter.Show(
                    _translationService.Translate(
                        TranslationKeys.Dokument_nicht_trainierbar_Absender),
                    _translationService.Translate(
                        TranslationKeys.Hinweis),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            // A null Supplier skips both the dummy reload and the sender-group redirection, and
            // training goes on with the result as returned.
            if (statisticMonitorResult.Supplier != null)
            {
                // dummy check because empty suppliers can be trained
                if (statisticMonitorResult.Supplier.IsDummy)
                {
                    // A dummy supplier is replaced by the full record loaded for the same
                    // SupplierId, so the sender-group check below reads real data.
                    ISupplierService supplierService =
                        IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    statisticMonitorResult.Supplier =
                        supplierService.GetSupplier(
                            statisticMonitorResult.SupplierId,
                            true);
                }

                // Documents of a sender-group member are trained for the group's parent supplier.
                // The statistic is fetched again by the parent's id, so the filter and the
                // training use the parent's client, supplier and address type.
                if (statisticMonitorResult.Supplier.IsInSenderGroup ||
                    statisticMonitorResult.IsGroupMember)
                {
                    // if this is a senderGroup learn this document for the main supplier
                    var supplierId =
                        statisticMonitorResult.Supplier.ParentSendergroupId;

                    statisticMonitorResult =
                        supplierStatisticService.GetSupplierMonitorResultBySupplierId(
                            supplierId);

                    if (statisticMonitorResult == null)
                    {
                        // When the parent has no statistic entry yet, one is created for it in
                        // this profile with Client.NonClientId, and the lookup is repeated once.
                        // Only if that second lookup also returns null does training stop.
                        ISupplierService supplierService =
                            IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                        Supplier mainSupplier =
                            supplierService.GetSupplier(
                                supplierId, true);

                        SenderGroupFactory factory =
                            new SenderGroupFactory();

                        factory.CreateOrUpdateStatisticEntryForSenderGroup(
                            mainSupplier,
                            profileId,
                            Client.NonClientId);

                        statisticMonitorResult =
                            supplierStatisticService.GetSupplierMonitorResultBySupplierId(
                                supplierId);

                        if (statisticMonitorResult == null)
                        {
                            _log.ErrorFormat(
                                "StatisticMonitorResult is NULL");

                            // gibt es nicht nichts zu lernen
                            MessageBoxAdapter.Show(
                                _translationService.Translate(
                                    TranslationKeys.Dokument_nicht_trainierbar_Absender),
                                _translationService.Translate(
                                    TranslationKeys.Hinweis),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.DefaultDesktopOnly);
                            return false;
                        }
                    }
                }
            }

            // Built from the final statistic result, which may be the sender group's parent,
            // together with every collected archive id.
            var fileFilterCollection =
                CreateFileFilterCollection(
                    archiveIdsToLoad,
                    profileId,
                    statisticMonitorResult);

            // Set before TrainSupplier so the training session already knows to reopen the monitor
            // when the training window closes.
            TrainingSession.Instance.OpenDocumentMonitorOnClose = true;

            workingObject.LearningForm.TrainSupplier(
                statisticMonitorResult,
                fileFilterCollection,
                null,
                true);

            FormStatusHelper.ShowAllForms();
            return true;
        }

        /// <summary>
        /// Walks the ids in order and stops at the first one that cannot be trained. The out value
        /// holds the first id's statistic; later ids are only compared against it. An empty list
        /// returns false with a null result, though Train never passes one.
        /// </summary>
        private bool GetStatisticMonitorResult(
            List<string> archiveIdsToLoad,
            ISupplierStatisticService
                supplierStatisticService,
            int profileId,
            out StatisticMonitorResult statisticMonitorResult)
        {
            statisticMonitorResult = null;

            bool result = false;

            foreach (string archiveId in archiveIdsToLoad)
            {
                if(!CanTrain(
                    supplierStatisticService, 
                    archiveId, 
                    profileId,
                    ref statisticMonitorResult))
                {
                    _log.Warn($@"Can not Train {archiveId}");

                    return false;
                }	
                result = true;
            }

            return result;

        }

        /// <summary>
        /// The filter limits training to exactly the given archive ids. The ArchiveIds list is
        /// replaced with a new one, so nothing set on it by the constructor is kept.
        /// </summary>
        private static FileFilterCollection CreateFileFilterCollection(
            List<string> archiveIdsToLoad, 
            int profileId, 
            StatisticMonitorResult statisticMonitorResult)
        {
            // create filter with selected archive Ids
            var fileFilterCollection =
                new FileFilterCollection(
                    profileId,
                    statisticMonitorResult.ClientId,
                    statisticMonitorResult.SupplierId,
                    statisticMonitorResult.AddressType);

	        fileFilterCollection.ArchiveIds = new List<string>();

            fileFilterCollection.ArchiveIds.AddRange(archiveIdsToLoad);

            return fileFilterCollection;
        }

        /// <summary>
        /// The first id that resolves sets supplierResult. Every later id is compared with that
        /// first result, not with the id before it.
        /// </summary>
        private bool CanTrain(
            ISupplierStatisticService supplierStatisticService,
            string archiveId,
            int profileId,
            ref StatisticMonitorResult supplierResult)
        {
            var result =
                supplierStatisticService.GetSupplierFromArchiveId(archiveId, profileId);

            // An id with no statistic for this profile stops the whole batch. It is logged and
            // written to debug output, but no message box is shown.
            if (result == null)
            {
                var message = $"No StatisticMonitorResult for '{archiveId}'";
                _log.Warn(message);
                DebugCTTools.WriteLine4Debug(message, true);

                return false;
            }

            if (supplierResult == null)
            {
                supplierResult = result;
            }
            else
            {
                // Different suppliers are allowed only when the stored supplier has a positive
                // parent group id equal to the new one's. Example: suppliers 5 and 7 that both
                // have parent 9 pass, while two suppliers with parent 0 are rejected with the
                // "different senders" notice.
                if (supplierResult.Supplier.Id != result.Supplier.Id)
                {
                    if (supplierResult.Supplier.ParentSendergroupId > 0 &&
                        supplierResult.Supplier.ParentSendergroupId == result.Supplier.ParentSendergroupId)
                    {
                        // erlaub, wenn gleiches Sendergruppenmitglied
                    }
                    else
                    {
                        // sonst abbrechen
                        MessageBoxAdapter.Show(
                            _translationService.Translate(
                                TranslationKeys.
                                    Dokumente_verschiedene_Absender),
                            _translationService.Translate(
                                TranslationKeys.Hinweis),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }

}
