namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {

    // The fields of a Proposal that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ProposalUsedFields : ServiceDataUsedFields {
    }
}
