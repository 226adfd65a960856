using System;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Log of documents keyed by archive id. InsertOrUpdate combines the existence check with the
    /// matching write, so callers do not need to call ExistsArchiveIdEntry first.
    /// </summary>
    public interface IPermanentDocumentLogRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Updates the given PermanentDocumentLog entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns></returns>
        int Update(PermanentDocumentLog entry);

        /// <summary>
        /// Inserts the given PermanentDocumentLog entry into the database.
        /// </summary>
        /// <param name="entry">The entry to insert.</param>
        void Insert(PermanentDocumentLog entry);

        /// <summary>
        /// Determines whether the supplieropoststockstatistic already contains an entry with the given archiveId.
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns>
        ///   <c>true</c> if [already contains document by archive identifier] [the specified archive identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool ExistsArchiveIdEntry(string archiveId);

        /// <summary>
        /// Inserts the or update.
        /// </summary>
        /// <param name="entry">The entry.</param>
        void InsertOrUpdate(PermanentDocumentLog entry);
    }
}
