using System.Data;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services.Maintenance
{
    /// <summary>
    /// Index and statistics maintenance of the SQL Server database (the cleaner runs it after its
    /// cleanups, the admin tool on request).
    /// </summary>
    public class DataBaseMaintenanceService : ServiceBase.ServiceBase, IDataBaseMaintenanceService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataBaseMaintenanceService));

        // The same long timeout as the repository's shrink and statistics commands.
        private const int TimeoutInSeconds = 900;

        // Below this fragmentation an index is left alone unless the refresh is forced.
        private const decimal MinFragmentationInPercent = 10;

        public DataTable GetIndexFragmentationAsDataTable()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDataBaseMaintenanceRepository>(unitOfWork).GetIndexFragmentationAsDataTable();
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// Reorganizes or rebuilds every fragmented index (with force, also the slightly
        /// fragmented ones), then updates the statistics.
        /// </summary>
        public void RefreshIndexAndStatistics(bool force = false)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IDataBaseMaintenanceRepository>(unitOfWork);
                foreach (var indexFragmentation in repository.GetIndexFragmentation())
                {
                    if (force || indexFragmentation.FragmentationInPercent >= MinFragmentationInPercent)
                        repository.RefreshIndex(indexFragmentation, TimeoutInSeconds);
                    else
                        _log.DebugFormat("Skipped: {0}", indexFragmentation);
                }
                repository.UpdateDatabaseStatistics();
                unitOfWork.Commit();
            }
        }

        public void ShrinkDatabase()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDataBaseMaintenanceRepository>(unitOfWork).ShrinkDatabase();
                unitOfWork.Commit();
            }
        }

        public void UpdateDatabaseStatistics()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDataBaseMaintenanceRepository>(unitOfWork).UpdateDatabaseStatistics();
                unitOfWork.Commit();
            }
        }
    }
}
