/*
 * Deletes a directory tree on a background task and logs any failure as a warning, so the caller
 * never waits and never sees an exception.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Core
{
    public static class DirectoryExtensions
    {
        readonly static ILog _log = LogManager.GetLogger(typeof(DirectoryExtensions));

        public static void DeleteDirectoryAsync(this string directory)
        {
            try
            {
                // StartNew returns at once and the returned task is discarded, so any error must
                // be caught inside DeleteWithNoError.
                System.Threading.Tasks.Task.Factory.StartNew(() => DeleteWithNoError(directory));
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        private static void DeleteWithNoError(string directory)
        {
            try
            {
                // A missing directory is a no-op, and the recursive flag also removes files and
                // subdirectories.
                if (Directory.Exists(directory)) Directory.Delete(directory, true);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }
    }
}
