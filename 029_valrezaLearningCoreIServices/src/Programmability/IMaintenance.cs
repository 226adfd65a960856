using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Cleanup of archive data and of the whole database.
    /// </summary>
    public interface IMaintenance
    {
        #region methods

        /// <summary>
        /// Cleans all tables and files which are related to archive data to keep only data of given data to 
        /// keep.
        /// </summary>
        /// <param name="daysToKeepData">Days to keep data.</param>
        void CleanupArchive(int daysToKeepData);

        /// <summary>
        /// Resets the complete database, not only the archive data.
        /// </summary>
        void RestCompleteDatabase();

        /// <summary>
        /// Deletes archive data older than the given date; the other overload takes a day count
        /// instead.
        /// </summary>
        void CleanupArchive(DateTime deleteDataBeforeThisDate);

        #endregion
    }
}
