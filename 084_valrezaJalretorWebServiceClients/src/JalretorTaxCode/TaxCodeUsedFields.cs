namespace valreza.Jalretor.WebServiceClients.JalretorTaxCode {

    // The fields of a TaxCode that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class TaxCodeUsedFields : ServiceDataUsedFields {

        public string ChangeDate { get; set; }
    }
}
