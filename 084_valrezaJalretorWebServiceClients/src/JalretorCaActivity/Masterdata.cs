namespace valreza.Jalretor.WebServiceClients.JalretorCaActivity {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Masterdata : ServiceData {
    }
}
