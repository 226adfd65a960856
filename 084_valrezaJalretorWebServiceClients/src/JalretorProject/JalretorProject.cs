namespace valreza.Jalretor.WebServiceClients.JalretorProject {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class SearchParameters {
        
        private ServiceDataUsedFields searchFieldsField;
        
        private string sortingField;
        
        private int maxLinesField;
        
        private bool maxLinesFieldSpecified;
        
        private string keyGreaterThanField;
        
        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }
        
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }
        
        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CaDimensionUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObjectUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUsedFields))]
    public partial class ServiceDataUsedFields {
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LikeCostObjectUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectUsedFields))]
    public partial class CaDimensionUsedFields : ServiceDataUsedFields {
        
        private string userNumberField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string responsibleField;
        
        private string matchcodeField;
        
        private string dimensionField;
        
        private string seasonFactorsField;
        
        private string deleteRegisteredField;
        
        private string postBlockedField;
        
        private string validFromField;
        
        private string validToField;
        
        private string lineControlField;
        
        private string rightField;
        
        private string statisticalField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;
        
        public string UserNumber {
            get {
                return this.userNumberField;
            }
            set {
                this.userNumberField = value;
            }
        }
        
        public string Designation {
            get {
                return this.designationField;
            }
            set {
                this.designationField = value;
            }
        }
        
        public string Designation2 {
            get {
                return this.designation2Field;
            }
            set {
                this.designation2Field = value;
            }
        }
        
        public string Responsible {
            get {
                return this.responsibleField;
            }
            set {
                this.responsibleField = value;
            }
        }
        
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
            }
        }
        
        public string Dimension {
            get {
                return this.dimensionField;
            }
            set {
                this.dimensionField = value;
            }
        }
        
        public string SeasonFactors {
            get {
                return this.seasonFactorsField;
            }
            set {
                this.seasonFactorsField = value;
            }
        }
        
        public string DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
        
        public string PostBlocked {
            get {
                return this.postBlockedField;
            }
            set {
                this.postBlockedField = value;
            }
        }
        
        public string ValidFrom {
            get {
                return this.validFromField;
            }
            set {
                this.validFromField = value;
            }
        }
        
        public string ValidTo {
            get {
                return this.validToField;
            }
            set {
                this.validToField = value;
            }
        }
        
        public string LineControl {
            get {
                return this.lineControlField;
            }
            set {
                this.lineControlField = value;
            }
        }
        
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        public string Statistical {
            get {
                return this.statisticalField;
            }
            set {
                this.statisticalField = value;
            }
        }
        
        public string ChangeDate {
            get {
                return this.changeDateField;
            }
            set {
                this.changeDateField = value;
            }
        }
        
        public string ChangedBy {
            get {
                return this.changedByField;
            }
            set {
                this.changedByField = value;
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string GroupObject {
            get {
                return this.groupObjectField;
            }
            set {
                this.groupObjectField = value;
            }
        }
        
        public string IndivDifference {
            get {
                return this.indivDifferenceField;
            }
            set {
                this.indivDifferenceField = value;
            }
        }
    }
}
