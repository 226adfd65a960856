namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Safe first, so it is the default value (0).
    /// </summary>
    public enum KeywordStatus
    {
        Safe,
        Unsafe,
        Error,
        Unknown = -1,
        None = Unknown,
        Default = Unknown
    }
}
