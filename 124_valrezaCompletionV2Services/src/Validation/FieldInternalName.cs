using valreza.CaptureThis.Common.Recognition;

namespace valreza.CompletionV2.Services.Validation
{
    /// <summary>
    /// The internal field names as the validation rules of the completion name them: those of
    /// InternalNameFieldMapper, plus the short names of its totals and line-item fields.
    /// </summary>
    public class FieldInternalName : InternalNameFieldMapper
    {
        public const string Gross = GrossTotal;
        public const string UnitPrice = UnitPriceNet;
        public const string Discount = "Discount";
        public const string InvoiceValueOfGoods = "InvoiceValueOfGoods";
        public const string PackagingAndShipping = "PackagingAndShipping";
    }
}
