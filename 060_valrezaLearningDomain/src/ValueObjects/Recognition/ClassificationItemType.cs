namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// What an OCR item of an address block was classified as.
    /// </summary>
    public enum ClassificationItemType
    {
        None,
        NullThings,
        Salutation,
        Title,
        FirstName,
        Name,
        Company,
        Description,
        Street,
        ZipCode,
        City,
        State,
        Country
    }
}
