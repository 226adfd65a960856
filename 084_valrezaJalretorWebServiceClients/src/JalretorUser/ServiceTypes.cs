// The data types that every Jalretor service shares (http://jalretor-software/webservices/), as the proxies beside it declare them.
namespace valreza.Jalretor.WebServiceClients.JalretorUser {

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class ServiceDataUsedFields {
        
        /// <summary>
        /// Backing field of Key; the XML serializer reaches it through the public property.
        /// </summary>
        private string keyField;
        
        /// <summary>
        /// Backing field of AddedFieldTab, serialized the same way as Key.
        /// </summary>
        private string addedFieldTabField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <summary>
        /// Both properties pass values through with no checks, so null or any text is stored
        /// unchanged.
        /// </summary>
        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
}
