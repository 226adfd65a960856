/*
 * Gives read access to a control's configuration container, typed over object.
 */
using valreza.AF.Common;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

public interface IConfiguredControl
{
    IConfigContainer<object> ConfigContainer { get; }
}
