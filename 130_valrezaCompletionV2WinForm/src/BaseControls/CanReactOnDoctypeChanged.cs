/*
 * Declares a single parameterless callback, OnDoctypeChanged, that implementers must provide.
 */
namespace valreza.CompletionV2.WinForm.BaseControls;

public interface CanReactOnDoctypeChanged
{
    void OnDoctypeChanged();
}
