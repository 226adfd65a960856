namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class FollowerTransactionInfo : PostingNote {
        
        private string followerAccountField;
        
        /// <remarks/>
        public string FollowerAccount {
            get {
                return this.followerAccountField;
            }
            set {
                this.followerAccountField = value;
            }
        }
    }
}
