namespace valreza.Learning.Domain.ValueObjects.CI
{
    /// <summary>
    /// The table formats are stored in.
    /// </summary>
    public enum FormatTable
    {
        Attached
    }
}
