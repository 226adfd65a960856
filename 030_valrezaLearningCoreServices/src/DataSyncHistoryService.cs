/*
 * Stores and reads the last successful sync date per client and data kind, each call in its own
 * unit of work. GetLastRun logs whether history was found and turns a missing value into
 * 1900-01-01, so callers always get a real lower bound.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.AF.Common.Logging;
    using valreza.AF.Core.Services;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities;
    using System;
    using valreza.AF.Data.UnitOfWork;

    public class DataSyncHistoryService: ServiceBase, IDataSyncHistoryService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataSyncHistoryService));

        public void SetSuccessfulRun(int clientId, string dataToSync, DateTime currentSyncDataDate)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                IDataSyncHistoryRepository repository = RepositoryFactory.Get<IDataSyncHistoryRepository>(unitOfWork);

                repository.SetSuccessfulRun(clientId, dataToSync, currentSyncDataDate);

                unitOfWork.Commit();
            }
        }

        public DateTime GetLastRun(int clientId, string dataToSync)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                IDataSyncHistoryRepository repository = RepositoryFactory.Get<IDataSyncHistoryRepository>(unitOfWork);

                DateTime lastRun = repository.GetLastRun(clientId, dataToSync);

                // The repository signals no history, or as the log text says disabled history,
                // with DateTime.MinValue.
                if (lastRun > DateTime.MinValue)
                    _log.InfoFormat("Use LastRun {0} for {1} at ClientId: {2}", lastRun.ToStringByDefaultFormat(), dataToSync, clientId);
                else
                    _log.InfoFormat("No History for {0} at ClientId: {1} found or disabled!", dataToSync, clientId);

                unitOfWork.Commit();

                // Example: a MinValue result becomes 1 Jan 1900, while any stored date passes
                // through unchanged. The > and == tests cover every value because MinValue is the
                // smallest DateTime.
                return lastRun == DateTime.MinValue ? new DateTime(1900, 1, 1) : lastRun;
            }
        }
    }
}
