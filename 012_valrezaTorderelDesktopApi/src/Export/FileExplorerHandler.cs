/*
 * Writes a document container to a temporary subfolder of a given directory through
 * DocumentFileExportHelper, then deletes that file again later. GetFileInfoFromTempExport must run
 * before DeleteFile, because the written file's FileInfo is kept in a field that DeleteFile reads.
 * Calling DeleteFile first only logs an error. The profile, the container and the target directory
 * are fixed at construction, so one instance serves one export.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.IO;

namespace valreza.TorderelDesktopApi.Export
{
    internal class FileExplorerHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileExplorerHandler));

        /// <summary>
        /// Resolved from the IoC kernel when the instance is created, so a missing ILogService
        /// binding makes construction fail.
        /// </summary>
        private readonly ILogService _logService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();

        private Profile _profile;

        private DocumentContainer _documentContainer;

        private string _directoryName;

        /// <summary>
        /// Set only by GetFileInfoFromTempExport and consumed by DeleteFile.
        /// </summary>
        private FileInfo _fileInfo;
        private string _barcode;
        private string _archiveId;

        public FileExplorerHandler(Profile profile, DocumentContainer documentContainer, string directoryName)
        {
            _profile = profile;
            _documentContainer = documentContainer;
            _directoryName = directoryName;
        }

        /// <summary>
        /// Export und den Datevordner ist Aufrufer zuständig (temp.pdf) wird immer überschrieben
        /// </summary>
        internal FileInfo GetFileInfoFromTempExport()
        {
            var tempExport = "TorderelTempExport";
            // Every call writes into the same TorderelTempExport subfolder, so a second export
            // overwrites the file from the first one.
            var docuwareTempExportFullPath = Path.Combine(_directoryName, tempExport);
            try
            {
                // The folder is created only if it is missing. CreateDirectory also creates any
                // missing parent folders of _directoryName.
                if (!Directory.Exists(docuwareTempExportFullPath))
                {
                    Directory.CreateDirectory(docuwareTempExportFullPath);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Problem beim Erstellen des temporären Exportordners " + docuwareTempExportFullPath + ".");
                _log.Error(ex);
                // The path is logged and the original exception rethrown, so the caller's export
                // stops here.
                throw;
            }


            try
            {
                var exporter = new DocumentFileExportHelper(_profile, _documentContainer);
                // WriteLog is passed as the helper's logging callback. The returned path is stored
                // for DeleteFile.
                var tempPdf = exporter.WriteDocument(docuwareTempExportFullPath, WriteLog, (DocumentContainerFile)null, false);
                _fileInfo = new FileInfo(tempPdf);
                // A path that does not exist after writing counts as a failed export. The catch
                // below logs it and rethrows it.
                if (!_fileInfo.Exists)
                {
                    throw new OperationCanceledException("File " + tempPdf + " is not created!");
                }

            }
            catch (Exception ex)
            {
                _log.Error("Probleme beim Ermittlen des Namens der Datei die temprär exportiert wird für den Upload an Docuware.");
                _log.Error("docuwareTempExportFullPath " + docuwareTempExportFullPath);
                _log.Error(ex);
                throw;
            }
            return _fileInfo;
        }


        /// <summary>
        /// Never throws. A missing FileInfo or an already removed file raises an exception only to
        /// reach the shared catch, where it is logged.
        /// </summary>
        internal void DeleteFile()
        {
            var temp = "";
            try
            {
                if (_fileInfo == null) { throw new Exception("Fileinfo ist nicht vorhanden. Diese sollte vom Upload noch vorhanden sein"); }
                // Copied into temp so the catch can name the path; temp stays empty when _fileInfo
                // was null.
                temp = _fileInfo.FullName;
                if (System.IO.File.Exists(_fileInfo.FullName))
                {
                    System.IO.File.Delete(_fileInfo.FullName);
                    _log.Debug(_fileInfo.FullName + " erfolgreich gelöscht");
                }
                else
                {

                    throw new FileNotFoundException("Datei " + temp + " konnte nicht gefunden werden");

                }
            }
            catch (Exception ex)
            {
                _log.Error("Probleme beim löschen der Datei " + temp + ".");
                _log.Error(ex);
            }
        }


        protected void WriteLog(string message, string logtype = "Info")
        {
            // Messages reach the log service only when an archive ID is set; otherwise they are
            // dropped.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Docuware Export");
            }
        }
    }
}
