/*
 * Holds the state of one completion session: the chosen profile and doctype, the current document,
 * field and layout, the user and client, the viewers, and the services used for completion. Setup
 * takes the services, viewer, zoom view, profile and user in one call and returns the session, so
 * the calls can be chained. Events tell listeners when a document is loading, closing or changing
 * its doctype.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ICompletionSession
    {
        Profile ChosenProfile { get; set; }
        Doctype ChosenDoctype { get; set; }
        int ChosenDoctypeId { get; }
        IZoomViewCompletion ZoomViewCompletion { get; set; }
        ISimpleImageviewer Viewer { get; set; }
        ICompletionService CompletionService { get; set; }
        IExceptionHandler ExceptionHandler { get; set; }
        ICompletionSession Setup(ICompletionService completionService, ISimpleImageviewer viewer, IZoomViewCompletion zoomCompletion, Profile profile, ILineItemCompletionService lineItemCompletionService, User user);
        int ClientId { get; set; }
        User User { get; set; }
        bool DocumentLoaded { get; set; }
        Point PreferedPositionForDialogForms { get; set; }

        ICompletionProgrammability CompletionProgrammability { get; set; }
        
        Control CurrentLayout { get; set; }
        
        event OnDocumentClosing DocumentClosing;

        event OnDocumentLoading DocumentLoading;

        event OnDocumentDoctypeChanged DocumentDoctypeChanged;
        
        ICompletionLayoutContainer CompletionLayoutContainer { get; set; }

        /// <summary>
        /// ArchiveId is read-only here, like Barcode, which is documented to return null when no
        /// container or archive number is set.
        /// </summary>
        string ArchiveId { get; }

        /// <summary>
        /// Gets ArchiveNumber from the WorkflowDocumentContainer. 
        /// If no container is assigned or has no archiveNumber defined getter returns null.
        /// </summary>
        string Barcode { get; }
        
        DocumentContainer CurrentDocument { get; set; }
        void Clear();
        bool ValidationsDisabledByEvent { get; set; }
        Field CurrentField { get; set; }
        bool FinallyLoadingRunning { get; }
        ILookupCompletionService LookupCompletionService { get; }
        bool IsActive { get; }
        /// <summary>
        /// OCR results are held in two forms, a full reader and a quick reader, and each can be set
        /// on its own.
        /// </summary>
        MultiPageResultReader OcrResults { get; set; }
        
        MultiPageResultReaderQuick OcrResultsQuick { get; set; }
    }
}
