/*
 * Exposes a control's internal field name and its untyped internal value, both read-only.
 */
namespace valreza.CompletionV2.WinForm.Base.BaseControls;

public interface ICanBeMappedForValidation
{
    public object CompletionInternalValue { get; }

    public string InternalNameOfField { get; }

}
