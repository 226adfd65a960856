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
        Writeable = Write,
        All = Read | Write,
        UseValrezaConnection = 4,
        UseDefaultValueToFallback = 8,
        // used by the learning services (030)
        CanWrite = Write,
        CanMasterData = 16
    }
}
