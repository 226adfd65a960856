namespace valreza.Jalretor.WebServiceClients.JalretorLawCase {
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LawCase))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public abstract partial class ServiceData {
        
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
    public partial class AddedField {
        
        private string nameField;
        
        private ValueType typeField;
        
        private bool typeFieldSpecified;
        
        private string stringValueField;
        
        private int intValueField;
        
        private bool intValueFieldSpecified;
        
        private decimal decimalValueField;
        
        private bool decimalValueFieldSpecified;
        
        private System.DateTime dateTimeValueField;
        
        private bool dateTimeValueFieldSpecified;
        
        private string textField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
        
        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }
        
        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
            }
        }
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Message {
        
        private string textField;
        
        private string titleField;
        
        private int objectIndexField;
        
        private bool objectIndexFieldSpecified;
        
        private int messageNumberField;
        
        private bool messageNumberFieldSpecified;
        
        private bool isErrorField;
        
        private bool isErrorFieldSpecified;
        
        private string keyStringField;
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }
    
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
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LawCaseUsedFields))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    public partial class LawCase : ServiceData {
        
        private int lCAccountIDField;
        
        private bool lCAccountIDFieldSpecified;
        
        private string accountNoField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string addressField;
        
        private int dunningTypeField;
        
        private bool dunningTypeFieldSpecified;
        
        private string invoiceTypeField;
        
        private string rOCAddressField;
        
        private System.DateTime dateField;
        
        private bool dateFieldSpecified;
        
        private string fileReferenceField;
        
        private string statusField;
        
        private bool openField;
        
        private bool openFieldSpecified;
        
        private decimal lCAmountField;
        
        private bool lCAmountFieldSpecified;
        
        private decimal amountRemainingField;
        
        private bool amountRemainingFieldSpecified;
        
        private decimal additionalChargesField;
        
        private bool additionalChargesFieldSpecified;
        
        private decimal interestChargedField;
        
        private bool interestChargedFieldSpecified;
        
        private decimal dunningChargeField;
        
        private bool dunningChargeFieldSpecified;
        
        private decimal dCfromGradingField;
        
        private bool dCfromGradingFieldSpecified;
        
        private decimal latePaymentFineField;
        
        private bool latePaymentFineFieldSpecified;
        
        private bool createWithdrawalField;
        
        private bool createWithdrawalFieldSpecified;
        
        private string noteField;
        
        public int LCAccountID {
            get {
                return this.lCAccountIDField;
            }
            set {
                this.lCAccountIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LCAccountIDSpecified {
            get {
                return this.lCAccountIDFieldSpecified;
            }
            set {
                this.lCAccountIDFieldSpecified = value;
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
        
        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }
        
        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
            }
        }
        
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public int DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningTypeSpecified {
            get {
                return this.dunningTypeFieldSpecified;
            }
            set {
                this.dunningTypeFieldSpecified = value;
            }
        }
        
        public string InvoiceType {
            get {
                return this.invoiceTypeField;
            }
            set {
                this.invoiceTypeField = value;
            }
        }
        
        public string ROCAddress {
            get {
                return this.rOCAddressField;
            }
            set {
                this.rOCAddressField = value;
            }
        }
        
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateSpecified {
            get {
                return this.dateFieldSpecified;
            }
            set {
                this.dateFieldSpecified = value;
            }
        }

        public string FileReference {
            get {
                return this.fileReferenceField;
            }
            set {
                this.fileReferenceField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public bool Open {
            get {
                return this.openField;
            }
            set {
                this.openField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpenSpecified {
            get {
                return this.openFieldSpecified;
            }
            set {
                this.openFieldSpecified = value;
            }
        }
        
        public decimal LCAmount {
            get {
                return this.lCAmountField;
            }
            set {
                this.lCAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LCAmountSpecified {
            get {
                return this.lCAmountFieldSpecified;
            }
            set {
                this.lCAmountFieldSpecified = value;
            }
        }
        
        public decimal AmountRemaining {
            get {
                return this.amountRemainingField;
            }
            set {
                this.amountRemainingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountRemainingSpecified {
            get {
                return this.amountRemainingFieldSpecified;
            }
            set {
                this.amountRemainingFieldSpecified = value;
            }
        }
        
        public decimal AdditionalCharges {
            get {
                return this.additionalChargesField;
            }
            set {
                this.additionalChargesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdditionalChargesSpecified {
            get {
                return this.additionalChargesFieldSpecified;
            }
            set {
                this.additionalChargesFieldSpecified = value;
            }
        }
        
        public decimal InterestCharged {
            get {
                return this.interestChargedField;
            }
            set {
                this.interestChargedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InterestChargedSpecified {
            get {
                return this.interestChargedFieldSpecified;
            }
            set {
                this.interestChargedFieldSpecified = value;
            }
        }
        
        public decimal DunningCharge {
            get {
                return this.dunningChargeField;
            }
            set {
                this.dunningChargeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DunningChargeSpecified {
            get {
                return this.dunningChargeFieldSpecified;
            }
            set {
                this.dunningChargeFieldSpecified = value;
            }
        }
        
        public decimal DCfromGrading {
            get {
                return this.dCfromGradingField;
            }
            set {
                this.dCfromGradingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DCfromGradingSpecified {
            get {
                return this.dCfromGradingFieldSpecified;
            }
            set {
                this.dCfromGradingFieldSpecified = value;
            }
        }
        
        public decimal LatePaymentFine {
            get {
                return this.latePaymentFineField;
            }
            set {
                this.latePaymentFineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LatePaymentFineSpecified {
            get {
                return this.latePaymentFineFieldSpecified;
            }
            set {
                this.latePaymentFineFieldSpecified = value;
            }
        }
        
        public bool CreateWithdrawal {
            get {
                return this.createWithdrawalField;
            }
            set {
                this.createWithdrawalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateWithdrawalSpecified {
            get {
                return this.createWithdrawalFieldSpecified;
            }
            set {
                this.createWithdrawalFieldSpecified = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class LawCaseUsedFields : ServiceDataUsedFields {
        
        private string lCAccountIDField;
        
        private string accountNoField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string addressField;
        
        private string dunningTypeField;
        
        private string invoiceTypeField;
        
        private string rOCAddressField;
        
        private string dateField;
        
        private string fileReferenceField;
        
        private string statusField;
        
        private string openField;
        
        private string lCAmountField;
        
        private string amountRemainingField;
        
        private string additionalChargesField;
        
        private string interestChargedField;
        
        private string dunningChargeField;
        
        private string dCfromGradingField;
        
        private string latePaymentFineField;
        
        private string createWithdrawalField;
        
        private string noteField;
        
        public string LCAccountID {
            get {
                return this.lCAccountIDField;
            }
            set {
                this.lCAccountIDField = value;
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
        
        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }
        
        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
            }
        }
        
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public string DunningType {
            get {
                return this.dunningTypeField;
            }
            set {
                this.dunningTypeField = value;
            }
        }
        
        public string InvoiceType {
            get {
                return this.invoiceTypeField;
            }
            set {
                this.invoiceTypeField = value;
            }
        }
        
        public string ROCAddress {
            get {
                return this.rOCAddressField;
            }
            set {
                this.rOCAddressField = value;
            }
        }
        
        public string Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string FileReference {
            get {
                return this.fileReferenceField;
            }
            set {
                this.fileReferenceField = value;
            }
        }
        
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string Open {
            get {
                return this.openField;
            }
            set {
                this.openField = value;
            }
        }
        
        public string LCAmount {
            get {
                return this.lCAmountField;
            }
            set {
                this.lCAmountField = value;
            }
        }
        
        public string AmountRemaining {
            get {
                return this.amountRemainingField;
            }
            set {
                this.amountRemainingField = value;
            }
        }
        
        public string AdditionalCharges {
            get {
                return this.additionalChargesField;
            }
            set {
                this.additionalChargesField = value;
            }
        }
        
        public string InterestCharged {
            get {
                return this.interestChargedField;
            }
            set {
                this.interestChargedField = value;
            }
        }
        
        public string DunningCharge {
            get {
                return this.dunningChargeField;
            }
            set {
                this.dunningChargeField = value;
            }
        }
        
        public string DCfromGrading {
            get {
                return this.dCfromGradingField;
            }
            set {
                this.dCfromGradingField = value;
            }
        }
        
        public string LatePaymentFine {
            get {
                return this.latePaymentFineField;
            }
            set {
                this.latePaymentFineField = value;
            }
        }
        
        public string CreateWithdrawal {
            get {
                return this.createWithdrawalField;
            }
            set {
                this.createWithdrawalField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
    }
}
