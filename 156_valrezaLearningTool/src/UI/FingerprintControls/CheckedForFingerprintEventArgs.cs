using System;

namespace valreza.LearningTool.UI.FingerprintControls
{
    /// <summary>
    /// Data of <see cref="CheckedForFingerprintEventHandler"/>: raised after a check against a fingerprint.
    /// </summary>
    public class CheckedForFingerprintEventArgs : EventArgs
    {
    }
}
