namespace valreza.Jalretor.WebServiceClients.JalretorPlanPosting {

    // The fields of a PlanPosting that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PlanPostingUsedFields : ServiceDataUsedFields {
    }
}
