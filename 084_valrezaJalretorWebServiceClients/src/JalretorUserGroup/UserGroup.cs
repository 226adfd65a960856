namespace valreza.Jalretor.WebServiceClients.JalretorUserGroup {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class UserGroup : ServiceData {
    }
}
