using System;

namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// Raised when scanning a page has just started.
    /// </summary>
    public delegate void ScanningPageStartedEventHandler(object sender, EventArgs e);
}
