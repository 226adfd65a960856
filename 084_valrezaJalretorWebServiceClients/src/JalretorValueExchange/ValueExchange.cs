#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.JalretorValueExchange {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class ValueExchange : ServiceData {
        
        private decimal valueField;
        
        private bool valueFieldSpecified;
        
        private int companyField;
        
        private bool companyFieldSpecified;
        
        private int sourceCompanyField;
        
        private bool sourceCompanyFieldSpecified;
        
        private string businessYearField;
        
        private string periodField;
        
        private string periodUpToField;
        
        private string currencyField;
        
        private int planningField;
        
        private bool planningFieldSpecified;
        
        private string businessUnitField;
        
        private string businessUnitUpToField;
        
        private string businessSectorField;
        
        private string businessSectorUpToField;
        
        private string accountTypeField;
        
        private string accountField;
        
        private string accountUpToField;
        
        private string legalSystemField;
        
        private string costCenterField;
        
        private string costCenterUpToField;
        
        private string costObjectField;
        
        private string costObjectUpToField;
        
        private string projectField;
        
        private string projectUpToField;
        
        private string costElementField;
        
        private string costElementUpToField;
        
        private string valueCharacterField;
        
        private string measureUnitField;
        
        private string measureUnitUpToField;
        
        private string contraObjectField;
        
        private string contraObjectUpToField;
        
        private string contraObjectTypeField;
        
        private string valueTypeField;
        
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified {
            get {
                return this.valueFieldSpecified;
            }
            set {
                this.valueFieldSpecified = value;
            }
        }
        
        public int Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompanySpecified {
            get {
                return this.companyFieldSpecified;
            }
            set {
                this.companyFieldSpecified = value;
            }
        }
        
        public int SourceCompany {
            get {
                return this.sourceCompanyField;
            }
            set {
                this.sourceCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SourceCompanySpecified {
            get {
                return this.sourceCompanyFieldSpecified;
            }
            set {
                this.sourceCompanyFieldSpecified = value;
            }
        }
        
        public string BusinessYear {
            get {
                return this.businessYearField;
            }
            set {
                this.businessYearField = value;
            }
        }
        
        public string Period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        public string PeriodUpTo {
            get {
                return this.periodUpToField;
            }
            set {
                this.periodUpToField = value;
            }
        }
        
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        public int Planning {
            get {
                return this.planningField;
            }
            set {
                this.planningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PlanningSpecified {
            get {
                return this.planningFieldSpecified;
            }
            set {
                this.planningFieldSpecified = value;
            }
        }
        
        public string BusinessUnit {
            get {
                return this.businessUnitField;
            }
            set {
                this.businessUnitField = value;
            }
        }
        
        public string BusinessUnitUpTo {
            get {
                return this.businessUnitUpToField;
            }
            set {
                this.businessUnitUpToField = value;
            }
        }
        
        public string BusinessSector {
            get {
                return this.businessSectorField;
            }
            set {
                this.businessSectorField = value;
            }
        }
        
        public string BusinessSectorUpTo {
            get {
                return this.businessSectorUpToField;
            }
            set {
                this.businessSectorUpToField = value;
            }
        }
        
        public string AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public string AccountUpTo {
            get {
                return this.accountUpToField;
            }
            set {
                this.accountUpToField = value;
            }
        }
        
        public string LegalSystem {
            get {
                return this.legalSystemField;
            }
            set {
                this.legalSystemField = value;
            }
        }
        
        public string CostCenter {
            get {
                return this.costCenterField;
            }
            set {
                this.costCenterField = value;
            }
        }
        
        public string CostCenterUpTo {
            get {
                return this.costCenterUpToField;
            }
            set {
                this.costCenterUpToField = value;
            }
        }
        
        public string CostObject {
            get {
                return this.costObjectField;
            }
            set {
                this.costObjectField = value;
            }
        }
        
        public string CostObjectUpTo {
            get {
                return this.costObjectUpToField;
            }
            set {
                this.costObjectUpToField = value;
            }
        }
        
        public string Project {
            get {
                return this.projectField;
            }
            set {
                this.projectField = value;
            }
        }
        
        public string ProjectUpTo {
            get {
                return this.projectUpToField;
            }
            set {
                this.projectUpToField = value;
            }
        }
        
        public string CostElement {
            get {
                return this.costElementField;
            }
            set {
                this.costElementField = value;
            }
        }
        
        public string CostElementUpTo {
            get {
                return this.costElementUpToField;
            }
            set {
                this.costElementUpToField = value;
            }
        }
        
        public string ValueCharacter {
            get {
                return this.valueCharacterField;
            }
            set {
                this.valueCharacterField = value;
            }
        }
        
        public string MeasureUnit {
            get {
                return this.measureUnitField;
            }
            set {
                this.measureUnitField = value;
            }
        }
        
        public string MeasureUnitUpTo {
            get {
                return this.measureUnitUpToField;
            }
            set {
                this.measureUnitUpToField = value;
            }
        }
        
        public string ContraObject {
            get {
                return this.contraObjectField;
            }
            set {
                this.contraObjectField = value;
            }
        }
        
        public string ContraObjectUpTo {
            get {
                return this.contraObjectUpToField;
            }
            set {
                this.contraObjectUpToField = value;
            }
        }
        
        public string ContraObjectType {
            get {
                return this.contraObjectTypeField;
            }
            set {
                this.contraObjectTypeField = value;
            }
        }
        
        public string ValueType {
            get {
                return this.valueTypeField;
            }
            set {
                this.valueTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CheckTabCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CheckTabCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public Message[] Messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[1]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CompleteDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CompleteDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public ValueExchange[] ReturnDataTab {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ValueExchange[])(this.results[1]));
            }
        }
        
        public Message[] messages {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Message[])(this.results[2]));
            }
        }
    }
}

#pragma warning restore 1591
