/*
 * Writes workflow events to the Windows event log through one static TraceSource, whose listener
 * targets the source ProcessingWorkflow. AuxEventData holds station, step, document and status
 * text, and its ToString renders them as a small XML fragment. ReportEventWithData attaches the
 * event log listener on its first call and then hands the event type, id and data to TraceData.
 * The source, listener and first-run flag are static, so every caller in the process shares one
 * setup.
 */
using System;
using System.Diagnostics;

using valreza.AF.Common.Logging;
using System.Collections.Generic;

namespace valreza.Workflow.Core.EventTracing
{
    public class AuxEventData
    {
        public string StationName;
        public string StationId;
        public string Step;
        public string Status;
        public string DocId;
        public string DocName;
        public string InfoMessage;

        /// <summary>
        /// Every parameter defaults to an empty string. ToString calls Trim on each field, so a
        /// field set to null makes ToString throw NullReferenceException.
        /// </summary>
        public AuxEventData(string stationid = "", string station = "", string step = "", string docid = "", string docname = "", string status = "", string txt = "")
        {
            this.StationId = stationid;
            this.StationName = station;
            this.Step = step;
            this.DocName = docname;
            this.DocId = docid;
            this.Status = status;
            this.InfoMessage = txt;

        }
        public override string ToString()
        {
            // Trimmed values go between the tags as they are, and no characters are escaped.
            string s = "<ValrezaDocumentEventData>"
                + "<StationId>" + StationId.Trim() + "</StationId>"
                + "<Station>" + StationName.Trim() + "</Station>"
                + "<Step>" + Step.Trim() + "</Step>"
                + "<Docname>" + DocName.Trim() + "</Docname>"
                + "<Docid>" + DocId.Trim() + "</Docid>"
                + "<Status>" + Status.Trim() + "</Status>"
                + "<Info>" + InfoMessage.Trim() + "</Info>"
                + "</ValrezaDocumentEventData>";

            return s;
        }
    }

    public class EventingSource
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EventingSource));

        // ---------------------- Tracing an Windows Eventlog  -------------------------
        // ========================================================================

        protected static TraceSource _evt_source = new TraceSource("Valreza Processing Workflow Tracing Source", SourceLevels.All);
        /// <summary>
        /// The listener writes to the event log source "ProcessingWorkflow", the same name as
        /// VALREZA_EVENT_LOG_SOURCE_NAME.
        /// </summary>
        protected static EventLogTraceListener evtlog_listener = new EventLogTraceListener("ProcessingWorkflow");
        /// <summary>
        /// The first ReportEventWithData call clears this flag, so the listener setup runs only
        /// once.
        /// </summary>
        protected static bool firstrun = true;

        /// <summary>
        /// These are the log and per-station source names. VALREZA_EVENT_LOG_SOURCE_NAME equals the
        /// source given to the event log listener above.
        /// </summary>
        public const string VALREZA_EVENT_LOG_NAME = "Valreza";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME = "ProcessingWorkflow";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_INPUT = "WFInput";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_OCR = "WFOcr";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_RECOGNITION = "WFRecognition";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_COMPLETION = "WFCompletion";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_EXPORT = "WFExport";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_EXPERTCOMPLETION = "WFExpertCompletion";
        public const string VALREZA_EVENT_LOG_SOURCE_NAME_LEARNING = "WFLearning";

        public static void ReportEventLocally()
        {
        }

        public static void ReportEventWithProvider(DocumentProcesingState state)
        {
        }

        public static void ReportEventWithData(TraceEventType eventType, int eventId, AuxEventData eventData)
        {

            // An ObjectDisposedException is dropped with no log entry. Any other failure becomes a
            // warning, so the caller never sees an exception from event logging.
            try
            {
                if (firstrun)
                {
                    firstrun = false;
                    // This removes the listener named Default that a new TraceSource carries, so
                    // events reach only the event log listener.
                    _evt_source.Listeners.Remove("Default");
                    // The Contains check keeps the listener from being added twice to the shared
                    // source.
                    if (!_evt_source.Listeners.Contains(evtlog_listener))
                        _evt_source.Listeners.Add(evtlog_listener);

                }
                // With SourceLevels.All the source lets every event type through to its listeners.
                _evt_source.TraceData(eventType, eventId, eventData);
            }
            catch (ObjectDisposedException)
            { }
            catch (Exception e)
            {
                _log.Warn(string.Format("Windows Eventlog konnte nicht aktualisiert werden: {0}", e));
            }
        }

    }

}
