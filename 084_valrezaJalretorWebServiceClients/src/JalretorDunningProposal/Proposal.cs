using System;
using System.Xml.Serialization;
namespace valreza.Jalretor.WebServiceClients.JalretorDunningProposal {
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DunningProposal))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Proposal : ServiceData {
        
        private string nameField;
        
        private string proposalTypeField;
        
        private int statusField;
        
        private bool statusFieldSpecified;
        
        private decimal totalAmountDueField;
        
        private bool totalAmountDueFieldSpecified;

        private System.DateTime dateCreatedField;
        
        private bool dateCreatedFieldSpecified;
        
        private string createdByField;
        
        private System.DateTime dateExecutedField;
        
        private bool dateExecutedFieldSpecified;
        
        private string executedByField;
        
        private string selectionCriteriaField;
        
        private System.DateTime adviceDateField;
        
        private bool adviceDateFieldSpecified;
        
        private bool noLongerEditableField;
        
        private bool noLongerEditableFieldSpecified;
        
        private bool notificationCompletedField;
        
        private bool notificationCompletedFieldSpecified;
        
        private bool outputCompleteField;
        
        private bool outputCompleteFieldSpecified;
        
        private int specialFunctionField;
        
        private bool specialFunctionFieldSpecified;
        
        private string sBUField;
        
        private int businessUnitCountryField;
        
        private bool businessUnitCountryFieldSpecified;
        
        private int storableSelectionField;
        
        private bool storableSelectionFieldSpecified;
        
        private string additionalSelectionField;

        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string ProposalType {
            get {
                return this.proposalTypeField;
            }
            set {
                this.proposalTypeField = value;
            }
        }
        
        /// <remarks/>
        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateCreated {
            get {
                return this.dateCreatedField;
            }
            set {
                this.dateCreatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateCreatedSpecified {
            get {
                return this.dateCreatedFieldSpecified;
            }
            set {
                this.dateCreatedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateExecuted {
            get {
                return this.dateExecutedField;
            }
            set {
                this.dateExecutedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateExecutedSpecified {
            get {
                return this.dateExecutedFieldSpecified;
            }
            set {
                this.dateExecutedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ExecutedBy {
            get {
                return this.executedByField;
            }
            set {
                this.executedByField = value;
            }
        }
        
        /// <remarks/>
        public string SelectionCriteria {
            get {
                return this.selectionCriteriaField;
            }
            set {
                this.selectionCriteriaField = value;
            }
        }
        
        /// <remarks/>
        public decimal TotalAmountDue {
            get {
                return this.totalAmountDueField;
            }
            set {
                this.totalAmountDueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TotalAmountDueSpecified {
            get {
                return this.totalAmountDueFieldSpecified;
            }
            set {
                this.totalAmountDueFieldSpecified = value;
            }
        }

        /// <remarks/>
        public System.DateTime AdviceDate {
            get {
                return this.adviceDateField;
            }
            set {
                this.adviceDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdviceDateSpecified {
            get {
                return this.adviceDateFieldSpecified;
            }
            set {
                this.adviceDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool NoLongerEditable {
            get {
                return this.noLongerEditableField;
            }
            set {
                this.noLongerEditableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NoLongerEditableSpecified {
            get {
                return this.noLongerEditableFieldSpecified;
            }
            set {
                this.noLongerEditableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool NotificationCompleted {
            get {
                return this.notificationCompletedField;
            }
            set {
                this.notificationCompletedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NotificationCompletedSpecified {
            get {
                return this.notificationCompletedFieldSpecified;
            }
            set {
                this.notificationCompletedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool OutputComplete {
            get {
                return this.outputCompleteField;
            }
            set {
                this.outputCompleteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OutputCompleteSpecified {
            get {
                return this.outputCompleteFieldSpecified;
            }
            set {
                this.outputCompleteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SpecialFunction {
            get {
                return this.specialFunctionField;
            }
            set {
                this.specialFunctionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpecialFunctionSpecified {
            get {
                return this.specialFunctionFieldSpecified;
            }
            set {
                this.specialFunctionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string SBU {
            get {
                return this.sBUField;
            }
            set {
                this.sBUField = value;
            }
        }
        
        /// <remarks/>
        public int BusinessUnitCountry {
            get {
                return this.businessUnitCountryField;
            }
            set {
                this.businessUnitCountryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BusinessUnitCountrySpecified {
            get {
                return this.businessUnitCountryFieldSpecified;
            }
            set {
                this.businessUnitCountryFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int StorableSelection {
            get {
                return this.storableSelectionField;
            }
            set {
                this.storableSelectionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StorableSelectionSpecified {
            get {
                return this.storableSelectionFieldSpecified;
            }
            set {
                this.storableSelectionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string AdditionalSelection {
            get {
                return this.additionalSelectionField;
            }
            set {
                this.additionalSelectionField = value;
            }
        }
    }
}
