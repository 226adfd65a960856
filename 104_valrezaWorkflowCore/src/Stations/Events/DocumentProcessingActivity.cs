namespace valreza.Workflow.Core.Stations.Events
{
    using System;

    /// <summary>
    /// Document processing event for station based informations
    /// </summary>
    public class DocumentProcessingActivity
    {
        public DocumentProcessingActivity()
        {
        }

        /// <summary>
        /// Event to notify about document processing
        /// </summary>
        public event EventHandler<DocumentProcessingActivityEventArgs> DocumentProcessingActivityEventToNotify;

        /// <summary>
        /// Raising the event and send to subribed observers
        /// </summary>
        /// <param name="args"></param>
        public void FireEvent(DocumentProcessingActivityEventArgs args)
        {
            // Copies the delegate to a local first, so a handler unsubscribing on another thread
            // between the null check and the call cannot cause a null reference.
            EventHandler<DocumentProcessingActivityEventArgs> handler = this.DocumentProcessingActivityEventToNotify;

            // With no subscribers the event is silently dropped.
            if (handler != null)
            {
                // Handlers run on the caller's thread; an exception from one stops the rest and
                // reaches the caller of FireEvent.
                handler(this, args);
            }
        }
    }
}
