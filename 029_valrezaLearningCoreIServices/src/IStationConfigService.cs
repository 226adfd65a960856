/*
 * Loads workflow station configuration for a workflow id string, and general settings as a
 * string-to-string dictionary.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Workflow.Core.Domain;

namespace valreza.Learning.Core.IServices
{
    public interface IStationConfigService : IService
    {
        WorkflowFullConfigData GetWorkflowStationConfigData(string wfid);
        Dictionary<string, string> LoadConfigSettings();        
    }
}
