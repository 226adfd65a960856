/*
 * Relays station runtime errors to the eventing log through Rx subscriptions that the constructor
 * makes on the two source events. Activity notifications are subscribed but produce no output.
 * Each error becomes an AuxEventData record at Error severity, with an event id of the station id
 * times 1000 plus the error offset. The finalizer disposes both subscriptions.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using valreza.Workflow.Core;
using valreza.Workflow.Core.EventTracing;


namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// Eventprocessing for station runtime events. 
    /// Subscribe to runtime events to relay it to the eventing view.
    /// </summary>
    public class WorkstationRuntimeEventProcessor
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public WorkstationRuntimeEventProcessor(WorkstationRuntimeActivity activityEvent, WorkstationRuntimeError errorEvent)
        {
            // subscribe for station runtime events
            var activityListener = Observable.FromEventPattern<StationRuntimeActivityEventArgs>(
                ev => activityEvent.StationRuntimeActivityEventToNotify += ev,
                ev => activityEvent.StationRuntimeActivityEventToNotify -= ev);

            // Activity notifications are received and ignored, and nothing is reported for them.
            this.activityObserver = activityListener.Subscribe(
                evtParams => // do in event subscription
                {
                }, 
                ex =>
                { // error in observeable is caught internally
                }
                );

            var errorListener = Observable.FromEventPattern<StationRuntimeErrorEventArgs>(
                ev => errorEvent.StationRuntimeErrorEventToNotify += ev,
                ev => errorEvent.StationRuntimeErrorEventToNotify -= ev);

            this.errorObserver = errorListener.Subscribe(
                evtParams => // do in event subscription
                {
                    string statusData = "ERR";
                    // When there is an exception, its message is followed by AdditionalMessage in
                    // parentheses with no space, so "disk full" and "step 2" give "disk full(step
                    // 2)".
                    string message = evtParams.EventArgs.LastError != null ? evtParams.EventArgs.LastError.Message + "(" + evtParams.EventArgs.AdditionalMessage + ")" : evtParams.EventArgs.AdditionalMessage;

                    // Runtime errors carry no document, so both document id fields are empty
                    // strings.
                    var evtData = new AuxEventData(
                        evtParams.EventArgs.StationData.Id, 
                        evtParams.EventArgs.StationData.Name,
                        evtParams.EventArgs.StationData.ProcessingStep.ToString(), 
                        string.Empty,
                        string.Empty,
                        statusData, 
                        message);

                    // A non-numeric station id parses to 0, leaving only EVENTID_ERROR, while
                    // station "7" gives 7000 + EVENTID_ERROR.
                    int eventId = 0;
                    int.TryParse(evtParams.EventArgs.StationData.Id, out eventId);
                    eventId = (eventId * 1000) + EventIds.EVENTID_ERROR;

                    // write out to eventing eventlog
                    EventingSource.ReportEventWithData(TraceEventType.Error, eventId, evtData);
                }, 
                ex =>
                { // error in observeable is caught internally
                }
                );

        }
        /// <summary>
        /// This runs only at garbage collection, and disposing detaches the handlers from the
        /// source events.
        /// </summary>
        ~WorkstationRuntimeEventProcessor()
        {
            if (this.activityObserver != null)
            {
                this.activityObserver.Dispose();
            }

            if (this.errorObserver != null)
            {
                this.errorObserver.Dispose();
            }
        }

        private IDisposable activityObserver;
        private IDisposable errorObserver;
    }
}
