namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    public class CsvDatasourceRow
    {
    }
}
