using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Completion.Layouts.Configured;
using valreza.Workflow.Core;
using System;
using System.Windows.Forms;

namespace valreza.Completion.Controls
{
    /// <summary>
    /// The document lifecycle of the completion screen: a document is taken from the workstation,
    /// shown, and then sent on, deleted, sunk or discarded at the workstation.
    /// </summary>
    public sealed partial class CompletionLayoutContainer
    {
        /// <summary>
        /// Takes the profile chosen in the session and builds its layout when none of that type
        /// stands yet.
        /// </summary>
        private void LoadProfile()
        {
            _currentProfile = Session.ChosenProfile;
            if (_currentProfile == null) return;
            PreLoadingDocumentEvents = CreateScripts<ICompletionEvents>(_currentProfile.CompletionDocumentLoadingEvents);
            PostLoadingDocumentEvents = CreateScripts<ICompletionEvents>(_currentProfile.CompletionPostDocumentLoadingEvents);
            PreSavingDocumentEvents = CreateScripts<ICompletionEvents>(_currentProfile.CompletionDocumentSavingEvents);
            OnkeyPressEvents = CreateScripts<ICompletionShortcutEvents>(_currentProfile.CompletionOnKeyPressEvents);
            InitializeShortCutsForLookupAutoLearning();

            var layoutType = GetLayoutType();
            if (CurrentLayout != null && CurrentLayout.GetType() == layoutType) return;
            if (CurrentLayout is Control oldLayout)
            {
                Controls.Remove(oldLayout);
                oldLayout.Dispose();
            }
            CurrentLayout = (CompletionV2.WinForm.Base.ICompletionLayout)Activator.CreateInstance(layoutType);
            if (CurrentLayout is Control layout)
            {
                layout.Dock = DockStyle.Fill;
                Controls.Add(layout);
            }
        }

        /// <summary>The profile's scripts of one list, created by their type names.</summary>
        private System.Collections.Generic.List<T> CreateScripts<T>(System.Collections.Generic.List<string> typeNames) where T : class
        {
            var scripts = new System.Collections.Generic.List<T>();
            foreach (var typeName in typeNames ?? new System.Collections.Generic.List<string>())
                if (!string.IsNullOrWhiteSpace(typeName)) scripts.Add(Session.CompletionService.GetInterfaceObject<T>(typeName));
            return scripts;
        }

        public bool LoadDocumentIfNotLoaded()
        {
            return !DocumentLoaded && LoadDocument();
        }

        /// <summary>
        /// Opens the next document of the chosen profile at the workstation and shows it; false
        /// when the station has none.
        /// </summary>
        public bool LoadDocument()
        {
            return LoadDocument(new DocumentLoadOptions { ThrowExceptions = false });
        }

        /// <summary>
        /// The session's loader: shows the document the options hand over (already opened at a
        /// workstation), else opens the one of their Guid, else the next one of the chosen profile
        /// for their clients and users. A failed open throws when the options ask for it.
        /// </summary>
        public bool LoadDocument(DocumentLoadOptions documentLoadOptions)
        {
            LoadProfile();
            bool opened = _workstation != null && _currentProfile != null;
            if (opened && documentLoadOptions.DocumentContainer != null)
                _workstation.CurrentDocument = documentLoadOptions.DocumentContainer;
            else if (opened && documentLoadOptions.ArchiveGuid != Guid.Empty)
                opened = _workstation.DocumentOpen(documentLoadOptions.ArchiveGuid, RelevantDocumentData.LoadAllExceptCustomProperties);
            else if (opened)
                opened = _workstation.DocumentOpenNext(RelevantDocumentData.LoadAllExceptCustomProperties, _currentProfile.Name, documentLoadOptions.ClientIds, documentLoadOptions.UsernameFilter);
            if (!opened || _workstation.CurrentDocument == null)
            {
                if (documentLoadOptions.ThrowExceptions)
                    throw new OperationCanceledException(TranslationService.Translate(Translation.TranslationKeys.Dokument_nicht_geöffnet));
                return false;
            }

            _lastDocumentLoaded = DateTime.Now;
            CompletionSession.Instance.DocumentLoaded = true;
            CompletionSession.Instance.IsDocumentLoading = true;
            try
            {
                DoDataExchange(false);
            }
            finally
            {
                CompletionSession.Instance.IsDocumentLoading = false;
            }
            Session.CompletionService.CreateTimeLogEntry(_currentArchiveId, TimeLogActionType.ErfassungGestartet);
            ResetTabsToFirstPages();
            FocusFirstControl();
            return true;
        }

        /// <summary>
        /// Writes the entries into the document and closes it at the workstation, which hands it
        /// on to the next station. A saving script can stop this with its message.
        /// </summary>
        public bool SendDocument()
        {
            if (!DocumentLoaded) return false;

            DoDataExchange(true);
            foreach (ICompletionEvents completionEvents in _preSavingDocumentEvents ?? new System.Collections.Generic.List<ICompletionEvents>())
            {
                var args = new PreDocumentSavingEventArgs(_documentContainer, CompletionSession.Instance.Username);
                completionEvents.OnDocumentSaving(this, args);
                if (args.Cancel)
                {
                    OnReportMessage(args.Message, true, true);
                    return false;
                }
            }
            SetDocumentProcessedDark();
            // Taken before the close, which drops the document's files.
            var recognitionDocument = new Converter.RecognitionDocumentConverter().Convert(_documentContainer);

            if (!_workstation.DocumentClose(RelevantDocumentData.LoadAllExceptCustomProperties))
            {
                OnReportMessage(TranslationService.Translate(Translation.TranslationKeys.Dokument_nicht_abgesendet), true, true);
                return false;
            }
            Session.CompletionService.CreateTimeLogEntry(_currentArchiveId, TimeLogActionType.ErfassungAbgeschlossen);
            WriteLog(TranslationService.Translate(Translation.TranslationKeys.Dokument_wurde_abgesendet));
            // The lookup tables that the user still allows rules for learn from the sent values;
            // the handler asks the user before a rule is stored.
            _lookupAutoLearningService.ProcessAutoLearning(recognitionDocument, _currentProfile,
                new LookupAutoTraining.AutoTrainingUserSettingsService().Process(_currentProfile, _clientNumber, _sendernumber, _receiverNumber));
            OnCompletedDocument();
            CloseDocument();
            return true;
        }

        /// <summary>
        /// A permanent delete removes the document from the workflow; otherwise the user gives a
        /// reason, and the document goes on marked as deleted.
        /// </summary>
        public bool DeleteDocument(bool deletePermanent)
        {
            if (!DocumentLoaded) return false;

            bool deleted;
            if (deletePermanent)
            {
                deleted = _workstation.DocumentDelete();
            }
            else
            {
                if (!new ExportAfterDeleteHelper().GetAndSetComment(_workstation.CurrentDocument)) return false;
                deleted = _workstation.DocumentClose(RelevantDocumentData.ALL);
            }
            if (!deleted) return false;

            WriteLog(deletePermanent ? "Dokument gelöscht" : "Dokument als gelöscht abgesendet");
            CloseDocument();
            return true;
        }

        /// <summary>
        /// Sets the document aside at the station, without saving the entries.
        /// </summary>
        public bool SinkDocument()
        {
            if (!DocumentLoaded || !_workstation.DocumentSink()) return false;

            Session.CompletionService.CreateTimeLogEntry(_currentArchiveId, TimeLogActionType.ErfassungVerschoben);
            CloseDocument();
            return true;
        }

        public bool DiscardDocumentIfLoaded()
        {
            return DocumentLoaded && DiscardDocument();
        }

        /// <summary>
        /// Gives the document back to the station unchanged.
        /// </summary>
        public bool DiscardDocument()
        {
            if (!DocumentLoaded || !_workstation.DocumentDiscard()) return false;

            Session.CompletionService.CreateTimeLogEntry(_currentArchiveId, TimeLogActionType.ErfassungAbgebrochen);
            CloseDocument();
            return true;
        }

        /// <summary>
        /// Clears the screen after the document has left it.
        /// </summary>
        private void CloseDocument()
        {
            ResetICompletionEvents();
            ControlGroupManager.Instance.Clear();
            Session.Viewer?.CloseImage();
            _workstation.CurrentDocument = null;
            _documentContainer = null;
            // Clearing the flag drops the session's document as well.
            CompletionSession.Instance.DocumentLoaded = false;
        }
    }
}
