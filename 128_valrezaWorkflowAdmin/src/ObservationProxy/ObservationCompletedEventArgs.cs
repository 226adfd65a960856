/*
 * Carries the outcome of an event-based asynchronous call to the observation service: the raw
 * result array, any exception, the cancel flag and the caller's user state. The generic base keeps
 * the array and exposes its first element as the typed Result. Each subclass only fixes the result
 * type for one operation and passes all four values to the base. Reading Result first runs
 * RaiseExceptionIfNecessary, so a failed or cancelled call throws instead of returning a value.
 */
namespace valreza.Workflow.Admin.ObservationProxy
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using valreza.Workflow.Core.Domain;

    /// <summary>
    /// Ergebnis eines ereignisbasierten Aufrufs (XxxAsync / XxxCompleted) des Überwachungsdienstes.
    /// </summary>
    public class ObservationCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The array reference is kept as passed in, and only index 0 is ever read.
        /// </summary>
        private readonly object[] results;

        /// <summary>
        /// exception, cancelled and userState go to AsyncCompletedEventArgs, which exposes them as
        /// Error, Cancelled and UserState.
        /// </summary>
        public ObservationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public T Result
        {
            get
            {
                // Throws an InvalidOperationException if the call was cancelled, or a
                // TargetInvocationException wrapping Error if it failed, so results is read only
                // for a completed call.
                RaiseExceptionIfNecessary();
                // The cast expects the first element to be a T. An empty array throws an
                // IndexOutOfRangeException, a wrong type throws an InvalidCastException, and null
                // with a value type such as bool throws a NullReferenceException.
                return (T)results[0];
            }
        }
    }

    /// <summary>
    /// Result is a bool, so a null first element throws on read rather than giving false.
    /// </summary>
    public class CheckConnectionCompletedEventArgs : ObservationCompletedEventArgs<bool>
    {
        public CheckConnectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetWorkflowsCompletedEventArgs : ObservationCompletedEventArgs<List<WorkflowShortConfigData>>
    {
        public GetWorkflowsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetWorkflowConfigDataCompletedEventArgs : ObservationCompletedEventArgs<WorkflowFullConfigData>
    {
        public GetWorkflowConfigDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetWorkflowRuntimeDataCompletedEventArgs : ObservationCompletedEventArgs<WorkflowRuntimeData>
    {
        public GetWorkflowRuntimeDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// GetDocuments and GetDocumentsWithPaging share a result type, so only the class tells the two
    /// completions apart.
    /// </summary>
    public class GetDocumentsCompletedEventArgs : ObservationCompletedEventArgs<List<DocumentViewDataRowSource>>
    {
        public GetDocumentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetDocumentsWithPagingCompletedEventArgs : ObservationCompletedEventArgs<List<DocumentViewDataRowSource>>
    {
        public GetDocumentsWithPagingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetStationMessagesCompletedEventArgs : ObservationCompletedEventArgs<List<WorkstationMessage>>
    {
        public GetStationMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// This class and the document-action classes below all yield a WorkflowAdminActionResult and
    /// differ only in name, one for each operation.
    /// </summary>
    public class SendCommandCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public SendCommandCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionDeleteCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionDeleteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionDeleteAllBadPermanentCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionDeleteAllBadPermanentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionDeleteAllDeletedPermanentCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionDeleteAllDeletedPermanentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionRecoverAllBadCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionRecoverAllBadCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionRecoverAllDeletedCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionRecoverAllDeletedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DocumentActionChangeStatusCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionChangeStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// Like the others it adds no members; another operation needs only another subclass with its
    /// result type.
    /// </summary>
    public class DocumentActionChangeProcessingStepCompletedEventArgs : ObservationCompletedEventArgs<WorkflowAdminActionResult>
    {
        public DocumentActionChangeProcessingStepCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
