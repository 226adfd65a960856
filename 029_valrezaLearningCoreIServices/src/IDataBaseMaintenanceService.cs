/*
 * Declares database upkeep: index fragmentation as a DataTable, an index and statistics refresh
 * that can be forced, shrinking, and statistics updates.
 */
using System.Data;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    public interface IDataBaseMaintenanceService : IService
    {
        DataTable GetIndexFragmentationAsDataTable();
        void RefreshIndexAndStatistics(bool force = false);
        void ShrinkDatabase();
        void UpdateDatabaseStatistics();
    }
}
