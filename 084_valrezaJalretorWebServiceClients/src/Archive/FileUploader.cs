/*
 * Posts a document's bytes to the archive's REST transaction endpoint for a barcode, either as the
 * main file or as a named attachment. Both public upload methods funnel into UploadFileCore.
 * UploadFileCore checks the barcode against the optional regex and gets an authenticated
 * HttpClient for the session from UrlCorrector. It then blocks on the POST and logs the response
 * to both the class logger and the log service. A non-success status is logged with its body and
 * then raised by EnsureSuccessStatusCode as an HttpRequestException.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Exceptions;
using valreza.Jalretor.WebServiceClients.Domain.Internal;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace valreza.Jalretor.WebServiceClients.Archive
{
    public class FileUploader
    {
        /// <summary>
        /// Kept for the lifetime of the instance; null or whitespace means every non-blank barcode
        /// is allowed.
        /// </summary>
        private readonly string _regexPattern;
        private string _archiveId;
        private string _barcode;
        public string ArchiveId { get => _archiveId; set => _archiveId = value; }
        public string Barcode { get => _barcode; set => _barcode = value; }
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileUploader));
        private static readonly string _stationName = "Jalretor Export";

        /// <summary>
        /// The constructor's barcode only seeds logging. Each upload overwrites it with the barcode
        /// passed to that call.
        /// </summary>
        public FileUploader(string regexPattern, string barcode, string archiveId)
        {
            _regexPattern = regexPattern;
            _barcode = barcode;
            _archiveId = archiveId;
        }

        public void UploadFile(string session, string barcode, byte[] pdfFileData)
        {
            UploadFileCore(session, barcode, pdfFileData);
        }

        public void UploadAttachmentFile(string session, string barcode, byte[] pdfFileData, string attachmentName)
        {
            // A blank attachment name cancels the upload, because without a name the request would
            // go to the main-document URL.
            if (string.IsNullOrWhiteSpace(attachmentName)) throw new OperationCanceledException("attachmentName is empty");
            UploadFileCore(session, barcode, pdfFileData, attachmentName);
        }

        private void UploadFileCore(string session, string barcode, byte[] pdfFileData, string attachmentName = null)
        {
            // Set first so that log-service entries from this upload carry this call's barcode.
            _barcode = barcode;

            // With throwEx true, a barcode the regex rejects throws NotSupportedException before
            // any request is sent.
            IsBarcodeAllowed(barcode, true);

            var authenticatedClient = UrlCorrector.GetAuthenticatedClient(session);

            using (var ms = new MemoryStream(pdfFileData))
            {
                StreamContent content = new StreamContent(ms);

                string serviceUrl = @"Document/Transaction/V1/" + barcode;
                if (!string.IsNullOrWhiteSpace(attachmentName))
                {
                    // Wegen des URL Formats " " und "/" ersetzen
                    attachmentName = attachmentName.Replace(" ", "_").Replace("/", "_").Replace(@"\", "_");
                    // After the replacements the name is also URL-escaped. For example, "Scan
                    // 1/2.xml" becomes "Scan_1_2.xml" in the attachmentTitle query value.
                    serviceUrl = serviceUrl + "/Attachment?attachmentTitle=" + Uri.EscapeDataString(attachmentName);
                } 
                _log.InfoFormat("Upload with BaseAddress: {0}", authenticatedClient.BaseAddress);
                _log.InfoFormat("Upload for Session: {0}", string.IsNullOrEmpty(session) ? "none" : "provided");
                var size = ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(pdfFileData.Length);
                var successMessage = @"Upload " + size + " for " + barcode + " to " + serviceUrl;
                _log.Info(successMessage);
                WriteLog(successMessage, "Debug");

                Task<HttpResponseMessage> httpRequestMessage = authenticatedClient.PostAsync(serviceUrl, content);
                httpRequestMessage.Wait(TimeSpan.FromMinutes(1));

                var response = httpRequestMessage.Result;

                // LogResponse records the status line, and the block below adds the body for
                // failures.
                LogResponse(response);

                // A failed status is logged with the response body and then thrown, so the caller
                // does not treat the upload as done.
                if (!response.IsSuccessStatusCode)
                {
                    _log.ErrorFormat("Upload for {0} NOK", barcode);
                    Task<string> readStringTask = response.Content.ReadAsStringAsync();
                    readStringTask.Wait(TimeSpan.FromMinutes(1));
                    var jsonString = readStringTask.Result;
                    WriteLog("Upload Failed: " + jsonString, "Error");
                    try
                    {
                        // A body that cannot be read as ResponseResult only logs the parse error.
                        // The status check after it still throws.
                        var result = JSONReader.ReadJSON(jsonString, typeof(ResponseResult));
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }

                    response.EnsureSuccessStatusCode();
                }
                else
                {
                    _log.InfoFormat("Upload for {0} OK", barcode);
                    WriteLog("Upload OK", "Debug");
                }
            }
        }

        /// <summary>
        /// IsMatch is not anchored, so the pattern "12" accepts "A123". A pattern such as "^12" is
        /// needed to test the start only. A blank barcode throws ArgumentNullException even when
        /// throwEx is false; a rejected barcode returns false when throwEx is false.
        /// </summary>
        public bool IsBarcodeAllowed(string barcode, bool throwEx = true)
        {
            if (string.IsNullOrWhiteSpace(barcode))
            {
                throw new ArgumentNullException("barcode");
            }


            if (string.IsNullOrWhiteSpace(_regexPattern))
            {
                return true;
            }
            else
            {
                _barcode = barcode;
                var ex = new Regex(_regexPattern);
                var isMatch = ex.IsMatch(barcode);
                if (!isMatch && throwEx)
                {
                    throw new NotSupportedException("Barcode not allowed by RegEx: " + _regexPattern);
                }
                return isMatch;
            }
        }

        /// <summary>
        /// Failed statuses go to both the class logger and the log service; successful ones go only
        /// to the class logger.
        /// </summary>
        private void LogResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var errorMessage = String.Format("REST-Service Response: {0} (ReasonPhrase={1})", response.StatusCode, response.ReasonPhrase);
                _log.Error(errorMessage);
                WriteLog(errorMessage,"Error");
            }
            else
            {
                _log.InfoFormat("REST-Service Response: {0}: (ReasonPhrase={1})", response.StatusCode, response.ReasonPhrase);
            }
        }

        /// <summary>
        /// Entries are keyed by the archive id and the last barcode used; nothing is written while
        /// the barcode is empty.
        /// </summary>
        private void WriteLog(string message,string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
            }
        }
    }
}
