/*
 * Calls the vendor SOAP service synchronously. Each method packs its input parameters into an
 * object array and passes it with the operation name to the inherited Invoke. It then unpacks the
 * returned array: the first element is the return value, and the following elements are the out
 * parameters in declaration order. The constructor sets the endpoint that every call uses.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorVendor {

    /// <summary>
    /// Client of the Jalretor vendor service: the calls that WebServiceClients.VendorService makes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VendorServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    public class VendorService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Every call posts to Url; a caller can assign another endpoint after construction and
        /// before calling.
        /// </summary>
        public VendorService() {
            this.Url = "http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Accnt/VendorService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Account[] LoadTab(string Session, Vendor Search, int Flags, VendorUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            // The array order must match the method's parameter order, because Invoke maps the
            // entries onto this method's parameters by position.
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((Account[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/Save", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Save(string Session, Vendor Data, int Flags, VendorUsedFields FieldsToSave, out string Key, out Message[] Messages) {
            object[] results = this.Invoke("Save", new object[] {
                        Session,
                        Data,
                        Flags,
                        FieldsToSave});
            // The out values follow the return value: the key at index 1 and the messages at index
            // 2.
            Key = ((string)(results[1]));
            Messages = ((Message[])(results[2]));
            return ((bool)(results[0]));
        }
    }
}
