/*
 * Request body that CreateInvoiceBasketItem posts to create a basket item, serialized in snake
 * case by AmadeusApi's formatter. Nullable fields left unset are sent as JSON null under the
 * formatter's default settings. The bool flags always go out as true or false.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class CreateInvoiceBasketItemRequest
    {
        public string ExternalId { get; set; }
        public int? ProjectNumber { get; set; }
        public int? TradeNumber { get; set; }
        public int? SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string InternalInvoiceNumber { get; set; }
        public string InvoiceType { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public DateTime? InvoiceReceiptDate { get; set; }
        public DateTime? InvoiceDueDate { get; set; }
        public string BookingText { get; set; }
        public string ResponsiblePerson { get; set; }
        public double? AmountGross { get; set; }
        public double? AmountNet { get; set; }
        public double? VatPercent { get; set; }
        public bool IsApproved1 { get; set; }
        public string Approval1By { get; set; }
        public DateTime? Approval1On { get; set; }
        public bool IsApproved2 { get; set; }
        public string Approval2By { get; set; }
        public DateTime? Approval2On { get; set; }
        public string InstallmentDescription { get; set; }
        public double? DiscountNet { get; set; }
        public double? CashDiscountNet { get; set; }
        public bool Is13b { get; set; }
    }
}
