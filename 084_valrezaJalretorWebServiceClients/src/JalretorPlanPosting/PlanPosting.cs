namespace valreza.Jalretor.WebServiceClients.JalretorPlanPosting {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class PlanPosting : ServiceData {
    }
}
