/*
 * Maps the workstation type of a processing step in the workflow configuration to the action type
 * used for time logging.
 */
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
        public TimeLogActionType Create(int processing, WorkflowFullConfigData config)
        {
            // Unknown is returned for any station type not listed below, for example Monitor or
            // Undefined.
            TimeLogActionType result = TimeLogActionType.Unknown;
            
            // The step number selects the station data from the full workflow configuration. Only
            // its Type decides the result.
            WorkstationConfigData stationData = config.GetConfigData(processing);
            
            switch (stationData.Type)
            {
                case StationType2.Input:
                    result = TimeLogActionType.Station_Input;
                    break;
                case StationType2.RemoteIndexing:
                    result = TimeLogActionType.Station_CustomInput;
                    break;
                case StationType2.Recognition:
                    result = TimeLogActionType.Station_Recognition;
                    break;
                case StationType2.Completion:
                    result = TimeLogActionType.Station_Completion;
                    break;
                case StationType2.Export:
                    result = TimeLogActionType.Station_Export;
                    break;
                case StationType2.Prüfung:
                    result = TimeLogActionType.Station_ExpertCompletion;
                    break;

                default:
                    // The warning names the processing step number, not the station type that was
                    // not matched.
                    _log.WarnFormat("Unsupported ProcessingStep: '{0}' for TimeLogActionType", processing);
                    break;
            }

            return result;
        }
    }
}
