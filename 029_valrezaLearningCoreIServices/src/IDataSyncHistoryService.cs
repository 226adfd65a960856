using System;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides functionality to get and set information about a successful run of data sync.
    /// </summary>
    public interface IDataSyncHistoryService : IService
    {
        /// <summary>
        /// Sets the date of the last successful sync run.
        /// </summary>
        /// <param name="clientId">Indicates the client for which the sync was run.</param>
        /// <param name="dataToSync">Indicates the data that is synched.</param>
        /// <param name="currentSyncDataDate">Indicates the time of the current sync.</param>
        void SetSuccessfulRun(int clientId, string dataToSync, DateTime currentSyncDataDate);

        /// <summary>
        /// Gets the time of the last sync run.
        /// </summary>
        /// <param name="clientId">Indicates the client for which to retrieve the last sync time.</param>
        /// <param name="dataToSync">Indicates the data to be synched.</param>
        /// <returns>Returns the time of the last sync.</returns>
        DateTime GetLastRun(int clientId, string dataToSync);
    }
}
