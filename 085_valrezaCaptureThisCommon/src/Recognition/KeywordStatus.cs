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
        // used by the learning services (030)
        Deleted = 3,
        KeywordOtherPos = 4,
        NoKeyword = 5,
        Normal = 6,
        PossiblyUpdated = 8,
        // used by the recognition engine (106)
        Multiple = 1300
    }
}
