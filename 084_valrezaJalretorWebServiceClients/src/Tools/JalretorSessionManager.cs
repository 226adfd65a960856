/*
 * Keeps one shared pool of Jalretor web-service sessions, keyed by the company id the caller
 * passes in, and hands out a pooled session while it is still fresh instead of logging in again.
 * CreateSession resolves a profile, works out login credentials from its custom settings, and
 * builds a Session that the static CreateSession(Session) overload turns into a server session id.
 * That overload retries up to three times, trying a Windows login first and falling back to saving
 * the session. Pool changes, session creation and closing run under a lock on _sessionPool; the
 * lock is re-entrant, so CloseAllSessions and Clear can be called from inside CreateSession on the
 * same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.JalretorSession;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Authentication;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using LogManager = valreza.AF.Common.Logging.LogManager;


namespace valreza.Jalretor.WebServiceClients.Tools
{
    /// <summary>
    /// Used as a process-wide singleton through Instance; all pool state lives in instance fields
    /// of that one object.
    /// </summary>
    public class JalretorSessionManager
    {
        #region Constants

        /// <summary>
        /// Custom-setting key for the older single-string login format read by GetLoginCreditalsV1.
        /// </summary>
        private const string JalretorLoginConfigurationKeyName = "JalretorLogin";

        #endregion

        #region Fields

        private static readonly valreza.AF.Common.Logging.ILog _log = LogManager.GetLogger(typeof(JalretorSessionManager));

        /// <summary>
        /// Maps the companyId argument of CreateSession, not the resolved session company, to the
        /// last successfully created container, so company 0 has its own entry.
        /// </summary>
        private readonly Dictionary<int, JalretorSessionContainer> _sessionPool = new Dictionary<int, JalretorSessionContainer>();
        private static readonly JalretorSessionManager _instance = new JalretorSessionManager();
        /// <summary>
        /// A pooled session is reused only while its LastUsage plus this many seconds lies in the
        /// future.
        /// </summary>
        private int SessionCooldownInSeconds = 300;
        /// <summary>
        /// Starts at DateTime.MinValue. It is compared with profile.LastChangeOn to detect profile
        /// edits made after the last session was built.
        /// </summary>
        private DateTime _lastSessionCreation = DateTime.MinValue;
        /// <summary>
        /// The last non-null profile given to CreateSession. Calls that pass null keep using it.
        /// </summary>
        private Profile _profile;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so _instance is the only object and every caller shares one pool.
        /// </summary>
        private JalretorSessionManager()
        {
        }

        #endregion

        #region Properties

        public static JalretorSessionManager Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Services

        /// <summary>
        /// Looks up IProfileService in the IoC kernel. If it is registered, the default profile is
        /// used; otherwise null is passed and the profile stored by an earlier call applies.
        /// </summary>
        public JalretorSessionContainer CreateSession(int companyId = 0)
        {
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IProfileService>();

            if (profileService != null)
            {
                var profile = profileService.GetDefaultProfile();

                return CreateSession(profile, companyId);
            }
            else
            {
                return CreateSession(null, companyId);
            }
        }

        public JalretorSessionContainer CreateSession(Profile profile, int companyId = 0)
        {
            // The whole check-reuse-create sequence holds the lock, so two callers asking for the
            // same company cannot both log in at once.
            lock (_sessionPool)
            {
                if (profile != null)
                {
                    if (_profile != null)
                    {
                        // If the profile changed after the last session was created, every pooled
                        // session may carry stale credentials or settings, so all are closed and
                        // the pool is emptied before going on.
                        if (_lastSessionCreation < profile.LastChangeOn)
                        {
                            CloseAllSessions();
                        }
                    }

                    _profile = profile;
                }

                if (_sessionPool.ContainsKey(companyId))
                {
                    var sessionContainer = _sessionPool[companyId];
                    if (!sessionContainer.IsClosed)
                    {
                        // Example: a session last used at 10:00:00 is returned until just before
                        // 10:05:00. After that, or if it is closed, a new session replaces it
                        // under the same key.
                        if (sessionContainer.LastUsage.AddSeconds(SessionCooldownInSeconds) > DateTime.Now)
                        {
                            // Diese Session wird noch benutzt - also für alle verwenden...
                            return sessionContainer;
                        }
                    }
                }

                // Set before the login attempt, so a failed attempt still moves the profile-change
                // reference point forward.
                _lastSessionCreation = DateTime.Now;

                var session = new Session();

                var loginCreditals = GetLoginCreditals(_profile);
                // Falls back to the current Windows account with an empty password when Windows
                // login is configured or no user name is set.
                if (loginCreditals.UseWindowsLogin || string.IsNullOrWhiteSpace(loginCreditals.User))
                {
                    session.User = EnvironmentTools.FullUserName;
                    session.Password = "";
                }
                else
                {
                    session.User = loginCreditals.User;
                    // The stored password is decrypted here; only the decrypted value is put on
                    // the Session.
                    session.Password = new EncryptByVersion().Decrypt(loginCreditals.Password);
                }

                _log.InfoFormat("Use: {0}", session.User);

                string clientId = companyId.ToString() ?? "";
                // Reads the session settings for this client id, falling back to the global value
                // and then to an empty string.
                string settings = _profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.JalretorSessionSettings, "", clientId);
                if (!string.IsNullOrWhiteSpace(settings))
                {
                    _log.InfoFormat("JalretorSessionSettings: {0} for Client {1}", settings, clientId);
                }
                else
                {
                    _log.InfoFormat("No JalretorSessionSettings for Client {0}", clientId);
                }

                session.Settings = settings;

                // The pool key stays as passed, so a call with 0 stores its session under key 0
                // while the session itself uses the resolved company id.
                int sessionCompanyId = companyId;
                if (sessionCompanyId == 0) sessionCompanyId = loginCreditals.CompanyId;

                session.Company = sessionCompanyId;
                // CompanySpecified is set only for a positive company, so a resolved company of 0
                // is not sent to the server.
                if (session.Company > 0) session.CompanySpecified = true;
            
                var sessionId = CreateSession(session);

                var result = new JalretorSessionContainer(session, sessionId);

                // Only a container with a session id goes into the pool, replacing any older entry
                // for the same key.
                if (!string.IsNullOrWhiteSpace(sessionId))
                {
                    if (_sessionPool.ContainsKey(companyId)) _sessionPool.Remove(companyId);
                    _sessionPool.Add(companyId, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Tries the separate username, password and company settings first, then the older
        /// single-string setting, and finally falls back to Windows login when both come back
        /// empty.
        /// </summary>
        private LoginCreditals GetLoginCreditals(Profile profile)
        {
            var result = GetLoginCreditalsV2(profile);

            if (result.IsEmpty)
            {
                result = GetLoginCreditalsV1(profile);
            }

            if (result.IsEmpty)
            {
                result = new LoginCreditals();
                result.UseWindowsLogin = true;
            }

            return result;
        }

        private static LoginCreditals GetLoginCreditalsV1(Profile profile)
        {
            string configurationValue = "";

            if (string.IsNullOrWhiteSpace(configurationValue))
            {
                try
                {
                    // A missing key leaves configurationValue empty. Any exception while reading
                    // the settings is logged and swallowed, so an empty string reaches the
                    // builder.
                    if (profile.CustomSettings.ContainsKey(JalretorLoginConfigurationKeyName))
                    {
                        configurationValue = profile.CustomSettings[JalretorLoginConfigurationKeyName];

                        if (!string.IsNullOrWhiteSpace(configurationValue))
                            _log.DebugFormat("using {0} from DefaultProfile", configurationValue);
                    }
                }
                catch (Exception e)
                {
                    _log.Warn(e);
                    // NICHTS
                }
            }

            var loginCreditalsBuilder = new LoginCreditalsFromStringBuilder();

            var result = loginCreditalsBuilder.Create(configurationValue);

            return result;
        }

        private static LoginCreditals GetLoginCreditalsV2(Profile profile)
        {
            var result = new LoginCreditals();

            try
            {
                // All three reads happen before any field is assigned. If one throws, the returned
                // LoginCreditals keeps its defaults and the caller can move on to the V1 lookup.
                string user = profile.GetCustomSettingText(ProfileCustomSettingConstants.JalretorLoginUsername);
                string password = profile.GetCustomSettingText(ProfileCustomSettingConstants.JalretorLoginPassword);
                int companyId = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.JalretorLoginCompanyId, 0);
                
                result.User = user;
                result.Password = password;
                result.CompanyId = companyId;
            }
            catch (Exception e)
            {
                _log.Warn(e);
                // NICHTS
            }

            return result;
        }

        /// <summary>
        /// Returns a server session id, or throws when no id can be obtained.
        /// </summary>
        private static string CreateSession(Session session)
        {
            if (session == null) throw new ArgumentNullException("session");
        
            // Adds TLS 1.2 to the process-wide ServicePointManager protocols without removing the
            // ones already enabled.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            string sessionId = null;

            Exception exception = null;

            Message[] messages = null;

            // At most three attempts. Only timeouts and connect failures lead to another attempt;
            // any other outcome either breaks out with an id or throws.
            for (int i = 0; i < 3; i++)
            {
                // A new SessionService with a corrected URL is created and disposed on every
                // attempt.
                using (var service = UrlCorrector.CorrectURL(new SessionService()))
                {
                    _log.InfoFormat("Erzeuge Session zur URL: {0}", service.Url);

                    bool result = false;

                    try
                    {
                        #region TryWindowsLogin

                        string password = "";
                        string browser = "";

                        try
                        {
                            _log.Info("TryWindowsLogin(...)");

                            // Asks the server to build a session from the calling Windows
                            // identity; sessionId and messages are filled through out parameters.
                            result = service.TryWindowsLogin("GERMAN", password, browser, null, out sessionId, out messages);

                            HandleMessages(messages);
                        }
                        catch (System.Net.WebException webException)
                        {
                            // A timeout here waits 5000 ms and starts the next attempt. Any other
                            // WebException is logged, and result stays false so the Save fallback
                            // below runs.
                            if (webException.Status == System.Net.WebExceptionStatus.Timeout)
                            {
                                _log.WarnFormat(webException.Message);
                                int milliseconds = 5000;
                                _log.InfoFormat("Wait {0}ms", milliseconds);
                                System.Threading.Thread.Sleep(milliseconds);
                                continue;
                            }
                            else
                            {
                                _log.Warn(webException);
                                // NICHTS
                            }
                        }

                        #endregion

                        // If TryWindowsLogin throws a Exception then use old login mode...
                        if (!result)
                        {
                            _log.InfoFormat("Anmeldung über Windowsbenutzer nicht möglich! User:'{0}' Domain: '{1}'", EnvironmentTools.UserName, EnvironmentTools.DomainName);

                            // Fallback login: the server creates a session from the user,
                            // password, company and settings on the Session object and returns its
                            // id.
                            result = service.Save(session, 0, null, out sessionId, out messages);

                            HandleMessages(messages);
                        }
                        else
                        {
                            #region TryWindowsLogin (OK)

                            // Remembers the requested company before Load replaces the local
                            // session object with the server's copy.
                            var sessionCompanyId = session.CompanySpecified ? session.Company : 0;

                            // Only the local parameter is reassigned; the caller still holds the
                            // Session object it passed in.
                            session = service.Load(sessionId, 0, null, out messages);

                            HandleMessages(messages);

                            if (session == null) throw new OperationCanceledByJalretorException("Erzeugte Session konnte nicht geladen werden!");

                            _log.InfoFormat("Geladene Session: {0}", session.Key);
                            if (sessionCompanyId != 0)
                            {
                                session.Company = sessionCompanyId;
                                session.CompanySpecified = true;

                                _log.InfoFormat("Setze Mandanten auf {0}", session.Company);
                                // Saving with the company set returns a session id in sessionId,
                                // which replaces the id from the Windows login.
                                result = service.Save(session, 0, null, out sessionId, out messages);
                                HandleMessages(messages);
                                if (!result)
                                {
                                    var errorMessage = "Erzeugte Session konnte nicht gespeichert werden!";
                                    _log.WarnFormat(errorMessage);
                                    throw new OperationCanceledByJalretorException(errorMessage);
                                }
                            }
                            else
                            {
                                // With no company requested, the key of the loaded session is used
                                // as the id.
                                sessionId = session.Key;
                                result = true;
                            }

                            #endregion
                        }
                    }
                    catch (System.Net.WebException webException)
                    {
                        exception = webException;

                        _log.DebugFormat("{0}:{1}", webException.Status, webException.Message);

                        // Network-level timeouts and connect failures go on to the next attempt.
                        // Every other WebException is logged with its stack trace and rethrown to
                        // the caller.
                        if (webException.Status == System.Net.WebExceptionStatus.Timeout ||
                            webException.Status == System.Net.WebExceptionStatus.ConnectFailure)
                        {
                            _log.WarnFormat(webException.Message);
                            continue;
                        }
                        else
                        {
                            _log.Error(String.Format("{0}: {1} ({2})", webException.Status, webException.Message, webException.StackTrace));
                            throw;
                        }
                    }

                    // A successful login with a session object ends the loop. A login the server
                    // refused throws at once with the joined message texts, without retrying.
                    if (result && session != null)
                    {
                        _log.DebugFormat("Session: {0} für Mandant {1} erzeugt!", sessionId, session.Company);

                        if (Environment.UserInteractive)
                        {
                            Console.WriteLine(@"Session: {0}", sessionId);
                        }

                        break;
                    }
                    else
                    {
                        HandleMessages(messages);
                        string details = "N/A";
                        if (messages.Any()) details = string.Join(Environment.NewLine, messages.Select(x => x.Text));

                        throw new OperationCanceledException(String.Format("Can not create Session! for {1} Details: {0}", details, GetSessionData(session)));
                    }
                }
            }

            // Reached with an empty id when all three attempts ended in a timeout or connect
            // failure.
            if (string.IsNullOrWhiteSpace(sessionId))
            {
                var url = UrlCorrector.URLRoot;
                throw new OperationCanceledException("Connection to " + url + " failed - Session ID not set!");
            }

            return sessionId;
        }

        /// <summary>
        /// Builds a one-line diagnostic string for error messages: company, user, profile name and
        /// settings. The password is not included.
        /// </summary>
        private static string GetSessionData(Session session)
        {
            var sb = new System.Text.StringBuilder();

            sb.Append(string.Format("Company='{0}' ", session.Company));
            sb.Append("User='" + session.User + "' ");
            sb.Append("Profilename='" + session.Profilename + "' ");
            sb.Append("Settings='" + session.Settings + "' ");

            return sb.ToString();
        }

        /// <summary>
        /// Logs each server message as an error or info entry depending on IsError; a null array
        /// logs nothing.
        /// </summary>
        private static void HandleMessages(Message[] messages)
        {
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    if (message.IsError)
                    {
                        _log.Error(String.Format("{0} {1}: {2}", message.MessageNumber, message.Title, message.Text));
                    }
                    else
                    {
                        _log.Info(String.Format("{0} {1}: {2}", message.MessageNumber, message.Title, message.Text));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the server session by id and logs the server messages only when the delete
        /// fails. The container is marked closed even then, but not when Delete throws.
        /// </summary>
        public void CloseSession(JalretorSessionContainer mandantenSessionContainer)
        {
            using (var service = UrlCorrector.CorrectURL(new SessionService()))
            {
                Console.WriteLine(service.Url);

                Console.WriteLine("Erzeuge Session...");

                Message[] messages;
                var result = service.Delete(mandantenSessionContainer.SessionId, out messages);

                if (!result)
                {
                    HandleMessages(messages);
                }

                mandantenSessionContainer.MarkAsClosed();
            }
        }

        public void CloseAllSessions()
        {
            lock (_sessionPool)
            {
                // A failure closing one session is logged and does not stop the others from being
                // closed.
                foreach (JalretorSessionContainer sessionContainer in _sessionPool.Values)
                {
                    try
                    {
                        CloseSession(sessionContainer);
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }

                // Clear takes the same lock again, which is allowed because the lock is held by
                // this thread.
                Clear();
            }
        }

        /// <summary>
        /// Empties the pool without deleting the server sessions, and resets the stored credentials
        /// and URL state in UrlCorrector.
        /// </summary>
        public void Clear()
        {
            lock (_sessionPool)
            {
                _sessionPool.Clear();
                UrlCorrector.ClearCredentials();
                UrlCorrector.Clear();
            }
        }
        #endregion
    }
}
