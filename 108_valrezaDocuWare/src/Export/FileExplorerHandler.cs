/*
 * Writes a document container to a temporary file for upload and removes that file afterwards.
 * GetFileInfoFromTempExport must run before DeleteFile, because it stores the FileInfo that
 * DeleteFile deletes and then clears.
 */
using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.DocuWare.Export
{
    internal class FileExplorerHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileExplorerHandler));
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        private Profile _profile;
        private DocumentContainer _documentContainer;
        private string _directoryName;
        private FileInfo _fileInfo;

        private string _barcode;
        private string _archiveId;


        public FileExplorerHandler(Profile profile, DocumentContainer documentContainer, string directoryName)
        {
            _profile = profile;
            _documentContainer = documentContainer;
            _directoryName = directoryName;

            // Archive id and barcode are kept only for WriteLog, which the export helper receives
            // as its log callback.
            _archiveId = documentContainer.Header.DocumentId.ToString() ?? "";
            _barcode = documentContainer.Barcode;
        }

        /// <summary>
        /// Creates the DocuwareTemp subfolder under the given directory if needed and lets
        /// DocumentFileExportHelper write the file there. Errors are logged, not thrown, and the
        /// method then returns the FileInfo stored earlier, which is null on a first call.
        /// </summary>
        internal FileInfo GetFileInfoFromTempExport()
        {
            var tempDocDirectoryExport = "DocuwareTemp";
            var directoryExport = System.IO.Path.Combine(_directoryName, tempDocDirectoryExport);

            try
            {
                if (!Directory.Exists(directoryExport))
                {
                    Directory.CreateDirectory(directoryExport);
                }

                var documentFileExportHelper = new DocumentFileExportHelper(_profile, _documentContainer);
                var filePathAndName = 
                    documentFileExportHelper.WriteDocument(directoryExport, WriteLog);
                    
                _fileInfo = new FileInfo(filePathAndName);
            }
            catch (Exception e)
            {
                _log.Error(e);
                _log.Error(
                    "Probleme bei dem Ermittlen des Dateinamens der Datei die temprär exportiert wird für den Upload an Docuware.");
            }

            return _fileInfo;
        }

        /// <summary>
        /// A missing FileInfo or file is thrown inside the try only to reach the logging catch, so
        /// this method never throws to its caller. After a successful delete the FileInfo is
        /// cleared, so a second call logs that it is absent.
        /// </summary>
        internal void DeleteFile()
        {
            var filename = "";
            try
            {
                if (_fileInfo == null)
                {
                    throw new Exception("Fileinfo ist nicht vorhanden");
                }

                filename = _fileInfo.FullName;
                if (File.Exists(_fileInfo.FullName))
                {
                    File.Delete(_fileInfo.FullName);
                    _fileInfo = null;
                }
                else
                {
                    throw new FileNotFoundException("Datei " + _fileInfo.FullName + " konnte nicht gefunden werden");
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                _log.Error("Probleme bei dem Löschen der Datei " + filename + ".");
            }
        }

        /// <summary>
        /// Sends the message with the fixed subject under the end-user mail category.
        /// </summary>
        protected static void SendMail(string message)
        {
            var service = Kernel.Instance.Get<IMailService>();
            service.SendMail("DocuWare Export", MailCategory.Enduser, message);
        }

        /// <summary>
        /// Inserts a log entry only when an archive id is set; otherwise nothing is written.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName,
                    "Docuware Export");
            }
        }
    }
}
