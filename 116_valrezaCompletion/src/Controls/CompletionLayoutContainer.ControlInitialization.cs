/*
 * Loads a document container into the completion screen and builds its input controls.
 * InitializeControls is the entry point: it publishes the container on both session objects,
 * resolves the client, passes the container to the event hooks, and fetches the document files if
 * needed. It writes those files to a temp folder keyed by document id and revision, attaches any
 * OCR results to the viewer, then resets, collects and fills the field controls. The methods share
 * instance state: _documentContainer, _currentProfile, _currentDoctype, _mappingContainer,
 * _viewerFileData, errorProvider and the _initializing/_initialized flags. Client resolution
 * writes the client number, the client value-list row and a VAT id back into the container.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier;
using valreza.ImageViewer;
using valreza.Imaging.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.ValueObjects.Profiles;
using static valreza.Learning.Domain.Entities.Profiles.ProfileExtension;
using System.IO;

namespace valreza.Completion.Controls
{
    public sealed partial class CompletionLayoutContainer : ControlBaseWithServices, IShortCutControl, ICompletionLayoutContainer
    {


        /// <summary>
        /// Throws ArgumentNullException for a null container, and OperationCanceledException when
        /// no profile is set or the profile has no doctypes. The finally block clears _initializing
        /// whether or not the load succeeds.
        /// </summary>
        private void InitializeControls(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));

            // The container is published on CompletionSession and Session before OnDocumentLoading
            // is raised, so subscribers to that event already see it as the current document.
            _documentContainer = container;
            _barcode = _documentContainer.Barcode;
            _currentArchiveId = container.Header.DocumentId.ToString() ?? "";
            CompletionSession.Instance.CurrentDocument = _documentContainer;
            Session.CurrentDocument = _documentContainer;

            DocumentLoadingEventArgs documentLoadingEventArgs = new DocumentLoadingEventArgs(_documentContainer, CompletionSession.Instance.Username);
            CompletionSession.Instance.OnDocumentLoading(this, documentLoadingEventArgs);
            // Called without arguments, which marks this as the initial resolution: the client
            // number is read from the container, and the stored validity of the client field is
            // reused.
            SetClientIdByExternalNumber();

            try
            {
                // _initialized is set to true only after the whole body has run.
                _initialized = false;
                _initializing = true;
                _lastChosenId = null;





                ICompletionService completionService = CompletionSession.Instance.CompletionService;
                // _currentProfile is not assigned in this method, so it must be set before the
                // call.
                if (_currentProfile == null) throw new OperationCanceledException(string.Format(TranslationService.Translate(valreza.Translation.TranslationKeys.Profil_existiert_nicht)));



                if (!_currentProfile.DoctypeIds.Any()) throw new OperationCanceledException(TranslationService.Translate(valreza.Translation.TranslationKeys.Dokumenttyp_dem_Profil_NZ));

                // Paired with ResumeLayout near the end of the try body, so layout work for all
                // the control changes in between is batched.
                CurrentLayout.SuspendLayout();
                // InitializeEvents hands the new container to every hook before the post-loading
                // hooks below are notified.
                InitializeEvents();



                if (_postLoadingDocumentEvents != null)
                {
                    foreach (ICompletionEvents completionEvents in _postLoadingDocumentEvents)
                    {
                        // Each post-loading hook receives its own event-args instance built from
                        // the same container and user name.
                        PostDocumentLoadingEventArgs e = new PostDocumentLoadingEventArgs(_documentContainer, CompletionSession.Instance.Username);
                        completionEvents.OnDocumentLoaded(this, e);
                    }
                }
                completionService.CreateTimeLogEntry(_currentArchiveId, TimeLogActionType.ArchiveDocumentToCompletionClient);
                // Files and OCR results are prepared here, before ResetControls and before the
                // controls are collected.
                LoadDocumentFilesAndShow(container);
                ResetControls();
                // A new ErrorProvider is created on every load, and it is created after
                // ResetControls has run.
                errorProvider = new ErrorProvider();
                errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                CurrentLayout.AddBasicControls(_currentProfile);
                CurrentLayout.Visible = true;
                Visible = true;
                // With no argument, the initializer is built from the archive id and barcode
                // assigned at the start of this method.
                ControlInitializer controlInitializer = GetControlInitializer();
                controlInitializer.CollectControlsAndInit(this, _completionControlContainer);
                // Sets _currentDoctype from the doctype control. If NeedToRebuildLayout is true,
                // the layout is rebuilt for that doctype and the viewers are synchronized. The
                // doctype control is then initialized again against the resulting controls.
                InitializeDoctypeControl();
                if (NeedToRebuildLayout)
                {
                    InitializeControls(_currentDoctype);
                    if (Session.Viewer is IImageViewerList viewer)
                    {
                        viewer.SyncronizeViewers();
                    }
                }
                InitializeDoctypeControl();
                AddICompletionEvents();
                // When no doctype is selected, the content, client, input-type, field and
                // line-item areas are all hidden, and only the basic controls remain visible.
                bool controlsActive = _currentDoctype != null;

                CurrentLayout.ShowContent(controlsActive);
                CurrentLayout.ShowClientControl(controlsActive);
                CurrentLayout.ShowDocumentInputTypeControl(controlsActive);
                CurrentLayout.ShowFieldAndLineItemControls(controlsActive);
                LoadData(_documentContainer, true);
                CurrentLayout.ResumeLayout();
                // Regions are highlighted only after layout has resumed and the data is loaded.
                HighLightAllRegion();

                _initialized = true;
            }
            finally
            {
                // _initializing is cleared whether the body finished or threw; _initialized stays
                // true only when the body finished.
                _initializing = false;
                // Re-publishes the container on the session whether the body succeeded or threw.
                CompletionSession.Instance.CurrentDocument = _documentContainer;
            }
        }

        /// <summary>
        /// Fetches the files from the server only when the workstation's current document has none.
        /// Returns early if the container still has no files; in that case the OCR results,
        /// _viewerFileData and the viewer display are left untouched.
        /// </summary>
        private void LoadDocumentFilesAndShow(DocumentContainer container)
        {
            if (_workstation.CurrentDocument.DocumentFiles.Count == 0)
            {
                LoadDocumentFiles(container);
            }


            IList<DocumentContainerFile> servertDocumentFiles = container.DocumentFiles;
            if (servertDocumentFiles.Count == 0)
            {
                return;
            }

            // Page numbers of fields and line-item cells are translated through the mapping
            // container before any OCR pages are mapped the same way.
            SetMappedPagesOnContainer(_documentContainer);

            // Clears the OCR results on the session so that those of the previous document are not
            // kept if this document has none.
            CompletionSession.Instance.OcrResultsQuick = null;
            CompletionSession.Instance.OcrResults = null;
            _viewerFileData = new List<ViewerFileData>();

            // close image to prevent access to delete&write file or remove dir
            try
            {
                // The open image is closed so the file can be deleted or overwritten below. A
                // failure here is only logged, and the loop still runs.
                Session.Viewer.CloseImage();
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

            foreach (DocumentContainerFile containerFile in servertDocumentFiles)
            {
                string filename = containerFile.FileName;
                byte[] data = containerFile.FileContent;
                // Resolves to the per-document temp folder, which is created if missing. See
                // GetDocumentFileName.
                string fullDocumentFileName = GetDocumentFileName(filename);

                // A file with null or empty content is skipped entirely: nothing is written and it
                // gets no viewer entry.
                if (data == null || data.Length == 0)
                {
                    // no data, no need to do anything
                    continue;
                }

                // This only logs; WriteAndNormalizeFile creates the file further down.
                if (!System.IO.File.Exists(fullDocumentFileName))
                {
                    _log.WarnFormatOrConsole("Datei: " + fullDocumentFileName + " existiert nicht - Datei wird später geschrieben");
                }

                FileType fileType = containerFile.GetFileType();
                // File types flagged IgnoreInViewer are skipped before writing, so they are not
                // written to disk and get no tab.
                if (fileType.IgnoreInViewer())
                {
                    continue;
                }

                WriteAndNormalizeFile(fullDocumentFileName, data);

                MultiPageResultReader multiOcrReader = null;
                MultiPageResultReaderQuick multiQuickOcrReader = null;

                // Full OCR XML takes precedence. The quick reader is used only when there is no
                // OCR XML, so at most one of the two readers is set per file.
                if (containerFile.OcrXmlFiles != null && containerFile.OcrXmlFiles.Count > 0)
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    // Both OCR branches act only when the viewer implements IImageviewer.
                    // Otherwise the readers stay null, and the file's entry carries no OCR data.
                    if (Session.Viewer is IImageviewer viewers)
                    {
                        DocumentContainerBaseOcrHelper helper = new DocumentContainerBaseOcrHelper();
                        viewers.OcrResults = helper.GetMultipageReader(containerFile);
                        CompletionSession.Instance.OcrResults = viewers.OcrResults;
                        multiOcrReader = viewers.OcrResults;
                        // Each OCR page number is replaced by its mapped page so that it lines up
                        // with the remapped field pages. Null page readers are skipped.
                        foreach (SinglePageResultReader resultReader in viewers.OcrResults.OcrPages)
                        {
                            if (resultReader != null && _mappingContainer != null)
                            {
                                resultReader.Page = _mappingContainer.GetMappedPage(resultReader.Page);
                            }
                        }

                        // _eventsForOcrSet limits subscription to one per instance. The removal
                        // before the addition keeps the handler from being attached twice even if
                        // it was already present.
                        if (!_eventsForOcrSet)
                        {
                            viewers.ReportItems -= CompletionLayoutContainer_ReportItems;
                            viewers.ReportItems += CompletionLayoutContainer_ReportItems;
                            _eventsForOcrSet = true;
                        }
                    }

                    stopwatch.Stop();
                    _log.DebugFormat("Load OCR:{0}ms", stopwatch.ElapsedMilliseconds);
                }
                else if (containerFile.MultiPageResultReaderQuick != null)
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    if (Session.Viewer is IImageviewer viewers)
                    {
                        viewers.OcrResultsQuick = containerFile.MultiPageResultReaderQuick;
                        CompletionSession.Instance.OcrResultsQuick = viewers.OcrResultsQuick;
                        multiQuickOcrReader = viewers.OcrResultsQuick;
                        // Quick pages are remapped only when a mapping container exists and the
                        // reader has pages. Null page readers are skipped.
                        if (_mappingContainer != null && viewers.OcrResultsQuick?.OcrPages != null)
                        {
                            foreach (SinglePageResultReaderQuick readerQuick in viewers.OcrResultsQuick.OcrPages)
                                if (readerQuick != null)
                                    readerQuick.Page = _mappingContainer.GetMappedPage(readerQuick.Page);
                        }

                        if (!_eventsForOcrSet)
                        {
                            viewers.ReportItems -= CompletionLayoutContainer_ReportItems;
                            viewers.ReportItems += CompletionLayoutContainer_ReportItems;
                            _eventsForOcrSet = true;
                        }

                    }

                    stopwatch.Stop();
                    _log.DebugFormat(@"Load OCR Quick: {0}ms", stopwatch.ElapsedMilliseconds);
                }
                // One entry per written file. The tab name and viewer type come from the file
                // type, and whichever OCR reader was loaded is stored while the other stays null.
                var data1 = new ViewerFileData() { DocumentFileRowId = containerFile.RowId, FullFileName = fullDocumentFileName, TabName = fileType.GetTabNameByFileType(), OcrResultsQuick = multiQuickOcrReader, OcrResults = multiOcrReader, ViewerFileType = fileType.GetViewerFileType() };
                _viewerFileData.Add(data1);
            }

            // After the bytes are on disk, the in-memory content of the workstation document's
            // files is dropped.
            foreach (DocumentContainerFile containerFile in _workstation.CurrentDocument.DocumentFiles)
            {
                containerFile.FileContent = null;
            }

            // Displays the entries collected in _viewerFileData.
            ShowDocumentFiles();
        }

        /// <summary>
        /// Compares only the byte length with any existing file. For example, an existing
        /// 10,240-byte file and new 10,240-byte data means the file is kept, with no rewrite and no
        /// normalization. A 10,000-byte file is deleted and rewritten. Normalization runs only on a
        /// fresh write, when the profile's NORMALIZE_PDF setting is true; it defaults to true when
        /// the setting is absent. Any exception is logged as a warning and swallowed, so the caller
        /// still adds a viewer entry for the path.
        /// </summary>
        private void WriteAndNormalizeFile(string fullDocumentFileName, byte[] documentFileData)
        {
            try
            {
                bool writeFile = true;
                if (System.IO.File.Exists(fullDocumentFileName))
                {
                    FileInfo fileInfo = new FileInfo(fullDocumentFileName);
                    if (fileInfo.Length != documentFileData.Length)
                    {
                        // file on server has other size: delete file
                        System.IO.File.Delete(fullDocumentFileName);
                    }
                    else
                    {
                        writeFile = false;
                    }
                }

                if (writeFile)
                {
                    System.IO.File.WriteAllBytes(fullDocumentFileName, documentFileData);
                    // normalize pdfs with gdpicture
                    if (_currentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NORMALIZE_PDF, true))
                    {
                        GdPictureHelper gdPictureHelper = new GdPictureHelper();
                        gdPictureHelper.Normalize(fullDocumentFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.WarnFormat("{0} ERR:{1}", fullDocumentFileName, ex.Message);
            }
        }

        /// <summary>
        /// Builds the path as the Completion temp folder, then DocumentId, then Revison, then the
        /// file name. For example, document 42 at revision 3 with "a.pdf" gives
        /// &lt;temp&gt;/42/3/a.pdf. Missing folders are created, so the caller can write to the
        /// result directly.
        /// </summary>
        private string GetDocumentFileName(string fileName)
        {
            string tempDirectory = CaptureThisPathHelper.GetFullTempDirPath("Completion");
            string directoryForFile = System.IO.Path.Combine(tempDirectory, _documentContainer.Header.DocumentId.ToString(),
                _documentContainer.Header.Revison.ToString());
            if (!System.IO.Directory.Exists(directoryForFile))
            {
                System.IO.Directory.CreateDirectory(directoryForFile);
            }

            return System.IO.Path.Combine(directoryForFile, fileName);
        }

        /// <summary>
        /// Does nothing when there is no doctype control. Initialize runs only once per control,
        /// but LoadData runs on every call. The selected doctype is pushed to _currentDoctype and
        /// Session.ChosenDoctype before the relevant fields are loaded for it.
        /// </summary>
        private void InitializeDoctypeControl()
        {
            IDoctypeControl doctypeControl = GetDoctypeControl();
            if (doctypeControl != null)
            {
                if (!doctypeControl.IsInitialized) doctypeControl.Initialize(Session.ChosenProfile);
                doctypeControl.LoadData(_documentContainer, errorProvider);
                doctypeControl.DoctypeSelected -= doctypeControl_DoctypeSelected;
                _currentDoctype = doctypeControl.SelectedDoctype;
                Session.ChosenDoctype = _currentDoctype;
                CompletionSession.Instance.LoadRelevantFieldsForDoctype();
                doctypeControl.DoctypeSelected -= doctypeControl_DoctypeSelected;
                // Removing the handler before adding it keeps exactly one DoctypeSelected
                // subscription, even though this method runs more than once per load.
                doctypeControl.DoctypeSelected += doctypeControl_DoctypeSelected;
                if ((_currentProfile.CompletionFieldLeavingEvents != null) && _currentProfile.CompletionFieldLeavingEvents.Any())
                {
                    // The field-leaving hook list is replaced on each call. Every hook is resolved
                    // by name, and it is added and initialized with the current container only if
                    // the list does not already contain it.
                    doctypeControl.CompletionEvents = new List<ICompletionEvents>();
                    foreach (string eventName in _currentProfile.CompletionFieldLeavingEvents)
                    {
                        ICompletionEvents newICompletionEvents = Session.CompletionService.GetInterfaceObject<ICompletionEvents>(eventName);
                        if (!doctypeControl.CompletionEvents.Contains(newICompletionEvents))
                        {
                            doctypeControl.CompletionEvents.Add(newICompletionEvents);
                            newICompletionEvents.Initialize(_documentContainer, _completionControlContainer, Session);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sends a request container carrying only the document id, the member list to load and the
        /// open action. Only the returned linked document's file list is copied onto the given
        /// container. A null result, or a result without a linked document, raises
        /// OperationCanceledException, which propagates out of InitializeControls after its finally
        /// block runs.
        /// </summary>
        private void LoadDocumentFiles(DocumentContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));

            DocumentContainer newDocumentContainer = new DocumentContainer();
            newDocumentContainer.Header = new DocumentHeader();
            newDocumentContainer.Header.DocumentId = container.Header.DocumentId;
            newDocumentContainer.Header.ItemizedMemberList = RelevantDocumentData.LoadAllExceptCustomProperties;
            newDocumentContainer.Header.CurrentAction = DocumentControlAction.CompletionClientOpen;
            RemoteCallResult rcr = WorkflowSession.Instance.WorkflowDocumentManager.OpenDocument(newDocumentContainer, null);
            if (rcr == null || !rcr.HasLinkedDocument)
            {
                throw new OperationCanceledException("Error at receiving Document from Server!");
            }
            container.DocumentFiles = rcr.LinkedDocument.DocumentFiles;
        }

        /// <summary>
        /// Does nothing without a mapping container. Otherwise it rewrites in place the Page of
        /// every document field and of every linked cell in each non-null line-item table.
        /// </summary>
        private void SetMappedPagesOnContainer(DocumentContainer documentContainer)
        {
            if (_mappingContainer == null) return;
            if (documentContainer != null)
            {
                foreach (KeyValuePair<string, DocumentField> documentField in documentContainer.FieldCollection)
                {
                    documentField.Value.Page = _mappingContainer.GetMappedPage(documentField.Value.Page);
                }

                if (documentContainer.LineItemData != null)
                {
                    foreach (LineItemDataTable documentTable in documentContainer.LineItemData.Values)
                    {
                        if (documentTable == null) continue;
                        foreach (LineItemDataRow dataRow in documentTable.Rows)
                        {
                            foreach (LineItemDataCell cell in dataRow.LinkedDataCells)
                            {
                                cell.Page = _mappingContainer.GetMappedPage(cell.Page);
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// The thumbnail handler is attached at most once per instance. The flag is set even when
        /// ThumbnailContainer is null, so the handler is not attached on later loads either. All
        /// other hooks are re-initialized on every call, so they receive the newly loaded
        /// container.
        /// </summary>
        private void InitializeEvents()
        {
            if (!_thumbnailEventsAdded)
            {
                if (WorkingObject.ThumbnailContainer != null)
                {
                    WorkingObject.ThumbnailContainer.LoadedImage += ThumbnailContainer_LoadedImage;
                }

                _thumbnailEventsAdded = true;
            }

            CustomInfoForm?.Initialize(_documentContainer, _completionControlContainer, Session);
            if (_preSavingDocumentEvents != null)
            {
                foreach (ICompletionEvents completionEvents in _preSavingDocumentEvents)
                {
                    completionEvents.Initialize(_documentContainer, _completionControlContainer, Session);
                }
            }

            if (_preLoadingDocumentEvents != null)
            {
                foreach (ICompletionEvents completionEvents in _preLoadingDocumentEvents)
                {
                    completionEvents.Initialize(_documentContainer, _completionControlContainer, Session);
                }
            }

            if (_postLoadingDocumentEvents != null)
            {
                foreach (ICompletionEvents completionEvents in _postLoadingDocumentEvents)
                {
                    completionEvents.Initialize(_documentContainer, _completionControlContainer, Session);
                }
            }

            if (_onkeyPressEvents != null)
            {
                foreach (ICompletionShortcutEvents shortcutEvents in _onkeyPressEvents)
                {
                    shortcutEvents.Initialize(_documentContainer, _completionControlContainer, Session);
                }
            }
        }

        /// <summary>
        /// Lets the colour action react when a thumbnail image has finished loading, if such an
        /// action exists.
        /// </summary>
        private void ThumbnailContainer_LoadedImage(object sender, LoadedImageEventArgs e)
        {
            _colorAction?.OnActionChanged();
        }



        /// <summary>
        /// Validations are disabled while controls are reset, and the finally block sets them back
        /// to enabled even if a reset throws. Disposed controls are skipped. The container's
        /// controls are then cleared and collected again before being reset. errorProvider can be
        /// null here, because InitializeControls assigns it only after this call.
        /// </summary>
        private void ResetControls()
        {
            CompletionSession.Instance.ValidationsDisabledByEvent = true;
            try
            {
                ICollection<IResetableControl> resetableControls = this.GetListOfControls<IResetableControl>();
                foreach (IResetableControl control in resetableControls)
                {
                    if (!control.IsDisposed) control.Reset();
                }

                _controlPool.ResetAllControls();
                _completionControlContainer.Clear();
                GetControlInitializer().CollectControlsAndInit(this, _completionControlContainer);
                _completionControlContainer.ResetCompletionControls();
                if (errorProvider != null)
                {
                    errorProvider.Clear();
                }
            }
            finally
            {
                CompletionSession.Instance.ValidationsDisabledByEvent = false;
            }
        }

        /// <summary>
        /// Passing a container also overwrites _currentArchiveId and _barcode as a side effect. A
        /// new initializer is created on every call.
        /// </summary>
        private ControlInitializer GetControlInitializer(DocumentContainer documentContainer = null)
        {
            if (documentContainer != null)
            {
                _currentArchiveId = documentContainer.Header.DocumentId.ToString() ?? "";
                _barcode = documentContainer.Barcode;
            }

            ControlInitializer result = new ControlInitializer(_currentArchiveId, _barcode);
            return result;
        }



        private void SetDocumentInputTypeControl()
        {
            // SingleOrDefault throws if more than one input-type control is present.
            IDocumentInputTypeControl documentInputControl =
               _completionControlContainer
                   .AllControlBaseControls
                   .OfType<IDocumentInputTypeControl>()
                   .SingleOrDefault();
            documentInputControl?.OnDoctypeChanged();

            // When the input-type control is missing or hidden, the sender control is shown if
            // SupplierRefId is an active field of the doctype. The profile's relevant fields are
            // queried only when the doctype lacks that field.
            if ((documentInputControl == null) || !documentInputControl.Visible)
            {
                var showSender = _currentDoctype.ActiveFields.Any(f => f.InternalName == "SupplierRefId");
                if (!showSender)
                {
                    var fieldService = Kernel.Instance.Get<IProfileService>();
                    showSender = fieldService.GetRelevantFieldsForProfile(_currentProfile).Any(f => f.InternalName == "SupplierRefId");
                }

                SetAddressControls(DocumentInputType.PlainDocument, showSender);
            }
        }

        /// <summary>
        /// The sender control is shown for Incoming documents or when showSender is true. Passing
        /// PlainDocument therefore leaves the decision to showSender alone.
        /// </summary>
        private void SetAddressControls(DocumentInputType documentInputType, bool showSender)
        {
            CurrentLayout.SuspendLayout();
            CurrentLayout.ShowSenderControl(documentInputType == DocumentInputType.Incoming || showSender);
            CurrentLayout.SetProcessIfNotFoused();
            CurrentLayout.ResumeLayout();

        }

        /// <summary>
        /// The client is resolved in this order: the given number; if that is blank and the value
        /// was not cleared manually, the number stored in the container; then a lookup by number.
        /// If no client is found and exactly one client exists, that one is used; otherwise
        /// NonClientId. For example, a manual clear with three clients yields NonClientId and an
        /// empty number. The same clear with one client still picks that single client.
        /// </summary>
        private void SetClientIdByExternalNumber(string externalClientNumber = null, FieldValueChangedEventArgs fieldValueChangedEventArgs = null)
        {
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // Reset first, so a failed resolution leaves NonClientId rather than the previous
            // document's client.
            _clientId = Client.NonClientId;

            bool clientFieldActive = clientService.IsClientFieldActive(_currentProfile.Id);
            CurrentLayout.ShowClientControl(clientFieldActive);

            bool deleteValue = fieldValueChangedEventArgs != null && fieldValueChangedEventArgs.Validity.Source == ValiditySource.ClearedManual;
            // True only for the call during document loading. The validity then comes from the
            // stored CompanyOrganizationvalreZa3 field, not from an edit event.
            bool initalwert = externalClientNumber == null && fieldValueChangedEventArgs == null;

            if (string.IsNullOrWhiteSpace(externalClientNumber) && !deleteValue)
            {
                externalClientNumber = GetClientNoFromDocumentContainer();
            }


            Client client = null;
            if (!string.IsNullOrWhiteSpace(externalClientNumber))
            {
                client = clientService.GetByExternalNumber(externalClientNumber);
                if (client == null)
                {
                    _log.ErrorFormat("Mandant mit der Nummer {0} wurde nicht gefunden!", externalClientNumber);
                }

            }
            if (client == null)
            {
                List<Client> clientList = clientService.GetClients();
                if (clientList.Count == 1)
                {
                    client = clientList[0];
                    _log.WarnFormat("{0} wurde als default gewählt", client.ExternalNumber);
                }
            }
            if (client == null)
            {
                _clientId = Client.NonClientId;
                CompletionSession.Instance.ClientId = Client.NonClientId;
            }
            else
            {
                _clientId = client.Id;
                CompletionSession.Instance.ClientId = client.Id;
            }
            // On the initial call, the stored validity of the client field is reused; the field is
            // created if missing. On an edit, the event's validity is used. A call with only a
            // number passes null, which leaves the field validities unchanged.
            var validity = initalwert ? _documentContainer.GetOrCreateDocumentField("CompanyOrganizationvalreZa3").Validity : fieldValueChangedEventArgs?.Validity;
            SetClientNoToDocumentContainer(client, validity);

            IClientControl clientControl = GetClientControl();
            if (clientControl != null)
            {
                // The control's validity is updated only for edit events. On the initial load only
                // its text is set, which is null when no client was resolved.
                if (fieldValueChangedEventArgs != null)
                {
                    clientControl.Validity = validity;
                }
                string newText = client?.ExternalNumber;
                clientControl.SetText(newText);

            }
        }

        /// <summary>
        /// The number is written to the profile's client-number field, or an empty string when
        /// there is no client. If the text changes, both fields are reset and the number is marked
        /// ClientHint. If it is unchanged, it is set again and keeps its recognition source. The
        /// Debug.Assert checks run only in debug builds.
        /// </summary>
        private void SetClientNoToDocumentContainer(Client client, ValidityContainer validity)
        {
            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            Field mandantenFeld = fieldService.GetField("CompanyOrganizationvalreZa3");
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            Field mandantenNummerFeld = clientService.GetClientNumberField(_currentProfile.Id);
            Debug.Assert(mandantenNummerFeld != null, "ClientField ist null");
            Debug.Assert(!String.IsNullOrEmpty(mandantenNummerFeld.Name), "ClientField hat keinen Namen");
            string newText = client != null ? client.ExternalNumber : "";
            DocumentField nummerDocumentField = _documentContainer.GetOrCreateDocumentField(mandantenNummerFeld);
            DocumentField mandantendFieldField = _documentContainer.GetOrCreateDocumentField(mandantenFeld);
            if (nummerDocumentField.Text != newText)
            {
                nummerDocumentField.Reset();
                mandantendFieldField.Reset();
                nummerDocumentField.Set(newText);
                nummerDocumentField.RecognitionSource = RecognitionSource.ClientHint;
            }
            else
            {
                nummerDocumentField.Set(newText);
            }


            IValueListService valueListService = Kernel.Instance.Get<IValueListService>();
            // Looks up the number in the client field's first value list. When a row matches, it
            // is stored in the client field with the same recognition source as the number field.
            IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(mandantenFeld.ValueListIds[0], false);
            IValueRow entry = cache.GetEntryByKey(newText, -1, null, true);
            if (entry != null)
            {
                mandantendFieldField.Set(entry);
                mandantendFieldField.RecognitionSource = nummerDocumentField.RecognitionSource;
            }
            // The validity is applied to both fields only when one is supplied, and only where it
            // differs from the current value.
            if (validity != null)
            {
                if (nummerDocumentField.Validity != validity)
                {
                    nummerDocumentField.Validity = validity;
                }
                if (mandantendFieldField.Validity != validity)
                {
                    mandantendFieldField.Validity = validity;
                }
            }


            // The first address of the client with a non-empty VAT id is copied into
            // ReceiverVatIdFromDatabase. That field is taken from the field service when known
            // there, or created by name otherwise.
            if (client != null)
            {
                var adresses = clientService.GetAddressesForClient(client.Id);
                var fromDB = adresses.FirstOrDefault(x => !string.IsNullOrEmpty(x.VatId));
                if (fromDB != null)
                {
                    var field = fieldService.GetFieldByInternalName("ReceiverVatIdFromDatabase");
                    var nummerFromDB = field != null ? _documentContainer.GetOrCreateDocumentField(field) : _documentContainer.GetOrCreateDocumentField("ReceiverVatIdFromDatabase");
                    nummerFromDB.Set(fromDB.VatId);
                    nummerFromDB.RecognitionSource = RecognitionSource.ClarificationDetermination;
                }
            }
        }
    }
}
