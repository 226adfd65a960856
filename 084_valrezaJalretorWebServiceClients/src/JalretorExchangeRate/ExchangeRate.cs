namespace valreza.Jalretor.WebServiceClients.JalretorExchangeRate {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ExchangeRate : ServiceData {
    }
}
