/*
 * Implementers expose a read-write integer Id and a read-write string Title.
 */
namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public interface IDatasourceConfigModel
    {
        int Id { get; set; }
        string Title { get; set; }
    }
}
