/*
 * Lists validation categories with explicit integer values. Unknown is zero, which is also the
 * default value of an unassigned field of this enum type.
 */
namespace valreza.Validation.Core.Input
{

    /// <summary>
    /// Defines constants for the different categories of validation
    /// </summary>
    public enum ValidationCategory
    {
        Unknown = 0,
        Default = 1,
        Amount = 2,
        Invoice = 3,
        Vehicle = 4,
        LineItemArticleNumbers = 5,
        LineItemAmountRelaitons = 6,
        LineItemTaxes = 7,
        Nornetix = 8,
        Expertise = 9,
        ExpertiseWithoutDB = 10,
        Buchhaltung = 11,
        Zahlungsavis = 12,
        Fleet = 13,
        InvoiceLineItemAmounts = 14
    }
}
