/*
 * Gives out the path of a TIFF file in a shared folder under the system temp path, caching one
 * name per instance until it is reset. The folder is created when an instance is built and deleted
 * as a whole on Dispose; because the path is static, disposing any instance removes the folder for
 * every instance.
 */
using valreza.AF.Common.Logging;
using System;
using System.IO;

namespace valreza.ImageViewer
{
    internal class TmpFileForViewerFactory : IDisposable
    {
        #region Fields

        private static readonly ILog _log;
        private static readonly string _tmpImageDirectory;
        private string _currentFileName = "";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Runs once per process and fixes the folder path that every instance shares.
        /// </summary>
        static TmpFileForViewerFactory()
        {
            _log = LogManager.GetLogger(typeof(TmpFileForViewerFactory));
            var tmp = Path.GetTempPath();
            _tmpImageDirectory = Path.Combine(tmp, "CaptureThis", "OCR_Images");
            _log.InfoFormat("Use {0} for TMP-IMAGES", _tmpImageDirectory);
        }

        public TmpFileForViewerFactory()
        {
            try
            {
                // A failure to create the folder is logged and rethrown, so no instance exists
                // without an attempt to create its folder.
                if (!Directory.Exists(_tmpImageDirectory)) Directory.CreateDirectory(_tmpImageDirectory);
            }
            catch (Exception ex)
            {
                _log.Fatal(ex);
                throw;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Clears the cached name first, so the result is always a new GUID-based path.
        /// </summary>
        public string GetNewTMPFile()
        {
            Delete();

            return GetCurrentOrNewTMPFile("");
        }

        /// <summary>
        /// archiveId only matters when no name is cached; otherwise the earlier path is returned
        /// unchanged.
        /// </summary>
        public string GetCurrentOrNewTMPFile(string archiveId)
        {
            if (string.IsNullOrEmpty(archiveId)) archiveId = Guid.NewGuid().ToString();

            if (string.IsNullOrEmpty(_currentFileName))
                CreateNewFileName(archiveId);

            return _currentFileName;
        }

        private void CreateNewFileName(string archiveId)
        {
            var f = Path.GetFileName(archiveId);
            // A four-character extension is stripped: "scan.pdf" becomes
            // "&lt;folder&gt;\scan_FromOCR.tif".
            if (archiveId.Length >= 4 && f.Length >= 4 && archiveId[archiveId.Length - 4].ToString() == ".")
                f = f.Substring(0, f.Length - 4);
            else f = Path.GetFileName(archiveId);
            _currentFileName = $"{_tmpImageDirectory}\\{f}_FromOCR.tif";
        }

        /// <summary>
        /// Only forgets the cached name; no file is removed from disk.
        /// </summary>
        public void Delete()
        {
            _currentFileName = "";
        }

        private void DeleteTMPFolder()
        {
            try
            {
                Directory.Delete(_tmpImageDirectory, true);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        public void Dispose()
        {
            DeleteTMPFolder();
        }

        #endregion Methods
    }
}
