using System;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// One import of an SQL source: which source table (SourceName) goes into which table, for
    /// which organisational units (comma lists of keys).
    /// </summary>
    public class SqlDatasourceRow
    {
        public int Id { get; set; }
        public Guid ObjectId { get; set; }
        public int SqlDatasourceId { get; set; }
        public SqlDatasource Datasource { get; set; }
        public string SourceName { get; set; }
        public string ImportTable { get; set; }
        public string CompanyOrganizationalUnits2 { get; set; }
        public string CompanyOrganizationalUnits3 { get; set; }
    }
}
