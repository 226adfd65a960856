using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Stores maintenance windows and finds the one that is running or coming next.
    /// </summary>
    public interface IMaintenanceService : IService
    {


        /// <summary>
        /// list the entries in the table maintenance
        /// </summary>
        List<MaintenanceEntry> List();

        /// <summary>
        /// forceRefresh reloads the entries instead of using cached ones.
        /// </summary>
        List<MaintenanceEntry> GetAll(bool forceRefresh);

        MaintenanceEntry Get(int id);

        /// <summary>
        /// Update or insert a entry
        /// </summary>
        /// <param name="entry"></param>
        void InsertOrUpdate(MaintenanceEntry entry);

        void Delete(MaintenanceEntry entry);

        /// <summary>
        /// Returns null when no maintenance is running; the overload only searches the given list.
        /// </summary>
        MaintenanceEntry GetCurrentMaintenanceIfAny();
        MaintenanceEntry GetCurrentMaintenanceIfAny(IEnumerable<MaintenanceEntry> inList);
        MaintenanceEntry GetUpcomingMaintenance();
    }
}
