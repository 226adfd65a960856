/*
 * Marks documents as deleted with a reason the user enters, then pushes them through a completion
 * workstation so they are exported. Both public entry points first call GetComment, which shows a
 * dialog and stores the reason in _comment; if the user cancels, they return false and change
 * nothing. Execute opens each id on one shared workstation, stamps the deletion fields through
 * SetDeletedCommentAndUser, closes the document to export it and reports every outcome in one
 * message box. GetAndSetComment only stamps the fields on a container the caller already holds.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Recognition;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.Collections.Generic;
using System.Text;
using valreza.AF.Common.Logging;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.Completion.WorkstationImpl;
using valreza.Translation;
using valreza.AF.Presentation;

namespace valreza.Completion
{
    public class ExportAfterDeleteHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExportAfterDeleteHelper));

        private string _comment;
        /// <summary>
        /// Passed to the workstation constructor as its workflow id.
        /// </summary>
        private string _workflowId = "1";

        /// <summary>
        /// GetComment overwrites the backing field before either public method uses it, so a value
        /// set here beforehand does not reach Execute or GetAndSetComment.
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        /// <summary>
        /// Returns false only when the reason dialog is cancelled. Once a reason is given it
        /// returns true even if some or all documents failed; failures show up only in the warning
        /// box. An empty list shows the success box with empty text.
        /// </summary>
        public bool Execute(List<string> ids)
        {
            if (!GetComment())
            {
                return false;
            }

            var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
            var userName = CurrentUserHelper.GetCurrentUserName(true);
            // One workstation is created and initialized for the whole batch and reused for every
            // id.
            IInteractiveWorkStation stationToExportForDeletedContainers = new WorkStationCompletionImpl(userName, _workflowId, documentManager);
            stationToExportForDeletedContainers.Initialize();
            var comment = _comment;
            var stringBuilder = new StringBuilder();
            var success = true;
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            foreach (var id in ids)
            {
                try
                {
                    var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                    // The barcode is used only in messages and log text. When it is blank, the raw
                    // id is used instead, so a document without a barcode appears under its id.
                    var barcode = documentService.GetBarcode(id);
                    if (string.IsNullOrWhiteSpace(barcode))
                    {
                        barcode = id;
                    }

                    // Guid.Parse throws on an id that is not a GUID. The catch below logs it,
                    // clears success and adds a line to the message.
                    var itemGuid = Guid.Parse(id);
                    var openSuccess = stationToExportForDeletedContainers.DocumentOpen(itemGuid, RelevantDocumentData.ALL, true);

                    if (openSuccess) //manche Systeme konnten eine Exception bekommen, weil EineZeile im Dokument auf Null gesetzt wurde
                    {
                        // Set before SetDeletedCommentAndUser so that method keeps this source and
                        // does not replace it with "Erfassung".
                        stationToExportForDeletedContainers.CurrentDocument.DocumentExportSource = "Dokumentmonitor";
                        SetDeletedCommentAndUser(stationToExportForDeletedContainers.CurrentDocument, userName, comment);
                        // The document is unparked and its file contents cleared before the close,
                        // whose result counts as the export.
                        stationToExportForDeletedContainers.CurrentDocument.Park = false;
                        foreach (var documentFile in stationToExportForDeletedContainers.CurrentDocument.DocumentFiles)
                        {
                            documentFile.FileContent = null;
                        }
                        var exportSuccess = stationToExportForDeletedContainers.DocumentClose(RelevantDocumentData.ALL);
                        if (exportSuccess)
                        {
                            // The translated text is a format string that takes the barcode as its
                            // argument.
                            stringBuilder.AppendFormat(translationService.Translate(TranslationKeys.Barcode_Dokument_in_Export_verschoben), barcode);
                            stringBuilder.AppendLine();
                            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                            string text = translationService.Translate(TranslationKeys.Manuell_exportiert);
                            // The log entry records the id, the translated text, the barcode, the
                            // level, the user and the area name.
                            logService.Insert(id, text, barcode, "Info", userName, "Nacherfassung");
                            text = translationService.Translate(TranslationKeys.Dokument_wurde_abgesendet);
                            _log.Info(text);
                        }
                        else
                        {
                            // When the close fails, the export source set above is cleared again.
                            stationToExportForDeletedContainers.CurrentDocument.DocumentExportSource = "";
                            string text = translationService.Translate(TranslationKeys.Dokument_nicht_abgesendet);
                            _log.ErrorFormat(text, barcode);
                            success = false;
                            stringBuilder.AppendFormat(text, barcode);
                            stringBuilder.AppendLine();
                        }
                        // Runs after both close outcomes, so the next id starts with no current
                        // document on the shared workstation.
                        stationToExportForDeletedContainers.CurrentDocument = null;
                    }
                    else
                    {
                        string text = translationService.Translate(TranslationKeys.Dokument_nicht_geöffnet);
                        _log.ErrorFormat(text, barcode);
                        success = false;
                        stringBuilder.AppendFormat(text, barcode);
                        stringBuilder.AppendLine();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    success = false;
                    // The barcode may not be known when the exception occurs, so the message uses
                    // the id.
                    stringBuilder.AppendFormat(translationService.Translate(TranslationKeys.Dokument_nicht_abgesendet), id);
                    stringBuilder.AppendLine();
                }
            }
            var messageTxt = stringBuilder.ToString();

            // A single box covers all ids; one failure is enough to switch it to the failure
            // caption and warning icon.
            if (success)
            {
                string caption = translationService.Translate(TranslationKeys.Export_erfolgreich);
                MessageBoxAdapter.Show(messageTxt, caption, MessageBoxButtons.OK, MessageBoxIcon.Information,
                                       MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                string caption = translationService.Translate(TranslationKeys.Export_fehlgeschlagen);
                MessageBoxAdapter.Show(messageTxt, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            return true;
        }

        /// <summary>
        /// Stamps the deletion fields on a container that is already loaded, without opening,
        /// closing or exporting it. Returns false if the dialog is cancelled.
        /// </summary>
        public bool GetAndSetComment(DocumentContainer documentContainer)
        {
            if (!GetComment())
            {
                return false;
            }

            string comment = _comment;
            var userName = CurrentUserHelper.GetCurrentUserName(true);
            SetDeletedCommentAndUser(documentContainer, userName, comment);
            return true;
        }

        private static void SetDeletedCommentAndUser(DocumentContainer documentContainer, string currentUserName,
                                                     string comment)
        {
            // Only a source of exactly "Dokumentmonitor" is kept. Any other value, including null
            // or empty, becomes "Erfassung", which is what containers passed through
            // GetAndSetComment get.
            if (documentContainer.DocumentExportSource != "Dokumentmonitor")
            {
                documentContainer.DocumentExportSource = "Erfassung";
            }
            // Each field is created if the container lacks it, so calling this twice only sets the
            // same three fields again.
            documentContainer.GetOrCreateDocumentField("ExportedByUser").Set(currentUserName);
            documentContainer.GetOrCreateDocumentField("DocumentDeleted").Set(true);
            documentContainer.GetOrCreateDocumentField("DocumentDeletedComment").Set(comment);
            _log.Info($"Fill {documentContainer.Header.DocumentId} with deletecomment: {comment} by {currentUserName}");
        }


        private bool GetComment()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // The using block disposes the dialog on both the cancel path and the OK path.
            using (var frm = new frmChooseName())
            {
                frm.Text = translationService.Translate(TranslationKeys.Grund_angeben);
                frm.StartPosition = FormStartPosition.CenterParent;
                // The form gets "TEST" as a forbidden value, together with the error text it shows
                // when that value is entered.
                frm.ForbiddenTextvalues = new List<string> { "TEST" };
                frm.ErrorMessageForVorbiddenTextvalues = "Bitte gültigen Kommentar eingeben";
                // Any result other than OK counts as a cancel: a notice is shown and _comment
                // keeps its previous value.
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    MessageBoxAdapter.Show(translationService.Translate(TranslationKeys.Abgebrochen), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
                _comment = frm.EnteredTextvalue;
                return true;
            }
        }
    }
}
