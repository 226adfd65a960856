namespace valreza.Jalretor.WebServiceClients.JalretorUser {

    // The fields of a User that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class UserUsedFields : ServiceDataUsedFields {

        public string ChangeDate { get; set; }
    }
}
