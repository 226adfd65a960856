namespace valreza.Jalretor.WebServiceClients.JalretorVendor {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PersAccountUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorUsedFields))]
    public class AccountUsedFields : ServiceDataUsedFields {
        
        private string classField;
        
        private string accountNoField;
        
        private string designationField;
        
        private string designation2Field;
        
        private string matchcodeField;
        
        private string rightField;
        
        private string asOIAccountField;
        
        private string postBlockedField;
        
        private string validFromField;
        
        private string validToField;
        
        private string deleteRegisteredField;
        
        private string lastAccPageField;
        
        private string designationPrevField;
        
        private string designation2PrevField;
        
        private string oldDescValidUntilField;
        
        private string changeDateField;
        
        private string changedByField;
        
        private string versionField;
        
        private string groupObjectField;
        
        private string indivDifferenceField;
        
        private string balanceAmountField;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string accountingWithDim5Field;
        
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        public string AccountNo {
            get {
                return this.accountNoField;
            }
            set {
                this.accountNoField = value;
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
        
        public string Matchcode {
            get {
                return this.matchcodeField;
            }
            set {
                this.matchcodeField = value;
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
        
        public string AsOIAccount {
            get {
                return this.asOIAccountField;
            }
            set {
                this.asOIAccountField = value;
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
        
        public string DeleteRegistered {
            get {
                return this.deleteRegisteredField;
            }
            set {
                this.deleteRegisteredField = value;
            }
        }
        
        public string LastAccPage {
            get {
                return this.lastAccPageField;
            }
            set {
                this.lastAccPageField = value;
            }
        }
        
        public string DesignationPrev {
            get {
                return this.designationPrevField;
            }
            set {
                this.designationPrevField = value;
            }
        }
        
        public string Designation2Prev {
            get {
                return this.designation2PrevField;
            }
            set {
                this.designation2PrevField = value;
            }
        }
        
        public string OldDescValidUntil {
            get {
                return this.oldDescValidUntilField;
            }
            set {
                this.oldDescValidUntilField = value;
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
        
        public string BalanceAmount {
            get {
                return this.balanceAmountField;
            }
            set {
                this.balanceAmountField = value;
            }
        }
        
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        public string AccountingWithDim5 {
            get {
                return this.accountingWithDim5Field;
            }
            set {
                this.accountingWithDim5Field = value;
            }
        }
    }
}
