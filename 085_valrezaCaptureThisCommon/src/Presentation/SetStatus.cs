/*
 * Status callback with message and progress; noProgress is optional and defaults to null.
 */
namespace valreza.CaptureThis.Common.Presentation
{
    public delegate void SetStatus(string message, int progress, bool? noProgress = null);
}
