/*
 * Sends LDAP search requests over a connection held by an ILdapConnectionFactory, which is
 * resolved from the Ninject kernel when the repository is constructed. The factory's connection
 * must be set up before any search; otherwise the LdapConnection property throws
 * InvalidOperationException. SendSearchRequest wraps the base DN, filter and scope in a
 * SearchRequest and casts the reply to SearchResponse.
 */
using valreza.AF.Common;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Ldap;
using Ninject;
using System;
using System.DirectoryServices.Protocols;

namespace valreza.Learning.Data.Repositories.Ldap
{
    public class LdapRepository : ILdapRepository
    {
        public ILdapConnectionFactory LdapConnectionFactory { get; }

        private LdapConnection LdapConnection
        {
            get
            {
                if (LdapConnectionFactory.LdapConnection == null)
                {
                    throw new InvalidOperationException("@First use Setup");
                }

                return LdapConnectionFactory.LdapConnection;
            }
        }

        public LdapRepository()
        {
            LdapConnectionFactory = IoC_Kernel.Kernel.Instance.Get<ILdapConnectionFactory>();
        }

        public SearchResponse SendSearchRequest(string baseDn, string filter, SearchScope seachScope)
        {
            var searchResponse = (SearchResponse)LdapConnection.SendRequest(new SearchRequest(baseDn, filter, seachScope));

            return searchResponse;
        }
    }
}
