using System;

namespace valreza.CaptureThis.Common.Supplier
{
    [Serializable]
    public enum WarningState
    {
        /// <summary>
        /// Critical is 0, so an unset warning state reads as Critical.
        /// </summary>
        Critical,
        Warning,
        Information,
    }
}
