/*
 * Repository contract storing and reading, per client id and sync-data key, the last successful
 * sync time.
 */
using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IDataSyncHistoryRepository : IRepository {
        void SetSuccessfulRun(int clientId,string dataToSync, DateTime lastSync);
        DateTime GetLastRun(int clientId,string dataToSync);
    }
}
