using System;

namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// Raised after a single page is scanned.
    /// </summary>
    public delegate void ScanningPageEndedEventHandler(object sender, EventArgs e);
}
