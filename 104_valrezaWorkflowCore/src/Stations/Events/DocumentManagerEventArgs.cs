namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// THis is the args for the event()s.
    /// </summary>
    public class DocumentManagerEventArgs : System.EventArgs
    {
        /// <summary>
        /// The document container the event refers to; settable, so a handler can replace it for
        /// later handlers.
        /// </summary>
        public DocumentContainer Current { get; set; } 
        /// <summary>
        /// Stores the container as given; null is not rejected.
        /// </summary>
        public DocumentManagerEventArgs(DocumentContainer docIn) => this.Current = docIn;
    }
}
