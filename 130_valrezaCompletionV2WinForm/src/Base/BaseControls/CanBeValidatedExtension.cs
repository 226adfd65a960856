/*
 * Reports a validation failure only when the item must be safe and its validity container says it
 * is not safe.
 */
namespace valreza.CompletionV2.WinForm.Base.BaseControls
{
  public static class CanBeValidatedExtension
  {
    public static bool MustBeValidFailed(this ICanBeValidated canBeValidated)
    {
      return canBeValidated.MustBeSafe && !canBeValidated.Validity.IsSafe();
    }
  }
}
