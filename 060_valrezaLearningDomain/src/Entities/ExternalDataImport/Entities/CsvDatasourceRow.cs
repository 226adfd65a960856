using System;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    /// <summary>
    /// One import of a CSV source: which file (SourceName) goes into which table, for which
    /// organisational units (comma lists of keys).
    /// </summary>
    public class CsvDatasourceRow
    {
        public int Id { get; set; }
        public Guid ObjectId { get; set; }
        public int CsvDatasourceId { get; set; }
        public CsvDatasource Datasource { get; set; }
        public string SourceName { get; set; }
        public string ImportTable { get; set; }
        public string CompanyOrganizationalUnits2 { get; set; }
        public string CompanyOrganizationalUnits3 { get; set; }
    }
}
