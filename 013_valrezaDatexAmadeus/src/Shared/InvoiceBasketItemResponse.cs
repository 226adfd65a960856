/*
 * Basket item as the API returns it from create, single retrieve and retrieve-all, bound from
 * snake-case JSON keys by AmadeusApi's formatter. It mirrors CreateInvoiceBasketItemRequest and
 * adds the server-assigned Id plus created/changed audit fields.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class InvoiceBasketItemResponse
    {
        public string Id { get; set; }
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
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn and ChangedOn are not nullable, so when the key is absent they keep
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string ChangedBy { get; set; }
        public DateTime ChangedOn { get; set; }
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
