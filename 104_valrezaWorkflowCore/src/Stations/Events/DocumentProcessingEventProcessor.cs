/*
 * Turns document processing activity and error events into eventing log entries. The constructor
 * wraps each source event as an Rx observable and subscribes once. Each notification is mapped to
 * an AuxEventData record and an event id built from the numeric station id plus a severity offset,
 * then passed to EventingSource.ReportEventWithData. Both subscriptions stay in fields until the
 * finalizer disposes them.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Linq;
using valreza.Workflow.Core;
using valreza.Workflow.Core.EventTracing;


namespace valreza.Workflow.Core.Stations.Events
{
    /// <summary>
    /// Eventprocessing for document processing events. Subscribes for document processing events
    /// to relay them to the eventing view
    /// </summary>
    public class DocumentProcessingEventProcessor
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public DocumentProcessingEventProcessor(DocumentProcessingActivity activityEvent, DocumentProcessingError errorEvent)
        {
            // subscribe for document processing events
            var activityListener = Observable.FromEventPattern<DocumentProcessingActivityEventArgs>(
                ev => activityEvent.DocumentProcessingActivityEventToNotify += ev,
                ev => activityEvent.DocumentProcessingActivityEventToNotify -= ev);

            // Activity becomes an Information entry, or a Warning entry when the state is neither
            // Success nor Skip. The empty error callback discards any OnError.
            this.activityObserver = activityListener.Subscribe(
                evtParams => // do in event subscription
                {
                    // Only Success maps to "OK", so Skip is written as "Nicht OK" although it
                    // still logs at Information severity.
                    string statusData = evtParams.EventArgs.StatusData.CurrentProcessingState == CommandOrActionResult.Success ? "OK" : "Nicht OK";
                    // The document id fills two separate fields of the record.
                    var evtData = new AuxEventData(
                        evtParams.EventArgs.StationData.Id, 
                        evtParams.EventArgs.StationData.Name,
                        evtParams.EventArgs.StationData.ProcessingStep.ToString(), 
                        evtParams.EventArgs.DocumentData.Header.DocumentId.ToString(), 
                        evtParams.EventArgs.DocumentData.Header.DocumentId.ToString(),
                        statusData, 
                        evtParams.EventArgs.AdditionalMessage);

                    // The event id is the station id times 1000 plus a severity offset, so station
                    // "12" gives 12000 + EVENTID_INFO. A station id that is not a whole number
                    // leaves eventId at 0, leaving only the offset.
                    int eventId = 0;
                    int.TryParse(evtParams.EventArgs.StationData.Id, out eventId);
                    eventId = (eventId * 1000) + EventIds.EVENTID_INFO;
                    TraceEventType evtSeverity = TraceEventType.Information;

                    // status data not ok??
                    if (evtParams.EventArgs.StatusData.CurrentProcessingState != CommandOrActionResult.Success &&
                        evtParams.EventArgs.StatusData.CurrentProcessingState != CommandOrActionResult.Skip)
                    {
                        evtSeverity = TraceEventType.Warning;
                        // This swaps the info offset for the warning offset and keeps the station
                        // block.
                        eventId = eventId - EventIds.EVENTID_INFO + EventIds.EVENTID_WARNING;
                    }

                    // write out to eventing eventlog
                    EventingSource.ReportEventWithData(evtSeverity, eventId, evtData);
                }, 
                ex =>
                    { // error in observeable is caught internally
                    }
                );

            var errorListener = Observable.FromEventPattern<DocumentProcessingErrorEventArgs>(
                ev => errorEvent.DocumentProcessingErrorEventToNotify += ev,
                ev => errorEvent.DocumentProcessingErrorEventToNotify -= ev);

            this.errorObserver = errorListener.Subscribe(
                evtParams => // do in event subscription
                {
                    string statusData = "ERR";
                    // An attached exception's message wins, and AdditionalMessage is used only
                    // when LastError is null.
                    string message = evtParams.EventArgs.LastError != null ? evtParams.EventArgs.LastError.Message : evtParams.EventArgs.AdditionalMessage;

                    var evtData = new AuxEventData(
                        evtParams.EventArgs.StationData.Id, 
                        evtParams.EventArgs.StationData.Name,
                        evtParams.EventArgs.StationData.ProcessingStep.ToString(), 
                        evtParams.EventArgs.DocumentData.Header.DocumentId.ToString(),
                        evtParams.EventArgs.DocumentData.Header.DocumentId.ToString(),
                        statusData, 
                        message);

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
        /// Disposing a subscription runs its remove lambda, which detaches the handler from the
        /// source event. This happens only when the garbage collector finalizes the processor.
        /// </summary>
        ~DocumentProcessingEventProcessor()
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

        /// <summary>
        /// These handles are kept only so the finalizer can end the subscriptions.
        /// </summary>
        private IDisposable activityObserver;
        private IDisposable errorObserver;
    }
}
