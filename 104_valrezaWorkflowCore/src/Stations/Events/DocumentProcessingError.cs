using System;

namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
	/// Document processing error informations
	/// </summary>
    /// <remarks></remarks>
	public class DocumentProcessingError
    {
        /// <summary>
        /// Event to notify about document processing errors
        /// </summary>
        public event EventHandler<DocumentProcessingErrorEventArgs> DocumentProcessingErrorEventToNotify;

        /// <summary>
        /// Raising the event and send to subribed observers
        /// </summary>
        /// <param name="args"></param>
        /// <remarks></remarks>
        public void FireEvent(DocumentProcessingErrorEventArgs args)
        {
            // Local copy so the null check and the invocation see the same delegate list even if
            // subscriptions change concurrently.
            EventHandler<DocumentProcessingErrorEventArgs> handler = DocumentProcessingErrorEventToNotify;
            if (handler != null)
            {
                // Not wrapped in try/catch, so a failing handler's exception reaches whoever fired
                // the error.
                handler(this, args);
            }
        }
    }
}
