/*
 * Repository contract for CSV, SQL and LDAP external data sources, each kind with its own save,
 * get-by-id, list-all and delete-by-id method instead of one shared polymorphic set.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IDatasourceRepository : IRepository {
        void SaveCsvDatasource(CsvDatasource datasource);
        void SaveSqlDatasource(SqlDatasource datasource);
        void SaveLdapDatasource(LdapDatasource datasource);
        CsvDatasource GetCsvDatasource(int datasourceId);
        SqlDatasource GetSqlDatasource(int datasourceId);
        LdapDatasource GetLdapDatasource(int datasourceId);
        IList<CsvDatasource> GetAllCsvDatasources();
        IList<SqlDatasource> GetAllSqlDatasources();
        IList<LdapDatasource> GetAllLdapDatasources();
        void DeleteCsvDatasource(int datasourceId);
        void DeleteSqlDatasource(int datasourceId);
        void DeleteLdapDatasource(int datasourceId);
        /// <summary>
        /// Row-level deletes exist only for SQL and CSV sources, and they take a row id rather than
        /// a datasource id.
        /// </summary>
        void DeleteSqlDatasourceRow(int dataSourceRowId);
        void DeleteCsvDatasourceRow(int dataSourceRowId);
    }
}
