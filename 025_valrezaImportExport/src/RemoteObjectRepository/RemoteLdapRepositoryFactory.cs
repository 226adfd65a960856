/*
 * Builds an LDAP repository from an import datasource row. The row is cast to the LDAP row type
 * and its DataSource to the LDAP datasource model, so any other type throws InvalidCastException.
 * Creating a repository from a datasource alone throws NotSupportedException.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.Learning.Domain.Entities.Profiles;
using System;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteLdapRepositoryFactory : IRemoteObjectRepositoryFactory
    {
        public IRemoteObjectRepository CreateRemoteObjectRepository(BaseDatasourceRowImportModel datasourceRow)
        {
            var ldapDatasourceRow = (LdapDatasourceRowImportModel)datasourceRow;
            var repository = new RemoteLdapRepository((LdapDatasourceImportModel)ldapDatasourceRow.DataSource, ldapDatasourceRow);

            return repository;
        }

        public IRemoteObjectRepository CreateRemoteObjectRepository(IDatasourceImportModel datasource)
        {
            throw new System.NotSupportedException();
        }

     
    }
}
