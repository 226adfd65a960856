/*
 * Wraps the invoice-basket REST API in async methods that each build an HttpClient from a base URL
 * and optional bearer token, send one request, and decode the JSON reply through a snake-case
 * formatter. A caller first builds a CredentialsRequest with CreateCredentialsRequest, passes it
 * to Authenticate, then hands the returned token to the other calls. On a non-success status each
 * method reads the body as ErrorDetail and logs it. Authenticate returns null on a bad status but
 * logs and rethrows exceptions, unlike the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using valreza.AF.Common.Logging;

namespace valreza.DatexAmadeus.Shared
{
    /// <summary>
    /// Thin wrapper over the invoice-basket REST API. Every call builds a fresh HttpClient over
    /// one shared handler, and most methods log failures and return null or false instead of throwing.
    /// </summary>
    public class AmadeusApi
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AmadeusApi));
        /// <summary>
        /// Overwritten by every GetClient call with the client just built; each method works with
        /// the client GetClient returns, not with this field.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// One handler shared by all clients. UseCookies false means cookies set by a response are
        /// not replayed on later requests, so authorization rests on the Bearer header each client
        /// carries.
        /// </summary>
        private static readonly HttpClientHandler _sharedHandler = new HttpClientHandler { UseCookies = false };

        /// <summary>
        /// GETs the manager list as plain strings. If the error body cannot be read as JSON,
        /// ReadAsAsync throws, the catch logs that exception, and the result is still null.
        /// </summary>
        private async Task<IEnumerable<string>> RetrieveManagers(string url, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync("api/v1/invoice-basket/managers");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<IEnumerable<string>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Same request pattern as RetrieveManagers against the suppliers path, binding each
        /// element to InvoiceBasketSupplierResponse.
        /// </summary>
        private async Task<IEnumerable<InvoiceBasketSupplierResponse>> RetrieveSuppliers(string url, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync("api/v1/invoice-basket/suppliers");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<IEnumerable<InvoiceBasketSupplierResponse>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }
        
        /// <summary>
        /// DatexAmadeusServiceConnection.GetProjects iterates this result directly, so a null
        /// return here shows up there as an exception inside its try block.
        /// </summary>
        public async Task<IEnumerable<InvoiceBasketProjectResponse>> RetrieveProjects(string url, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync("api/v1/invoice-basket/projects");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }
                
                _log.Info("Retriving Projects via RetrieveProjects Method");
                return await response.Content.ReadAsAsync<IEnumerable<InvoiceBasketProjectResponse>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// The string project number goes into the project_number query parameter as given, without
        /// encoding; for example "4711" yields trades?project_number=4711.
        /// </summary>
        public async Task<IEnumerable<InvoiceBasketTradeResponse>> RetrieveTrades(string url, string token,
            string projectNumber)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync($"api/v1/invoice-basket/trades?project_number={projectNumber}");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                _log.Info($"Using Method RetrieveTrades to get Gewerke via '{url}' project_number '{projectNumber}'");
                return await response.Content.ReadAsAsync<IEnumerable<InvoiceBasketTradeResponse>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Hits the same endpoint as RetrieveTrades but takes an int and expects the token last, so
        /// the argument order differs between the two. It writes no info log.
        /// </summary>
        public async Task<IEnumerable<InvoiceBasketTradeResponse>> RetrieveProjectTrades(string url,
            int projectNumber, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response =
                    await client.GetAsync($"api/v1/invoice-basket/trades?project_number={projectNumber}");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<IEnumerable<InvoiceBasketTradeResponse>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the message only when it is non-empty, then blocks the calling thread in
        /// Console.ReadKey until a key is pressed.
        /// </summary>
        private void ShowExitMessage(string message = null)
        {
            if (!String.IsNullOrEmpty(message))
            {
                Console.WriteLine(message);
            }
            Console.WriteLine("Press key to exit");
            Console.ReadKey();
        }

        /// <summary>
        /// POSTs the item through Formatter, so property names are sent in snake case (ExternalId
        /// as external_id). Returns the stored item as the server sends it back, including Id and
        /// the created/changed fields.
        /// </summary>
        private async Task<InvoiceBasketItemResponse> CreateInvoiceBasketItem(string url,
            CreateInvoiceBasketItemRequest item, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.PostAsync("api/v1/invoice-basket", item, Formatter);
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<InvoiceBasketItemResponse>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// The id is placed in the path as given. Success is judged by the status code alone, and a
        /// successful response body is not read.
        /// </summary>
        private async Task<bool> DeleteInvoiceBasketItem(string url, string id, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.DeleteAsync($"api/v1/invoice-basket/{id}");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches one item by id; a status such as 404 is logged from its ErrorDetail body and
        /// yields null.
        /// </summary>
        private async Task<InvoiceBasketItemResponse> RetrieveInvoiceBasketItem(string url, string id, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync($"api/v1/invoice-basket/{id}");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<InvoiceBasketItemResponse>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the whole basket from one GET, with no paging parameters sent.
        /// </summary>
        public async Task<IEnumerable<InvoiceBasketItemResponse>> RetrieveAllInvoiceBasketItems(string url,
            string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.GetAsync("api/v1/invoice-basket");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                return await response.Content.ReadAsAsync<IEnumerable<InvoiceBasketItemResponse>>(Formatters);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the bytes as a single multipart/form-data part named document1 that carries
        /// fileName, under the item's document path.
        /// </summary>
        public async Task<bool> UploadDocument(string url, string id, Byte[] byteArray, string fileName, string mediaType,
            string token)
        {
            try
            {
                var client = GetClient(url, token);
                var requestContent = new MultipartFormDataContent();
                //here we add the file input
                var binaryContent = new ByteArrayContent(byteArray);
                // MediaTypeHeaderValue.Parse throws FormatException for a malformed mediaType, and
                // the catch turns that into false; a value such as application/pdf parses.
                binaryContent.Headers.ContentType = MediaTypeHeaderValue.Parse(mediaType);
                requestContent.Add(binaryContent, "document1", fileName);
                var response = await client.PostAsync($"api/v1/invoice-basket/{id}/document", requestContent);
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the document of the item with this id; like DeleteInvoiceBasketItem it reports
        /// success only through the status code.
        /// </summary>
        private async Task<bool> DeleteDocument(string url, string id, string token)
        {
            try
            {
                var client = GetClient(url, token);
                var response = await client.DeleteAsync($"api/v1/invoice-basket/{id}/document");
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Posts the credentials without a token to obtain one. A bad status returns null, but any
        /// exception is logged and rethrown, so callers must handle both outcomes. This includes a
        /// null credentials argument, an unreachable host or a malformed url.
        /// </summary>
        public async Task<TokenResponse> Authenticate(string url, CredentialsRequest credentials)
        {
            try
            {
                // No token is passed, so GetClient leaves the Authorization header unset for this
                // request.
                HttpClient client = GetClient(url);
                _log.Info($"Authenticate with UserNumber:'{credentials.UserNumber}'");
                HttpResponseMessage response = await client.PostAsync("api/v1/tokens", credentials, Formatter);
                if (!response.IsSuccessStatusCode)
                {
                    _log.Error("Probleme bei authentifizieren");
                    var error = await response.Content.ReadAsAsync<ErrorDetail>(Formatters);
                    LogError(error);
                    return null;
                }

                var token = await response.Content.ReadAsAsync<TokenResponse>(Formatters);
                _log.Info($"Token {token.UserId} created successful. ExpirationTime: {token.ExpirationTime}");
                return token;
            }
            catch (Exception ex)
            {
                LogError(ex);
                // Rethrows with throw; so the original stack trace is kept.
                throw;
            }
        }

        /// <summary>
        /// Passes disposeHandler false so that disposing any one client leaves the shared handler
        /// usable for the others. Relative paths such as api/v1/tokens resolve against BaseAddress.
        /// If url ends in a path segment without a trailing slash, System.Uri replaces that segment
        /// instead of appending to it. A malformed url makes new Uri throw, which is logged here
        /// and rethrown into the caller's catch.
        /// </summary>
        private HttpClient GetClient(string url, string token = null)
        {
            _log.Info("Try to Create HTTP Client for: '" + url + "'");
            HttpClient client;
            try
            {
                client = new HttpClient(_sharedHandler, false) { BaseAddress = new Uri(url) };
                // Clearing first ensures JSON is the only Accept value on each request.
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (!String.IsNullOrEmpty(token))
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
            }
            catch (Exception e)
            {
                String message = "Problem creating HTTP Client with " + url;
                _log.Error(message);
                _log.Error(e);
                throw;
            }

            _httpClient = client;
            return client;
        }


        /// <summary>
        /// Logs ex.ToString(), which includes type, message and stack, plus the first inner
        /// exception on its own line when there is one.
        /// </summary>
        private void LogError(Exception ex)
        {
            _log.Error($"Exception: {ex}");
            if (ex.InnerException != null)
            {
                _log.Error($"InnerException: {ex.InnerException}");
            }
        }

        /// <summary>
        /// If the error body decodes to null, reading error.Message throws. The caller's catch then
        /// logs that exception and returns null or false; Authenticate rethrows it.
        /// </summary>
        private void LogError(ErrorDetail error)
        {
            _log.Error("##############################");
            _log.Error("DATEX AMADEUS API Error Feedback:");
            _log.Error("Message: " + error.Message);
            _log.Error("ErrorCode: " + error.ErrorCode);
            _log.Error($"StatusCode: {error.StatusCode}");
            _log.Error("TraceId: " + error.TraceId);
            _log.Error("##############################");
        }

        /// <summary>
        /// The single JSON formatter from Formatters, used to serialize POST bodies so requests and
        /// replies share the same snake-case naming.
        /// </summary>
        public MediaTypeFormatter Formatter => Formatters.FirstOrDefault();

        /// <summary>
        /// Builds a new list on every access, holding one JsonMediaTypeFormatter whose resolver
        /// maps names to snake case. For example, ProjectNumber is written as project_number, and a
        /// reply key trade_description binds to TradeDescription.
        /// </summary>
        private IEnumerable<MediaTypeFormatter> Formatters
        {
            get
            {
                var formatters = new List<MediaTypeFormatter>();
                formatters.Add(new JsonMediaTypeFormatter
                {
                    SerializerSettings = new JsonSerializerSettings
                    {
                        ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                        {
                            NamingStrategy = new Newtonsoft.Json.Serialization.SnakeCaseNamingStrategy()
                        }
                    }
                });
                return formatters;
            }
        }

        /// <summary>
        /// Copies the three values into a CredentialsRequest and logs them with the password
        /// hidden.
        /// </summary>
        public CredentialsRequest CreateCredentialsRequest(int mandantNumber, int userNumber, string userPassword)
        {
            CredentialsRequest credentialsRequest;
            try
            {
                credentialsRequest = new CredentialsRequest()
                    { MandantNumber = mandantNumber, UserNumber = userNumber, UserPassword = userPassword };
            }
            catch (Exception ex)
            {
                _log.Error("Probleme beim ersteln des Amadeus CredentialsRequest");
                _log.Error(ex);
                throw;
            }

            // Masks the password with asterisks of equal length, so a six-character password logs
            // as ******. A null password makes this Length read throw outside the try, and the
            // exception propagates to the caller.
            var passwort = "".PadRight(credentialsRequest.UserPassword.Length, '*');
            _log.Info(
                $"CredentialsRequest erstellt mit Mandant: {credentialsRequest.MandantNumber}, User {credentialsRequest.UserNumber}, Userpassword: {passwort}");
            return credentialsRequest;
        }
    }
}
