using System;

namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// Station runtime event for station based informations
    /// </summary>
    public class WorkstationRuntimeActivity
    {
        /// <summary>
        /// Holds no state; the event is the only member subscribers use.
        /// </summary>
        public WorkstationRuntimeActivity()
        {
        }

        /// <summary>
        /// Event to notify about document processing
        /// </summary>
        public event EventHandler<StationRuntimeActivityEventArgs> StationRuntimeActivityEventToNotify;

        /// <summary>
        /// Raising the event and send to subribed observers
        /// </summary>
        /// <param name="args"></param>
        public void FireEvent(StationRuntimeActivityEventArgs args)
        {
            // Local copy guards against the list becoming null between the check and the call.
            EventHandler<StationRuntimeActivityEventArgs> handler = this.StationRuntimeActivityEventToNotify;

            if (handler != null)
            {
                // Exceptions from handlers are not caught here and reach the caller.
                handler(this, args);
            }
        }
    }
}
