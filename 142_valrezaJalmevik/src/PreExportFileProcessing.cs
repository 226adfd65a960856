/*
 * Pre-export hook that pushes each document to kVASy before the normal export runs. Process
 * records the archive id and barcode in fields, then runs JalmevikDataExport. A result whose
 * erfolgJN is "J" is logged as a success and sets skipNormalExport to true. Any other flag goes to
 * DefaultResultHandler with WriteLog as its callback. Every exception, including a missing result,
 * is logged as an error and rethrown, so the normal export is not skipped. WriteLog depends on the
 * fields set at the start of Process, so it only writes entries once Process has run.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Assemblies;
using valreza.AF.Common.Tools;
using valreza.Jalmevik.WebServiceClients;
using Ninject;

namespace valreza.Jalmevik
{
    [Programmability("JALMEVIK Export an kVASy ERP (WebService)", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _archiveId;
        private string _barcode;

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            var typedContainer = documentContainer as DocumentContainer;
            // A container of any other type is rejected with the same exception as a null one.
            if (typedContainer == null)
                throw new ArgumentNullException("documentContainer");

            _archiveId = typedContainer.Header.DocumentId.ToString() ?? "";
            // This uses the container's Barcode directly for log messages, while
            // JalmevikDataExport prefers the "Barcode" field text.
            _barcode = typedContainer.Barcode;

            try
            {
                var erpExport = new JalmevikDataExport();
                var erpResult = erpExport.Export(profile, typedContainer);

                // Ergebnis muss vorhanden sein, sonst keine Info darüber vorhanden, ob Daten an kVASy übergeben wurden
                var resultRec = erpResult?.resultRec;
                if (resultRec == null)
                {
                    throw new OperationCanceledException("Unbekannter Fehler beim Export - Kein Ergebnis aus JALMEVIK-kVASY erhalten");
                }

                // WICHTIG: Defensiv programmierung -> es muss auf "J" geprüft werden, und NICHT auf "not N" oder "!= N"

                // hat geklappt -> alles gut
                // hat nicht geklappt -> Fehler werfen
                if (resultRec.erfolgJN != "J")
                {
                    // A non-success result goes to the shared handler, which receives WriteLog so
                    // its messages land in the same document log.
                    DefaultResultHandler.HandleDefaultResult(resultRec, WriteLog);
                }

                // Dokument erfolgreich an ERP übergeben
                var message = $"Dokument '{_barcode}' an kVASy ERP exportiert";
                _log.Info(message);
                WriteLog(message, "Debug");

                // Dokumentexport überspringen
                skipNormalExport = true;
            }
            catch (Exception ex)
            {
                // Dokument NICHT an ERP übergeben
                var message = $"Dokument '{_barcode}' NICHT an kVASy ERP exportiert: {ex.Message}";
                _log.Error(message);
                WriteLog(message, "Error");

                // The bare rethrow keeps the original stack trace. Because the exception leaves
                // the method, the caller never receives a value for skipNormalExport.
                throw; // Exception weiterwerfen
            }
        }

        /// <summary>
        /// Entries are written to the log service only when an archive id is known. Each entry is
        /// tagged with the barcode, the current user name and the fixed source "JALMEVIK Data
        /// Export".
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype,
                    EnvironmentTools.UserName, "JALMEVIK Data Export");
            }
        }
    }
}
