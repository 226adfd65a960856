/*
 * Kinds of supplier list; the lower-case names are aliases with the same values, 0–2.
 */
namespace valreza.CaptureThis.Common.Supplier
{
    public enum SupplierTableType
    {
        PriorizedSupplier,
        BadSupplier,
        BadTexts,
        priorizedSupplier = PriorizedSupplier,
        badSupplier = BadSupplier,
        badTexts = BadTexts
    }
}
