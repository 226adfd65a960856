namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Workflow : ServiceData {
        
        private int templateField;
        
        private bool templateFieldSpecified;
        
        private string typeField;
        
        private int objectIDField;
        
        private bool objectIDFieldSpecified;
        
        private int nextActivityField;
        
        private bool nextActivityFieldSpecified;
        
        private bool editableField;
        
        private bool editableFieldSpecified;
        
        private WorkflowStep[] wFStepTabField;
        
        /// <remarks/>
        public int Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TemplateSpecified {
            get {
                return this.templateFieldSpecified;
            }
            set {
                this.templateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public int ObjectID {
            get {
                return this.objectIDField;
            }
            set {
                this.objectIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIDSpecified {
            get {
                return this.objectIDFieldSpecified;
            }
            set {
                this.objectIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int NextActivity {
            get {
                return this.nextActivityField;
            }
            set {
                this.nextActivityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NextActivitySpecified {
            get {
                return this.nextActivityFieldSpecified;
            }
            set {
                this.nextActivityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Editable {
            get {
                return this.editableField;
            }
            set {
                this.editableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EditableSpecified {
            get {
                return this.editableFieldSpecified;
            }
            set {
                this.editableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public WorkflowStep[] WFStepTab {
            get {
                return this.wFStepTabField;
            }
            set {
                this.wFStepTabField = value;
            }
        }
    }
}
