namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class DunningProposalPrintInfo : ServiceData {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ProposalAccount : ServiceData {
    }
}
