/*
 * Provides one MultiPageResultReader per archive ID and keeps it in the shared
 * EntityCache.OcrResults, so later calls for the same archive reuse it. GetMultiPage for a
 * learning file tries three sources in turn: OCR results stored through IOcrFileService when the
 * profile keeps OCR files, then a reader built from the file's OCR destination paths, then one
 * built from its OCR directory. Every method takes the lock on the cache object first and then a
 * private per-instance lock, always in that order. The cache key is the archive ID alone, so
 * whichever source fills an entry first is what all later calls receive until ClearCache runs.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Data.Cache.Cache;

namespace valreza.Learning.Core.Services
{
    public class MultiPageService : valreza.Learning.Core.ServiceBase.ServiceBase, IMultiPageService
    {
        #region Fields
        /// <summary>
        /// Taken after the lock on the shared cache object, never before it, so lock order stays
        /// the same in every method.
        /// </summary>
        private readonly object _lockEntityCacheOcrResults = new object();
        #endregion Fields

        #region Methods
        public MultiPageResultReader GetMultiPageFromCache(string archiveId, string ocrFile = null)
        {
            if (archiveId == null) throw new ArgumentNullException("archiveId");
            // Without an explicit OCR file, the archive ID itself is passed to the reader as its
            // file argument.
            if (string.IsNullOrEmpty(ocrFile)) ocrFile = archiveId;

            lock (this.EntityCache.OcrResults)
            {
                lock (_lockEntityCacheOcrResults)
                {
                    if (!this.EntityCache.OcrResults.ContainsKey(archiveId))
                    {
                        // Creates the reader only on a miss. An existing entry is returned even if
                        // it was built from other files.
                        this.EntityCache.OcrResults.AddOrReplace(archiveId, new MultiPageResultReader(ocrFile));
                    }

                    var current = this.EntityCache.OcrResults[archiveId];
                    return current;
                }
            }
        }

        public MultiPageResultReader GetMultiPage(string archiveId, List<string> ocrFiles, Profile profile)
        {
            if (archiveId == null) throw new ArgumentNullException("archiveId");
            if (ocrFiles == null) throw new ArgumentNullException("ocrFiles");
            // An empty list also throws ArgumentNullException, with the message text standing in
            // for the parameter name.
            if (ocrFiles.Count == 0) throw new ArgumentNullException("ocrFiles count = 0");
            if (profile == null) throw new ArgumentNullException("profile");

            lock (this.EntityCache.OcrResults)
            {
                lock (_lockEntityCacheOcrResults)
                {
                    MultiPageResultReader multipage;
                    if (this.EntityCache.OcrResults.ContainsKey(archiveId))
                    {
                        multipage = this.EntityCache.OcrResults[archiveId];
                    }
                    else
                    {
                        multipage = new MultiPageResultReader();
                        multipage.OcrPlugin = profile.OcrPlugin;

                        // Files get page numbers 1, 2, 3 in list order, so the list order sets the
                        // page order.
                        int count = 1;

                        foreach (var path in ocrFiles)
                        {
                            multipage.AddPages(path, count, 1200);
                            count++;
                        }
                        this.EntityCache.OcrResults.AddOrReplace(archiveId, multipage);
                    }

                    return multipage;
                }
            }
        }

        public void ClearCache()
        {
            lock (this.EntityCache.OcrResults)
            {
                lock (_lockEntityCacheOcrResults)
                {
                    ((ICacheContainer)this.EntityCache.OcrResults).Clear();
                }
            }
        }

        public MultiPageResultReader GetMultiPage(LearningFile learningFile, Profile profile)
        {
            if (learningFile == null) throw new ArgumentNullException("learningFile");
            if (profile == null) throw new ArgumentNullException("profile");

            MultiPageResultReader result = null;

            string archiveId = learningFile.ArchiveId;
            OcrType ocrType = profile.GetOcrType();

            // Stored OCR results are tried only when the profile keeps OCR files. They are tried
            // first because they may already be cached.
            if (profile.StoreOcrFiles)
            {
                result = GetMultipage(archiveId, ocrType);
            }

            if (result == null)
            {
                if (learningFile.OcrDestinationPaths != null && learningFile.OcrDestinationPaths.Count > 0)
                {
                    // This call never returns null. Once destination paths exist, the directory
                    // fallback below is not reached.
                    result = GetMultiPage(archiveId, learningFile.OcrDestinationPaths, profile);
                }

                if (result == null && !string.IsNullOrEmpty(learningFile.OcrFileDirectoryPath))
                {
                    result = GetMultiPageFromCache(archiveId, learningFile.OcrFileDirectoryPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Cache lookup backed by IOcrFileService. A null result is not stored, so the next call
        /// asks the service again.
        /// </summary>
        private MultiPageResultReader GetMultipage(string archiveId, OcrType ocrType)
        {
            lock (this.EntityCache.OcrResults)
            {
                lock (_lockEntityCacheOcrResults)
                {
                    MultiPageResultReader result;
                    if (this.EntityCache.OcrResults.ContainsKey(archiveId))
                    {
                        result = this.EntityCache.OcrResults[archiveId];
                    }
                    else
                    {
                        IOcrFileService ocrFileService = this.ServiceFactory.Get<IOcrFileService>();
                        result = ocrFileService.GetMultipage(archiveId, ocrType);

                        if (result != null)
                        {
                            EntityCache.OcrResults.AddOrReplace(archiveId, result);
                        }
                    }
                    return result;
                }
            }
        }
        #endregion Methods
    }
}
