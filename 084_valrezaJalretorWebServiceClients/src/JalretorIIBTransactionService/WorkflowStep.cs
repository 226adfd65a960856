namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class WorkflowStep : ServiceData {
        
        private int workflowIDField;
        
        private bool workflowIDFieldSpecified;
        
        private int objectIDField;
        
        private bool objectIDFieldSpecified;
        
        private string workflowTypeField;
        
        private int serialNumberField;
        
        private bool serialNumberFieldSpecified;
        
        private int activityField;
        
        private bool activityFieldSpecified;
        
        private string activityDesignationField;
        
        private string activityAbbreviationField;
        
        private string userField;
        
        private System.DateTime dateField;
        
        private bool dateFieldSpecified;
        
        private int stateField;
        
        private bool stateFieldSpecified;
        
        private string commentField;
        
        private System.DateTime commentChangedAtField;
        
        private bool commentChangedAtFieldSpecified;
        
        private string commentChangedByField;
        
        private string noteField;
        
        private bool finishedField;
        
        private bool finishedFieldSpecified;
        
        private System.DateTime changedField;
        
        private bool changedFieldSpecified;
        
        private System.DateTime originallyChangedAtField;
        
        private bool originallyChangedAtFieldSpecified;
        
        private string changedByField;
        
        private string guidField;
        
        private int object1IDField;
        
        private bool object1IDFieldSpecified;
        
        private string typeField;
        
        private bool isRelevantForUserField;
        
        private bool isRelevantForUserFieldSpecified;
        
        private bool toBeDecidedByCurrentUserField;
        
        private bool toBeDecidedByCurrentUserFieldSpecified;
        
        /// <remarks/>
        public int WorkflowID {
            get {
                return this.workflowIDField;
            }
            set {
                this.workflowIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WorkflowIDSpecified {
            get {
                return this.workflowIDFieldSpecified;
            }
            set {
                this.workflowIDFieldSpecified = value;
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
        public string WorkflowType {
            get {
                return this.workflowTypeField;
            }
            set {
                this.workflowTypeField = value;
            }
        }
        
        /// <remarks/>
        public int SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SerialNumberSpecified {
            get {
                return this.serialNumberFieldSpecified;
            }
            set {
                this.serialNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActivitySpecified {
            get {
                return this.activityFieldSpecified;
            }
            set {
                this.activityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ActivityDesignation {
            get {
                return this.activityDesignationField;
            }
            set {
                this.activityDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string ActivityAbbreviation {
            get {
                return this.activityAbbreviationField;
            }
            set {
                this.activityAbbreviationField = value;
            }
        }
        
        /// <remarks/>
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StateSpecified {
            get {
                return this.stateFieldSpecified;
            }
            set {
                this.stateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CommentChangedAt {
            get {
                return this.commentChangedAtField;
            }
            set {
                this.commentChangedAtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CommentChangedAtSpecified {
            get {
                return this.commentChangedAtFieldSpecified;
            }
            set {
                this.commentChangedAtFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CommentChangedBy {
            get {
                return this.commentChangedByField;
            }
            set {
                this.commentChangedByField = value;
            }
        }
        
        /// <remarks/>
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        /// <remarks/>
        public bool Finished {
            get {
                return this.finishedField;
            }
            set {
                this.finishedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinishedSpecified {
            get {
                return this.finishedFieldSpecified;
            }
            set {
                this.finishedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Changed {
            get {
                return this.changedField;
            }
            set {
                this.changedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangedSpecified {
            get {
                return this.changedFieldSpecified;
            }
            set {
                this.changedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime OriginallyChangedAt {
            get {
                return this.originallyChangedAtField;
            }
            set {
                this.originallyChangedAtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OriginallyChangedAtSpecified {
            get {
                return this.originallyChangedAtFieldSpecified;
            }
            set {
                this.originallyChangedAtFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        /// <remarks/>
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        public int Object1ID {
            get {
                return this.object1IDField;
            }
            set {
                this.object1IDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Object1IDSpecified {
            get {
                return this.object1IDFieldSpecified;
            }
            set {
                this.object1IDFieldSpecified = value;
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
        public bool IsRelevantForUser {
            get {
                return this.isRelevantForUserField;
            }
            set {
                this.isRelevantForUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsRelevantForUserSpecified {
            get {
                return this.isRelevantForUserFieldSpecified;
            }
            set {
                this.isRelevantForUserFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ToBeDecidedByCurrentUser {
            get {
                return this.toBeDecidedByCurrentUserField;
            }
            set {
                this.toBeDecidedByCurrentUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ToBeDecidedByCurrentUserSpecified {
            get {
                return this.toBeDecidedByCurrentUserFieldSpecified;
            }
            set {
                this.toBeDecidedByCurrentUserFieldSpecified = value;
            }
        }
    }
}
