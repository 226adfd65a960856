using valreza.AF.Presentation;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm
{
    /// <summary>
    /// A control or tab page that holds completion controls and validates them as one.
    /// </summary>
    public interface ICompletionContainer : ICanValidateInput, IControl
    {
    }
}
