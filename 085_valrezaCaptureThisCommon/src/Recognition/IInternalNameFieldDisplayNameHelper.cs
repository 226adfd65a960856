/*
 * Resolves a field's display name from its internal name string.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public interface IInternalNameFieldDisplayNameHelper
    {
        string GetDisplayNameForInternalNameOfField(string internalNameOfField);
    }
}
