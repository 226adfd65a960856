namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FollowerTransactionInfo))]
    public partial class PostingNote : Masterdata {
        
        private int postingNoField;
        
        private bool postingNoFieldSpecified;
        
        /// <remarks/>
        public int PostingNo {
            get {
                return this.postingNoField;
            }
            set {
                this.postingNoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PostingNoSpecified {
            get {
                return this.postingNoFieldSpecified;
            }
            set {
                this.postingNoFieldSpecified = value;
            }
        }
    }
}
