/*
 * Immutable event payload that carries the new needs-validation flag, fixed at construction and
 * exposed read-only to event handlers.
 */
namespace valreza.CompletionV2.WinForm.Base.BaseControls
{
  public class NeedsValidationChangedEventHandlerArgs
  {
    private readonly bool _needsValidation;

    public bool NeedsValidation
    {
      get { return _needsValidation; }
    }

    public NeedsValidationChangedEventHandlerArgs(bool needsValidation)
    {
      _needsValidation = needsValidation;
    }
  }
}
