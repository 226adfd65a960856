/*
 * Declares how an LdapConnection is set up, from separate server, bind and TLS values or from one
 * configuration container, and exposes a connection through a property.
 */
using System.DirectoryServices.Protocols;

namespace valreza.Data
{
    public interface ILdapConnectionFactory
    {
        LdapConnection LdapConnection { get; }

        LdapConnection Setup(string serverName, int port, AuthType authType, bool useSsl, int protocolVersion, string bindDn, string bindPassword, bool trustAllCertificates);

        LdapConnection Setup(LdapConnectionConfigurationContainer ldapConnectionConfigurationContainer);
    }
}
