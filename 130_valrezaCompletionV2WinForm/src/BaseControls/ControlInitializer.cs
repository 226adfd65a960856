/*
 * Walks a WinForms control tree recursively to drive completion controls through their lifecycle.
 * CollectControlsAndInit gathers them into a CompletionControlContainer and then links each
 * unlinked field control to its field from the completion service. Initialize loads document data
 * into every completion control, and Reset unloads them. Save copies control values back into a
 * DocumentContainer, choosing the steps by control type: line-item tables, field texts and
 * completion values, and the recognition source. Each field-saving decision is logged, and it also
 * goes to the log service when both barcode and archive id are set.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class ControlInitializer
    {
        /// <summary>
        /// Archive id and barcode serve only WriteLog. If either is blank, no log-service entries
        /// are written.
        /// </summary>
        private string _archiveId;
        private string _barcode;
        private readonly ILogService _logService;

        public ControlInitializer(string archiveId, string barcode)
        {
            _archiveId = archiveId;
            _barcode = barcode;
            // Resolved from the IoC kernel in the constructor, so the kernel must be set up before
            // an instance is created.
            _logService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
        }

        public void Initialize(Control control, DocumentContainer container, ErrorProvider provider)
        {
            if (control == null)
                return;

            var completionControl = control as ICompletionControl;

            if (completionControl != null)
            {
                // The flag is set before LoadData runs. Reset sets it back to false.
                completionControl.DocumentLoaded = true;
                completionControl.LoadData(container, provider);
            }

            // Unlike CollectControls, this recursion always descends into children, including the
            // children of completion controls.
            foreach (Control insideControl in control.Controls)
            {
                Initialize(insideControl, container, provider);
            }
        }

        public void CollectControlsAndInit(Control control, CompletionControlContainer completionControlContainer)
        {
            // Clearing first makes repeated calls rebuild the lists from scratch instead of adding
            // to the results of an earlier tree.
            completionControlContainer.Clear();
            CollectControls(control, completionControlContainer);


            // Linking starts only after the whole tree has been collected.
            InitializeFieldControls(completionControlContainer);
        }

        private void InitializeFieldControls(CompletionControlContainer completionControlContainer)
        {
            var completionService = CompletionV2.Services.CompletionSession.Instance.CompletionService;
            foreach (var fieldControl in completionControlContainer.AllFieldControls)
            {
                // Controls that already have a field keep it. Only unlinked controls are looked
                // up, so calling this again never replaces an existing link.
                if (fieldControl.LinkedField != null)
                    continue;

                if (!string.IsNullOrEmpty(fieldControl.FieldName))
                {
                    var field = completionService.GetFieldByName(fieldControl.FieldName);
                    if (field == null)
                    {
                        var translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                        var translation = string.Format(translationService.Translate(TranslationKeys.Feld_nicht_gefunden, "Kein Feld mit dem Namen {0} gefunden !"), fieldControl.FieldName);
                        _log.ErrorFormat(translation);
                        if (Debugger.IsAttached) DebugTools.BreakIfDebuggerIsAttached();
                    }
                    // Also runs when the lookup failed, which leaves LinkedField null. That
                    // control is looked up again on the next call.
                    fieldControl.LinkedField = field;
                }
                else
                {
                    _log.DebugFormat("FieldName for {0} is empty", fieldControl.Name);
                }
            }
        }

        /// <summary>
        /// Builds a fresh container but does not link fields; that happens only in
        /// CollectControlsAndInit.
        /// </summary>
        public static CompletionControlContainer CollectControls(Control control)
        {
            var completionControlContainer = new CompletionControlContainer();
            CollectControls(control, completionControlContainer);
            return completionControlContainer;
        }

        private static void CollectControls(Control control, CompletionControlContainer completionControlContainer)
        {
            if (control != null)
            {
                // Decides whether children are visited. A plain container such as a Panel matches
                // none of the checks below, so it is always descended into.
                var blockSearchForInsideControl = false;

                var completionControl = control as ICompletionControl;
                if (completionControl != null)
                {
                    // The Contains checks keep each control in a list only once.
                    if (!completionControlContainer.AllCompletionControls.Contains(completionControl))
                        completionControlContainer.AllCompletionControls.Add(completionControl);

                    // A completion control normally hides its children. If it is also a
                    // CompletionControlBase, its SearchForSubControls setting overrides this
                    // below. For example, with SearchForSubControls true the children are still
                    // collected.
                    blockSearchForInsideControl = true;

                    var fieldControl = control as IFieldCompletionControl;
                    if (fieldControl != null)
                    {
                        if (!completionControlContainer.AllFieldControls.Contains(fieldControl))
                            completionControlContainer.AllFieldControls.Add(fieldControl);
                    }
                }

                // Checked independently of ICompletionControl, so a control can be listed for
                // validation mapping without being a completion control.
                var mappedableControl = control as ICanBeMappedForValidation;
                if (mappedableControl != null)
                {
                    if (!completionControlContainer.AllCanBeMappedValidationControls.Contains(mappedableControl))
                        completionControlContainer.AllCanBeMappedValidationControls.Add(mappedableControl);
                }
                
                var completionControlBase = control as CompletionControlBase;

                if (completionControlBase != null)
                {
                    if (!completionControlContainer.AllControlBaseControls.Contains(completionControlBase))
                        completionControlContainer.AllControlBaseControls.Add(completionControlBase);

                    blockSearchForInsideControl = !completionControlBase.SearchForSubControls;
                }

                if (!blockSearchForInsideControl)
                {
                    foreach (Control insideControl in control.Controls)
                    {
                        CollectControls(insideControl, completionControlContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Visits every child regardless of type, like Initialize.
        /// </summary>
        public void Reset(Control control)
        {
            if (control != null)
            {
                var completionControl = control as ICompletionControl;

                if (completionControl != null)
                {
                    completionControl.DocumentLoaded = false;
                    completionControl.Reset();
                }

                foreach (Control insideControl in control.Controls)
                {
                    Reset(insideControl);
                }
            }
        }

        public void Save(Control control, DocumentContainer container)
        {
            if (control != null)
            {
                // The container is checked only for a non-null control. A null control is logged
                // as an error instead of throwing.
                if (container == null) throw new ArgumentNullException(nameof(container));

                // The type checks are not exclusive. A control that matches several of them is
                // saved by each branch in turn, and its children are saved afterwards.
                var completionDataGridView = control as CompletionDataGridView;
                if (completionDataGridView != null)
                {
                    DebugCTTools.WriteLine4Debug("Save CompletionDataGridView " + control.Name, true);
                    SaveLineItemData(container, completionDataGridView);
                }

                var exportFieldControl = control as IExportFieldControl;
                if (exportFieldControl != null)
                {
                    DebugCTTools.WriteLine4Debug("Save IExportFieldControl " + control.Name, true);
                    SaveFieldData(container, exportFieldControl);
                }

                var documentInputTypeControl = control as IDocumentInputTypeControl;
                if (documentInputTypeControl != null)
                {
                    DebugCTTools.WriteLine4Debug("Save IDocumentInputTypeControl " + control.Name, true);
                    SaveDocumentInputTypeControl(container, documentInputTypeControl);
                }

                var updateableControl = control as ICanUpdateDocumentContainer;
                if (updateableControl != null)
                {
                    DebugCTTools.WriteLine4Debug("Save ICanUpdateDocumentContainer " + control.Name, true);
                    updateableControl.SaveTo(container);
                }

                foreach (Control insideControl in control.Controls)
                {
                    Save(insideControl, container);
                }
            }
            else
            {
                _log.ErrorFormatOrConsole("Kein Control zum Speichern übergeben!");
            }
        }

        private void SaveDocumentInputTypeControl(DocumentContainer container, IDocumentInputTypeControl documentInputTypeControl)
        {
            var field = documentInputTypeControl.GetField();
            var fieldName = field.Name;

            // A missing entry is created, keyed by field name, holding only the id and name.
            if (!container.FieldCollection.ContainsKey(fieldName))
            {
                container.FieldCollection.Add(fieldName, new DocumentField()
                {
                    FieldId = field.Id,
                    FieldName = fieldName
                });
            }

            var documentField = container.FieldCollection[fieldName];

            var text = documentInputTypeControl.GetText();

            // The source becomes Manual only when the text differs from the stored one. Saving
            // identical text keeps the existing source.
            if (documentField.Text != text)
            {
                documentField.RecognitionSource = RecognitionSource.Manual;
            }

            documentField.Text = text;
        }

        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof (ControlInitializer));

        private void SaveFieldData(DocumentContainer container, IExportFieldControl exportFieldControl)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            if (exportFieldControl == null) throw new ArgumentNullException(nameof(exportFieldControl));

            // Controls that are not initialized are skipped entirely, and their document field
            // stays untouched.
            if (!exportFieldControl.Initialized)
                return;

            IFieldService fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetField(exportFieldControl.FieldId);

            var documentField = container.GetOrCreateDocumentField(field);


            // The completion values are overwritten even when blank, before any branch is chosen.
            documentField.CompletionText = exportFieldControl.CompletionText;
            documentField.CompletionInternalValue = exportFieldControl.CompletionInternalValue;

            // Read once and used twice: to decide whether to clear the field and to mark the
            // source Manual at the end.
            bool wasTextChanged = documentField.TextChangedInCompletion;

            // There are three outcomes. Non-blank completion text replaces text, internal value,
            // region and page. Blank text after a change made in completion clears the field.
            // Blank text without a change keeps the recognized value. For example, completion text
            // "  " with TextChangedInCompletion true leads to ClearData(false).
            if (!string.IsNullOrWhiteSpace(documentField.CompletionText))
            {
                documentField.Region = exportFieldControl.RegionOnImage;
                documentField.Page = exportFieldControl.Page;

                documentField.Text = exportFieldControl.CompletionText;
                documentField.InternalValue = exportFieldControl.CompletionInternalValue;

                var messageUseComletedValue = "Use Completed Value for " + field.InternalName + ": " + documentField.Text;

                _log.Info(messageUseComletedValue);
                WriteLog(messageUseComletedValue, "Debug");
            }
            else
            {
                if (wasTextChanged && string.IsNullOrWhiteSpace(documentField.CompletionText))
                {
                    var messageClearData = "Clear Value for " + field.InternalName;

                    _log.Info(messageClearData);
                    WriteLog(messageClearData, "Debug");

                    documentField.ClearData(false);
                }
                else
                {
                    var messageUseRecognitionValue = "Use Recognized Value for " + field.InternalName + ": " + documentField.Text;

                    _log.Info(messageUseRecognitionValue);
                    WriteLog(messageUseRecognitionValue, "Debug");
                }
            }

            // Applied after whichever branch ran, including the clearing branch.
            if (wasTextChanged)
            {
                documentField.RecognitionSource = RecognitionSource.Manual;
            }

            // Validity is copied in all three cases.
            documentField.Validity = exportFieldControl.Validity;
        }

        private void SaveLineItemData(DocumentContainer container, CompletionDataGridView completionDataGridView)
        {
            LineItemDataTable resultTable = completionDataGridView.LineItemTable;

            // The grid's whole line-item table is handed over as a single result.
            container.AddResult(resultTable);
        }

        private void WriteLog(string message, string logtype = "Info")
        {
            // Both values must be non-blank. Otherwise only the _log entries written by the
            // callers remain.
            if (!string.IsNullOrWhiteSpace(_barcode) && !string.IsNullOrWhiteSpace(_archiveId))
            {
                var userName = CurrentUserHelper.GetCurrentUserName(true);

                _logService.Insert(_archiveId, message, _barcode, logtype, userName, "Nacherfassung");
            }
        }
    }
}
