/*
 * Carries the metadata of a remote call request and its result. Both sides default to GZipStream
 * compression. The result bundles a return code, message, details and an optional linked document,
 * and exposes flags derived from the return code.
 */
using System;
using valreza.Workflow.Core.Util;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Container for serialized remote calls.
    /// </summary>    
    [Serializable]
    public class RemoteCallRequest
    {
        private CompressionEngine _compressionEngine = CompressionEngine.GZipStream;

        public RemoteCallRequest()
        {
        }

        public RemoteCallRequest(CompressionEngine compressionEngine)
        {
            _compressionEngine = compressionEngine;
        }

        public CompressionEngine CompressionEngine
        {
            get { return _compressionEngine; }
            set { _compressionEngine = value; }
        }
    }

    /// <summary>
    /// Container for serialized remote calls results.
    /// </summary>    
    [Serializable]
    public class RemoteCallResult
    {
        /// <summary>
        /// A parameterless result is a success with empty message and details.
        /// </summary>
        public RemoteCallResult()
            : this(CallReturnValue.Success, "")
        {
        }

        private CompressionEngine _compressionEngine = CompressionEngine.GZipStream;

        public RemoteCallResult(CallReturnValue retValIn, string messageIn = "", string detailsIn = "")
        {
            ReturnValue = retValIn;
            Message = messageIn;
            Details = detailsIn;
        }

        private CallReturnValue _returnValue;
        private string _message;
        private string _details;
        /// <summary>
        /// The field is not serialized, so after a serialize and deserialize round trip
        /// LinkedDocument is null and HasLinkedDocument is false.
        /// </summary>
        [NonSerialized]
        private DocumentContainer _linkedDocument;

        public CallReturnValue ReturnValue
        {
            get { return _returnValue; }
            set { _returnValue = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public DocumentContainer LinkedDocument
        {
            get { return _linkedDocument; }
            set { _linkedDocument = value; }
        }

        public bool Success
        {
            get { return ReturnValue == CallReturnValue.Success; }
        }

        /// <summary>
        /// True only for NoWaitingDocuments. That code also makes Success false.
        /// </summary>
        public bool QueueIsEmpty
        {
            get { return ReturnValue == CallReturnValue.NoWaitingDocuments; }
        }

        public bool HasLinkedDocument { get { return LinkedDocument != null; } }

        public CompressionEngine CompressionEngine
        {
            get { return _compressionEngine; }
            set { _compressionEngine = value; }
        }

        /// <summary>
        /// A single static instance, so every user of SuccessfulCall reads the same object,
        /// including any changes made to its properties.
        /// </summary>
        public static RemoteCallResult SuccessfulCall = new RemoteCallResult(CallReturnValue.Success, "", "");
    }
}
