namespace valreza.Jalretor.WebServiceClients.JalretorOI {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProofOfSettlement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CAccData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Posting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OI))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public abstract class ServiceData {
        
        private string keyField;
        
        private AddedField[] addedFieldTabField;
        
        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public AddedField[] AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class ProofOfSettlement : ServiceData {
        
        private int iD_OIField;

        private bool iD_OIFieldSpecified;

        private int settlementWithField;

        private bool settlementWithFieldSpecified;
        
        private decimal amountField;

        private bool amountFieldSpecified;
        
        private decimal fCAmountField;

        private bool fCAmountFieldSpecified;
        
        private decimal rateField;

        private bool rateFieldSpecified;
        
        private string accountField;
        
        private string transTypeField;
        
        private System.DateTime transDateField;

        private bool transDateFieldSpecified;

        private string transNumberField;

        private string postingPeriodField;
        
        private int settlementOnField;

        private bool settlementOnFieldSpecified;
        
        private int settlementNoField;

        private bool settlementNoFieldSpecified;
        
        private bool isSettlementListField;

        private bool iSSettlementListFieldSpecified;
        
        private bool automaticField;

        private bool automaticFieldSpecified;
        
        private System.DateTime dateField;

        private bool dateFieldSpecified;

        private string userField;

        /// <remarks/>
        public int ID_OI {
            get {
                return this.iD_OIField;
            }
            set {
                this.iD_OIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ID_OISpecified {
            get {
                return this.iD_OIFieldSpecified;
            }
            set {
                this.iD_OIFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SettlementWith {
            get {
                return this.settlementWithField;
            }
            set {
                this.settlementWithField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementWithSpecified {
            get {
                return this.settlementWithFieldSpecified;
            }
            set {
                this.settlementWithFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal FCAmount {
            get {
                return this.fCAmountField;
            }
            set {
                this.fCAmountField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FCAmountSpecified {
            get {
                return this.fCAmountFieldSpecified;
            }
            set {
                this.fCAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSpecified {
            get {
                return this.rateFieldSpecified;
            }
            set {
                this.rateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransDateSpecified {
            get {
                return this.transDateFieldSpecified;
            }
            set {
                this.transDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }
        
        /// <remarks/>
        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }
        
        /// <remarks/>
        public int SettlementOn {
            get {
                return this.settlementOnField;
            }
            set {
                this.settlementOnField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementOnSpecified {
            get {
                return this.settlementOnFieldSpecified;
            }
            set {
                this.settlementOnFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SettlementNo {
            get {
                return this.settlementNoField;
            }
            set {
                this.settlementNoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SettlementNoSpecified {
            get {
                return this.settlementNoFieldSpecified;
            }
            set {
                this.settlementNoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ISSettlementList {
            get {
                return this.isSettlementListField;
            }
            set {
                this.isSettlementListField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ISSettlementListSpecified {
            get {
                return this.iSSettlementListFieldSpecified;
            }
            set {
                this.iSSettlementListFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool Automatic {
            get {
                return this.automaticField;
            }
            set {
                this.automaticField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutomaticSpecified {
            get {
                return this.automaticFieldSpecified;
            }
            set {
                this.automaticFieldSpecified = value;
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
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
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
        public ValueType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string StringValue {
            get {
                return this.stringValueField;
            }
            set {
                this.stringValueField = value;
            }
        }
        
        /// <remarks/>
        public int IntValue {
            get {
                return this.intValueField;
            }
            set {
                this.intValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IntValueSpecified {
            get {
                return this.intValueFieldSpecified;
            }
            set {
                this.intValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal DecimalValue {
            get {
                return this.decimalValueField;
            }
            set {
                this.decimalValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DecimalValueSpecified {
            get {
                return this.decimalValueFieldSpecified;
            }
            set {
                this.decimalValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateTimeValue {
            get {
                return this.dateTimeValueField;
            }
            set {
                this.dateTimeValueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DateTimeValueSpecified {
            get {
                return this.dateTimeValueFieldSpecified;
            }
            set {
                this.dateTimeValueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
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

        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        /// <remarks/>
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public int ObjectIndex {
            get {
                return this.objectIndexField;
            }
            set {
                this.objectIndexField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIndexSpecified {
            get {
                return this.objectIndexFieldSpecified;
            }
            set {
                this.objectIndexFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MessageNumber {
            get {
                return this.messageNumberField;
            }
            set {
                this.messageNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MessageNumberSpecified {
            get {
                return this.messageNumberFieldSpecified;
            }
            set {
                this.messageNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IsError {
            get {
                return this.isErrorField;
            }
            set {
                this.isErrorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsErrorSpecified {
            get {
                return this.isErrorFieldSpecified;
            }
            set {
                this.isErrorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyString {
            get {
                return this.keyStringField;
            }
            set {
                this.keyStringField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class SearchParameters {
        
        private ServiceDataUsedFields searchFieldsField;
        
        private string sortingField;
        
        private int maxLinesField;

        private bool maxLinesFieldSpecified;

        private string keyGreaterThanField;

        /// <remarks/>
        public ServiceDataUsedFields SearchFields {
            get {
                return this.searchFieldsField;
            }
            set {
                this.searchFieldsField = value;
            }
        }
        
        /// <remarks/>
        public string Sorting {
            get {
                return this.sortingField;
            }
            set {
                this.sortingField = value;
            }
        }
        
        /// <remarks/>
        public int MaxLines {
            get {
                return this.maxLinesField;
            }
            set {
                this.maxLinesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLinesSpecified {
            get {
                return this.maxLinesFieldSpecified;
            }
            set {
                this.maxLinesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string KeyGreaterThan {
            get {
                return this.keyGreaterThanField;
            }
            set {
                this.keyGreaterThanField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OIUsedFields))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PostingUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class ServiceDataUsedFields {
        
        private string keyField;
        
        private string addedFieldTabField;

        /// <remarks/>
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string AddedFieldTab {
            get {
                return this.addedFieldTabField;
            }
            set {
                this.addedFieldTabField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OIUsedFields))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://jalretor-software/webservices/")]
    public class PostingUsedFields : ServiceDataUsedFields {
        
        private string transactionKeyField;
        
        private string accountField;
        
        private string classField;
        
        private string postingPeriodField;
        
        private string taxCodeField;

        private string postingIDField;

        private string infoContraAccountField;

        private string debitField;
        
        private string creditField;
        
        private string postingAmountField;
        
        private string turnoverField;
        
        private string textField;
        
        private string fCDebitField;
        
        private string fCCreditField;
        
        private string fCPostingAmountField;
        
        private string fCTurnoverField;
        
        private string transTypeField;
        
        private string ledgerEntryNumberField;
        
        private string entryOnField;
        
        private string entryFromField;
        
        private string postingOnField;
        
        private string postingFromField;
        
        private string transDateField;
        
        private string transNumberField;
        
        private string internalTransNoField;
        
        private string refField;
        
        private string currencyField;
        
        private string rateField;
        
        private string originField;
        
        private string genLedgeSettlementNumberField;
        
        private string genLedgeSettlementField;
        
        private string selectedToPrintField;
        
        private string groupMovementTypeField;
        
        private string commentOnPostingField;
        
        private string sourceCompanyField;
        
        private string rightField;
        
        private string accountDesignationField;
        
        private string accountDesignation2Field;
        
        private string dimension5Field;
        
        private string dimension6Field;
        
        private string partiallySelectedPostingAmountField;

        private string partiallySelectedFCPostingAmountField;

        private string cAccDataTabField;

        /// <remarks/>
        public string TransactionKey {
            get {
                return this.transactionKeyField;
            }
            set {
                this.transactionKeyField = value;
            }
        }
        
        /// <remarks/>
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        /// <remarks/>
        public string PostingPeriod {
            get {
                return this.postingPeriodField;
            }
            set {
                this.postingPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string TaxCode {
            get {
                return this.taxCodeField;
            }
            set {
                this.taxCodeField = value;
            }
        }

        /// <remarks/>
        public string PostingID {
            get {
                return this.postingIDField;
            }
            set {
                this.postingIDField = value;
            }
        }
        public string InfoContraAccount {
            get {
                return this.infoContraAccountField;
            }
            set {
                this.infoContraAccountField = value;
            }
        }

        /// <remarks/>
        public string Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }
        
        /// <remarks/>
        public string Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        public string PostingAmount {
            get {
                return this.postingAmountField;
            }
            set {
                this.postingAmountField = value;
            }
        }
        
        /// <remarks/>
        public string Turnover {
            get {
                return this.turnoverField;
            }
            set {
                this.turnoverField = value;
            }
        }
        
        /// <remarks/>
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        /// <remarks/>
        public string FCDebit {
            get {
                return this.fCDebitField;
            }
            set {
                this.fCDebitField = value;
            }
        }
        
        /// <remarks/>
        public string FCCredit {
            get {
                return this.fCCreditField;
            }
            set {
                this.fCCreditField = value;
            }
        }
        
        /// <remarks/>
        public string FCPostingAmount {
            get {
                return this.fCPostingAmountField;
            }
            set {
                this.fCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        public string FCTurnover {
            get {
                return this.fCTurnoverField;
            }
            set {
                this.fCTurnoverField = value;
            }
        }
        
        /// <remarks/>
        public string TransType {
            get {
                return this.transTypeField;
            }
            set {
                this.transTypeField = value;
            }
        }
        
        /// <remarks/>
        public string LedgerEntryNumber {
            get {
                return this.ledgerEntryNumberField;
            }
            set {
                this.ledgerEntryNumberField = value;
            }
        }
        
        /// <remarks/>
        public string EntryOn {
            get {
                return this.entryOnField;
            }
            set {
                this.entryOnField = value;
            }
        }
        
        /// <remarks/>
        public string EntryFrom {
            get {
                return this.entryFromField;
            }
            set {
                this.entryFromField = value;
            }
        }
        
        /// <remarks/>
        public string PostingOn {
            get {
                return this.postingOnField;
            }
            set {
                this.postingOnField = value;
            }
        }
        
        /// <remarks/>
        public string PostingFrom {
            get {
                return this.postingFromField;
            }
            set {
                this.postingFromField = value;
            }
        }
        
        /// <remarks/>
        public string TransDate {
            get {
                return this.transDateField;
            }
            set {
                this.transDateField = value;
            }
        }
        
        /// <remarks/>
        public string TransNumber {
            get {
                return this.transNumberField;
            }
            set {
                this.transNumberField = value;
            }
        }
        
        /// <remarks/>
        public string InternalTransNo {
            get {
                return this.internalTransNoField;
            }
            set {
                this.internalTransNoField = value;
            }
        }
        
        /// <remarks/>
        public string Ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public string Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public string GenLedgeSettlementNumber {
            get {
                return this.genLedgeSettlementNumberField;
            }
            set {
                this.genLedgeSettlementNumberField = value;
            }
        }
        
        /// <remarks/>
        public string GenLedgeSettlement {
            get {
                return this.genLedgeSettlementField;
            }
            set {
                this.genLedgeSettlementField = value;
            }
        }
        
        /// <remarks/>
        public string SelectedToPrint {
            get {
                return this.selectedToPrintField;
            }
            set {
                this.selectedToPrintField = value;
            }
        }
        
        /// <remarks/>
        public string GroupMovementType {
            get {
                return this.groupMovementTypeField;
            }
            set {
                this.groupMovementTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CommentOnPosting {
            get {
                return this.commentOnPostingField;
            }
            set {
                this.commentOnPostingField = value;
            }
        }
        
        /// <remarks/>
        public string SourceCompany {
            get {
                return this.sourceCompanyField;
            }
            set {
                this.sourceCompanyField = value;
            }
        }
        
        /// <remarks/>
        public string Right {
            get {
                return this.rightField;
            }
            set {
                this.rightField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation {
            get {
                return this.accountDesignationField;
            }
            set {
                this.accountDesignationField = value;
            }
        }
        
        /// <remarks/>
        public string AccountDesignation2 {
            get {
                return this.accountDesignation2Field;
            }
            set {
                this.accountDesignation2Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension5 {
            get {
                return this.dimension5Field;
            }
            set {
                this.dimension5Field = value;
            }
        }
        
        /// <remarks/>
        public string Dimension6 {
            get {
                return this.dimension6Field;
            }
            set {
                this.dimension6Field = value;
            }
        }
        
        /// <remarks/>
        public string PartiallySelectedPostingAmount {
            get {
                return this.partiallySelectedPostingAmountField;
            }
            set {
                this.partiallySelectedPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        public string PartiallySelectedFCPostingAmount {
            get {
                return this.partiallySelectedFCPostingAmountField;
            }
            set {
                this.partiallySelectedFCPostingAmountField = value;
            }
        }
        
        /// <remarks/>
        public string CAccDataTab {
            get {
                return this.cAccDataTabField;
            }
            set {
                this.cAccDataTabField = value;
            }
        }
    }
}
