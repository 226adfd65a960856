using System;
using System.Collections.Generic;
using valreza.Workflow.Core.Stations.Events;
using valreza.Workflow.Core.Domain;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Interface for interactive workstations, which have a GUI with buttons to trigger document processing from
    /// GUI or by calling Pushed from command line.
    /// </summary>
    public interface IInteractiveWorkStation : IWorkStation
    {
        // Delegates für DocumentManager
        event ProcessingEventHandler DocumentProcessingBegin;
        /// <summary>
        /// Paired with DocumentProcessingBegin to bracket a processing run; the args carry no data.
        /// </summary>
        event ProcessingEventHandler DocumentProcessingEnd;

        /// <summary>
        /// Raised per document; Error in the args carries any failure.
        /// </summary>
        event DocumentProcessingEventHandler SingleDocumentProcessingBegin;
        event DocumentProcessingEventHandler SingleDocumentProcessingEnd;

        /// <summary>
        /// Raised before a document manager call, with the container about to be sent.
        /// </summary>
        event DocumentManagerEventHandler DocumentManagerCallBefore;
        /// <summary>
        /// Raised after the call with its result and any exception, so the call outcome is observed
        /// here.
        /// </summary>
        event DocumentManagerReturnEventHandler DocumentManagerCallAfter;

        /// <summary>
        /// Plain EventHandler; no document or exception reaches the handler through its arguments.
        /// </summary>
        event EventHandler ErrorWhileHandlingDocument;

        /// <summary>
        /// Gets or sets the actual document container.
        /// </summary>
        /// <value>The current document.</value>
        DocumentContainer CurrentDocument { get; set; }

        /// <summary>
        /// Workstation initialization.
        /// </summary>
        void Initialize(string station = null);

        /// <summary>
        /// Creates a new document.
        /// </summary>
        /// <param name="reqestedSaveIn">The reqested save in.</param>
        /// <returns></returns>
        bool DocumentCreate(RelevantDocumentData reqestedSaveIn);

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentOpenNext(RelevantDocumentData reqestedReadIn);

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="completionDataGet">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentOpenNext(RelevantDocumentData completionDataGet, string profilename);

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="completionDataGet">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentOpenNext(RelevantDocumentData completionDataGet, string profilename, List<int> clientIds, List<string> userFilter);

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="completionDataGet">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentOpenNext(RelevantDocumentData completionDataGet, string profilename, List<int> clientIds, List<string> userFilter, string sqlFilter, string sqlOrder);

        /// <summary>
        /// Gets the next document.
        /// </summary>
        /// <param name="completionDataGet">The reqested read in.</param>
        /// <returns></returns>
        DocumentContainer DocumentOpenNextAndGetContainer(RelevantDocumentData completionDataGet, string profilename, List<int> clientIds, List<string> userFilter, string sqlFilter, string sqlOrder);

        /// <summary>
        /// Get document with latest completion result.
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="completionDataGet"></param>
        /// <returns></returns>
        bool DocumentOpenWithLatestResult(Guid documentId, RelevantDocumentData completionDataGet);

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <param name="docIdIn">The doc id in.</param>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentOpen(Guid docIdIn, RelevantDocumentData reqestedReadIn, bool openSuspended = false);

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <param name="docIdIn">The doc id in.</param>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns></returns>
        DocumentContainer DocumentOpenAndGetContainer(Guid docIdIn, RelevantDocumentData reqestedReadIn, bool openSuspended = false);

        /// <summary>
        /// Resets the Document in the workflow.
        /// </summary>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns></returns>
        bool DocumentReopen(RelevantDocumentData reqestedReadIn);

        /// <summary>
        /// Closes the document.
        /// </summary>
        /// <param name="reqestedIn">The reqested in.</param>
        /// <returns></returns>
        bool DocumentClose(RelevantDocumentData reqestedIn);

        /// <summary>
        /// Closes the document async.
        /// </summary>
        /// <param name="reqestedIn">The reqested in.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        bool DocumentCloseAsync(RelevantDocumentData reqestedIn, DocumentContainer container);

        /// <summary>
        /// Save the opened document and get next to process from DB.
        /// </summary>
        /// <returns>True is okay</returns>
        bool DocumentCloseAndOpenNext(RelevantDocumentData reqestedSaveIn, RelevantDocumentData reqestedReadIn);

        /// <summary>
        /// Saves the document.
        /// </summary>
        /// <param name="reqestedSaveIn">The reqested save in.</param>
        /// <returns></returns>
        bool DocumentSave(RelevantDocumentData reqestedSaveIn);

        /// <summary>
        /// Saves the document.
        /// </summary>
        /// <param name="reqestedSaveIn">The reqested save in.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        bool DocumentSaveAsync(RelevantDocumentData reqestedSaveIn, DocumentContainer container);

        /// <summary>
        /// Deletes the document from the DB.
        /// </summary>
        /// <returns></returns>
		bool DocumentDelete();

        /// <summary>
        /// Deletes the document from the DB by using a non current container.
        /// </summary>
        /// <returns></returns>
        bool DocumentDelete(DocumentContainer container);

        /// <summary>
        /// Mark document as corrupt.
        /// </summary>
        /// <returns>True if okay.</returns>
        bool DocumentMarkAsCorrupt();

        /// <summary>
        /// Mark document as corrupt.
        /// </summary>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns>True if okay.</returns>
        bool DocumentMarkAsCorruptAndOpenNext(RelevantDocumentData reqestedReadIn);

        /// <summary>
        /// Discards the document.
        /// </summary>
        /// <returns>True if okay.</returns>
        bool DocumentDiscard();

        /// <summary>
        /// Discards the document of the given container.
        /// </summary>
        /// <returns>True if okay.</returns>
        bool DocumentDiscard(DocumentContainer container);

        /// <summary>
        /// Mark station stat as -1.
        /// </summary>
        /// <returns>True if okay.</returns>
        bool DocumentSuspend();

        /// <summary>
        /// Mark station state as -2.
        /// </summary>
        /// <returns>True if okay.</returns>
        bool DocumentSink();

        /// <summary>
        /// Mark station state as -2.
        /// </summary>
        /// <param name="reqestedReadIn">The reqested read in.</param>
        /// <returns>True if okay.</returns>
        bool DocumentSinkAndOpenNext(RelevantDocumentData reqestedReadIn);

        /// <summary>
        /// Moves the document to the given station.
        /// </summary>
        /// <param name="targetStation">The target station.</param>
        /// <returns>True if okay.</returns>
        bool MoveDocumentToStation(StationType2 targetStation);
    }
}
