using System;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.AF.Common.Logging;
using valreza.AF.Common;

namespace valreza.Workflow.Supervisor
{
    public class TimeLogActionTypeConverter
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(TimeLogActionTypeConverter));
        /// <summary>
        /// Maps the station type of the given processing step to a time log action; any other type
        /// gives Undefined.
        /// </summary>
        public TimeLogActionType Create(int processing, WorkflowFullConfigData config)
        {
            TimeLogActionType result = TimeLogActionType.Undefined;
            
            // The config must contain the step; a null result would throw on reading its Type.
            WorkstationConfigData stationData = config.GetConfigData(processing);
            
            switch (stationData.Type)
            {
                case StationType2.ScanningStation:
                    result = TimeLogActionType.Scanning;
                    break;
                case StationType2.IndexingStation:
                    result = TimeLogActionType.Indexing;
                    break;
                case StationType2.ExtractionStation:
                    result = TimeLogActionType.Extraction;
                    break;
                case StationType2.VerificationStation:
                    result = TimeLogActionType.Verification;
                    break;
                case StationType2.ExportStation:
                    result = TimeLogActionType.Export;
                    break;
                case StationType2.QuickIndicationStation:
                    result = TimeLogActionType.QuickIndication;
                    break;

                default:
                    // Logs the step number, not the station type, so the warning shows which step
                    // was unsupported.
                    _log.WarnFormat("Unsupported ProcessingStep: '{0}' for TimeLogActionType", processing);
                    break;
            }

            return result;
        }
    }
}
