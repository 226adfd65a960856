/*
 * Holds the outcome of processing one document: a result code, the document and the last error. It
 * also wraps that outcome in event-argument types for processing and station-runtime activity and
 * errors. ReadExternalCommandResult translates a remote call result into these fields in place and
 * returns the same instance, so a call can be chained. The four event-argument classes each carry
 * the station config, the state and a message. They read the document, and in the error variants
 * the exception, through the state, so StatusData must be non-null when those properties are read.
 */
using System;
using valreza.AF.Common.Logging;


namespace valreza.Workflow.Core
{
    /// <summary>
    /// The ids are static readonly rather than const, so other assemblies read these values at run
    /// time instead of compiling them in.
    /// </summary>
    public struct EventIds
    {
        public static readonly int EVENTID_INFO = 100;
        public static readonly int EVENTID_WARNING = 300;
        public static readonly int EVENTID_ERROR = 200;
    }

    /// <summary>
    /// For serialization to succeed, the DocumentContainer and Exception fields must be
    /// serializable as well.
    /// </summary>
    [Serializable()]
    public class DocumentProcesingState
    {
        ///////////////////////// Public Vars

        public CommandOrActionResult CurrentProcessingState;
        public DocumentContainer CurrentDocument;
        public Exception LastError;

        static readonly ILog _log = LogManager.GetLogger(typeof(DocumentProcesingState));

        ///////////////////////// Public Functions/Methods

        public DocumentProcesingState ReadExternalCommandResult(RemoteCallResult cmdResult)
        {
            // A null result is rejected before any field is touched.
            if (cmdResult == null)
                throw new ArgumentNullException("cmdResult");

            _log.Debug(nameof(ReadExternalCommandResult));

            // The document is replaced only when the call succeeded and carried one back; a failed
            // call keeps the previous document.
            if (cmdResult.Success && cmdResult.HasLinkedDocument)
                CurrentDocument = cmdResult.LinkedDocument;

            // The branches are tested in order and the first match wins. For example, a failed
            // result with ReturnValue Error becomes Error even when QueueIsEmpty is true.
            // LastError is set only in the Error, LicenseExpired and ConnectionError branches, so
            // the other outcomes keep any earlier error.
            if (cmdResult.Success)
                CurrentProcessingState = CommandOrActionResult.Success;
            else if (cmdResult.ReturnValue == CallReturnValue.Error)
            {
                CurrentProcessingState = CommandOrActionResult.Error;
                // Message and details are joined with no space, for example "Failed" and "io" give
                // "Failed(io)".
                LastError = new Exception(cmdResult.Message + "(" + cmdResult.Details + ")");
            }
            else if (cmdResult.ReturnValue == CallReturnValue.LicenseExpired)
            {
                CurrentProcessingState = CommandOrActionResult.LicenseExpired;
                LastError = new Exception("License expired");
            }
            else if (cmdResult.QueueIsEmpty)
                CurrentProcessingState = CommandOrActionResult.EmptyQueue;
            else if (cmdResult.ReturnValue == CallReturnValue.NoWaitingDocuments)
                CurrentProcessingState = CommandOrActionResult.EmptyQueue;
            else if (cmdResult.ReturnValue == CallReturnValue.SpecifiedDocumentNotFound)
                CurrentProcessingState = CommandOrActionResult.NotFound;
            else if (
                cmdResult.ReturnValue == CallReturnValue.CommunicationError ||
                cmdResult.ReturnValue == CallReturnValue.CommunicationUnexpectedError ||
                cmdResult.ReturnValue == CallReturnValue.ConnectionFault ||
                cmdResult.ReturnValue == CallReturnValue.ConnectionSupervisorFault ||
                cmdResult.ReturnValue == CallReturnValue.TimeoutError)
            {
                // Five communication, connection and timeout codes all collapse into
                // ConnectionError.
                CurrentProcessingState = CommandOrActionResult.ConnectionError;
                LastError = new Exception(cmdResult.Message + "(" + cmdResult.Details + ")");
            }
            else if (cmdResult.ReturnValue == CallReturnValue.ResetClient)
                CurrentProcessingState = CommandOrActionResult.ResetClient;
            else
                CurrentProcessingState = CommandOrActionResult.Undefined;

            // Returning this lets the caller use the updated state directly.
            return this;
        }

        /// <summary>
        /// Creates a state with no error attached.
        /// </summary>
        public DocumentProcesingState(CommandOrActionResult result, DocumentContainer document)
                : this(result, document, null)
        { }

        public DocumentProcesingState(CommandOrActionResult result, DocumentContainer document, Exception err)
        {
            // A null document becomes an empty container, so CurrentDocument is non-null right
            // after construction.
            CurrentDocument = document ?? new DocumentContainer();
            CurrentProcessingState = result;
            LastError = err;
        }

        public DocumentProcesingState(CommandOrActionResult result, Exception err)
                : this(result, null, err)
        { }

        /// <summary>
        /// The default state is Undefined, with an empty document and no error.
        /// </summary>
        public DocumentProcesingState()
                : this(CommandOrActionResult.Undefined, null, null)
        { }
    }

    /// <summary>
    /// Payload for processing activity; the document is read through StatusData rather than stored
    /// twice.
    /// </summary>
    public class DocumentProcessingActivityEventArgs : EventArgs
    {
        public Core.Domain.WorkstationConfigData StationData;
        public DocumentProcesingState StatusData;
        public string AdditionalMessage;

        public DocumentProcessingActivityEventArgs(Core.Domain.WorkstationConfigData stationData, DocumentProcesingState state, string additionalMessage = "")
        {
            StationData = stationData;
            StatusData = state;
            AdditionalMessage = additionalMessage;
        }

        /// <summary>
        /// Throws NullReferenceException when StatusData is null.
        /// </summary>
        public DocumentContainer DocumentData
        {
            get
            {
                return StatusData.CurrentDocument;
            }
        }
    }

    /// <summary>
    /// Payload for processing errors; the document and the exception both come from StatusData.
    /// </summary>
    public class DocumentProcessingErrorEventArgs : EventArgs
    {
        public Core.Domain.WorkstationConfigData StationData;
        public DocumentProcesingState StatusData;
        public string AdditionalMessage;

        public DocumentProcessingErrorEventArgs(Core.Domain.WorkstationConfigData stationData, DocumentProcesingState state, string additionalMessage = "")
        {
            StationData = stationData;
            StatusData = state;
            AdditionalMessage = additionalMessage;
        }

        public DocumentContainer DocumentData
        {
            get
            {
                return StatusData.CurrentDocument;
            }
        }

        /// <summary>
        /// Returns the state's LastError, which can be null for outcomes that set no error.
        /// </summary>
        public Exception LastError
        {
            get
            {
                return StatusData.LastError;
            }
        }
    }

    /// <summary>
    /// Payload for station runtime activity, shaped like the processing activity arguments.
    /// </summary>
    public class StationRuntimeActivityEventArgs : EventArgs
    {
        public Core.Domain.WorkstationConfigData StationData;
        public DocumentProcesingState StatusData;
        public string AdditionalMessage;

        public StationRuntimeActivityEventArgs(Core.Domain.WorkstationConfigData stationData, DocumentProcesingState state, string additionalMessage = "")
        {
            StationData = stationData;
            StatusData = state;
            AdditionalMessage = additionalMessage;
        }

        public DocumentContainer DocumentData
        {
            get
            {
                return StatusData.CurrentDocument;
            }
        }
    }

    /// <summary>
    /// Payload for station runtime errors, exposing the state's document and exception.
    /// </summary>
    public class StationRuntimeErrorEventArgs : EventArgs
    {
        public Core.Domain.WorkstationConfigData StationData;
        public DocumentProcesingState StatusData;
        public string AdditionalMessage;

        public StationRuntimeErrorEventArgs(Core.Domain.WorkstationConfigData stationData, DocumentProcesingState state, string additionalMessage = "")
        {
            StationData = stationData;
            StatusData = state;
            AdditionalMessage = additionalMessage;
        }

        public DocumentContainer DocumentData
        {
            get
            {
                return StatusData.CurrentDocument;
            }
        }

        public Exception LastError
        {
            get
            {
                return StatusData.LastError;
            }
        }
    }
}
