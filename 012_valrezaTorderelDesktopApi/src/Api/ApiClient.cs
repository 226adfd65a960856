/*
 * Wraps a RestSharp client that is bound to one base URL and one credential choice for its whole
 * lifetime. The constructor picks Basic authentication, or the current Windows identity's default
 * credentials when both user and password are blank, and it accepts only certificates that have no
 * SSL policy errors. ExportDocumentContainer can post the first document file as a raw
 * octet-stream body, and it then sends a GET to the documents endpoint. Each response's status and
 * content are written to the debug output. Any exception is logged and swallowed there. Dispose
 * releases the RestClient.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Principal;
using System.Threading.Tasks;


namespace valreza.TorderelDesktopApi.Api
{
    /// <summary>
    /// RestSharp client for the TORDEREL DMS API; it authenticates with Basic auth, or with the
    /// current Windows credentials when both user and password are blank.
    /// </summary>
    public class ApiClient : IDisposable
    {
        /// <summary>
        /// A single static logger is shared by all instances, including the static PrintResonse.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ApiClient));

        private readonly RestClient _restClient;

        /// <summary>
        /// Set at construction and read by ExportDocumentContainer. When it is false, the binary
        /// upload is skipped and only the documents request is sent.
        /// </summary>
        private readonly bool _fileUploadMethod;

        public ApiClient(string url, string user, string password, bool fileUploadMethod = true)
        {
            _fileUploadMethod = fileUploadMethod;
            // A blank or whitespace URL fails here, before any RestSharp object is created.
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url", "Bitte URL mit übergeben https://SERVER:58452/");
            }

            // Benutzer und Kennwort für den RestClient definieren
            RestClientOptions options;
            // Windows credentials are used only when both values are blank. A user with an empty
            // password, or a password with no user, still goes to Basic authentication with those
            // values.
            if (string.IsNullOrWhiteSpace(user) && string.IsNullOrWhiteSpace(password))
            {
                // Wenn Benutzer und Kennwort nicht gesetzt sind, dann Windowsuser verwenden
                var user2 = WindowsIdentity.GetCurrent().Name;
                DebugCTTools.WriteLine4Debug($"User und Password sind leer, verwendete Defaultcredentials des Windws Users '{user2}'", true);

                DebugCTTools.WriteLine4Debug($"Use: {url} with User {user2}", true);
                options = new RestClientOptions(url) { UseDefaultCredentials = true };
            }
            else
            {
                DebugCTTools.WriteLine4Debug($"Use: {url} with User {user}", true);
                options = new RestClientOptions(url) { Authenticator = new HttpBasicAuthenticator(user, password) };
            }

            // Zertifikatsprüfung
            options.RemoteCertificateValidationCallback += RemoteCertificateValidationCallback;
            // The validation callback is added to the options before the client is built from them
            // here.
            _restClient = new RestClient(options);
        }

        #region Events

        // Only certificates without policy errors are accepted.
        private bool RemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            // Only a result of None passes, so an untrusted, name-mismatched or missing server
            // certificate makes every call fail.
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        #endregion Events

        #region Test Methods

        // for development/test purpose
        public async void GetInfoTest()
        {
            DebugCTTools.WriteLine4Debug("Starting API-Test", true);
            // GetInfo contains no await and calls the synchronous ExecuteGet, so the response is
            // logged before this call returns.
            await GetInfo();
        }


        #endregion Test Methods


        #region TorderelApi

        public async void ExportDocumentContainer(DocumentContainer documentContainer)
        {
            DebugCTTools.WriteLine4Debug("Starting ExportDocumentContainer", true);

            // Exceptions from either step are logged and swallowed here. Because the method is
            // async void, the caller gets neither a result nor an exception back.
            try
            {
                // With the upload switched off, no file is sent and only the documents request
                // follows.
                if (_fileUploadMethod)
                {
                    await UploadFile(documentContainer);
                }

                // Runs after the upload whatever its status code, since UploadFile only logs a
                // non-202 response.
                await UploadMetaData(documentContainer);
            }
            catch (Exception ex)
            {
                DebugCTTools.WriteLine4Debug(ex, true);
                _log.Error(ex);
            }

        }



        private async Task GetInfo()
        {
            //https://github.com/torderel/dms-api/blob/main/examples/C%23/DMSAPI_basic_example.cs
            //https://{{server}}:58452/torderel/api/dms/v2/documents?filter=<string>&top=<integer>&skip=<integer>


            // NOTE: this info call doesn't require Authorization

            var request = new RestRequest("torderel/api/dms/v2/info");
            request.AddHeader("Accept", $"application/json;charset=utf-8");

            DebugCTTools.WriteLine4Debug($"Get Async from: {_restClient.BuildUri(request)}", true);
            // ExecuteGet blocks the calling thread until the response arrives.
            var responsePost = _restClient.ExecuteGet(request);
            PrintResonse(responsePost);

        }

        private static void PrintResonse(RestResponse responsePost)
        {
            // Every status and the response content go to the debug output. Only a 400 also writes
            // the request to the error log.
            var statuscode = responsePost.StatusCode;
            DebugCTTools.WriteLine4Debug("Statuscode:" + statuscode.ToString(), true);

            // bei Error den vollständigen Request ausgeben
            if (statuscode == HttpStatusCode.BadRequest)
            {
                // The request contains errors such as 400 Bad Request 
                _log.Error($"BadRequest: {responsePost.Request}");
            }

            var responseContent = responsePost.Content;
            DebugCTTools.WriteLine4Debug("ResponseContent:" + responseContent, true);
        }
        #endregion

        #region Upload Files 


        private async Task UploadFile(DocumentContainer documentContainer)
        {
            //1. Upload File https://{{server}}:58452/torderel/api/dms/v2/document-files

            // FirstFile ist das Original-File 
            DocumentContainerFile documentFile = documentContainer.GetFirstDocumentFile();
            // The bytes of the first document file are sent straight from memory as the body, so
            // this path needs no file on disk.
            var restRequest = CreateRequestForFileUpload(documentFile.FileContent);

            DebugCTTools.WriteLine4Debug($"Post Async to: {_restClient.BuildUri(restRequest)}", true);
            // RestSharp reports HTTP errors through the returned response, so a failed upload
            // shows up only in the status check below.
            var responsePost = await _restClient.ExecutePostAsync(restRequest);


            var statuscode = responsePost.StatusCode;
            // Only 202 Accepted takes this branch. Every other status, including 200, is just
            // logged in the else branch.
            if (statuscode == HttpStatusCode.Accepted) // 202 = Accepted
            {
                DebugCTTools.WriteLine4Debug("Statuscode:" + statuscode.ToString(), true);

                var responseContent = responsePost.Content;
                DebugCTTools.WriteLine4Debug("ResponseContent:" + responseContent, true);

                string documentID = GetDocumentIdFromResponse(responseContent);
                DebugCTTools.WriteLine4Debug("documentID: " + documentID, true);
            }
            else
            {
                DebugCTTools.WriteLine4Debug("Statuscode:" + statuscode.ToString(), true);

                var responseContent = responsePost.Content;
                DebugCTTools.WriteLine4Debug("ResponseContent:" + responseContent, true);

            }


        }

        private RestRequest CreateRequestForFileUpload(byte[] fileContent)
        {
            var restRequest = new RestRequest("/torderel/api/dms/v2/document-files");
            restRequest.AddHeader("Content-Type", "application/octet-stream");
            restRequest.AddHeader("Accept", "application/json;charset=utf-8");
            // A failure while attaching the body is logged and rethrown, so it reaches
            // ExportDocumentContainer's catch.
            try
            {
                DebugCTTools.WriteLine4Debug($"Benutzen AddParameterMethode für die Dateiupload", true);
                restRequest.AddParameter("application/octet-stream", fileContent, ParameterType.RequestBody);
            }
            catch (Exception ex)
            {
                DebugCTTools.WriteLine4Debug($"Probleme beim Fileupload mit der AddParameterMethode Methode", true);
                DebugCTTools.WriteLine4Debug(ex, true);
                _log.Error(ex);
                throw;
            }

            return restRequest;
        }


        /// <summary>
        /// Alternative overload that attaches a file from disk under fileName as a file part,
        /// instead of sending raw bytes as the body.
        /// </summary>
        private RestRequest CreateRequestForFileUpload(string filePath, string fileName)
        {
            var restRequest = new RestRequest("/torderel/api/dms/v2/document-files");
            restRequest.AddHeader("Content-Type", "application/octet-stream");
            restRequest.AddHeader("Accept", "application/json;charset=utf-8");

            try
            {
                DebugCTTools.WriteLine4Debug($"Benutzen AddFileMethode für die Dateiupload", true);
                restRequest.AddFile(fileName, filePath, ContentType.Binary);
                return restRequest;
            }
            catch (Exception ex)
            {
                DebugCTTools.WriteLine4Debug($"Probleme beim Fileupload mit der AddFileMethode Methode", true);
                DebugCTTools.WriteLine4Debug(ex, true);
                _log.Error(ex);
                throw;
            }


        }



        private string GetDocumentIdFromResponse(string responseContent)
        {
            var temp = "";
            _log.Error("TODO: " + responseContent);

            return temp;
        }

        /// <summary>
        /// Sends a GET with no authentication-specific or document-specific data from
        /// documentContainer. Only the response content is written to the debug output.
        /// </summary>
        private async Task UploadMetaData(DocumentContainer documentContainer)
        {
            //from c#:
            //https://github.com/torderel/dms-api/blob/main/examples/C%23/DMSAPI_basic_example.cs
            //https://{{server}}:58452/torderel/api/dms/v2/documents?filter=<string>&top=<integer>&skip=<integer>

            var request = new RestRequest("/torderel/api/dms/v2/documents?filter=<string>&top=<integer>&skip=<integer>");
            request.AddHeader("Accept", $"application/json;charset=utf-8");
            var response = await _restClient.ExecuteAsync(request);
            DebugCTTools.WriteLine4Debug(response.Content, true);
        }
        #endregion

        public void Dispose()
        {
            // Releases the RestClient and its HTTP handler; the instance must not be used
            // afterwards.
            _restClient?.Dispose();
        }


    }
}
