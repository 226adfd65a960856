/*
 * Delegate type for events carrying a checked-for-fingerprint state change.
 */
namespace valreza.LearningTool.UI.FingerprintControls
{
    public delegate void CheckedForFingerprintEventHandler(object sender, CheckedForFingerprintEventArgs e);

}
