using System;

namespace valreza.Workflow.Core
{
    [Serializable]
    public enum CommandOrActionResult
    {
        Undefined = 0,
        Success = 1,
        Error = 2,
        LicenseExpired = 3,
        NotFound = 4,
        EmptyQueue = 5,
        MissigData = 6,
        ConnectionError = 7,
        ResetClient = 8,
        Maintenence = 9,

        /// <summary>
        /// Results that the station loop (104) reads and no action of this workflow sets.
        /// </summary>
        Skip = 10,
        NoDocumentTypeFoundAndNotSetToError = 11,

        /// <summary>
        /// Names under which the input station (143) and the export station (050) set the results
        /// that the station loop reads; a Wait document that the export leaves open ends as
        /// ActionDoNothing.
        /// </summary>
        Ok = Success,
        ActionCompletedSucessfully = Success,
        ProcessingError = Error,
        DocumentProcessError = Error,
        ActionFailed = Error,
        CriticalError = LicenseExpired,
        DocDoNotExists = NotFound,
        QueueEmpty = EmptyQueue,
        NoDocAvailable = EmptyQueue,
        FieldMissing = MissigData,
        ActionDoNothing = 12,
        // used by the OCR station (091): not yet decided, incomplete document data, try again later
        Unknown = Undefined,
        Fail = MissigData,
        Retry = 13,
        // used by the recognition station (078)
        Successful = Success,
        Invalid = MissigData
    }

    [Serializable]
    public enum CallReturnValue
    {
        /// <summary>
        /// Here 0 means success, while in CommandOrActionResult 0 means Undefined and Success is 1;
        /// the two enums cannot be cast into one another.
        /// </summary>
        Success = 0,
        Error = 1,

        // With specified operation
        NoWaitingDocuments = 2,
        SpecifiedDocumentNotFound = 3,
        AnyOfTheOperationConditonsIsNotMet = 4,
        UndefinedOp = 5,
        TimeoutError = 6,  //TimeoutException
        ConnectionFault = 7,

        // Connection fault. Only for attached Observe channel
        // Only Restart Observer Client possible
        ConnectionSupervisorFault = 8, //CommunicationObjectFaultedException,

        ConnectionObserverFault = 9, //CommunicationObjectAbortedException
        CommunicationError = 10,
        CommunicationUnexpectedError = 11,
        LicenseExpired = 12,
        ResetClient = 13,

        /// <summary>
        /// The server in maintenance, which the stations (104) read; no service of this workflow sends it.
        /// </summary>
        Maintanance = 14
    }
}
