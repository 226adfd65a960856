    using System.Xml.Serialization;
namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposalPrintInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalOI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposalOI))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningPropAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Proposal))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposal))]
    public abstract class ServiceData {
        
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProposalUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposalUsedFields))]
    public class ServiceDataUsedFields {
        
        private string keyField;
        
        private string addedFieldTabField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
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
