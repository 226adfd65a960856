/*
 * Runs as a pre-export hook that hands the document container to SaperionFileExport and, on
 * success, tells the caller to skip its normal export. The archive id and barcode read from the
 * container are kept in fields so WriteLog can tag its log-service entries. Any exception is
 * logged and then rethrown.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using System;

namespace valreza.Saperion
{
    [Programmability("Saperion Export", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        private string _archiveId;
        private string _barcode;

        #region Export

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Assigned before the try so the out parameter still holds false when an exception
            // leaves the method.
            skipNormalExport = false;
            try
            {
                var container = documentContainer as DocumentContainer;
                _archiveId = $"{container.Header.DocumentId}" ?? "";
                _barcode = container.GetTextOfFieldByInternalName("Barcode") ?? container.Barcode;

                var exporter = new SaperionFileExport();
                exporter.Export(directoryName, profile, container);

                // Reached only when Export returns without throwing, so the archive export then
                // replaces the normal one.
                skipNormalExport = true;

                _log.Debug("Saperion exportiert");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                WriteLog(ex.Message, "Error");
                _log.Error("Saperion nicht exportiert");
                throw;
            }
        }

        protected void WriteLog(string message, string logtype = "Info")
        {
            // Log-service entries are keyed by archive id, so messages are dropped while it is
            // unset, for example when the cast above gave null and no id was read.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Saperion File Export");
            }
        }

        #endregion
    }
}
