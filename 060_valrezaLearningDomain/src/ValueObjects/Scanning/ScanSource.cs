namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// The driver interface a scanner is reached through.
    /// </summary>
    public enum ScanSource
    {
        Twain,
        Wia
    }
}
