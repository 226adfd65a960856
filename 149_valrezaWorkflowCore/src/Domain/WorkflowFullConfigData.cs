using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Workflow.Core.Domain
{
    /// <summary>
    /// All stations of a workflow, grouped by processing step (several stations may share a step).
    /// </summary>
    [Serializable]
    public class WorkflowFullConfigData
    {
        public string Id { get; set; }
        public Dictionary<int, List<WorkstationConfigData>> ProcessingConfigDataByStep { get; set; }

        /// <summary>
        /// First station of the step, or null.
        /// </summary>
        public WorkstationConfigData GetConfigData(int processingStep)
        {
            List<WorkstationConfigData> stations;
            if (ProcessingConfigDataByStep == null || !ProcessingConfigDataByStep.TryGetValue(processingStep, out stations)) return null;
            return stations.FirstOrDefault();
        }

        /// <summary>
        /// First station of the given type, or null.
        /// </summary>
        public WorkstationConfigData GetConfigData(StationType2 stationType)
        {
            if (ProcessingConfigDataByStep == null) return null;
            return ProcessingConfigDataByStep.Values.SelectMany(x => x).FirstOrDefault(x => x.Type == stationType);
        }

        /// <summary>
        /// The station of the given name, or null.
        /// </summary>
        public WorkstationConfigData GetConfigData(string stationName)
        {
            if (ProcessingConfigDataByStep == null) return null;
            return ProcessingConfigDataByStep.Values.SelectMany(x => x).FirstOrDefault(x => x.Name == stationName);
        }
    }
}
