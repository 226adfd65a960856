/*
 * Sends a LoadTab request to the business year service over SOAP and turns the reply into an array
 * of business years plus service messages. The caller picks the returned fields with a
 * BusinessYearUsedFields object and narrows the search with SearchParameters. The XmlInclude
 * attributes let the base-typed members that carry these objects be serialized with their derived
 * types.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorBusinessYear {

    /// <summary>
    /// Client of the Jalretor business year service: the call that WebServiceClients.BusinessYearService makes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BusinessYearServiceSoap", Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceDataUsedFields))]
    public class BusinessYearService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public BusinessYearService() {
            this.Url = "http://erp-server.example/Produktiv/Rechnungswesen/services/ws1accng/BusinessYearService.asmx";
        }

        /// <summary>
        /// With Wrapped style, the parameters travel inside a single LoadTab element in the order
        /// of this method's parameters, so that order must not change.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://jalretor-software/webservices/LoadTab", RequestNamespace="http://jalretor-software/webservices/", ResponseNamespace="http://jalretor-software/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BusinessYear[] LoadTab(string Session, BusinessYear Search, int Flags, BusinessYearUsedFields FieldsToLoad, SearchParameters SearchParams, out Message[] Messages) {
            // Invoke throws on a SOAP fault, so Messages is set only on success; results holds the
            // return value first, then the out value.
            object[] results = this.Invoke("LoadTab", new object[] {
                        Session,
                        Search,
                        Flags,
                        FieldsToLoad,
                        SearchParams});
            Messages = ((Message[])(results[1]));
            return ((BusinessYear[])(results[0]));
        }
    }
}

namespace valreza.Jalretor.WebServiceClients.JalretorBusinessYear {

    // The fields of a business year that a call loads: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class BusinessYearUsedFields : ServiceDataUsedFields {

        /// <summary>
        /// Each selection property is a string; a null one is left out of the request, so only the
        /// fields that are set reach the service.
        /// </summary>
        public string PostingPeriodTab { get; set; }

        public string TransactionBlocked { get; set; }

        public string YearClosed { get; set; }

        public string ChangeDate { get; set; }
    }
}
