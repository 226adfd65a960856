namespace valreza.Jalretor.WebServiceClients.JalretorSBU1 {

    // The fields of a SBU1 that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class SBU1UsedFields : ServiceDataUsedFields {
    }
}
