/*
 * Holds two-letter document-type codes as string constants, covering plain, with-order, credit and
 * order-confirmation variants.
 */
namespace valreza.VALDERO.InvoiceControl
{
    public static class InvoiceType
    {
        public const string Invoice = "IN";
        public const string InvoiceWithOrder = "LI";
        public const string Credit = "CR";
        public const string CreditWithOrder = "LC";
        public const string OrderConfirmation = "OC";
        public const string OrderConfirmationWithOrder = "OO";
    }
}
