/*
 * Contract for an LDAP helper that is initialized from a profile or a connection configuration
 * container, and lists attribute names from a directory search by base DN, filter and scope.
 */
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using valreza.Data;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Ldap
{
    public interface ILdapService
    {
        void InitializeByProfile(Profile profile);
        void InitializeByContainer(LdapConnectionConfigurationContainer container);
        IEnumerable<string> GetAttributeNamesFromSearch(string baseDn, string filter, SearchScope searchScope);
    }
}
