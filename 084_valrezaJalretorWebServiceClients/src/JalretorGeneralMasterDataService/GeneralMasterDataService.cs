/*
 * A synchronous SOAP client for one remote operation, Load. Load sends a session string, a key, an
 * integer of flags and a field selection, and gets back one master data record plus a list of
 * messages. The record type and the field-selection type are empty subclasses of the shared
 * ServiceData and ServiceDataUsedFields. So a loaded record carries only the Key and AddedFieldTab
 * members of those bases.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorGeneralMasterDataService {

    /// <summary>
    /// Client of the Jalretor general master data service (the company's master data by key); only
    /// its Load call, which WebServiceClients.GeneralMasterDataService makes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GeneralMasterDataServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    public class GeneralMasterDataService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public GeneralMasterDataService() {
            // Every new instance points at a fixed endpoint; set Url after construction to call
            // another server.
            this.Url = "http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Data/GeneralMasterDataService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Load", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GeneralMasterData Load(string Session, string Key, int Flags, GeneralMasterDataUsedFields FieldsToLoad, out Message[] Messages) {
            // The parameters are sent in this order and under these names inside the wrapped
            // request element, so reordering or renaming them changes the request. The reply comes
            // back as an array: the return value in slot 0 and the out value Messages in slot 1.
            // If Invoke throws, neither is assigned.
            object[] results = this.Invoke("Load", new object[] {
                        Session,
                        Key,
                        Flags,
                        FieldsToLoad});
            Messages = ((Message[])(results[1]));
            return ((GeneralMasterData)(results[0]));
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class GeneralMasterData : ServiceData {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class GeneralMasterDataUsedFields : ServiceDataUsedFields {
    }
}
