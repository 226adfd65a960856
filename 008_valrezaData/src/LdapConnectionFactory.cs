using System;
using System.DirectoryServices.Protocols;
using valreza.AF.Common.Logging;

namespace valreza.Data
{
    /// <summary>
    /// Holds at most one LdapConnection at a time. Each Setup call disposes the previous
    /// connection, builds a new one from the settings, binds it, and stores it in LdapConnection.
    /// Dispose releases the current connection when the caller is done.
    /// </summary>
    public class LdapConnectionFactory : ILdapConnectionFactory, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LdapConnectionFactory));

        public LdapConnection LdapConnection { get; private set; }

        public LdapConnection Setup(
            string serverName,
            int port,
            AuthType authType,
            bool useSsl,
            int protocolVersion,
            string bindDn,
            string bindPassword,
            bool trustAllCertificates)
        {
            // The container overload calls ResetConnection again; the second call finds
            // LdapConnection null and does nothing.
            ResetConnection();
            var ldapConnectionConfigurationContainer = new LdapConnectionConfigurationContainer
            {
                ServerName = serverName,
                Port = port,
                AuthType = authType,
                UseSsl = useSsl,
                Protcollversion = protocolVersion,
                BindDn = bindDn,
                BindPassword = bindPassword,
                TrustAllCertificates = trustAllCertificates,
            };
            return Setup(ldapConnectionConfigurationContainer);
        }

        public LdapConnection Setup(LdapConnectionConfigurationContainer ldapConnectionConfigurationContainer)
        {
            try
            {
                // Disposing the old connection first means a connection returned by an earlier
                // Setup must not be used after this call.
                ResetConnection();
                var ldapDirectoryIdentifier = new LdapDirectoryIdentifier(ldapConnectionConfigurationContainer.ServerName, ldapConnectionConfigurationContainer.Port);
                // The property is assigned before Bind, so if binding fails it still holds the
                // new, unbound connection when the exception is rethrown.
                LdapConnection = new LdapConnection(ldapDirectoryIdentifier);
                LdapConnection.AuthType = ldapConnectionConfigurationContainer.AuthType;
                LdapConnection.SessionOptions.SecureSocketLayer = ldapConnectionConfigurationContainer.UseSsl;
                LdapConnection.SessionOptions.ProtocolVersion = ldapConnectionConfigurationContainer.Protcollversion;

                if (ldapConnectionConfigurationContainer.TrustAllCertificates)
                {
                    // The callback is set only when requested; otherwise the session's default
                    // certificate check applies.
                    LdapConnection.SessionOptions.VerifyServerCertificate = VerifyServerCertificate;
                }
                var networkCredential = new System.Net.NetworkCredential(ldapConnectionConfigurationContainer.BindDn, ldapConnectionConfigurationContainer.BindPassword);
                // Bind uses the DN and password as a NetworkCredential with the configured
                // AuthType; a rejected bind throws and goes to the handlers below.
                LdapConnection.Bind(networkCredential);
                Log.Debug("LdapConnection to '" + ldapConnectionConfigurationContainer.ServerName + "' is created successfully.");
            }
            catch (LdapException e)
            {
                Log.Error(e);
                // LDAP failures also log the error code; both handlers rethrow the original
                // exception, so callers still see the failure.
                Log.Debug($"ErrorCode: {e.ErrorCode}");
                throw;
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
            return LdapConnection;
        }

        /// <summary>
        /// Accepts every server certificate it is asked about and logs an info line each time.
        /// </summary>
        private bool VerifyServerCertificate(LdapConnection connection, System.Security.Cryptography.X509Certificates.X509Certificate certificate)
        {
            Log.Info("LdapConnection trusts all certificates");
            return true;
        }

        private void ResetConnection()
        {
            if (LdapConnection != null)
            {
                LdapConnection.Dispose();
                LdapConnection = null;
            }
        }

        /// <summary>
        /// Should be called when the calling instance is finished working with the last connection
        /// </summary>
        public void Dispose()
        {
            // Disposes but does not set the property to null, so LdapConnection still refers to
            // the disposed object afterwards.
            if (LdapConnection != null)
            {
                LdapConnection.Dispose();
            }
        }
    }
}
