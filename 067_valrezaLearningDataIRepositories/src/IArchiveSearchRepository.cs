using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository Interface for the ArchiveSearchService.
    /// </summary>
    public interface IArchiveSearchRepository : IRepository, IDisposable {
        /// <summary>
        /// Will return a list of archive ids based on a given full text search.
        /// Also requires a where condition on the documentmonitor table to
        /// retrieve the right documents from the database.
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="whereCondition"></param>
        /// <returns></returns>
        IList<string> GetArchiveIdsByFullText(string searchText, string whereCondition);

        /// <summary>
        /// This will return the archive ids that have not yet been fulltexted!
        /// </summary>
        /// <param name="maxDocuments">the max amount of documents to retrieve (0 = unlimited)</param>
        /// <returns></returns>
        IList<string> GetArchiveIdsWithoutFullText(int maxDocuments = 0);

        /// <summary>
        /// Sets the fulltext for a given document.
        /// </summary>
        /// <returns></returns>
        void SetFulltext(string archiveId, string fulltext);
    }
}
