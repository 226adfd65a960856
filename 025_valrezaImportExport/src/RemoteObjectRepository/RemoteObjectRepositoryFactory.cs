/*
 * Chooses the repository factory by the runtime type of the row's DataSource, testing CSV, SQL and
 * LDAP in that order, and hands the row to that factory. A subclass of one of these models goes to
 * the first branch it matches.
 */
using valreza.ImportExport.ExternalDataImport.Model;
using System;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public class RemoteObjectRepositoryFactory
    {
        public virtual IRemoteObjectRepository CreateRemoteObjectRepository(BaseDatasourceRowImportModel datasourceRow)
        {
            IRemoteObjectRepositoryFactory factory;

            if (datasourceRow.DataSource is CsvDatasourceImportModel)
            {
                factory = new RemoteCsvRepositoryFactory();
            }
            else if (datasourceRow.DataSource is SqlDatasourceImportModel)
            {
                factory = new RemoteSqlRepositoryFactory();
            }
            else if (datasourceRow.DataSource is LdapDatasourceImportModel)
            {
                factory = new RemoteLdapRepositoryFactory();
            }
            else
            {
                // Any other datasource type, including a null DataSource, fails here with
                // NotSupportedException.
                throw new NotSupportedException("Die Datenquelle wird nicht unterstützt");
            }

            return factory.CreateRemoteObjectRepository(datasourceRow);
        }
    }
}
