using System;

namespace valreza.Learning.Domain.ValueObjects.Scanning
{
    /// <summary>
    /// Raised as scanning is about to begin.
    /// </summary>
    public delegate void ScanningEndingEventHandler(object sender, EventArgs e);
}
