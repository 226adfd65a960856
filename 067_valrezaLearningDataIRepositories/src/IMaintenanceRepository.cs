using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// IRepository interface for the maintenance entries.
    /// </summary>
    public interface IMaintenanceRepository : IRepository
    {
        /// <summary>
        /// Loads the list of maintenance entries
        /// </summary>
        /// <returns></returns>
        List<MaintenanceEntry> List();

        /// <summary>
        /// Retrieves a maintenanceEntry
        /// </summary>
        /// <param name="id">the id of the maintenanceEntry</param>
        /// <returns></returns>
        MaintenanceEntry Get(int id);

        /// <summary>
        /// Updates a maintenance entry
        /// </summary>
        /// <param name="entry">the maintenanceEntry to update</param>
        void Update(MaintenanceEntry entry);

        /// <summary>
        /// Inserts a maintenance entry
        /// </summary>
        /// <param name="entry">the entry to insert</param>
        void Insert(MaintenanceEntry entry);

        /// <summary>
        /// Deletes the given maintenance entry entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        void Delete(MaintenanceEntry entry);

        /// <summary>
        /// Deletes all entries.
        /// </summary>
        void DeleteAll();
    }
}
