using System;
using System.DirectoryServices.Protocols;

namespace valreza.Learning.Data.IRepositories.Ldap
{
    /// <summary>
    /// Contract of LdapRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILdapRepository
    {
        valreza.Data.ILdapConnectionFactory LdapConnectionFactory { get; }
        SearchResponse SendSearchRequest(string baseDn, string filter, SearchScope seachScope);
    }
}
