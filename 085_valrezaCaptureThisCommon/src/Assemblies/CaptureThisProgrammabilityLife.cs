namespace valreza.CaptureThis.Common.Assemblies
{
    /// <summary>
    /// How long a programmability (plug-in class) applies; the plug-ins name only ENDLESS.
    /// </summary>
    public enum CaptureThisProgrammabilityLife
    {
        ENDLESS
    }
}
