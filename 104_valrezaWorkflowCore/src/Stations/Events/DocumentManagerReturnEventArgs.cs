/*
 * Carries the container, the remote call result and any exception from a document manager call,
 * for handlers of DocumentManagerCallAfter.
 */
namespace valreza.Workflow.Core.Stations.Events
{
	/// <summary>
	/// Event return Argument 
	/// Contains DocumentContainer
	/// </summary>
	public class DocumentManagerReturnEventArgs : System.EventArgs
    {
        public DocumentContainer Current { get; set; } 
    	public RemoteCallResult LastCallReturnValue { get; set; } 
        public System.Exception Error { get; set; }
        /// <summary>
        /// Nothing is checked, so each argument is stored as given, null included.
        /// </summary>
        public DocumentManagerReturnEventArgs(DocumentContainer docIn, RemoteCallResult callRetIn, System.Exception errIn)
        {
            this.Current = docIn;
            this.Error = errIn;
            this.LastCallReturnValue = callRetIn;
        }
    }
}
