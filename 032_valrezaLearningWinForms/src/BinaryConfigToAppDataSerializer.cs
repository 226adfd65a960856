/*
 * Saves and loads one object of a reference type T as a binary file in the application's app-data
 * folder, keyed by a context string. Save and Load both turn the context into the same file path,
 * so a value saved under a context is read back by loading that context. Both log exceptions and
 * do not rethrow them.
 */
using System;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;

namespace valreza.Learning.WinForms
{
    public static class BinaryConfigToAppDataSerializer<T> where T : class
    {
        #region ClassVariables

        private static readonly ILog _log = LogManager.GetLogger(typeof(BinaryConfigToAppDataSerializer<T>));

        #endregion ClassVariables

        /// <summary>
        /// Passes the context through RemoveSpecialCharsAndWhitespaces, then places it in the
        /// app-data folder with a ".bin" extension.
        /// </summary>
        private static string GetFileNameForContext(string context)
        {
            string safeFileName = context.RemoveSpecialCharsAndWhitespaces();
            string parentDir = CaptureThisPathHelper.GetAppDataPath();
            string binFileName = Path.Combine(parentDir, safeFileName + ".bin");
            return binFileName;
        }

        public static T Load(string context)
        {
            // Because T is a class, this is null, so callers get null when the file is missing or
            // cannot be deserialized.
            var result = default(T);

            string fileName = GetFileNameForContext(context);
            if (File.Exists(fileName))
            {
                try
                {
                    result = BinarySerializer.Deserialize<T>(fileName);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return result;
        }

        public static void Save(string context, T saveDocumentsPath)
        {
            string fileName = GetFileNameForContext(context);
            try
            {
                // A failed write is only logged, so the caller cannot tell whether the save
                // succeeded.
                BinarySerializer.Serialize(saveDocumentsPath, fileName);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
