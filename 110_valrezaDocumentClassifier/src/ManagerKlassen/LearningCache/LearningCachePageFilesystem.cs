/*
 * Stores and loads LearningCachePage records as binary files in a document's cache directory, one
 * file per page. The name of that file is built the same way for writing and reading, so a record
 * written by AddLearningCachePage is found again by GetLearningCachePage for the same file and
 * page.
 */
using System;
using System.IO;
using valreza.AF.Common.Cache;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Serialization;

namespace valreza.DocumentClassifier.ManagerKlassen.LearningCache
{
    /// <summary>
    /// Dateisystem Kommunikation für einen LearningCache
    /// </summary>
    [Serializable]
    public class LearningCachePageFilesystem : ILearningCacheCommunication
    {
        /// <summary>
        /// fügt einen LearningCache hinzu
        /// </summary>
        /// <param name="page">der LearningCache</param>
        public void AddLearningCachePage(LearningCachePage page)
        {
            // Example: page 3 gives the cache directory of the xml name followed by
            // "\LearningPageCache3". File and Page must both be set on the record.
            string cacheFile = page.File.GetNewFileName("xml").GetCacheFileDirectory(false) +
                               @"\LearningPageCache" + page.Page.ToString();
            BinarySerializer.Serialize(page, cacheFile);
        }

        /// <summary>
        /// Liest LearningCache ein
        /// </summary>
        /// <param name="fileName">Datei</param>
        /// <param name="page">Seite</param>
        /// <returns>gecachter Learning Cache</returns>
        public LearningCachePage GetLearningCachePage(string fileName, int page)
        {
            string newFileName = fileName.GetNewFileName("xml");
            string cacheFile = newFileName.GetCacheFileDirectory(false) + @"\LearningPageCache" + page.ToString();
            // Returns null when no record exists for that page. A found file is deserialized
            // without checking its File or Page.
            if (File.Exists(cacheFile))
            {
                return BinarySerializer.Deserialize<LearningCachePage>(cacheFile);
            }
            return null;
        }
    }
}
