using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Services.Protocols;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Points the service proxies at the Jalretor server of the default profile: the setting
    /// "JalretorURLRoot" (admin tab "Jalretor Konfiguration", e.g. "http://jalretorserver/Produktiv/Rechnungswesen/services/")
    /// replaces everything of a proxy's address up to and including "/services/".
    /// </summary>
    public static class UrlCorrector
    {
        public const string JalretorURLRootKeyName = "JalretorURLRoot";

        private const string ServicesPath = "/services/";

        // The test archive that ExportDocumentToOnlineArchive allows on development machines.
        private const string DemoVMRoot = "http://archive-vm.example/";

        private static string _urlRoot;
        private static HttpClient _authenticatedClient;
        private static readonly object _lock = new object();

        public static string URLRoot
        {
            get
            {
                lock (_lock)
                {
                    if (_urlRoot == null) _urlRoot = ReadUrlRoot();
                    return _urlRoot;
                }
            }
        }

        public static bool IsDemoVM
        {
            get { return URLRoot.StartsWith(DemoVMRoot, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// The services run on this machine.
        /// </summary>
        public static bool IsDemoHost
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(URLRoot, UriKind.Absolute, out uri) && uri.IsLoopback;
            }
        }

        public static T CorrectURL<T>(this T service) where T : SoapHttpClientProtocol
        {
            var root = URLRoot;
            if (string.IsNullOrWhiteSpace(root) || string.IsNullOrWhiteSpace(service.Url)) return service;

            var index = service.Url.IndexOf(ServicesPath, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {
                service.Url = root.TrimEnd('/') + "/" + service.Url.Substring(index + ServicesPath.Length);
            }
            return service;
        }

        /// <summary>
        /// The client of the archive's REST service beside the web services, signed in with the
        /// Jalretor session; kept until ClearCredentials.
        /// </summary>
        public static HttpClient GetAuthenticatedClient(string session)
        {
            lock (_lock)
            {
                if (_authenticatedClient == null)
                {
                    _authenticatedClient = new HttpClient { BaseAddress = new Uri(URLRoot.TrimEnd('/') + "/") };
                }
                _authenticatedClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Session", session);
                return _authenticatedClient;
            }
        }

        public static void ClearCredentials()
        {
            lock (_lock)
            {
                if (_authenticatedClient != null) _authenticatedClient.Dispose();
                _authenticatedClient = null;
            }
        }

        /// <summary>
        /// Forgets the URL root, so the next call reads the profile again.
        /// </summary>
        public static void Clear()
        {
            lock (_lock)
            {
                _urlRoot = null;
            }
        }

        private static string ReadUrlRoot()
        {
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IProfileService>();
            Profile profile = profileService != null ? profileService.GetDefaultProfile() : null;
            if (profile == null) return "";

            string value;
            return profile.CustomSettings.TryGetValue(JalretorURLRootKeyName, out value) && value != null ? value.Trim() : "";
        }
    }
}
