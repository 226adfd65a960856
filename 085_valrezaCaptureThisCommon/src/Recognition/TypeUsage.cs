/*
 * Scope a type applies to: all of them, line items only, or fields only; All is 0 and the default.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public enum TypeUsage
    {
        All,
        LineItems,
        Fields
    }
}
