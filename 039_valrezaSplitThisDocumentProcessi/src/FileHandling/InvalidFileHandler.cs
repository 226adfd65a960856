/*
 * Moves an import file that failed into the profile's error folder, replacing any file of the same
 * name there. It records the message and exception text in that folder's error log. Failures while
 * doing so are only logged, so the string overload never throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using valreza.BarcodeRecognition;
using valreza.SplitThis.DocumentProcessing.Profile;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.FileHandling
{
    /// <summary>
    /// Sets an import file that cannot be split aside into the profile's error folder and writes
    /// the reason into the error log there.
    /// </summary>
    public class InvalidFileHandler
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ProfileSettings _profile;

        public InvalidFileHandler(ProfileSettings profile)
        {
            _profile = profile;
        }

        public void Handle(string filePath, List<string> messages, Exception exception)
        {
            // The messages are joined one per line, so ["a", "b"] becomes two lines. A null list
            // throws in string.Join before the guarded overload runs.
            Handle(filePath, string.Join(Environment.NewLine, messages), exception);
        }

        public void Handle(string filePath, string message, Exception exception)
        {
            try
            {
                // A null or empty path, or a file that no longer exists, is skipped without a log
                // entry.
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return;
                }
                // Creates the error folder if needed and does nothing when it already exists.
                Directory.CreateDirectory(_profile.ErrorPath);
                var errorFile = Path.Combine(_profile.ErrorPath, Path.GetFileName(filePath));
                if (File.Exists(errorFile))
                {
                    // The old file is deleted first because File.Move fails when the target
                    // exists, so the newest failed file replaces it.
                    File.Delete(errorFile);
                }
                File.Move(filePath, errorFile);
                // When there is an exception, its message is appended to the given text after a
                // space.
                ErrorLogHelper.WriteErrorLog(_profile.ErrorPath, errorFile, exception == null ? message : message + " " + exception.Message);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
