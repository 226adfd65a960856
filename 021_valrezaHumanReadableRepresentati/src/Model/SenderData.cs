namespace valreza.HumanReadableRepresentation.Model
{
    /// <summary>
    /// Contains information about the invoice sender.
    /// </summary>
    public class SenderData
    {
        /// <summary>City of the sender’s address from document metadata.</summary>
        [InvoiceProperty("SenderCityDocument")]
        public string SenderCityDocument { get; set; }
        /// <summary>Country of the sender’s address.</summary>
        [InvoiceProperty("SenderCountryDocument")]
        public string SenderCountryDocument { get; set; }
        /// <summary>Email address of the sender.</summary>
        [InvoiceProperty("SenderEmailDocument")]
        public string SenderEmailDocument { get; set; }
        /// <summary>Primary IBAN of the sender for bank transfers.</summary>
        [InvoiceProperty("SenderIban1Document")]
        public string SenderIban1Document { get; set; }
        /// <summary>Name of the invoice sender entity.</summary>
        [InvoiceProperty("SenderNameDocument")]
        public string SenderNameDocument { get; set; }
        /// <summary>Phone number of the sender.</summary>
        [InvoiceProperty("SenderPhoneDocument")]
        public string SenderPhoneDocument { get; set; }
        /// <summary>Street of the sender’s address.</summary>
        [InvoiceProperty("SenderStreetDocument")]
        public string SenderStreetDocument { get; set; }
        /// <summary>Tax number issued by local authorities.</summary>
        [InvoiceProperty("SenderTaxNoDocument")]
        public string SenderTaxNoDocument { get; set; }
        /// <summary>VAT identification number of the sender.</summary>
        [InvoiceProperty("SenderVatIdDocument")]
        public string SenderVatIdDocument { get; set; }
        /// <summary>ZIP code of the sender’s address.</summary>
        [InvoiceProperty("SenderZipDocument")]
        public string SenderZipDocument { get; set; }
    }
}
