namespace valreza.Jalretor.WebServiceClients.JalretorAsset {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AssetCCe : ServiceData {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class InvestTaxCredit : ServiceData {
    }
}
