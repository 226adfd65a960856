using System;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Rechte einer Adress-Verbindung.
    /// </summary>
    [Flags]
    public enum AccessRights
    {
        None = 0,
        Read = 1,
        READ = Read,
        Write = 2,
        All = Read | Write,
        UseValrezaConnection = 4,
        UseDefaultValueToFallback = 8
    }
}
