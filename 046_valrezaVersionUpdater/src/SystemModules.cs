namespace valreza.VersionUpdater
{
    /// <summary>
    /// The module names that update steps belong to; DatabaseVersionUpdater runs the steps of CaptureThis_Core.
    /// </summary>
    public static class SystemModules
    {
        public const string CaptureThis_Core = "CaptureThis.Core";
    }
}
