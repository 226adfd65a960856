namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Unknown is the default value (0), before a mode is chosen.
    /// </summary>
    public enum AlternativeTextMode
    {
        Unknown,

        ShowFirst,

        Join,

        Hide
    }
}
