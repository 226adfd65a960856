namespace valreza.Jalretor.WebServiceClients.JalretorMandate {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class Mandate : ServiceData {
        
        private string accountField;
        
        private string designationField;
        
        private string mandateNumberField;
        
        private string bankSwiftField;
        
        private string iBANNumberField;
        
        private System.DateTime dateOfSignatureField;
        
        private bool dateOfSignatureFieldSpecified;
        
        private string statusField;
        
        private string mandateTypeField;
        
        private bool oneTimeField;
        
        private bool oneTimeFieldSpecified;
        
        private bool standardMandateField;
        
        private bool standardMandateFieldSpecified;
        
        private bool createBankToCustomerField;
        
        private bool createBankToCustomerFieldSpecified;
        
        private string creditorIDField;
        
        private string creditorNameField;
        
        private System.DateTime lastClaimField;
        
        private bool lastClaimFieldSpecified;
        
        private System.DateTime validTOField;
        
        private bool validTOFieldSpecified;
        
        private string bankDesignationField;
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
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
        
        public string MandateNumber {
            get {
                return this.mandateNumberField;
            }
            set {
                this.mandateNumberField = value;
            }
        }
        
        public string BankSwift {
            get {
                return this.bankSwiftField;
            }
            set {
                this.bankSwiftField = value;
            }
        }
        
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        public System.DateTime DateOfSignature {
            get {
                return this.dateOfSignatureField;
            }
            set {
                this.dateOfSignatureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateOfSignatureSpecified {
            get {
                return this.dateOfSignatureFieldSpecified;
            }
            set {
                this.dateOfSignatureFieldSpecified = value;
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
        
        public string MandateType {
            get {
                return this.mandateTypeField;
            }
            set {
                this.mandateTypeField = value;
            }
        }
        
        public bool OneTime {
            get {
                return this.oneTimeField;
            }
            set {
                this.oneTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OneTimeSpecified {
            get {
                return this.oneTimeFieldSpecified;
            }
            set {
                this.oneTimeFieldSpecified = value;
            }
        }
        
        public bool StandardMandate {
            get {
                return this.standardMandateField;
            }
            set {
                this.standardMandateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StandardMandateSpecified {
            get {
                return this.standardMandateFieldSpecified;
            }
            set {
                this.standardMandateFieldSpecified = value;
            }
        }
        
        public bool CreateBankToCustomer {
            get {
                return this.createBankToCustomerField;
            }
            set {
                this.createBankToCustomerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateBankToCustomerSpecified {
            get {
                return this.createBankToCustomerFieldSpecified;
            }
            set {
                this.createBankToCustomerFieldSpecified = value;
            }
        }
        
        public string CreditorID {
            get {
                return this.creditorIDField;
            }
            set {
                this.creditorIDField = value;
            }
        }
        
        public string CreditorName {
            get {
                return this.creditorNameField;
            }
            set {
                this.creditorNameField = value;
            }
        }
        
        public System.DateTime LastClaim {
            get {
                return this.lastClaimField;
            }
            set {
                this.lastClaimField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastClaimSpecified {
            get {
                return this.lastClaimFieldSpecified;
            }
            set {
                this.lastClaimFieldSpecified = value;
            }
        }
        
        public System.DateTime ValidTO {
            get {
                return this.validTOField;
            }
            set {
                this.validTOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidTOSpecified {
            get {
                return this.validTOFieldSpecified;
            }
            set {
                this.validTOFieldSpecified = value;
            }
        }
        
        public string BankDesignation {
            get {
                return this.bankDesignationField;
            }
            set {
                this.bankDesignationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Mandate))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    public class AddedField {
        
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
    public class Message {
        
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
    public class SearchParameters {
        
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MandateUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public class MandateUsedFields : ServiceDataUsedFields {
        
        private string accountField;
        
        private string designationField;
        
        private string mandateNumberField;
        
        private string bankSwiftField;
        
        private string iBANNumberField;
        
        private string dateOfSignatureField;
        
        private string statusField;
        
        private string mandateTypeField;
        
        private string oneTimeField;
        
        private string standardMandateField;
        
        private string createBankToCustomerField;
        
        private string creditorIDField;
        
        private string creditorNameField;
        
        private string lastClaimField;
        
        private string validTOField;
        
        private string bankDesignationField;
        
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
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
        
        public string MandateNumber {
            get {
                return this.mandateNumberField;
            }
            set {
                this.mandateNumberField = value;
            }
        }
        
        public string BankSwift {
            get {
                return this.bankSwiftField;
            }
            set {
                this.bankSwiftField = value;
            }
        }
        
        public string IBANNumber {
            get {
                return this.iBANNumberField;
            }
            set {
                this.iBANNumberField = value;
            }
        }
        
        public string DateOfSignature {
            get {
                return this.dateOfSignatureField;
            }
            set {
                this.dateOfSignatureField = value;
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
        
        public string MandateType {
            get {
                return this.mandateTypeField;
            }
            set {
                this.mandateTypeField = value;
            }
        }
        
        public string OneTime {
            get {
                return this.oneTimeField;
            }
            set {
                this.oneTimeField = value;
            }
        }
        
        public string StandardMandate {
            get {
                return this.standardMandateField;
            }
            set {
                this.standardMandateField = value;
            }
        }
        
        public string CreateBankToCustomer {
            get {
                return this.createBankToCustomerField;
            }
            set {
                this.createBankToCustomerField = value;
            }
        }
        
        public string CreditorID {
            get {
                return this.creditorIDField;
            }
            set {
                this.creditorIDField = value;
            }
        }
        
        public string CreditorName {
            get {
                return this.creditorNameField;
            }
            set {
                this.creditorNameField = value;
            }
        }
        
        public string LastClaim {
            get {
                return this.lastClaimField;
            }
            set {
                this.lastClaimField = value;
            }
        }
        
        public string ValidTO {
            get {
                return this.validTOField;
            }
            set {
                this.validTOField = value;
            }
        }
        
        public string BankDesignation {
            get {
                return this.bankDesignationField;
            }
            set {
                this.bankDesignationField = value;
            }
        }
    }
}
