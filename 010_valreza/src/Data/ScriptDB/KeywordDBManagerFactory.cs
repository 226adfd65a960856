/*
 * Keeps one KeywordDBManager per database file path in a static dictionary, so every caller that
 * asks for the same file shares one instance and its cached tables. Both GetManager overloads
 * create the manager on first request and return null if anything throws, including a null path
 * from GetFilename. ReloadManager disposes and evicts the cached instance, dropping its
 * uncommitted changes, before opening a new one. ManagerExists checks only whether the file exists
 * on disk.
 */
using System.IO;
using System.Collections.Generic;
using valreza.Data;

namespace valreza.Data.ScriptDB
{
    public static class KeywordDBManagerFactory
    {
        /// <summary>
        /// Uses the default string comparer, which is case-sensitive, so paths that differ only in
        /// letter case get separate managers.
        /// </summary>
        static internal Dictionary<string, KeywordDBManager> managers = new Dictionary<string, KeywordDBManager>();
        public static KeywordDBManager ReloadManager(string fileName)
        {
            if (managers.ContainsKey(fileName))
            {
                managers[fileName].Dispose();
                managers.Remove(fileName);
                return GetManager(fileName);
            }
            return GetManager(fileName);
        }
        public static KeywordDBManager GetManager(string fileName)
        {
            try
            {
                if (!managers.ContainsKey(fileName))
                    managers.Add(fileName, new KeywordDBManager(fileName));
                return managers[fileName];
            }
            catch { return null; }
        }
        public static KeywordDBManager GetManager(string applicationName, string scriptPath)
        {
            try
            {
                if (!managers.ContainsKey(KeywordDBManager.GetFilename(applicationName, scriptPath)))
                    managers.Add(KeywordDBManager.GetFilename(applicationName, scriptPath), new KeywordDBManager(applicationName, scriptPath));
                return managers[KeywordDBManager.GetFilename(applicationName, scriptPath)];
            }
            catch { return null; }
        }
        public static string GetFilename(string applicationName, string scriptPath)
        {
            return KeywordDBManager.GetFilename(applicationName, scriptPath);
        }
        public static bool ManagerExists(string applicationName, string scriptPath)
        {
            if (File.Exists(KeywordDBManager.GetFilename(applicationName, scriptPath)))
                return true;
            return false;
        }
    }
}
