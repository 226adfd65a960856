/*
 * Exports one document container as a single PDF plus a small text index file into a per-client
 * subfolder of the export directory, then tells the caller to skip the normal export. The barcode
 * names both files. It is taken from the container's "Barcode" field, or from the container's own
 * barcode when that field is blank. The client's external number names the subfolder. Process
 * stores the archive id and barcode in instance fields before anything is logged, because WriteLog
 * reads them and writes nothing while the barcode is empty.
 */
using System;
using System.Linq;
using System.IO;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using ImportExport = valreza.ImportExport.DocumentContainerExport;


using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;

namespace syvevio
{
    [Programmability("Projekt spezifischer Export für SyveVio", 999999)]
    public class ExportToSyveVioDMS : IPreExportFileProcessing
    {
        /// <summary>
        /// Errors are logged and rethrown, so skipNormalExport is only set to true when the whole
        /// export finished.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");

            var doc = documentContainer as valreza.Workflow.Core.DocumentContainer;
            if (doc == null) throw new ArgumentException("documentContainer");

            try
            {
                _archiveId = doc.Header.DocumentId.ToString();
                _barcode = GetBarcode(doc);

                IClientService _clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var client = _clientService.Get(doc.Header.ClientId);
                // With no client found the number is empty and Path.Combine leaves the directory
                // unchanged, so the files land directly in the export directory.
                var clientNr = client != null ? client.ExternalNumber : "";

                var baseDirectory = directoryName;
                directoryName = Path.Combine(directoryName, clientNr);

                // Example: directory "D:\Export", client number "4711", barcode "AB12" gives
                // "D:\Export\4711\AB12.pdf".
                var filePath = Path.Combine(directoryName, _barcode + ".pdf");
                // The containment check runs before any directory is created, so a barcode holding
                // ".." or a rooted path makes nothing on disk outside the export directory.
                if (!IsInsideDirectory(baseDirectory, filePath))
                    throw new InvalidOperationException("Ungültiger Exportpfad für Barcode: " + _barcode);

                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);

                // The index file sits next to the PDF with the same name, e.g. "AB12.txt", and
                // holds only the barcode text.
                var idxfilePath = Path.ChangeExtension(filePath, ".txt");

                // delete old idx file in export directory if exists (from a re-import!)
                if (File.Exists(idxfilePath))
                    File.Delete(idxfilePath);

                File.WriteAllText(idxfilePath, _barcode);

                var docFile = doc.GetFirstDocumentFile();
                // Without a document file only the index file is written, yet the success message
                // below is still logged.
                if (docFile != null)
                {
                    var fileExportHelper = new ImportExport.StandardExport.DocumentFileExportHelper(profile, doc);
                    fileExportHelper.WriteDocument(filePath, docFile.FileContent, WriteLog);
                }


                WriteLog($"Write File to {filePath}");
            }
            catch (Exception exc)
            {
                // If the barcode was not resolved yet, WriteLog skips the entry and the error
                // surfaces only through the rethrown exception.
                WriteLog(exc.Message, "Error");
                throw;
            }

            skipNormalExport = true;
        }

        private static string GetBarcode(valreza.Workflow.Core.DocumentContainer doc)
        {
            var res = doc.GetTextOfFieldByInternalName("Barcode");
            if (string.IsNullOrWhiteSpace(res))
                res = doc.Barcode;
            return res;
        }

        /// <summary>
        /// The trailing separator keeps "D:\Export2\x" from counting as inside "D:\Export"; the
        /// comparison ignores case, and an empty base means the current directory.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }



        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
            }
        }

        /// <summary>
        /// Resolved from the container once per instance, when the object is constructed.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        private static readonly ILog _log = LogManager.GetLogger(typeof(ExportToSyveVioDMS));
        private static readonly string _stationName = "Export";
        private string _archiveId;
        private string _barcode;
    }
}
