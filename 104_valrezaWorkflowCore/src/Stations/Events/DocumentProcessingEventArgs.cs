using System;

namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// This is the args for the events.
    /// </summary>
    public class DocumentProcessingEventArgs : EventArgs
    {
        /// <summary>
        /// The document being processed; may be null for events not tied to one document.
        /// </summary>
        public DocumentContainer Current { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Either value may be null; Error is null when processing succeeded.
        /// </summary>
        public DocumentProcessingEventArgs(DocumentContainer docIn, Exception errIn) 
        { 
            this.Current = docIn;
            this.Error = errIn;
        }
    }
}
