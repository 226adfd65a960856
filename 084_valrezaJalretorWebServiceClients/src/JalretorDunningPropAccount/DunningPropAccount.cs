namespace valreza.Jalretor.WebServiceClients.JalretorDunningPropAccount {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ProposalAccount : ServiceData {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DunningPropAccount : ProposalAccount {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DunningProposalOI : ServiceData {
    }
}
