/*
 * Runs after the packages are exported: applies the configured post-file action to each input
 * file, then removes the package's temporary folder.
 */
using System;
using System.IO;
using valreza.AF.Common.Logging;

namespace valreza.Import
{
    /// <summary>
    /// Cleaning up.
    /// </summary>
    public class FilePackageCleaner
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FilePackageCleaner));

        /// <summary>
        /// Eigentlicher Cleanup-Vorgang.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="configuration"></param>
        public void Cleanup(FilePackage package, ImportConfiguration configuration)
        {
            //Post action files
            if (configuration.PostFileAction != null)
            {
                foreach (var file in package.Files)
                {
                    try
                    {
                        // Called once per file with a one-element list, so an exception for one
                        // file is logged and the remaining files are still processed.
                        configuration.PostFileAction.Execute(new System.Collections.Generic.List<string> { file.FileName });
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            
            //Löschung des temporären Ordners, in dem die Files abgelegt wurden.
            try
            {
                // Deletes recursively, taking converted copies and extracted archive contents with
                // it; the processor calls this only after every package is exported, because
                // ExportFiles point into this folder.
                Directory.Delete(package.TempPathForFiles, true);
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
