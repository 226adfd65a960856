namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// This is the args for the events.
    /// </summary>
    public class ProcessingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries no data; handlers only learn that a processing phase began or ended.
        /// </summary>
        public ProcessingEventArgs()
        {
        }
    }
}
