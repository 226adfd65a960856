// Stand-in for the DocuWare .NET client library (DocuWare.Platform.ServerClient), written from the calls of part 108:
// a connection logs on to the platform address with user name and password and then reads and writes
// organizations, file cabinets, documents and annotations as JSON over HTTP. The paths and element names are
// this stand-in's own; no DocuWare server is on this machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DocuWare.Platform.ServerClient
{
    public class ServiceConnection
    {
        private readonly HttpClient _client;

        private ServiceConnection(Uri uri, HttpMessageHandler handler)
        {
            var baseUri = uri.AbsoluteUri.EndsWith("/") ? uri : new Uri(uri.AbsoluteUri + "/");
            _client = new HttpClient(handler ?? new HttpClientHandler(), true) { BaseAddress = baseUri };
        }

        public static ServiceConnection Create(Uri uri, string userName, string password, string organization = null,
            string licenseType = null, HttpMessageHandler httpClientHandler = null, ProductInfoHeaderValue userAgent = null)
        {
            var connection = new ServiceConnection(uri, httpClientHandler);
            if (userAgent != null)
                connection._client.DefaultRequestHeaders.UserAgent.Add(userAgent);
            var form = new Dictionary<string, string> { ["UserName"] = userName, ["Password"] = password };
            if (organization != null)
                form["Organization"] = organization;
            connection._client.PostAsync("Account/Logon", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
            return connection;
        }

        public static ServiceConnection CreateWithWindowsAuthentication(Uri uri, string userName, string password)
            => CreateWithWindowsAuthentication(uri, new NetworkCredential(userName, password));

        public static ServiceConnection CreateWithWindowsAuthentication(Uri uri, ICredentials credentials)
        {
            var connection = new ServiceConnection(uri, new HttpClientHandler { Credentials = credentials });
            connection._client.PostAsync("Account/LogonNTLM", new StringContent("")).Result.EnsureSuccessStatusCode();
            return connection;
        }

        public IEnumerable<Organization> Organizations => Get<List<Organization>>("Organizations");

        public Task<DocumentsQueryResult> GetFromDocumentsForDocumentsQueryResultAsync(string fileCabinetId, int? count = null)
            => Task.Run(() => Get<DocumentsQueryResult>($"FileCabinets/{fileCabinetId}/Documents" + (count.HasValue ? "?count=" + count : "")));

        internal T Get<T>(string path) => Read<T>(_client.GetAsync(path).Result);

        internal T Post<T>(string path, HttpContent content) => Read<T>(_client.PostAsync(path, content).Result);

        internal static HttpContent Json(object value) =>
            new StringContent(JsonConvert.SerializeObject(value), System.Text.Encoding.UTF8, "application/json");

        private T Read<T>(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            var result = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            Bind(result);
            return result;
        }

        // Hands this connection to every object of an answer, so that its relations can be followed.
        private void Bind(object value)
        {
            switch (value)
            {
                case ConnectedObject connected:
                    connected.Connection = this;
                    foreach (var child in connected.Children())
                        Bind(child);
                    break;
                case System.Collections.IEnumerable list when !(value is string):
                    foreach (var item in list)
                        Bind(item);
                    break;
            }
        }
    }

    /// <summary>An object read through a connection; its relations are followed through that connection.</summary>
    public abstract class ConnectedObject
    {
        [JsonIgnore]
        internal ServiceConnection Connection { get; set; }

        internal virtual IEnumerable<object> Children() => new object[0];
    }
}
