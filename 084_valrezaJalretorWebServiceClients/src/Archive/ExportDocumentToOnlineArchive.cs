/*
 * Uploads the files of a workflow document container to the Jalretor online archive during export
 * and suppresses the normal file export. Process resolves the client and barcode, checks the
 * profile settings that can cancel or skip the run, and filters barcodes. It then opens an archive
 * session for the client's external number and hands each file to a FileUploader. PDFs go up as
 * the main document and other files as attachments. The barcode and archive id are kept in fields
 * so WriteLog can key every log-service entry by them; while the barcode is empty nothing is
 * written to that log.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Exceptions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.Converter;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;

namespace valreza.Jalretor.WebServiceClients.Archive
{
    [Programmability("In Jalretor Cloud Archiv den Beleg hochladen (Nach der Anlage im REB)", 999999)]
    public class ExportDocumentToOnlineArchive : ExportBase, IPreExportFileProcessing
    {
        private static ILog _log = LogManager.GetLogger(typeof(ExportDocumentToOnlineArchive));
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        private static string _stationName = "Jalretor Export";

        /// <summary>
        /// Set in Process from the container's header DocumentId; it is the document key for every
        /// log-service entry written by WriteLog.
        /// </summary>
        private string _archiveId;
        /// <summary>
        /// Comes from the "Barcode" field text, or the container's Barcode when that field has no
        /// text; it is used as the upload target and to match the barcode filters.
        /// </summary>
        private string _barcode;

        /// <summary>
        /// Filled in Process before anything reads ExternalNumber from it; OpenSession and the
        /// barcode filter both rely on it not being null.
        /// </summary>
        private Client _client = null;

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            DocumentContainer documentContainerWorkflow = documentContainer as DocumentContainer;
            if (documentContainerWorkflow == null) throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            // Set before any return, so every normal exit suppresses the standard file export; the
            // barcode-filter path writes its own copy through ExportFile instead.
            skipNormalExport = true; //true = Normale Datei-Exporte werden unterdrückt!

            // Setup runs before GetClient; both methods come from ExportBase.
            Setup(documentContainerWorkflow, _stationName);

            _archiveId = documentContainerWorkflow.Header.DocumentId.ToString();
            _barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(documentContainerWorkflow, "Barcode") ?? documentContainerWorkflow.Barcode;

            // When the base lookup finds no client, the container header's ClientId is the
            // fallback. An id of 0 or less cancels the export with a translated message naming the
            // client field's display name, or "Mandant" when that field is not defined.
            _client = GetClient();
            if (_client == null)
            {
                if (documentContainerWorkflow.Header.ClientId <= 0)
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var clientField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    var msg = string.Format(_translationService.Translate(TranslationKeys.Kein_Erkennungsergebnis_fuer_p0), clientField?.DisplayName ?? "Mandant");
                    throw new OperationCanceledException(msg);
                }
                else
                {
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    _client = clientService.Get(documentContainerWorkflow.Header.ClientId);
                }
            }


            var skip = false;
            // Skip when the profile disables the export, or when DebugTools.IsValrezaPC() is true
            // or the machine name matches a fixed test host while UrlCorrector.URLRoot lacks the
            // expected archive root.
            if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_DisableExport, false) ||
                ((DebugTools.IsValrezaPC() || EnvironmentTools.MachineName.ToLower() == @"testserver.example") &&
                !UrlCorrector.URLRoot.Contains("http://archive-vm.example/")))
            {
                // Jalretor_IgnoreUrlCheckForValrezaPC cancels the skip in both cases, including
                // the one where the profile disables the export.
                var ignoreUrlCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_IgnoreUrlCheckForValrezaPC, false);
                if (!ignoreUrlCheck)
                {
                    skip = true;
                }
            }

            var writeArchiveKey = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Jalretor_Write_ArchiveKey, true);
            // The profile must set Jalretor_Write_ArchiveKey to false; its default, true, cancels
            // the export.
            if (writeArchiveKey)
            {
                throw new OperationCanceledException("Jalretor_Write_ArchiveKey=false muss im Profil eingestellt werden.");
            }

            // The Jalretor_Write_ArchiveKey check above comes first, so a skipped run still
            // cancels when that setting is true.
            if (skip)
            {
                _log.Warn("Export to Online ArchiveSkipped by Url: " + UrlCorrector.URLRoot);
                return;
            }
            else
            {
                
                //Bestimmte Belege unterdrücken
                var barcodesNotToWrite = profile.GetCustomSettingValuesForClientOrGlobal(
                    ProfileCustomSettingConstants.Jalretor_BarcodesNotToWriteToOnlineArchive, 
                    _client.ExternalNumber);

                if (barcodesNotToWrite.Any())
                {
                    foreach (var itemFilter in barcodesNotToWrite)
                    {
                        if (string.IsNullOrWhiteSpace(itemFilter))
                        {
                            continue;
                        }
                        else if (_barcode.StartsWith(itemFilter) || _barcode.EndsWith(itemFilter))
                        {
                            WriteLog("Dokument wird durch den Barcodefilter nicht in das Online Archiv geschrieben");
                            ExportFile(profile, documentContainerWorkflow);
                            return;
                        }
                    }
                }


                // An empty container cancels the export only after the filter check, so a filtered
                // document with no files does not fail.
                if (!documentContainerWorkflow.DocumentFiles.Any())
                {
                    throw new OperationCanceledException("No DocumentFiles to export");
                }

                // The session is opened once and reused for every file of this document.
                var session = OpenSession(profile);
                var regexPattern = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Jalretor_BarcodeRegexToWriteToOnlineArchive, "");
                // An empty pattern lets FileUploader accept any non-blank barcode.
                FileUploader fileUploader = new FileUploader(regexPattern, _barcode, _archiveId);

                // Upload order follows the extension text, for example ".jpg" before ".pdf" before
                // ".xml".
                foreach (var documentFile in documentContainerWorkflow.DocumentFiles.OrderBy(x => x.Extension).ToArray())
                {
                    WriteLog("Selected " + documentFile.FullDetails + " for Export", "Debug");
                    var content = documentFile.FileContent;

                    // Only a zero-length array is skipped here; null content moves on and
                    // CheckFileSize throws ArgumentNullException for it.
                    if (content?.Length == 0)
                    {
                        WriteLog(documentFile.FullDetails + " has no content", "Warning");
                        continue;
                    }

                    // Steuerung für den JalretorCloudArchive-Export
                    if (documentFile.IgnoreInExport())
                    {
                        WriteLog("Ignore: " + documentFile.FullDetails + " in Export", "Debug");
                        continue;
                    }

                    CheckFileSize(profile, content);

                    try
                    {
                        // Any extension ending in "pdf", in any letter case, is uploaded as the
                        // main document. Every other file becomes an attachment titled with its
                        // FileName.
                        if (!documentFile.Extension.ToLower().EndsWith("pdf"))
                        {
                            fileUploader.UploadAttachmentFile(session, _barcode, content, documentFile.FileName);
                        }
                        else
                        {
                            fileUploader.UploadFile(session, _barcode, content);
                        }

                        WriteLog("Uploaded Document: " + documentFile.FileName, "Info");
                        WriteLog("Uploaded: " + documentFile.FullDetails, "Debug");
                    }
                    catch (Exception ex)
                    {
                        // When an upload is rejected as unauthorized, all sessions are closed and
                        // the stored credentials are dropped, so the next run has to authenticate
                        // again. The exception is then rethrown, which stops the remaining files.
                        if (ex.Message.Contains("HTTP-Status 401") || ex.Message.Contains("Unauthorized"))
                        {
                            JalretorSessionManager.Instance.CloseAllSessions();
                            UrlCorrector.ClearCredentials(); // weil nach iis restart der iis_portable.exe neue credentials im xml stehen sollte
                        }
                        WriteLog(ex.Message, "Error");
                        throw;
                    }
                }

            }
        }

        /// <summary>
        /// Leading zeros are stripped before parsing, so "000123" gives customer number 123. An
        /// all-zero or non-numeric number makes int.Parse throw a FormatException.
        /// </summary>
        private string OpenSession(Profile profile)
        {
            string customerNr = _client.ExternalNumber.TrimStart('0');
            int iCustomerNr = int.Parse(customerNr);
            JalretorSessionContainer sessionContainer = JalretorSessionManager.Instance.CreateSession(profile, iCustomerNr);
            string session = sessionContainer.SessionId;
            return session;
        }
        private void CheckFileSize(Profile profile, byte[] fileContent)
        {
            if (fileContent == null) throw new ArgumentNullException(nameof(fileContent));

            var sizeInMegabytes = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.Jalretor_FileSizeLimitNotToWriteToOnlineArchive, 50);
            // Integer division rounds down to whole megabytes. With the default limit of 50,
            // 52,428,799 bytes gives 49 and passes, while 52,428,800 bytes gives 50 and is
            // rejected because the check uses >=.
            var actualSizeInMegabytes = fileContent.Length / 1048576;

            if (actualSizeInMegabytes >= sizeInMegabytes)
            {
                var message = string.Format("File size is too large! (Filesize: {0}MB vs Allowedsize: {1}MB)", actualSizeInMegabytes, sizeInMegabytes);
                WriteLog(message, "Error");
                throw new OperationCanceledException(message);
            }
        }

        /// <summary>
        /// Used only for barcode-filtered documents. It loads the client from the header again,
        /// because _client may have come from GetClient instead, and uses an empty external number
        /// when no client is found.
        /// </summary>
        private void ExportFile(Profile profile, DocumentContainer doc)
        {
            string externalNumber;
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Client client = clientService.Get(doc.Header.ClientId);
            externalNumber = client?.ExternalNumber ?? "";

            // The target path is looked up for the client, with the global setting as fallback. A
            // blank path means the document is not written anywhere and only an info line is
            // logged.
            var newPath = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath, "", externalNumber);
            if (!string.IsNullOrWhiteSpace(newPath))
            {
                var documentFileExportHelper = new DocumentFileExportHelper(profile, doc);
                documentFileExportHelper.WriteDocument(newPath, WriteLog);
            }
            else
            {
                _log.InfoFormat("Dokument wird nicht exportiert!");
            }
        }

        [Obsolete]
        private void SendMail(string message)
        {
            SendMail(message, MailCategory.Enduser);
        }

        [Obsolete]
        private void SendMail(string message, string mailCategory)
        {
            var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            var clientNumber = _client != null ? _client.ExternalNumber : string.Empty;
            mailService.SendMail(new SendMailContainer("Jalretor Export", mailCategory, clientNumber, message, true, System.Net.Mail.MailPriority.Normal));
        }

        /// <summary>
        /// Entries are written only once a barcode is known; before that, messages are dropped
        /// without a trace.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
            }
        }
    }
}
