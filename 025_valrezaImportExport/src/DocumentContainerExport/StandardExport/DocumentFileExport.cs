/*
 * Writes each document file of a DocumentContainer into an export directory and tells the caller
 * to skip the normal export. Process requires a barcode, runs the base Setup, looks up the client
 * and resolves the directory through a profile custom setting, using the client's external number
 * when a client exists. Each file is then handed to DocumentFileExportHelper unless it is flagged
 * to be ignored. The fields _archiveId, _barcode and _client are overwritten on each Process call
 * and read by WriteLog and SendMail. Any failure is logged, mailed and rethrown as
 * OperationCanceledException wrapping the cause.
 */
using System;
using System.Net.Mail;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Workflow.Core.Util;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    [ProgrammabilityAttribute("Festplattenarchiv Export (Nur Dokumentexport -> Einstellbar über EXPORT_DIRECTORY_FOR_DOCUMENTFILEEXPORT=...)", 999999)]
    public class DocumentFileExport : ExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Resolved from the IoC kernel once, when the instance is created.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentFileExport));
        private static readonly string _stationName = "Document File Export";
        /// <summary>
        /// Per-call state set in Process and read by the logging and mail helpers.
        /// </summary>
        private string _archiveId;
        private string _barcode;
        private Client _client;

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            // Always true, so the caller's regular export never runs after this one, whether it
            // succeeds or throws.
            skipNormalExport = true;
            var containerFromEnv = documentContainer as DocumentContainer;
            if (containerFromEnv == null) throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            try
            {
                // Cleared first so a failure before GetClient does not mail with the client number
                // of an earlier container.
                _client = null;
                _archiveId = containerFromEnv.Header.DocumentId.ToString();
                _barcode = containerFromEnv.Barcode;

                // Without a barcode WriteLog writes nothing, so this failure reaches only the
                // mail, not the log service.
                if (string.IsNullOrWhiteSpace(_barcode))
                {
                    throw new OperationCanceledException("Es muss mindestens der Barcode gesetzt sein!");
                }

                Setup(containerFromEnv, @"Export");

                _client = GetClient();
                // An empty string is passed when no client is found.
                var path = _client != null ? _client.ExternalNumber : "";
                directoryName = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.EXPORT_DIRECTORY_FOR_DOCUMENTFILEEXPORT, directoryName, path);

                var documentHelper = new DocumentFileExportHelper(profile, containerFromEnv);
                foreach (var file in containerFromEnv.DocumentFiles)
                {
                    // Ignored files produce only a Debug log entry and are not written.
                    if (file.IgnoreInExport())
                        WriteLog($@"Ignore: {file.FullDetails} in Export", "Debug");
                    else
                        documentHelper.WriteDocument(directoryName, WriteLog, file, false);
                }
            }
            catch (Exception ex)
            {
                // The message names the resolved directory if resolution finished, otherwise the
                // directory passed in.
                var message = $"File Export to {directoryName} failed: '{ex.Message}'";
                WriteLog(message, $"Error");
                SendMail(message);
                throw new OperationCanceledException(message, ex);
            }
        }

        /// <summary>
        /// Defaults to the Enduser mail category.
        /// </summary>
        private void SendMail(string message)
        {
            SendMail(message, MailCategory.Enduser);
        }

        private void SendMail(string message, string mailCategory)
        {
            var mailService = Kernel.Instance.Get<IMailService>();
            // An empty client number is sent when the failure happened before a client was
            // resolved.
            var clientNumber = _client != null ? _client.ExternalNumber : string.Empty;
            mailService.SendMail(new SendMailContainer("Datei Export", mailCategory, clientNumber, message, true, MailPriority.Normal));
        }

        private void WriteLog(string message, string logtype)
        {
            // Log entries need the barcode as a key; without one the message is dropped.
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
            }
        }
    }
}
