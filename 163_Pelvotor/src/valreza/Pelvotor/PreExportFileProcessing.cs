using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Pelvotor;
using Ninject;
using Ninject.Syntax;

namespace valreza.Pelvotor
{
    [Programmability("Pelvotor Export", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
		private readonly ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();

		private string _archiveId;

		private string _barcode;
		private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessing));

		/// <summary>
		/// The document export itself runs in PelvotorFileExport; any exception is logged and
		/// rethrown, so the host sees the failure and skipNormalExport is never returned as true in
		/// that case.
		/// </summary>
		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            try
            {
                DocumentContainer tc = documentContainer as DocumentContainer;
                // The empty-string concatenation turns a null document id into an empty string,
                // which makes WriteLog skip the database entry.
                _archiveId = tc.Header.DocumentId + "";
                // The field named "Barcode" wins; the container's own barcode is used only when
                // that field lookup yields null.
                _barcode = tc.GetTextOfFieldByInternalName("Barcode") ?? tc.Barcode;

				PelvotorFileExport export = new PelvotorFileExport();
                export.Export(directoryName, profile, tc);

                // On success the method returns here, so the caller is told to skip its normal export.
                skipNormalExport = true;
                _log.Debug("Pelvotor exportiert");
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                WriteLog(e.Message, "Error");
                _log.Error("Pelvotor nicht exportiert");
                throw;
            }
            skipNormalExport = false;
        }

        /// <summary>
        /// Writes to the log service only when an archive id was set, so failures before line 39
        /// leave no entry there.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Saperion File Export");
            }
        }
    }
}
