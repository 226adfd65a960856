/*
 * Import modes; Undefined is zero, so a default-initialized DataImportMode reads as Undefined.
 */
namespace valreza.Learning.WinForms.Tools
{
    public enum DataImportMode
    {
        Undefined,
        Override,
        UpdateOnly,
        InsertOnly,
        InsertOrUpdate
    }
}
