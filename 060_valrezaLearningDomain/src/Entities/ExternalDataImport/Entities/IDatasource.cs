/*
 * A data source given by a numeric Id and a Title.
 */
namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    public interface IDatasource
    {
        int Id { get; set; }
        string Title { get; set; }
    }
}
