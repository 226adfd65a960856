namespace valreza.Jalretor.WebServiceClients.JalretorVendor {

    // A vendor account (a personal account).
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Vendor : PersAccount {
    }
}
