/*
 * Reads station messages from the Windows event log named Valreza: each entry from the
 * ProcessingWorkflow source whose text parses as XML becomes a WorkstationMessage built from the
 * first Info, Docname, Docid, Status, Step and StationId elements. LoadXML turns entries that are
 * not XML into null so they are skipped. A station name or id narrows the result; any error stops
 * the read and returns what was collected so far.
 */
namespace valreza.Workflow.Admin.ObservationLayer
{
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valreza.Workflow.Admin.Actions;
using valreza.Workflow.Admin.Actions.Data;
using System.Xml.Linq;
using System.Linq;
using System.Xml;

using valreza.AF.Common.Logging;
using System.ServiceProcess;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core;

public class ObservationSystemQueries
{
    #region Public Methods

    private static readonly ILog _log = LogManager.GetLogger(typeof(ObservationSystemQueries));
    public ObservationSystemQueries()
    {
        
    }

    /// <summary>
    /// Get a list of messages from a workstation
    /// </summary>
    /// <param name="nameOrIdFromStation"></param>
    /// <returns></returns>
    public List<WorkstationMessage> GetStationMessages(string nameOrIdFromStation)
    {
        if (_log.IsDebugEnabled)_log.DebugFormat("GetStationMessages({0})", nameOrIdFromStation);
        var data = new List<WorkstationMessage>();
        try
        {
 
            var eventLogName = "Valreza";
            var eventSourceName = "ProcessingWorkflow";
            // EventLog.Exists checks the local computer; a missing log gives an empty list, logged
            // only as a warning.
            if (!EventLog.Exists(eventLogName))
            {
                _log.WarnFormat("No EventingSource with the logName {0} is installed", eventLogName);
                return data;
            }

            using (EventLog eventLog = new EventLog(eventLogName))
            {
                eventLog.Source = eventSourceName;
                var entries = eventLog.Entries;
                foreach (EventLogEntry evt in entries)
                {
                    //only read messages from the workflow event source
                    if (evt.Source != eventSourceName) continue;
                    XDocument xDoc = LoadXML(evt);
                    if (xDoc == null)
                    {
                        continue;
                    }
                    // Each query is deferred and runs over all descendants each time it is
                    // enumerated; element names are matched without a namespace, so namespaced
                    // elements are not found.
                    var infos = from node in xDoc.Descendants() where node.Name == "Info" select node.Value;
                    var stationnames = from node in xDoc.Descendants() where node.Name == "Station" select node.Value;
                    var stationids = from node in xDoc.Descendants() where node.Name == "StationId" select node.Value;
                    var docnames = from node in xDoc.Descendants() where node.Name == "Docname" select node.Value;
                    var docids = from node in xDoc.Descendants() where node.Name == "Docid" select node.Value;
                    var results = from node in xDoc.Descendants() where node.Name == "Status" select node.Value;
                    var steps = from node in xDoc.Descendants() where node.Name == "Step" select node.Value;
                    // A missing element leaves its property null; the timestamp uses the current
                    // culture's short date and long time formats, and the message id is the
                    // entry's Index within the log.
                    var m = new WorkstationMessage
                    {
                        MessageId = evt.Index.ToString(),//Int32
                        DocumentName = docnames.FirstOrDefault(),
                        MessageTimestamp = evt.TimeGenerated.ToShortDateString() + " " + evt.TimeGenerated.ToLongTimeString(),
                        MessageType = evt.EntryType.ToString(),
                        Message = infos.FirstOrDefault(),
                        Result = results.FirstOrDefault(),
                        StationId = stationids.FirstOrDefault(),
                        DocumentId = docids.FirstOrDefault(),
                        Step = steps.FirstOrDefault()
                    };
                    // A non-empty filter keeps the entry only if some StationId or Station element
                    // equals it exactly, compared case-sensitively; an empty or null filter keeps
                    // every parsed entry.
                    if (!string.IsNullOrEmpty(nameOrIdFromStation))
                    {
                        if (stationids.Contains(nameOrIdFromStation)
                            || stationnames.Contains(nameOrIdFromStation))
                        {
                            data.Add(m);
                        }
                    }
                    else
                    {
                        data.Add(m);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged, not rethrown; the list returned below then holds the entries
            // added before the error.
            if (_log.IsErrorEnabled) _log.Error("Fehler beim Lesen aus dem Eventlog",ex);
            
        }
        return data;
    }
    /// <summary>
    /// Returns the entry text as an XDocument, or null when it is not well-formed XML; only
    /// XmlException is caught, so other failures reach the caller's catch.
    /// </summary>
    private XDocument LoadXML(EventLogEntry evt)
    {
        if (evt == null) throw new ArgumentNullException("evt");
        XDocument xDoc = null;
        try
        {
            xDoc = XDocument.Parse(evt.Message);
        }
        catch (XmlException examlEx)
        {
            if (_log.IsWarnEnabled)
            {
                _log.WarnFormat("Die Eventnachricht hat ein unbekanntes Format. Das ist oft kein Fehler: diese Meldung kommt von einem Systemevent und ist nicht für die Anzeige in der Oberfläche gedacht. {0}", examlEx.Message);
            }
        }
        return xDoc;
    }

    #endregion
}
}
