/*
 * Declares a factory that builds an IRemoteObjectRepository from either a single datasource row
 * model or a datasource model.
 */
using valreza.ImportExport.ExternalDataImport.Model;

namespace valreza.ImportExport.RemoteObjectRepository
{
    public interface IRemoteObjectRepositoryFactory
    {
        IRemoteObjectRepository CreateRemoteObjectRepository(BaseDatasourceRowImportModel datasourceRow);

        IRemoteObjectRepository CreateRemoteObjectRepository(IDatasourceImportModel datasource);
    }
}
