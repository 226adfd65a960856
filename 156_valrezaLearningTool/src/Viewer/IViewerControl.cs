/*
 * Viewer modes and the contract for the viewer control: it wraps a ValrezaViewer, is initialized
 * with the working object or with lookup conflicts, manages thumbnails, file selection and
 * recognition state, returns a region and raises an event when the selected training document
 * changes.
 */
using System.Collections.Generic;
using System.Drawing;

using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.ImageViewer;
using System.Collections.Concurrent;

namespace valreza.LearningTool.Viewer
{
    public enum ViewerMode
    {
        FileViewing,
        Learning,
        Fingerprint,
        Supplier,
        DmsTraining,
        Lookup
    }

    public interface IViewerControl
    {
        ViewerMode Mode { get; set; }

        ValrezaViewer ValrezaViewerControl { get; }

        void Initialize(WorkingObject workingObject);

        bool LookupMode { get; set; }

        void InitializeForLookups(List<LookupRuleConflict> conflicts);

        void ThumbnailsInvisible();

        void ThumbnailsVisible();

        void ResetAllRecognitionStates();

        /// <summary>
        /// Overload with a flag that the parameterless form leaves to the implementer.
        /// </summary>
        void ResetAllRecognitionStates(bool onlyCurrentFile);

        void RecognizeDocuments(List<string> archiveIdsToRecognize);

        Rectangle GetRegion();

        void ClearThumbNails();

        bool SelectFile(LearningFile selected);

        void ShowThumbnails();

        void ShowNewThumbnails();

        void Refresh(LearningFile file);

        event valreza.LearningTool.UI.SelectedDocumentChangedEventHandler SelectedTrainingDocumentChanged;
    }
}
