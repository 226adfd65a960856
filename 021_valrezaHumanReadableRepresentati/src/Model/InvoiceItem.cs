using System;

namespace valreza.HumanReadableRepresentation.Model
{
    /// <summary>
    /// Represents an individual position (line item) within an invoice.
    /// Includes quantity, pricing, tax rate, and optional order or job reference.
    /// </summary>
    public class InvoiceItem : IGroupableInvoiceItem
    {
        /// <summary>Article number or SKU for the item.</summary>
        [InvoiceProperty("ArticleNo")]
        public string ArticleNo { get; set; }
        /// <summary>Textual description of the item.</summary>
        [InvoiceProperty("Description")]
        public string Description { get; set; }
        /// <summary>Optional job position number that ties this invoice to a project or production job.</summary>
        [InvoiceProperty("JobPositionNumber")]
        public string JobPositionNumber { get; set; }
        /// <summary>Optional order position number matching the original purchase order line.</summary>
        [InvoiceProperty("OrderPositionNumber")]
        public string OrderPositionNumber { get; set; }
        /// <summary>Internal invoice line item number within the document.</summary>
        [InvoiceProperty("PositionNumber")]
        public string PositionNumber { get; set; }
        /// <summary>Quantity of the item as a decimal for precise calculations.</summary>
        [InvoiceProperty("Quantity")]
        public decimal Quantity { get; set; }
        /// <summary>Tax rate applied to this item (e.g. 19 for 19%).</summary>
        [InvoiceProperty("TaxRate")]
        public decimal TaxRate { get; set; }
        /// <summary>Total price including tax for this line item.</summary>
        [InvoiceProperty("TotalPrice")]
        public decimal TotalPrice { get; set; }
        /// <summary>Total net price for the item before applying any discount.</summary>
        [InvoiceProperty("TotalPriceNetBeforeDiscount")]
        public decimal TotalPriceNetBeforeDiscount { get; set; }
        /// <summary>Unit of measurement used (e.g. "pcs", "kg", "hours").</summary>
        [InvoiceProperty("Unit")]
        public string Unit { get; set; }
        /// <summary>Unit price excluding tax.</summary>
        [InvoiceProperty("UnitPrice")]
        public decimal UnitPrice { get; set; }
        /// <summary>Unit price before any discount was applied.</summary>
        [InvoiceProperty("UnitPriceNetBeforeDiscount")]
        public decimal UnitPriceNetBeforeDiscount { get; set; }
        /// <summary>Start date of the service period covered by this invoice item.</summary>
		[InvoiceProperty("ServicePeriodStart")]
        public DateTime ServicePeriodStart { get; set; }
        /// <summary>End date of the service period covered by this invoice item.</summary>
        [InvoiceProperty("ServicePeriodEnd")]
        public DateTime ServicePeriodEnd { get; set; }
    }
}
