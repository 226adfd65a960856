/*
 * Declares save, get-by-id and delete methods for CSV, SQL and LDAP datasources, one set per kind,
 * while GetAllDatasources returns every kind together as IDatasource.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.ExternalDataImport.Entities;

namespace valreza.Learning.Core.IServices
{
    public interface IDatasourceService
    {
        void SaveCsvDatasource(CsvDatasource datasource);

        void SaveSqlDatasource(SqlDatasource datasource);

        void SaveLdapDatasource(LdapDatasource datasource);

        CsvDatasource GetCsvDatasource(int datasourceId);

        SqlDatasource GetSqlDatasource(int datasourceId);

        LdapDatasource GetLdapDatasource(int datasourceId);

        IList<IDatasource> GetAllDatasources();

        void DeleteCsvDatasource(int datasourceId);

        void DeleteSqlDatasource(int datasourceId);

        void DeleteLdapDatasource(int datasourceId);

        /// <summary>
        /// Row deletion exists only for CSV and SQL datasources, and is keyed by a row id rather
        /// than a datasource id.
        /// </summary>
        void DeleteCsvDatasourceRow(int id);

        void DeleteSqlDatasourceRow(int id);
    }
}
