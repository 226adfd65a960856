namespace valreza.Jalretor.WebServiceClients.JalretorCaActivity {

    // The fields of a CaActivity that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class CaActivityUsedFields : ServiceDataUsedFields {
    }
}
