/*
 * Builds WCF pieces for the workflow service: an HTTP or HTTPS basic binding with large limits and
 * streaming, service URIs, service hosts and a server certificate check. The CreateUri and
 * CreateHost overloads funnel into each other. Arguments are parsed into a LearningArgumentParser,
 * whose host, port and https flag feed CreateUri, whose URI feeds a new ServiceHost. The
 * certificate check compares host, port and certificate hash, and caches the expected hash from
 * app settings in a static field.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;


namespace valreza.Workflow.Core
{
    public class ServicePortHelper
    {
        readonly static ILog _log = LogManager.GetLogger(typeof(ServicePortHelper));
        /// <summary>
        /// The cache is shared by every caller in the process and stays empty until a non-empty
        /// setting has been read.
        /// </summary>
        static string serverCertHash;

        public static Binding CreateDefaultBinding(Uri url = null)
        {
            HttpBindingBase result;

            // Only an https-scheme URI gets transport security with no client credentials; a null
            // or http URI gets a plain binding.
            if (url != null && url.Scheme == "https")
            {
                result = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport)
                {
                    MessageEncoding = WSMessageEncoding.Text
                };
                ((BasicHttpsBinding)result).Security.Transport = new HttpTransportSecurity();
                ((BasicHttpsBinding)result).Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }
            else
            {
                result = new BasicHttpBinding
                {
                    MessageEncoding = WSMessageEncoding.Text
                };
            }

            // Zero disables buffer pooling, so each message gets its own buffers. Mono's binding
            // rejects 0 and keeps its default pool.
            if (Type.GetType("Mono.Runtime") == null) result.MaxBufferPoolSize = 0;
            // Received messages may be as large as int.MaxValue bytes.
            result.MaxReceivedMessageSize = int.MaxValue;

            result.TextEncoding = Encoding.UTF8;

            result.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            // Streamed transfer avoids holding a whole large message in memory.
            result.TransferMode = TransferMode.Streamed;
            result.OpenTimeout = TimeSpan.FromSeconds(60);
            result.SendTimeout = TimeSpan.FromMinutes(30);
            result.ReceiveTimeout = TimeSpan.FromMinutes(30);
            result.CloseTimeout = TimeSpan.FromSeconds(60);

            result.BypassProxyOnLocal = true;
            result.AllowCookies = false;
            result.UseDefaultWebProxy = true;

            result.ReaderQuotas.MaxArrayLength = int.MaxValue;
            result.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            // Nesting depth stays limited to 32 even though the size quotas are maximal.
            result.ReaderQuotas.MaxDepth = 32;
            result.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            result.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            return result;
        }

        public static Uri CreateUri(string pathName, LearningArgumentParser parser = null)
        {
            // A blank path is rejected, because the URI is built around it.
            if (string.IsNullOrWhiteSpace(pathName)) throw new ArgumentNullException(nameof(pathName));
            if (parser == null) { _log.WarnFormat("CreateUri without Parser!"); }

            // Without a parser, the call uses http with the default host and port chosen in the
            // next overload.
            bool https = parser != null && parser.UseHttps;
            string hostName = parser?.Workflow;
            string port = parser?.Port;
            var result = CreateUri(pathName, hostName, port, https);
            return result;
        }

        public static Uri CreateUri(string pathName, string hostName, string port, bool https)
        {
            // Blank values fall back to localhost and the parser's default port, each with a
            // warning.
            if (string.IsNullOrWhiteSpace(hostName))
            {
                hostName = "localhost";
                _log.WarnFormat("Using default HostName: {0}", hostName);
            }

            if (string.IsNullOrWhiteSpace(port))
            {
                port = LearningArgumentParser.DefaultPort;
                _log.WarnFormat("Using default Port: {0}", port);
            }

            var uriString = GetUriString(https, hostName, port, pathName);
            var result = new Uri(uriString);

            var message = string.Format("ListeningOn/ConnectingTo {0}", uriString);
            if (_log.IsInfoEnabled) _log.InfoFormat(message);
            // The address is echoed to the debug output only when the process runs interactively.
            if (Environment.UserInteractive) DebugCTTools.WriteLine4Debug(message, true);

            return result;
        }

        public static string GetUriString(bool https, string hostName, string port, string pathName)
        {
            string prefix = https ? "https" : "http";
            var result = $"{prefix}://{hostName}:{port}/{pathName}/";
            return result;
        }


        public static Uri CreateUri(string pathName, string[] args)
        {
            var parser = new LearningArgumentParser(args);
            Uri result = CreateUri(pathName, parser);
            return result;
        }

        public static ServiceHost CreateHost(Type type, string pathName, LearningArgumentParser parser)
        {
            var uri = CreateUri(pathName, parser);
            return CreateHost(type, uri);
        }

        public static ServiceHost CreateHost(Type type, string pathName, string[] args)
        {
            var uri = CreateUri(pathName, args);
            return CreateHost(type, uri);
        }

        public static ServiceHost CreateHost(Type type, Uri uri)
        {
            // The host is returned unopened, so the caller must call Open on it.
            var result = new ServiceHost(type, uri);
            return result;
        }

        public static bool ServerCertificateValidation(
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            Uri requestUri,
            string workflowHost,
            int workflowPort)
        {
            // Host names are compared case-insensitively, so "Localhost" matches "localhost".
            if (!string.Equals(requestUri.Host, workflowHost, StringComparison.InvariantCultureIgnoreCase))
            {
                _log.Warn("ServerCertificateValidation: Wrong Server " + requestUri.Host + " vs " + workflowHost);
                return false;
            }

            // A port mismatch rejects the certificate before the hash is computed against
            // configuration.
            if (!workflowPort.Equals(requestUri.Port))
            {
                _log.InfoFormat("ServerCertificateValidation: Wrong Port {0} vs {1}", requestUri.Port, workflowPort);
                return false;
            }

            var hash = certificate.GetCertHashString();
            // The hash is loaded only while the cache is empty, so once it is loaded, later
            // changes to the setting are not seen. A missing setting is read again on every call.
            if (string.IsNullOrEmpty(serverCertHash))
            {
                serverCertHash = ConfigurationManager.AppSettings["ServerCertHash"];
                if (string.IsNullOrEmpty(serverCertHash))
                {
                    _log.Error("AppSetting 'ServerCertHash' is missing.");
                    // For localhost only, the presented hash is logged so it can be copied into
                    // configuration.
                    if (string.Equals(workflowHost, "localhost", StringComparison.InvariantCultureIgnoreCase)) _log.Info("Add ServerCertHash=" + hash);
                    return false;
                }
            }

            // The comparison ignores case, so upper- and lower-case hex forms of the same hash
            // match.
            bool result = string.Equals(serverCertHash, hash, StringComparison.OrdinalIgnoreCase);
            return result;
        }
    }
}
