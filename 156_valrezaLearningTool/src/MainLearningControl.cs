/*
 * Hosts the main window's areas in one content panel. Each navigation button calls a Show method,
 * which uses ShowArea to create the area's control on first use, hide all other children and
 * record the current action on WorkingObject.Instance. Login must run first: it registers this
 * control and the user session, creates the viewer window, hides buttons by role and settings and
 * starts the statistic watchers. Logout disposes every content control and clears the fields, so
 * later Show calls recreate them. Training, overviews and advanced profile options are stacked
 * into the same panel, while documents appear in a separate viewer window created on demand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Workflow;
using valreza.Completion.Controls;
using valreza.Completion.WorkstationImpl;
using valreza.CompletionV2.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Forms;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTest.FormDesigner;
using valreza.LearningTool.Fingerprint;
using valreza.LearningTool.SubForms;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.Admin.Controls;
using valreza.LearningTool.UI.Admin.Controls.ProfileControls;
using valreza.LearningTool.UI.Completion;
using valreza.LearningTool.UI.LearningMonitorControls;
using valreza.LearningTool.UI.ToolControls.OverviewControlsNew;
using valreza.LearningTool.UI.Training;
using valreza.ImageViewer;
using valreza.Recognition;
using valreza.Workflow.Admin.Overview;
using Ninject;
using Form = valreza.Learning.Domain.Entities.Forms.Form;

namespace valreza.LearningTool
{
    /// <summary>
    /// The body of the main window: a button per area of <see cref="LearningToolAction"/> on the left (start with the
    /// training lists, DMS classification, completion, document monitor, admin settings, workflow admin) and the area's
    /// control beside it. Training, its overviews and the profile's advanced options are shown in the same place when
    /// they are opened; the document of the training is shown in the viewer window (file viewing).
    /// </summary>
    public class MainLearningControl : ControlBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MainLearningControl));

        private readonly FlowLayoutPanel _navigation;
        private readonly Panel _content;
        private readonly Label _lblMessage;
        /// <summary>
        /// One button per area, keyed by action. Login uses the keys to hide areas, and
        /// SetLearningToolAction looks for the shown area in the dictionary's order.
        /// </summary>
        private readonly Dictionary<LearningToolAction, Button> _areaButtons = new Dictionary<LearningToolAction, Button>();

        private TrainingListControl _trainingListControl;
        private TrainingControl _trainingControl;
        private DmsFingerprintControl _dmsFingerprintControl;
        private CompletionLayoutContainer _completionLayoutContainer;
        private AdminControl _adminControl;
        private WorkflowOverview _workflowOverview;
        /// <summary>
        /// Holds at most one overview at a time; ShowOverview closes the previous one before it
        /// adds a new one.
        /// </summary>
        private Control _overviewControl;
        private ProfileAdvandedOptionsControl _profileAdvancedOptionsControl;
        /// <summary>
        /// A separate top-level window that is not inside _content; Logout leaves it alone, and
        /// DisposeBackgroundControls closes and disposes it.
        /// </summary>
        private frmViewerNew _viewer;

        public MainLearningControl()
        {
            _navigation = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 170, FlowDirection = FlowDirection.TopDown, WrapContents = false, Name = "navigation" };
            _content = new Panel { Dock = DockStyle.Fill, Name = "content" };
            _lblMessage = new Label { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Name = "lblMessage" };
            // The fill panel is added first because WinForms docks the last-added control first:
            // the label takes the full bottom, the navigation takes the left of the rest, and the
            // content panel takes what remains.
            Controls.Add(_content);
            Controls.Add(_navigation);
            Controls.Add(_lblMessage);

            AddAreaButton(LearningToolAction.Start, "Start", ShowStart);
            AddAreaButton(LearningToolAction.DmsClassification, "DMS-Klassifizierung", ShowDmsClassification);
            AddAreaButton(LearningToolAction.Completion, "Erfassung", ShowCompletion);
            // The document monitor opens through its helper instead of being an area in the panel,
            // so IsShown never reports it.
            AddAreaButton(LearningToolAction.DocumentMonitor, "Dokumentenmonitor", () => new DocumentMonitorHelper().ShowDocumentMonitor());
            AddAreaButton(LearningToolAction.FileViewing, "Dokumentansicht", ShowViewer);
            AddAreaButton(LearningToolAction.AdminSettings, "Einstellungen", ShowAdminSettings);
            AddAreaButton(LearningToolAction.AdminWorkflow, "Workflow", ShowWorkflowAdmin);
        }

        #region Areas

        /// <summary>The viewer window of the training documents; created at login.</summary>
        public frmViewerNew Viewer => _viewer;

        public bool CompletionDocumentLoaded => CompletionSession.Instance.DocumentLoaded;

        private void AddAreaButton(LearningToolAction action, string text, Action show)
        {
            var button = new Button { Text = text, Width = _navigation.Width - 10, Height = 32, Name = "btn" + action, TextAlign = ContentAlignment.MiddleLeft };
            // Every area's errors are caught here and sent to LogError, so a failing area shows a
            // red message instead of an unhandled exception.
            button.Click += (sender, e) =>
            {
                try
                {
                    show();
                }
                catch (Exception ex)
                {
                    LogError(ex, ex.Message);
                }
            };
            // Assignment by indexer: a second button for the same action would replace the
            // dictionary entry while the first button stays in the panel.
            _areaButtons[action] = button;
            _navigation.Controls.Add(button);
        }

        /// <summary>Shows the control of an area in the content panel, creating it on first use.</summary>
        private T ShowArea<T>(ref T control, LearningToolAction action, Func<T> create) where T : Control
        {
            // The ref parameter lets ShowArea replace the caller's field; a control disposed by
            // Logout or by closing is recreated the same way as a missing one.
            if (control == null || control.IsDisposed)
            {
                control = create();
                control.Dock = DockStyle.Fill;
                _content.Controls.Add(control);
            }
            control.Visible = true;
            control.BringToFront();
            // All other children are hidden, including an open training or overview, which stay
            // alive behind the area.
            foreach (Control other in _content.Controls)
            {
                if (other != control) other.Visible = false;
            }
            // Recording the action here means every area switch updates the working object;
            // SetLearningToolAction restores it from the visible controls.
            WorkingObject.Instance.LearningToolAction = action;
            return control;
        }

        private void ShowStart()
        {
            // created must be taken before ShowArea, which replaces the field, so that the list is
            // initialized only once per control instance.
            bool created = _trainingListControl == null || _trainingListControl.IsDisposed;
            var list = ShowArea(ref _trainingListControl, LearningToolAction.Start, () => new TrainingListControl());
            if (created)
            {
                // The senders of the profile are loaded once, right after login; later the list reloads itself or by its button.
                list.Initialize();
                list.InitializeControl(false, false, false);
            }
        }

        private void ShowDmsClassification()
        {
            bool created = _dmsFingerprintControl == null || _dmsFingerprintControl.IsDisposed;
            var control = ShowArea(ref _dmsFingerprintControl, LearningToolAction.DmsClassification, () => new DmsFingerprintControl());
            if (created) control.Initialize(WorkingObject.Instance);
        }

        private void ShowCompletion()
        {
            bool created = _completionLayoutContainer == null || _completionLayoutContainer.IsDisposed;
            var container = ShowArea(ref _completionLayoutContainer, LearningToolAction.Completion, () => new CompletionLayoutContainer());
            // The session is pointed at the container on every call, so it also follows a
            // container recreated after Logout.
            CompletionSession.Instance.CompletionLayoutContainer = container;
            // Everything below runs only for a newly created container; later calls just bring it
            // forward.
            if (!created) return;
            // the completion works on the user's profile and shows its documents in the viewer window; its station is
            // the one of the workflow and station that the app settings name, as for the tool's other completion workstations
            var workingObject = WorkingObject.Instance;
            // Setup needs the viewer's control, so the viewer window must exist first.
            if (_viewer == null || _viewer.IsDisposed) CreateViewer();
            CompletionSession.Instance.Setup(Kernel.Instance.Get<ICompletionService>(), _viewer.ViewerControl.ValrezaViewerControl, ZoomViewController.Instance.ShowZoomView(), workingObject.ChosenProfile, new LineItemCompletionService(), workingObject.Login.User);
            CompletionSession.Instance.CustomInfoForm = container.CustomInfoForm = new CustomInfoController().Show();
            container.WorkingObject = workingObject;
            // The workstation engine gets the user name, the chosen profile's workflow id and the
            // session's workflow document manager.
            container.InitializeWorkstationEngine(new WorkStationCompletionImpl(workingObject.Login.User.Name, workingObject.ChosenProfile.WorkflowID, WorkflowSession.Instance.WorkflowDocumentManager), null);
        }

        private void ShowViewer()
        {
            if (_viewer == null || _viewer.IsDisposed) CreateViewer();
            _viewer.Show();
            _viewer.BringToFront();
        }

        private void ShowAdminSettings()
        {
            bool created = _adminControl == null || _adminControl.IsDisposed;
            var control = ShowArea(ref _adminControl, LearningToolAction.AdminSettings, () => new AdminControl());
            if (created) control.Initialize();
        }

        private void ShowWorkflowAdmin()
        {
            bool created = _workflowOverview == null || _workflowOverview.IsDisposed;
            var overview = ShowArea(ref _workflowOverview, LearningToolAction.AdminWorkflow, () => new WorkflowOverview());
            if (created)
            {
                // Monitoring is wired to the session's monitor once per control, but it is started
                // on every visit when it is not already running.
                overview.InitializeMonitoring(WorkflowSession.Instance.WorkflowMonitor);
            }
            // StartMonitoringAsync is not awaited, so the click returns at once.
            if (!overview.IsRunning) overview.StartMonitoringAsync();
        }

        private void CreateViewer()
        {
            _viewer = new frmViewerNew();
            _viewer.ViewerControl.Initialize(WorkingObject.Instance);
        }

        #endregion

        #region Login and logout

        /// <summary>
        /// Called by the main window once the user is logged in: registers this control as the working object's
        /// learning form, opens the viewer and shows the start area. Areas the user may not use stay hidden.
        /// </summary>
        public void Login()
        {
            var workingObject = WorkingObject.Instance;
            workingObject.LearningForm = this;
            // the services read the logged-in user through the kernel's user session
            Kernel.Instance.Rebind<valreza.Learning.Domain.Entities.Login.IUserSession>().ToConstant(workingObject);
            // The viewer window exists from login on, before any area is opened.
            CreateViewer();

            var learningSettings = Kernel.Instance.Get<LearningSettings>();
            // Admin settings are shown only to root or admin accounts; workflow admin also needs
            // UseWorkflow. The Start and document view buttons are never hidden here.
            _areaButtons[LearningToolAction.AdminSettings].Visible = CurrentUserHelper.IsCurrentUserRootOrAdminAccount;
            _areaButtons[LearningToolAction.AdminWorkflow].Visible = learningSettings.UseWorkflow && CurrentUserHelper.IsCurrentUserRootOrAdminAccount;
            _areaButtons[LearningToolAction.DocumentMonitor].Visible = learningSettings.UseWorkflow;
            _areaButtons[LearningToolAction.Completion].Visible = learningSettings.EnableCompletion;
            _areaButtons[LearningToolAction.DmsClassification].Visible = learningSettings.EnableDMS;

            // The statistic watchers keep the training lists up to date while the user is logged in.
            var eventManager = Kernel.Instance.Get<IEventManager>();
            // Both watchers are initialized with the recognition runner, the event manager and the
            // chosen profile; Logout clears them.
            TrainingPermanentStatisticWatcher.Instance.Initialize(workingObject.RecognitionRunner, eventManager, workingObject.ChosenProfile);
            TrainingListTriggeredStatisticWatcher.Instance.Initialize(workingObject.RecognitionRunner, eventManager, workingObject.ChosenProfile);

            // The start area is opened last, after the watchers are initialized.
            ShowStart();
        }

        public void Logout()
        {
            // The watchers are cleared and workflow monitoring is stopped before the controls they
            // feed are disposed.
            TrainingPermanentStatisticWatcher.Instance.Clear();
            TrainingListTriggeredStatisticWatcher.Instance.Clear();
            _workflowOverview?.StopMonitoring();
            // ToList takes a copy first, because removing items while enumerating the Controls
            // collection directly would change the collection during the loop.
            foreach (Control control in _content.Controls.Cast<Control>().ToList())
            {
                _content.Controls.Remove(control);
                control.Dispose();
            }
            // The fields are cleared so that each area is created and initialized again after the
            // next login; the viewer field is kept.
            _trainingListControl = null;
            _trainingControl = null;
            _dmsFingerprintControl = null;
            _completionLayoutContainer = null;
            _adminControl = null;
            _workflowOverview = null;
            _overviewControl = null;
            _profileAdvancedOptionsControl = null;
            _lblMessage.Text = string.Empty;
        }

        /// <summary>Disposes what lives outside the window: the viewer and the hidden areas.</summary>
        public void DisposeBackgroundControls()
        {
            if (_viewer != null && !_viewer.IsDisposed)
            {
                // AskOnClosing is switched off so that closing the viewer here asks the user
                // nothing.
                _viewer.AskOnClosing = false;
                _viewer.Close();
                _viewer.Dispose();
            }
            _viewer = null;
            // Only hidden children are disposed; the visible area stays in the window and in its
            // field.
            foreach (Control control in _content.Controls.Cast<Control>().Where(c => !c.Visible).ToList())
            {
                _content.Controls.Remove(control);
                control.Dispose();
            }
        }

        #endregion

        #region Messages

        public void ShowMessage(string message, bool isError = false, bool showTextbox = false)
        {
            // Messages can come from other threads; Invoke runs the same call synchronously on the
            // UI thread and then returns.
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowMessage(message, isError, showTextbox)));
                return;
            }

            // A non-error message uses the control's ForeColor, which also resets the red left by
            // an earlier error.
            _lblMessage.ForeColor = isError ? Color.Red : ForeColor;
            _lblMessage.Text = message;
            if (isError) _log.Error(message);
            // Errors are logged even without a box; the box appears only when requested and the
            // text is not empty.
            if (showTextbox && !string.IsNullOrEmpty(message))
            {
                MessageBoxAdapter.Show(message, isError ? "Fehler" : "Hinweis", MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.Information);
            }
        }

        public void LogError(Exception ex, string message = null)
        {
            // A null message falls back to ex.Message for both the log and the label; the
            // exception itself goes to the log as well.
            _log.Error(message ?? ex.Message, ex);
            ShowMessage(message ?? ex.Message, true);
        }

        public void LogErrors(List<string> errorMessages)
        {
            // A null or empty list does nothing, so no empty error box appears.
            if (errorMessages == null || errorMessages.Count == 0) return;
            foreach (var message in errorMessages) _log.Error(message);
            // All messages are joined one per line and shown both in the red label and in a
            // message box.
            ShowMessage(string.Join(Environment.NewLine, errorMessages), true, true);
        }

        public void LogErrors(FileRequestResult result)
        {
            // A null result or a null Exceptions dictionary does nothing.
            if (result?.Exceptions == null) return;
            foreach (var entry in result.Exceptions)
            {
                // Null parts print as empty text: key "A1" with message "x" gives "A1: x", and
                // both null gives ": ".
                _log.Error($"{entry.Key?.ArchiveId}: {entry.Value?.Message}", entry.Value);
            }
            // Only the first exception's message reaches the label; the others appear only in the
            // log.
            if (result.Exceptions.Count > 0) ShowMessage(result.Exceptions.Values.First()?.Message, true);
        }

        #endregion

        #region Training

        /// <summary>
        /// Opens the training of a sender (with the files of the filter, or of a container already loaded) in the training area.
        /// </summary>
        public void TrainSupplier(StatisticMonitorResult statisticMonitorResult, FileFilterCollection fileFilterCollection = null, LearingFileContainer learingFileContainer = null, bool trainFromDocumentMonitor = false)
        {
            if (statisticMonitorResult == null) throw new ArgumentNullException(nameof(statisticMonitorResult));

            // the training's header shows the doctype fields of the profile and its sub-doctype, direction (where the profile
            // has the field) and personal account; TrainingControl needs them before it is created
            var session = TrainingSession.Instance;
            // The header controls are built once per training session and reused; they are built
            // again only when missing or disposed.
            if (session.DoctypeFieldElementControl == null || session.DoctypeFieldElementControl.IsDisposed)
            {
                var profileFields = Kernel.Instance.Get<IProfileService>().GetRelevantFieldsForProfile(WorkingObject.Instance.ChosenProfile);
                session.DoctypeFieldElementControl = UI.ToolControls.HeaderControls.DoctypeControls.DoctypeFieldElementControl.CreateDoctypeFieldElementControl(
                    profileFields.Where(f => f.IsDoctypeField).ToList(), WorkingObject.Instance);
                session.SubDoctypeOrTransactionTypeControl = UI.ToolControls.HeaderControls.SubDoctypeOrTransactionTypeControl.CreateSubDoctypeAndTransactionTypeControl();
                // The direction control exists only when the profile has a field named
                // "DocumentInputType"; otherwise it is null.
                session.DocumentDirectionControl = profileFields.Any(f => f.InternalName == "DocumentInputType")
                    ? UI.ToolControls.HeaderControls.DoctypeControls.DocumentDirectionControl.CreateDocumentDirectionControl() : null;
                session.PersonalAccountControl = UI.ToolControls.HeaderControls.PersonalAccountControl.CreatePersonalAccountControl();
            }
            // An existing training control is reused, but Initialize and Train run on every call.
            var training = ShowArea(ref _trainingControl, LearningToolAction.Training, () => new TrainingControl());
            training.Initialize();
            // The viewer opens with thumbnails only when Train returns true.
            if (training.Train(statisticMonitorResult, fileFilterCollection, learingFileContainer, trainFromDocumentMonitor))
            {
                ShowViewer();
                _viewer.ViewerControl.ShowThumbnails();
            }
            // The training sets its own action afterwards, replacing the Training action that
            // ShowArea recorded.
            training.SetLearningToolAction();
        }

        public void CloseCurrentTraining()
        {
            CloseCurrentTraining(true);
        }

        public void CloseCurrentTraining(bool moveFilesForSupplierToRecognition)
        {
            // Overviews sit on top of the training, so they are closed first, even when no
            // training is open.
            CloseOverviews();
            // Without an open training (e.g. at logout) there is nothing to close and no list to show again.
            if (_trainingControl == null || _trainingControl.IsDisposed)
            {
                _trainingControl = null;
                return;
            }

            // The flag decides whether the sender's files go to recognition; the parameterless
            // overload always passes true.
            _trainingControl.CloseCurrentSupplier(moveFilesForSupplierToRecognition);
            _content.Controls.Remove(_trainingControl);
            _trainingControl.Dispose();
            _trainingControl = null;
            _viewer?.ViewerControl.ClearThumbNails();
            // Going back to the start area, followed by RefreshTrainingLists, reloads the list
            // whether or not the list control was new.
            ShowStart();
            RefreshTrainingLists();
        }

        public void RefreshTrainingLists(bool fromButton = false, bool fromProfileLoading = false)
        {
            // Does nothing before the start area has been opened for the first time.
            if (_trainingListControl != null && !_trainingListControl.IsDisposed)
            {
                _trainingListControl.InitializeControl(fromButton, fromProfileLoading, false);
            }
        }

        public void SetLearningToolAction()
        {
            // While a training is visible, the training sets the action. Otherwise the first area
            // button with a visible control wins, and if none is visible the action falls back to
            // the enum's default value.
            if (_trainingControl != null && !_trainingControl.IsDisposed && _trainingControl.Visible)
                _trainingControl.SetLearningToolAction();
            else
                WorkingObject.Instance.LearningToolAction = _areaButtons.FirstOrDefault(b => IsShown(b.Key)).Key;
        }

        private bool IsShown(LearningToolAction action)
        {
            // Only areas held in the content panel are checked; the document monitor, the viewer
            // and every other action return false.
            switch (action)
            {
                case LearningToolAction.Start: return _trainingListControl != null && _trainingListControl.Visible;
                case LearningToolAction.DmsClassification: return _dmsFingerprintControl != null && _dmsFingerprintControl.Visible;
                case LearningToolAction.Completion: return _completionLayoutContainer != null && _completionLayoutContainer.Visible;
                case LearningToolAction.AdminSettings: return _adminControl != null && _adminControl.Visible;
                case LearningToolAction.AdminWorkflow: return _workflowOverview != null && _workflowOverview.Visible;
                default: return false;
            }
        }

        public void FillFieldOverviewDatas()
        {
            // Without a training the call has no effect.
            _trainingControl?.FillOverviewData();
        }

        public void FillLineItemOverViewData()
        {
            _trainingControl?.InitializeLineItemOverviewIfSelected();
        }

        public void LoadFileContainer(LearingFileContainer learingFileContainer)
        {
            TrainingSession.Instance.LearningFileContainer = learingFileContainer;
            if (_viewer == null || _viewer.IsDisposed) CreateViewer();
            _viewer.ViewerControl.ShowThumbnails();
        }

        public void RefreshCurrentFile()
        {
            var learningFile = TrainingSession.Instance.LearningFile;
            if (learningFile == null) return;
            TrainingSession.Instance.ReloadFile(learningFile);
            _viewer?.ViewerControl.Refresh(learningFile);
        }

        public void CreateDmsFingerprint()
        {
            using (var form = new frmCreateDmsFingerprint())
            {
                form.Initialize(WorkingObject.Instance);
                form.ShowDialog(this);
            }
            _dmsFingerprintControl?.RefreshList();
        }

        /// <summary>Deletes a trained rule (learning field) together with its cached recognition.</summary>
        public void DeleteLearningField(LearningField learningField, CacheField cacheField)
        {
            if (learningField == null) throw new ArgumentNullException(nameof(learningField));
            Kernel.Instance.Get<ILearningFieldService>().Delete(learningField);
            if (cacheField != null)
            {
                Kernel.Instance.Get<ICacheFieldService>().Delete(cacheField);
            }
        }

        #endregion

        #region Files

        /// <summary>Selects a file of the training in the viewer and in the training; null when it is not in training.</summary>
        public LearningFile SelectFile(int fileId)
        {
            // Files are matched by File.Id; entries without a File are skipped.
            var learningFile = TrainingSession.Instance.LearningFileContainer.Files.FirstOrDefault(f => f.File != null && f.File.Id == fileId);
            if (learningFile == null) return null;

            // The file is switched and reloaded only when it differs from the current one, so
            // selecting the same file again does not reload it.
            if (learningFile != TrainingSession.Instance.LearningFile)
            {
                TrainingSession.Instance.SetLearningFile(learningFile);
                TrainingSession.Instance.ReloadFile(learningFile);
            }
            if (_viewer == null || _viewer.IsDisposed) CreateViewer();
            _viewer.ViewerControl.SelectFile(learningFile);
            return learningFile;
        }

        /// <summary>Shows a page of a file in the viewer, also a file that is not in training.</summary>
        public void ShowFile(int fileId, int page)
        {
            var file = Kernel.Instance.Get<IFileService>().GetFile(fileId);
            // An unknown id returns silently without opening the viewer.
            if (file == null) return;
            // LoadFile passes the current training files along, so the lookup also runs for files
            // outside the training.
            var learningFile = LoadFile(file.ArchiveId);
            ShowViewer();
            // The viewer is shown even when loading gave no path; only the image call is skipped.
            if (!string.IsNullOrEmpty(learningFile?.Filepath))
            {
                _viewer.ViewerControl.ValrezaViewerControl.ShowImage(learningFile.Filepath, page);
            }
        }

        public void ShowFileAndHighlightRegions(int fileId, List<HighlightRegion> regions)
        {
            // A training file goes through SelectFile; otherwise ShowFile opens the page of the
            // first region, falling back to page 1 when the list is null or empty. For example, a
            // first region on page 3 opens page 3.
            if (SelectFile(fileId) == null) ShowFile(fileId, regions?.FirstOrDefault()?.Page ?? 1);
            ShowViewer();
            // Rectangles are drawn in either case, even when ShowFile returned early because the
            // file id was unknown.
            _viewer.ViewerControl.ValrezaViewerControl.DrawRectangle(regions);
        }

        /// <summary>Shows the regions of a rule whose file is gone on an empty page.</summary>
        public void ShowDummyFileAndHighlightRegions(List<HighlightRegion> regions)
        {
            ShowViewer();
            _viewer.ViewerControl.ValrezaViewerControl.CreateDummyFile(regions);
        }

        /// <summary>Loads the document of an archive id (its files, OCR and recognition) for display.</summary>
        public LearningFile LoadFile(string archiveId)
        {
            var workingObject = WorkingObject.Instance;
            // The lookup gets the chosen profile, the workflow archive connection and the files of
            // the current training.
            return Kernel.Instance.Get<IFileService>().LoadFile(archiveId, workingObject.ChosenProfile, workingObject.WorkflowArchiveConnection,
                TrainingSession.Instance.LearningFileContainer.Files);
        }

        #endregion

        #region Overviews

        public void ShowRuleOverviewControl(StatisticOverviewData data)
        {
            // A new overview is created on every call; ShowOverview removes the old one, and
            // Initialize runs only after the control is in the panel.
            var control = new RuleOverviewControl();
            ShowOverview(control, LearningToolAction.RuleOverview);
            control.Initialize(data);
        }

        public void ShowDoctypeRuleOverviewControl(StatisticOverviewData data)
        {
            var control = new valreza.LearningTool.UI.ToolControls.OverviewControlsNew.DoctypeRuleOverviewControl();
            ShowOverview(control, LearningToolAction.DoctypeOverview);
            control.Initialize(data);
        }

        public void ShowSenderRuleOverviewControl(StatisticOverviewData data)
        {
            var control = new SenderRuleOverviewControl();
            ShowOverview(control, LearningToolAction.LearningToolPageRulesOverviewByField);
            control.Initialize(data);
        }

        private void ShowOverview(Control control, LearningToolAction action)
        {
            CloseOverviews();
            _overviewControl = control;
            control.Dock = DockStyle.Fill;
            _content.Controls.Add(control);
            control.BringToFront();
            // Overviews record their own action, which no area button maps to.
            WorkingObject.Instance.LearningToolAction = action;
        }

        public void CloseRuleOverviewControl()
        {
            // Each Close method acts only when the open overview has its type; an overview of
            // another kind stays open.
            if (_overviewControl is RuleOverviewControl) CloseOverviews();
        }

        public void CloseDoctypeRuleOverviewControl()
        {
            if (_overviewControl is valreza.LearningTool.UI.ToolControls.OverviewControlsNew.DoctypeRuleOverviewControl) CloseOverviews();
        }

        public void CloseSenderRuleOverviewControl()
        {
            if (_overviewControl is SenderRuleOverviewControl) CloseOverviews();
        }

        private void CloseOverviews()
        {
            if (_overviewControl == null) return;
            _content.Controls.Remove(_overviewControl);
            _overviewControl.Dispose();
            _overviewControl = null;
        }

        #endregion

        #region Profile and forms

        public void ShowProfileAdvancedOptions(Profile profile, AddressConnectionConfiguration addressConfig, AddressConnectionConfiguration addressConfigDebitor, ProfilEditingControl profilEditingControl)
        {
            // Only one advanced options control exists at a time; an open one is disposed first.
            CloseProfileAdvancedOptions();
            _profileAdvancedOptionsControl = new ProfileAdvandedOptionsControl { Dock = DockStyle.Fill };
            _content.Controls.Add(_profileAdvancedOptionsControl);
            _profileAdvancedOptionsControl.BringToFront();
            // The debitor address configuration is passed last, after the editing control.
            _profileAdvancedOptionsControl.Initialize(profile, addressConfig, profilEditingControl, addressConfigDebitor);
        }

        public void CloseProfileAdvancedOptions()
        {
            if (_profileAdvancedOptionsControl == null) return;
            _content.Controls.Remove(_profileAdvancedOptionsControl);
            _profileAdvancedOptionsControl.Dispose();
            _profileAdvancedOptionsControl = null;
        }

        /// <summary>OK of the advanced options: the edited copy of the profile goes back to the profile editing.</summary>
        public void CloseAndCollectProfileAdvancedOptions()
        {
            var options = _profileAdvancedOptionsControl;
            if (options == null) return;
            // Without an editing control the edited copies are dropped, but the options still
            // close.
            options.ProfileEditingControl?.ChangeProfile(options.ClonedProfile, options.ClonedAddressConnection4Sender, options.ClonedAddressConnection4Receiver);
            CloseProfileAdvancedOptions();
        }

        /// <summary>
        /// Opens the template of a form in a dialog with the viewer, where its regions are looked at; closing it tells the form
        /// administration to check the template for changes.
        /// </summary>
        public void OpenFormDesigner(Form form, FormTemplate formTemplate, FormAdminControl formAdminControl)
        {
            if (formTemplate == null) throw new ArgumentNullException(nameof(formTemplate));

            var image = formTemplate.TemplateData.TemplateImage;
            // The temp name is a new Guid plus the image's extension, with ".tif" when the
            // extension is null.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + (image.Extension ?? ".tif"));
            // The viewer loads from a path, so the template bytes are written to disk before the
            // dialog opens.
            File.WriteAllBytes(fileName, image.Image);
            try
            {
                using (var dialog = new FormBase { Text = form?.Name ?? formTemplate.ToString(), StoreOrLoadSizeAndLocation = false, Size = new Size(900, 800) })
                {
                    var viewer = new ValrezaViewer { Dock = DockStyle.Fill };
                    dialog.Controls.Add(viewer);
                    // The image is loaded once the dialog is first shown, not while it is being
                    // built.
                    dialog.Shown += (sender, e) => viewer.ShowImage(fileName);
                    dialog.ShowDialog(this);
                }
            }
            finally
            {
                // The temp file is deleted even if the dialog throws.
                File.Delete(fileName);
            }
            // The template check runs only after the dialog has closed normally; an exception
            // skips it after the cleanup.
            formAdminControl?.CheckFormTemplateDataChanged(formTemplate);
        }

        #endregion

        #region Completion

        /// <summary>Opens a document of the document monitor in the completion area; false when it could not be opened.</summary>
        public bool LoadDocumentForCompletion(Guid documentId)
        {
            // The completion area is opened first, so the container exists and the session points
            // at it.
            ShowCompletion();
            // A loaded document must be discarded first; if that fails, nothing is opened and
            // false is returned.
            if (CompletionSession.Instance.DocumentLoaded && !DiscardCompletionDocument())
                return false;
            CompletionSession.Instance.OpenDocument(documentId.ToString());
            // Success is read back from the session, not taken from OpenDocument.
            return CompletionSession.Instance.DocumentLoaded;
        }

        /// <summary>Gives the document in completion back unchanged; true when no document is loaded any more.</summary>
        public bool DiscardCompletionDocument()
        {
            if (!CompletionSession.Instance.DocumentLoaded) return true;
            // Only the container can discard; with a document loaded but no live container, the
            // result is false.
            if (_completionLayoutContainer != null && !_completionLayoutContainer.IsDisposed)
                return _completionLayoutContainer.DiscardDocument();
            return false;
        }

        #endregion
    }
}
