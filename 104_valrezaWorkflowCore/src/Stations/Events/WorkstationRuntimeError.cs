using System;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core.Stations.Events
{
	/// <summary>
	/// Station runtime error informations
	/// </summary>
	/// <remarks></remarks>
	public class WorkstationRuntimeError
    {
        /// <summary>
        /// Logger for exceptions thrown by error handlers, which are swallowed here.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkstationRuntimeError));


        public WorkstationRuntimeError()
        {
        }

        /// <summary>
        /// Event to notify about document processing errors
        /// </summary>
        public event EventHandler<StationRuntimeErrorEventArgs> StationRuntimeErrorEventToNotify;

        /// <summary>
        /// Raising the event and send to subribed observers
        /// </summary>
        /// <param name="args"></param>
        /// <remarks></remarks>
        public void FireEvent(StationRuntimeErrorEventArgs args)
        {
            // Unlike the other notifiers, a failing handler is logged and not rethrown, so
            // reporting an error can never itself throw to the caller.
            try
            {
                // Copied to a local so concurrent unsubscribe cannot null it after the check.
                EventHandler<StationRuntimeErrorEventArgs> handler = this.StationRuntimeErrorEventToNotify;

                if (handler != null)
                {
                    handler(this, args);
                }
            }
            catch (Exception ex)
            {
                // Later handlers in the invocation list are skipped once one throws.
                _log.Error(ex);
            }
        }
    }
}
