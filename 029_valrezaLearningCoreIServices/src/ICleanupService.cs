/*
 * Declares cleanup jobs: clearing the file cache and temp directory with a bool result, removing
 * documents older than a cut-off, per-archive database cleanup, local caches, custom cleanup and
 * old-record purges.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    public interface ICleanupService : IService
    {
        bool ClearFileCache();
        bool ClearTempDirectory();
        /// <summary>
        /// The removed archive ids come back through the out list.
        /// </summary>
        void Cleanup(DateTime deleteOlderThanDateTime, out List<string> deletedArchiveIds);
        void CleanupInDB(string archiveId);
        string GetDocumentPath(string archiveId);
        void ClearLocalCaches(DateTime keepNewerThanDate);
        void RunCustomCleanup();
        void CleanupOldRecognitionResults();
        void CleanupOldTrainingMonitorStatistics();
        void CleanupOldAttachedFormats();
    }
}
