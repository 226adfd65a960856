/*
 * A WinForms user control that puts a scrolling column of thumbnails, docked left, beside a
 * ValrezaViewer that fills the rest. ShowThumbnails and ShowNewThumbnails build the thumbnails
 * from the files of the TrainingSession's container. InitializeForLookups builds them from lookup
 * rule conflicts instead, and LookupMode records which of the two is shown. A click on a
 * thumbnail, or a direct SelectFile call, marks that thumbnail active, shows its file in the
 * viewer and raises SelectedTrainingDocumentChanged. Initialize should run first, so that
 * thumbnails receive the WorkingObject. Words the user picks in the viewer go to the session's
 * active field control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImageViewer;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.UI;

namespace valreza.LearningTool.Viewer
{
    /// <summary>
    /// The document view of the learning tool: the thumbnails of the files in training (or of the lookup conflicts) on the left,
    /// the image viewer of the selected file beside them.
    /// </summary>
    public class ViewerControl : UserControl, IViewerControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewerControl));

        private readonly FlowLayoutPanel _thumbnailPanel;
        private readonly ValrezaViewer _valrezaViewer;
        private WorkingObject _workingObject;
        /// <summary>
        /// The thumbnail currently marked active, whose file SelectedFile returns. It is null after
        /// ClearThumbNails until SelectFile finds a thumbnail again.
        /// </summary>
        private ThumbnailControl _activeThumbnail;

        public ViewerControl()
        {
            _valrezaViewer = new ValrezaViewer { Dock = DockStyle.Fill, Name = "valrezaViewer" };
            _thumbnailPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Left,
                Width = 150,
                AutoScroll = true,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Name = "thumbnailPanel"
            };
            // The viewer is added before the panel because WinForms docks controls from the last
            // in the collection backwards. The panel therefore takes its left strip first and the
            // Fill viewer gets what remains; in the other order the viewer would lie partly under
            // the panel.
            Controls.Add(_valrezaViewer);
            Controls.Add(_thumbnailPanel);
            _valrezaViewer.ReportItems += ValrezaViewer_ReportItems;
        }

        /// <summary>
        /// The words that the user chooses on the document become the value of the field control that is active in the training.
        /// </summary>
        private void ValrezaViewer_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            try
            {
                // With no active field control the chosen words are dropped. A failure in
                // LoadItems is logged and shown as a message instead of propagating to the viewer
                // that raised the event.
                TrainingSession.Instance.ActiveFieldElementControl?.LoadItems(e.Items, e.Region);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WorkingObject.Instance.ShowMessage(ex.Message, true);
            }
        }

        public ViewerMode Mode { get; set; }

        public ValrezaViewer ValrezaViewerControl => _valrezaViewer;

        public bool LookupMode { get; set; }

        public event SelectedDocumentChangedEventHandler SelectedTrainingDocumentChanged;

        /// <summary>The file shown in the viewer.</summary>
        public LearningFile SelectedFile => _activeThumbnail?.LearningFile;

        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject ?? throw new ArgumentNullException(nameof(workingObject));
            // The working object keeps a reference back to this control. Until this runs,
            // thumbnails are initialized with a null working object and SelectFile does not set
            // CurrentThumbNail.
            workingObject.ViewerControl = this;
        }

        public void InitializeForLookups(List<LookupRuleConflict> conflicts)
        {
            LookupMode = true;
            ClearThumbNails();
            // A null list is taken as empty, so the panel is only cleared.
            foreach (var conflict in conflicts ?? new List<LookupRuleConflict>())
            {
                var thumbnail = CreateThumbnail();
                thumbnail.Initialize(conflict, _workingObject, conflict.Description);
                _thumbnailPanel.Controls.Add(thumbnail);
            }
        }

        public void ThumbnailsInvisible()
        {
            _thumbnailPanel.Visible = false;
        }

        public void ThumbnailsVisible()
        {
            _thumbnailPanel.Visible = true;
        }

        public void ResetAllRecognitionStates()
        {
            ResetAllRecognitionStates(false);
        }

        /// <summary>
        /// Requests a new recognition of the files in training (or of the current one only); the recognition runner picks them up.
        /// </summary>
        public void ResetAllRecognitionStates(bool onlyCurrentFile)
        {
            var container = TrainingSession.Instance.LearningFileContainer;
            var current = TrainingSession.Instance.LearningFile;
            // With onlyCurrentFile set and no current file, the list holds only null, which the
            // filter drops, so nothing is requested. Example: files A, B and C with B current and
            // onlyCurrentFile false gives all three the Recognition state, and only B gets true as
            // the third argument.
            var files = onlyCurrentFile ? new List<LearningFile> { current } : container.Files;
            foreach (var file in files.Where(f => f != null))
            {
                container.SetRecognitionRequestState(file, RecognitionRequestState.Recognition, file == current);
            }
        }

        public void RecognizeDocuments(List<string> archiveIdsToRecognize)
        {
            if (archiveIdsToRecognize == null) return;
            var container = TrainingSession.Instance.LearningFileContainer;
            // Files are matched by ArchiveId, and ids with no matching file are ignored. The third
            // argument is false here even for the session's current file.
            foreach (var file in container.Files.Where(f => archiveIdsToRecognize.Contains(f.ArchiveId)))
            {
                container.SetRecognitionRequestState(file, RecognitionRequestState.Recognition, false);
            }
        }

        /// <summary>The region last drawn by the user in the viewer.</summary>
        public Rectangle GetRegion()
        {
            return _valrezaViewer.LastSelectedScreenRegion;
        }

        public void ClearThumbNails()
        {
            _activeThumbnail = null;
            // The thumbnails are copied out before Clear and disposed afterwards, because
            // disposing a control removes it from its parent's collection, which would change the
            // collection while it is being enumerated.
            var thumbnails = _thumbnailPanel.Controls.OfType<Control>().ToList();
            _thumbnailPanel.Controls.Clear();
            foreach (var thumbnail in thumbnails)
            {
                thumbnail.Dispose();
            }
        }

        /// <summary>
        /// Shows the file in the viewer and marks its thumbnail; false when the file has no thumbnail here.
        /// </summary>
        public bool SelectFile(LearningFile selected)
        {
            // When no thumbnail holds the file nothing changes: the previous thumbnail stays
            // active and no event is raised.
            var thumbnail = _thumbnailPanel.Controls.OfType<ThumbnailControl>().FirstOrDefault(t => t.LearningFile == selected);
            if (thumbnail == null) return false;

            _activeThumbnail?.SetInActive();
            _activeThumbnail = thumbnail;
            thumbnail.SetActive();
            _thumbnailPanel.ScrollControlIntoView(thumbnail);
            if (_workingObject != null) _workingObject.CurrentThumbNail = thumbnail;

            // A file without a path still becomes active and still raises the event, but the
            // viewer keeps the image it showed before.
            if (!string.IsNullOrEmpty(selected.Filepath))
            {
                _valrezaViewer.ShowImage(selected.Filepath);
            }
            SelectedTrainingDocumentChanged?.Invoke(this, new SelectedDocumentChangedEventArgs());
            return true;
        }

        /// <summary>Shows a thumbnail for each file in training and selects the file in training (or the first).</summary>
        public void ShowThumbnails()
        {
            ClearThumbNails();
            LookupMode = false;
            var files = TrainingSession.Instance.LearningFileContainer.Files;
            foreach (var file in files)
            {
                var thumbnail = CreateThumbnail();
                thumbnail.Initialize(file, _workingObject);
                _thumbnailPanel.Controls.Add(thumbnail);
            }

            // If the session's file has no thumbnail here, SelectFile returns false and nothing is
            // selected; there is no fallback to the first file in that case. An empty container
            // selects nothing.
            var toSelect = TrainingSession.Instance.LearningFile ?? files.FirstOrDefault();
            if (toSelect != null) SelectFile(toSelect);
        }

        /// <summary>Adds thumbnails for files that came into training since the last call.</summary>
        public void ShowNewThumbnails()
        {
            // Existing thumbnails stay as they are and nothing is selected. Thumbnails of files
            // that have left the container are not removed.
            var shown = _thumbnailPanel.Controls.OfType<ThumbnailControl>().Select(t => t.LearningFile).ToList();
            foreach (var file in TrainingSession.Instance.LearningFileContainer.Files.Where(f => !shown.Contains(f)))
            {
                var thumbnail = CreateThumbnail();
                thumbnail.Initialize(file, _workingObject);
                _thumbnailPanel.Controls.Add(thumbnail);
            }
        }

        public void Refresh(LearningFile file)
        {
            var thumbnail = _thumbnailPanel.Controls.OfType<ThumbnailControl>().FirstOrDefault(t => t.LearningFile == file);
            thumbnail?.ColorThumbnail();
            if (thumbnail != null && thumbnail == _activeThumbnail && !string.IsNullOrEmpty(file.Filepath))
            {
                _valrezaViewer.ShowImage(file.Filepath);
            }
        }

        private ThumbnailControl CreateThumbnail()
        {
            // Mode is copied when the thumbnail is created, so a later change of Mode does not
            // reach existing thumbnails. The height is worked out from the panel's client width
            // less a vertical scrollbar, for example 150 - 17 = 133.
            var thumbnail = new ThumbnailControl { Mode = Mode };
            thumbnail.CalculateHeight(_thumbnailPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
            thumbnail.Click += Thumbnail_Click;
            return thumbnail;
        }

        private void Thumbnail_Click(object sender, EventArgs e)
        {
            try
            {
                var thumbnail = (ThumbnailControl)sender;
                // A thumbnail without a learning file ignores the click.
                if (thumbnail.LearningFile == null) return;
                // Outside lookup mode, a click on a file other than the session's current one
                // first makes it current and reloads it. This way the session already holds the
                // file when SelectFile raises SelectedTrainingDocumentChanged. In lookup mode the
                // session is left untouched.
                if (!LookupMode && thumbnail.LearningFile != TrainingSession.Instance.LearningFile)
                {
                    TrainingSession.Instance.SetLearningFile(thumbnail.LearningFile);
                    TrainingSession.Instance.ReloadFile(thumbnail.LearningFile);
                }
                SelectFile(thumbnail.LearningFile);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WorkingObject.Instance.ShowMessage(ex.Message, true);
            }
        }
    }
}
