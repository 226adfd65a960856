/*
 * Moves data between the workstation's current document container and the completion controls, and
 * reacts to image viewer and thumbnail activity. DoDataExchange either saves control values into
 * the container, or loads the workstation's current document, resets session state and initializes
 * the controls. Both paths then fill an empty external client number from the session's client and
 * store the container back on the workstation. SetDoctypeToContainer and SetContactField copy the
 * doctype choice and the sender or customer numbers into the container's field collection and into
 * a name-keyed completion value dictionary. OCR text picked in the viewer goes to an open select
 * or value list form, or to an OCR-capable control, after which lookups are rechecked. Thumbnail
 * actions label and color pages, and lookup rule prompts are stored per user in auto-training
 * settings.
 */
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.AF.Presentation.Tools;
using valreza.Buchhaltung;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.Layouts.Configured;
using valreza.Completion.LookupAutoTraining;
using valreza.CompletionV2;
using valreza.CompletionV2.Common;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Events;
using valreza.CompletionV2.WinForm.Properties;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.ImageViewer.Entities;
using valreza.ImageViewer.Thumbnails;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Completion.Controls
{
    public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl,
        ICompletionLayoutContainer
    {
        /// <summary>
        /// Writes the selected doctype into the container's "Dokumenttyp" field and adds a doctype
        /// completion value to completionValues. Preconditions are checked in order: a non-null
        /// container, an existing doctype control, a selected doctype with a non-negative id, and a
        /// profile with at least one doctype id. If no profile is held, it is loaded first.
        /// Failures throw OperationCanceledException, or SimpleMessageException when the profile
        /// stays unusable. completionValues.Add throws if the doctype name is already a key, so
        /// each dictionary can pass through here only once.
        /// </summary>
        private void SetDoctypeToContainer(DocumentContainer container, Dictionary<string, CompletionValue> completionValues)
        {
            if (container == null) throw new ArgumentNullException("container");

            IDoctypeControl doctypeControl = GetDoctypeControl();
            if (doctypeControl == null)
                throw new OperationCanceledException(TranslationService?.Translate(TranslationKeys.DokKontrol_nicht_gefunden));

            // A negative DoctypeId counts as no choice even when a doctype object is selected.
            if (doctypeControl.SelectedDoctype == null || doctypeControl.DoctypeId < 0)
                throw new OperationCanceledException(TranslationService?.Translate(TranslationKeys.Dokumenttyp_nicht_gewählt));
            if (_currentProfile == null)
            {
                // Tries to fill _currentProfile; the following check still rejects a null result.
                LoadProfile();
            }
            // Without profile doctype ids the stale doctype fields below cannot be cleared, so the
            // method stops with two translated texts joined by a newline.
            if (_currentProfile == null || _currentProfile.DoctypeIds == null || _currentProfile.DoctypeIds.Count == 0)
            {
                _log.Error("_currentProfile == null || _currentProfile.DoctypeIds == null || _currentProfile.DoctypeIds.Count == 0");
                var baseText = TranslationService.Translate(TranslationKeys.Unbekannter_Fehler);
                var restartRequired = TranslationService.Translate(TranslationKeys.Neustart_erforderlich);
                throw new AF.Common.Exceptionhandling.Exceptions.SimpleMessageException(baseText + Environment.NewLine + restartRequired);
            }
            var doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            // Clears the text and internal value of every container field named after one of the
            // profile's doctypes, so a value from another doctype does not stay in the container;
            // names absent from the field collection are skipped.
            foreach (var docTypeId in _currentProfile.DoctypeIds)
            {
                // dt is used without a null check, so every profile doctype id must resolve
                // through the service.
                var dt = doctypeService.GetDoctype(docTypeId);
                if (container.FieldCollection.ContainsKey(dt.Name))
                {
                    DocumentField commonsearch = container.FieldCollection[dt.Name];
                    commonsearch.Text = string.Empty;
                    commonsearch.InternalValue = null;
                }
            }

            var dc = doctypeControl.SelectedDoctype;
            if (dc != null)
            {
                // The container must already hold a "Dokumenttyp" field; it is read by key without
                // a ContainsKey check.
                DocumentField commonSearchField =
                          container.FieldCollection[@"Dokumenttyp"];
                var id = doctypeControl.DoctypeId;
                var na = dc.Name;
                commonSearchField.Text = na;
                commonSearchField.InternalValue = na;
                // FieldName takes the doctype name while the collection key stays "Dokumenttyp",
                // so completionValues is keyed by the doctype name; for example, a doctype named
                // Invoice gives the key Invoice.
                commonSearchField.FieldName = na;
                commonSearchField.DoctypeId = id;
                commonSearchField.FieldId = doctypeControl.DocumentField.FieldId;

                RecognitionSource rs = doctypeControl.RecognitionSource;

                // A doctype with an Empty or None recognition source is stored as manually chosen;
                // any other source is kept as it is.
                if (rs == RecognitionSource.Empty || rs == RecognitionSource.None)
                {
                    rs = RecognitionSource.Manual;
                }

                commonSearchField.RecognitionSource = rs;

                commonSearchField.Validity = doctypeControl.Validity;

                // Written back under the fixed key, replacing the entry read above.
                container.AddOrReplaceDocumentField(commonSearchField, "Dokumenttyp");

                // The completion value's text is the doctype id as a string; for example, id 7
                // gives text "7" and value 7, marked as the doctype field.
                CompletionValue completionValue = new CompletionValue(
                    commonSearchField.DoctypeId.ToString(),
                    commonSearchField.DoctypeId)
                {
                    IsDoctypeField = true
                };
                completionValues.Add(commonSearchField.FieldName, completionValue);

                // Remembered only after the container and the dictionary were updated.
                _currentDoctype = dc;
            }
            else
            {
                throw new OperationCanceledException("Doctype not set");
            }
        }

        /// <summary>
        /// Resolves the profile field that holds the contact number for an address type: the
        /// supplier number field for Sender and the debitor number field for Customer. It returns
        /// null, with exportName empty, when the profile defines no such field. Any other address
        /// type throws NotSupportedException. _currentProfile must be set, because its Id is read
        /// without a null check. Both outputs carry the same field name: callers use one as the
        /// completion value key and the other as the field collection key.
        /// </summary>
        private string GetContactFieldName(AddressType addressType, out string exportName)
        {
            var clientService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.Clients.IClientService>();
            string clientFieldName = null;

            exportName = "";

            Learning.Domain.Entities.Recognition.Field field;

            switch (addressType)
            {
                case AddressType.Sender:
                    field = clientService.GetSupplierNumberField(_currentProfile.Id);
                    if (field != null)
                    {
                        clientFieldName = field.Name;
                        exportName = field.Name;
                    }
                    break;
                case AddressType.Customer:
                    field = clientService.GetDebitorNumberField(_currentProfile.Id);
                    if (field != null)
                    {
                        clientFieldName = field.Name;
                        exportName = field.Name;
                    }
                    break;
                default:
                    throw new NotSupportedException(addressType.ToString());
            }

            return clientFieldName;
        }

        /// <summary>
        /// Stores the contact number from the control for the given address type into
        /// completionValues and into the container field named by GetContactFieldName. Nothing is
        /// written when there is no contact control or the profile has no matching field. A missing
        /// container field is created first. The existing or new field then gets the contact number
        /// as both text and internal value and is flagged as required for export.
        /// completionValues.Add throws on a duplicate key.
        /// </summary>
        private void SetContactField(DocumentContainer container, Dictionary<string, CompletionValue> completionValues, AddressType addressType)
        {
            IContactControl contactControl = GetContactControl(addressType);
            if (contactControl == null) return;

            string exportName;
            string clientFieldName = GetContactFieldName(addressType, out exportName);

            if (clientFieldName != null)
            {
                // Unlike the container field, the completion value also carries the control's
                // completion internal value.
                var completionValue = new CompletionValue(clientFieldName, contactControl.ContactNumber, contactControl.CompletionInternalValue);
                completionValues.Add(clientFieldName, completionValue);

                if (!container.FieldCollection.ContainsKey(exportName))
                {
                    var documentField = new DocumentField { FieldName = clientFieldName, InternalValue = contactControl.ContactNumber };
                    container.FieldCollection.Add(exportName, documentField);
                }
                //CIAN-1499
                container.FieldCollection[exportName].Text = contactControl.ContactNumber;
                container.FieldCollection[exportName].RequiredForExport = true;
                container.FieldCollection[exportName].InternalValue = contactControl.ContactNumber;
            }
        }

        /// <summary>
        /// Walks all completion controls and tracks two flags for text boxes linked to a field.
        /// equal turns false once any box's text differs ordinally from its recognized text. dark
        /// turns false once any box is not Dark. The loop ends as soon as both are false, since no
        /// later control can set them back to true.
        /// </summary>
        private void SetDocumentProcessedDark()
        {
            bool dark = true;
            bool equal = true;
            foreach (ICompletionControl completionControl in _completionControlContainer.AllCompletionControls)
            {
                var field = completionControl as IFieldCompletionControl;
                if (field != null)
                {
                    if (field.LinkedField != null)
                    {
                        var textbox = completionControl as CompletionTextbox;
                        if (textbox != null)
                        {
                            //new for debug: if text != textfromregognition then we have a manual input
                            if (!string.Equals(textbox.CompletionText, textbox.TextFromRecognition, System.StringComparison.Ordinal))
                            {
                                equal = false;
                            }

                            if (!textbox.Dark)
                                dark = false;
                        }

                        if (!equal && !dark)
                        {
                            // we still have manual work
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With true, copies control values into the current container. With false, loads the
        /// workstation's current document: it clears control groups and viewer regions, publishes
        /// the document to the session, switches it to interactive correction mode, advances the
        /// log revision, raises the session's loading event and initializes the controls. In both
        /// cases a blank ExternalClientNumber result is then filled from the session client's
        /// external number, if the client id is above zero and resolves to a client. With no
        /// current document, only an error is logged.
        /// </summary>
        private  void DoDataExchange(bool getDataFromControls)
        {
            if (_workstation.CurrentDocument == null)
            {
                _log.ErrorFormat("Kein Dokument gelanden!");
            }
            else
            {
                // Processes pending window messages before control values are read or replaced.
                Application.DoEvents();
                if (getDataFromControls)
                {
                    SaveControlsToContainer(_documentContainer, false);
                }
                else
                {
                    // The old container and the control groups and viewer regions are cleared
                    // before the new document is assigned, so InitializeControls starts from empty
                    // state and the new document.
                    _documentContainer = null;

                    ControlGroupManager.Instance.Clear();
                    CompletionSession.Instance.Viewer.ClearRegions();
                    _documentContainer = _workstation.CurrentDocument;
                    CompletionSession.Instance.CurrentDocument = _documentContainer;
                    _documentContainer.Mode = ManagerMode.InteractiveCorrection; //Needed for gettingqueue etc.

                    var logservice = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Log.ILogService>();
                    // Starts a new log revision for this document id under the same module name
                    // that WriteLog uses.
                    logservice.SetNextRevision(_workstation.CurrentDocument.Header.DocumentId.ToString(), "Nacherfassung");
                    CompletionSession.Instance.OnDocumentLoading(this, new DocumentLoadingEventArgs(_documentContainer, CompletionSession.Instance.Username));
                    InitializeControls(_documentContainer);
                }

                // Runs on both the load and the save path, so a blank external client number is
                // filled whenever data is exchanged.
                var c = _documentContainer.GetResultByInternalName("ExternalClientNumber");
                if (c != null)
                {
                    if (String.IsNullOrWhiteSpace(c.Text))
                    {
                        if (CompletionSession.Instance.ClientId > 0)
                        {
                            var clientservice = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.Clients.IClientService>();
                            var client = clientservice.Get(CompletionSession.Instance.ClientId);

                            if (client != null)
                            {
                                c.Text = client.ExternalNumber;
                                c.InternalValue = client.ExternalNumber;
                            }
                        }
                    }
                }

                // Stores the container that was just loaded or filled back as the workstation's
                // current document.
                _workstation.CurrentDocument = _documentContainer;
            }
        }

        /// <summary>
        /// Returns the workstation's current document after stamping it with the session's chosen
        /// profile id and saving the controls into it. Returns null when there is no workstation or
        /// no document. The session's ChosenProfile must be set, because its Id is read without a
        /// null check. The id is stamped before the controls are saved.
        /// </summary>
        public DocumentContainer GetCurrentContainer()
        {
            if (_workstation == null || _workstation.CurrentDocument == null) return null;

            var docContainer = _workstation.CurrentDocument;
            //CIAN-285: Verhindert die Falsche ProfileId in der DataPackage Zuweisung       
            docContainer.Header.AssignedProfileId = CompletionSession.Instance.ChosenProfile.Id;
            SaveControlsToContainer(docContainer, true);
            return docContainer;
        }
        public event CompletedDocumentEventHandler CompletedDocument;
        /// <summary>
        /// Raises CompletedDocument with the current archive id and profile, only when a handler is
        /// attached.
        /// </summary>
        private void OnCompletedDocument()
        {
            if (CompletedDocument != null)
            {
                CompletedDocument(this, new CompletedDocumentEventArgs(_currentArchiveId, _currentProfile));
            }
        }

        public event ReportMessageEventHandler ReportMessage;
        /// <summary>
        /// Raises ReportMessage with the message and its error and textbox flags; nothing happens
        /// without a handler.
        /// </summary>
        private void OnReportMessage(string message, bool isError, bool showTextbox)
        {
            if (ReportMessage != null)
            {
                ReportMessage(this, new ReportMessageEventArgs(message, isError, showTextbox));
            }
        }

        /// <summary>
        /// Has no body; calling it changes no state.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Forwards a custom shortcut to the registered handler that is the sender, after syncing
        /// the session's chosen profile from the working object. Each matching handler gets fresh
        /// arguments with the profile, the current container and the user name. The result is true
        /// if any of them marks the key as handled.
        /// </summary>
        public bool OnKeyPressCustomDefined(object sender)
        {
            CompletionSession.Instance.ChosenProfile = WorkingObject.ChosenProfile;
            bool handled = false;
            foreach (ICompletionShortcutEvents onKeyPressEvent in _onkeyPressEvents)
            {
                if (sender == onKeyPressEvent)
                {
                    var args = new OnKeyPressEventArgs(CompletionSession.Instance.ChosenProfile, _documentContainer,
                                                       CompletionSession.Instance.Username);
                    onKeyPressEvent.OnKeyPress(this, args);
                    if (args.Handled)
                    {
                        handled = true;
                    }
                }
            }

            return handled;
        }

        /// <summary>
        /// Writes a log entry under the current archive id and the module name only when the
        /// container has a non-empty barcode; otherwise the message is dropped. _barcode is
        /// refreshed from the container on each call and becomes null when no container is loaded.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            _barcode = _documentContainer?.Barcode;
            if (!string.IsNullOrEmpty(_barcode))
            {
                var currentUser = CurrentUserHelper.GetCurrentUserName(true);
                _logService.Insert(_currentArchiveId, message, _barcode, logtype, currentUser, "Nacherfassung");
            }
        }

        #region ImageViewer Events

        /// <summary>
        /// Routes text picked in the image viewer. Empty regions and pages below 1 are ignored. An
        /// open OCR select form takes the text first, then an open value list form, which is also
        /// focused. Otherwise the parent form is focused, and only if this container then holds
        /// focus does the text go on: to a focused control, or, when none is focused, to the
        /// current control of the session's select-next engine. Exceptions go to HandleException
        /// instead of leaving the handler.
        /// </summary>
        private void CompletionLayoutContainer_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            try
            {
                if (e.Region == Rectangle.Empty)
                    return;

                if (e.Page <= 0)
                    return;

                if (CompletionSession.Instance.OcrSelectForm != null)
                {
                    CompletionSession.Instance.OcrSelectForm.SetText(e.Text, e.Region, e.Page);
                    return;
                }

                if (CompletionSession.Instance.ValueListForm != null)
                {
                    CompletionSession.Instance.ValueListForm.SetText(e.Text, e.Region, e.Page);
                    ((Form)CompletionSession.Instance.ValueListForm).Focus();
                    return;
                }

                // 157439: Damit die Ocr Auswahl auch funktioniert wenn unabhängig von 
                // CompletionMainForm diese ins Control eingebunden l Die ocr Auswahl braucht 
                // Einstellungen bzgl. welche Control jetzt aktiv sein soll. 
                // Bei CompletionMainForm kein Problem sonst aber.
                if (ParentForm != null)
                    ParentForm.Focus();

                // Checked after the parent form was focused; if focus lies outside this container,
                // the text is discarded.
                if (!ContainsFocus)
                {
                    return;
                }

                if (_completionControlContainer != null)
                {
                    // Stays true only when no completion control contains focus; only then is the
                    // select-next engine's current control used.
                    bool searchSelected = true;

                    foreach (ICompletionControl completionControl in _completionControlContainer.AllCompletionControls)
                    {
                        var control = completionControl as Control;
                        if (control != null && control.ContainsFocus)
                        {
                            //wenn hier ein control den focus hat dannniemals auf das selectnextcontrolenginecontrol schauen
                            //CIAN-1106
                            searchSelected = false;
                            var extCompletionControl = completionControl as IExtendedCompletionControl;
                            // A focused control that does not accept the text leaves the loop
                            // running, so another control that contains focus can still take it.
                            if (SetTextByOcrSelect(e, extCompletionControl))
                            {
                                break;
                            }
                        }
                    }
                    if (searchSelected)
                    {
                        var extCompletionControl = CompletionSession.Instance.SelectNextControlEngine.CurrentControl as IExtendedCompletionControl;
                        if (SetTextByOcrSelect(e, extCompletionControl))
                        {                      
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Pushes OCR text into a control when the control is non-null, has OCR select enabled and
        /// the text is not blank. It returns true in that case and false otherwise. Multi-search
        /// region controls get a SetTextContainer that also carries the quick OCR items; all others
        /// get the plain SetText overload with the same region, page and flags. After setting,
        /// lookups for the session's current field are checked, and the control is highlighted if
        /// it supports that.
        /// </summary>
        private static bool SetTextByOcrSelect(ReportOcrItemEventArgs e, IExtendedCompletionControl completionControl)
        {
            if (completionControl != null)
            {
                if (completionControl.OcrSelectEnabled)
                {
                    if (!String.IsNullOrWhiteSpace(e.Text))
                    {
                        DebugCTTools.WriteLine4Debug(string.Format("SetTextByOcrSelect(Text: {0} Page: {1} Region: {2})", e.Text, e.Page, e.Region), true);
                        if (completionControl is MultiSearchRegionControl) // CIAN-1809 enough for 1205
                        {
                            var container = SetTextContainer.Create(
                                e.Text,
                                null,
                                null,
                                e.Region,
                                e.Page,
                                null,
                                false,
                                false,
                                true,
                                e.ItemsQuick);

                            completionControl.SetText(container);
                        }
                        else
                        {
                            completionControl.SetText(e.Text, null, null, e.Region, e.Page, null, false, false, true);
                        }

                        // Uses the session's current field, which need not be the control just
                        // filled.
                        CheckLookupsForCurrentField();


                        var vc = completionControl as ICanBeHighlighted;
                        if (vc != null)
                        {
                            var session = CompletionSession.Instance;
                            session.HighlightController?.Highlight(vc);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Reads the session's current field value for the current row and table through the
        /// programmability layer and passes it to the lookup service. Does nothing when there is no
        /// current field.
        /// </summary>
        private static void CheckLookupsForCurrentField()
        {
            var session = CompletionSession.Instance;

            if (session.CurrentField != null)
            {
                var fieldId = session.CurrentField.Id;
                var rowId = session.RowId;
                var tableId = session.TableId;
                object currentValue = session.CompletionProgrammability.GetFieldValue(fieldId, rowId, tableId);
                session.LookupCompletionService.CheckLookups(fieldId, currentValue, rowId, tableId, null);
            }
        }

        #region ThumbnailControls

        /// <summary>
        /// Registers two bottom-panel thumbnail actions: a text action and a coloring event. With
        /// Bayes enabled on the chosen profile, the text shows the page's classification; otherwise
        /// it shows the chosen doctype. ContainsAction on the stored text action id keeps both
        /// actions from being added again, because the color action is only added together with the
        /// text action.
        /// </summary>
        private void SetThumbnailControls()
        {
            if (ThumbnailContainer != null)
            {
                if (!ThumbnailContainer.ContainsAction(_doctypeTextAction))
                {
                    if (WorkingObject.ChosenProfile.EnableBayes)
                    {
                        _doctypeTextAction =
                            ThumbnailContainer.AddNewActionAndGetIdentifier(null, "", ActionType.Text,
                                PanelLocation.Bottom,

                                RequestClassificationText,
                                    null, null);
                    }
                    else
                    {
                        _doctypeTextAction =
                            ThumbnailContainer.AddNewActionAndGetIdentifier(null, "", ActionType.Text,
                                PanelLocation.Bottom,

                                RequestDoctypeText,
                                    null, null);
                    }

                    _colorAction =
                        ThumbnailContainer.AddNewActionAndGetIdentifier(ColorThumbnail, "", ActionType.Event,
                            PanelLocation.Bottom,
                            null,
                            null, null);
                }
            }
        }

        /// <summary>
        /// Returns the display name of the first classifier result of the document page behind a
        /// thumbnail, or an empty string. Without page mappings the thumbnail page number is used
        /// directly. With mappings, the first mapping whose MapTo equals the thumbnail page
        /// supplies the document page; for example, Page 0 mapped to MapTo 2 makes thumbnail 2 show
        /// page 0's classification. A negative mapped page, an unmapped thumbnail or a logged
        /// exception all give an empty string.
        /// </summary>
        private string RequestClassificationText(ImagePage page, ActionConfiguration config, Thumbnail thumbnail)
        {
            try
            {
                if (_documentContainer != null && _documentContainer.PageCollection != null)
                {
                    var docPageNumber = page.Page;
                    if (_mappingContainer == null || _mappingContainer.PageMappings == null || _mappingContainer.PageMappings.Count == 0)
                    {
                        var pageDo = _documentContainer.PageCollection[docPageNumber];
                        if (pageDo.ClassifierResults != null)
                        {
                            var classification = pageDo.ClassifierResults.FirstOrDefault();
                            var name = ClassificationDisplayName.GetClassificationDisplayName(classification);
                            return name;
                        }
                    }
                    else if (_mappingContainer.PageMappings.Any(c => c.MapTo == page.Page))
                    {
                        docPageNumber = _mappingContainer.PageMappings.First(c => c.MapTo == page.Page).Page;
                        if (docPageNumber > -1)
                        {
                            var pageDo = _documentContainer.PageCollection[docPageNumber];
                            if (pageDo.ClassifierResults != null)
                            {
                                var classification = pageDo.ClassifierResults.FirstOrDefault();
                                var name = ClassificationDisplayName.GetClassificationDisplayName(classification);
                                return name;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Shows the session's chosen doctype display name on every thumbnail when no page mappings
        /// exist, and with mappings only on thumbnails that appear as a MapTo target. Other pages,
        /// or no chosen doctype, give an empty string.
        /// </summary>
        private string RequestDoctypeText(ImagePage page, ActionConfiguration config, Thumbnail thumbnail)
        {
            if (_mappingContainer == null || _mappingContainer.PageMappings == null || _mappingContainer.PageMappings.Count == 0)
            {
                return CompletionSession.Instance.ChosenDoctype != null ? CompletionSession.Instance.ChosenDoctype.DisplayName : "";
            }
            else if (_mappingContainer.PageMappings.Any(c => c.MapTo == page.Page))
            {
                return CompletionSession.Instance.ChosenDoctype != null ? CompletionSession.Instance.ChosenDoctype.DisplayName : "";
            }

            return string.Empty;
        }

        /// <summary>
        /// With Bayes enabled, tints the thumbnail by the display name of its page's first
        /// classification; _documentContainer must then be loaded, because its pages are read
        /// without a check. Afterwards a thumbnail that is a mapping target is set to green-yellow,
        /// overriding that tint.
        /// </summary>
        private void ColorThumbnail(object sender, ImagePage page, string config)
        {
            if (WorkingObject.ChosenProfile != null)
            {
                if (WorkingObject.ChosenProfile.EnableBayes)
                {
                    var pageDo = _documentContainer.PageCollection[page.Page];
                    if (pageDo.ClassifierResults != null)
                    {
                        var classification = pageDo.ClassifierResults.FirstOrDefault();
                        var name = ClassificationDisplayName.GetClassificationDisplayName(classification);
                        ((Control)(sender as Thumbnail)).BackColor = ClassificationDisplayName.GetbackColor(name);
                    }
                }
            }
            if (_mappingContainer == null || _mappingContainer.PageMappings == null || _mappingContainer.PageMappings.Count == 0)
            {
            }
            else if (_mappingContainer.PageMappings.Any(c => c.MapTo == page.Page))
            {
                ((Control)(sender as Thumbnail)).BackColor = Color.GreenYellow;
            }
        }

        #endregion

        #region IShortCutControl Members

        /// <summary>
        /// Accepts every key while this container holds focus, and also without focus when
        /// ProcessIfNotFoused is set.
        /// </summary>
        bool IShortCutControl.CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (!ContainsFocus && !_processIfNotFoused) return false;

            return true;
        }

        /// <summary>
        /// When true, CanHandleKey accepts keys even while focus is outside this container.
        /// </summary>
        public bool ProcessIfNotFoused
        {
            get { return _processIfNotFoused; }
            set { _processIfNotFoused = value; }
        }

        #endregion

        /// <summary>
        /// Appends one entry to the current user's auto-training settings and saves them under the
        /// same user name. neverAsk sets DoNotCreateRulesAndDoNotAskAnymore. With allRules, the
        /// client, sender and receiver numbers are stored empty, so the entry is not tied to one
        /// set of numbers. An entry is added on every call without looking for an existing one, and
        /// the result is always true.
        /// </summary>
        private bool SetAskForLookupRules(bool allRules, int profileId, string clientNumber, string senderNumber, string receiverNumber, int tableId, bool neverAsk = true)
        {
            var ats = new AutoTrainingUserSettingsService();
            var atSettings = ats.Load(valreza.AF.Common.Tools.EnvironmentTools.UserName);

            var setting = new AutoTrainingUserSettingsEntry()
            {
                DoNotCreateRulesAndDoNotAskAnymore = neverAsk, //if true do not create a rule
                ProfileId = profileId,
                ClientNumber = !allRules ? clientNumber : "",
                SenderNumber = !allRules ? senderNumber : "",
                ReceiverNumber = !allRules ? receiverNumber : "",
                TableId = tableId
            };
            atSettings.AutoTrainingUserSettingsEntries.Add(setting);
            ats.Save(atSettings, valreza.AF.Common.Tools.EnvironmentTools.UserName);
            return true;
        }

        /// <summary>
        /// Collects the client, debitor and supplier numbers from the current document through a
        /// freshly initialized programmability provider, using an empty string where the profile
        /// lacks the field or its value is null. It then stores the lookup rule setting and shows a
        /// translated confirmation for either all senders or one sender. _currentProfile must be
        /// set, because its Id is read for the field lookups before the null-tolerant check in the
        /// call below.
        /// </summary>
        private bool SetAskForLookupRules(bool askNever, bool allRules, int lookupTableId)
        {
            var clientservice = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.Clients.IClientService>();
            var provider = new CompletionProgrammabilityBase();
            
            provider.Initialize(_documentContainer, _completionControlContainer, CompletionSession.Instance);
            Field ClientNumberField = clientservice.GetClientNumberField(_currentProfile.Id);
            var clientNumber = "";
            if (ClientNumberField != null)
            {
                object o = provider.GetFieldValue(ClientNumberField.Id);

                if (o != null)
                {
                    clientNumber = o.ToString();
                }
            }
            var DebitorNumberField = clientservice.GetDebitorNumberField(_currentProfile.Id);
            var debitorNumber = "";
            if (DebitorNumberField != null)
            {
                object o = provider.GetFieldValue(DebitorNumberField.Id);

                if (o != null)
                {
                    debitorNumber = o.ToString();
                }
            }
            var SupplierNumberField = clientservice.GetSupplierNumberField(_currentProfile.Id);
            var supplierNumber = "";
            if (SupplierNumberField != null)
            {
                object o = provider.GetFieldValue(SupplierNumberField.Id);

                if (o != null)
                {
                    supplierNumber = o.ToString();
                }
            }
            // The argument order passes the supplier number as the sender and the debitor number
            // as the receiver; the profile id falls back to -1 when no profile is held.
            SetAskForLookupRules(allRules, _currentProfile != null ? _currentProfile.Id : -1,  //CIAN-1745: fehlermeldung 14 kann drin sein irgendwie                     
                clientNumber, supplierNumber, debitorNumber,
                lookupTableId, askNever);
            if (allRules)
            {
                frmMessageBox.Show(TranslationService.Translate(TranslationKeys.Regel_anlegen_aktiviert_alle), TranslationService.Translate(TranslationKeys.Regel_anlegen_alle_Absender));
            }
            else
            {
                frmMessageBox.Show(TranslationService.Translate(TranslationKeys.Regel_anlegen_aktiviert_ein), TranslationService.Translate(TranslationKeys.Regel_anlegen_einen_Absender));
            }
            return true;
        }
    }
}
