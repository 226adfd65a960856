/*
 * Implements a WinForms thumbnail tile for one learning file: a background image whose tint
 * reflects the file's training state, a label drawn as a bitmap of coloured text segments, a
 * progress bar, and a context menu of file actions. Initialize binds the tile to a LearningFile,
 * or in the conflict overload to a LookupRuleConflict, and subscribes it to the shared event
 * manager and to the recognition runner. Those events carry archive or document ids, and each
 * handler ignores ids that are not its own file before pushing label and progress changes onto the
 * UI thread with BeginInvoke or Invoke. _labelText records what the label currently says, and
 * ShowItemText keeps the recognition text in place unless its caller passes
 * overwriteRecognitionText. MustLeave and Dispose detach the event manager handlers once the
 * control is being disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Training;
using valreza.Completion.DocumentMonitor.Support;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.TrainingsFolder;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.TrainingsFolder;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.LearningTool.Properties;
using valreza.LearningTool.UI.FingerprintControls;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.Recognition;
using valreza.Recognition.LearningSolution;
using System.IO;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;


namespace valreza.LearningTool.Viewer
{
    using Resources = valreza.LearningTool.Properties.Resources;

    public partial class ThumbnailControl : ControlBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ThumbnailControl));

        /// <summary>
        /// Static, so one list is shared by every ThumbnailControl instance; InitializeDmsMenuItem
        /// reads it and AddToTestSet consults it.
        /// </summary>
        private static readonly List<string> _chosenDms = new List<string>();
        /// <summary>
        /// Static lock object taken by ShowItemText, so label updates through that method are
        /// serialised across all thumbnails, not just within one.
        /// </summary>
        private static volatile object _lock = new object();

        /// <summary>
        /// The file this tile shows; null until Initialize runs, and cleared again in Dispose,
        /// which is why every handler checks it first.
        /// </summary>
        private LearningFile _learningFile;
        private LookupRuleConflict _conflict;
        private Color _color = Color.GreenYellow;
        private string _labelText;
        /// <summary>
        /// Selects which text source, menu items and event hooks Initialize and the handlers use;
        /// it must be set before Initialize, which reads it to decide what to subscribe to.
        /// </summary>
        private ViewerMode _mode = ViewerMode.Learning;
        /// <summary>
        /// Sentinel text: when _labelText equals this string, ShowItemText without overwrite leaves
        /// the label alone, so statistic refreshes do not hide an ongoing recognition.
        /// </summary>
        private readonly string _recognitionText = "Erkennung...";
        /// <summary>
        /// Read once per instance at construction, so a later change of
        /// LayoutContainer.CurrentLayoutContainer does not recolour existing tiles.
        /// </summary>
        private readonly Color _textColorOnProgress = LayoutContainer.CurrentLayoutContainer.PrimaryColor;
        private readonly Color _textColorOnDelayed = Color.Red;

        /// <summary>
        /// Builds the designer controls first, then does runtime-only setup that needs services
        /// such as translation.
        /// </summary>
        public ThumbnailControl()
        {
            InitializeComponent();
            // Skipped when DesignMode or DebugTools.IsVisualStudio reports a design-time host, so
            // the designer does not call translation services or wire click forwarding.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // The Info and delete-rules entries appear only on a developer PC with a debugger
                // attached; everyone else sees the remaining menu items.
                infoToolStripMenuItem.Visible = DebugTools.IsDeveloperPC(null) && Debugger.IsAttached;
                deleteTrainedRulesFromFileToolStripMenuItem.Visible = DebugTools.IsDeveloperPC(null) && Debugger.IsAttached;
                
                Translate();
                // Replaces the default recognition text with its translation; the comparisons
                // against _recognitionText in the handlers rely on this exact string.
                _recognitionText = _recognitionText = TranslationService.Translate(TranslationKeys.Erkennung___, "Erkennung...");

                // Clicks on the child panel and label are forwarded to the control's own OnClick,
                // so subscribers to the tile's Click event see clicks anywhere on it.
                imagePanel.Click += panel1_Click;
                imageTextLabel.Click += label1_Click;
            }
        }

        /// <summary>
        /// Replaces the designer's German menu texts with translations, passing the current text as
        /// the fallback for each key.
        /// </summary>
        private void Translate()
        {
            dateiSpeichernUnterToolStripMenuItem.Text =
                TranslationService.Translate(
                    TranslationKeys.Menu_Datei_speichern,
                    dateiSpeichernUnterToolStripMenuItem.Text);

            alleDateienSpeichernUnterToolStripMenuItem.Text =
                TranslationService.Translate(
                    TranslationKeys.Menu_alle_Dateien_speichern,
                    alleDateienSpeichernUnterToolStripMenuItem.Text);

            dateiLöschenToolStripMenuItem.Text =
                TranslationService.Translate(
                    TranslationKeys.Menu_Datei_entfernen,
                    dateiLöschenToolStripMenuItem.Text);

            dMSSystemAufUnbekanntÄndernToolStripMenuItem.Text =
                TranslationService.Translate(
                    TranslationKeys.Menu_DMS_Unbekannt,
                    dMSSystemAufUnbekanntÄndernToolStripMenuItem.Text);

            // This item goes through the overload that takes the menu item itself rather than a
            // key.
            TranslationService.Translate(deleteTrainedRulesFromFileToolStripMenuItem);
        }

        public ViewerMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public LearningFile LearningFile
        {
            get { return _learningFile; }
            set { _learningFile = value; }
        }

        public LookupRuleConflict Conflict
        {
            get { return _conflict; }
            set { _conflict = value; }
        }

        /// <summary>
        /// Scales the tile to the parent's width while keeping its aspect ratio; Width must be
        /// non-zero or the decimal division throws.
        /// </summary>
        public void CalculateHeight(int parentWidth)
        {
            // Decimal division keeps the fraction; e.g. a 122x156 tile with parentWidth 244 gives
            // scale 2 and a new size of 244x312, where integer division would lose fractional
            // scales.
            decimal scale = (decimal)parentWidth / Size.Width;
            Size = new Size(parentWidth, (int)(scale * Size.Height));
        }

        /// <summary>
        /// Marks the tile as selected with a border and the layout's active background; SetInActive
        /// reverts both, and the label is recoloured too because it covers part of the tile.
        /// </summary>
        public void SetActive()
        {
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = LayoutContainer.CurrentLayoutContainer.ActveElementBackgroundColor;
            imageTextLabel.BackColor = LayoutContainer.CurrentLayoutContainer.ActveElementBackgroundColor;
        }

        public void SetInActive()
        {
            BorderStyle = BorderStyle.None;
            BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
            imageTextLabel.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
        }


        /// <summary>
        /// Forwards the label click as a click on the whole control.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        private void panel1_Click(object sender, EventArgs e)
        {
                OnClick(e);
        }

        /// <summary>
        /// WinForms raises Click with MouseEventArgs for mouse clicks, so a right click, which
        /// opens the context menu, is swallowed here and does not select the tile.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                var eMouse = e as MouseEventArgs;
                if (eMouse != null && eMouse.Button == MouseButtons.Right)
                {
                    return;
                }
                base.OnClick(e);

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Start Server(Rule) Learning
        /// </summary>
        public void Initialize(LearningFile learningFile, WorkingObject workingObject)
        {
            // Stored before the null check, so a null argument still clears the previous file
            // before the method returns early.
            LearningFile = learningFile;
            if (LearningFile == null)
            {
                _log.WarnFormat("No File for Thumbnail Initialisation!");
                DebugTools.BreakIfDebuggerIsAttached();
                return;
            }
            // Each handler is removed before it is added so that calling Initialize again on the
            // same tile leaves at most one subscription per event with ordinary delegate
            // semantics.
            var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();

            eventManager.StatisticReportProgress -= ThumbnailControl_StatisticReportProgress;
            eventManager.StatisticReportProgress += ThumbnailControl_StatisticReportProgress;

            eventManager.TrainingRecognitionStarted -= ThumbnailControl_TrainingRecognitionStarted;
            eventManager.TrainingRecognitionStarted += ThumbnailControl_TrainingRecognitionStarted;

            eventManager.StatisticRefreshNeeded -= ThumbnailControl_StatisticRefreshNeeded;
            eventManager.StatisticRefreshNeeded += ThumbnailControl_StatisticRefreshNeeded;

            eventManager.TrainingDocumentFlowCompleted -= EventManagerOnTrainingDocumentFlowCompleted;
            eventManager.TrainingDocumentFlowCompleted += EventManagerOnTrainingDocumentFlowCompleted;

            eventManager.TrainingDocumentFlowStateChanged -= EventManagerOnTrainingDocumentFlowStateChanged;
            eventManager.TrainingDocumentFlowStateChanged += EventManagerOnTrainingDocumentFlowStateChanged;


            // Every mode except Fingerprint listens for recognition start and refresh completion
            // on the passed working object's runner.
            if (_mode != ViewerMode.Fingerprint)
            {
                workingObject.RecognitionRunner.DocumentRefreshCompletedInternal += RecognitionRunner_DocumentRecognitionCompleted;
                workingObject.RecognitionRunner.DocumentRecognitionStarted += RecognitionRunner_DocumentRecognitionStarted;
            }


            // Learning mode fills the label from the file's statistic here; the switch below has
            // no Learning case.
            if (_mode == ViewerMode.Learning)
            {
                var fileStatusFromStatistic = learningFile.GetFileStatusFromStatistic(workingObject.MainManager);
                ShowItemText(fileStatusFromStatistic, false);
            }

            // TrainingSession.Instance may be null; in that case the tile is treated as not in DMS
            // supplier training and the DMS submenu is removed.
            var isDmsTraining = TrainingSession.Instance != null && TrainingSession.Instance.TrainControlMode == TrainControlMode.DmsSupplierTraining;
            InitializeDmsMenuItem(isDmsTraining);

            // Hidden by default; only the DmsTraining case below shows it again.
            dMSSystemAufUnbekanntÄndernToolStripMenuItem.Visible = false;

            switch (_mode)
            {
                case ViewerMode.Fingerprint:
                    dMSSystemAufUnbekanntÄndernToolStripMenuItem.Visible = false;
                    imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;
                    var getFingerprintFilterItemForFingerprintForm = learningFile.GetFingerprintFilterItemForFingerprintForm(workingObject.MainManager);
                    ShowItemText(getFingerprintFilterItemForFingerprintForm, false);
                    break;

                case ViewerMode.Supplier:
                    dMSSystemAufUnbekanntÄndernToolStripMenuItem.Visible = false;
                    imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;
                    // Supplier mode needs TrainingSession.Instance and its LearningFileContainer
                    // to be set, since neither is null-checked here.
                    var supplierFingerprintFilterItem = learningFile.GetSupplierFingerprintFilterItem(TrainingSession.Instance.LearningFileContainer.Supplier);
                    ShowItemText(supplierFingerprintFilterItem, false);
                    break;
                case ViewerMode.DmsTraining:
                    dMSSystemAufUnbekanntÄndernToolStripMenuItem.Visible = true;
                    imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;

                    // Reads MainManager from WorkingObject.Instance rather than from the
                    // workingObject argument.
                    var dmsFingerprintFilterItemForFingerprintForm = learningFile.GetDMsFingerprintFilterItemForFingerprintForm(WorkingObject.Instance.MainManager);
                    ShowItemText(dmsFingerprintFilterItemForFingerprintForm, false);
                    break;
            }
        }

        /// <summary>
        /// Updates the label and a continuous progress bar as a training document moves through its
        /// processing steps; may be raised off the UI thread, so the work is queued with
        /// BeginInvoke.
        /// </summary>
        private void EventManagerOnTrainingDocumentFlowStateChanged(object sender, TrainingDocumentFlowEventArgs e)
        {
            // Hidden tiles and tiles whose RecognitionDocument is missing or has an ArchiveId that
            // is not a Guid ignore the event; otherwise only the tile whose id equals e.DocumentId
            // reacts.
            if (!this.Visible) return;
            if (_learningFile == null) return;
            Guid gId = Guid.Empty;
            if (!Guid.TryParse(_learningFile.RecognitionDocument?.ArchiveId, out gId)) return;

            if (!gId.Equals(e.DocumentId)) return;
            // The label shows the translated step followed by "..."; if TranslateNextStep returns
            // an empty string the label is just "...".
            var translateNextStep = TranslateNextStep(e.NextStep) + "...";
            _labelText = translateNextStep;
            Action doRefreshText = () =>
            {
                try
                {
                    // Compared when the queued delegate runs, not when the event fired; if
                    // _labelText then equals the recognition text, only the progress bar is
                    // updated.
                    if (_labelText != _recognitionText)
                    {
                        // A delayed step gets "(!)" appended and red text, e.g. a step translated
                        // as "X" shows "X...(!)"; otherwise the layout's primary colour is used.
                        if (e.IsDelayed)
                        {
                            _labelText = translateNextStep + "(!)";
                            RenderLabelText("", _labelText, _textColorOnDelayed, imageTextLabel);
                            
                        } else
                        {
                            RenderLabelText("", _labelText, _textColorOnProgress, imageTextLabel);
                        }
                    }

                    // Fourteen points per step, e.g. step 5 gives 70; with the designer's default
                    // Maximum of 100, values above 100 make the Value setter throw, which the
                    // catch below logs.
                    var progress = 14 * e.NextStep;
                    progressBar.Visible = true;
                    progressBar.Style = ProgressBarStyle.Continuous;
                    progressBar.Value = progress;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                // Pumps pending messages so the new text and bar paint before further queued work
                // runs.
                Application.DoEvents();
            };
            // Once the tile is being disposed, MustLeave detaches the handlers and nothing is
            // queued, since BeginInvoke on a disposed control throws.
            if (MustLeave()) return;
            BeginInvoke(doRefreshText);
        }

        /// <summary>
        /// Shows the final step in green without "..." and hides and resets the progress bar; it
        /// uses the same visibility and document-id filters as the state-changed handler.
        /// </summary>
        private void EventManagerOnTrainingDocumentFlowCompleted(object sender, TrainingDocumentFlowEventArgs e)
        {
            if (!this.Visible) return;
            if (_learningFile == null) return;
            Guid gId = Guid.Empty;
            if (!Guid.TryParse(_learningFile.RecognitionDocument?.ArchiveId, out gId)) return;

            if (!gId.Equals(e.DocumentId)) return;

            var translateNextStep = TranslateNextStep(e.NextStep);
            _labelText = translateNextStep;
            Action doRefreshText = () =>
            {
                try
                {
                    if (_labelText != _recognitionText)
                    {
                        _labelText = translateNextStep;
                        RenderLabelText("", _labelText, Color.Green, imageTextLabel);
                    }
                    progressBar.Visible = false;
                    progressBar.Value = 0;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                Application.DoEvents();
            };
            if (MustLeave()) return;
            BeginInvoke(doRefreshText);
        }

        /// <summary>
        /// Maps a processing step constant to its translated label; the comparisons use
        /// ProcessingStepConstants, so their numeric values do not matter here.
        /// </summary>
        private string TranslateNextStep(int nextStep)
        {
            var result = string.Empty;

            if (nextStep == ProcessingStepConstants.Export) result = TranslationService.Translate(TranslationKeys.Export);
            else if (nextStep == ProcessingStepConstants.Completion)
            {
                // The completion step is named by the chosen profile's product: booking products
                // show Completion, post-distributor products show Distribution, and any other
                // profile leaves the result empty.
                if (ProfileExtension.IsBookingProduct(WorkingObject.Instance.ChosenProfile))
                {
                    result = TranslationService.Translate(TranslationKeys.Completion);
                }
                else if (ProfileExtension.IsPostDistributorProduct(WorkingObject.Instance.ChosenProfile))
                {
                    result = TranslationService.Translate(TranslationKeys.Distribution);
                }

            }
            else if (nextStep == ProcessingStepConstants.Recognition) result = TranslationService.Translate(TranslationKeys.Erkennung);
            else if (nextStep == ProcessingStepConstants.Ocr) result = TranslationService.Translate(TranslationKeys.OCR);
            else if (nextStep == ProcessingStepConstants.Input) result = TranslationService.Translate(TranslationKeys.Import);
            else result = TranslationService.Translate("Unbekannt");

            // Any step not matched above returns the translation of "Unbekannt".
            return result;
        }

        /// <summary>
        /// Submenu listing other DMS names; created lazily by InitializeDmsMenuItem and removed
        /// again when the session is not in DMS supplier training.
        /// </summary>
        private ToolStripMenuItem _changeDmsItem = null;

        /// <summary>
        /// Without DMS training the submenu is taken off the context menu and forgotten; with it,
        /// the submenu is built once per tile and reused on later Initialize calls.
        /// </summary>
        private void InitializeDmsMenuItem(bool isDmsTraining = false)
        {
            if (!isDmsTraining)
            {
                if (_changeDmsItem != null)
                {
                    contextMenuStrip1.Items.Remove(_changeDmsItem);
                }
                _changeDmsItem = null;
                return;
            }

            if (_changeDmsItem == null)
            {
                _changeDmsItem = new ToolStripMenuItem(TranslationService.Translate(TranslationKeys.ChangeDms));

                var trainingsFolderService = IoC_Kernel.Kernel.Instance.Get<ITrainingsFolderService>();
                var dmsNames = trainingsFolderService.GetDmsNames();
                // Names are sorted with the default string comparer; this loop runs only when
                // isDmsTraining is true, which already implies TrainingSession.Instance is not
                // null.
                foreach (var dmsName in dmsNames.OrderBy(x => x))
                {
                    // The DMS the session is currently training is left out, since moving a
                    // document to its own DMS makes no sense in this menu.
                    if (dmsName == TrainingSession.Instance.DmsName) continue;
                    var item = new DmsItem()
                    {
                        DmsName = dmsName,
                        Text = dmsName
                    };
                    item.Size = new System.Drawing.Size(152, 22);
                    // Each entry is a DmsItem carrying the target DMS name, which AddToTestSet
                    // reads from the sender.
                    item.Click += tsItemChangeDMS_Click;
                    _changeDmsItem.DropDownItems.Add(item);
                }
                contextMenuStrip1.Items.Add(_changeDmsItem);
            }

            if (_chosenDms.Any())
                foreach (var dmsSystem in _chosenDms.OrderBy(x => x))
                {
                    if (dmsSystem == TrainingSession.Instance.DmsName) continue;

                    var dmsItems = contextMenuStrip1.Items.Cast<DmsItem>();
                    if (dmsItems.All(c => c.DmsName != dmsSystem))
                    {
                        var text = string.Format(TranslationService.Translate(TranslationKeys.ChangeDmsTo), dmsSystem);
                        var item = new DmsItem()
                        {
                            DmsName = dmsSystem,
                            Text = text
                        };
                        item.Click += tsItemMoveToDMS_Click;
                    }
                }
        }

        /// <summary>
        /// Both DMS click handlers share AddToTestSet; a sender that is not a DmsItem is ignored
        /// there.
        /// </summary>
        private void tsItemMoveToDMS_Click(object sender, EventArgs e)
        {

            AddToTestSet(sender);
        }
        private void tsItemChangeDMS_Click(object sender, EventArgs e)
        {
            AddToTestSet(sender);
        }

        /// <summary>
        /// Moves this tile's document to another DMS: adds its archive id to the target DMS
        /// training folder, removes it from the session's current DMS folder and saves that folder,
        /// then removes the file from the loaded container.
        /// </summary>
        private void AddToTestSet(object sender)
        {
            var dmsItem = sender as DmsItem;
            if (dmsItem == null) return;
            TrainingSession session = TrainingSession.Instance;

            if (_chosenDms.Contains(dmsItem.DmsName))
            {
                _chosenDms.Add(dmsItem.DmsName);
            }

            // Exceptions here are not caught inside this method and reach the menu click handler's
            // caller.
            var trainingsFolderService = IoC_Kernel.Kernel.Instance.Get<ITrainingsFolderService>();
            string archiveId = _learningFile.ArchiveId;
            Profile chosenProfile = WorkingObject.Instance.ChosenProfile;
            trainingsFolderService.AddToTrainingsFolder(archiveId, dmsItem.DmsName, chosenProfile, TrainingSession.Instance.ChosenClient);

            // The current folder is looked up by the session's DmsName, so
            // TrainingSession.Instance must be set and a folder with that name must exist.
            var trainingsFolder = trainingsFolderService.GetByName(TrainingSession.Instance.DmsName);
            trainingsFolder.XmlFilter.TrainingFolder.DocumentIds.Remove(archiveId);
            trainingsFolderService.InsertOrUpdateTrainingsFolder(trainingsFolder, chosenProfile, TrainingSession.Instance.ChosenClient);

            var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            // Last step, after both folders are updated; it drops the file from the session's
            // LearningFileContainer for the chosen profile.
            fileService.RemoveFile(session.LearningFileContainer, LearningFile, chosenProfile.Id);
        }

        /// <summary>
        /// In Learning mode a statistic refresh is done on a BackgroundWorker so that the UI thread
        /// is not blocked; other modes ignore the event.
        /// </summary>
        private void ThumbnailControl_StatisticRefreshNeeded(object sender, TrainingEventArgs e)
        {
            
            try
            {
                if (_mode == ViewerMode.Learning)
                {
                    var backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += backgroundWorker_DoWork;
                    backgroundWorker.RunWorkerAsync();
                    backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Releases the worker created in ThumbnailControl_StatisticRefreshNeeded once its work
        /// ends.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var bg = sender as BackgroundWorker;
                if (bg != null)
                {
                    bg.Dispose();
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Runs on a worker thread: recomputes the document's statistic, derives the status text,
        /// and hands only the label update to the UI thread.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var profile = WorkingObject.Instance.ChosenProfile;
                // Local copy, so the null check and the refresh call use the same reference even
                // if the field changes meanwhile.
                var learningFile = _learningFile;
                if (learningFile != null && profile != null)
                {
                     WorkingObject.Instance.RecognitionRunner.RefreshStatisticForDocument(learningFile, profile);
                }
                // Reads the field again, so a Dispose that has cleared LearningFile by now skips
                // the text update.
                if (_learningFile != null)
                {
                    var fileStatusFromStatistic = _learningFile.GetFileStatusFromStatistic(WorkingObject.Instance.MainManager);
                    var refreshText = new System.Action(delegate ()
                    {
                        ShowItemText(fileStatusFromStatistic, false);
                    });
                    // Invoke on a disposed control throws, so the update is abandoned with a
                    // warning instead.
                    if (this.Disposing || this.IsDisposed)
                    {
                        _log.Warn("ThumbnailControl Disposed! Abort ");
                        return;
                    }
                    // Invoke blocks the worker until ShowItemText has run on the UI thread;
                    // overwrite is false, so a recognition text that is still showing stays.
                    this.Invoke(refreshText);
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }



        /// <summary>
        /// Switches the label to the recognition text when this file's archive id is among
        /// e.ArchiveIds; a null id list is ignored.
        /// </summary>
        private void ThumbnailControl_TrainingRecognitionStarted(object sender, TrainingEventArgs e)
        {
            try
            {
                if (_learningFile != null)
                {
                    if (e.ArchiveIds != null)
                    {
                        if (e.ArchiveIds.Contains(_learningFile.ArchiveId))
                        {
                            // Setting _labelText to the sentinel makes later ShowItemText calls
                            // without overwrite leave this text in place until recognition
                            // completes.
                            _labelText = _recognitionText;
                            RenderLabelText("", _recognitionText, _textColorOnProgress, imageTextLabel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Shows recognition progress for this file and, when the status reaches Fixed, queues a
        /// reload of the file after hiding the bar.
        /// </summary>
        private void ThumbnailControl_StatisticReportProgress(object sender, StatisticReportProgressEventsArgs e)
        {
            try
            {
                // Matched by comparing the archive id strings.
                if (_learningFile != null && _learningFile.ArchiveId == e.ArchiveId)
                {
                    // e.Progress goes straight into the bar's Value, so it has to lie within the
                    // bar's Minimum and Maximum.
                    var refreshProgress = new System.Action(delegate ()
                    {
                        if (_labelText != _recognitionText)
                        {
                            _labelText = _recognitionText;
                            RenderLabelText("", _recognitionText, _textColorOnProgress, imageTextLabel);
                        }
                        progressBar.Style = ProgressBarStyle.Continuous;
                        progressBar.Value = e.Progress;
                        progressBar.Visible = true;

                        Application.DoEvents();
                    });
                    if (MustLeave()) return;
                    BeginInvoke(refreshProgress);


                    // Queued after the progress delegate; BeginInvoke posts run in order on the UI
                    // thread, so the bar is hidden after its last value is set.
                    if (e.Status == Status.Fixed)
                    {
                        refreshProgress = delegate ()
                        {
                            progressBar.Visible = false;
                            try
                            {
                                // Reloads the file through the recognition runner in LearningTool
                                // manager mode with the session's current fingerprint id; failures
                                // are logged, not rethrown.
                                IDocumentLoaderForLearningTool documentLoader = WorkingObject.Instance.RecognitionRunner;
                                int fingerprintId = TrainingSession.Instance.GetFingerprintId();
                                LearingFileContainer learingFileContainer = TrainingSession.Instance.LearningFileContainer;
                                Profile currentProfile = WorkingObject.Instance.ChosenProfile;
                                documentLoader.RefreshFile(learingFileContainer, currentProfile,
                                    valreza.CaptureThis.Common.ManagerMode.LearningTool, _learningFile, fingerprintId);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        };
                        if (MustLeave()) return;
                        BeginInvoke(refreshProgress);
                    }

                    // Pumps messages on the calling thread after the updates have been queued.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Returns true and detaches all five event manager handlers when the control is disposed
        /// or disposing; callers then return without touching the control.
        /// </summary>
        private bool MustLeave()
        {
            if(this.IsDisposed || this.Disposing)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();

                eventManager.StatisticReportProgress -= ThumbnailControl_StatisticReportProgress;

                eventManager.TrainingRecognitionStarted -= ThumbnailControl_TrainingRecognitionStarted;

                eventManager.StatisticRefreshNeeded -= ThumbnailControl_StatisticRefreshNeeded;

                eventManager.TrainingDocumentFlowCompleted -= EventManagerOnTrainingDocumentFlowCompleted;

                eventManager.TrainingDocumentFlowStateChanged -= EventManagerOnTrainingDocumentFlowStateChanged;
                return true;
            }else
                return false;
        }


        /// <summary>
        /// Conflict view: the label shows conflictText as one black segment, and no event handlers
        /// are attached; conflict must not be null.
        /// </summary>
        public void Initialize(LookupRuleConflict conflict, WorkingObject workingObject, string conflictText)
        {
            _conflict = conflict;

            // The file is loaded only when the conflict carries an archive id; otherwise the tile
            // has no LearningFile and the file menu actions do nothing.
            if (!String.IsNullOrEmpty(_conflict.ArchiveId))
                LearningFile = WorkingObject.Instance.LearningForm.LoadFile(conflict.ArchiveId);
            else
                LearningFile = null;

            // Wraps the plain conflict text in a FilterItemBase with a single segment so it goes
            // through the same segment renderer as the statistic texts.
            var fileStatusFromStatistic = new FilterItemBase();
            fileStatusFromStatistic.Texts = new List<FilterTextItem>();
            var text = new FilterTextItem();
            text.Text = conflictText;
            text.Color = Color.Black;

            fileStatusFromStatistic.Texts.Add(text);


            ShowItemText(fileStatusFromStatistic, false);
            dMSSystemAufUnbekanntÄndernToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Updates the label from a filter item unless it currently shows the recognition text, or
        /// unconditionally when overwriteRecognitionText is true.
        /// </summary>
        private void ShowItemText(FilterItemBase filterItem, bool overwriteRecognitionText)
        {
            lock (_lock)
            {
                if (_labelText != _recognitionText | overwriteRecognitionText)
                {
                    _labelText = filterItem.FullText;
                    RenderLabelText(filterItem, imageTextLabel);
                }
            }
        }

        /// <summary>
        /// Draws each text segment in its own colour into a new bitmap set as the label's Image,
        /// with Text cleared so only the image shows; the label needs a non-zero size for the
        /// Bitmap.
        /// </summary>
        public void RenderLabelText(FilterItemBase filterItem, Label label)
        {
            label.Text = "";
            label.Image = new Bitmap(label.Width, label.Height);
            using (var g = Graphics.FromImage(label.Image))
            {
                using (var brush = new SolidBrush(Color.White))
                {
                    g.FillRectangle(brush, 0, 0, label.Image.Width, label.Image.Height);
                }

                // The run is centred on the full text width, e.g. a 122-pixel label with 80 pixels
                // of text starts at x 21; a text wider than the label gives a negative start.
                var sizeOfCompleteString = g.MeasureString(filterItem.FullText, label.Font).Width;
                var startPoint = (label.Width - sizeOfCompleteString) / 2;
                var point = new Point((int)startPoint, 0);
                foreach (var item in filterItem.Texts)
                {
                    var t = item.Text;
                    DebugCTTools.WriteLine4Debug("RenderLabelText(FilterItemBase:" + t + ")");
                    using (var brush = new SolidBrush(item.Color))
                    {
                        g.DrawString(item.Text, label.Font, brush, point);

                    }

                    // Each segment is placed where the previous one's measured width ends, so
                    // segments sit side by side on one line.
                    point.X += (int)g.MeasureString(t, label.Font).Width;


                }
            }
        }

        /// <summary>
        /// Draws text in black followed by a space, then colorText in the given colour, centred as
        /// one run; callers in this control pass an empty text, so only a leading space precedes
        /// colorText.
        /// </summary>
        public void RenderLabelText(string text, string colorText, Color color, Label label)
        {
            DebugCTTools.WriteLine4Debug("RenderLabelText(" + text +")");

            label.Text = "";
            label.Image = new Bitmap(label.Width, label.Height);
            using (var g = Graphics.FromImage(label.Image))
            {
                using (var brush = new SolidBrush(Color.White))
                {
                    g.FillRectangle(brush, 0, 0, label.Image.Width, label.Image.Height);
                }


                // The width is measured for the combined string, e.g. 70 pixels in a 122-pixel
                // label gives a start of 26.
                float textWidth = g.MeasureString(text+ " " + colorText, label.Font).Width;
                float startPoint = (label.Width - textWidth) / 2;

                using (var brush = new SolidBrush(Color.Black))
                {
                    using (var brush2 = new SolidBrush((System.Drawing.Color)(color)))
                    {
                        g.DrawString(text + " ", label.Font, brush, startPoint, 0);
                        startPoint += g.MeasureString(text + " ", label.Font).Width; 
                        g.DrawString(colorText, label.Font, brush2, startPoint, 0);

                    }
                }
            }
        }

        /// <summary>
        /// In Learning mode shows a marquee bar while the runner recognises this tile's file; other
        /// modes ignore it.
        /// </summary>
        private void RecognitionRunner_DocumentRecognitionStarted(object sender, DocumentRecognitionStartedEventArgs e)
        {
            try
            {
                if (_learningFile != null && e.LearningFile == _learningFile)
                {
                    if (_mode == ViewerMode.Learning)
                    {
                        progressBar.Visible = true;
                        progressBar.Style = ProgressBarStyle.Marquee;
                        progressBar.MarqueeAnimationSpeed = 100;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// In Learning mode tints the background by the file state from the FileManager, using
        /// blue, green, red or white for Inserted, Trained, Reinforce and Unknown; any other mode
        /// gets white.
        /// </summary>
        public void ColorThumbnail()
        {
            try
            {
                if (_mode == ViewerMode.Learning)
                {
                    if (_learningFile != null)
                    {
                        var fileService = WorkingObject.Instance.MainManager.FileManager;
                        if (fileService == null) return;
                        // The state depends on the current tool action and the session's
                        // TrainControlMode, so the same file can be tinted differently in
                        // different sessions.
                        var fileState = fileService.GetFileState(_learningFile, WorkingObject.Instance.LearningToolAction, TrainingSession.Instance.TrainControlMode);
                        switch (fileState)
                        {
                            case LearningFileState.Inserted:
                                imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_blue2;
                                break;
                            case LearningFileState.Trained:
                                imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_green;
                                break;
                            case LearningFileState.Reinforce:
                                imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_red;
                                break;
                            case LearningFileState.Unknown:
                                imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;
                                break;
                        }
                    }
                }
                else
                {
                    imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Runs when the runner finishes refreshing this file: replaces the label text, overriding
        /// the recognition text, then recolours the tile.
        /// </summary>
        private void RecognitionRunner_DocumentRecognitionCompleted(object sender, DocumentRecognitionCompletedEventArgs e)
        {
            try
            {
                var learningFile = _learningFile;
                if (learningFile != null && e.LearningFile == learningFile)
                {
                    var man = WorkingObject.Instance.MainManager;

                    // DmsTraining has no case, so for it only ColorThumbnail runs, which sets the
                    // white image.
                    switch (_mode)
                    {
                        case ViewerMode.Fingerprint:
                            imagePanel.BackgroundImage = imagePanel.BackgroundImage = Resources.thumbnail_white;
                            var getFingerprintFilterItemForFingerprintForm = learningFile.GetFingerprintFilterItemForFingerprintForm(man);
                            ShowItemText(getFingerprintFilterItemForFingerprintForm, true);
                            break;
                        case ViewerMode.Learning:
                            progressBar.Visible = false;
                            var fileStatusFromStatistic = learningFile.GetFileStatusFromStatistic(man);
                            ShowItemText(fileStatusFromStatistic, true);
                            break;
                        case ViewerMode.Supplier:
                            var supplierFingerprintFilterItem = learningFile.GetSupplierFingerprintFilterItem(TrainingSession.Instance.LearningFileContainer.Supplier);
                            ShowItemText(supplierFingerprintFilterItem, true);
                            break;
                    }
                    ColorThumbnail();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Copies this file's OCR file and document into a chosen folder, writes the support export
        /// for its archive id there, then opens that folder in Explorer.
        /// </summary>
        private void dateiSpeichernUnterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var learningFile = LearningFile;
                if (learningFile != null)
                {
                    var folderBrowserDialog = new FolderBrowserDialog();
                    folderBrowserDialog.SelectedPath = SaveDocument4SupportTool.CurrentSupportPath;
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        WriteDocumentAndOCRToFile(learningFile, folderBrowserDialog.SelectedPath);
                        MessageBoxAdapter.Show("Speichern erfolgreich!");

                        // ArchiveId must parse as a Guid; otherwise the constructor throws and
                        // HandleException reports it after the copies and the success message.
                        var archiveIds = new List<Guid>() { new Guid(learningFile.ArchiveId) };
                        SaveDocument4SupportTool.SaveMultipleDocumentsForSupport(archiveIds,
                            folderBrowserDialog.SelectedPath);

                        ExplorerHelper.OpenWindowsExplorer(folderBrowserDialog.SelectedPath);
                    }
                    else
                    {
                        MessageBoxAdapter.Show("Speichern abgebrochen!");
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Copies the OCR file and document of every file in the session's container into one
        /// chosen folder; the menu does nothing while this tile has no file.
        /// </summary>
        private void alleDateienSpeichernUnterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_learningFile != null)
                {
                    var files = TrainingSession.Instance.LearningFileContainer.Files;
                    if (files.Count > 0)
                    {
                        // The dialog is disposed after use; an empty container gets a message
                        // instead of a dialog.
                        using (var folderBrowserDialog = new FolderBrowserDialog())
                        {
                            DialogResult result = folderBrowserDialog.ShowDialog();

                            if (result == DialogResult.OK)
                            {
                                var folderPath = folderBrowserDialog.SelectedPath;
                                foreach (var learningFile in files)
                                {
                                    WriteDocumentAndOCRToFile(learningFile, folderPath);
                                }

                                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Speichern_erfogreich, "Speichern erfolgreich!"));
                            }
                            else
                            {
                                MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Speichern_abgebrochen, "Speichern abgebrochen!"));
                            }
                        }
                    }
                    else
                    {
                        MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Speicherdatei_nicht_gewählt, "Keine Dateien zum speichern ausgewählt!"));
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The OCR path is copied before the document path, each with the archive id prefix.
        /// </summary>
        private void WriteDocumentAndOCRToFile(LearningFile learningFile, string selectedPath)
        {
            var archiveId = learningFile.ArchiveId;

            WriteFile(archiveId, learningFile.OcrFileDirectoryPath, selectedPath);
            WriteFile(archiveId, learningFile.Filepath, selectedPath);
        }

        /// <summary>
        /// Copies one file into targetPath, overwriting an existing copy; a missing source produces
        /// a translated warning box and a log entry instead of an exception.
        /// </summary>
        private void WriteFile(string archiveId, string sourceFilepath, string targetPath)
        {
            if (File.Exists(sourceFilepath))
            {
                //Archive ID muss im filenamen stecken
                var filename = Path.GetFileName(sourceFilepath);

                // The archive id prefix keeps documents with the same file name apart, e.g.
                // archive id "abc" and "scan.pdf" become "abc_scan.pdf".
                var filenameWithArchiveId = string.Format("{0}_{1}", archiveId, filename);
                var targetFilePath = Path.Combine(targetPath, filenameWithArchiveId);
                File.Copy(sourceFilepath, targetFilePath, true);
            }
            else
            {
                var format = TranslationService.Translate(TranslationKeys.Datei_p0_existiert_nicht);
                string message = string.Format(format, sourceFilepath);

                var msg = TranslationService.Translate(TranslationKeys.Warnung);

                MessageBoxAdapter.Show(message, msg, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _log.Warn(message);
            }
        }

        /// <summary>
        /// After a Yes confirmation, removes the document from the session's saved training folder
        /// when one is set, then removes the file from the loaded container.
        /// </summary>
        private void dateiLöschenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var learningFile = LearningFile;
                if (learningFile != null)
                {
                    if (
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Dauerhaft_entfernen,
                            "Sind Sie sicher, dass sie die Datei dauerhaft aus dem Training entfernen möchten?"), ""
                        , MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // A TrainingsFolderId of zero or less means the session has no saved
                        // folder, so only the container removal runs.
                        if (TrainingSession.Instance.TrainingsFolderId > 0)
                        {
                            var trainingsFolderService = IoC_Kernel.Kernel.Instance.Get<ITrainingsFolderService>();

                            var folder = trainingsFolderService.GetById(TrainingSession.Instance.TrainingsFolderId);

                            folder.XmlFilter.TrainingFolder.DocumentIds.Remove(LearningFile.ArchiveId);

                            trainingsFolderService.InsertOrUpdateTrainingsFolder(folder,
                                WorkingObject.Instance.ChosenProfile, TrainingSession.Instance.ChosenClient);
                        }
                        WorkingObject.Instance.MainManager.FileManager.RemoveFile(TrainingSession.Instance.LearningFileContainer, LearningFile, WorkingObject.Instance.ChosenProfile.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Unloads this tile's file from the session's container for the session's profile.
        /// </summary>
        private void dateiSchließenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var learningFile = LearningFile;
                if (learningFile != null)
                {
                    var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                    var session = TrainingSession.Instance;
                    fileService.UnloadFileFromTraining(session.LearningFileContainer, LearningFile, session.ChosenProfile.Id, true);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Developer-only entry: shows barcode, ids, supplier, fingerprint id and path of this
        /// tile's file in a message box.
        /// </summary>
        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var trainingSession = TrainingSession.Instance;
                var workingObject = WorkingObject.Instance;


                var lf = LearningFile;


                var sb = new StringBuilder();
                sb.AppendLine("Barcode:" + lf.RecognitionDocument.GetBarcode());
                
                sb.AppendLine("ClientId:" + lf.ClientId.ToString());
                sb.AppendLine("ArchiveId:" + lf.ArchiveId);
                sb.AppendLine("FileId:" + lf.File.Id.ToString());
                
                sb.AppendLine("Supplier:" + lf.Supplier.FullName + " SupplierId: " + lf.Supplier.Id.ToString());
                sb.AppendLine("FingerprintId:" + TrainingSession.Instance.GetFingerprintId());


                sb.AppendLine("Filepath:" + lf.Filepath);
                MessageBoxAdapter.Show(sb.ToString());



                if (DateTime.Now.Year < 2016)
                {
                    workingObject.MainManager.FileManager.UnloadFileFromTraining(trainingSession.LearningFileContainer,
                        LearningFile, workingObject.ChosenProfile.Id, true);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Deleting rules requires the Rules permission; without it only a message is shown.
        /// </summary>
        private void deleteTrainedRulesFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                IUserLoginService loginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                if (loginService.HasPermission(WorkingObject.Instance.Login.User, Permissions.Rules))
                {
                    string frageText = TranslationService.Translate(TranslationKeys.Frage_alle_Regeln_des_Dokuments_löschen, "Sind Sie sicher, dass Sie alle Regeln für dieses Dokument löschen möchten?");
                    // DefaultDesktopOnly shows the question on the active desktop; only Yes goes
                    // on to delete.
                    if (MessageBoxAdapter.Show(frageText, TranslationService.Translate(TranslationKeys.Loeschen, "löschen"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button1,MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        Profile currentProfil = WorkingObject.Instance.ChosenProfile;
                        // Deletes the rules of the session's current learning file for the chosen
                        // profile.
                        LearningFile currentFile = TrainingSession.Instance.LearningFile;
                        RuleDeleteHelper ruleDeleter = new RuleDeleteHelper();
                        ruleDeleter.DeleteAllRulesForFile(currentProfil, currentFile, true);
                    }
                }
                else
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Keine_Berechtigung_zum_Löschen_der_Regel, "Keine Berechtigung zum Löschen von Regeln!"));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// After a Yes confirmation, resets the DMS fingerprint ids stored for this file's archive
        /// id; Initialize makes this entry visible only in DmsTraining mode.
        /// </summary>
        private void dMSSystemAufUnbekanntÄndernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var learningFile = LearningFile;
                if (learningFile != null)
                {
                    if (
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.DMS_Unbekennt,
                            "Sind Sie sicher, dass sie das DMS System auf unbekannt ändern möchten?"), ""
                        , MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        WorkingObject.Instance.MainManager.ResultService.ResetDmsFingerprintIds(LearningFile.ArchiveId);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Detaches every handler Initialize attached and clears LearningFile, so events arriving
        /// later find no file and return early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();

                eventManager.StatisticReportProgress -= ThumbnailControl_StatisticReportProgress;
                eventManager.TrainingRecognitionStarted -= ThumbnailControl_TrainingRecognitionStarted;
                eventManager.StatisticRefreshNeeded -= ThumbnailControl_StatisticRefreshNeeded;
                eventManager.TrainingDocumentFlowCompleted -= EventManagerOnTrainingDocumentFlowCompleted;
                eventManager.TrainingDocumentFlowStateChanged -= EventManagerOnTrainingDocumentFlowStateChanged;

                // Removed from WorkingObject.Instance's runner, the same instance these handlers
                // read elsewhere in this control.
                WorkingObject.Instance.RecognitionRunner.DocumentRefreshCompletedInternal -= RecognitionRunner_DocumentRecognitionCompleted;
                WorkingObject.Instance.RecognitionRunner.DocumentRecognitionStarted -= RecognitionRunner_DocumentRecognitionStarted;

                LearningFile = null;
            }

            // Disposes the designer components container, which owns the context menu, only on the
            // explicit dispose path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
