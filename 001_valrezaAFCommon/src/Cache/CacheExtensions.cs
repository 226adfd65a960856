/*
 * Resolves per-user folders under the roaming application data folder, creating each one on
 * demand. It also names a cache directory after a file's name and its current size in bytes. A
 * file whose size changes therefore maps to a new directory, while the old one stays on disk.
 */
using System;
using System.IO;

namespace valreza.AF.Common.Cache
{
    public static class CacheExtensions
    {
        /// <summary>
        /// returns the datafolder. Old eyecon-cache-folder consider using the subPath-Parameter;
        /// </summary>
        /// <remarks>Previously named GetCachePath()</remarks>
        /// <returns>the application data path</returns>
        [Obsolete("use GetApplicationDataPath()")]
        public static string GetCachePath()
        {
            // Delegates with no sub path, so callers get the base data folder, which is created if
            // it is absent.
            return GetApplicationDataPath();
        }

        /// <summary>
        /// returns the datafolder. Old eyecon-cache-folder consider using the subPath-Parameter;
        /// </summary>
        /// <remarks>Previously named GetCachePath()</remarks>
        /// <param name="subPath">if not given the base data folder will be returned</param>
        /// <returns>the application data path</returns>
        public static string GetApplicationDataPath(string subPath=null)
        {
            // The base folder is created before any sub path is handled, so it exists even when
            // only the base is requested.
            string path =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VALREZA GMBH");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // A null or empty sub path returns the base folder. Otherwise the sub folder is
            // combined with it and created as well.
            if(!string.IsNullOrEmpty(subPath))
            {
                path = Path.Combine(path, subPath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            return path;
        }


        /// <summary>
        /// Uses the bare file name as the short name, e.g. "C:\docs\invoice.pdf" of 2048 bytes
        /// gives "invoice_2048".
        /// </summary>
        public static string GetShortCacheFilename(this string filename)
        {
            string newShortName = Path.GetFileNameWithoutExtension(filename);
            return GetShortCacheFilename(filename, newShortName);
        }

        public static string GetShortCacheFilename(this string filename, string newShortName)
        {
            // The size is read at call time, so the same path yields a different name after the
            // file grows or shrinks.
            var size = GetFileSizeInBytes(filename);
            return string.Format("{0}_{1}", newShortName, size);
        }

        private static string GetFileSizeInBytes(string filename)
        {
            if (File.Exists(filename))
            {
                var information = new FileInfo(filename);
                return information.Length.ToString();
            }
            // A file that does not exist gets size "0", e.g. "invoice_0", so no exception is
            // raised for a missing file.
            return "0";
        }

        public static string GetCacheFileDirectory(this string fileName, bool createDir)
        {
            return fileName.GetCacheFileDirectory(createDir, string.Empty);
        }

        public static string GetCacheFileDirectory(this string fileName, bool createDir, string newShortName)
        {
            // Calls the obsolete helper, which still resolves to the base application data folder.
            string cachePath = GetCachePath();

            // A null, empty or whitespace short name falls back to the file's own name without
            // extension.
            string shortFileName = string.IsNullOrWhiteSpace(newShortName) ? fileName.GetShortCacheFilename()
                                       : fileName.GetShortCacheFilename(newShortName);
            string cacheFileDirectory = Path.Combine(cachePath, shortFileName);
            // The non-short-circuit & evaluates both sides. The directory is created only when
            // createDir is true, and the path is returned either way.
            if (!Directory.Exists(cacheFileDirectory) & createDir)
            {
                Directory.CreateDirectory(cacheFileDirectory);
            }
            return cacheFileDirectory;
        }
    }
}
