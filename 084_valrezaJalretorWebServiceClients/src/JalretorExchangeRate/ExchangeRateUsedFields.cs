namespace valreza.Jalretor.WebServiceClients.JalretorExchangeRate {

    // The fields of a ExchangeRate that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ExchangeRateUsedFields : ServiceDataUsedFields {
    }
}
