using System;
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository interface for maintaining the database.
    /// </summary>
    public interface IDataBaseMaintenanceRepository : IRepository, IDisposable {
        /// <summary>
        /// Retrieves a list of index fragmentation objects.
        /// </summary>
        /// <returns></returns>
        IList<IndexFragmentation> GetIndexFragmentation();
        /// <summary>
        /// Retrieves the index fragmentation as a data table.
        /// </summary>
        /// <returns></returns>
        DataTable GetIndexFragmentationAsDataTable();
        /// <summary>
        /// Refreshes an index.
        /// </summary>
        void RefreshIndex(IndexFragmentation indexFragmentation, int timeoutInSeconds);
        /// <summary>
        /// Shrinks the database.
        /// </summary>
        void ShrinkDatabase();
        /// <summary>
        /// Tells the database to update all statistics.
        /// </summary>
        void UpdateDatabaseStatistics();
    }
}
