/*
 * Plain settings holder for one LDAP connection; LdapConnectionFactory.Setup reads every property
 * to create the connection and bind it.
 */
using System.DirectoryServices.Protocols;

namespace valreza.Data
{
    public class LdapConnectionConfigurationContainer
    {
        public string ServerName { get; set; }

        public int Port { get; set; }

        public AuthType AuthType { get; set; }

        public bool UseSsl { get; set; }

        public bool TrustAllCertificates { get; set; }

        public int Protcollversion { get; set; }

        public string BindDn { get; set; }

        public string BindPassword { get; set; }
    }
}
