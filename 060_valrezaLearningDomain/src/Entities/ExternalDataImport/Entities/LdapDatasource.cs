/*
 * Describes one LDAP directory that master data is imported from: its server, port and SSL use,
 * the authentication type, protocol version, certificate handling and bind credentials. It also
 * holds a list of LdapDatasourceRow entries, which starts out empty.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// An LDAP directory that master data is imported from.
    /// </summary>
    public class LdapDatasource : IDatasource
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ServerName { get; set; }
        public int ServerPort { get; set; }
        public bool UseSSL { get; set; }
        /// <summary>
        /// The type comes from System.DirectoryServices.Protocols, so its values are that library's
        /// bind methods.
        /// </summary>
        public AuthType AuthType { get; set; }
        public int ProtocolVersion { get; set; }
        public bool TrustAllCertificates { get; set; }
        public string BindDn { get; set; }
        public string BindPassword { get; set; }
        public IList<LdapDatasourceRow> LdapDatasourceRows { get; set; } = new List<LdapDatasourceRow>();
    }
}
