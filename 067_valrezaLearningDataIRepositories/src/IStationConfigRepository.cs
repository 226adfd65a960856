using System;
using valreza.AF.Data.Repositories;
using valreza.Workflow.Core.Domain;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Reads workflow station configuration by workflow id string.
    /// </summary>
    public interface IStationConfigRepository : IRepository, IDisposable
    {
        /// <summary>
        /// gets workflow config for station
        /// </summary>
        /// <param name="wfid"></param>
        /// <returns></returns>
        WorkflowFullConfigData GetWorkflowStationConfigData(string wfid);
    }
}
