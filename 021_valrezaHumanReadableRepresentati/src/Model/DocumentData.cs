using valreza.HumanReadableRepresentation.Conversion;
using System;

namespace valreza.HumanReadableRepresentation.Model
{
    /// <summary>
    /// Holds essential metadata about an invoice.
    /// </summary>
    /// <remarks>
    /// All properties are typically mapped from XML invoice data.
    /// </remarks>
    public class DocumentData
    {
        /// <summary>
        /// The attributes on this model are metadata only; InvoiceReader matches on property names,
        /// not on these identifiers.
        /// </summary>
        [InvoiceProperty("DeliveryNoteNumber")]
        public string DeliveryNoteNumber { get; set; }
        /// <summary>
        /// Doctype is written in this exact casing, and the matching is case-sensitive.
        /// </summary>
        [InvoiceProperty("Doctype")]
        public string Doctype { get; set; }
        /// <summary>
        /// Date when the document was issued. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("DocumentDate", converter: typeof(DateConverter))]
        public DateTime? DocumentDate { get; set; }
        /// <summary>
        /// The invoice number associated with the document.
        /// </summary>
        [InvoiceProperty("DocumentNumber")]
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Issue date of the invoice. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("InvoiceDate", converter: typeof(DateConverter))]
        public DateTime? InvoiceDate { get; set; }
        /// <summary>
        /// The invoice number looks like this: RE-2025-03-0009-01
        /// </summary>
        [InvoiceProperty("InvoiceNumber")]
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Optional project number.
        /// </summary>
        [InvoiceProperty("ProjectNumber", optional: true)]
        public string ProjectNumber { get; set; }
        /// <summary>
        /// Optional job number.
        /// </summary>
        [InvoiceProperty("JobNumber", optional: true)]
        public string JobNumber { get; set; }
        /// <summary>
        /// Optional external order number.
        /// </summary>
        [InvoiceProperty("OrderNumber", optional: true)]
        public string OrderNo { get; set; }
        /// <summary>
        /// Payment conditions as described in the document.
        /// </summary>
        [InvoiceProperty("PaymentConditionDocument")]
        public string PaymentConditionDocument { get; set; }
        /// <summary>
        /// Due date for the payment. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("PaymentDueDate", converter: typeof(DateConverter))]
        public DateTime? PaymentDueDate { get; set; }
        /// <summary>
        /// Optional accounting account.
        /// </summary>
        [InvoiceProperty("PostingAccount", optional: true)]
        public string PostingAccount { get; set; }
        /// <summary>
        /// Supplier-generated reference ID for the document.
        /// </summary>
        [InvoiceProperty("SupplierRefId")]
        public string SupplierRefId { get; set; }
        /// <summary>
        /// Date of performance on the service. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("ServiceDate", converter: typeof(DateConverter), optional: true)]
        public DateTime? ServiceDate { get; set; }
        /// <summary>
        /// Start date of the reporting period. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("ServicePeriodStart", converter: typeof(DateConverter), optional: true)]
        public DateTime? ServicePeriodStart { get; set; }
        /// <summary>
        /// End date of the service period. System.DateTime? should be nullable.
        /// </summary>
        [InvoiceProperty("ServicePeriodEnd", converter: typeof(DateConverter), optional: true)]
        public DateTime? ServicePeriodEnd { get; set; }
        /// <summary>
        /// Currency unit used in this document (defaults to "€").
        /// </summary>
        [InvoiceProperty("CurrencyUnit")]
        public string CurrencyUnit { get; set; } = "€";
    }
}
