namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Workflow))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WorkflowStep))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Masterdata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingNote))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DownPaymentRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OIData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAccData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountAssignment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Transaction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IIBTransaction))]
    public abstract partial class ServiceData {
        
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
}
