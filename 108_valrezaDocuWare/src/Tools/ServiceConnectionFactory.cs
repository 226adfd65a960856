/*
 * Creates DocuWare ServiceConnections from a URI, a user name and a password. Connect validates
 * the three values and stores them in thread-static fields, calls
 * ServicePointManagerValidationCallback.Initialize, and then dispatches on ConnectionMethod. The
 * private connect helpers take no arguments and read those fields, so they depend on Connect
 * having stored values on the same thread just before. Of the seven methods, only Default and
 * UserAgent return a connection; the other five throw NotImplementedException.
 */
using System;
using valreza.AF.Common.Logging;
using DocuWare.Platform.ServerClient;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using valreza.CaptureThis.Common.Tools;

namespace valreza.DocuWare.Tools
{
    /// <summary>
    /// Parameterübergabe für Docu.Net .RestClient
    /// </summary>
    public static class ServiceConnectionFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceConnectionFactory));
        /// <summary>
        /// These static fields hold a separate value per thread. Each Connect call overwrites them
        /// for its own thread, and the private connect helpers read what that thread stored last.
        /// </summary>
        [ThreadStatic]
        private static Uri _uri;
        [ThreadStatic]
        private static string _userName;
        [ThreadStatic]
        private static string _password;

        /// <summary>
        /// Verbindungsvarianten für DocuWare
        /// </summary>
        public enum ConnectionMethod
        {
            /// <summary>
            /// In Connect, only Default and UserAgent produce a connection; every other value
            /// throws.
            /// </summary>
            Default,
            UserAgent,
            Org,
            Caching,
            Ntlm,
            DefaultUser,
            DisplayLanguageAndFormatCulture
        }
        /// <summary>
        /// Verbindung zu DocuWare herstellen
        /// </summary>
        /// <param name="docuwareUri">Url der docuware Serveradresse</param>
        /// <param name="docuwareUserName">Username des Docuware Benutzers</param>
        /// <param name="docuwarePassword">Password des Docuware Benutzers</param>
        /// <param name="connectionMethod">Verbindungsvariante</param>
        /// <returns>DocuWare Connection</returns>
        public static ServiceConnection Connect(
            string docuwareUri,
            string docuwareUserName,
            string docuwarePassword,
            ConnectionMethod connectionMethod = ConnectionMethod.Default)
        {
            // Validation runs first, so empty input throws before any connection attempt and
            // before the callback is initialized.
            SetCheckConnectionsValues(docuwareUri, docuwareUserName, docuwarePassword);
            // Called on every Connect, before the method switch.
            ServicePointManagerValidationCallback.Initialize();

            switch (connectionMethod)
            {
                case ConnectionMethod.Default:
                    return ConnectDefault();
                case ConnectionMethod.UserAgent:
                    return ConnectWithUserAgent();
                case ConnectionMethod.Org:
                    throw new NotImplementedException(
                        $"Connectionmethode {connectionMethod} nicht implementiert: Bitte andere Mehtode nutzen");
                case ConnectionMethod.Caching:
                    throw new NotImplementedException(
                        $"Connectionmethode {connectionMethod} nicht implementiert: Bitte andere Mehtode nutzen");
                case ConnectionMethod.Ntlm:
                    throw new NotImplementedException(
                        $"Connectionmethode {connectionMethod} nicht implementiert: Bitte andere Mehtode nutzen");
                case ConnectionMethod.DefaultUser:
                    throw new NotImplementedException(
                        $"Connectionmethode {connectionMethod} nicht implementiert: Bitte andere Mehtode nutzen");
                case ConnectionMethod.DisplayLanguageAndFormatCulture:
                    throw new NotImplementedException(
                        $"Connectionmethode {connectionMethod} nicht implementiert: Bitte andere Mehtode nutzen");
                // Reached only by a cast to an undefined value, such as (ConnectionMethod)99.
                default:
                    throw new ArgumentException("Eine unbekannte ConnectionMethode wurde ausgewählt");
            }
        }

        /// <summary>
        /// The URI and user name may not be null or empty, and the password may not be null, empty
        /// or whitespace-only. For example, a user name of "   " passes while a password of "   "
        /// is rejected. Every failure is logged and rethrown.
        /// </summary>
        private static void SetCheckConnectionsValues(string docuware_uri, string docuware_userName, string docuware_password)
        {
            try
            {
                if (string.IsNullOrEmpty(docuware_uri))
                {
                    throw new Exception("Doucware: Der uriString ist leer.");
                }

                if (string.IsNullOrEmpty(docuware_userName))
                {
                    throw new Exception("Doucware: Der UserName ist leer.");
                }

                // Written before the password check, so a failing password leaves this thread's
                // _userName updated while _uri and _password keep their earlier values.
                _userName = docuware_userName;

                if (string.IsNullOrWhiteSpace(docuware_password))
                {
                    throw new Exception("Doucware: Das Password ist leer.");
                }

                // A malformed or relative URI string makes the Uri constructor throw
                // UriFormatException, which is logged and rethrown by the catch below.
                _uri = new Uri(docuware_uri);
                _userName = docuware_userName;
                _password = docuware_password;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }


        }


        private static ServiceConnection ConnectDefault()
        {
            ServiceConnection connection = null;
            try
            {
                connection = ServiceConnection.Create(_uri, _userName, _password);
            }
            catch (Exception)
            {
                // The error log includes the URI and user name but not the password.
                _log.Error($"Problem beim Erstellen der Connection {_uri} {_userName}");
                throw;
            }
            _log.Debug("Connection erfolgreich erstellt");
            return connection;
        }

        /// <summary>
        /// Maskiert ein Passwort: die ersten 4 Zeichen bleiben sichtbar, alle weiteren werden durch * ersetzt
        /// </summary>
        private static string MaskPassword(string password)
        {
            var maskedPassword = new System.Text.StringBuilder();
            const int lengthRevealed = 4;
            try
            {
                // Null or empty input returns an empty string.
                if (string.IsNullOrEmpty(password) || lengthRevealed <= 0)
                    return string.Empty;

                // This will be the number of characters to reveal
                int revealed = Math.Min(password.Length, lengthRevealed);

                // Add the first characters
                for (int i = 0; i < password.Length; i++)
                {
                    // "secret12" becomes "secr****", while a password of four characters or fewer,
                    // such as "abc", stays fully visible.
                    if (i < revealed)
                    {
                        maskedPassword.Append(password[i]);
                    }
                    else
                    {
                        maskedPassword.Append('*');
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is only logged, and the characters built so far are returned.
                _log.Error(e);
            }

            return maskedPassword.ToString();
        }

        private static ServiceConnection ConnectWithUserAgent()
        {

            // Sends a fixed product name and version as the User-Agent header, in addition to the
            // stored credentials.
            return ServiceConnection.Create(_uri, _userName, _password,
                null, null, null,
                new ProductInfoHeaderValue("DocuWare+.NET+API+Test+Client", "1.0"));
        }

        private static ServiceConnection ConnectWithOrg()
        {
            // Passes a fixed organization name along with the stored credentials.
            return ServiceConnection.Create(_uri, _userName, _password, "Example Org");
        }


        private static ServiceConnection ConnectWithCaching()
        {
            // The handler applies the default request cache level to the connection's HTTP
            // requests.
            var requestHandler = new WebRequestHandler
            {
                CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Default)
            };

            return ServiceConnection.Create(_uri, _userName, _password, null, null, requestHandler);
        }

        private static ServiceConnection ConnectWithNTLM()
        {
            // Uses Windows authentication with fixed literal credentials instead of the stored
            // user name and password.
            return ServiceConnection.CreateWithWindowsAuthentication(_uri, "Administrator", "PASSWORD_PLACEHOLDER");
        }


        private static ServiceConnection ConnectWithDefaultUser()
        {
            // Authenticates with the current process identity's default Windows credentials; only
            // _uri is read.
            return ServiceConnection.CreateWithWindowsAuthentication(_uri, System.Net.CredentialCache.DefaultCredentials);
        }

        private static ServiceConnection ConnectWithDisplayLanguageAndFormatCulture()
        {
            var requestHandler = new WebRequestHandler
            {
                CookieContainer = new CookieContainer(),
                UseCookies = true
            };
            // The cookies set German format culture and display language, and they are only sent
            // to requests whose host matches the "localhost" domain.
            requestHandler.CookieContainer.Add(new Cookie("DWFormatCulture", "de", "/", "localhost"));
            requestHandler.CookieContainer.Add(new Cookie("DWLanguage", "de", "/", "localhost"));

            return ServiceConnection.Create(_uri, _userName, _password, null, null, requestHandler);
        }
    }
}
