using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Workflow;
using valreza.Learning.Domain.Entities.Workflow;

namespace valreza.Learning.Core.IServices.HealthMonitor
{
    /// <summary>
    /// Station, document and space health checks, plus storage of active workstation configuration.
    /// </summary>
    public interface IHealthMonitorService : IService
    {
        /// <summary>
        /// Check if all needed stations are active or if their is a document error.
        /// </summary>
        /// <param name="settings">settings from health monitor workstation step</param>
        void CheckHealth(Dictionary<string, string> settings);

        /// <summary>
        /// Check if all needed stations are active or if their is a document error.
        /// </summary>
        /// <param name="healthMonitorSettings">List of settings</param>
        void CheckHealth(HealthMonitorSettings healthMonitorSettings);

        /// <summary>
        /// Check if all needed stations are active
        /// </summary>
        /// <param name="settings">settings from health monitor workstation step</param>
        void CheckStationsActive(Dictionary<string, string> settings);

        /// <summary>
        /// Check if document error is available
        /// </summary>
        /// <param name="settings">settings from health monitor workstation step</param>
        void CheckErrorDocuments(Dictionary<string, string> settings);

        /// <summary>
        /// Check if documents are too old
        /// </summary>
        /// <param name="settings">settings from health monitor workstation step</param>
        void CheckDocumentsTooOld(Dictionary<string, string> settings);

        /// <summary>
        /// The ActiveWorkstation CRUD methods below keep the data that the station checks read.
        /// </summary>
        void Insert(ActiveWorkstation station);

        void Delete(ActiveWorkstation station);

        void Update(ActiveWorkstation station);

        /// <summary>
        /// Workstation configurations can be looked up by processing step or by station id.
        /// </summary>
        List<ActiveWorkstation> GetWorkStationConfigsByProcessingStep(int processingStep);

        List<ActiveWorkstation> GetWorkStationConfigsByStationId(int stationId);

        /// <summary>
        /// Like the other dictionary-based checks, this takes the settings from the health monitor
        /// workstation step.
        /// </summary>
        void CheckStationsNotStarted(Dictionary<string, string> settings);

        void CheckSuspendedDocuments(Dictionary<string, string> settings);

        /// <summary>
        /// Unlike the void checks, the space checks return a bool result.
        /// </summary>
        bool CheckDiskSpaceError(Dictionary<string, string> settings);

        /// <summary>
        /// Returns health monitor settings as a datastructure from a profile. This data structure is easier to handle. 
        /// </summary>
        /// <param name="profile">Profile that settings should be converted from</param>
        /// <returns>The new datastructure containing the Healthmonitor settings. Stations need to be resolved from the database.</returns>
        HealthMonitorSettings GetHealthMonitorSettingsFromProfile(Profile profile);

        /// <summary>
        /// Resets every active workstation entry in one call, not only those for a single station.
        /// </summary>
        void ResetAllActiveWorkstations();

        /// <summary>
        /// Uses the structured HealthMonitorSettings rather than the raw dictionary.
        /// </summary>
        bool CheckDatabaseSpaceError(HealthMonitorSettings healthMonitorSettings);

        /// <summary>
        /// Writes the storage path for the workflow saved in healthmonitor settings, so it can be resolved when the dms systems are called to trigger bounce check.
        /// </summary>
        /// <param name="workflowName"></param>
        /// <param name="storagePath"></param>
        void SetStoragePath(string workflowName, string storagePath);

        /// <summary>
        /// Returns the storage path for the given workflow.
        /// </summary>
        /// <param name="workflowName"></param>
        /// <returns></returns>
        string GetStoragePath(string workflowName);
    }
}
