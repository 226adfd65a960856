/*
 * Hands a document over from the training session to the completion station. CompleteDocument
 * checks the user's permission and the database state through CanCompleteDocument, then opens the
 * document through a completion workstation. It replaces the document's fields with those
 * translated from the training LearningFile, keeping fields that came from interactive commands or
 * the processing queue, and sets the sender number. It then closes training and opens the adjusted
 * container in the completion session. Failures before the document is opened show a translated
 * message box and return; later failures are logged, some are shown, and the flow continues.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.WorkstationImpl;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Training
{
    public class TrainingToCompletionHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingToCompletionHelper));
        /// <summary>
        /// Asks the login service whether the user currently logged in on WorkingObject holds the
        /// given permission.
        /// </summary>
        private static bool HasPermission(Permissions permissionToCheck)
        {
            User user = WorkingObject.Instance.Login.User;
            IUserLoginService loginservice = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            bool result = loginservice.HasPermission(user, permissionToCheck);
            return result;
        }

        /// <summary>
        /// archiveId must be a GUID string, because Guid.Parse below throws on anything else and
        /// CanCompleteDocument only checks for blank input and database existence.
        /// </summary>
        public static void CompleteDocument(string archiveId)
        {
            DebugCTTools.WriteLine4Debug("CompleteDocument: " + archiveId, true);
            Profile profile = WorkingObject.Instance.ChosenProfile;
            
            // Check permission!                    
            if (!HasPermission(Permissions.Completion))
            {
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string message = translationService.Translate(TranslationKeys.Erfassen_keine_Berechtigung);
                string caption = translationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            // Check if document can be opened
            string message2;
            string[] msgParams;
            // message2 comes back as a translation key rather than text; it is translated and then
            // formatted with msgParams.
            bool canOpen = CanCompleteDocument(archiveId, out message2, out msgParams);
            if (!canOpen)
            {
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string message = translationService.Translate(message2);
                string caption = translationService.Translate(TranslationKeys.Hinweis);                
                // CanCompleteDocument always supplies at least one parameter, for example { name }
                // for a locked document, which fills a {0} placeholder.
                MessageBoxAdapter.Show(String.Format(message, msgParams), caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            // Open Document in WorkstationForm
            WorkStationCompletionImpl workStation = new WorkStationCompletionImpl(WorkingObject.Instance.Login.User.Name, profile.WorkflowID, WorkflowSession.Instance.WorkflowDocumentManager);
            string errorMessage = null;
            workStation.Initialize(errorMessage);

            RelevantDocumentData relevantDocumentData = (RelevantDocumentData)6515;
            // A FormatException from Guid.Parse is not caught anywhere in this method.
            bool opened = workStation.DocumentOpen(Guid.Parse(archiveId), relevantDocumentData, false);
            if (!opened)
            {
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string message = translationService.Translate(TranslationKeys.Training_CanNotOpenDocumentForCompletion);
                string caption = translationService.Translate(TranslationKeys.Hinweis);
                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            // This container is the one the following steps change and that is finally handed to
            // the completion session.
            DocumentContainer document = workStation.CurrentDocument;



            // On an exception inside this block, the flow continues with whatever state document
            // has at that point, which may already be missing the removed fields.
            try
            {
                LearningFile learningFile = TrainingSession.Instance.LearningFile;
                RecognitionDocumentToDocumentContainer translator = new RecognitionDocumentToDocumentContainer();

                // keep fields to get them back afterwards
                var beibehalten = new List<DocumentField>();
                // ToArray takes a snapshot, so entries can be removed from FieldCollection while
                // looping without breaking the enumeration.
                foreach (var item in document.FieldCollection.ToArray())
                {
                    // Fields from an interactive command or the processing queue are set aside;
                    // all others are removed so the translation supplies them from the training
                    // result.
                    if (item.Value.RecognitionSource == RecognitionSource.InteractiveCommand || item.Value.RecognitionSource == RecognitionSource.ProcessingQueue)
                    {
                        beibehalten.Add(item.Value);
                    }
                    else
                    {
                        document.FieldCollection.Remove(item.Key);
                    }
                }

                // document is reassigned to whatever container the translator returns.
                document = translator.Translate(document, learningFile.RecognitionDocument, profile);

                LineItemDataRowFilter lineItemDataRowFilter = new LineItemDataRowFilter();
                lineItemDataRowFilter.RemoveNonDataRows(document);

                // For a sender group, the number comes from the learning-file field whose exported
                // result has the internal name "SupplierRefId". If no such field exists,
                // SenderNumber keeps the translator's value. The inner catch lets the kept fields
                // still be restored after an error here.
                if (learningFile.Supplier.IsSenderGroup)
                {
                    try
                    {
                        var fpd = learningFile.Fields.Values.FirstOrDefault(x => (x.ExportedResult != null) && (x.ExportedResult.InternalNameOfField == "SupplierRefId"));
                        if (fpd != null)
                        {
                            document.SenderNumber = fpd.ExportedResult.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                else
                {
                    // Otherwise the supplier's customer-side supplier number is used.
                    document.SenderNumber = learningFile.Supplier.CustomerSupplierNumber;
                }

                // add back the fields we wanted to keep
                foreach (var field in beibehalten)
                {
                    // Kept fields are restored only under names the translation did not fill, so
                    // translated values win on duplicate names.
                    if (!document.FieldCollection.ContainsKey(field.FieldName))
                        document.FieldCollection.Add(field.FieldName, field);
                }

                _log.Info(document);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }


            // The training session's flag is cleared before CloseTraining, and the completion
            // session's flag is set before OpenDocument, so each call sees its flag already in
            // place.
            TrainingSession.Instance.OpenDocumentMonitorOnClose = false;
            try
            {
                TrainingSession.Instance.CloseTraining();
            }
            catch(Exception ex)
            {
                // A failure while closing training is logged and shown, but the document is still
                // opened in completion afterwards.
                _log.Error(ex);
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string caption = translationService.Translate(TranslationKeys.Fehler);
                string message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Training_beenden_schwerer_Fehler) + Environment.NewLine +
                    translationService.Translate(TranslationKeys.Bitte_wenden_sie_sich_an_Ihren_CT_Administrator);
                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            CompletionV2.Services.CompletionSession.Instance.OpenDocumentMonitorOnClose = true;
            try
            {
                // The document passed here is the field-adjusted container built above, or the
                // partly adjusted one if that block failed.
                CompletionV2.Services.CompletionSession.Instance.OpenDocument(archiveId, document);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string caption = translationService.Translate(TranslationKeys.Fehler);
                string message = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Erfassung_aufrufen_schwerer_Fehler) + Environment.NewLine +
                    translationService.Translate(TranslationKeys.Bitte_wenden_sie_sich_an_Ihren_CT_Administrator);
                MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Check if a document can be opened for completion, returns <c>true</c> if the document is available, false and message key otherwise.
        /// </summary>
        public static bool CanCompleteDocument(string archiveId, out string message, out string[] msgParams)
        {

            // This default key is kept only when the method returns true; every false path sets
            // its own key. The caller then ignores it.
            message = TranslationKeys.Training_CanNotOpenDocumentForCompletion;
            msgParams = new string[] { "" };


            // Blank input is rejected before any database access.
            if (String.IsNullOrWhiteSpace(archiveId))
            {
                message = TranslationKeys.Dokument_ArchivId_leer;
                return false;
            }

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var document = documentService.GetById(archiveId);
            if (document == null)
            {
                message = TranslationKeys.Dokument_nicht_in_Datenbank;
                // The archive ID is the only parameter because no barcode is known without a
                // database record.
                msgParams = new string[] { archiveId };
                return false;
            }

            // The display name falls back to the archive ID, so a null Barcode with archiveId
            // "abc" gives "abc".
            string name = document.Barcode ?? archiveId;
            bool openDocument = false;

            // The document may be opened only when its next step is Completion, its Status equals
            // 1 and its Lock equals 0. For example, Completion with status 1 and lock 5 gives the
            // locked key with { name }.
            if (document.NextStep == ProcessingStepConstants.Completion)
            {
                if (document.Status == 1)
                {
                    if (document.Lock == 0)
                    {
                        openDocument = true;
                    }
                    else
                    {
                        message = TranslationKeys.Dokument_gesperrt;
                        msgParams = new string[] { name };
                    }
                }
                else
                {
                    message = TranslationKeys.Dokument_Status_nicht_Bereit;
                    // Here two parameters are passed: the name and the numeric status as text.
                    msgParams = new string[] { name, document.Status.ToString() };
                }
            }
            else
            {
                // A document whose next step is Export gets its own key; any other step is
                // reported by the name from ProcessingStepConstants.Parse.
                if (document.NextStep == ProcessingStepConstants.Export)
                {
                    message = TranslationKeys.Dokument_Station_nicht_Erfassung_exportiert;
                    msgParams = new string[] { name };
                }
                else
                {
                    message = TranslationKeys.Dokument_Station_nicht_Erfassung;
                    string stepName = ProcessingStepConstants.Parse(document.NextStep);
                    msgParams = new string[] { name, stepName };
                }
            }

            // openDocument is set to true in exactly one branch, so every other path returns
            // false.
            return openDocument;
        }
    }
}
