/*
 * Enumerates table line kinds, numbered implicitly from None = 0; most document kinds get a
 * headline, a data and a sum member in that order, so inserting a member renumbers every member
 * after it.
 */
namespace valreza.FieldDefinitions
{
    public enum TableLineType
    {
        None,
        GlobalStart,
        GlobalHeadline,
        GlobalFooter,
        GlobalEnd,
        InvoiceBlockHeadline,
        InvoiceData,
        InvoiceBlockSum,
        DeliveryNoteBlockHeadline,
        DeliveryNoteData,
        DeliveryNoteBlockSum,
        AvisBlockHeadline,
        AvisData,
        AvisBlockSum,
        RequestForPaymentBlockHeadline,
        RequestForPaymentData,
        RequestForPaymentBlockSum,
        OrderBlockHeadline,
        OrderData,
        OrderBlockSum,
        AccountStatementBlockHeadline,
        AccountStatementData,
        AccountStatementBlockSum,
        OrderConfirmationBlockHeadline,
        OrderConfirmationData,
        OrderConfirmationBlockSum,
        AccountingData,
        CommoditiesManagementDeliveredData,
        /// <summary>
        /// Every Jalretor field shown returns an empty TableLineTypes list.
        /// </summary>
        GenericLine,
    }
}
