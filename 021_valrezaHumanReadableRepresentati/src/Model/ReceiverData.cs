namespace valreza.HumanReadableRepresentation.Model
{
    /// <summary>
    /// Contains information about the invoice recipient and the delivery address.
    /// </summary>
    public class ReceiverData
    {
        /// <summary>City of the invoice receiver's address.</summary>
        [InvoiceProperty("ReceiverCity")]
        public string ReceiverCity { get; set; }
        /// <summary>Company name of the receiver.</summary>
        [InvoiceProperty("ReceiverCompany")]
        public string ReceiverCompany { get; set; }
        /// <summary>Country of the receiver’s billing address.</summary>
        [InvoiceProperty("ReceiverCountry")]
        public string ReceiverCountry { get; set; }
        /// <summary>Optional department within the receiving organization.</summary>
        [InvoiceProperty("ReceiverDepartment", optional: true)]
        public string ReceiverDepartment { get; set; }
        /// <summary>Descriptive label for the receiver (e.g. name line).</summary>
        [InvoiceProperty("ReceiverDescription")]
        public string ReceiverDescription { get; set; }
        /// <summary>Contact name of the recipient.</summary>
        [InvoiceProperty("ReceiverName")]
        public string ReceiverName { get; set; }
        /// <summary>City of the delivery address (if separate from invoice).</summary>
        [InvoiceProperty("ReceiverOfGoodsCity")]
        public string ReceiverOfGoodsCity { get; set; }
        /// <summary>Company name at the delivery address.</summary>
        [InvoiceProperty("ReceiverOfGoodsCompany")]
        public string ReceiverOfGoodsCompany { get; set; }
        /// <summary>Country of the delivery address.</summary>
        [InvoiceProperty("ReceiverOfGoodsCountry")]
        public string ReceiverOfGoodsCountry { get; set; }
        /// <summary>Street of the delivery address.</summary>
        [InvoiceProperty("ReceiverOfGoodsStreet")]
        public string ReceiverOfGoodsStreet { get; set; }
        /// <summary>ZIP code of the delivery address.</summary>
        [InvoiceProperty("ReceiverOfGoodsZip")]
        public string ReceiverOfGoodsZip { get; set; }
        /// <summary>Street of the invoice receiver.</summary>
        [InvoiceProperty("ReceiverStreet")]
        public string ReceiverStreet { get; set; }
        /// <summary>VAT ID of the receiving entity.</summary>
        [InvoiceProperty("ReceiverVatId")]
        public string ReceiverVatId { get; set; }
        /// <summary>ZIP code of the receiver's billing address.</summary>
        [InvoiceProperty("ReceiverZip")]
        public string ReceiverZip { get; set; }
    }
}
