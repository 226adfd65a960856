using System;
namespace valreza.Workflow.Core
{
    public delegate void DocumentContainerChangedEventHandler(object sender, DocumentContainerChangedEventArgs e);

    [Serializable]
    public enum DocumentControlAction
    {
        None = 0,
        CreateDocument = 1,
        OpenDocument = 2,
        OpenNewestExistingDocument = 3,
        ReopenDocument = 4,
        SaveDocument = 5,
        CloseDocument = 6,
        DeleteDocument = 7,
        RecoverDocument = 8,
        SuspendDocument = 9,
        SinkDocument = 10,
        SetDocumentErrorStatus = 11,
        PresaveDocument = 12,
        ValidateDocument = 13,
        MoveDocument = 14,
        ReplaceDocumentInStorage = 15,
        RelocateDocumentInStorage = 16,

        /// <summary>
        /// Name under which the archive link asks for a document; the proxy's OpenDocument sends it as OpenDocument.
        /// </summary>
        GetDocument = OpenDocument,

        /// <summary>
        /// Names under which a customer plug-in (123) opens a document to read and saves it back;
        /// the proxy sends them as OpenDocument and SaveDocument.
        /// </summary>
        ReadOnly = OpenDocument,
        BatchModify = SaveDocument,

        /// <summary>
        /// Names of the full-text index and of the support functions (030): open a document, and
        /// give a document free again by closing it.
        /// </summary>
        Open = OpenDocument,
        Unlock = CloseDocument,
        dcaUnlock = CloseDocument,

        /// <summary>
        /// Actions that the supervisor (071) and the transport service (147) name and that no
        /// client of this workflow sends.
        /// </summary>
        SortIntoCollection = 17,
        InsertIntoCollection = 18,
        Control = 19,
        Query = 20,
        ProofReconcile = 21,
        CloseForImport = 22,
        CloseForPosting = 23,
        CloseForRepository = 24,
        CloseForMemberDocumentation = 25,
        AUTOREOPEN = 26,
        // used by the recognition engine (106)
        Nothing = None,
        // the action of a document that the input station (143) creates from a file
        Opened = OpenDocument,
        // used by the completion screen (116)
        CompletionClientOpen = OpenDocument
    }

    /// <summary>
    /// The values 9 and 11 are not used, so statuses cannot be treated as a contiguous range:
    /// casting 9 gives an unnamed value.
    /// </summary>
    [Serializable]
    public enum DocumentStatus
    {
        /// <summary>
        /// Default value if processed document have no status information.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Document is under default processing and ready for further actions (processed document has been maked as ready). 
        /// </summary>
        Ready = 1,

        /// <summary>
        /// New document has been created under valreza processing workflow.
        /// </summary>
        Created = 2,

        /// <summary>
        /// New document has been created with additional ocr. 
        /// </summary>
        CreatedWithOcr = 3,

        /// <summary>
        /// Document is controlled by Completion process of valreza recognition server.
        /// </summary>
        InProcessing = 4,

        /// <summary>
        /// Document is exported (physical image instance represents exported document resource).
        /// </summary>
        Exported = 5,

        /// <summary>
        /// Document is in error status (need inspection of systemlogging).
        /// </summary>
        Error = 6,

        /// <summary>
        /// Document is suspended (documentruntime-instance exists and need not inspection of systemlogging).
        /// </summary>
        Suspended = 7,

        /// <summary>
        /// Document status from QA - Completion and can be exported.
        /// </summary>
        CompleteAndValid = 8,

        /// <summary>
        /// Document is deleted (documentruntime-instance exists, but physical image instance is not exists).
        /// </summary>
        Deleted = 10,

        /// <summary>
        /// Document is rejected.
        /// </summary>
        Rejected = 12,

        /// <summary>
        /// Document is waiting.
        /// </summary>
        Wait = 13,

        Pending = 14,
        Park = 15,
        IntelligentlyCompleted = 16,
        PendingTraining = 17,
        PendingIndexing = 18,
        WaitingRecognition = 19,
        ManualInput = 21,
        WaitForManual = 22,

        /// <summary>
        /// In the workflow admin overview (status filter of the document grid and the document
        /// actions) Zurückstellen is ManualInput, which the statistics count as halted, and
        /// Wiederherstellen is Ready, as the recover actions set. Nothing sets OcrProblem yet.
        /// </summary>
        OcrProblem = 20,
        // used by the learning services (030)
        Matching = 23,
        // used by the station monitor (116)
        LogicalDocumentIsWaiting = 24,
        DocumentDefectLogicalDeleted = 25,
        // the status that a batch export hands the export station (050) for dark processing
        DarkReady = 26
    }

    /// <summary>
    /// The Lock column of a document: 0 while no station holds it.
    /// </summary>
    public enum DocumentLock
    {
        Available = 0,
        Locked = 1
    }

    /// <summary>
    /// Custom sits at 99, apart from the built-in formats, the same way as in ExportImageFormat.
    /// </summary>
    public enum ExportDataFormat
    {
        None = 0,
        Flat = 1,
        Ini = 2,
        Csv = 3,
        Xml = 4,
        Xmladvanced = 5,
        Custom = 99
    }
}
