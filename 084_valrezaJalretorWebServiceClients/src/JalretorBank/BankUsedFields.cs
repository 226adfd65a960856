namespace valreza.Jalretor.WebServiceClients.JalretorBank {

    // The fields of a Bank that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class BankUsedFields : MasterdataUsedFields {
    }
}
