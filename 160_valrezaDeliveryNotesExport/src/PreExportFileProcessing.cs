/*
 * Plugs the delivery note XML export into the export pipeline as a pre-export step for each
 * document. Process runs the export only for DocumentContainer inputs and always lets the normal
 * export continue afterwards. On failure it reports the error to the console, the document log and
 * the error log, then rethrows so the pipeline sees the failure.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.DeliveryNotesExport
{
    [Programmability("Lieferscheine Export", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));

        private string _archiveId;
        private string _barcode;

        /// <summary>
        /// Other container types are ignored without error.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            try
            {
                var document = documentContainer as DocumentContainer;
                if (document != null)
                {
                    // Stored before the export so the catch block can log against this document.
                    _archiveId = document.Header.DocumentId + "";
                    _barcode = document.GetTextOfFieldByInternalName("Barcode") ?? document.Barcode;

                    var exportClass = new DeliveryNoteXmlExport();
                    exportClass.Export(directoryName, profile, document);
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
                // The failure is logged with log type "Info", not as an error.
                WriteLog($"{e.Message}", "Info");
                _log.Error("Lieferschein nicht exportiert");
                // Rethrowing leaves skipNormalExport unassigned for the caller, so the pipeline
                // must treat the exception as the outcome.
                throw;
            }

            // Set only on success: the normal export still runs after the XML file is written.
            skipNormalExport = false;
        }

        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                // Log service is resolved from the IoC kernel on each call, only when an archive
                // id is present.
                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Export");
            }
        }
    }
}
