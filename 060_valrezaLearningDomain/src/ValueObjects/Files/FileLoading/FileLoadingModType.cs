/*
 * Names the kinds of file loading modification; Completed is zero and so the default.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    public enum FileLoadingModType
    {
        Completed,
        Date,
        Dms,
        DoumentsTable,
        FieldValueCombination,
        MaxCount,
        ProfileId
    }
}
