using System;

namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// Raised after scanning finished or was aborted.
    /// </summary>
    public delegate void ScanningEndedEventHandler(object sender, EventArgs e);
}
